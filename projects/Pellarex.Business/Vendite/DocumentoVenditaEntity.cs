/*
 * Abstract base for sales documents. It adds header columns to the operational document for
 * agents, commissions, agent discounts, CONAI totals, prepaid orders and the margin VAT register.
 * Most columns carry a short serialized name and a mapped database column. Totals follow the
 * inherited pipeline: AzzeraImporti clears the sales amounts, SommaRigheSpecializzata adds them up
 * row by row, and TotaleImporto, ImpostaTotali and ImpostaTotaliValutaBase take CONAI,
 * split-payment tax and the withholding out of the payable. Agent commission and discount detail
 * lives in DettaglioAgentiEDI, keyed by the row's IdRiga. SetProvvigioneAgenti builds it, the
 * row-total overrides recompute it, and SetControparte fills customer defaults that OnIsValid then
 * checks.
 */
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Fido;
using Pellarex.Operativi;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


namespace Pellarex.Vendite
{
	/// <summary>
	/// The KnownType list lets the data contract serializer accept the sales-specific subclasses
	/// held in the inherited CodaDocumento, ProprietaEDI and Impostazioni slots.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ProprietaDocumentoVendita))]
	[KnownType(typeof(CodaDocumentoVendita))]
	[KnownType(typeof(ImpostazioniVendite))]
	public abstract class DocumentoVenditaEntity : DocumentoOperativoEntity
	{
		#region Campi

		/// <summary>
		/// Backing fields for the column properties. Being private, they are changed only through
		/// those properties in this class, so each change raises both the Changing and the Changed
		/// notification.
		/// </summary>
		private bool mScadenzeInFattura;
		private bool mSoggettoSuperBonus;
		private short mPriorita;
		private int mAgente;
		private int mAgente2;
		private int mCapoArea1;
		private int mCapoArea2;
		private decimal mImportoProvvigione;
		private decimal mImportoProvvigioneVB;
		private decimal mImportoScontoAgenti;
		private decimal mImportoScontoAgentiVB;
		private bool mProvvigioneFatturata;
		private string mTipologiaFatturazione;
		private decimal mTotaleImportoCONAI;
		private decimal mTotaleImportoCONAIVB;
		private int mIdOpportunita;
		/// <summary>
		/// Enum-typed fields compare with != in their setters, so assigning the value already held
		/// raises no notification.
		/// </summary>
		private Enum.TipoSituazionePagamentoOrdini mSituazionePagamentoOrdine;
		/// <summary>
		/// Left unset, this holds DateTime.MinValue, the default for a DateTime field.
		/// </summary>
		private DateTime mDataPagamentoOrdine;
		private Enum.TipoOrdinePrepagati mTipoDocumentoPrepagati;
		private bool mFincatoAllegatoAuto;
		private int mIdDocScontrino;
		private bool mEscludiRegistroIvaAlMargine;
		private decimal mCostoBeneEsportato;
		private int mIdTicket;
		private bool mGestioneAgentiinTesta;

		#endregion

		#region Costruttori

		/// <summary>
		/// Creates Impostazioni as ImpostazioniVendite so the typed Impostazioni getter's as-cast
		/// succeeds. It also starts both detail lists empty, so AddDettaglioAgenti and
		/// RimuoviDettaglioAgentiRiga find a list to work on from the first call.
		/// </summary>
		public DocumentoVenditaEntity()
		{
			this.Impostazioni = new ImpostazioniVendite();
			this.DettaglioAgentiEDI = new List<RigaDettaglioAgenti>();
			this.DettaglioLinkRigheScontrini = new List<RigaDettaglioLinkScontrino>();
		}

		#endregion

		#region Colonne

		/// <summary>
		/// TV1 is the wire name used by the data contract and ScadenzeInFattura the database
		/// column. The setter does nothing when the value is unchanged; otherwise it raises
		/// Changing, stores the value, then raises Changed, and every column property below follows
		/// the same order. SetControparte sets this flag from the counterpart unless the document
		/// is a Distinta or the customer is a lead.
		/// </summary>
		[DataMember(Name = "TV1")]
		[Column(Name = "ScadenzeInFattura")]
		public bool ScadenzeInFattura
		{
			get
			{
				return this.mScadenzeInFattura;
			}

			set
			{
				if (this.mScadenzeInFattura != value)
				{
					RaiseNotifyPropertyChanging("ScadenzeInFattura");
					this.mScadenzeInFattura = value;
					RaiseNotifyPropertyChanged("ScadenzeInFattura");
				}
			}
		}

		//Pellarex::[20230208][SuperBonus] - Start	
		[DataMember]
		[Column(Name = "SoggettoSuperBonus")]
		public bool SoggettoSuperBonus
		{
			// This DataMember has no Name, so it is serialized under the property name rather than
			// a short TV code.
			get
			{
				return mSoggettoSuperBonus;
			}

			set
			{
				if (mSoggettoSuperBonus != value)
				{
					RaiseNotifyPropertyChanging("SoggettoSuperBonus");
					mSoggettoSuperBonus = value;
					RaiseNotifyPropertyChanged("SoggettoSuperBonus");
				}
			}
		}
		//Pellarex::[20230208][SuperBonus] - End

		[DataMember(Name = "TV2")]
		[Column(Name = "Priorita")]
		public short Priorita
		{
			// Priorita is a short, so the != check compares numeric values.
			get
			{
				return this.mPriorita;
			}

			set
			{
				if (this.mPriorita != value)
				{
					RaiseNotifyPropertyChanging("Priorita");
					this.mPriorita = value;
					RaiseNotifyPropertyChanged("Priorita");
				}
			}
		}

		/// <summary>
		/// The property is named Agente but maps to the IdAgente column. SetControparte fills it
		/// from the customer only when the customer's IdAgente is non-zero, so a zero leaves the
		/// current agent in place.
		/// </summary>
		[DataMember(Name = "TV3")]
		[Column(Name = "IdAgente")]
		public int Agente
		{
			get
			{
				return this.mAgente;
			}

			set
			{
				if (this.mAgente != value)
				{
					RaiseNotifyPropertyChanging("Agente");
					this.mAgente = value;
					RaiseNotifyPropertyChanged("Agente");
				}
			}
		}

		/// <summary>
		/// Second agent. SetControparte copies it from the customer only when GestioneAgentiinTesta
		/// is true, and OnIsValid rejects it when Agente is zero.
		/// </summary>
		[DataMember(Name = "TV50")]
		[Column(Name = "IdAgente2")]
		public int Agente2
		{
			get
			{
				return this.mAgente2;
			}

			set
			{
				if (this.mAgente2 != value)
				{
					RaiseNotifyPropertyChanging("Agente2");
					this.mAgente2 = value;
					RaiseNotifyPropertyChanged("Agente2");
				}
			}
		}

		/// <summary>
		/// Area manager tied to the first agent. OnIsValid rejects a non-zero value while Agente is
		/// zero, but only under GestioneAgentiinTesta.
		/// </summary>
		[DataMember(Name = "TV51")]
		[Column(Name = "IdCapoArea1")]
		public int CapoArea1
		{
			get
			{
				return this.mCapoArea1;
			}

			set
			{
				if (this.mCapoArea1 != value)
				{
					RaiseNotifyPropertyChanging("CapoArea1");
					this.mCapoArea1 = value;
					RaiseNotifyPropertyChanged("CapoArea1");
				}
			}
		}

		/// <summary>
		/// Area manager tied to the second agent, validated against Agente2 in the same way.
		/// </summary>
		[DataMember(Name = "TV52")]
		[Column(Name = "IdCapoArea2")]
		public int CapoArea2
		{
			get
			{
				return this.mCapoArea2;
			}

			set
			{
				if (this.mCapoArea2 != value)
				{
					RaiseNotifyPropertyChanging("CapoArea2");
					this.mCapoArea2 = value;
					RaiseNotifyPropertyChanged("CapoArea2");
				}
			}
		}

		/// <summary>
		/// Document total of the rows' ImportoProvvigioneAgenti. AzzeraImporti zeroes it and
		/// SommaRigheSpecializzata adds each row's value back.
		/// </summary>
		[DataMember(Name = "TV4")]
		[Column(Name = "ImportoProvvigione")]
		public decimal ImportoProvvigione
		{
			get
			{
				return this.mImportoProvvigione;
			}

			set
			{
				if (this.mImportoProvvigione != value)
				{
					RaiseNotifyPropertyChanging("ImportoProvvigione");
					this.mImportoProvvigione = value;
					RaiseNotifyPropertyChanged("ImportoProvvigione");
				}
			}
		}

		/// <summary>
		/// Counterpart of ImportoProvvigione, built from each row's ImportoProvvigioneAgentiVB.
		/// </summary>
		[DataMember(Name = "TV5")]
		[Column(Name = "ImportoProvvigioneVB")]
		public decimal ImportoProvvigioneVB
		{
			get
			{
				return this.mImportoProvvigioneVB;
			}

			set
			{
				if (this.mImportoProvvigioneVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoProvvigioneVB");
					this.mImportoProvvigioneVB = value;
					RaiseNotifyPropertyChanged("ImportoProvvigioneVB");
				}
			}
		}

		/// <summary>
		/// Read by CheckImportoSconto, where a non-zero value suspends the rule on unexplained row
		/// discounts. SommaRigheSpecializzata accumulates it, while RicalcolaScontiAgenti
		/// overwrites it with the total of a single row.
		/// </summary>
		[DataMember(Name = "TV6")]
		[Column(Name = "ImportoScontoAgenti")]
		public decimal ImportoScontoAgenti
		{
			get
			{
				return this.mImportoScontoAgenti;
			}

			set
			{
				if (this.mImportoScontoAgenti != value)
				{
					RaiseNotifyPropertyChanging("ImportoScontoAgenti");
					this.mImportoScontoAgenti = value;
					RaiseNotifyPropertyChanged("ImportoScontoAgenti");
				}
			}
		}

		[DataMember(Name = "TV7")]
		[Column(Name = "ImportoScontoAgentiVB")]
		public decimal ImportoScontoAgentiVB
		{
			get
			{
				return this.mImportoScontoAgentiVB;
			}

			set
			{
				if (this.mImportoScontoAgentiVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoScontoAgentiVB");
					this.mImportoScontoAgentiVB = value;
					RaiseNotifyPropertyChanged("ImportoScontoAgentiVB");
				}
			}
		}

		/// <summary>
		/// ProvvigioneFatturata takes no part in any calculation or check in this class; it is only
		/// stored, serialized and notified.
		/// </summary>
		[NoTemplate]
		[DataMember(Name = "TV8")]
		[Column(Name = "ProvvigioneFatturata")]
		public bool ProvvigioneFatturata
		{
			get
			{
				return this.mProvvigioneFatturata;
			}

			set
			{
				if (this.mProvvigioneFatturata != value)
				{
					RaiseNotifyPropertyChanging("ProvvigioneFatturata");
					this.mProvvigioneFatturata = value;
					RaiseNotifyPropertyChanged("ProvvigioneFatturata");
				}
			}
		}

		/// <summary>
		/// The string setter uses the string != operator, which compares by value, so assigning an
		/// equal string raises no notification; null and empty are treated as different values.
		/// </summary>
		[DataMember(Name = "TV9")]
		[Column(Name = "CodTipologiaFat")]
		public string TipologiaFatturazione
		{
			get
			{
				return this.mTipologiaFatturazione;
			}

			set
			{
				if (this.mTipologiaFatturazione != value)
				{
					RaiseNotifyPropertyChanging("TipologiaFatturazione");
					this.mTipologiaFatturazione = value;
					RaiseNotifyPropertyChanged("TipologiaFatturazione");
				}
			}
		}

		/// <summary>
		/// Has no Column attribute and no notification, so it travels with the serialized entity
		/// but is not mapped by this class.
		/// </summary>
		[DataMember(Name = "TV10")]
		public decimal TotaleDocumentoVBPrecedente { get; set; }

