/*
 * Holds the header state of an operational document as an abstract, serializable entity. Each
 * backing field sits behind a property whose setter does nothing when the value is unchanged;
 * otherwise it raises a changing notification, stores the value and raises a changed notification.
 * Column attributes map properties to storage columns, and DataMember attributes give many of them
 * short element names for data-contract serialization, so one object serves both mapping and
 * transfer. The constructor seeds options, schedule lists, the EDI VAT summary and authorization
 * rows. Fixing also pushes its new value into the EDI exchange object, and subclasses supply the
 * read-only generation flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Tabelle;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;

namespace Pellarex.Operativi
{
    [KnownType(typeof(ProprietaDocumentoVendita))]
    [KnownType(typeof(ProprietaDocumentoAcquisto))]
    [KnownType(typeof(CodaDocumentoOperativo))]
    [KnownType(typeof(OpzioniDocumento))]
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        /// <summary>
        /// Backing fields for the properties that follow. The setters compare against these fields
        /// before raising events, so code inside the class that writes a field directly changes
        /// state without any notification reaching listeners.
        /// </summary>
        private int mIdDocumento;
        private string mNumeroDocumento;
        private DateTime mDataRegistrazione;
        private int mIdAnagrafica;
        private string mContoClienteFornitore;
        private DateTime mDataDocumento;
        private string mCausale;
        private TipologiaDocumento mTipoDocumentoCollegato;
        private int mIdDocumentoCollegato;
        private string mDeposito;
        private string mCausale2;
        private string mDeposito2;
        private bool mConsideraProvvisorie;
        private decimal mFixing;
        private bool mMagazzino;
        private bool mRegistrato;
        private bool mValoreUnitarioIvato;
        private string mRiferimento;
        private bool mEmesso;
        private DateTime mDataCompetenza;
        private DateTime mDataIva;
        private string mCodiceProprieta;
        private string mDivisa;
        private string mCondizionePagamento;
        private bool mQuadraImpostaInValuta;
        private string mArea;
        private bool mIntrastat;
        private string mCausaleIntrastat;
        private bool mSegueFattura;
        private string mPartita;
        private StatoChiusuraDocumento mStatoChiusura;
        private int mIdScadenza;
        private bool mScadenzeManuali;
        private bool mCalcoliSuImponibile;
        private decimal mTotaleDaPagare;
        private decimal mTotaleDaPagareVB;
        private decimal mTotaleDocumento;
        private decimal mTotaleDocumentoVB;
        private decimal mTotaleImponibile;
        private decimal mTotaleImponibileVB;
        private decimal mTotaleNonImponibile;
        private decimal mTotaleNonImponibileVB;
        private decimal mTotaleImposta;
        private decimal mTotaleImpostaVB;
        private int mBancaDitta;
        private int mBancaCliFor;
        private DateTime mDataPresConsConfermata;
        private DateTime mDataPresConsRichiesta;
        private bool mIvaEsigibilitaDifferita;
        private string mSezionaleIva;
        private decimal mAbbuono;
        private decimal mAbbuonoVB;
        private decimal mAcconto;
        private bool mAccontoInCassa;
        private decimal mAccontoVB;
        private decimal mContrassegno;
        private decimal mContrassegnoVB;
        private bool mEsenzioneSpeseCoda;
        private bool mInviato;
        private bool mNoIntraBis;
        private bool mNoIntraQuater;
        private string mNostroRiferimento;
        private bool mRicalcolaValoriRigheImportate;
        private bool mScadenzeModificate;
        private bool mStampato;
        private short mStatoOrdine;
        private decimal mTotaleImponibileOmaggi;
        private decimal mTotaleImponibileOmaggiVB;
        private decimal mTotaleImponibileSpeseCoda;
        private decimal mTotaleImponibileSpeseCodaVb;
        private decimal mTotaleMerce;
        private decimal mTotaleMerceVB;
        private decimal mTotaleOmaggi;
        private decimal mTotaleOmaggiVB;        
        private string mVostroRiferimento;
        private bool mFiscalitaAgevolata;
        private String mCodiceCUP;
        private String mCodiceCIG;
        private TipoRata mTipoScadenzaCollegata;
        private Boolean mSoggettoDichiarazioneIntento;
        private Boolean mAccompagnatoria;
        private DateTime mDataManualeCalcoloScadenze;
        private Boolean mEscludiDaElenco;
        private String mCentroDiCosto;
        private String mSottocentroDiCosto;
        private Boolean mDettagliCdc;
        private String mCodCausaleCommessa;
        private String mCommessa;
        private String mSottocommessa;
        private int mLinkMovimentoANACommesse;
        private int mLinkMovimentoANACdcDettagli;
        private int mIdDichiarazione;
        private int mIdDichiarazione2;
        private Decimal mTotaleDichiarazioneIntento;
        private Boolean mGeneraAutofattura;
        private Boolean mRegIvaMargineGlobaleManuali;
        private StatoAutorizzazione mStatoAutorizzazione;
        private ObservableList<RigaAutorizzazione> mRigheAutorizzazione;
        /// <summary>
        /// The DataMember sits on the private field, not on a property, so the serializer reads and
        /// writes this list directly and no change notification fires. Payloads are matched by the
        /// element name T125, so changing that string makes existing serialized data unreadable
        /// into this field.
        /// </summary>
        [DataMember(Name = "T125")]
        private ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mMovimentiAnaliticiCDC;
        /// <summary>
        /// Same list type as the one above but serialized separately under its own element name.
        /// The two lists are distinct objects, and nothing in this class copies rows between them
        /// or keeps them in step.
        /// </summary>
        [DataMember(Name = "T128")]
        private ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mMovimentiAnaliticiCDCSpese;
        private TipoControlloDisponibilita mTipoControlloDisponibilita;
        private bool mDataListinoDaDataConsegna;
        private bool mControlloSottoscortaSalvataggio;
        private String mRestSource;

        /// <summary>
        /// DataContractSerializer does not run constructors. The defaults set here (the options
        /// object, the empty lists, TipoRata.Nessuna, the EDI VAT summary) exist only on
        /// instances created in code. A deserialized instance holds only what the stream carries.
        /// </summary>
        public DocumentoOperativoEntity() : base()
        {
            // Every assignment in this body goes through a property rather than a backing field.
            // Any logic those setters carry therefore runs during construction, after the base
            // constructor has finished.
            OpzioniDocumento = new OpzioniDocumento();
            AliquoteSuperate = false;
            ScadenzeApertura = new List<RigaScadenza>();
            ScadenzeChiusura = new List<RigaScadenza>();
            TipoScadenzaCollegata = TipoRata.Nessuna;
            // Built from TipoFamiglia and CambioDocumentoEDI as they read at this point, which is
            // after base() and after the options object has been assigned, together with an empty
            // rate list. Reordering these lines can change what the summary is built from.
            CastellettoIvaEDI = new CastellettoIva(TipoFamiglia, CambioDocumentoEDI, new List<AliquotaIva>());
            TestaImportata = false;
            RiferimentoLinkMovSpeseCdcEntity = new RiferimentoLinkMovSpeseCdcEntity();
            RigheAutorizzazione = new ObservableList<RigaAutorizzazione>();
            RettificheBDGEconomico = new List<RigaCheckCapienza>();
        }

        /// <summary>
        /// Overrides the base key and maps it to column IdDoc. No DataMember is declared on it in
        /// this class, unlike most header properties further down.
        /// </summary>
        [NoTemplateAttribute()]
        [ColumnAttribute(Name = "IdDoc")]
        [IgnorePropertyInXML()]
        public override int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                // The guard makes assigning the current value a no-op: no events fire and the
                // field is left untouched. For int the comparison is exact, so 5 to 5 raises
                // nothing, while 5 to 6 raises IdDocumento changing and then changed.
                if ((this.mIdDocumento != value))
                {
                    // Changing is raised before the store so handlers still read the old value
                    // through the getter, and changed follows once the new value is in place. The
                    // string literal must match the property name, so rename both together.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// String comparison in this setter is by value and case-sensitive, and null differs from
        /// an empty string. Going from null to an empty string raises both events, and changing
        /// "A1" to "a1" also counts as a change.
        /// </summary>
        [NoTemplateAttribute()]
        [ColumnAttribute(Name = "NumeroDocumento")]
        public override string NumeroDocumento
        {
            get
            {
                return this.mNumeroDocumento;
            }
            set
            {
                if ((this.mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Auto-property with no notification, so bound listeners are not told when it changes. It
        /// is serialized under its own name but has no column mapping.
        /// </summary>
        [DataMember()]
        public string NumeroDocumentoProposto { get; set; }

        /// <summary>
        /// DateTime inequality compares ticks only. Setting the same instant with a different Kind
        /// is treated as no change, so the old Kind is kept. Required is only a marker on the
        /// property; this setter validates nothing.
        /// </summary>
        [ColumnAttribute(Name = "DataRegistrazione")]
        [RequiredAttribute()]
        public override System.DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                if ((this.mDataRegistrazione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Required is declared next to the column, yet the setter accepts any int, including 0,
        /// and raises events for it like any other change.
        /// </summary>
        [ColumnAttribute(Name = "IdAnagrafica")]
        [RequiredAttribute()]
        public override int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if ((this.mIdAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The property name differs from its column, CodConto. Mapping goes by the attribute
        /// string, so renaming the property keeps storage intact but editing the string does not.
        /// Unlike the overrides above, this property is also serialized, under T524.
        /// </summary>
        [ColumnAttribute(Name = "CodConto")]
        [DataMember(Name = "T524")]
        public string ContoClienteFornitore
        {
            get
            {
                return this.mContoClienteFornitore;
            }
            set
            {
                if ((this.mContoClienteFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("ContoClienteFornitore");
                    this.mContoClienteFornitore = value;
                    this.RaiseNotifyPropertyChanged("ContoClienteFornitore");
                }
            }
        }

        /// <summary>
        /// Uses the same tick-based comparison as DataRegistrazione. The two dates are stored
        /// independently, and nothing here keeps them in any order relative to each other.
        /// </summary>
        [ColumnAttribute(Name = "DataDocumento")]
        public override System.DateTime DataDocumento
        {
            get
            {
                return this.mDataDocumento;
            }
            set
            {
                if ((this.mDataDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }      

        /// <summary>
        /// Exposed as CausaleMagazzino, but backed by mCausale and mapped to CodCausale. The
        /// notification name follows the property, not the field or the column.
        /// </summary>
        [ColumnAttribute(Name = "CodCausale")]
        public override string CausaleMagazzino
        {
            get
            {
                return this.mCausale;
            }
            set
            {
                if ((this.mCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleMagazzino");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("CausaleMagazzino");
                }
            }
        }

        /// <summary>
        /// This class declares no column or serialization attribute for the linked document's type.
        /// Enum inequality compares underlying values, so two names sharing a value count as equal.
        /// </summary>
        public override TipologiaDocumento TipoDocumentoCollegato
        {
            get
            {
                return this.mTipoDocumentoCollegato;
            }
            set
            {
                if ((this.mTipoDocumentoCollegato != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    this.mTipoDocumentoCollegato = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Paired with TipoDocumentoCollegato, but the two setters are independent. A caller
        /// changing the link must set both, and listeners receive two separate changing/changed
        /// pairs in whatever order the caller uses.
        /// </summary>
        public override int IdDocumentoCollegato
        {
            get
            {
                return this.mIdDocumentoCollegato;
            }
            set
            {
                if ((this.mIdDocumentoCollegato != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    this.mIdDocumentoCollegato = value;
                    this.RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }
        
        /// <summary>
        /// Mapped to CodDep. A second warehouse and reason follow with their own columns and
        /// notifications, and nothing in these setters ties a warehouse to its reason.
        /// </summary>
        [ColumnAttribute(Name = "CodDep")]
        public override string Deposito
        {
            get
            {
                return this.mDeposito;
            }
            set
            {
                if ((this.mDeposito != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        
        /// <summary>
        /// Backed by mCausale2 and raises CausaleMagazzino2; like the first reason, it is stored
        /// without any check against the warehouse fields.
        /// </summary>
        [ColumnAttribute(Name = "CodCausale2")]
        public override string CausaleMagazzino2
        {
            get
            {
                return this.mCausale2;
            }
            set
            {
                if ((this.mCausale2 != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleMagazzino2");
                    this.mCausale2 = value;
                    this.RaiseNotifyPropertyChanged("CausaleMagazzino2");
                }
            }
        }
        
        /// <summary>
        /// Mapped to CodDep2 and set independently of Deposito, so the two may hold the same code
        /// or either may be null.
        /// </summary>
        [ColumnAttribute(Name = "CodDep2")]
        public override string Deposito2
        {
            get
            {
                return this.mDeposito2;
            }
            set
            {
                if ((this.mDeposito2 != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito2");
                    this.mDeposito2 = value;
                    this.RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

        /// <summary>
        /// DataMember without a Name, so it serializes under its property name. With no column
        /// attribute, it is not part of the mapped header row.
        /// </summary>
        [DataMember()]
        public bool ConsideraProvvisorie
        {
            get
            {
                return this.mConsideraProvvisorie;
            }
            set
            {
                if ((this.mConsideraProvvisorie != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraProvvisorie");
                    this.mConsideraProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("ConsideraProvvisorie");
                }
            }
        }
        
        /// <summary>
        /// Carries the NoTemplate, serialization, column and Required markers together. Unlike the
        /// other setters in this class, its setter has a side effect on another object, described
        /// at the guard.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO1")]
        [ColumnAttribute(Name = "Fixing")]
        [RequiredAttribute()]
        public decimal Fixing
        {
            get
            {
                return this.mFixing;
            }
            set
            {
                // decimal equality ignores scale. With 1.5 stored, setting 1.50 compares equal, so
                // nothing is pushed, no event fires and the stored value keeps one decimal place.
                if ((this.mFixing != value))
                {
                    // When the exchange object is null, only this entity is updated and the setter
                    // carries on normally.
                    if (CambioDocumentoEDI != null)
                    {
                        // The value is pushed before the changing event and before the store. If
                        // SetFixing throws, mFixing keeps its old value and no event is raised.
                        // Handlers of the changing event already see the exchange object updated.
                        CambioDocumentoEDI.SetFixing(value);
                    }
                    this.RaiseNotifyPropertyChanging("Fixing");
                    this.mFixing = value;
                    this.RaiseNotifyPropertyChanged("Fixing");
                }
            }
        }
        
        /// <summary>
        /// Bool flags from here on follow the same guard: assigning true when the flag is already
        /// true raises nothing.
        /// </summary>
        [NoTemplateAttribute()]
        [ColumnAttribute(Name = "Magazzino")]
        [DataMember(Name = "TO2")]
        public bool Magazzino
        {
            get
            {
                return this.mMagazzino;
            }
            set
            {
                if ((this.mMagazzino != value))
                {
                    this.RaiseNotifyPropertyChanging("Magazzino");
                    this.mMagazzino = value;
                    this.RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }
        
        /// <summary>
        /// Only a stored flag with its notifications. Setting it here starts no posting and touches
        /// no other field.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO3")]
        [ColumnAttribute(Name = "Registrato")]
        public bool Registrato
        {
            get
            {
                return this.mRegistrato;
            }
            set
            {
                if ((this.mRegistrato != value))
                {
                    this.RaiseNotifyPropertyChanging("Registrato");
                    this.mRegistrato = value;
                    this.RaiseNotifyPropertyChanged("Registrato");
                }
            }
        }
        
        /// <summary>
        /// Stored only; switching it does not recompute any total, so totals keep the values last
        /// assigned until a caller recomputes them.
        /// </summary>
        [DataMember(Name = "TO4")]
        [ColumnAttribute(Name = "ValoreUnitarioIvato")]
        public bool ValoreUnitarioIvato
        {
            get
            {
                return this.mValoreUnitarioIvato;
            }
            set
            {
                if ((this.mValoreUnitarioIvato != value))
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitarioIvato");
                    this.mValoreUnitarioIvato = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitarioIvato");
                }
            }
        }
        
        /// <summary>
        /// Free reference text mapped to column Riferimento. Null and empty are distinct values, so
        /// switching between them raises events.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO5")]
        [ColumnAttribute(Name = "Riferimento")]
        public string Riferimento
        {
            get
            {
                return this.mRiferimento;
            }
            set
            {
                if ((this.mRiferimento != value))
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");
                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }
        
        /// <summary>
        /// Like Registrato, only a stored flag; the setter changes no other header field.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO6")]
        [ColumnAttribute(Name = "Emesso")]
        public bool Emesso
        {
            get
            {
                return this.mEmesso;
            }
            set
            {
                if ((this.mEmesso != value))
                {
                    this.RaiseNotifyPropertyChanging("Emesso");
                    this.mEmesso = value;
                    this.RaiseNotifyPropertyChanged("Emesso");
                }
            }
        }
        
        /// <summary>
        /// Independent of DataDocumento and DataRegistrazione; this setter derives it from neither
        /// and applies no range check.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO7")]
        [ColumnAttribute(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get
            {
                return this.mDataCompetenza;
            }
            set
            {
                if ((this.mDataCompetenza != value))
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }
        
        /// <summary>
        /// Another independent date with tick-based comparison. Nothing here aligns it with
        /// DataCompetenza or DataDocumento.
        /// </summary>
        [DataMember(Name = "TO8")]
        [ColumnAttribute(Name = "DataIva")]
        public DateTime DataIva
        {
            get
            {
                return this.mDataIva;
            }
            set
            {
                if ((this.mDataIva != value))
                {
                    this.RaiseNotifyPropertyChanging("DataIva");
                    this.mDataIva = value;
                    this.RaiseNotifyPropertyChanged("DataIva");
                }
            }
        }
        
        /// <summary>
        /// Held as a plain code string with no lookup or validation in the setter.
        /// </summary>
        [DataMember(Name = "TO9")]
        [ColumnAttribute(Name = "CodProprieta")]
        public string CodiceProprieta
        {
            get
            {
                return this.mCodiceProprieta;
            }
            set
            {
                if ((this.mCodiceProprieta != value))
                {
                    this.RaiseNotifyPropertyChanging("CodiceProprieta");
                    this.mCodiceProprieta = value;
                    this.RaiseNotifyPropertyChanged("CodiceProprieta");
                }
            }
        }
        
        /// <summary>
        /// Required on the column, yet the setter accepts null or empty like any other string and
        /// raises events for the change. It is separate from Fixing, so changing the currency
        /// leaves the exchange rate as it was.
        /// </summary>
        [DataMember(Name = "TO10")]
        [ColumnAttribute(Name = "CodDivisa")]
        [RequiredAttribute()]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }
            set
            {
                if ((this.mDivisa != value))
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        
        /// <summary>
        /// The property maps to column CodPagamento. Setting it only stores the code and notifies;
        /// schedules and totals are not recomputed here.
        /// </summary>
        [DataMember(Name = "TO11")]
        [ColumnAttribute(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get
            {
                return this.mCondizionePagamento;
            }
            set
            {
                if ((this.mCondizionePagamento != value))
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }
        
        /// <summary>
        /// Stored flag only; the setter performs no rounding or tax adjustment itself.
        /// </summary>
        [DataMember(Name = "TO12")]
        [ColumnAttribute(Name = "QuadraImpostaInValuta")]
        public bool QuadraImpostaInValuta
        {
            get
            {
                return this.mQuadraImpostaInValuta;
            }
            set
            {
                if ((this.mQuadraImpostaInValuta != value))
                {
                    this.RaiseNotifyPropertyChanging("QuadraImpostaInValuta");
                    this.mQuadraImpostaInValuta = value;
                    this.RaiseNotifyPropertyChanged("QuadraImpostaInValuta");
                }
            }
        }
        
        /// <summary>
        /// The property maps to column CodArea. The code is stored as given, including null.
        /// </summary>
        [DataMember(Name = "TO13")]
        [ColumnAttribute(Name = "CodArea")]
        public string Area
        {
            get
            {
                return this.mArea;
            }
            set
            {
                if ((this.mArea != value))
                {
                    this.RaiseNotifyPropertyChanging("Area");
                    this.mArea = value;
                    this.RaiseNotifyPropertyChanged("Area");
                }
            }
        }
        
        /// <summary>
        /// Property name and column name differ (Intra), so search by both when tracing where the
        /// flag is read or written.
        /// </summary>
        [DataMember(Name = "TO14")]
        [ColumnAttribute(Name = "Intra")]
        public bool Intrastat
        {
            get
            {
                return this.mIntrastat;
            }
            set
            {
                if ((this.mIntrastat != value))
                {
                    this.RaiseNotifyPropertyChanging("Intrastat");
                    this.mIntrastat = value;
                    this.RaiseNotifyPropertyChanged("Intrastat");
                }
            }
        }
        
        /// <summary>
        /// Stored independently of the Intrastat flag, so a reason can be set while the flag is
        /// false and stays when the flag is cleared.
        /// </summary>
        [DataMember(Name = "TO15")]
        [ColumnAttribute(Name = "CodCausaleIntra")]
        public string CausaleIntrastat
        {
            get
            {
                return this.mCausaleIntrastat;
            }
            set
            {
                if ((this.mCausaleIntrastat != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleIntrastat");
                    this.mCausaleIntrastat = value;
                    this.RaiseNotifyPropertyChanged("CausaleIntrastat");
                }
            }
        }
        
        [DataMember(Name = "TO16")]
        [ColumnAttribute(Name = "SegueFattura")]
        public bool SegueFattura
        {
            get
            {
                return this.mSegueFattura;
            }
            set
            {
                if ((this.mSegueFattura != value))
                {
                    this.RaiseNotifyPropertyChanging("SegueFattura");
                    this.mSegueFattura = value;
                    this.RaiseNotifyPropertyChanged("SegueFattura");
                }
            }
        }
        
        /// <summary>
        /// Marked NoTemplate like the other bookkeeping fields. It is a plain string with the
        /// standard guard and no format check.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO17")]
        [ColumnAttribute(Name = "Partita")]
        public string Partita
        {
            get
            {
                return this.mPartita;
            }
            set
            {
                if ((this.mPartita != value))
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
        
        /// <summary>
        /// Enum stored as given. The setter does not check that the new state follows from the old
        /// one, so any transition, including backwards, is accepted.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO18")]
        [ColumnAttribute(Name = "StatoChiusura")]
        public StatoChiusuraDocumento StatoChiusura
        {
            get
            {
                return this.mStatoChiusura;
            }
            set
            {
                if ((this.mStatoChiusura != value))
                {
                    this.RaiseNotifyPropertyChanging("StatoChiusura");
                    this.mStatoChiusura = value;
                    this.RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }
        
        /// <summary>
        /// An int id with the standard guard; 0 is accepted and raises events when it replaces a
        /// non-zero value.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO19")]
        [ColumnAttribute(Name = "IdScadenza")]
        public int IdScadenza
        {
            get
            {
                return this.mIdScadenza;
            }
            set
            {
                if ((this.mIdScadenza != value))
                {
                    this.RaiseNotifyPropertyChanging("IdScadenza");
                    this.mIdScadenza = value;
                    this.RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }
        
        /// <summary>
        /// Only a stored flag: setting it does not touch ScadenzeApertura or ScadenzeChiusura,
        /// which the constructor creates as separate empty lists.
        /// </summary>
        [DataMember(Name = "TO20")]
        [ColumnAttribute(Name = "ScadenzeManuali")]
        public bool ScadenzeManuali
        {
            get
            {
                return this.mScadenzeManuali;
            }
            set
            {
                if ((this.mScadenzeManuali != value))
                {
                    this.RaiseNotifyPropertyChanging("ScadenzeManuali");
                    this.mScadenzeManuali = value;
                    this.RaiseNotifyPropertyChanged("ScadenzeManuali");
                }
            }
        }
        
        [DataMember(Name = "TO21")]
        [ColumnAttribute(Name = "CalcoliSuImponibile")]
        public bool CalcoliSuImponibile
        {
            get
            {
                return this.mCalcoliSuImponibile;
            }
            set
            {
                if ((this.mCalcoliSuImponibile != value))
                {
                    this.RaiseNotifyPropertyChanging("CalcoliSuImponibile");
                    this.mCalcoliSuImponibile = value;
                    this.RaiseNotifyPropertyChanged("CalcoliSuImponibile");
                }
            }
        }
        
        /// <summary>
        /// Totals are plain stored values, and none is computed from the others in this class. For
        /// example, setting TotaleImponibile to 100 and TotaleImposta to 22 leaves TotaleDocumento
        /// at whatever was last assigned until a caller sets it.
        /// </summary>
        [DataMember(Name = "TO22")]
        [ColumnAttribute(Name = "TotDaPagare")]
        public decimal TotaleDaPagare
        {
            get
            {
                return this.mTotaleDaPagare;
            }
            set
            {
                if ((this.mTotaleDaPagare != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleDaPagare");
                    this.mTotaleDaPagare = value;
                    this.RaiseNotifyPropertyChanged("TotaleDaPagare");
                }
            }
        }
        
        /// <summary>
        /// Each total has a VB twin with its own column and element name. The two are set
        /// independently, so updating one leaves the other unchanged.
        /// </summary>
        [DataMember(Name = "TO23")]
        [ColumnAttribute(Name = "TotDaPagareVB")]
        public decimal TotaleDaPagareVB
        {
            get
            {
                return this.mTotaleDaPagareVB;
            }
            set
            {
                if ((this.mTotaleDaPagareVB != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleDaPagareVB");
                    this.mTotaleDaPagareVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleDaPagareVB");
                }
            }
        }
        
        /// <summary>
        /// Exact decimal comparison means 120.00 replacing 120 raises nothing and the old scale is
        /// kept, which can matter for code that formats the stored value.
        /// </summary>
        [DataMember(Name = "TO24")]
        [ColumnAttribute(Name = "TotDocumento")]
        public decimal TotaleDocumento
        {
            get
            {
                return this.mTotaleDocumento;
            }
            set
            {
                if ((this.mTotaleDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumento");
                    this.mTotaleDocumento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }
        
        [DataMember(Name = "TO25")]
        [ColumnAttribute(Name = "TotDocumentoVB")]
        public decimal TotaleDocumentoVB
        {
            get
            {
                return this.mTotaleDocumentoVB;
            }
            set
            {
                if ((this.mTotaleDocumentoVB != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                    this.mTotaleDocumentoVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                }
            }
        }
        
        /// <summary>
        /// Mapped to TotImponibile. No check ties it to the non-taxable total or the tax total.
        /// </summary>
        [DataMember(Name = "TO26")]
        [ColumnAttribute(Name = "TotImponibile")]
        public decimal TotaleImponibile
        {
            get
            {
                return this.mTotaleImponibile;
            }
            set
            {
                if ((this.mTotaleImponibile != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleImponibile");
                    this.mTotaleImponibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleImponibile");
                }
            }
        }
        
        [DataMember(Name = "TO27")]
        [ColumnAttribute(Name = "TotImponibileVB")]
        public decimal TotaleImponibileVB
        {
            get
            {
                return this.mTotaleImponibileVB;
            }
            set
            {
                if ((this.mTotaleImponibileVB != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleImponibileVB");
                    this.mTotaleImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleImponibileVB");
                }
            }
        }
        
        /// <summary>
        /// The column is the abbreviated TotNonImp, while the property is spelled out; keep the
        /// attribute string when renaming.
        /// </summary>
        [DataMember(Name = "TO28")]
        [ColumnAttribute(Name = "TotNonImp")]
        public decimal TotaleNonImponibile
        {
            get
            {
                return this.mTotaleNonImponibile;
            }
            set
            {
                if ((this.mTotaleNonImponibile != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleNonImponibile");
                    this.mTotaleNonImponibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleNonImponibile");
                }
            }
        }
        
        [DataMember(Name = "TO29")]
        [ColumnAttribute(Name = "TotNonImpVB")]
        public decimal TotaleNonImponibileVB
        {
            get
            {
                return this.mTotaleNonImponibileVB;
            }
            set
            {
                if ((this.mTotaleNonImponibileVB != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleNonImponibileVB");
                    this.mTotaleNonImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleNonImponibileVB");
                }
            }
        }
        
        /// <summary>
        /// Stored as assigned; the sign is not checked, so a negative value is accepted like any
        /// other decimal.
        /// </summary>
        [DataMember(Name = "TO30")]
        [ColumnAttribute(Name = "TotImposta")]
        public decimal TotaleImposta
        {
            get
            {
                return this.mTotaleImposta;
            }
            set
            {
                if ((this.mTotaleImposta != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleImposta");
                    this.mTotaleImposta = value;
                    this.RaiseNotifyPropertyChanged("TotaleImposta");
                }
            }
        }
        
        [DataMember(Name = "TO31")]
        [ColumnAttribute(Name = "TotImpostaVB")]
        public decimal TotaleImpostaVB
        {
            get
            {
                return this.mTotaleImpostaVB;
            }
            set
            {
                if ((this.mTotaleImpostaVB != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleImpostaVB");
                    this.mTotaleImpostaVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleImpostaVB");
                }
            }
        }
        
        /// <summary>
        /// Holds an id mapped to IdBancaDitta. An id of 0 is accepted like any other int.
        /// </summary>
        [DataMember(Name = "TO32")]
        [ColumnAttribute(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get
            {
                return this.mBancaDitta;
            }
            set
            {
                if ((this.mBancaDitta != value))
                {
                    this.RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;
                    this.RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }
        
        /// <summary>
        /// The property name differs from its column, IdBanca. It is independent of BancaDitta, and
        /// either may be 0 while the other is set.
        /// </summary>
        [DataMember(Name = "TO33")]
        [ColumnAttribute(Name = "IdBanca")]
        public int BancaCliFor
        {
            get
            {
                return this.mBancaCliFor;
            }
            set
            {
                if ((this.mBancaCliFor != value))
                {
                    this.RaiseNotifyPropertyChanging("BancaCliFor");
                    this.mBancaCliFor = value;
                    this.RaiseNotifyPropertyChanged("BancaCliFor");
                }
            }
        }
        
        /// <summary>
        /// Maps to column DataEvasione despite the property name. Queries and reports written
        /// against the column must use that name.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO34")]
        [ColumnAttribute(Name = "DataEvasione")]
        public System.DateTime DataPresConsConfermata
        {
            get
            {
                return this.mDataPresConsConfermata;
            }
            set
            {
                if ((this.mDataPresConsConfermata != value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsConfermata");
                    this.mDataPresConsConfermata = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsConfermata");
                }
            }
        }
        
        /// <summary>
        /// Maps to DataEvasioneRichiesta. It is not compared with the confirmed date, so the
        /// requested date may fall before or after it.
        /// </summary>
        [NoTemplateAttribute()]
        [DataMember(Name = "TO35")]
        [ColumnAttribute(Name = "DataEvasioneRichiesta")]
        public System.DateTime DataPresConsRichiesta
        {
            get
            {
                return this.mDataPresConsRichiesta;
            }
            set
            {
                if ((this.mDataPresConsRichiesta != value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsRichiesta");
                    this.mDataPresConsRichiesta = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsRichiesta");
                }
            }
        }

        /// <summary>
        /// Protected, yet serialized, because data-contract serialization honors DataMember on
        /// non-public members. As an auto-property, it raises no change notification.
        /// </summary>
        [DataMember(Name = "TO137")]
        protected TipoRegistro TipoRegistroIva { get; set; }

        #region Proprietà Opzioni Documento 
        #region Generali

        /// <summary>
        /// Abstract read-only flags: each concrete document type must supply them. With no setters,
        /// callers cannot switch them per instance through these properties.
        /// </summary>
        public abstract bool GeneraPrimaNota { get; }
        public abstract bool GeneraScadenze { get; }
        public abstract bool GeneraIntrastat { get; }
        public abstract bool GeneraFiscalitaAgevolata { get; }

        #endregion

        #endregion
    }
}
