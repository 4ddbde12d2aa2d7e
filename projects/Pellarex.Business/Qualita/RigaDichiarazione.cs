/*
 * Holds one row of a declaration: its links to module and caller rows, the answer kind, the answer
 * values for each kind, scoring, Verde and Giallo value ranges and several flags, each exposed as
 * a data-contract, column-mapped property. Every setter ignores an equal value and otherwise
 * raises a changing notification, stores the field and raises a changed notification through the
 * inherited notify methods. IsRigaCompilata works out from TipoRisposta which answer value counts
 * as filled in. The setters of the values it reads also announce IsRigaCompilata, so listeners
 * learn of its change. TipoSemaforo is the other derived read: rows marked Facoltativa report
 * Giallo.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDichiarazione : AbstractUpdatableEntity
	{
		#region campi

		/// <summary>
		/// Link ids start at 0 until set; IsRigaCompilata reads none of them.
		/// </summary>
		private int mIdDichiarazione;
		private int mIdModulo;
		private int mIdRigaModulo;
		private int mIdRigaChiamante;
		private int mIdDocumentazione;
		private string mCodiceDocumentazione;
		private int mNrCampione;

		private int mIdRiga;
		private int mNrRiga;

		/// <summary>
		/// Chooses which branch of IsRigaCompilata applies and so which answer field decides
		/// whether the row is filled in.
		/// </summary>
		private TipoRisposta mTipoRisposta;
		private TipoDatoInfo mTipoDatoInfo;

		private string mDescrizione;
		private bool mCheck;

		/// <summary>
		/// Of the four Info fields, only mInfo is read by IsRigaCompilata; the text, date and
		/// numeric variants are stored and notified but not checked here.
		/// </summary>
		private string mInfo;
		private string mInfoTesto;
		private DateTime mInfoData;
		private decimal mInfoNumerico;
		
		/// <summary>
		/// Punteggio counts toward IsRigaCompilata only when it is above 0; PunteggioMassimo is
		/// stored but not compared with it in this class.
		/// </summary>
		private int mPunteggio;
		private int mPunteggioMassimo;

		private string mCodRisposta;
		private int mIdRigaRisposta;
		private string mDescrizioneRisposta;
		private TipoSemaforo mTipoSemaforo;
		
		private bool mBloccaChiusura;

		private string mCodUnMis;
		private decimal mMisura;

		/// <summary>
		/// Nothing in this class compares Misura with these bounds or derives the semaphore from
		/// them; they are carried as stored values.
		/// </summary>
		private decimal mValoreMinimoVerde;
		private decimal mValoreMassimoVerde;

		private decimal mValoreMinimoGiallo;
		private decimal mValoreMassimoGiallo;
		
		/// <summary>
		/// mRigaCompilata is a stored column independent of the computed IsRigaCompilata; setting
		/// one does not change the other.
		/// </summary>
		private bool mRigaCompilata;
		private bool mUsaPunteggio;
		private bool mFacoltativa;
		private bool mMisuraAZero;

		#endregion campi

		#region properties

		[DataMember]
		[Column(Name = "IdDichiarazione")]
		public int IdDichiarazione
		{
			get { return mIdDichiarazione; }
			set
			{
				// Assigning the value already held raises no notification at all; the same guard
				// appears in every setter below.
				if (mIdDichiarazione != value)
				{
					RaiseNotifyPropertyChanging("IdDichiarazione");
					mIdDichiarazione = value;
					RaiseNotifyPropertyChanged("IdDichiarazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdModulo")]
		public int IdModulo
		{
			get { return mIdModulo; }
			set
			{
				if (mIdModulo != value)
				{
					RaiseNotifyPropertyChanging("IdModulo");
					mIdModulo = value;
					RaiseNotifyPropertyChanged("IdModulo");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaModulo")]
		public int IdRigaModulo
		{
			get { return mIdRigaModulo; }
			set
			{
				if (mIdRigaModulo != value)
				{
					RaiseNotifyPropertyChanging("IdRigaModulo");
					mIdRigaModulo = value;
					RaiseNotifyPropertyChanged("IdRigaModulo");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaChiamante")]
		public int IdRigaChiamante
		{
			get { return mIdRigaChiamante; }
			set
			{
				if (mIdRigaChiamante != value)
				{
					RaiseNotifyPropertyChanging("IdRigaChiamante");
					mIdRigaChiamante = value;
					RaiseNotifyPropertyChanged("IdRigaChiamante");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdDocumentazione")]
		public int IdDocumentazione
		{
			get { return mIdDocumentazione; }
			set
			{
				if (mIdDocumentazione != value)
				{
					RaiseNotifyPropertyChanging("IdDocumentazione");
					mIdDocumentazione = value;
					RaiseNotifyPropertyChanged("IdDocumentazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodiceDocumentazione")]
		public string CodiceDocumentazione
		{
			get { return mCodiceDocumentazione; }
			set
			{
				if (mCodiceDocumentazione != value)
				{
					RaiseNotifyPropertyChanging("CodiceDocumentazione");
					mCodiceDocumentazione = value;
					RaiseNotifyPropertyChanged("CodiceDocumentazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "NrCampione")]
		public int NrCampione
		{
			get { return mNrCampione; }
			set
			{
				if (mNrCampione != value)
				{
					RaiseNotifyPropertyChanging("NrCampione");
					mNrCampione = value;
					RaiseNotifyPropertyChanged("NrCampione");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga
		{
			get { return mNrRiga; }
			set
			{
				if (mNrRiga != value)
				{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoRisposta")]
		public TipoRisposta TipoRisposta
		{
			get { return mTipoRisposta; }
			set
			{
				if (mTipoRisposta != value)
				{
					RaiseNotifyPropertyChanging("TipoRisposta");
					mTipoRisposta = value;
					RaiseNotifyPropertyChanged("TipoRisposta");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoDatoInfo")]
		public TipoDatoInfo TipoDatoInfo
		{
			get { return mTipoDatoInfo; }
			set
			{
				if (mTipoDatoInfo != value)
				{
					RaiseNotifyPropertyChanging("TipoDatoInfo");
					mTipoDatoInfo = value;
					RaiseNotifyPropertyChanged("TipoDatoInfo");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// The property is named Check but maps to the Selezionato column, so queries and mappings
		/// must use that column name.
		/// </summary>
		[DataMember]
		[Column(Name = "Selezionato")]
		public bool Check
		{
			get { return mCheck; }
			set
			{
				if (mCheck != value)
				{
					RaiseNotifyPropertyChanging("Check");
					mCheck = value;
					RaiseNotifyPropertyChanged("Check");
					// MultiploTesto rows decide IsRigaCompilata from Check alone, hence the extra
					// notification.
					RaiseNotifyPropertyChanged("IsRigaCompilata");
				}
			}
		}

		[DataMember]
		[Column(Name = "Info")]
		public string Info
		{
			get { return mInfo; }
			set
			{
				if (mInfo != value)
				{
					RaiseNotifyPropertyChanging("Info");
					mInfo = value;
					RaiseNotifyPropertyChanged("Info");
					// Info rows count as filled in when this text is not blank, so each change may
					// flip IsRigaCompilata.
					RaiseNotifyPropertyChanged("IsRigaCompilata");
				}
			}
		}

		[DataMember]
		[Column(Name = "InfoTesto")]
		public string InfoTesto
		{
			get { return mInfoTesto; }
			set
			{
				if (mInfoTesto != value)
				{
					RaiseNotifyPropertyChanging("InfoTesto");
					mInfoTesto = value;
					RaiseNotifyPropertyChanged("InfoTesto");
				}
			}
		}

		[DataMember]
		[Column(Name = "InfoData")]
		public DateTime InfoData
		{
			get { return mInfoData; }
			set
			{
				// DateTime equality compares ticks only, so the same instant assigned with a
				// different Kind is not treated as a change.
				if (mInfoData != value)
				{
					RaiseNotifyPropertyChanging("InfoData");
					mInfoData = value;
					RaiseNotifyPropertyChanged("InfoData");
				}
			}
		}

		[DataMember]
		[Column(Name = "InfoNumerico")]
		public decimal InfoNumerico
		{
			get { return mInfoNumerico; }
			set
			{
				// Decimal equality ignores scale: replacing 1.0 with 1.00 counts as equal and
				// raises nothing.
				if (mInfoNumerico != value)
				{
					RaiseNotifyPropertyChanging("InfoNumerico");
					mInfoNumerico = value;
					RaiseNotifyPropertyChanged("InfoNumerico");
				}
			}
		}

		[DataMember]
		[Column(Name = "Punteggio")]
		public int Punteggio
		{
			get { return mPunteggio; }
			set
			{
				if (mPunteggio != value)
				{
					RaiseNotifyPropertyChanging("Punteggio");
					mPunteggio = value;
					RaiseNotifyPropertyChanged("Punteggio");
					RaiseNotifyPropertyChanged("IsRigaCompilata");
				}
			}
		}

		[DataMember]
		[Column(Name = "PunteggioMassimo")]
		public int PunteggioMassimo
		{
			get { return mPunteggioMassimo; }
			set
			{
				if (mPunteggioMassimo != value)
				{
					RaiseNotifyPropertyChanging("PunteggioMassimo");
					mPunteggioMassimo = value;
					RaiseNotifyPropertyChanged("PunteggioMassimo");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodRisposta")]
		public string CodRisposta
		{
			get { return mCodRisposta; }
			set
			{
				if (mCodRisposta != value)
				{
					RaiseNotifyPropertyChanging("CodRisposta");
					mCodRisposta = value;
					RaiseNotifyPropertyChanged("CodRisposta");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaRisposta")]
		public int IdRigaRisposta
		{
			get { return mIdRigaRisposta; }
			set
			{
				if (mIdRigaRisposta != value)
				{
					RaiseNotifyPropertyChanging("IdRigaRisposta");
					mIdRigaRisposta = value;
					RaiseNotifyPropertyChanged("IdRigaRisposta");
					// Lista rows are filled in once this id is above 0, so a change here is
					// announced for IsRigaCompilata too.
					RaiseNotifyPropertyChanged("IsRigaCompilata");
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizioneRisposta")]
		public string DescrizioneRisposta
		{
			get { return mDescrizioneRisposta; }
			set
			{
				if (mDescrizioneRisposta != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneRisposta");
					mDescrizioneRisposta = value;
					RaiseNotifyPropertyChanged("DescrizioneRisposta");
				}
			}
		}

		[DataMember]
		[Column(Name = "Semaforo")]
		public TipoSemaforo TipoSemaforo
		{
			get
			{
				// A Facoltativa row reads as Giallo whatever is stored: with Verde stored and
				// Facoltativa true the getter returns Giallo, and clearing Facoltativa exposes
				// Verde again.
				if (Facoltativa)
				{
					return TipoSemaforo.Giallo;
				}
				return mTipoSemaforo;
			}
			set
			{
				// The guard compares with the stored field, not the getter, so on a Facoltativa
				// row assigning Giallo over a stored Verde does store it and notify, even though
				// reads show Giallo both before and after.
				if (mTipoSemaforo != value)
				{
					RaiseNotifyPropertyChanging("TipoSemaforo");
					mTipoSemaforo = value;
					RaiseNotifyPropertyChanged("TipoSemaforo");
				}
			}
		}

		[DataMember]
		[Column(Name = "BloccaChiusura")]
		public bool BloccaChiusura
		{
			get { return mBloccaChiusura; }
			set
			{
				if (mBloccaChiusura != value)
				{
					RaiseNotifyPropertyChanging("BloccaChiusura");
					mBloccaChiusura = value;
					RaiseNotifyPropertyChanged("BloccaChiusura");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodUnMis")]
		public string CodUnMis
		{
			get { return mCodUnMis; }
			set
			{
				if (mCodUnMis != value)
				{
					RaiseNotifyPropertyChanging("CodUnMis");
					mCodUnMis = value;
					RaiseNotifyPropertyChanged("CodUnMis");
				}
			}
		}

		[DataMember]
		[Column(Name = "Misura")]
		public decimal Misura
		{
			get { return mMisura; }
			set
			{
				if (mMisura != value)
				{
					RaiseNotifyPropertyChanging("Misura");
					mMisura = value;
					RaiseNotifyPropertyChanged("Misura");
					// Misura rows read this value in IsRigaCompilata, so changing it is announced
					// for that property as well.
					RaiseNotifyPropertyChanged("IsRigaCompilata");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreMinimoVerde")]
		public decimal ValoreMinimoVerde
		{
			get { return mValoreMinimoVerde; }
			set
			{
				if (mValoreMinimoVerde != value)
				{
					RaiseNotifyPropertyChanging("ValoreMinimoVerde");
					mValoreMinimoVerde = value;
					RaiseNotifyPropertyChanged("ValoreMinimoVerde");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreMassimoVerde")]
		public decimal ValoreMassimoVerde
		{
			get { return mValoreMassimoVerde; }
			set
			{
				if (mValoreMassimoVerde != value)
				{
					RaiseNotifyPropertyChanging("ValoreMassimoVerde");
					mValoreMassimoVerde = value;
					RaiseNotifyPropertyChanged("ValoreMassimoVerde");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreMinimoGiallo")]
		public decimal ValoreMinimoGiallo
		{
			get { return mValoreMinimoGiallo; }
			set
			{
				if (mValoreMinimoGiallo != value)
				{
					RaiseNotifyPropertyChanging("ValoreMinimoGiallo");
					mValoreMinimoGiallo = value;
					RaiseNotifyPropertyChanged("ValoreMinimoGiallo");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreMassimoGiallo")]
		public decimal ValoreMassimoGiallo
		{
			get { return mValoreMassimoGiallo; }
			set
			{
				if (mValoreMassimoGiallo != value)
				{
					RaiseNotifyPropertyChanging("ValoreMassimoGiallo");
					mValoreMassimoGiallo = value;
					RaiseNotifyPropertyChanged("ValoreMassimoGiallo");
				}
			}
		}

		[DataMember]
		[Column(Name = "RigaCompilata")]
		public bool RigaCompilata
		{
			get { return mRigaCompilata; }
			set
			{
				if (mRigaCompilata != value)
				{
					RaiseNotifyPropertyChanging("RigaCompilata");
					mRigaCompilata = value;
					RaiseNotifyPropertyChanged("RigaCompilata");
				}
			}
		}

		[DataMember]
		[Column(Name = "UsaPunteggio")]
		public bool UsaPunteggio
		{
			get { return mUsaPunteggio; }
			set
			{
				if (mUsaPunteggio != value)
				{
					RaiseNotifyPropertyChanging("UsaPunteggio");
					mUsaPunteggio = value;
					RaiseNotifyPropertyChanged("UsaPunteggio");
				}
			}
		}

		[DataMember]
		[Column(Name = "Facoltativa")]
		public bool Facoltativa
		{
			get { return mFacoltativa; }
			set
			{
				// This setter raises only its own notification, even though IsRigaCompilata and
				// TipoSemaforo both read Facoltativa.
				if (mFacoltativa != value)
				{
					RaiseNotifyPropertyChanging("Facoltativa");
					mFacoltativa = value;
					RaiseNotifyPropertyChanged("Facoltativa");
				}
			}
		}

		[DataMember]
		[Column(Name = "MisuraAZero")]
		public bool MisuraAZero
		{
			get { return mMisuraAZero; }
			set
			{
				if (mMisuraAZero != value)
				{
					RaiseNotifyPropertyChanging("MisuraAZero");
					mMisuraAZero = value;
					RaiseNotifyPropertyChanged("MisuraAZero");
					// MisuraAZero lets a Misura row with value 0 count as filled in, so its change
					// is announced for IsRigaCompilata.
					RaiseNotifyPropertyChanged("IsRigaCompilata");
				}
			}
		}
		#endregion properties

		/// <summary>
		/// Computed on each read and not serialized or mapped; it is the value announced by the
		/// Check, Info, Punteggio, IdRigaRisposta, Misura and MisuraAZero setters.
		/// </summary>
		public bool IsRigaCompilata
		{
			get
			{
				switch (TipoRisposta)
				{
					case TipoRisposta.Misura:
						// Only a positive measure counts by itself: Misura 0 with MisuraAZero
						// false and Facoltativa false gives false, and Misura -2 also gives false
						// unless a flag is set.
						return Misura > 0 || MisuraAZero || Facoltativa;

					case TipoRisposta.Punti:
						// A score of 0 leaves the row unfilled unless it is Facoltativa; negative
						// scores count as unfilled too.
						return Punteggio > 0 || Facoltativa;

					case TipoRisposta.Lista:
						// Any id above 0 counts as a chosen answer; 0 means none chosen.
						return IdRigaRisposta > 0 || Facoltativa;

					case TipoRisposta.MultiploTesto:
						// This case ignores Facoltativa: an optional MultiploTesto row is filled
						// in only when Check is true.
						return Check;

					case TipoRisposta.Info:
						// Null, empty or whitespace-only text such as "  " counts as empty.
						return !String.IsNullOrWhiteSpace(Info) || Facoltativa;
					default:
						// Any other TipoRisposta value is never filled in, whatever the flags say.
						return false;
				}
			}
		}
	}
}