		/// <summary>
		/// Running total of the rows' ImportoConai, skipped for Distinta documents. TotaleImporto
		/// subtracts it from the base total, and OnIsValid requires a CONAI account when it is
		/// non-zero on an invoice that generates accounting entries.
		/// </summary>
		[DataMember(Name = "TV11")]
		[Column(Name = "TotImportoConai")]
		public decimal TotaleImportoCONAI
		{
			get
			{
				return this.mTotaleImportoCONAI;
			}

			set
			{
				if (this.mTotaleImportoCONAI != value)
				{
					RaiseNotifyPropertyChanging("TotaleImportoCONAI");
					this.mTotaleImportoCONAI = value;
					RaiseNotifyPropertyChanged("TotaleImportoCONAI");
				}
			}
		}

		/// <summary>
		/// Counterpart of TotaleImportoCONAI, built from each row's ImportoConaiVB.
		/// </summary>
		[DataMember(Name = "TV12")]
		[Column(Name = "TotImportoConaiVB")]
		public decimal TotaleImportoCONAIVB
		{
			get
			{
				return this.mTotaleImportoCONAIVB;
			}

			set
			{
				if (this.mTotaleImportoCONAIVB != value)
				{
					RaiseNotifyPropertyChanging("TotaleImportoCONAIVB");
					this.mTotaleImportoCONAIVB = value;
					RaiseNotifyPropertyChanged("TotaleImportoCONAIVB");
				}
			}
		}


		[DataMember(Name = "TV19")]
		[Column(Name = "IdOpportunita")]
		public int IdOpportunita
		{
			get
			{
				return this.mIdOpportunita;
			}

			set
			{
				if (this.mIdOpportunita != value)
				{
					RaiseNotifyPropertyChanging("IdOpportunita");
					this.mIdOpportunita = value;
					RaiseNotifyPropertyChanged("IdOpportunita");
				}
			}
		}

		/// <summary>
		/// The property is named SituazionePagamentoOrdine, while its column is
		/// SituazionePagOrdine.
		/// </summary>
		[DataMember(Name = "TV22")]
		[Column(Name = "SituazionePagOrdine")]
		public Enum.TipoSituazionePagamentoOrdini SituazionePagamentoOrdine
		{
			get
			{
				return this.mSituazionePagamentoOrdine;
			}

			set
			{
				if (this.mSituazionePagamentoOrdine != value)
				{
					RaiseNotifyPropertyChanging("SituazionePagamentoOrdine");
					this.mSituazionePagamentoOrdine = value;
					RaiseNotifyPropertyChanged("SituazionePagamentoOrdine");
				}
			}
		}

		[DataMember(Name = "TV23")]
		[Column(Name = "DataPagOrdine")]
		public DateTime DataPagamentoOrdine
		{
			get
			{
				return this.mDataPagamentoOrdine;
			}

			set
			{
				if (this.mDataPagamentoOrdine != value)
				{
					RaiseNotifyPropertyChanging("DataPagamentoOrdine");
					this.mDataPagamentoOrdine = value;
					RaiseNotifyPropertyChanged("DataPagamentoOrdine");
				}
			}
		}		

		/// <summary>
		/// Stored in the TipoOrdine column. OnIsValid skips the unregistered-service check only for
		/// TipoOrdinePrepagatiNoDistinta. GeneraParametriDetratto adds the plain article rows only
		/// for TipoOrdinePrepagatiDistinta.
		/// </summary>
		[DataMember(Name = "TV24")]
		[Column(Name = "TipoOrdine")]
		public Pellarex.Enum.TipoOrdinePrepagati TipoDocumentoPrepagati
		{
			get
			{
				return this.mTipoDocumentoPrepagati;
			}

			set
			{
				if (this.mTipoDocumentoPrepagati != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumentoPrepagati");
					this.mTipoDocumentoPrepagati = value;
					RaiseNotifyPropertyChanged("TipoDocumentoPrepagati");
				}
			}
		}

		/// <summary>
		/// FincatoAllegatoAuto is only stored, serialized and notified here; no logic in this class
		/// reads it.
		/// </summary>
		[DataMember(Name = "TV41")]
		[Column(Name = "FincatoAllegatoAuto")]
		[NoTemplate()]
		public bool FincatoAllegatoAuto
		{
			get
			{
				return this.mFincatoAllegatoAuto;
			}

			set
			{
				if (this.mFincatoAllegatoAuto != value)
				{
					RaiseNotifyPropertyChanging("FincatoAllegatoAuto");
					this.mFincatoAllegatoAuto = value;
					RaiseNotifyPropertyChanged("FincatoAllegatoAuto");
				}
			}
		}

		#region Mod.40 Streamline
		/// <summary>
		/// Integer link held in the IdDocScontrino column; no logic in this class reads it.
		/// </summary>
		[DataMember(Name = "TV43")]
		[Column(Name = "IdDocScontrino")]
		public int IdDocScontrino
		{
			get
			{
				return this.mIdDocScontrino;
			}

			set
			{
				if (this.mIdDocScontrino != value)
				{
					RaiseNotifyPropertyChanging("IdDocScontrino");
					this.mIdDocScontrino = value;
					RaiseNotifyPropertyChanged("IdDocScontrino");
				}
			}
		}
		#endregion

        /// <summary>
        /// When true, OnIsValid requires a non-zero CostoBeneEsportato. That check runs in every
        /// entity state, not only for added or modified documents.
        /// </summary>
        [DataMember(Name = "TV46")]
        [Column(Name = "EscludiRegistroIvaAlMargine")]
        public bool EscludiRegistroIvaAlMargine
        {
            get
            {
                return this.mEscludiRegistroIvaAlMargine;
            }

            set
            {
                if (this.mEscludiRegistroIvaAlMargine != value)
                {
                    RaiseNotifyPropertyChanging("EscludiRegistroIvaAlMargine");
                    this.mEscludiRegistroIvaAlMargine = value;
                    RaiseNotifyPropertyChanged("EscludiRegistroIvaAlMargine");
                }
            }
        }

        /// <summary>
        /// Acquisition cost paired with EscludiRegistroIvaAlMargine; zero counts as not entered.
        /// </summary>
        [DataMember(Name = "TV47")]
        [Column(Name = "CostoBeneEsportato")]
        public decimal CostoBeneEsportato
        {
            get
            {
                return this.mCostoBeneEsportato;
            }

            set
            {
                if (this.mCostoBeneEsportato != value)
                {
                    RaiseNotifyPropertyChanging("CostoBeneEsportato");
                    this.mCostoBeneEsportato = value;
                    RaiseNotifyPropertyChanged("CostoBeneEsportato");
                }
            }
        }

        //Pellarex::[EsDoc] - Start
        [DataMember(Name = "TV48")]
		[Column(Name = "IdTicket")]
		public int IdTicket
		{
			// Integer reference stored in the IdTicket column; no logic in this class reads it.
			get
			{
				return this.mIdTicket;
			}

			set
			{
				if (this.mIdTicket != value)
				{
					RaiseNotifyPropertyChanging("IdTicket");
					this.mIdTicket = value;
					RaiseNotifyPropertyChanged("IdTicket");
				}
			}
		}
		//Pellarex::[EsDoc] - End


        //Pellarex::[Streamline] - Start
        [DataMember(Name = "TV49")]
        [Column(Name = "IdCassaCorrispettivo")]
        public int IdCassaCorrispettivo { get; set; }
        //Pellarex::[Streamline] - End

        [DataMember(Name = "TV53")]
        [Column(Name = "GestioneAgentiinTesta")]
        public bool GestioneAgentiinTesta
        {
            // Turns on the header agent rules. OnIsValid checks the Agente, Agente2 and
            // area-manager pairing, SetControparte copies the customer's second agent, and the
            // flag is passed on to row parameters and to DettaglioAgentiEntity.
            get
            {
                return this.mGestioneAgentiinTesta;
            }

            set
            {
                if (this.mGestioneAgentiinTesta != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAgentiinTesta");
                    this.mGestioneAgentiinTesta = value;
                    RaiseNotifyPropertyChanged("GestioneAgentiinTesta");
                }
            }
        }
		#endregion

		#region Proprietà

		/// <summary>
		/// Fixed at zero for sales documents; the setter throws away whatever is assigned.
		/// </summary>
		public override int Protocollo
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		/// <summary>
		/// Hides the base CodaDocumento with a typed view. The getter returns null when the stored
		/// tail is not a CodaDocumentoVendita. The setter hands the value to the base as a
		/// CodaDocumentoOperativo.
		/// </summary>
		public new CodaDocumentoVendita CodaDocumento
		{
			get
			{
				return base.CodaDocumento as CodaDocumentoVendita;
			}
			set
			{
				var codaDocumento = value as CodaDocumentoOperativo;
				base.CodaDocumento = codaDocumento;
			}
		}

		/// <summary>
		/// Typed view of the inherited mImpostazioni field. The setter is private, so only this
		/// class replaces the settings object (the constructor does).
		/// </summary>
		public new ImpostazioniVendite Impostazioni
		{
			get
			{
				return mImpostazioni as ImpostazioniVendite;
			}

			private set
			{
				mImpostazioni = value;
			}
		}

		/// <summary>
		/// Holds the electronic-invoicing references that OnIsValid checks and the
		/// CodiceDestinatario that SetControparte fills.
		/// </summary>
		[DataMember]
		public CodaPA CodaPA
		{
			get;
			set;
		}


		[DataMember(Name = "TV13")]
		public MessageList ErroriFidoDaDuplicazione { get; set; }


		[DataMember(Name = "TV20")]
		public bool OldIsSplitPayment { get; set; }

		/// <summary>
		/// Kept inside Impostazioni rather than in a field here, so it follows the settings object.
		/// The getter answers false when there are no settings; the setter goes through the same
		/// no-change check and notifications as the columns.
		/// </summary>
		public bool ClienteFidoGestito
		{
			get
			{
				if (this.Impostazioni == null)
					return false;

				return this.Impostazioni.ClienteFidoGestito;
			}

			set
			{
				if (this.Impostazioni.ClienteFidoGestito != value)
				{
					RaiseNotifyPropertyChanging("ClienteFidoGestito");
					this.Impostazioni.ClienteFidoGestito = value;
					RaiseNotifyPropertyChanged("ClienteFidoGestito");
				}
			}
		}


		[DataMember(Name = "TV21")]
		public int IdPNContabileProvvDaCancellare { get; set; }

		[DataMember(Name = "TV25")]
		public bool EscludiRegistroIvaMargineAnagrafica { get; set; }

		/// <summary>
		/// Typed view of the inherited ProprietaEDI; null when the properties object is not a
		/// ProprietaDocumentoVendita.
		/// </summary>
		public ProprietaDocumentoVendita ProprietaVenditaEDI
		{
			get
			{
				return this.ProprietaEDI as ProprietaDocumentoVendita;
			}
		}

		/// <summary>
		/// The setter is protected; callers outside the hierarchy replace the list through
		/// SetScadenzeProvvigioni.
		/// </summary>
		[DataMember(Name = "TV14")]
		public List<RigaScadenzaProvvigione> ScadenzaProvvigioniEDI { get; protected set; }

		#region Prepagati Fase 2

		[DataMember(Name = "TV26")]
		public List<RigaPrepagati> DettaglioPrepagatiEDI { get; set; }
		#endregion

		#region mod40 Streamlile
		[DataMember(Name = "TV27")]
		public List<RigaDettaglioLinkScontrino> DettaglioLinkRigheScontrini { get; set; }
		#endregion

		/// <summary>
		/// The counterpart is a Cliente unless the document is an accounting one and its causale's
		/// TipoAnagrafica is Fornitore. Without sales properties it stays Cliente. The setter
		/// ignores assignments, so the value is always derived.
		/// </summary>
		public override Enum.TipoAnagraficaOperativa TipologiaControparte
		{
			get
			{
				if (this.DocumentoContabile)
				{
					if (this.ProprietaVenditaEDI == null)
						return Enum.TipoAnagraficaOperativa.Cliente;

					if (this.ProprietaVenditaEDI.CausaleContabileEDI.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore)
						return Enum.TipoAnagraficaOperativa.Fornitore;

					return Enum.TipoAnagraficaOperativa.Cliente;
				}

				return Enum.TipoAnagraficaOperativa.Cliente;
			}

			set
			{
			}
		}

		/// <summary>
		/// Returns the VAT register type set through SetTipoRegistro in SetProprieta.
		/// </summary>
		public override Enum.TipoRegistro TipoRegistro
		{
			get
			{
				return this.TipoRegistroIva;
			}
		}

