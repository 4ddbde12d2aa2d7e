/*
 * Defines an empty partial of the production order and a sealed row entity that links an order to
 * one bill-of-materials component. Every field is serialized under a short member name and most
 * are also mapped to a database column. Almost every property stores a private field and raises
 * Changing and then Changed around the store. Three members behave differently: TipoRiga is
 * computed from TipoFiglio, NumeroRiga mirrors Sequenza, and ImportoSconto is a plain
 * auto-property. The remaining fields link the row to its order, to a child document, to a
 * semi-finished bill and revision, and to a work-cycle phase.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Common ;
using Pellarex.Anagrafiche;
using Pellarex.DistintaBase;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.Tabelle;

namespace Pellarex.Produzione
{
	public partial class OrdineProduzioneEntity: DocumentoCommonEntity
	{
	}

	#region

	/// <summary>
	/// Link row between a production order and one bill-of-materials component. Every DataMember
	/// has a short code name (ROP1, ROP2…) to keep the payload small. Renaming one breaks the
	/// exchange with any peer that already uses that name. Each setter follows the same pattern: it
	/// acts only when the value differs, raises Changing before the store and Changed after it, so
	/// assigning the same value again notifies nothing.
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaLegamiDocumentoOrdineProduzione : RigaDocumentoBase
	{
		#region implements

		// ID
		private int mIdDocumento;
		/// <summary>
		/// Identifies the owning document. A new row starts at 0, so assigning 0 before the real id
		/// is known stores nothing and raises no notification.
		/// </summary>
		[NoTemplate]
		[DataMemberAttribute(Name = "ROP1")]
		[ColumnAttribute(Name = "IdDoc")]
		public override int IdDocumento 
		{ 
			get 
			{ 
				return this.mIdDocumento; 
			}
			set
			{
				if (this.mIdDocumento!= value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumento");
					this.mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		/// <summary>
		/// Only the TipoRiga getter writes and reads this field; it holds whatever that getter last
		/// computed, and the empty setter never touches it.
		/// </summary>
		private Enum.TipoRigaDocumento mTipoRiga;
		/// <summary>
		/// Serialization writes the computed value. On deserialization the incoming ROP2 goes to
		/// the empty setter, so after a round-trip the row type depends on ROP3 alone.
		/// </summary>
		[DataMemberAttribute(Name = "ROP2")]
		public override Enum.TipoRigaDocumento TipoRiga
		{
			// The value is recomputed from TipoFiglio on every read, and the field is overwritten
			// each time. Semilavorato and Spesa map to Normale, Sconto to Sconto, Risorsa to
			// Informativo, and any other value to Vuota.
			get
			{
				switch (this.TipoFiglio)
				{
                    // Both Semilavorato and Costo yield Articolo. For example, TipoFiglio = Costo
                    // makes TipoRiga read Articolo.
                    case Enum.TipoRigaLegameDistintaBase.Semilavorato:
                    case Enum.TipoRigaLegameDistintaBase.Costo:
						this.mTipoRiga = Enum.TipoRigaDocumento.Articolo;
						break;

                    case Enum.TipoRigaLegameDistintaBase.Sconto:
						this.mTipoRiga = Enum.TipoRigaDocumento.Sconto;
						break;

                    // Sconto passes through unchanged, and a Risorsa component is shown as an
                    // Informativo row.
                    case Enum.TipoRigaLegameDistintaBase.Risorsa:
						this.mTipoRiga = Enum.TipoRigaDocumento.Informativo;
						break;

					// This branch also catches undefined numeric casts, so
					// (TipoRigaLegameDistintaBase)99 reads as Vuota instead of throwing.
					default:
						this.mTipoRiga = 
						Enum.TipoRigaDocumento.Vuota;
						break ;
				}
				return mTipoRiga;
			}
			// Assignments, including the deserialized ROP2, have no effect. To change the row
			// type, set TipoFiglio. No change notification is raised for TipoRiga when TipoFiglio
			// changes.
			set
			{
			}
		}

		private Enum.TipoRigaLegameDistintaBase mTipoFiglio;

		/// <summary>
		/// The database column named TipoRiga stores this child component type, not the derived
		/// document row type above.
		/// </summary>
		[DataMemberAttribute(Name = "ROP3")]
		[ColumnAttribute(Name = "TipoRiga")]
		public Enum.TipoRigaLegameDistintaBase TipoFiglio
		{
			get 
			{
				return mTipoFiglio;
			}
			set
			{
				if (mTipoFiglio != value)
				{
					// Changing fires while the old component type is still stored, so a handler
					// that reads TipoRiga here still gets the old mapping. It gets the new one
					// only after Changed.
					this.RaiseNotifyPropertyChanging("TipoFiglio");
					this.mTipoFiglio = value;
					this.RaiseNotifyPropertyChanged("TipoFiglio");
				}
			}
		}

		private int mNumeroRiga;
		/// <summary>
		/// Serialization sends the current Sequenza under this name, and the incoming value is
		/// discarded. The row number therefore arrives only through ROP4.
		/// </summary>
		[DataMemberAttribute(Name = "ROP3b")]
		public override int NumeroRiga 
		{ 
			// Always equals Sequenza. The setter does nothing and no notification is raised for
			// NumeroRiga, so renumber through Sequenza.
			get 
			{ 
				return this.Sequenza; 
			}
			set
			{
			}
		}

		private int mSequenza;
		[DataMemberAttribute(Name = "ROP4")]
		[ColumnAttribute(Name = "Sequenza")]
		public int Sequenza
		{
			get
			{
				return this.mSequenza;
			}
			set
			{
				if (this.mSequenza != value)
				{
					// Changing Sequenza also changes NumeroRiga. For example, going from 10 to 20
					// makes NumeroRiga read 20 once the store is done, yet only "Sequenza" is
					// announced.
					this.RaiseNotifyPropertyChanging("Sequenza");
					this.mSequenza = value;
					this.RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}

		/// <summary>
		/// This code and the two flags after it (ROP5a, ROP5b) have independent setters. Changing
		/// the code does not reset the deposit-to-deposit flag or the Segno flag, so callers must
		/// keep the three consistent.
		/// </summary>
		private string mCausaleScaricoMateriePrime;
		[DataMemberAttribute(Name = "ROP5")]
		[ColumnAttribute(Name = "CodCausale")]
		public string CausaleScaricoMateriePrime
		{
			get
			{
				return this.mCausaleScaricoMateriePrime;
			}
			set
			{
				// String inequality compares values, so null and an empty string count as
				// different and switching between them raises notifications.
				if (this.mCausaleScaricoMateriePrime != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleScaricoMateriePrime");
					this.mCausaleScaricoMateriePrime = value;
					this.RaiseNotifyPropertyChanged("CausaleScaricoMateriePrime");

				}
			}
		}


		private bool mCausaleScaricoMateriePrime_MovimentoDaDepositoADeposito;
		[DataMemberAttribute(Name = "ROP5a")]
		[ColumnAttribute(Name = "CodCausale_MovimentoDaDepositoADeposito")]
		public bool CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito
		{
			get
			{
				return this.mCausaleScaricoMateriePrime_MovimentoDaDepositoADeposito;
			}
			set
			{
				if (this.mCausaleScaricoMateriePrime_MovimentoDaDepositoADeposito != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito");
					this.mCausaleScaricoMateriePrime_MovimentoDaDepositoADeposito = value;
					this.RaiseNotifyPropertyChanged("CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito");

				}
			}
		}



		private Enum.Segno mCausaleScaricoMateriePrime_FlagQtaDisponibile;
		[DataMemberAttribute(Name = "ROP5b")]
		[ColumnAttribute(Name = "CodCausale_FlagQtaDisponibile")]
		public Enum.Segno CausaleScaricoMateriePrime_FlagQtaDisponibile
		{
			get
			{
				return this.mCausaleScaricoMateriePrime_FlagQtaDisponibile;
			}
			set
			{
				if (this.mCausaleScaricoMateriePrime_FlagQtaDisponibile != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleScaricoMateriePrime_FlagQtaDisponibile");
					this.mCausaleScaricoMateriePrime_FlagQtaDisponibile = value;
					this.RaiseNotifyPropertyChanged("CausaleScaricoMateriePrime_FlagQtaDisponibile");

				}
			}
		}
		/// <summary>
		/// Maps to the CostoUnitario column. This value is separate from ValoreUnitarioConsuntivo
		/// further down, and neither setter writes the other.
		/// </summary>
		private decimal mValoreUnitario;
		[DataMemberAttribute(Name = "ROP7")]
		[ColumnAttribute(Name = "CostoUnitario")]
		public override decimal ValoreUnitario
		{
			get
			{
				return this.mValoreUnitario;
			}
			set
			{
				// Decimal equality compares numeric value and ignores scale. Assigning 1.00m over
				// 1.0m therefore stores nothing and raises no notification, and the stored scale
				// stays 1.0m.
				if (this.mValoreUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario");
					this.mValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario");

				}
			}
		}

		/// <summary>
		/// Totale is stored, not derived. Setting ValoreUnitario leaves it unchanged, and no code
		/// in this class computes one from the other, so whoever changes the unit value must also
		/// update this.
		/// </summary>
		private decimal mTotale;
		[DataMemberAttribute(Name = "ROP8")]
		[ColumnAttribute(Name = "Totale")]
		public decimal Totale
		{
			get
			{
				return this.mTotale;
			}
			set
			{
				if (this.mTotale != value)
				{
					this.RaiseNotifyPropertyChanging("Totale");
					this.mTotale = value;
					this.RaiseNotifyPropertyChanged("Totale");

				}
			}
		}

		/// <summary>
		/// It has no DataMember, no column and no notification, so it does not survive a
		/// DataContractSerializer round-trip or a save.
		/// </summary>
		[NoTemplate]
		public override decimal ImportoSconto { get; set; }

		private string mNota;
		[DataMemberAttribute(Name = "ROP10")]
		[ColumnAttribute(Name = "Nota")]
		public string Nota
		{
			get
			{
				return this.mNota;
			}
			set
			{
				if (this.mNota != value)
				{
					this.RaiseNotifyPropertyChanging("Nota");
					this.mNota = value;
					this.RaiseNotifyPropertyChanged("Nota");

				}
			}
		}

		/// <summary>
		/// Any decimal is accepted, including negative values and values above 100. No code in this
		/// class applies the percentage to a quantity or a total.
		/// </summary>
		private decimal mPercentualeSfrido;
		[DataMemberAttribute(Name = "ROP12")]
		[ColumnAttribute(Name = "PercSfrido")]
		public decimal PercentualeSfrido
		{
			get
			{
				return this.mPercentualeSfrido;
			}
			set
			{
				if (this.mPercentualeSfrido != value)
				{
					this.RaiseNotifyPropertyChanging("PercentualeSfrido");
					this.mPercentualeSfrido = value;
					this.RaiseNotifyPropertyChanged("PercentualeSfrido");

				}
			}
		}

		/// <summary>
		/// IdDocFiglio and DocFiglioChiuso are set separately. Setting the id back to 0 does not
		/// clear the closed flag, which keeps its last value until assigned.
		/// </summary>
		private int mIdDocFiglio;
		[NoTemplate]
		[DataMemberAttribute(Name = "ROP13")]
		[ColumnAttribute(Name = "IdDocFiglio")]
		public int IdDocFiglio
		{
			get
			{
				return this.mIdDocFiglio;
			}
			set
			{
				if (this.mIdDocFiglio != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocFiglio");
					this.mIdDocFiglio = value;
					this.RaiseNotifyPropertyChanged("IdDocFiglio");

				}
			}
		}

		private bool mDocFiglioChiuso;
		[NoTemplate]
		[DataMemberAttribute(Name = "ROP14")]
		[ColumnAttribute(Name = "DocFiglioChiuso")]
		public bool DocFiglioChiuso
		{
			get
			{
				return this.mDocFiglioChiuso;
			}
			set
			{
				if (this.mDocFiglioChiuso != value)
				{
					this.RaiseNotifyPropertyChanging("DocFiglioChiuso");
					this.mDocFiglioChiuso = value;
					this.RaiseNotifyPropertyChanged("DocFiglioChiuso");

				}
			}
		}

		/// <summary>
		/// Stored in the DataPresConsegna column. DateTime inequality compares ticks and ignores
		/// Kind, so assigning the same instant with a different Kind is treated as no change and
		/// the new Kind is not stored.
		/// </summary>
		private DateTime mDataPresuntoUtilizzo;
		[NoTemplate]
		[DataMemberAttribute(Name = "ROP15")]
		[ColumnAttribute(Name = "DataPresConsegna")]
		public DateTime DataPresuntoUtilizzo
		{
			get
			{
				return this.mDataPresuntoUtilizzo;
			}
			set
			{
				if (this.mDataPresuntoUtilizzo != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntoUtilizzo");
					this.mDataPresuntoUtilizzo = value;
					this.RaiseNotifyPropertyChanged("DataPresuntoUtilizzo");

				}
			}
		}

		/// <summary>
		/// Stored in the TipoValCostoMP column. Changing it does not recompute ValoreUnitario or
		/// ValoreUnitarioConsuntivo; they stay as last assigned.
		/// </summary>
		private Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
		[DataMemberAttribute(Name = "ROP19")]
		[ColumnAttribute(Name = "TipoValCostoMP")]
		public Enum.TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
		{
			get
			{
				return this.mTipoValorizzazione;
			}
			set
			{
				if (this.mTipoValorizzazione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoValorizzazione");
					this.mTipoValorizzazione = value;
					this.RaiseNotifyPropertyChanged("TipoValorizzazione");

				}
			}
		}

		/// <summary>
		/// Kept alongside ValoreUnitario in its own CostoUnitConsuntivo column, so the two unit
		/// values can differ on the same row.
		/// </summary>
		private decimal mValoreUnitarioConsuntivo;
		[NoTemplate]
		[DataMemberAttribute(Name = "ROP20")]
		[ColumnAttribute(Name = "CostoUnitConsuntivo")]
		public decimal ValoreUnitarioConsuntivo
		{
			get
			{
				return this.mValoreUnitarioConsuntivo;
			}
			set
			{
				if (this.mValoreUnitarioConsuntivo != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitarioConsuntivo");
					this.mValoreUnitarioConsuntivo = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitarioConsuntivo");

				}
			}
		}

		private Enum.TipoProvenienza mTipoProvenienza;
		[DataMemberAttribute(Name = "ROP21")]
		[ColumnAttribute(Name = "Provenienza")]
		public Enum.TipoProvenienza TipoProvenienza
		{
			get
			{
				return this.mTipoProvenienza;
			}
			set
			{
				if (this.mTipoProvenienza != value)
				{
					this.RaiseNotifyPropertyChanging("TipoProvenienza");
					this.mTipoProvenienza = value;
					this.RaiseNotifyPropertyChanged("TipoProvenienza");

				}
			}
		}

		/// <summary>
		/// The semi-finished bill id and its revision (ROP23) are assigned one at a time, and each
		/// raises its own notification pair. A handler on IdDistintaSemilavorato can therefore see
		/// the new bill paired with the old revision until the revision setter runs.
		/// </summary>
		private int mIdDistintaSemilavorato;
		[DataMemberAttribute(Name = "ROP22")]
		[ColumnAttribute(Name = "IdDistintaSL")]
		public int IdDistintaSemilavorato
		{
			get
			{
				return this.mIdDistintaSemilavorato;
			}
			set
			{
				if (this.mIdDistintaSemilavorato != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaSemilavorato");
					this.mIdDistintaSemilavorato = value;
					this.RaiseNotifyPropertyChanged("IdDistintaSemilavorato");

				}
			}
		}

		private int mIdRevisioneSemilavorato;
		[DataMemberAttribute(Name = "ROP23")]
		[ColumnAttribute(Name = "IdRevisioneSL")]
		public int IdRevisioneSemilavorato
		{
			get
			{
				return this.mIdRevisioneSemilavorato;
			}
			set
			{
				if (this.mIdRevisioneSemilavorato != value)
				{
					this.RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
					this.mIdRevisioneSemilavorato = value;
					this.RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");

				}
			}
		}

		private bool mRigaAutomaticaPicking;
		[DataMemberAttribute(Name = "ROP24")]
		[ColumnAttribute(Name = "RigaAutomaticaPicking")]
		public bool RigaAutomaticaPicking
		{
			get
			{
				return this.mRigaAutomaticaPicking;
			}
			set
			{
				if (this.mRigaAutomaticaPicking != value)
				{
					this.RaiseNotifyPropertyChanging("RigaAutomaticaPicking");
					this.mRigaAutomaticaPicking = value;
					this.RaiseNotifyPropertyChanged("RigaAutomaticaPicking");
				}
			}
		}


		//HANDMADE
		//al 2012-04-23 mantengo nel datacontract solo dei dati di supporto 
		//alle fasi del ciclo di lavoro.
		//Tutto il resto è derivabile dalla fase del ciclo di lavoro.

		private int mIdDistintaFase;
		/// <summary>
		/// This field and the four after it tie the row to a work-cycle phase.
		/// </summary>
		[DataMemberAttribute(Name = "ROP25")]
		[ColumnAttribute(Name = "IdDistintaFase")]
		public int IdDistintaFase 
		{
			get 
			{
				return mIdDistintaFase;
			}
			set
			{
				// This getter and setter reach the field without "this."; it is the same instance
				// field, so the comparison and store behave like the other setters.
				if (mIdDistintaFase != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaFase");
					this.mIdDistintaFase= value;
					this.RaiseNotifyPropertyChanged("IdDistintaFase");
				}
			}
		}
		/// <summary>
		/// Setting IdRigaFase does not touch IdRigaFaseAggiornata (ROP29), so callers that track
		/// whether the phase link was refreshed must set that flag themselves.
		/// </summary>
		private int mIdRigaFase;
		[DataMemberAttribute(Name = "ROP26")]
		[ColumnAttribute(Name = "IdRigaFase")]
		public int IdRigaFase 
		{
			get 
			{
				return mIdRigaFase;
			}
			set
			{
				if (this.mIdRigaFase != value)
				{
					this.RaiseNotifyPropertyChanging("IdRigaFase");
					this.mIdRigaFase = value;
					this.RaiseNotifyPropertyChanged("IdRigaFase");
				}
			}
		}
		/// <summary>
		/// SequenzaFase orders the phase and is independent of the row's Sequenza. Changing one
		/// never changes the other, and NumeroRiga follows only Sequenza.
		/// </summary>
		private int mSequenzaFase;
		[DataMemberAttribute(Name = "ROP27")]
		[ColumnAttribute(Name = "SequenzaFase")]
		public int SequenzaFase 
		{
			get 
			{
				return mSequenzaFase;
			}
			set
			{
				if (mSequenzaFase != value)
				{
					this.RaiseNotifyPropertyChanging("SequenzaFase");
					this.mSequenzaFase = value;
					this.RaiseNotifyPropertyChanged("SequenzaFase");
				}
			}
		}

		/// <summary>
		/// Stored in the CodFase column. The code string is kept alongside the numeric phase ids
		/// and is not checked against them.
		/// </summary>
		private string mCodiceFase;
		[DataMemberAttribute(Name = "ROP28")]
		[ColumnAttribute(Name = "CodFase")]
		public string CodiceFase 
		{
			get 
			{
				return mCodiceFase;
			}
			set
			{
				if (this.mCodiceFase != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceFase");
					this.mCodiceFase = value;
					this.RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}

		/// <summary>
		/// A plain flag with no link to the other phase fields. Its value changes only when
		/// assigned directly, and assigning the same value again raises nothing.
		/// </summary>
		private bool mIdRigaFaseAggiornata;
		[DataMemberAttribute(Name = "ROP29")]
		[ColumnAttribute(Name = "IdRigaFaseAggiornata")]
		public bool IdRigaFaseAggiornata 
		{
			get 
			{
				return mIdRigaFaseAggiornata;
			}
			set
			{
				if (this.mIdRigaFaseAggiornata != value)
				{
					this.RaiseNotifyPropertyChanging("IdRigaFaseAggiornata");
					this.mIdRigaFaseAggiornata = value;
					this.RaiseNotifyPropertyChanged("IdRigaFaseAggiornata");
				}
			}
		}

		#endregion
	}
	#endregion
	}
