/*
 * Carries one line of a customer return as a selectable row. It holds the article, units, several
 * quantities, unit value and cost, discounts and causal codes, plus header data repeated on every
 * row (packages, carrier, which follow-up documents to generate). It also holds values taken from
 * the original document, lot, serial, variant and location settings, and a link to another
 * document. Every stored property is a DataMember with a Column mapping and a setter that ignores
 * an equal value and otherwise notifies before and after storing. One computed property combines
 * three flags and is neither serialized nor mapped. No member calculates anything from the
 * quantities, discounts or conversion factor; they are only held.
 */
using Pellarex.EstroAF;

using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized. The private fields travel
    /// through their properties, and GestitoDettagliOrUbicazioni stays out of the contract.
    /// </summary>
    [DataContractAttribute]
    public class RigaSelezioneResiSlave : AbstractTempTableItem
    {
        #region Campi privati

        /// <summary>
        /// Fields start at type defaults until assigned: 0 for ids and quantities, null for codes
        /// and descriptions, false for flags and the value-0 member of each enum. A newly created
        /// row therefore carries no quantities and no generation choices.
        /// </summary>
        private int mIdDocReso;
        private int mIdRiga;
        private int mNrRiga;
        private TipoRigaDocumento mTipoRiga;
        private string mCodArt;
        private string mDescrizione;
        private string mCodCausaleRitiro;
        private string mCodUnMis;
        private string mCodUnMisBase;
        /// <summary>
        /// Backs QtaReso, which maps to the column named QtaDaRitirare rather than one matching the
        /// property, while its notifications still use the name QtaReso.
        /// </summary>
        private decimal mQtaReso;
        /// <summary>
        /// Qta, QtaReso, QtaDaRispedire and QtaNC are four independent fields. Setting one never
        /// adjusts another, so any split of the returned quantity between them has to be kept by
        /// the code that fills the row.
        /// </summary>
        private decimal mQta;
        private decimal mQtaDaRispedire;
        private decimal mQtaNC;
        private string mCodCausale;
        private Segno mFlagQtaDisponibile;
        private bool mMovDaDepADep;
        private decimal mValoreUnitario;
        private decimal mCostoUnitario;

        /// <summary>
        /// The four percentage discounts, the value discount and mPercScontoCoda are held
        /// separately. None of them is applied or combined in this class, so the order in which
        /// they cascade is not fixed here.
        /// </summary>
        private decimal mPercSconto1;
        private decimal mPercSconto2;
        private decimal mPercSconto3;
        private decimal mPercSconto4;
        private decimal mScontoAValore;

        // ----- Campi aggiunti -----//

        // Dati di testa di ritiro
        private int mNrColli;
        /// <summary>
        /// Header-level pickup data, together with mNrColli, is stored per row. Each instance has
        /// its own copy, so changing the carrier on one row leaves every other row untouched.
        /// </summary>
        private int mIdVettore;
        /// <summary>
        /// The generation flags are independent booleans. Nothing here ties GeneraNCProvvisoria to
        /// GeneraNC, so a row can hold GeneraNCProvvisoria true while GeneraNC is false.
        /// </summary>
        private bool mGeneraDDTRicevutoCliente;
        private bool mGeneraOrdineSostituzione;
        private bool mGeneraNC;
        private bool mGeneraNCProvvisoria;
        // per la gestione del DOC ORIGINALE
        private decimal mFattoreConversione;
        /// <summary>
        /// Until assigned, mFattoreConversione is 0, not 1. This flag only records whether the
        /// factor may vary and never changes the factor itself.
        /// </summary>
        private bool mFattoreConversioneVariabile;
        private decimal mPercScontoCoda;
        // GESTIONE LOTTI
        private bool mGestitoLotti;
        private bool mGestitoMatricole;
        private bool mGestitoVarianti;
        /// <summary>
        /// Stored as short, so it spans -32768 to 32767 and an int source needs an explicit cast
        /// before assignment.
        /// </summary>
        private short mNumeroVarianti;
        private bool mLottiAutomatici;
        private bool mGeneraCodiceLottoPreSalvataggio;
        /// <summary>
        /// The numbering-class codes for lots and serials are plain strings, null until set. They
        /// are stored independently of the LottiAutomatici and MatricoleAutomatiche flags.
        /// </summary>
        private string mClasseNumerazioneLotti;
        private bool mMatricoleAutomatiche;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mClasseNumerazioneMatricole;

        // dati del doc a cui è collegata la riga
        private TipologiaDocumento mTipoLinkDoc;
        /// <summary>
        /// With mTipoLinkDoc, these identify the linked document and its row. Both are 0 until set,
        /// and nothing here checks them against the type.
        /// </summary>
        private int mTestaLinkDoc;
        private int mRigaLinkDoc;

        // per le ubicazioni
        private string mCodDep;
        /// <summary>
        /// Among the location settings, only mGestisceUbicazioni feeds GestitoDettagliOrUbicazioni;
        /// mNumeroCoordinate and mUbicazioniFacoltative are just stored.
        /// </summary>
        private bool mGestisceUbicazioni;
        private short mNumeroCoordinate;
        private bool mUbicazioniFacoltative;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        /// Identificativo del documento reso a cui appartiene questa riga.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdDocReso")]
        public int IdDocReso
        {
            get => mIdDocReso;
            set
            {
                // This is the pattern every setter below follows. An equal value returns with no
                // side effect. A different one calls RaiseNotifyPropertyChanging while the old
                // value is still in place, assigns the value, then calls
                // RaiseNotifyPropertyChanged, so listeners observe the old state before the new
                // one.
                if (mIdDocReso != value)
                {
                    RaiseNotifyPropertyChanging("IdDocReso");
                    mIdDocReso = value;
                    RaiseNotifyPropertyChanged("IdDocReso");
                }
            }
        }

        /// <summary>
        /// Identificativo della riga.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get => mIdRiga;
            set
            {
                // Integer comparison against the default: assigning 0 to a fresh row matches the
                // stored 0 and raises nothing, and the same holds for every integer id in this
                // class.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Numero di riga del documento di reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get => mNrRiga;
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

        /// <summary>
        /// Tipo della riga documento.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get => mTipoRiga;
            set
            {
                // Enum values compare by their underlying number, so assigning a cast integer
                // equal to the stored member counts as no change.
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Codice dell'articolo reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodArt")]
        public string CodArt
        {
            get => mCodArt;
            set
            {
                // String inequality is ordinal and case-sensitive. "ABC" over "ABC" raises
                // nothing, but "abc" over "ABC", or "" over null, raises both notifications.
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        /// <summary>
        /// Descrizione dell'articolo reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get => mDescrizione;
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
        /// Codice della causale di ritiro del reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodCausaleRitiro")]
        public string CodCausaleRitiro
        {
            get => mCodCausaleRitiro;
            set
            {
                if (mCodCausaleRitiro != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleRitiro");
                    mCodCausaleRitiro = value;
                    RaiseNotifyPropertyChanged("CodCausaleRitiro");
                }
            }
        }

        /// <summary>
        /// Codice dell'unità di misura utilizzata per il reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get => mCodUnMis;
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

        /// <summary>
        /// Codice dell'unità di misura di base utilizzata per il reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodUnMisBase")]
        public string CodUnMisBase
        {
            get => mCodUnMisBase;
            set
            {
                // Stored independently of CodUnMis; this class derives neither unit code from the
                // other or from FattoreConversione.
                if (mCodUnMisBase != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMisBase");
                    mCodUnMisBase = value;
                    RaiseNotifyPropertyChanged("CodUnMisBase");
                }
            }
        }
        /// <summary>
        /// Quantità reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "QtaDaRitirare")]
        public decimal QtaReso
        {
            get => mQtaReso;
            set
            {
                // The Column above targets QtaDaRitirare while the notification name stays
                // QtaReso, so anything keyed on the column name will not match these
                // notifications.
                if (mQtaReso != value)
                {
                    RaiseNotifyPropertyChanging("QtaReso");
                    mQtaReso = value;
                    RaiseNotifyPropertyChanged("QtaReso");
                }
            }
        }

        /// <summary>
        /// Quantità reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get => mQta;
            set
            {
                // Decimal equality ignores scale. With 2.5 stored, assigning 2.50 compares equal,
                // raises nothing and keeps 2.5 with its single decimal place. Assigning 2.51
                // raises both notifications.
                if (mQta != value)
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        /// <summary>
        /// Quantità da rispedire.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "QtaDaRispedire")]
        public decimal QtaDaRispedire
        {
            get => mQtaDaRispedire;
            set
            {
                // No range is enforced: a negative value, 0 or an amount above QtaReso is stored
                // exactly as given.
                if (mQtaDaRispedire != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaRispedire");
                    mQtaDaRispedire = value;
                    RaiseNotifyPropertyChanged("QtaDaRispedire");
                }
            }
        }

        /// <summary>
        /// Quantità da inserire in nota di credito.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "QtaNC")]
        public decimal QtaNC
        {
            get => mQtaNC;
            set
            {
                // Changing this quantity does not touch GeneraNC. A nonzero QtaNC and a false
                // GeneraNC can coexist on the same row.
                if (mQtaNC != value)
                {
                    RaiseNotifyPropertyChanging("QtaNC");
                    mQtaNC = value;
                    RaiseNotifyPropertyChanged("QtaNC");
                }
            }
        }

        /// <summary>
        /// Codice causale del documento.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get => mCodCausale;
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        /// <summary>
        /// Modalità di scarico dell'articolo.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "FlagQtaDisponibile")]
        public Segno FlagQtaDisponibile
        {
            get => mFlagQtaDisponibile;
            set
            {
                if (mFlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("FlagQtaDisponibile");
                    mFlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// Identifica se la merce è stata ritirata da deposito a deposito.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "MovDaDepADep")]
        public bool MovDaDepADep
        {
            get => mMovDaDepADep;
            set
            {
                // For booleans the guard means assigning true twice raises notifications only the
                // first time.
                if (mMovDaDepADep != value)
                {
                    RaiseNotifyPropertyChanging("MovDaDepADep");
                    mMovDaDepADep = value;
                    RaiseNotifyPropertyChanged("MovDaDepADep");
                }
            }
        }

        /// <summary>
        /// Valore unitario reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get => mValoreUnitario;
            set
            {
                // Independent of CostoUnitario: storing 10 here leaves the cost at whatever it
                // held, which is 0 on a fresh row.
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Costo dell'articolo.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CostoUnitario")]
        public decimal CostoUnitario
        {
            get => mCostoUnitario;
            set
            {
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitario");
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }

        /// <summary>
        /// Prima percentuale di sconto.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "PercSconto1")]
        public decimal PercSconto1
        {
            get => mPercSconto1;
            set
            {
                // Percentages are stored as given, so the setter accepts 10 and 0.10 alike. The
                // scale convention is set by whoever fills the row.
                if (mPercSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("PercSconto1");
                    mPercSconto1 = value;
                    RaiseNotifyPropertyChanged("PercSconto1");
                }
            }
        }

        /// <summary>
        /// Seconda percentuale di sconto.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "PercSconto2")]
        public decimal PercSconto2
        {
            get => mPercSconto2;
            set
            {
                if (mPercSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("PercSconto2");
                    mPercSconto2 = value;
                    RaiseNotifyPropertyChanged("PercSconto2");
                }
            }
        }

        /// <summary>
        /// Terza percentuale di sconto.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "PercSconto3")]
        public decimal PercSconto3
        {
            get => mPercSconto3;
            set
            {
                if (mPercSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("PercSconto3");
                    mPercSconto3 = value;
                    RaiseNotifyPropertyChanged("PercSconto3");
                }
            }
        }

        /// <summary>
        /// Quarta percentuale di sconto.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "PercSconto4")]
        public decimal PercSconto4
        {
            get => mPercSconto4;
            set
            {
                if (mPercSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("PercSconto4");
                    mPercSconto4 = value;
                    RaiseNotifyPropertyChanged("PercSconto4");
                }
            }
        }

        /// <summary>
        /// Sconto riga a valore, in valuta di riga.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get => mScontoAValore;
            set
            {
                // A separate amount: setting it does not reset or reduce any of the four
                // percentage discounts.
                if (mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }



        // ----- Campi aggiunti -----//

        // Dati di testa di ritiro
        /// <summary>
        /// Numero di colli.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "NrColli")]
        public int NrColli
        {
            get => mNrColli;
            set
            {
                // An int with no range check, so a negative count is stored as given.
                if (mNrColli != value)
                {
                    RaiseNotifyPropertyChanging("NrColli");
                    mNrColli = value;
                    RaiseNotifyPropertyChanged("NrColli");
                }
            }
        }
        /// <summary>
        /// Vettore.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdVettore")]
        public int IdVettore
        {
            get => mIdVettore;
            set
            {
                // 0 is both the default and an assignable value, so the setter cannot tell an
                // unset carrier from one set to 0.
                if (mIdVettore != value)
                {
                    RaiseNotifyPropertyChanging("IdVettore");
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged("IdVettore");
                }
            }
        }
        /// <summary>
        /// Se è true allora viene generato un DDT sostituzione.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "GeneraDDTRicevutoCliente")]
        public bool GeneraDDTRicevutoCliente
        {
            get => mGeneraDDTRicevutoCliente;
            set
            {
                if (mGeneraDDTRicevutoCliente != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDDTRicevutoCliente");
                    mGeneraDDTRicevutoCliente = value;
                    RaiseNotifyPropertyChanged("GeneraDDTRicevutoCliente");
                }
            }
        }
        /// <summary>
        /// Se è true allora viene generato ordine di sostituzione.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "GeneraOrdineSostituzione")]
        public bool GeneraOrdineSostituzione
        {
            get => mGeneraOrdineSostituzione;
            set
            {
                if (mGeneraOrdineSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("GeneraOrdineSostituzione");
                    mGeneraOrdineSostituzione = value;
                    RaiseNotifyPropertyChanged("GeneraOrdineSostituzione");
                }
            }
        }
        /// <summary>
        /// se true viene generata una nota di credito per il reso. Gestito sulla testa di documento originale.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "GeneraNC")]
        public bool GeneraNC
        {
            get => mGeneraNC;
            set
            {
                // Independent of GeneraNCProvvisoria: switching this off leaves that flag at its
                // current value.
                if (mGeneraNC != value)
                {
                    RaiseNotifyPropertyChanging("GeneraNC");
                    mGeneraNC = value;
                    RaiseNotifyPropertyChanged("GeneraNC");
                }
            }
        }
        /// <summary>
        /// Se è true viene generata una nota di credito provvisoria, altrimenti viene generata una nota di credito reale. Gestito sulla testa di documento originale.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "GeneraNCProvvisoria")]
        public bool GeneraNCProvvisoria
        {
            get => mGeneraNCProvvisoria;
            set
            {
                if (mGeneraNCProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging("GeneraNCProvvisoria");
                    mGeneraNCProvvisoria = value;
                    RaiseNotifyPropertyChanged("GeneraNCProvvisoria");
                }
            }
        }

        // per la gestione del DOC ORIGINALE
        /// <summary>
        /// Viene calcolato fra le UM di riga ordine cliente e quella di magazzino.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get => mFattoreConversione;
            set
            {
                // Scale is ignored here as well. Assigning 1.000 over a stored 1 raises nothing,
                // while replacing the default 0 with 1 raises both notifications.
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }
        /// <summary>
        /// Se true allora può cambiare il fattore di conversione.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get => mFattoreConversioneVariabile;
            set
            {
                // Toggling this flag leaves FattoreConversione unchanged and raises notifications
                // only for this property.
                if (mFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    mFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }
        /// <summary>
        ///  sconto in coda da testa di documento originale da applicare alla riga.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "PercScontoCoda")]
        public decimal PercScontoCoda
        {
            get => mPercScontoCoda;
            set
            {
                // Each row holds its own copy of this header-level discount, so a change has to be
                // applied to every row of the return to stay uniform.
                if (mPercScontoCoda != value)
                {
                    RaiseNotifyPropertyChanging("PercScontoCoda");
                    mPercScontoCoda = value;
                    RaiseNotifyPropertyChanged("PercScontoCoda");
                }
            }
        }

        // GESTIONE LOTTI E MATRICOLE
        [DataMemberAttribute]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get => mGestitoLotti;
            set
            {
                if (mGestitoLotti != value)
                {
                    // GestitoLotti feeds GestitoDettagliOrUbicazioni, but only the name
                    // GestitoLotti is announced here. The computed property gets no notification
                    // of its own when this changes.
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get => mGestitoMatricole;
            set
            {
                if (mGestitoMatricole != value)
                {
                    // As with GestitoLotti, a change here alters GestitoDettagliOrUbicazioni
                    // without any notification naming that property.
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }
        /// <summary>
        /// Identifica se articolo reso è gestito a varianti.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            // Written with a block body and this. qualifiers, which behaves the same as the
            // expression-bodied accessors elsewhere in the class.
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    this.RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }
        /// <summary>
        /// Numero di varianti che governano lo svolgimento.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "NumeroVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                // A short compared by value; an int source must be cast before assignment, and the
                // cast wraps values outside the short range unless it runs in a checked context.
                if (mNumeroVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    this.RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }
        /// <summary>
        /// Se true allora il codice lotto è numerato.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get => mLottiAutomatici;
            set
            {
                // Independent of GeneraCodiceLottoPreSalvataggio and ClasseNumerazioneLotti;
                // setting this flag adjusts neither.
                if (mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }
        /// <summary>
        /// Da dati estratti per la gestione dei codici sul magazzino, se true allora alla conferma della riga viene assegnato il codice lotto.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get => mGeneraCodiceLottoPreSalvataggio;
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }
            [DataMemberAttribute]
        [Column(Name = "ClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get => mClasseNumerazioneLotti;
            set
            {
                // Null and "" count as different values, so replacing one with the other raises
                // both notifications.
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get => mMatricoleAutomatiche;
            set
            {
                // Stored independently of GeneraCodiceMatricolaPreSalvataggio and
                // ClasseNumerazioneMatricole, mirroring the lot flags.
                if (mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }
            [DataMemberAttribute]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get => mGeneraCodiceMatricolaPreSalvataggio;
            set
            {
                // Same guard as the lot counterpart: re-assigning the current value raises
                // nothing.
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "ClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get => mClasseNumerazioneMatricole;
            set
            {
                // Ordinal comparison, so a code differing only in letter case counts as a change.
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }        
        /// <summary>
        /// Dati del doc a cui è collegata la riga.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "TipoLinkDoc")]
        public TipologiaDocumento TipoLinkDoc
        {
            get => mTipoLinkDoc;
            set
            {
                // TipoLinkDoc, TestaLinkDoc and RigaLinkDoc are set one at a time, each with its
                // own notifications. Moving the link takes three assignments, and between them
                // listeners can see a mix of old and new parts.
                if (mTipoLinkDoc != value)
                {
                    RaiseNotifyPropertyChanging("TipoLinkDoc");
                    mTipoLinkDoc = value;
                    RaiseNotifyPropertyChanged("TipoLinkDoc");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "TestaLinkDoc")]
        public int TestaLinkDoc
        {
            get => mTestaLinkDoc;
            set
            {
                if (mTestaLinkDoc != value)
                {
                    RaiseNotifyPropertyChanging("TestaLinkDoc");
                    mTestaLinkDoc = value;
                    RaiseNotifyPropertyChanged("TestaLinkDoc");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "RigaLinkDoc")]
        public int RigaLinkDoc
        {
            get => mRigaLinkDoc;
            set
            {
                // Part of the link triple. Like TestaLinkDoc it defaults to 0, and 0 is also what
                // it reports when no link was set.
                if (mRigaLinkDoc != value)
                {
                    RaiseNotifyPropertyChanging("RigaLinkDoc");
                    mRigaLinkDoc = value;
                    RaiseNotifyPropertyChanged("RigaLinkDoc");
                }
            }
        }
        /// <summary>
        /// per le ubicazioni
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodDep")]
        public string CodDep
        {
            get => mCodDep;
            set
            {
                // Ordinal, case-sensitive comparison; null and "" are distinct, so clearing a code
                // to "" still raises notifications.
                if (mCodDep != value)
                {
                    RaiseNotifyPropertyChanging("CodDep");
                    mCodDep = value;
                    RaiseNotifyPropertyChanged("CodDep");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "GestisceUbicazioni")]
        public bool GestisceUbicazioni
        {
            get => mGestisceUbicazioni;
            set
            {
                if (mGestisceUbicazioni != value)
                {
                    // Example for the computed property: with GestitoLotti false and
                    // GestitoMatricole false, setting this to true turns
                    // GestitoDettagliOrUbicazioni true, and setting it back to false makes it
                    // false again. Only GestisceUbicazioni is announced in either case.
                    RaiseNotifyPropertyChanging("GestisceUbicazioni");
                    mGestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("GestisceUbicazioni");
                }
            }
        }
        //CALCOLATO
        public bool GestitoDettagliOrUbicazioni { get { return GestitoLotti || GestitoMatricole || GestisceUbicazioni; } }
            /// <summary>
            /// A short like NumeroVarianti, with the same range and cast rule. It is stored without
            /// any check against GestisceUbicazioni.
            /// </summary>
            [DataMemberAttribute]
        [Column(Name = "NumeroCoordinate")]
        public short NumeroCoordinate
        {
            get => mNumeroCoordinate;
            set
            {
                if (mNumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("NumeroCoordinate");
                    mNumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("NumeroCoordinate");
                }
            }
        }
        [DataMemberAttribute]
        [Column(Name = "UbicazioniFacoltative")]
        public bool UbicazioniFacoltative
        {
            get => mUbicazioniFacoltative;
            set
            {
                // Stored independently of GestisceUbicazioni, so the row can hold true here while
                // locations are not managed.
                if (mUbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("UbicazioniFacoltative");
                    mUbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("UbicazioniFacoltative");
                }
            }
        }
        #endregion
    }
}