		/// <summary>
		/// False at this level, which means OnIsValid's CONAI account check can take effect only
		/// where a derived type returns true.
		/// </summary>
		public override bool GeneraPrimaNota
		{
			get
			{
				return false;
			}
		}

		public override bool GeneraScadenze
		{
			get
			{
				return false;
			}
		}

		public override bool GeneraIntrastat
		{
			get
			{
				return false;
			}
		}

		public override bool GeneraFiscalitaAgevolata
		{
			get
			{
				return false;
			}
		}

		[DataMember(Name = "TV42")]
		public string Lingua { get; set; }

		[DataMember(Name = "TV44")]
		public bool IsAnagraficaDestino { get; set; }

		[DataMember(Name = "TV45")]
		public int IdAnagraficaFatturazioneCollegata { get; set; }

		/// <summary>
		/// True only when destinations are enabled and the tail refers to an anagraphic record that
		/// is set (above zero) and differs from the document's own IdAnagrafica. For example,
		/// IdAnagrafica 10 with IdAnagraficaRiferimento 25 gives true, and a reference of 0 or 10
		/// gives false.
		/// </summary>
		public bool DocumentoADestino
		{
			get
			{
				if (this.Impostazioni.AbilitaGestioneDestini &&
					this.CodaDocumento.IdAnagraficaRiferimento > 0 &&
					this.CodaDocumento.IdAnagraficaRiferimento != this.IdAnagrafica)
					return true;

				return false;
			}
		}

		#endregion

		#region Implementazioni

		/// <summary>
		/// Maps each sales document type to its default properties code. Any other type gets an
		/// empty string.
		/// </summary>
		public override string ImpostaProprietaDefault()
		{
			switch (this.TipoDocumento)
			{
				case Enum.TipologiaDocumento.Preventivo:
					return "POFV";
				case Enum.TipologiaDocumento.OrdineImpegnativo:
					return "PORD";
				case Enum.TipologiaDocumento.DDTEmesso:
					return "PDDT";
				case Enum.TipologiaDocumento.Distinta:
					return "PDTF";
				case Enum.TipologiaDocumento.FatturaEmessa:
					return "PFEM";
				case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
					return "PNCE";
				case Enum.TipologiaDocumento.RicevutaFiscale:
					return "PRCF";
				case Enum.TipologiaDocumento.FatturaPrepagati:
					return "PFEMPR";
				case Enum.TipologiaDocumento.NotaDiCreditoPerPrepagati:
					return "PNCEPR";
				case Enum.TipologiaDocumento.RicevutaFiscalePerPrepagati:
					return "PRCFPR";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Runs the base reset first and then zeroes the sales-only totals, so each recalculation
		/// starts from zero before SommaRigheSpecializzata adds the rows back.
		/// </summary>
		protected override void AzzeraImporti(bool check)
		{
			base.AzzeraImporti(check);

			this.ImportoProvvigione = decimal.Zero;
			this.ImportoProvvigioneVB = decimal.Zero;
			this.ImportoScontoAgenti = decimal.Zero;
			this.ImportoScontoAgentiVB = decimal.Zero;
			this.TotaleImportoCONAI = decimal.Zero;
			this.TotaleImportoCONAIVB = decimal.Zero;
		}


		/// <summary>
		/// Runs for each row after the base has added it in. For an article row, the CONAI amount
		/// is taken back out of TotaleMerce and, except on a Distinta, collected in
		/// TotaleImportoCONAI. For example, an article row of 100 plus 2 CONAI leaves 100 in
		/// TotaleMerce and adds 2 to TotaleImportoCONAI. The row's agent commissions and discounts
		/// are then added to the header, and the script hook runs last, so it sees the updated
		/// totals.
		/// </summary>
		protected override void SommaRigheSpecializzata(RigaDocumentoOperativo riga)
		{
			base.SommaRigheSpecializzata(riga);
			// This cast is not checked; the commission and discount lines below expect every row
			// passed in to be a RigaDocumentoVendita.
			var rigaVendita = riga as RigaDocumentoVendita;

			// Sottraggo il contributo conai al totale
			if (riga.TipoRiga == Enum.TipoRigaDocumento.Articolo)
				this.TotaleMerce -= riga.ImportoConai;

            if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta)
            {
				TotaleImportoCONAI += riga.ImportoConai;
				TotaleImportoCONAIVB += riga.ImportoConaiVB;
			}

			this.ImportoProvvigione += rigaVendita.ImportoProvvigioneAgenti;
			this.ImportoProvvigioneVB += rigaVendita.ImportoProvvigioneAgentiVB;

			this.ImportoScontoAgenti += rigaVendita.ImportoScontoAgenti;
			this.ImportoScontoAgentiVB += rigaVendita.ImportoScontoAgentiVB;

			// The null-conditional call runs the script only when a wrapper is attached.
			this.VBScriptWrapper?.Invoke("SommaRigheSpecializzata", this, riga);
		}

		/// <summary>
		/// Subtracts the collected CONAI from the base total. For example, a base total of 122 with
		/// TotaleImportoCONAI 2 returns 120.
		/// </summary>
		protected override decimal TotaleImporto()
		{
			var totaleImporto = base.TotaleImporto();

			return totaleImporto - this.TotaleImportoCONAI;
		}

		/// <summary>
		/// After the base refreshes the tail, the IRPEF taxable amount and the withholding are
		/// converted into their VB fields through the document exchange rate.
		/// </summary>
		protected override void AggiornaAliquoteCoda()
		{
			base.AggiornaAliquoteCoda();

			this.CodaDocumento.ImponibileIrpefVB = this.CambioDocumentoEDI.ControvaloreVB(this.CodaDocumento.ImponibileIrpef);
			this.CodaDocumento.RitenutaVB = this.CambioDocumentoEDI.ControvaloreVB(this.CodaDocumento.Ritenuta);
		}

		/// <summary>
		/// Row and reference checks run only for Added or Modified entities; the margin-register
		/// check at the end runs for every state. Errors are appended to messageList and nothing is
		/// thrown.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			if
			(
				this.EntityState == CardEntityState.Added
				||
				this.EntityState == CardEntityState.Modified
			)
			{
				// Articles with an empty Articolo code are rejected on every document except
				// TipoOrdinePrepagatiNoDistinta prepaid orders. The message position lets the
				// validator fill in the row number.
				if (this.TipoDocumentoPrepagati != Enum.TipoOrdinePrepagati.TipoOrdinePrepagatiNoDistinta)
				{
					var checkRootResult = new RowValidations();

					checkRootResult.Add(new RowValidation<RigaDocumentoVendita>()
					{
						Predicate = a => a.TipoRiga == Enum.TipoRigaDocumento.Articolo && string.IsNullOrWhiteSpace(a.Articolo),
						Message = (row, pos) => new MessageItem("Riga: {0} - Non è possibile inserire un servizio non censito", -1, MessageType.Error, pos)
					});
					base.GetRigheDocumento<RigaDocumentoVendita>().CheckValidationRules(checkRootResult, messageList);
				}

				// Each of the four e-invoicing reference slots works the same way: once a document
				// type is chosen (not Nessuno), its matching number must not be blank.
				if (this.CodaPA.RiferimentoTipoDocumento != TipoDocumentoPARiferimentoNormativo.Nessuno)
				{
					if (string.IsNullOrWhiteSpace(this.CodaPA.RiferimentoNumeroDocumento))
						messageList.Add(new MessageItem("Inserire il Primo Numero Documento relativo ai Riferimenti Fatturazione Elettronica", -1, "RiferimentoNumeroDocumento", MessageType.Error));
				}

				if (this.CodaPA.RiferimentoTipoDocumento2 != TipoDocumentoPARiferimentoNormativo.Nessuno)
				{
					if (string.IsNullOrWhiteSpace(this.CodaPA.RiferimentoNumeroDocumento2))
						messageList.Add(new MessageItem("Inserire il Secondo Numero Documento relativo ai Riferimenti Fatturazione Elettronica", -1, "RiferimentoNumeroDocumento2", MessageType.Error));
				}

				if (this.CodaPA.RiferimentoTipoDocumento3 != TipoDocumentoPARiferimentoNormativo.Nessuno)
				{
					if (string.IsNullOrWhiteSpace(this.CodaPA.RiferimentoNumeroDocumento3))
						messageList.Add(new MessageItem("Inserire il Terzo Numero Documento relativo ai Riferimenti Fatturazione Elettronica", -1, "RiferimentoNumeroDocumento3", MessageType.Error));
				}

				if (this.CodaPA.RiferimentoTipoDocumento4 != TipoDocumentoPARiferimentoNormativo.Nessuno)
				{
					if (string.IsNullOrWhiteSpace(this.CodaPA.RiferimentoNumeroDocumento4))
						messageList.Add(new MessageItem("Inserire il Quarto Numero Documento relativo ai Riferimenti Fatturazione Elettronica", -1, "RiferimentoNumeroDocumento4", MessageType.Error));
				}

				if (this.TipoFamiglia == Enum.TipoFamigliaDocumento.Fattura && this.GeneraPrimaNota && (this.TotaleImportoCONAIVB != decimal.Zero || this.TotaleImportoCONAI != decimal.Zero))
				{
					if (string.IsNullOrWhiteSpace(this.Impostazioni.ContoConai))
						messageList.Add(new MessageItem("Impostare il Conto Conai nei Parametri Azienda", -1, MessageType.Error));
				}

				// Under header agent management, each dependent role needs its parent: the second
				// agent and the first area manager need Agente, and the second area manager needs
				// Agente2.
				if (GestioneAgentiinTesta)
				{
					if (this.Agente == 0 && this.Agente2 != 0)
						messageList.Add(new MessageItem("Non è possibile indicare il Secondo Agente senza aver indicato l'Agente", -1, MessageType.Error));
					if (this.Agente == 0 && this.CapoArea1 != 0)
						messageList.Add(new MessageItem("Non è possibile indicare il Capo Area senza aver indicato l'Agente", -1, MessageType.Error));
					if (this.Agente2 == 0 && this.CapoArea2 != 0)
						messageList.Add(new MessageItem("Non è possibile indicare il Capo Area del Secondo Agente senza aver indicato il Secondo Agente", -1, MessageType.Error));
				}

				// Expects hours and minutes separated by a colon. Text after a second colon is
				// ignored, so 10:30:15 passes. Hours must parse and fall between 0 and 24, minutes
				// between 0 and 59. For example, 08:45 passes, 25:00 and 8.45 fail, and so does 8
				// with no colon.
				if (!String.IsNullOrWhiteSpace(CodaDocumento.OraConsegnaVettore))
				{
					string[] OraConsegnaVettore = new string[2];
					OraConsegnaVettore = CodaDocumento.OraConsegnaVettore.Split(':');
					if (OraConsegnaVettore.Length > 1)
					{
						int ore;
						int minuti;

						if (!int.TryParse(OraConsegnaVettore[0], out ore) || !int.TryParse(OraConsegnaVettore[1], out minuti) || ore > 24 || minuti > 59 || minuti < 0 || ore < 0)
						{
							messageList.Add(new MessageItem("Il formato dell'Ora Consegna Vettore risulta errato", -1, CodaDocumento.OraConsegnaVettore));
						}
					}
					else
					{
						messageList.Add(new MessageItem("Il formato dell'Ora Consegna Vettore risulta errato", -1, CodaDocumento.OraConsegnaVettore));
					}
				}
            }

			if (this.EscludiRegistroIvaAlMargine && (this.CostoBeneEsportato == decimal.Zero))
			{
				messageList.Add(new MessageItem("Il documento è escluso dal Registro Iva Al Margine ma non è stato indicato il Costo di Acquisto del bene esportato.", -1, MessageType.Error));
			}

		}

