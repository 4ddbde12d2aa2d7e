/*
 * Holds one row of document, date, account, amount and flag data for a temporary table, each
 * exposed as a data-contract member and, for all but one property, bound to a named column.
 * Nothing here computes or validates. Every setter checks the new value against the stored one,
 * raises a changing notification, writes the backing field and raises a changed notification, in
 * that order. Equal values raise no events at all. Notifications always carry the property name,
 * even where the column name differs from it.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaRateoRiscontoContabilizzazione : AbstractTempTableItem
	{
		/// <summary>
		/// Assigning a backing field directly bypasses both notifications. Code inside the class
		/// that needs listeners informed must go through the property.
		/// </summary>
		private int mIdRateoRisconto;
		private TipologiaDocumento mTipoDocumento;
		private int mIdDoc;
		private int mIdRigaContabile;
		private DateTime mDataDocumento;
		private DateTime mDataCompetenza;
		private String mCodCausale;
		private String mDescrizione;
		private String mNumeroDocumento;
		/// <summary>
		/// Day counts use mixed widths. NrGiorniCompetenza and NrGiorniEsercizio are short, so they
		/// top out at 32767, while NrGiorniRestanti is int. Copying the remaining count into either
		/// short field needs an explicit cast, and that cast can overflow silently in an unchecked
		/// context.
		/// </summary>
		private short mNrGiorniCompetenza;
		private DateTime mDataInizio;
		private DateTime mDataFine;
		private decimal mImportoVB;
		private String mCodContoContropartita;
		private int mIdRRContab;
		private short mCodEsercizio;
		private TipoRateoRisconto mTipoRateoRisconto;
		private decimal mQuotaEsPrec;
		private decimal mQuotaEsercizio;
		private short mNrGiorniEsercizio;
		private decimal mQuotaRestante;
		private decimal mQuotaEsSucc;
		private int mNrGiorniRestanti;
		private Boolean mRigaManuale;
		private int mProtocollo;
		private DateTime mDataRegistrazionePN;
		private String mCodContoRR;
		private Boolean mContoContropartitaGeneraMovimentiCdc;
		private Boolean mContoContropartitaGeneraMovimentoCom;
		private SezioneBilancio mSezioneBilancioContropartita;
		private Boolean mContoRRGeneraMovimentiCdc;
		private Boolean mContoRRGeneraMovimentoCom;
		private SezioneBilancio mSezioneBilancioRR;
		private decimal mImportoRigaContabile;
		private String mCausaleANACommessaCollegata;
		private Boolean mDettagliCdc;
		private Boolean mInfragruppo;
		private String mCodAzienda;
		private Segno mSegnoRegistrazioneContabile;
		/// <summary>
		/// The field spells iva in lower case, while the property and its notification use
		/// TipoRegistroIva. A text search for one spelling misses the other.
		/// </summary>
		private TipoRegistro mTipoRegistroiva;

		
		#region Properties

		[DataMember]
		[Column(Name = "IdRateoRisconto")]
		public int IdRateoRisconto 
		{
		  get
			{
					return mIdRateoRisconto;
			}
		  set
			{
				// The change check comes first. Setting 42 on a row that already holds 42 raises
				// neither event, so listeners only ever see real changes.
				if (mIdRateoRisconto != value)
				{
					// Changing is raised before the field is overwritten, so a listener can still
					// read the old value. If the assignment moved above this call, the listener
					// would see the new value instead.
					RaiseNotifyPropertyChanging("IdRateoRisconto");
					mIdRateoRisconto = value;
					RaiseNotifyPropertyChanged("IdRateoRisconto");
				}	
			}
		}


		[DataMember]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento 
		{
		  get
			{
					return mTipoDocumento;
			}
		  set
			{
				// The enum comparison is numeric. A new row holds 0, so assigning the zero-valued
				// member first raises no notification.
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}	
			}
		}


		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDoc 
		{
		  get
			{
					return mIdDoc;
			}
		  set
			{
				if (mIdDoc != value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
				}	
			}
		}


		[DataMember]
		[Column(Name = "IdRigaContabile")]
		public int IdRigaContabile 
		{
		  get
			{
					return mIdRigaContabile;
			}
		  set
			{
				if (mIdRigaContabile != value)
				{
					RaiseNotifyPropertyChanging("IdRigaContabile");
					mIdRigaContabile = value;
					RaiseNotifyPropertyChanged("IdRigaContabile");
				}	
			}
		}


		[DataMember]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento 
		{
		  get
			{
					return mDataDocumento;
			}
		  set
			{
				// DateTime equality compares ticks only. Assigning the same instant with a
				// different DateTimeKind is treated as no change, and the stored value keeps its
				// old Kind.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}	
			}
		}


		[DataMember]
		[Column(Name = "DataCompetenza")]
		public DateTime DataCompetenza 
		{
		  // An unset date reads as DateTime.MinValue. Assigning MinValue to a new row therefore
		  // raises no events.
		  get
			{
					return mDataCompetenza;
			}
		  set
			{
				if (mDataCompetenza != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenza");
					mDataCompetenza = value;
					RaiseNotifyPropertyChanged("DataCompetenza");
				}	
			}
		}


		[DataMember]
		[Column(Name = "CodCausale")]
		public String CodCausale 
		{
		  get
			{
					return mCodCausale;
			}
		  set
			{
				// The string comparison is ordinal and case-sensitive. For example, "AB" replacing
				// "ab" raises both events, and so does replacing null with "".
				if (mCodCausale != value)
				{
					RaiseNotifyPropertyChanging("CodCausale");
					mCodCausale = value;
					RaiseNotifyPropertyChanged("CodCausale");
				}	
			}
		}


		[DataMember]
		[Column(Name = "Descrizione")]
		public String Descrizione 
		{
		  get
			{
					return mDescrizione;
			}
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
		[Column(Name = "NumeroDocumento")]
		public String NumeroDocumento 
		{
		  get
			{
					return mNumeroDocumento;
			}
		  set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}	
			}
		}


		[DataMember]
		[Column(Name = "NrGiorniCompetenza")]
		public short NrGiorniCompetenza 
		{
		  get
			{
					return mNrGiorniCompetenza;
			}
		  set
			{
				// This count is short, unlike NrGiorniRestanti.
				if (mNrGiorniCompetenza != value)
				{
					RaiseNotifyPropertyChanging("NrGiorniCompetenza");
					mNrGiorniCompetenza = value;
					RaiseNotifyPropertyChanged("NrGiorniCompetenza");
				}	
			}
		}


		[DataMember]
		[Column(Name = "DataInizio")]
		public DateTime DataInizio 
		{
		  get
			{
					return mDataInizio;
			}
		  set
			{
				if (mDataInizio != value)
				{
					RaiseNotifyPropertyChanging("DataInizio");
					mDataInizio = value;
					RaiseNotifyPropertyChanged("DataInizio");
				}	
			}
		}


		[DataMember]
		[Column(Name = "DataFine")]
		public DateTime DataFine 
		{
		  get
			{
					return mDataFine;
			}
		  set
			{
				if (mDataFine != value)
				{
					RaiseNotifyPropertyChanging("DataFine");
					mDataFine = value;
					RaiseNotifyPropertyChanged("DataFine");
				}	
			}
		}


		[DataMember]
		[Column(Name = "ImportoVB")]
		public decimal ImportoVB 
		{
		  get
			{
					return mImportoVB;
			}
		  set
			{
				// Decimal equality ignores scale. If 10.0 is stored, assigning 10.00 counts as no
				// change, raises nothing and keeps the stored scale of one decimal place.
				if (mImportoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoVB");
					mImportoVB = value;
					RaiseNotifyPropertyChanged("ImportoVB");
				}	
			}
		}


		[DataMember]
		[Column(Name = "CodContoContropartita")]
		public String CodContoContropartita 
		{
		  get
			{
					return mCodContoContropartita;
			}
		  set
			{
				if (mCodContoContropartita != value)
				{
					RaiseNotifyPropertyChanging("CodContoContropartita");
					mCodContoContropartita = value;
					RaiseNotifyPropertyChanged("CodContoContropartita");
				}	
			}
		}


		[DataMember]
		[Column(Name = "IdRRContab")]
		public int IdRRContab 
		{
		  get
			{
					return mIdRRContab;
			}
		  set
			{
				if (mIdRRContab != value)
				{
					RaiseNotifyPropertyChanging("IdRRContab");
					mIdRRContab = value;
					RaiseNotifyPropertyChanged("IdRRContab");
				}	
			}
		}


		/// <summary>
		/// Unlike every other property here, CodEsercizio has a DataMember attribute but no Column
		/// attribute. It travels in the data contract but names no column.
		/// </summary>
		[DataMember]
		public short CodEsercizio 
		{
		  get
			{
					return mCodEsercizio;
			}
		  set
			{
				if (mCodEsercizio != value)
				{
					RaiseNotifyPropertyChanging("CodEsercizio");
					mCodEsercizio = value;
					RaiseNotifyPropertyChanged("CodEsercizio");
				}	
			}
		}


		[DataMember]
		[Column(Name = "TipoRateoRisconto")]
		public TipoRateoRisconto TipoRateoRisconto 
		{
		  get
			{
					return mTipoRateoRisconto;
			}
		  set
			{
				if (mTipoRateoRisconto != value)
				{
					RaiseNotifyPropertyChanging("TipoRateoRisconto");
					mTipoRateoRisconto = value;
					RaiseNotifyPropertyChanged("TipoRateoRisconto");
				}	
			}
		}


		/// <summary>
		/// The property name and column name differ: QuotaEsPrec binds to QuotaEsercizioP.
		/// Notifications still say QuotaEsPrec, so a listener keyed on the column name never fires.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaEsercizioP")]
		public decimal QuotaEsPrec 
		{
		  get
			{
					return mQuotaEsPrec;
			}
		  set
			{
				if (mQuotaEsPrec != value)
				{
					RaiseNotifyPropertyChanging("QuotaEsPrec");
					mQuotaEsPrec = value;
					RaiseNotifyPropertyChanged("QuotaEsPrec");
				}	
			}
		}


		/// <summary>
		/// QuotaEsercizio sits between QuotaEsPrec and QuotaEsSucc. Nothing in this class checks
		/// how the three relate to each other or to ImportoVB.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaEsercizio")]
		public decimal QuotaEsercizio 
		{
		  get
			{
					return mQuotaEsercizio;
			}
		  set
			{
				if (mQuotaEsercizio != value)
				{
					RaiseNotifyPropertyChanging("QuotaEsercizio");
					mQuotaEsercizio = value;
					RaiseNotifyPropertyChanged("QuotaEsercizio");
				}	
			}
		}


		[DataMember]
		[Column(Name = "NrGiorniEsercizio")]
		public short NrGiorniEsercizio 
		{
		  get
			{
					return mNrGiorniEsercizio;
			}
		  set
			{
				if (mNrGiorniEsercizio != value)
				{
					RaiseNotifyPropertyChanging("NrGiorniEsercizio");
					mNrGiorniEsercizio = value;
					RaiseNotifyPropertyChanged("NrGiorniEsercizio");
				}	
			}
		}


		[DataMember]
		[Column(Name = "QuotaRestante")]
		public decimal QuotaRestante 
		{
		  get
			{
					return mQuotaRestante;
			}
		  set
			{
				if (mQuotaRestante != value)
				{
					RaiseNotifyPropertyChanging("QuotaRestante");
					mQuotaRestante = value;
					RaiseNotifyPropertyChanged("QuotaRestante");
				}	
			}
		}


		/// <summary>
		/// QuotaEsSucc binds to the column QuotaRestanteS, while QuotaRestante has its own column
		/// QuotaRestante. Renaming either property must keep its column name unchanged.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaRestanteS")]
		public decimal QuotaEsSucc 
		{
		  get
			{
					return mQuotaEsSucc;
			}
		  set
			{
				if (mQuotaEsSucc != value)
				{
					RaiseNotifyPropertyChanging("QuotaEsSucc");
					mQuotaEsSucc = value;
					RaiseNotifyPropertyChanged("QuotaEsSucc");
				}	
			}
		}


		/// <summary>
		/// This count is int while the other two day counts are short. A value above 32767 fits
		/// here but not in those fields.
		/// </summary>
		[DataMember]
		[Column(Name = "NrGiorniRestanti")]
		public int NrGiorniRestanti 
		{
		  get
			{
					return mNrGiorniRestanti;
			}
		  set
			{
				if (mNrGiorniRestanti != value)
				{
					RaiseNotifyPropertyChanging("NrGiorniRestanti");
					mNrGiorniRestanti = value;
					RaiseNotifyPropertyChanged("NrGiorniRestanti");
				}	
			}
		}


		/// <summary>
		/// Boolean flags start false on a new row, so setting false first raises no events.
		/// </summary>
		[DataMember]
		[Column(Name = "RigaManuale")]
		public Boolean RigaManuale 
		{
		  get
			{
					return mRigaManuale;
			}
		  set
			{
				if (mRigaManuale != value)
				{
					RaiseNotifyPropertyChanging("RigaManuale");
					mRigaManuale = value;
					RaiseNotifyPropertyChanged("RigaManuale");
				}	
			}
		}


		[DataMember]
		[Column(Name = "Protocollo")]
		public int Protocollo 
		{
		  get
			{
					return mProtocollo;
			}
		  set
			{
				if (mProtocollo != value)
				{
					RaiseNotifyPropertyChanging("Protocollo");
					mProtocollo = value;
					RaiseNotifyPropertyChanged("Protocollo");
				}	
			}
		}


		[DataMember]
		[Column(Name = "DataRegistrazionePN")]
		public DateTime DataRegistrazionePN 
		{
		  get
			{
					return mDataRegistrazionePN;
			}
		  set
			{
				if (mDataRegistrazionePN != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazionePN");
					mDataRegistrazionePN = value;
					RaiseNotifyPropertyChanged("DataRegistrazionePN");
				}	
			}
		}


		[DataMember]
		[Column(Name = "CodContoRR")]
		public String CodContoRR 
		{
		  get
			{
					return mCodContoRR;
			}
		  set
			{
				if (mCodContoRR != value)
				{
					RaiseNotifyPropertyChanging("CodContoRR");
					mCodContoRR = value;
					RaiseNotifyPropertyChanged("CodContoRR");
				}	
			}
		}


		/// <summary>
		/// The column name shortens the property name to Mov. Note that this Cdc property says
		/// Movimenti while the Com one below says Movimento. Both spellings must be kept exactly as
		/// written in notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "ContoContropartitaGeneraMovCdc")]
		public Boolean ContoContropartitaGeneraMovimentiCdc 
		{
		  get
			{
					return mContoContropartitaGeneraMovimentiCdc;
			}
		  set
			{
				if (mContoContropartitaGeneraMovimentiCdc != value)
				{
					RaiseNotifyPropertyChanging("ContoContropartitaGeneraMovimentiCdc");
					mContoContropartitaGeneraMovimentiCdc = value;
					RaiseNotifyPropertyChanged("ContoContropartitaGeneraMovimentiCdc");
				}	
			}
		}


		[DataMember]
		[Column(Name = "ContoContropartitaGeneraMovCom")]
		public Boolean ContoContropartitaGeneraMovimentoCom 
		{
		  get
			{
					return mContoContropartitaGeneraMovimentoCom;
			}
		  set
			{
				if (mContoContropartitaGeneraMovimentoCom != value)
				{
					RaiseNotifyPropertyChanging("ContoContropartitaGeneraMovimentoCom");
					mContoContropartitaGeneraMovimentoCom = value;
					RaiseNotifyPropertyChanged("ContoContropartitaGeneraMovimentoCom");
				}	
			}
		}


		[DataMember]
		[Column(Name = "SezioneBilancioContropartita")]
		public SezioneBilancio SezioneBilancioContropartita 
		{
		  get
			{
					return mSezioneBilancioContropartita;
			}
		  set
			{
				if (mSezioneBilancioContropartita != value)
				{
					RaiseNotifyPropertyChanging("SezioneBilancioContropartita");
					mSezioneBilancioContropartita = value;
					RaiseNotifyPropertyChanged("SezioneBilancioContropartita");
				}	
			}
		}


		/// <summary>
		/// The same shortening applies to the RR account: ContoRRGeneraMovimentiCdc binds to
		/// ContoRRGeneraMovCdc. Its notification uses the full property name.
		/// </summary>
		[DataMember]
		[Column(Name = "ContoRRGeneraMovCdc")]
		public Boolean ContoRRGeneraMovimentiCdc 
		{
		  get
			{
					return mContoRRGeneraMovimentiCdc;
			}
		  set
			{
				if (mContoRRGeneraMovimentiCdc != value)
				{
					RaiseNotifyPropertyChanging("ContoRRGeneraMovimentiCdc");
					mContoRRGeneraMovimentiCdc = value;
					RaiseNotifyPropertyChanged("ContoRRGeneraMovimentiCdc");
				}	
			}
		}


		[DataMember]
		[Column(Name = "ContoRRGeneraMovCom")]
		public Boolean ContoRRGeneraMovimentoCom 
		{
		  get
			{
					return mContoRRGeneraMovimentoCom;
			}
		  set
			{
				if (mContoRRGeneraMovimentoCom != value)
				{
					RaiseNotifyPropertyChanging("ContoRRGeneraMovimentoCom");
					mContoRRGeneraMovimentoCom = value;
					RaiseNotifyPropertyChanged("ContoRRGeneraMovimentoCom");
				}	
			}
		}


		[DataMember]
		[Column(Name = "SezioneBilancioRR")]
		public SezioneBilancio SezioneBilancioRR 
		{
		  get
			{
					return mSezioneBilancioRR;
			}
		  set
			{
				// The two SezioneBilancio properties are independent. Changing one never touches
				// or notifies about the other.
				if (mSezioneBilancioRR != value)
				{
					RaiseNotifyPropertyChanging("SezioneBilancioRR");
					mSezioneBilancioRR = value;
					RaiseNotifyPropertyChanged("SezioneBilancioRR");
				}	
			}
		}


		[DataMember]
		[Column(Name = "ImportoRigaContabile")]
		public decimal ImportoRigaContabile 
		{
		  get
			{
					return mImportoRigaContabile;
			}
		  set
			{
				// Like ImportoVB, this amount compares with decimal equality. For example, 0m and
				// -0.00m count as equal, so replacing one with the other is silent.
				if (mImportoRigaContabile != value)
				{
					RaiseNotifyPropertyChanging("ImportoRigaContabile");
					mImportoRigaContabile = value;
					RaiseNotifyPropertyChanged("ImportoRigaContabile");
				}	
			}
		}


		[DataMember]
		[Column(Name = "CausaleANACommessaCollegata")]
		public String CausaleANACommessaCollegata 
		{
		  get
			{
					return mCausaleANACommessaCollegata;
			}
		  set
			{
				if (mCausaleANACommessaCollegata != value)
				{
					RaiseNotifyPropertyChanging("CausaleANACommessaCollegata");
					mCausaleANACommessaCollegata = value;
					RaiseNotifyPropertyChanged("CausaleANACommessaCollegata");
				}	
			}
		}


		/// <summary>
		/// DettagliCdc binds to the column ANADettaglio. Code that looks the property up by column
		/// name has to use that name, not the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "ANADettaglio")]
		public Boolean DettagliCdc 
		{
		  get
			{
					return mDettagliCdc;
			}
		  set
			{
				if (mDettagliCdc != value)
				{
					RaiseNotifyPropertyChanging("DettagliCdc");
					mDettagliCdc = value;
					RaiseNotifyPropertyChanged("DettagliCdc");
				}	
			}
		}


		[DataMember]
		[Column(Name = "Infragruppo")]
		public Boolean Infragruppo 
		{
		  get
			{
					return mInfragruppo;
			}
		  set
			{
				if (mInfragruppo != value)
				{
					RaiseNotifyPropertyChanging("Infragruppo");
					mInfragruppo = value;
					RaiseNotifyPropertyChanged("Infragruppo");
				}	
			}
		}


		[DataMember]
		[Column(Name = "CodAzienda")]
		public String CodAzienda 
		{
		  get
			{
					return mCodAzienda;
			}
		  set
			{
				if (mCodAzienda != value)
				{
					RaiseNotifyPropertyChanging("CodAzienda");
					mCodAzienda = value;
					RaiseNotifyPropertyChanged("CodAzienda");
				}	
			}
		}


		/// <summary>
		/// Segno is an enum, so an undefined numeric value still passes the equality check and is
		/// stored as is.
		/// </summary>
		[DataMember]
		[Column(Name = "SegnoRegistrazioneContabile")]
		public Segno SegnoRegistrazioneContabile 
		{
		  get
			{
					return mSegnoRegistrazioneContabile;
			}
		  set
			{
				if (mSegnoRegistrazioneContabile != value)
				{
					RaiseNotifyPropertyChanging("SegnoRegistrazioneContabile");
					mSegnoRegistrazioneContabile = value;
					RaiseNotifyPropertyChanged("SegnoRegistrazioneContabile");
				}	
			}
		}


		/// <summary>
		/// TipoRegistroIva binds to the column TipoRegIva.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoRegIva")]
		public TipoRegistro TipoRegistroIva 
		{
		  get
			{
					return mTipoRegistroiva;
			}
		  set
			{
				if (mTipoRegistroiva != value)
				{
					RaiseNotifyPropertyChanging("TipoRegistroIva");
					mTipoRegistroiva = value;
					RaiseNotifyPropertyChanged("TipoRegistroIva");
				}	
			}
		}


		#endregion Properties

		#region Constructors
		/// <summary>
		/// Leaves every field at its type default: zero numbers, false flags, null strings,
		/// DateTime.MinValue dates and enum value 0. Because no setter runs, constructing a row
		/// raises no notifications.
		/// </summary>
		public RigaRateoRiscontoContabilizzazione()
		{
		} //RigaRateoRiscontoContabilizzazione
		#endregion Constructors
	} //RigaRateoRiscontoContabilizzazione
} //Pellarex.Contabilita
