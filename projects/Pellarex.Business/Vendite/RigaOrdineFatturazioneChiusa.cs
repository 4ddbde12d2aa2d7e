/*
 * Describes one order or billing row as a serializable temp-table item: each private field backs
 * one public property that is marked DataMember for data-contract serialization and has a Column
 * name, which sometimes differs from the property name. Every setter compares the new value with
 * the stored one and, only when they differ, raises the inherited changing notification, assigns,
 * then raises the changed notification. No property derives its value from another, so quantities,
 * discounts and dates stay consistent only if callers set them together.
 * RigaSimulazioneOrdineFatturazione extends this class with two further keys.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaOrdineFatturazioneChiusa : AbstractTempTableItem
	{
		#region Private Members
		/// <summary>
		/// Backing fields start at their type defaults (0, null or DateTime.MinValue), so on a
		/// fresh row, assigning 0 to an int property or null to a string property counts as no
		/// change and raises no notification.
		/// </summary>
		private int mIdDocumento;
		private int mIdRiga;
		private int mNumeroRiga;
		private TipoRigaDocumento mTipoRiga;
		private string mArticolo;
		private string mDescrizione;
		private string mUnitaMisura;
		private decimal mQuantita;
		private decimal mQuantitaBase;
		private decimal mFattoreConversione;
		private decimal mValoreUnitario;
		private decimal mSconto1;
		private decimal mSconto2;
		private decimal mSconto3;
		private decimal mSconto4;
		private decimal mScontoAValore;
		private decimal mImportoSconto;
		private int mIdListino;
		private int mIdListinoAcquisto;
		private int mIdAnagraficaFornitore;
		private int mIdPromozione;
		private string mIva;
		private string mContoContabile;
		private DateTime mDataPresuntaConsegna;
		private DateTime mDataFineRateiRisconti;
		private DateTime mDataInizioRateiRisconti;
		private short mNrGiorniRateiRisconti;
		private int mRigaCanoneContrattoCollegato;
		#endregion

		#region Public Properties
		
		/// <summary>
		/// Mapped to the column IdDoc, not IdDocumento, so code that reads or writes the column by
		/// name must use the shorter name.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			set 
			{
				if (mIdDocumento != value)
				{
					// Changing is raised before the field is written, so a handler of that
					// notification still reads the previous IdDocumento through the getter.
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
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
		public int NumeroRiga
		{
			get { return mNumeroRiga; }
			set 
			{
				if (mNumeroRiga != value)
				{
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}
		
		/// <summary>
		/// An unset row keeps the zero value of TipoRigaDocumento, and the setter stores any value
		/// cast to the enum without a range check.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoRiga")]
		public TipoRigaDocumento TipoRiga
		{
			get { return mTipoRiga; }
			set 
			{
				if (mTipoRiga != value)
				{
					RaiseNotifyPropertyChanging("TipoRiga");
					mTipoRiga = value;
					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}
		
		/// <summary>
		/// The setter does not enforce the StringLen(50) mark and stores a longer string unchanged.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		[StringLen(50)]
		public string Articolo
		{
			get { return mArticolo; }
			set 
			{
				// String != compares values ordinally, so a different instance with the same text
				// counts as unchanged, while "abc" replacing "ABC" counts as a change.
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "Descrizione")]
		[StringLen(1024)]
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
		
		[DataMember]
		[Column(Name = "CodUnMis")]
		[StringLen(10)]
		public string UnitaMisura
		{
			get { return mUnitaMisura; }
			set 
			{
				if (mUnitaMisura != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisura");
					mUnitaMisura = value;
					RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}
		
		/// <summary>
		/// Quantita, QuantitaBase and FattoreConversione are stored independently: setting Quantita
		/// to 12 while FattoreConversione is 6 leaves QuantitaBase at whatever it held, so a caller
		/// must update all three together.
		/// </summary>
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get { return mQuantita; }
			set 
			{
				// Decimal equality compares numeric value and ignores scale, so storing 1.00 over
				// an existing 1.0 counts as no change; the field keeps 1.0 and no notification is
				// raised.
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "QtaBase")]
		public decimal QuantitaBase
		{
			get { return mQuantitaBase; }
			set 
			{
				if (mQuantitaBase != value)
				{
					RaiseNotifyPropertyChanging("QuantitaBase");
					mQuantitaBase = value;
					RaiseNotifyPropertyChanged("QuantitaBase");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "FattoreConversione")]
		public decimal FattoreConversione
		{
			get { return mFattoreConversione; }
			set 
			{
				if (mFattoreConversione != value)
				{
					RaiseNotifyPropertyChanging("FattoreConversione");
					mFattoreConversione = value;
					RaiseNotifyPropertyChanged("FattoreConversione");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get { return mValoreUnitario; }
			set 
			{
				if (mValoreUnitario != value)
				{
					RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}
		
		/// <summary>
		/// The four values map to the columns PercSconto1 to PercSconto4 and are held separately
		/// from ScontoAValore and ImportoSconto; no property here combines them into a total
		/// discount.
		/// </summary>
		[DataMember]
		[Column(Name = "PercSconto1")]
		public decimal Sconto1
		{
			get { return mSconto1; }
			set 
			{
				if (mSconto1 != value)
				{
					RaiseNotifyPropertyChanging("Sconto1");
					mSconto1 = value;
					RaiseNotifyPropertyChanged("Sconto1");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "PercSconto2")]
		public decimal Sconto2
		{
			get { return mSconto2; }
			set 
			{
				if (mSconto2 != value)
				{
					RaiseNotifyPropertyChanging("Sconto2");
					mSconto2 = value;
					RaiseNotifyPropertyChanged("Sconto2");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "PercSconto3")]
		public decimal Sconto3
		{
			get { return mSconto3; }
			set 
			{
				if (mSconto3 != value)
				{
					RaiseNotifyPropertyChanging("Sconto3");
					mSconto3 = value;
					RaiseNotifyPropertyChanged("Sconto3");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "PercSconto4")]
		public decimal Sconto4
		{
			get { return mSconto4; }
			set 
			{
				if (mSconto4 != value)
				{
					RaiseNotifyPropertyChanging("Sconto4");
					mSconto4 = value;
					RaiseNotifyPropertyChanged("Sconto4");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "ScontoAValore")]
		public decimal ScontoAValore
		{
			get { return mScontoAValore; }
			set 
			{
				if (mScontoAValore != value)
				{
					RaiseNotifyPropertyChanging("ScontoAValore");
					mScontoAValore = value;
					RaiseNotifyPropertyChanged("ScontoAValore");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "ImportoSconto")]
		public decimal ImportoSconto
		{
			get { return mImportoSconto; }
			set 
			{
				if (mImportoSconto != value)
				{
					RaiseNotifyPropertyChanging("ImportoSconto");
					mImportoSconto = value;
					RaiseNotifyPropertyChanged("ImportoSconto");
				}
			}
		}
		
		/// <summary>
		/// IdListino and IdListinoAcquisto are two independent integer keys, and neither is
		/// validated here.
		/// </summary>
		[DataMember]
		[Column(Name = "IdListino")]
		public int IdListino
		{
			get { return mIdListino; }
			set 
			{
				if (mIdListino != value)
				{
					RaiseNotifyPropertyChanging("IdListino");
					mIdListino = value;
					RaiseNotifyPropertyChanged("IdListino");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdListinoAcquisto")]
		public int IdListinoAcquisto
		{
			get { return mIdListinoAcquisto; }
			set 
			{
				if (mIdListinoAcquisto != value)
				{
					RaiseNotifyPropertyChanging("IdListinoAcquisto");
					mIdListinoAcquisto = value;
					RaiseNotifyPropertyChanged("IdListinoAcquisto");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdAnagraficaFornitore")]
		public int IdAnagraficaFornitore
		{
			get { return mIdAnagraficaFornitore; }
			set 
			{
				if (mIdAnagraficaFornitore != value)
				{
					RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
					mIdAnagraficaFornitore = value;
					RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdPromozione")]
		public int IdPromozione
		{
			get { return mIdPromozione; }
			set 
			{
				if (mIdPromozione != value)
				{
					RaiseNotifyPropertyChanging("IdPromozione");
					mIdPromozione = value;
					RaiseNotifyPropertyChanged("IdPromozione");
				}
			}
		}
		
		/// <summary>
		/// Iva maps to the column CodIva and ContoContabile to CodConto; unlike Articolo,
		/// Descrizione and UnitaMisura, these strings carry no StringLen mark.
		/// </summary>
		[DataMember]
		[Column(Name = "CodIva")]
		public string Iva
		{
			get { return mIva; }
			set 
			{
				if (mIva != value)
				{
					RaiseNotifyPropertyChanging("Iva");
					mIva = value;
					RaiseNotifyPropertyChanged("Iva");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "CodConto")]
		public string ContoContabile
		{
			get { return mContoContabile; }
			set 
			{
				if (mContoContabile != value)
				{
					RaiseNotifyPropertyChanging("ContoContabile");
					mContoContabile = value;
					RaiseNotifyPropertyChanged("ContoContabile");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "DataPresuntaConsegna")]
		public DateTime DataPresuntaConsegna
		{
			get { return mDataPresuntaConsegna; }
			set 
			{
				// DateTime equality compares ticks only, so a value that differs from the stored
				// one only in Kind counts as unchanged: the setter keeps the old Kind and raises
				// nothing.
				if (mDataPresuntaConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPresuntaConsegna");
					mDataPresuntaConsegna = value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegna");
				}
			}
		}
		
		/// <summary>
		/// Nothing in this class checks that DataInizioRateiRisconti precedes
		/// DataFineRateiRisconti, or that NrGiorniRateiRisconti matches the span between them.
		/// </summary>
		[DataMember]
		[Column(Name = "DataFineRateiRisconti")]
		public DateTime DataFineRateiRisconti
		{
			get { return mDataFineRateiRisconti; }
			set 
			{
				if (mDataFineRateiRisconti != value)
				{
					RaiseNotifyPropertyChanging("DataFineRateiRisconti");
					mDataFineRateiRisconti = value;
					RaiseNotifyPropertyChanged("DataFineRateiRisconti");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "DataInizioRateiRisconti")]
		public DateTime DataInizioRateiRisconti
		{
			get { return mDataInizioRateiRisconti; }
			set 
			{
				if (mDataInizioRateiRisconti != value)
				{
					RaiseNotifyPropertyChanging("DataInizioRateiRisconti");
					mDataInizioRateiRisconti = value;
					RaiseNotifyPropertyChanged("DataInizioRateiRisconti");
				}
			}
		}
		
		/// <summary>
		/// As a short, the day count ranges from -32768 to 32767, and the setter accepts negative
		/// values as well.
		/// </summary>
		[DataMember]
		[Column(Name = "NrGiorniRateiRisconti")]
		public short NrGiorniRateiRisconti
		{
			get { return mNrGiorniRateiRisconti; }
			set 
			{
				if (mNrGiorniRateiRisconti != value)
				{
					RaiseNotifyPropertyChanging("NrGiorniRateiRisconti");
					mNrGiorniRateiRisconti = value;
					RaiseNotifyPropertyChanged("NrGiorniRateiRisconti");
				}
			}
		}
		
		/// <summary>
		/// The column name LinkIdRigaCanoneContratto differs from the property name, and the value
		/// is a plain integer row id that defaults to 0.
		/// </summary>
		[DataMember]
		[Column(Name = "LinkIdRigaCanoneContratto")]
		public int RigaCanoneContrattoCollegato
		{
			get { return mRigaCanoneContrattoCollegato; }
			set 
			{
				if (mRigaCanoneContrattoCollegato != value)
				{
					RaiseNotifyPropertyChanging("RigaCanoneContrattoCollegato");
					mRigaCanoneContrattoCollegato = value;
					RaiseNotifyPropertyChanged("RigaCanoneContrattoCollegato");
				}
			}
		}
		#endregion
	}
}