		/// <summary>
		/// Does not call the base, so this rule stands in for the base one. A row is flagged when
		/// ImportoSconto is non-zero while all four percentage discounts and ScontoAValore are
		/// zero. The rule is skipped when the document's ImportoScontoAgenti is non-zero, since
		/// agent discounts also feed the row discount.
		/// </summary>
		protected override void CheckImportoSconto(RowValidations rules)
		{
			rules.Add(new RowValidation<RigaDocumentoOperativo>()
			{
				Predicate =
					a => a.Sconto1 == decimal.Zero &&
						a.Sconto2 == decimal.Zero &&
						a.Sconto3 == decimal.Zero &&
						a.Sconto4 == decimal.Zero &&
						a.ScontoAValore == decimal.Zero &&
						a.ImportoSconto != decimal.Zero
						&& ImportoScontoAgenti == 0,
				Message = (row, pos) => new MessageItem("Riga: {0} - L'importo sconto è diverso da zero anche se non è stato impostato nessuno sconto.", -1, MessageType.Error, pos)
			});

		}

		/// <summary>
		/// The base computes the row totals first, so RicalcolaProvvigioniAgenti works on the final
		/// Imponibile and ImportoConai. A null dettaglioAgenti skips the agent commissions.
		/// </summary>
		public override void CalcolaTotaliRiga(
			RigaDocumentoOperativo riga,
			Cambio cambioDocumentoEDI,
			bool noScontoSuOmaggio,
			Enum.TipologiaDocumento tipoDocumento,
			AliquotaIva aliquotaIva,
			bool valoreUnitarioIvato,
			bool quadraImpostaInValuta,
			List<RigaDettaglioAgenti> dettaglioAgenti,
			Enum.TipoScontoListino tipoSconto,
			bool scontoAValoreUnitario)
		{
			base.CalcolaTotaliRiga(
				riga,
				cambioDocumentoEDI,
				noScontoSuOmaggio,
				tipoDocumento,
				aliquotaIva,
				valoreUnitarioIvato,
				quadraImpostaInValuta,
				dettaglioAgenti,
				tipoSconto,
				scontoAValoreUnitario);

			if (dettaglioAgenti != null)
				RicalcolaProvvigioniAgenti(riga, cambioDocumentoEDI, dettaglioAgenti);
		}

		/// <summary>
		/// With an agent list, the customer discount from the base is passed to
		/// CalcolaScontoRigaAgenti, which adds the agents' discounts. Without one, the customer
		/// discount is returned unchanged.
		/// </summary>
		protected override decimal CalcolaScontoRiga(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, bool calcolaSconti, bool noScontoSuOmaggio, List<RigaDettaglioAgenti> dettaglioAgenti, Enum.TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
		{
			var importoSconto = base.CalcolaScontoRiga(riga, cambioDocumentoEDI, calcolaSconti, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario);

			if (dettaglioAgenti != null)
				return this.CalcolaScontoRigaAgenti(riga, cambioDocumentoEDI, importoSconto, dettaglioAgenti, noScontoSuOmaggio, tipoSconto, scontoAValoreUnitario);

			return importoSconto;
		}

		/// <summary>
		/// Also clears the row's agent discount and commission amounts, so a recalculation never
		/// carries values from the previous pass.
		/// </summary>
		protected override void AzzeraImportiRiga(RigaDocumentoOperativo riga, bool calcolaSconti)
		{
			base.AzzeraImportiRiga(riga, calcolaSconti);

			(riga as RigaDocumentoVendita).ImportoScontoAgenti = decimal.Zero;
			(riga as RigaDocumentoVendita).ImportoScontoAgentiVB = decimal.Zero;

			(riga as RigaDocumentoVendita).ImportoProvvigioneAgenti = decimal.Zero;
			(riga as RigaDocumentoVendita).ImportoProvvigioneAgentiVB = decimal.Zero;
		}

		/// <summary>
		/// For a split-payment customer on a split-payment VAT section, the payable leaves out the
		/// tax, gifts, advance and rounding allowance. The withholding is then always subtracted.
		/// For example, a document of 122 with tax 22, everything else zero and a withholding of 20
		/// gives 100, then 80.
		/// </summary>
		protected override void ImpostaTotaliValutaBase()
		{
			base.ImpostaTotaliValutaBase();

			if (this.Impostazioni.IsClienteSplitPayment && this.Impostazioni.IsSezionaleIvaSplitPayment)
				this.TotaleDaPagareVB = this.TotaleDocumentoVB - this.TotaleImpostaVB - this.TotaleImponibileOmaggiVB - this.AccontoVB - this.AbbuonoVB;

			this.TotaleDaPagareVB -= this.CodaDocumento.RitenutaVB;
		}

		/// <summary>
		/// Same rules as ImpostaTotaliValutaBase on the document-currency amounts: TotaleDocumento,
		/// TotaleImposta, gifts, Acconto, Abbuono and the tail's Ritenuta.
		/// </summary>
		protected override void ImpostaTotali()
		{
			base.ImpostaTotali();

			if (this.Impostazioni.IsClienteSplitPayment && this.Impostazioni.IsSezionaleIvaSplitPayment)
				this.TotaleDaPagare = this.TotaleDocumento - this.TotaleImposta - this.TotaleImponibileOmaggi - Acconto - this.Abbuono;

			this.TotaleDaPagare -= this.CodaDocumento.Ritenuta;
		}

		/// <summary>
		/// Unlike ImpostaTotali, the split-payment branch keeps the tax in the amount due and marks
		/// the document with IsDocumentoSPAttivo. For example, a document of 122, withholding 20
		/// and no gifts, advance or allowance gives 102. The withholding amounts are passed on in
		/// every case.
		/// </summary>
		public override ParametriScadenzeApertura GeneraParametriScadenzeApertura(bool rigeneraScadenze)
		{
			var parametriScadenzeApertura = base.GeneraParametriScadenzeApertura(rigeneraScadenze);

			if (this.Impostazioni.IsClienteSplitPayment && this.Impostazioni.IsSezionaleIvaSplitPayment)
			{
				parametriScadenzeApertura.TotaleDaPagare = this.TotaleDocumento - this.TotaleImponibileOmaggi - Acconto - this.Abbuono - this.CodaDocumento.Ritenuta;
				parametriScadenzeApertura.TotaleDaPagareVB = this.TotaleDocumentoVB - this.TotaleImponibileOmaggiVB - this.AccontoVB - this.AbbuonoVB - this.CodaDocumento.RitenutaVB;
				parametriScadenzeApertura.IsDocumentoSPAttivo = true;
			}

			parametriScadenzeApertura.ImportoIrpef = this.CodaDocumento.Ritenuta;
			parametriScadenzeApertura.ImportoIrpefVB = this.CodaDocumento.RitenutaVB;
			return parametriScadenzeApertura;
		}

		/// <summary>
		/// Adds the sales hooks to the base script list. The first three names match the
		/// VBScriptWrapper.Invoke calls in this class, with the same argument order.
		/// </summary>
		protected override List<AccountMethodInfo> GetVBScriptAccountMethods()
		{
			var accountMethods = base.GetVBScriptAccountMethods();

			accountMethods.Add(new AccountMethodInfo("SommaRigheSpecializzata", "Entity, riga", true, "Esegue la somma delle righe del documento di vendita"));

			accountMethods.Add(new AccountMethodInfo("RicalcolaProvvigioniAgenti", "Entity, riga, cambioDocumentoEDI, dettaglioAgenti", true, "Effettua il ricalcolo delle provvigioni agenti"));
			accountMethods.Add(new AccountMethodInfo("RicalcolaScontiAgenti", "Entity, riga, cambioDocumentoEDI, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario", true, "Effettua il ricalcolo degli sconti agenti"));
			accountMethods.Add(new AccountMethodInfo("CalcolaTotaliProvvigioniSconti", "riga, dettaglioAgenti", false, "Effettua il calcolo del totale provvigioni e sconti del Dettaglio Agenti"));
			return accountMethods;
		}

		/// <summary>
		/// Replaces the list reference; the caller's list becomes the document's own, with no copy
		/// made.
		/// </summary>
		public virtual void SetScadenzeProvvigioni(List<RigaScadenzaProvvigione> scadenzaProvvigione)
		{
			this.ScadenzaProvvigioniEDI = scadenzaProvvigione;
		}

		public virtual void SetDettaglioAgenti(List<RigaDettaglioAgenti> dettaglioAgenti)
		{
			this.DettaglioAgentiEDI = dettaglioAgenti;
		}

		/// <summary>
		/// When details already exist, the new entries are appended. On an empty list, the passed
		/// list itself replaces it, so later additions to the document's details also show up in
		/// the caller's list.
		/// </summary>
		public void AddDettaglioAgenti(List<RigaDettaglioAgenti> dettaglioAgenti)
		{
			if (this.DettaglioAgentiEDI.Count != 0)
				this.DettaglioAgentiEDI.AddRange(dettaglioAgenti);
			else
				this.SetDettaglioAgenti(dettaglioAgenti);
		}

		/// <summary>
		/// Copies the transport-sheet description into the tail field for the chosen role. Any
		/// other tipoDato leaves the tail unchanged.
		/// </summary>
		public void ImpostaDatiSchedaTrasporto(SchedaTrasportoResult schedaTrasportoResult, Enum.TipoDatoSchedaTrasporto tipoDato)
		{
			switch (tipoDato)
			{
				case Enum.TipoDatoSchedaTrasporto.Vettore:
					this.CodaDocumento.DatiVettore = schedaTrasportoResult.Descrizione;
					break;
				case Enum.TipoDatoSchedaTrasporto.Committente:
					this.CodaDocumento.DatiCommittente = schedaTrasportoResult.Descrizione;
					break;
				case Enum.TipoDatoSchedaTrasporto.Proprietario:
					this.CodaDocumento.DatiProprietarioMerce = schedaTrasportoResult.Descrizione;
					break;
				case Enum.TipoDatoSchedaTrasporto.Caricatore:
					this.CodaDocumento.DatiCaricatore = schedaTrasportoResult.Descrizione;
					break;
			}
		}
		public void ImpostaLuogoCaricoSchedaTrasporto(SchedaTrasportoResult schedaTrasportoResult)
		{
			this.CodaDocumento.LuogoCarico = schedaTrasportoResult.Descrizione;
		}

		public void ImpostaLuogoScaricoSchedaTrasporto(SchedaTrasportoResult schedaTrasportoResult)
		{
			this.CodaDocumento.LuogoScarico = schedaTrasportoResult.Descrizione;
		}

		/// <summary>
		/// Indica se visualizzare il fido cliente in base alle impostazioni
		/// </summary>
		public bool VisualizzaFidoCliente()
		{
			// A Distinta or Preventivo never shows credit, and neither does a document without a
			// counterpart (IdAnagrafica zero).
			return this.Impostazioni.FidoAbilitato &&
				this.IdAnagrafica != 0 &&
				this.Impostazioni.ClienteFidoGestito &&
				this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
				this.TipoDocumento != Enum.TipologiaDocumento.Preventivo;
		}

		/// <summary>
		/// Joins document rows to their fulfilment records by IdRiga. It keeps links to order rows
		/// when the credit settings include open orders, and links to issued DDT rows when they
		/// include DDTs to invoice. Each match yields the linked document and row ids with the
		/// current row's close flag and TotaleVB.
		/// </summary>
		public List<RigheDocumentoImportateFido> GetIDRigheFido(FidoCliente fidoCliente)
		{
			var righeImportate = new List<RigheDocumentoImportateFido>();
			var join = from rigaDoc in this.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
					   join evasione in this.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
					   on rigaDoc.IdRiga equals evasione.IdRiga
					   where evasione.IdRigaDocumentoCollegato != 0 &&
						((evasione.TipoDocumentoCollegato == Enum.TipologiaDocumento.OrdineImpegnativo && fidoCliente.IncludiOrdiniDaEvadere) ||
						(evasione.TipoDocumentoCollegato == Enum.TipologiaDocumento.DDTEmesso && fidoCliente.IncludiDDTDaFatturare))
					   select new
					   {
						   riga = rigaDoc,
						   evasione = evasione,
					   };

			foreach (var j in join)
			{
				RigheDocumentoImportateFido riga = new RigheDocumentoImportateFido()
				{
					IdDocumento = j.evasione.IdDocumentoCollegato,
					IdRiga = j.evasione.IdRigaDocumentoCollegato,
					ChiudiRigaCollegata = j.riga.ChiudiRigaCollegata,
					TotaleVB = j.riga.TotaleVB,
				};

				righeImportate.Add(riga);
			}

			return righeImportate;
		}

		#region IMPOSTAZIONI + RIGHECONFIG. Gestione

		/// <summary>
		/// Drops the row's existing agent details, appends the supplied entries, and then reruns
		/// the full row total. That recomputes the agent discounts and commissions from the new
		/// list, using the document's exchange rate and settings.
		/// </summary>
		public virtual void RigeneraDettaglioAgenti(ObservableList<RigaDettaglioAgenti> righeDettaglioAgenti, RigaDocumentoVendita riga)
		{
			// CancellaDettaglioAgentiRiga
			this.RimuoviDettaglioAgentiRiga(riga.IdRiga, riga.NumeroRiga);

			foreach (RigaDettaglioAgenti rigaDettaglioAgenti in righeDettaglioAgenti)
				this.DettaglioAgentiEDI.Add(rigaDettaglioAgenti);

			this.CalcolaTotaliRiga(
				riga,
				this.CambioDocumentoEDI,
				this.Impostazioni.NoScontoSuOmaggio,
				this.TipoDocumento,
				this.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
				this.ValoreUnitarioIvato,
				this.QuadraImpostaInValuta,
				this.DettaglioAgentiEDI,
				this.Impostazioni.TipoScontoListino,
				this.Impostazioni.ScontoAValoreUnitario);
		}

		/// <summary>
		/// Removes every agent detail of the row and shifts the row numbers of later details down
		/// by one to fill the gap. For example, removing row 3 turns the details of rows 4 and 5
		/// into rows 3 and 4. A null list does nothing.
		/// </summary>
		public void RimuoviDettaglioAgentiRiga(int idRiga, int numeroRiga)
		{
			if (this.DettaglioAgentiEDI != null)
			{
				this.DettaglioAgentiEDI.RemoveAll(a => a.IdRiga == idRiga);
				this.DettaglioAgentiEDI.Where(a => a.NumeroRiga > numeroRiga).ToList().ForEach(a => a.NumeroRiga--);
			}
		}

		public override void CancellaRigheAgenti(int idRiga, int numeroRiga)
		{
			RimuoviDettaglioAgentiRiga(idRiga, numeroRiga);
		}

		/// <summary>
		/// Builds the parameters used to price a row, adding the header agents, commission types,
		/// job and cost-centre data and the prepaid type to the base values.
		/// </summary>
		public virtual RigaDocumentoVenditeParamEntity GeneraParametriRigaVenditeResultList(RigaDocumentoBase rigaDocumentoBase)
		{
			var rigaDocumentoParamEntity = new RigaDocumentoVenditeParamEntity();
			this.CompilaRigaParamEntity(rigaDocumentoBase, rigaDocumentoParamEntity);
			rigaDocumentoParamEntity.IdAgente = this.Agente;
			rigaDocumentoParamEntity.TipoProvvigioneAgente1 = this.ProprietaVenditaEDI.TipoProvvigioneAgente1;
			rigaDocumentoParamEntity.TipoProvvigioneAgente2 = this.ProprietaVenditaEDI.TipoProvvigioneAgente2;
            rigaDocumentoParamEntity.IdAgente2 = this.Agente2;
            rigaDocumentoParamEntity.IdCapoArea1 = this.CapoArea1;
            rigaDocumentoParamEntity.IdCapoArea2 = this.CapoArea2;
            rigaDocumentoParamEntity.GestioneAgentiinTesta = this.GestioneAgentiinTesta;
			rigaDocumentoParamEntity.Commessa = Commessa;
			rigaDocumentoParamEntity.Sottocommessa = Sottocommessa;
			rigaDocumentoParamEntity.DettagliCdc = DettagliCdc;
			rigaDocumentoParamEntity.CentroDiCosto = CentroDiCosto;
			rigaDocumentoParamEntity.Sottocentro = SottocentroDiCosto;
			rigaDocumentoParamEntity.CausaleAnalitica = CodCausaleCommessa;

			rigaDocumentoParamEntity.TipoDocumentoPrepagati = this.TipoDocumentoPrepagati;
			// When prices follow the delivery date, the list date is the first one that is set:
			// the row's confirmed delivery date, the row's requested date, the header's confirmed
			// date, the header's requested date, and finally the document date. Otherwise a
			// Preventivo uses its registration date and every other type uses the document date.
			if (base.ProprietaEDI.DataListinoDaDataConsegna)
			{
				DateTime data = ((RigaDocumentoOperativo)rigaDocumentoBase).DataPresConsegnaConfermata;

				if (DBHelper.IsNullDate(data))
					data = ((RigaDocumentoOperativo)rigaDocumentoBase).DataPresConsegnaRichiesta;

				if (DBHelper.IsNullDate(data))
					data = base.DataPresConsConfermata;

				if (DBHelper.IsNullDate(data))
					data = base.DataPresConsRichiesta;

				if (DBHelper.IsNullDate(data))
					data = base.DataDocumento;

				rigaDocumentoParamEntity.DataListino = data;
			}
			else
				rigaDocumentoParamEntity.DataListino = this.TipoDocumento == Enum.TipologiaDocumento.Preventivo ? this.DataRegistrazione : this.DataDocumento;

			return rigaDocumentoParamEntity;
		}

		/// <summary>
		/// Adds the configuration surcharges to the row's unit value. A fixed surcharge wins over a
		/// percentage on the same line. Percentages apply to the unit value before any surcharge,
		/// because the sum is applied only after the loop. For example, a value of 100 with a fixed
		/// 5 and a 10% line becomes 115.
		/// </summary>
		public void AggiungiMaggiorazioneConfigurazione(RigaDocumentoVendita rigaDocumento, ConfigurazioneProdotto configurazioneProdotto)
		{
			var righeConMaggiorazione = configurazioneProdotto.RigheConfigurazioniProdotto.Where(a =>
				a.MaggiorazionePrezzoVendita > 0 || a.MaggiorazionePrezzoVenditaPercentuale > 0).ToList();

			if (righeConMaggiorazione.Count > 0)
			{
				decimal totaleMaggiorazione = decimal.Zero;

				foreach (RigaConfigurazioneProdotto riga in righeConMaggiorazione)
				{
					if (riga.MaggiorazionePrezzoVendita != 0)
						totaleMaggiorazione += riga.MaggiorazionePrezzoVendita;
					else if (riga.MaggiorazionePrezzoVenditaPercentuale != 0)
						totaleMaggiorazione += rigaDocumento.ValoreUnitario / 100 * riga.MaggiorazionePrezzoVenditaPercentuale;
				}

				rigaDocumento.ValoreUnitario += totaleMaggiorazione;
			}
		}

		/// <summary>
		/// The finished-product parameters inside the bill-of-materials explosion are the same
		/// sales row parameters, so exploded components are priced with the header agents and list
		/// date.
		/// </summary>
		public override RigaDocumentoEsplosioneDistintaBaseParamEntity GeneraParametriEsplosioneDistinta(RigaDocumentoBase rigaDocumentoBase)
		{
			var parametriResult = base.GeneraParametriEsplosioneDistinta(rigaDocumentoBase);
			parametriResult.ParametriResultProdottoFinito = this.GeneraParametriRigaVenditeResultList(rigaDocumentoBase);
			return parametriResult;
		}

		/// <summary>
		/// Fills the agent detail editor from the row and the header. The editor gets a new list
		/// holding the same detail objects as DettaglioAgentiEDI for this row, so adding or
		/// removing entries there leaves the document list untouched until RigeneraDettaglioAgenti
		/// is called. The discount percentage and the customer-only discount are computed fresh
		/// here.
		/// </summary>
		public virtual void GetParametriDettaglioAgenti(DettaglioAgentiEntity dettaglioAgentiEntity, RigaDocumentoVendita riga)
		{
			var righeDettaglioAgenti = new ObservableList<RigaDettaglioAgenti>(this.DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga).ToList());

			dettaglioAgentiEntity.IdDocumento = riga.IdDocumento;
			dettaglioAgentiEntity.IdRiga = riga.IdRiga;
			dettaglioAgentiEntity.NumeroRiga = riga.NumeroRiga;
			dettaglioAgentiEntity.Articolo = riga.Articolo;
			dettaglioAgentiEntity.ValoreUnitario = riga.ValoreUnitario;
			dettaglioAgentiEntity.ValoreUnitarioNetto = riga.ValoreUnitarioNetto;
			dettaglioAgentiEntity.Imponibile = riga.Imponibile;
			dettaglioAgentiEntity.ImponibileVB = riga.ImponibileVB;
			dettaglioAgentiEntity.ImportoConai = riga.ImportoConai;
			dettaglioAgentiEntity.ImportoConaiVB = riga.ImportoConaiVB;
			dettaglioAgentiEntity.Quantita = riga.Quantita;
			dettaglioAgentiEntity.ImportoSconto = riga.ImportoSconto;
			dettaglioAgentiEntity.CambioDocumentoEDI = this.CambioDocumentoEDI;
			dettaglioAgentiEntity.AbilitaGestioneDateValidita = this.Impostazioni.AbilitaGestioneDateValidita;
			dettaglioAgentiEntity.DataRegistrazione = this.DataRegistrazione;
			dettaglioAgentiEntity.RigheDettaglioAgenti = righeDettaglioAgenti;
			dettaglioAgentiEntity.IdAnagrafica = this.IdAnagrafica;
			dettaglioAgentiEntity.TipoAnagrafica = this.TipologiaAnagrafica;
			dettaglioAgentiEntity.Categoria = this.Impostazioni.Categoria;
			dettaglioAgentiEntity.TipoProvvigioneAgente1 = this.ProprietaVenditaEDI.TipoProvvigioneAgente1;
			dettaglioAgentiEntity.TipoProvvigioneAgente2 = this.ProprietaVenditaEDI.TipoProvvigioneAgente2;
			dettaglioAgentiEntity.PercentualeSconto = this.CalcolaPercentualeScontoRiga(riga, this.CambioDocumentoEDI);
			dettaglioAgentiEntity.ImportoScontoCliente = this.CalcolaScontoRigaCliente(riga,
																					this.CambioDocumentoEDI,
																					true,
																					this.Impostazioni.NoScontoSuOmaggio,
																					this.Impostazioni.TipoScontoListino,
																					this.Impostazioni.ScontoAValoreUnitario);
            dettaglioAgentiEntity.GestioneAgentiinTesta = GestioneAgentiinTesta;
		}

        /// <summary>
        /// Collects the prepaid amounts to detract. Non-deleted rows with a prepaid service that
        /// are not themselves detraction rows give RighePrepagatiDetratto. On
        /// TipoOrdinePrepagatiDistinta orders, plain article rows also give RighePrepagati, keyed
        /// by article code. Each amount includes tax when unit values are tax-inclusive.
        /// </summary>
        public GeneraRigheDetrattoParamEntity GeneraParametriDetratto()
		{
			GeneraRigheDetrattoParamEntity parametriGenerazione = new GeneraRigheDetrattoParamEntity();
			parametriGenerazione.TipoDocumentoPrepagati = this.TipoDocumentoPrepagati;
			parametriGenerazione.IdDocumento = this.IdDocumento;
			parametriGenerazione.IdAnagrafica = this.IdAnagrafica;
			parametriGenerazione.DataDocumento = this.DataDocumento;
			parametriGenerazione.DataRegistrazione = this.DataRegistrazione;
			parametriGenerazione.Divisa = this.Divisa;
			parametriGenerazione.TipoDocumento = this.TipoDocumento;
			parametriGenerazione.Proprieta = this.CodiceProprieta;

			foreach (var rigaDetratto in this.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && !string.IsNullOrWhiteSpace(a.ServizioPrepagato) && !a.IsServizioDetratto).ToList())
			{
				RigaPrepagato rigaPrepagato = new RigaPrepagato();
				if (this.ValoreUnitarioIvato)
					rigaPrepagato.Importo = rigaDetratto.Imponibile + rigaDetratto.Imposta;
				else
					rigaPrepagato.Importo = rigaDetratto.Imponibile;

				rigaPrepagato.ServizioPrepagato = rigaDetratto.ServizioPrepagato;
				rigaPrepagato.ImportoVB = this.CambioDocumentoEDI.ControvaloreVB(rigaPrepagato.Importo);
				parametriGenerazione.RighePrepagatiDetratto.Add(rigaPrepagato);
			}

			if (this.TipoDocumentoPrepagati == Enum.TipoOrdinePrepagati.TipoOrdinePrepagatiDistinta)
			{
				foreach (var rigaPrepagati in this.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && string.IsNullOrWhiteSpace(a.ServizioPrepagato) && !a.IsServizioDetratto && a.TipoRiga == Enum.TipoRigaDocumento.Articolo).ToList())
				{				
						RigaPrepagato rigaPrepagato = new RigaPrepagato();
					if (this.ValoreUnitarioIvato)
						rigaPrepagato.Importo = rigaPrepagati.Imponibile + rigaPrepagati.Imposta;
					else
						rigaPrepagato.Importo = rigaPrepagati.Imponibile;

					rigaPrepagato.ServizioPrepagato = rigaPrepagati.Articolo;
					rigaPrepagato.ImportoVB = this.CambioDocumentoEDI.ControvaloreVB(rigaPrepagato.Importo);
					parametriGenerazione.RighePrepagati.Add(rigaPrepagato);
				}
			}
			return parametriGenerazione;
		}

		/// <summary>
		/// Collects the detraction rows into a list before looping, so the row collection can be
		/// changed during the loop. Each row's stock-movement details are cleared after it is
		/// removed.
		/// </summary>
		public void EliminaRigheDetratto()
		{
			foreach (var rigaDetratto in this.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.IsServizioDetratto).ToList())
			{
				this.GetRigheDocumento<RigaDocumentoVendita>().Remove(rigaDetratto);
				this.CancellaDettagliMovimentazione(rigaDetratto);
			}
		}
		#endregion

		#region Funzioni su RigaProvvigioni

		/// <summary>
		/// Sums the commission of every agent detail of the row. An entry without a link computes
		/// its commission on the row's taxable amount and CONAI. A linked entry computes it on the
		/// commission amount of the linked agent's entry, read as it stands when this entry is
		/// reached. The totals are written to the row, and the script hook runs afterwards, so it
		/// can adjust them.
		/// </summary>
		public virtual void RicalcolaProvvigioniAgenti(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, List<RigaDettaglioAgenti> dettaglioAgenti)
		{
			IEnumerable<RigaDettaglioAgenti> righeAgenti = dettaglioAgenti.Cast<RigaDettaglioAgenti>().Where(rigaAgenti => rigaAgenti.IdRiga == riga.IdRiga);
			decimal importoProvvigioneAgenti = decimal.Zero;
			decimal importoProvvigioneAgentiVB = decimal.Zero;

			foreach (RigaDettaglioAgenti rigaAgente in righeAgenti)
			{


				if (rigaAgente.IdLinkAgente == 0)
					rigaAgente.CalcolaProvvigione(cambioDocumentoEDI,
													riga.Imponibile,
													riga.ImponibileVB,
													riga.ImportoConai,
													riga.ImportoConaiVB, false);
				else
				{
					decimal ImportoProvvigione = righeAgenti.Where(a => a.IdAnagrafica == rigaAgente.IdLinkAgente).FirstOrDefault().ImportoProvvigione;
					decimal ImportoProvvigioneVB = righeAgenti.Where(a => a.IdAnagrafica == rigaAgente.IdLinkAgente).FirstOrDefault().ImportoProvvigioneVB;

					rigaAgente.CalcolaProvvigione(cambioDocumentoEDI, ImportoProvvigione, ImportoProvvigioneVB, 0, 0, false);

				}
				importoProvvigioneAgenti += rigaAgente.ImportoProvvigione;
				importoProvvigioneAgentiVB += rigaAgente.ImportoProvvigioneVB;
			}

			(riga as RigaDocumentoVendita).ImportoProvvigioneAgenti = importoProvvigioneAgenti;
			(riga as RigaDocumentoVendita).ImportoProvvigioneAgentiVB = importoProvvigioneAgentiVB;

			this.VBScriptWrapper?.Invoke("RicalcolaProvvigioniAgenti", this, riga, cambioDocumentoEDI, dettaglioAgenti);
		}

		/// <summary>
		/// Returns the customer discount plus the agents' discounts. If both are zero while the
		/// gross row value minus the customer discount is positive, the row's existing
		/// ImportoSconto is returned instead. For example, a net quantity of 10 at 5 with no
		/// discounts keeps the stored sconto.
		/// </summary>
		protected virtual decimal CalcolaScontoRigaAgenti(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, decimal importoScontoCliente, List<RigaDettaglioAgenti> dettaglioAgenti, bool noScontoSuOmaggio, Enum.TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
		{
			decimal importoSconto = importoScontoCliente;

			decimal importoRigaDopoSComposto = ((RigaDocumentoVendita)riga).QuantitaNetta * ((RigaDocumentoVendita)riga).ValoreUnitario;
			importoRigaDopoSComposto -= importoSconto;

			importoSconto += this.RicalcolaScontiAgenti(riga, cambioDocumentoEDI, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario);

			if (importoSconto == decimal.Zero && importoRigaDopoSComposto > 0)
				importoSconto = ((RigaDocumentoVendita)riga).ImportoSconto;

			return importoSconto;
		}

		/// <summary>
		/// Each agent entry computes its discount from the row's net quantity, unit value and
		/// customer-only discount. The sum is written to the row and also set as the document-level
		/// ImportoScontoAgenti, replacing any previous header value. The script hook then runs, and
		/// the returned sum is the one computed before it ran.
		/// </summary>
		public decimal RicalcolaScontiAgenti(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, bool noScontoSuOmaggio, List<RigaDettaglioAgenti> dettaglioAgenti, Enum.TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
		{
			IEnumerable<RigaDettaglioAgenti> righeAgenti = dettaglioAgenti.Cast<RigaDettaglioAgenti>().Where(rigaAgenti => rigaAgenti.IdRiga == riga.IdRiga);
			decimal importoScontoAgenti = decimal.Zero;
			decimal importoScontoAgentiVB = decimal.Zero;

			if (righeAgenti != null)
			{
				foreach (RigaDettaglioAgenti rigaAgente in righeAgenti)
				{
					rigaAgente.CalcolaSconto(cambioDocumentoEDI, ((RigaDocumentoVendita)riga).QuantitaNetta, ((RigaDocumentoVendita)riga).ValoreUnitario, CalcolaScontoRigaCliente(riga, cambioDocumentoEDI, true, noScontoSuOmaggio, tipoSconto, scontoAValoreUnitario));

					importoScontoAgenti += rigaAgente.ImportoSconto;
					importoScontoAgentiVB += rigaAgente.ImportoScontoVB;
				}
			}

			this.ImportoScontoAgenti = importoScontoAgenti;
			this.ImportoScontoAgentiVB = importoScontoAgentiVB;

			(riga as RigaDocumentoVendita).ImportoScontoAgenti = importoScontoAgenti;
			(riga as RigaDocumentoVendita).ImportoScontoAgentiVB = importoScontoAgentiVB;

			this.VBScriptWrapper?.Invoke("RicalcolaScontiAgenti", this, riga, cambioDocumentoEDI, noScontoSuOmaggio, dettaglioAgenti, tipoSconto, scontoAValoreUnitario);

			return importoScontoAgenti;
		}

		/// <summary>
		/// Calls the base implementation directly with no agent list, skipping this class's
		/// override, so the result is the customer discount alone.
		/// </summary>
		public decimal CalcolaScontoRigaCliente(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, bool calcolaSconti, bool noScontoSuOmaggio, Enum.TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
		{
			return base.CalcolaScontoRiga(riga, cambioDocumentoEDI, calcolaSconti, noScontoSuOmaggio, null, tipoSconto, scontoAValoreUnitario);
		}


		/// <summary>
		/// Rebuilds the row's agent details from the priced commissions. Existing entries of the
		/// row are removed, then one entry per agent is created with its percentage, agent
		/// numbering and discount. An agent without a link earns on the row's taxable amount. A
		/// linked agent earns on the commission of the linked agent's entry, so that entry must
		/// come earlier in provvigioniAgente. The row totals are refreshed at the end.
		/// </summary>
		public virtual void SetProvvigioneAgenti(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, ImpostazioniVendite impostazioni, List<ProvvigioneAgente> provvigioniAgente, List<RigaDettaglioAgenti> dettaglioAgenti, Enum.TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
		{
			if (dettaglioAgenti.Count > 0)
			{
				dettaglioAgenti.RemoveAll(a => a.IdRiga == riga.IdRiga);
			}

			RigaDettaglioAgenti rigaAgente = null;

			for (int i = 0; i <= provvigioniAgente.Count - 1; i++)
			{
				// ridondanza dati
				rigaAgente = new RigaDettaglioAgenti();

				rigaAgente.IdAnagrafica = provvigioniAgente[i].IdAnagrafica;
				rigaAgente.RagioneSociale = provvigioniAgente[i].RagioneSociale;
				rigaAgente.Provvigione = provvigioniAgente[i].PercentualeAgente;

				rigaAgente.IdDocumento = this.IdDocumento;
				rigaAgente.IdRiga = riga.IdRiga;
				rigaAgente.NumeroRiga = riga.NumeroRiga;

				this.SetProssimoNumeroRigaAgente(riga, rigaAgente, dettaglioAgenti);

				rigaAgente.CalcolaSconto(cambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, CalcolaScontoRigaCliente(riga, cambioDocumentoEDI, true, impostazioni.NoScontoSuOmaggio, tipoSconto, scontoAValoreUnitario));

                if (provvigioniAgente[i].IdLinkAgente == 0)
				{
					rigaAgente.CalcolaProvvigione(cambioDocumentoEDI,
												  riga.Imponibile,
												  riga.ImponibileVB,
												  riga.ImportoConai,
												  riga.ImportoConaiVB, true);
				}
				else
				{
					decimal importoProvvigione = dettaglioAgenti.Where(a => a.IdRiga == riga.IdRiga && a.IdAnagrafica == provvigioniAgente[i].IdLinkAgente).FirstOrDefault().ImportoProvvigione;
					decimal importoProvvigioneVB = dettaglioAgenti.Where(a => a.IdRiga == riga.IdRiga && a.IdAnagrafica == provvigioniAgente[i].IdLinkAgente).FirstOrDefault().ImportoProvvigioneVB;
					rigaAgente.CalcolaProvvigione(cambioDocumentoEDI, importoProvvigione, importoProvvigioneVB, 0, 0, true);
					rigaAgente.IdLinkAgente = provvigioniAgente[i].IdLinkAgente;
				}

				dettaglioAgenti.Add(rigaAgente);
			}

			this.CalcolaTotaliProvvigioniSconti(riga, dettaglioAgenti);
		}

		/// <summary>
		/// Groups the row's agent details (a single group at most) and copies the commission and
		/// discount sums onto the row. When the row has no details, the loop does not run and the
		/// row keeps its current values.
		/// </summary>
		public void CalcolaTotaliProvvigioniSconti(RigaDocumentoOperativo riga, List<RigaDettaglioAgenti> dettaglioAgenti)
		{
			var sumProvvigioni = (from a in dettaglioAgenti.Cast<RigaDettaglioAgenti>()
								  where (a.IdRiga == riga.IdRiga)
								  group a by a.IdRiga into c
								  select new
								  {
									  Key = c.Key,
									  SommaImportoProvvigione = c.Sum(a => a.ImportoProvvigione),
									  SommaImportoProvvigioneVB = c.Sum(a => a.ImportoProvvigioneVB),
									  SommaImportoSconto = c.Sum(a => a.ImportoSconto),
									  SommaImportoScontoVB = c.Sum(a => a.ImportoScontoVB)
								  });

			foreach (var c in sumProvvigioni)
			{
				((RigaDocumentoVendita)riga).ImportoProvvigioneAgenti = c.SommaImportoProvvigione;
				((RigaDocumentoVendita)riga).ImportoProvvigioneAgentiVB = c.SommaImportoProvvigioneVB;
				((RigaDocumentoVendita)riga).ImportoScontoAgenti = c.SommaImportoSconto;
				((RigaDocumentoVendita)riga).ImportoScontoAgentiVB = c.SommaImportoScontoVB;
			}
		}

		/// <summary>
		/// Applies the four discounts in cascade on quantity times unit value and returns the total
		/// discounted share as a percentage, rounded with the base currency. For example, 10 units
		/// at 10 with Sconto1 10 and Sconto2 10 give 10 then 9, so 19 out of 100 returns 19. A row
		/// whose Totale plus ImportoSconto is zero returns 0.
		/// </summary>
		public virtual decimal CalcolaPercentualeScontoRiga(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI)
		{
			decimal percentSconto;

			if ((riga.Totale + ((RigaDocumentoOperativo)riga).ImportoSconto) == 0)
				percentSconto = 0;
			else
			{
				decimal importoScontoCalcolato = decimal.Zero;
				decimal importoScontoCorrente = decimal.Zero;

				decimal[] importoIntermedio = new decimal[5];
				importoIntermedio[0] = ((RigaDocumentoVendita)riga).ValoreUnitario * ((RigaDocumentoVendita)riga).Quantita;

				if (((RigaDocumentoVendita)riga).Sconto1 != 0)
				{
					importoScontoCorrente = importoIntermedio[0] * ((RigaDocumentoOperativo)riga).Sconto1 / 100;
					importoIntermedio[1] = importoIntermedio[0] - importoScontoCorrente;
				}
				else
					importoScontoCorrente = decimal.Zero;

				importoScontoCalcolato += importoScontoCorrente;

				if (((RigaDocumentoVendita)riga).Sconto2 != 0)
				{
					importoScontoCorrente = importoIntermedio[1] * ((RigaDocumentoOperativo)riga).Sconto2 / 100;
					importoIntermedio[2] = importoIntermedio[1] - importoScontoCorrente;
				}
				else
					importoScontoCorrente = decimal.Zero;

				importoScontoCalcolato += importoScontoCorrente;

				if (((RigaDocumentoVendita)riga).Sconto3 != 0)
				{
					importoScontoCorrente = importoIntermedio[2] * ((RigaDocumentoOperativo)riga).Sconto3 / 100;
					importoIntermedio[3] = importoIntermedio[2] - importoScontoCorrente;
				}
				else
					importoScontoCorrente = decimal.Zero;

				importoScontoCalcolato += importoScontoCorrente;

				if (((RigaDocumentoVendita)riga).Sconto4 != 0)
				{
					importoScontoCorrente = importoIntermedio[3] * ((RigaDocumentoOperativo)riga).Sconto4 / 100;
					importoIntermedio[4] = importoIntermedio[3] - importoScontoCorrente;
				}
				else
					importoScontoCorrente = decimal.Zero;

				importoScontoCalcolato += importoScontoCorrente;

				if (importoScontoCalcolato != 0)
					percentSconto = cambioDocumentoEDI.ValutaBase.Arrotonda(importoScontoCalcolato * 100 / (((RigaDocumentoVendita)riga).Quantita * ((RigaDocumentoVendita)riga).ValoreUnitario));
				else
					percentSconto = 0;
			}

			return percentSconto;
		}

		/// <summary>
		/// Numbers a new agent entry after the highest existing entry of the same document row,
		/// starting at 1 for both the number and the id. For example, existing numbers 1 and 2 give
		/// the new entry number 3.
		/// </summary>
		public virtual void SetProssimoNumeroRigaAgente(RigaDocumentoOperativo rigaDoc, RigaDettaglioAgenti riga, List<RigaDettaglioAgenti> dettaglioAgenti)
		{
			short numRiga;
			int proxIdRiga;

			List<RigaDettaglioAgenti> righeAgente = dettaglioAgenti.Where(a => a.IdRiga == rigaDoc.IdRiga).ToList();

			if (righeAgente.Count == 0)
			{
				numRiga = 1;
				proxIdRiga = 1;
			}
			else
			{
				numRiga = (short)(righeAgente.Max(a => a.NumeroRigaAgente) + 1);
				proxIdRiga = righeAgente.Max(a => a.IdRigaAgente) + 1;
			}

			riga.IdRigaAgente = proxIdRiga;
			riga.NumeroRigaAgente = numRiga;
		}
		#endregion

		/// <summary>
		/// Clears the tail withholding values and rebuilds them unless the document is a Distinta
		/// or a receipt. When the tail is subject to withholding, the taxable amounts of the marked
		/// rows are added together, and unless the withholding is manual it is recomputed from the
		/// running total. For example, rows of 600 and 400 at 20% give 1000 and 200.
		/// </summary>
		public virtual void CalcolaRitenutaAccontoAttiva()
		{
			CodaDocumento.ImponibileIrpef = decimal.Zero;
			CodaDocumento.ImponibileIrpefVB = decimal.Zero;
			CodaDocumento.Ritenuta = decimal.Zero;
			CodaDocumento.RitenutaVB = decimal.Zero;

			if (TipoDocumento != Enum.TipologiaDocumento.Distinta &&
                TipoDocumento != Enum.TipologiaDocumento.RicevutaFiscale &&
				TipoDocumento != Enum.TipologiaDocumento.RicevutaFiscalePerPrepagati)
			{
				if (CodaDocumento.SoggettoARitenutaAccontoAttiva)
				{
					foreach (RigaDocumentoVendita riga in GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.SoggettoARitenutaAccontoAttiva == true))
					{
						CodaDocumento.ImponibileIrpef = CodaDocumento.ImponibileIrpef + riga.Imponibile;
						CodaDocumento.ImponibileIrpefVB = CambioDocumentoEDI.ControValoreUnitarioVB(CodaDocumento.ImponibileIrpef);

						if (CodaDocumento.ImponibileIrpef != decimal.Zero && !CodaDocumento.RitenutaAccontoManuale)
						{
							CodaDocumento.Ritenuta = ValutaDocumento.CalcolaPercentuale(CodaDocumento.ImponibileIrpef, CodaDocumento.PercentualeRitenutaAccontoAttiva);
							CodaDocumento.RitenutaVB = CambioDocumentoEDI.ControValoreUnitarioVB(CodaDocumento.Ritenuta);
						}
					}
				}
			}
		}

		/// <summary>
		/// Accounting documents with a causale take the register from it; all others use the sales
		/// register. With defaults applied, the transport-sheet switch and, when it is on, the
		/// merchandise-owner and client types are copied from the sales properties.
		/// </summary>
		public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
		{
			base.SetProprieta(proprietaDocumento, applicaDefault);

			if (proprietaDocumento.CausaleContabileEDI != null && this.DocumentoContabile)
				this.SetTipoRegistro(proprietaDocumento.CausaleContabileEDI.TipoRegistro, applicaDefault);
			else
				this.SetTipoRegistro(Enum.TipoRegistro.Vendite, applicaDefault);

			if (applicaDefault == true)
			{
				this.CodaDocumento.AbilitaSchedaDiTrasporto = this.ProprietaVenditaEDI.AbilitaSchedaDiTrasporto;
				if (this.CodaDocumento.AbilitaSchedaDiTrasporto)
				{
					this.CodaDocumento.TipoProprietarioMerce = this.ProprietaVenditaEDI.TipoProprietarioMerce;
					this.CodaDocumento.TipoCommittente = this.ProprietaVenditaEDI.TipoCommittente;
				}
			}
		}

		/// <summary>
		/// A Distinta returns straight after the base. For other documents the settings take the
		/// customer. Leads skip the exemption, CONAI exemption and credit flags. The cast is not
		/// checked, so everything below expects a ClienteResult.
		/// </summary>
		public override void SetControparte(ControparteResult controparteResult, bool applicaDefault)
		{
			base.SetControparte(controparteResult, applicaDefault);

			if (this.TipoDocumento == Enum.TipologiaDocumento.Distinta)
				return;

			var clienteResult = controparteResult as ClienteResult;

			if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta)
			{
				this.Impostazioni.SetControparte(clienteResult);

				if (!clienteResult.IsLeads)
				{
					this.Impostazioni.SetEsenzione(clienteResult.SoggettoDichiarazioneIntento, clienteResult.AliquotaIvaEsente);
					this.Impostazioni.SetEsenzioneConaiCliente(clienteResult);

					//La gestione del Fido è per cliente, quindi si imposta in tal sede la gestione fido o no
					//del cliente dalla combo del Fido
					this.ClienteFidoGestito = clienteResult.FidoGestito;
                    this.Impostazioni.IncludiClienteFidoBloccante(clienteResult.IncludiClienteFidoBloccante);
                }
			}

			// The business line is copied only when the management-control module is licensed and
			// the counterpart is a customer.
			if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.ControlloDiGestione) && this.TipologiaControparte == Enum.TipoAnagraficaOperativa.Cliente)
			{
				this.LineaBusinessDaCliente = clienteResult.LineaBusiness;
			}

			// With defaults applied, the header, tail and e-invoicing fields are filled from the
			// counterpart. A zero or blank source value leaves the agent, carriers and port as
			// they are, while the customer bank is always set, to 0 when missing.
			if (applicaDefault)
			{
				if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta)
				{
					if (clienteResult.IdAgente != 0)
						this.Agente = clienteResult.IdAgente;

                    if (GestioneAgentiinTesta)
                    {
                        if (clienteResult.IdAgente2 != 0)
                            this.Agente2 = clienteResult.IdAgente2;
                    }

                    if (clienteResult.IdBancaCliente != 0)
						this.BancaCliFor = clienteResult.IdBancaCliente;
					else
						this.BancaCliFor = 0;
				}

				if (this.TipoDocumento != Enum.TipologiaDocumento.Preventivo &&
					this.TipoDocumento != Enum.TipologiaDocumento.Distinta)
				{
					if (controparteResult.IdVettore1 != 0)
						this.CodaDocumento.Vettore1 = controparteResult.IdVettore1;

					if (controparteResult.IdVettore2 != 0)
						this.CodaDocumento.Vettore2 = controparteResult.IdVettore2;

					if (controparteResult.IdVettore3 != 0)
						this.CodaDocumento.Vettore3 = controparteResult.IdVettore3;

					if (!string.IsNullOrWhiteSpace(controparteResult.Porto))
						this.CodaDocumento.Porto = controparteResult.Porto;
				}

				if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
					!clienteResult.IsLeads)
					this.ScadenzeInFattura = controparteResult.ScadenzeInFattura;

				if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
					!clienteResult.IsLeads)
				{
					this.CodaDocumento.IndirizzoMerce = controparteResult.IdIndirizzoMerce;
					this.CodaDocumento.IndirizzoFattura = controparteResult.IdIndirizzoFattura;
				}

				// Committente and proprietario are copied whenever the sheet is enabled and the
				// matching flag is set. The carrier and unloading place are copied only for
				// non-lead customers.
				if (this.CodaDocumento.AbilitaSchedaDiTrasporto)
				{
					if (this.ProprietaVenditaEDI.CopiaCommittente)
					{
						this.CodaDocumento.Committente = this.IdAnagrafica;
						this.CodaDocumento.DatiCommittente = controparteResult.DescrizioneClienteSchedaTrasporto;
					}

					if (this.ProprietaVenditaEDI.CopiaProprietarioMerce)
					{
						this.CodaDocumento.ProprietarioMerce = this.IdAnagrafica;
						this.CodaDocumento.DatiProprietarioMerce = controparteResult.DescrizioneClienteSchedaTrasporto;
					}

					if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
						!clienteResult.IsLeads)
					{
						if (this.ProprietaVenditaEDI.CopiaVettore1)
						{
							this.CodaDocumento.VettoreSchedaTrasporto = controparteResult.IdVettore1;
							this.CodaDocumento.DatiVettore = controparteResult.DescrizioneVettoreSchedaTrasporto;
						}

						if (this.ProprietaVenditaEDI.CopiaLuogoScarico)
						{
							this.CodaDocumento.LuogoScarico = controparteResult.DescrizioneLuogoScaricoSchedaTrasporto;
						}
					}
				}

				base.EscludiDaElenco = controparteResult.EscludiDaElenco;

				// Withholding setup: a customer percentage of 0 falls back to the company
				// percentage, and a customer not subject to withholding resets it to 0.
				if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
					this.TipoDocumento != Enum.TipologiaDocumento.RicevutaFiscale)
				{
					this.CodaPA.CodiceDestinatario = clienteResult.CodiceDestinatario;

					this.CodaDocumento.SoggettoARitenutaAccontoAttiva = clienteResult.SoggettoARitenutaAccontoAttiva;
					if (clienteResult.SoggettoARitenutaAccontoAttiva)
					{
						if (clienteResult.PercentualeRitenutaAccontoAttiva != 0)
							this.CodaDocumento.PercentualeRitenutaAccontoAttiva = clienteResult.PercentualeRitenutaAccontoAttiva;
						else
							this.CodaDocumento.PercentualeRitenutaAccontoAttiva = this.CodaDocumento.PercentualeRitenutaAccontoAttivaAzienda;
					}
					else
						this.CodaDocumento.PercentualeRitenutaAccontoAttiva = 0;
				}
				this.Lingua = controparteResult.Lingua;

				if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
					!clienteResult.IsLeads)
				{
					// With destinations enabled, invoices and credit notes refer to themselves,
					// while stock documents refer to the customer's billing record. The shipping
					// record is always the document's own counterpart.
					if (this.Impostazioni.AbilitaGestioneDestini)
					{
						this.IsAnagraficaDestino = clienteResult.IsAnagraficaDestino;

						if (this.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa ||
							this.TipoDocumento == Enum.TipologiaDocumento.FatturaPrepagati ||
							this.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoEmessa ||
							this.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoPerPrepagati)
						{
							// Documenti di fatturazione
							this.CodaDocumento.IdAnagraficaRiferimento = this.IdAnagrafica;
						}
						else
						{
							// Documenti di magazzino
							this.CodaDocumento.IdAnagraficaRiferimento = clienteResult.IdAnagraficaFatturazione;
						}

						this.IdAnagraficaFatturazioneCollegata = clienteResult.IdAnagraficaFatturazione;

						this.CodaDocumento.IdAnagraficaSpedizione = IdAnagrafica;
					}
				}

				// Shipping services are loaded only when the transport module is licensed, the
				// customer has services, shipping costs are charged and cost categories are used.
				if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.Trasporti) &&
					this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
					!clienteResult.IsLeads &&
					(clienteResult.ServiziSpedizione.Count() > 0) &&
					clienteResult.AddebitaSpeseSpedizione &&
					clienteResult.UsaCategorieCostoTrasporto)
				{
					this.SetServiziTrasporto(clienteResult.ServiziSpedizione);
				}
			}
			else
			{

				// Without defaults, only the destination flags are refreshed, so the agents, tail
				// and payment fields keep their current values.
				if (this.TipoDocumento != Enum.TipologiaDocumento.Distinta &&
					!clienteResult.IsLeads)
				{
					if (this.Impostazioni.AbilitaGestioneDestini)
					{
						this.IsAnagraficaDestino = clienteResult.IsAnagraficaDestino;
						this.IdAnagraficaFatturazioneCollegata = clienteResult.IdAnagraficaFatturazione;
					}
				}
			}
		}

		/// <summary>
		/// An empty list leaves the existing service rows alone. Otherwise they are deleted and
		/// replaced one per service. Each row is added to the collection before its fields are set.
		/// </summary>
		public void SetServiziTrasporto(List<ServizioSpedizioneAnagraficaCliente> serviziSpedizione)
		{
			if (serviziSpedizione.Count() != 0)
			{
				this.EliminaRigheServiziTrasporto();

				foreach (var item in serviziSpedizione)
				{
					var rigaComponente = this.RigheServiziTrasporto.CreateRow();

					this.RigheServiziTrasporto.Add(rigaComponente);

					rigaComponente.Servizio = item.CodServizio;
					rigaComponente.IdServizio = item.IdServizio;
					rigaComponente.DescrizioneServizio = item.Descrizione;
					rigaComponente.Accorpabile = item.Accorpabile;
					rigaComponente.Gratuito = item.Gratuito;
				}
			}
		}

		/// <summary>
		/// Collects the carrier cost lookup parameters from the first carrier, the shipping record
		/// (or the counterpart when destinations are off), the goods address, weight, volume, goods
		/// value, postcode, province and document date. The IsCicloAttivo parameter is fixed to
		/// true here.
		/// </summary>
		public override DataParameters GetSpeseVettoriDataParameters()
		{
			DataParameters vettoreParameters = new DataParameters();

			vettoreParameters.Add(new DataParameter("IdVettore", DataType.Int, this.CodaDocumento.Vettore1));
			vettoreParameters.Add(new DataParameter("IdAnagraficaSpedizione", DataType.Int, this.Impostazioni.AbilitaGestioneDestini ? this.CodaDocumento.IdAnagraficaSpedizione : this.IdAnagrafica));
			vettoreParameters.Add(new DataParameter("IdIndirizzo", DataType.Int, (int)this.CodaDocumento.IndirizzoMerce));
			vettoreParameters.Add(new DataParameter("Peso", DataType.Decimal, this.CodaDocumento.TotalePesoLordo));
			vettoreParameters.Add(new DataParameter("Volume", DataType.Decimal, this.CodaDocumento.TotaleCubaggio));
			vettoreParameters.Add(new DataParameter("Valore", DataType.Decimal, this.TotaleMerceVB));
			vettoreParameters.Add(new DataParameter("Cap", DataType.String, this.CodaDocumento.CapSpedizione));
			vettoreParameters.Add(new DataParameter("Provincia", DataType.String, this.CodaDocumento.ProvinciaSpedizione));
			vettoreParameters.Add(new DataParameter("IsCicloAttivo", DataType.Boolean, true));
			vettoreParameters.Add(new DataParameter("Data", DataType.Date, this.DataDocumento));
			vettoreParameters.Add(new DataParameter("IsCliente", DataType.Boolean, this.TipologiaAnagrafica != Enum.TipoAnagrafica.Fornitore));

			return vettoreParameters;
		}

		/// <summary>
		/// The margin register is set first. The sales settings take the section only for documents
		/// other than the three prepaid types.
		/// </summary>
		public override void SetSezionaleIva(SezionaliIVA sezionale)
		{
			this.SetSezionaleAlMargine(sezionale);
			
			if (this.TipoDocumento != Enum.TipologiaDocumento.FatturaPrepagati && 
				this.TipoDocumento != Enum.TipologiaDocumento.NotaDiCreditoPerPrepagati && 
				this.TipoDocumento != Enum.TipologiaDocumento.RicevutaFiscalePerPrepagati)
			{
				this.Impostazioni.SetSezionaleIva(sezionale);
			}

		}

		//Pellarex::[20200119][IVA Al Margine] - Start
		public void SetSezionaleAlMargine(SezionaliIVA sezionale)
		{
			// The global margin register is assigned only when the margin VAT module is licensed,
			// separate activities are off, and the document is an issued invoice or credit note.
			if (EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.IvaMargine) &&
				(!GestioneAttivitaSeparate))
			{
				if ((this.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa || this.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoEmessa))
				{
					this.SezionaleAlMargine = sezionale.RegIvaMargineGlobale;
				}
			}
		}
		//Pellarex::[20200119][IVA Al Margine] - End

		public override void SetCausaleMagazzinoTesta(CausaliMagazzino causaleMagazzino, bool applicaDefault)
		{
			// Only an issued DDT with defaults applied takes the follows-invoice flag from the
			// stock causale.
			base.SetCausaleMagazzinoTesta(causaleMagazzino, applicaDefault);

			if (this.TipoDocumento == Enum.TipologiaDocumento.DDTEmesso && applicaDefault)
				this.SegueFattura = this.CausaleMagazzinoEDI.SegueFattura;
		}

		/// <summary>
		/// Only a sales result carries commissions; any other result type leaves the agent details
		/// untouched.
		/// </summary>
		public override void SetRigaProvvigioni(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
		{
			var rigaVendita = rigaBase as RigaDocumentoVendita;
			var rigaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;
			if (rigaResult != null)
				SetProvvigioneAgenti(rigaVendita, CambioDocumentoEDI, this.Impostazioni, rigaResult.ProvvigioniAgenti, DettaglioAgentiEDI, this.Impostazioni.TipoScontoListino, this.Impostazioni.ScontoAValoreUnitario);
		}

		/// <summary>
		/// Purchase value and CONAI data are set before the base copies the rest. Afterwards,
		/// service rows lose their stock causale and deposit, and the withholding flag and
		/// configuration are copied. When the result lists commissions, the agent details are
		/// rebuilt last, on the final row amounts.
		/// </summary>
		public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
		{
			var rigaVendita = rigaBase as RigaDocumentoVendita;
			var rigaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;

			if (rigaResult != null)
			{
				rigaVendita.ValoreAcquistoVB = rigaResult.ValoreAcquisto;

				if (rigaResult.RigaConai)
				{
					rigaVendita.SoggettoConai = rigaResult.RigaConai;
					rigaVendita.PercentualeEsenzioneConai = rigaResult.EsenzioneConai;
					rigaVendita.ImportoContributoConaiTONEURO = rigaResult.ImportoContributoConaiTONEURO;
				}
			}
			base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);

			if (rigaResult != null)
			{
				// Le causali si modificano solo per i servizi
				if (rigaVendita.TipoRiga == Enum.TipoRigaDocumento.Servizio)
				{
					rigaVendita.Causale1 = string.Empty;
					rigaVendita.Causale1_FlagQtaDisponibile = Enum.Segno.Nessuno;
					rigaVendita.Causale1_MovimentoDaDepositoADeposito = false;
					rigaVendita.Deposito1 = string.Empty;
					rigaVendita.Deposito1_GestisceUbicazioni = false;
					rigaVendita.Deposito1_NumeroCoordinate = 0;
					rigaVendita.Deposito1_UbicazioniFacoltative = true;
				}

				rigaVendita.SoggettoARitenutaAccontoAttiva = rigaResult.SoggettoARitenutaAccontoAttiva;
				
				rigaVendita.IdConfigurazione = rigaResult.IdConfigurazione;
			}

			// The null-conditional check skips this when there is no sales result.
			if (rigaResult?.ProvvigioniAgenti.Count > 0)
				SetProvvigioneAgenti(rigaVendita, CambioDocumentoEDI, this.Impostazioni, rigaResult.ProvvigioniAgenti, DettaglioAgentiEDI, this.Impostazioni.TipoScontoListino, this.Impostazioni.ScontoAValoreUnitario);
		}

		/// <summary>
		/// Both casts are direct, so this overload expects a sales row and a sales result and
		/// throws on any other type.
		/// </summary>
		public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
		{
			base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);

			((RigaDocumentoVendita)rigaBase).IdConfigurazione = ((RigaDocumentoVenditaResult)rigaDocumentoBaseResult).IdConfigurazione;
		}

		/// <summary>
		/// Invalid price data and kit components keep their existing prices. Otherwise the base
		/// prices are applied and the listino type and purchase listino are copied. The supplier is
		/// replaced only when the price data names one.
		/// </summary>
		public override void SetPrezziArticolo(RigaDocumentoBase riga, PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento)
		{
			if (prezziScontiProdottoRigaDocumento.IsValid && !(riga as RigaDocumentoVendita).ElementoDiKit)
			{
				base.SetPrezziArticolo(riga, prezziScontiProdottoRigaDocumento);

				RigaDocumentoVendita rigaVendite = riga as RigaDocumentoVendita;

				rigaVendite.TipoPrezzoListino = prezziScontiProdottoRigaDocumento.TipoPrezzoListino;

				if (prezziScontiProdottoRigaDocumento.IdFornitoreAcquisto != 0)
				{
					rigaVendite.IdAnagraficaFornitore = prezziScontiProdottoRigaDocumento.IdFornitoreAcquisto;
					rigaVendite.RagioneSociale = prezziScontiProdottoRigaDocumento.RagioneSocialeFornitoreAcquisto;
				}
				rigaVendite.IdListinoAcquisto = prezziScontiProdottoRigaDocumento.IdListinoAcquisto;
				rigaVendite.TipoListinoAcquisto = prezziScontiProdottoRigaDocumento.TipoListinoAcquisto;
				rigaVendite.DescrizioneListinoAcquisto = prezziScontiProdottoRigaDocumento.DescrizioneListinoAcquisto;
			}
		}

		#endregion
	}
}
