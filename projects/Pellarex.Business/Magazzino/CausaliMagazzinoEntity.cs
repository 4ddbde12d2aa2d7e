/*
 * Defines a serializable entity that describes one warehouse causal (causale di magazzino): its
 * depots, its counterpart and bollettario settings, twelve Segno flags, a set of booleans, and a
 * list of index entries whose action codes say whether each Qta/Val bucket is loaded, unloaded or
 * left alone. Each notifying property follows one setter pattern: it raises a changing
 * notification, stores the value and raises a changed notification, and does nothing when the new
 * value equals the old. The index entries are held twice. IndiciCausali is the observable list,
 * and RiempiListaIndici copies it into the plain Indici list, which OnIsValid mostly reads and
 * CopyFromTemplate carries over. OnIsValid collects error messages instead of throwing, and it
 * reads action codes through ConvertiAzioneReverse, which turns the stored codes 0/1/2 into
 * -1/0/+1 so that signs can be summed and compared.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Contabilita;
using Pellarex.DistintaBase;
using Pellarex.Enum;


namespace Pellarex.Magazzino
{
    /// <summary>
    /// Serialized under DataContract rules, so only members that carry DataMemberAttribute are
    /// transferred. Every property below carries it, while the private backing fields do not.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliMagazzinoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing field for CodaParametriEsplosioneDB. The constructor fills it with a fresh
        /// instance, so it is non-null on a newly built entity until someone assigns null.
        /// </summary>
        private Pellarex.Magazzino.ParametriEsplosioneDistintaBaseCausaliMagazzinoEntity mCodaParametriEsplosioneDB;
        private string mCausale;
        private string mDescrizione;
        private string mDeposito1;
        private bool mMostraCausale;
        private bool mMovimentoDaDepositoADeposito;
        private string mCausale2;
        private string mDeposito2;
        /// <summary>
        /// Uses the same TipoControparte enum as mTipoControparte. OnIsValid requires the two to be
        /// either both Nessuno or both set, and rejects Cliente here when
        /// AggiornaUltimoCostoArticolo is on.
        /// </summary>
        private Pellarex.Enum.TipoControparte mIncrementaBollettario;
        private string mBollettario;
        private string mTrasporto;
        private bool mSegueFattura;
        private Pellarex.Enum.TipoControparte mTipoControparte;
        private Pellarex.Enum.TipoPrezzoProdotto mTipoValMovimento;
        private string mCausaleIntrastat;
        private string mCausaleAnaliticaCommessa;
        /// <summary>
        /// First of twelve Segno flags, running through mFlagValVenduta. Each has its own notifying
        /// property and column.
        /// </summary>
        private Pellarex.Enum.Segno mFlagQtaAcquistata;
        private Pellarex.Enum.Segno mFlagQtaDisponibile;
        private Pellarex.Enum.Segno mFlagQtaGiacenza;
        private Pellarex.Enum.Segno mFlagQtaLavorazione;
        private Pellarex.Enum.Segno mFlagQtaMatricole;
        private Pellarex.Enum.Segno mFlagQtaProduzione;
        private Pellarex.Enum.Segno mFlagQtaResaCliente;
        private Pellarex.Enum.Segno mFlagQtaResaFornitore;
        private Pellarex.Enum.Segno mFlagQtaVenduta;
        private Pellarex.Enum.Segno mFlagQtaVisione;
        private Pellarex.Enum.Segno mFlagValAcquistata;
        private Pellarex.Enum.Segno mFlagValVenduta;
        private bool mAggiornaDatiClinteFornitore;
        private bool mAggiornaUltimoCostoArticolo;
        private bool mNoCanc;
        private bool mPredefinito;
        private bool mNoGiornaleMag;
        /// <summary>
        /// Observable list behind IndiciCausali. The constructor does not create it, so it stays
        /// null until it is assigned. RiempiListaIndici copies its items into mIndici.
        /// </summary>
        private Pellarex.EstroAF.ObservableList<Pellarex.Magazzino.IndiciCausaleMagazzino> mIndiciCausali;
        /// <summary>
        /// Plain list behind Indici, created empty by the constructor. OnIsValid looks up the
        /// QtaDisponibile, QtaGiacenza and QtaEntrata entries here, so edits made to IndiciCausali
        /// reach those checks only after RiempiListaIndici runs.
        /// </summary>
        private System.Collections.Generic.List<Pellarex.Magazzino.IndiciCausaleMagazzino> mIndici;
        private string mSchemaImportazioneFile;
        private string mSchemaImportazioneFileXls;
        private Pellarex.Enum.TipoFornitoreAcquisto mTipoFornitoreAcquisto;
        private bool mConsideraPromozioni;
        private bool mScontoZeroSignificativo;
        /// <summary>
        /// When true and MovimentoDaDepositoADeposito is false, OnIsValid skips the load/unload
        /// concordance checks. In either case it applies rules that forbid quantity actions, a
        /// bollettario and a counterpart.
        /// </summary>
        private bool mMovimentoAValore;
        private Pellarex.Enum.TipoRipartoCdcCom mTipoRipartizioneAnalitica;
        /// <summary>
        /// When true, OnIsValid requires the QtaDisponibile action to convert to +1, that is, a
        /// stored code of 2.
        /// </summary>
        private bool mResoCliente;
        private bool mIgnoraQualita;

        /// <summary>
        /// Auto-property with no change notification and no column attribute, so it is carried only
        /// by serialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.EstroAF.ResultEntity IndiciMagazzino { get; set; }

        /// <summary>
        /// Copies the index list when this entity is built from a template. The source must be a
        /// CausaliMagazzinoEntity: the as-cast yields null for any other type, and reading Indici
        /// from null then throws.
        /// </summary>
        protected override void CopyFromTemplate(AbstractBindableEntity source)
        {
            // The base copy runs first, so the Indici assignment below overrides whatever the base
            // class may have set.
            base.CopyFromTemplate(source);
            CausaliMagazzinoEntity causaleTemp = source as CausaliMagazzinoEntity;
            // Assigns the same List instance, not a copy, so the template and this entity share
            // one list until either is replaced. A later RiempiListaIndici call on either one
            // clears and refills that shared list for both.
            Indici = causaleTemp.Indici;
        }

        /// <summary>
        /// Creates Indici and CodaParametriEsplosioneDB but leaves IndiciCausali null.
        /// IndiciCausali must be assigned before RiempiListaIndici runs or before a
        /// MovimentoAValore causal is validated, because both enumerate it.
        /// </summary>
        public CausaliMagazzinoEntity()
        {
            // Goes through the setter, so change notifications fire even during construction: the
            // field starts null and the new list differs from it.
            Indici = new System.Collections.Generic.List<Pellarex.Magazzino.IndiciCausaleMagazzino>();
            // Each new entity gets its own CodaParametriEsplosioneDB instance rather than sharing
            // one.
            CodaParametriEsplosioneDB = new ParametriEsplosioneDistintaBaseCausaliMagazzinoEntity();
        }

        /// <summary>
        /// Appends one MessageItem per broken rule and never returns early, so a single call can
        /// report several errors. Action codes are compared after ConvertiAzioneReverse, where 0
        /// means neither load nor unload.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // An exclusive-or on the Nessuno state. Nessuno/Nessuno passes, and two set values
            // pass even if they differ from each other. Nessuno on one side with any other value
            // on the other side fails.
            if ((this.IncrementaBollettario == TipoControparte.Nessuno && this.TipoControparte != TipoControparte.Nessuno) ||
              (this.IncrementaBollettario != TipoControparte.Nessuno && this.TipoControparte == TipoControparte.Nessuno))
            {
                messageList.Add(new MessageItem("Il Tipo di Bollettario non è congruente con il Tipo di Controparte"
                                                , -1, nameof(TipoControparte), MessageType.Error));
            }

            // Rejects a Cliente bollettario combined with updating the article's last cost. Any
            // other IncrementaBollettario value allows that option.
            if (this.IncrementaBollettario == TipoControparte.Cliente && this.AggiornaUltimoCostoArticolo)
            {
                messageList.Add(new MessageItem("L'opzione Aggiorna Ultimo Costo Articolo non è congruente con il Tipo di Bollettario "
                                                , -1, nameof(this.AggiornaUltimoCostoArticolo), MessageType.Error));
            }

            // Chooses one of three paths. A depot-to-depot causal checks only the QtaDisponibile
            // action. Otherwise a value movement skips this block, and every other causal runs the
            // load/unload checks below.
            if (this.MovimentoDaDepositoADeposito)
            {
                // Precondition: Indici holds an entry whose QtaValDeposito is QtaDisponibile. A
                // stored code of 1 converts to 0 and is rejected, while 0 or 2 pass.
                if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaDisponibile").TipoAzione) == 0)
                {
                    // Added without a property name, unlike the bollettario and counterpart
                    // messages.
                    messageList.Add(new MessageItem("L'azione sul disponibile della Prima Causale di Magazzino deve Caricare o Scaricare."
                                                , -1, MessageType.Error));
                }
            }
            else if (!this.MovimentoAValore)
            {
                // Counts how many of the three actions are non-zero, for the concordance test
                // below.
                Int32 SommaAzioni = 0;

                // The nested ifs raise the message only when QtaDisponibile, QtaGiacenza and
                // QtaEntrata all convert to 0. A single non-zero action among the three is enough
                // to pass.
                if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaDisponibile").TipoAzione) == 0)
                {
                    if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaGiacenza").TipoAzione) == 0)
                    {
                        if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaEntrata").TipoAzione) == 0)
                        {
                            messageList.Add(new MessageItem("Almeno un'azione su disponibile/giacenza/entrata della Causale di Magazzino deve Caricare o Scaricare."
                                                          , -1, MessageType.Error));
                        }
                    }
                }
                // Each of these three statements adds one for a non-zero action, so SommaAzioni
                // ends between 0 and 3.
                if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaDisponibile").TipoAzione) != 0) SommaAzioni++;
                if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaGiacenza").TipoAzione) != 0) SommaAzioni++;
                if (this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaEntrata").TipoAzione) != 0) SommaAzioni++;

                // The absolute value of the signed sum equals the non-zero count only when every
                // non-zero action has the same sign. Example: +1, +1, 0 gives |2| = 2, accepted;
                // +1, -1, 0 gives |0| ≠ 2, rejected; -1, -1, -1 gives 3 = 3, accepted. When all
                // three are 0, both sides are 0, so only the earlier message appears.
                if (Math.Abs(this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaDisponibile").TipoAzione) +
                             this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaGiacenza").TipoAzione) +
                             this.ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaEntrata").TipoAzione)) != SommaAzioni)
                {
                    messageList.Add(new MessageItem("Le azioni su disponibile/giacenza/entrata della Causale di Magazzino devono essere concordi."
                                , -1, MessageType.Error));
                }                
            }

            // TipoValMovimento Valore is rejected while TipoControparte is Nessuno, whatever the
            // movement type.
            if (this.TipoControparte == TipoControparte.Nessuno && this.TipoValMovimento == TipoPrezzoProdotto.Valore)
            {
                messageList.Add(new MessageItem("L’impostazione della Controparte e del Valore Proposto nel Movimento sono incongruenti."
                                                , -1, nameof(TipoValMovimento), MessageType.Error));
            }

            // Runs independently of the branch above. A causal flagged both
            // MovimentoDaDepositoADeposito and MovimentoAValore therefore gets the depot check and
            // these checks too.
            if (MovimentoAValore) {
                // Enumerates IndiciCausali, not Indici, so it sees current edits without
                // RiempiListaIndici, but it throws if IndiciCausali is still null.
                foreach (Pellarex.Magazzino.IndiciCausaleMagazzino indice in IndiciCausali)
                {
                    // Only entries whose QtaValDeposito begins with Qta are checked here, so Val
                    // entries may carry any action.
                    if (indice.QtaValDeposito.StartsWith("Qta"))
                    {
                        // Compares the raw stored code, not the converted sign. Stored 1 is the
                        // code that ConvertiAzioneReverse maps to 0, so only Qta entries left at
                        // no action pass.
                        if (indice.TipoAzione != 1)
                        {
                            // Added once per offending entry. For example, three Qta entries with
                            // an action produce three identical messages.
                            messageList.Add(new MessageItem("Movimento a Valore. Le azioni sulle quantità non devono essere valorizzate.", -1, nameof(MovimentoAValore), MessageType.Error));
                        }
                    }
                }

                // Both IncrementaBollettario and TipoControparte must be Nessuno here, which also
                // leaves the first exclusive-or check satisfied.
                if (IncrementaBollettario != Enum.TipoControparte.Nessuno)
                {
                    messageList.Add(new MessageItem("Movimento a Valore. Non è possibile specificare un Tipo di Bollettario.", -1, nameof(IncrementaBollettario), MessageType.Error));
                }

                if (TipoControparte != Enum.TipoControparte.Nessuno)
                {
                    messageList.Add(new MessageItem("Movimento a Valore. Non è possibile specificare un Tipo di Controparte.", -1, nameof(TipoControparte), MessageType.Error));
                }
            }            

            // A customer return must load the available quantity: only a stored code of 2
            // (converted +1) passes, and both 0 and 1 fail.
            if (ResoCliente)
            {
                // Reads Indici, so the QtaDisponibile-entry precondition applies here even for
                // value movements and depot-to-depot causals.
                if (ConvertiAzioneReverse(this.Indici.Find(a => a.QtaValDeposito == "QtaDisponibile").TipoAzione) != 1)
                {
                    messageList.Add(new MessageItem("L'azione sul disponibile della Causale di Magazzino deve Caricare per una causale di reso da cliente."
                                                , -1, MessageType.Error));
                }
            }

        }

        /// <summary>
        /// Change detection uses != on the entity type, which compares references unless that type
        /// overloads the operator. Reassigning the same instance therefore raises no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.Magazzino.ParametriEsplosioneDistintaBaseCausaliMagazzinoEntity CodaParametriEsplosioneDB
        {
            get
            {
                return this.mCodaParametriEsplosioneDB;
            }
            set
            {
                // Notifications fire only on an actual change. RaiseNotifyPropertyChanging runs
                // before the field is written, so a listener that reads the property at that
                // moment still sees the old value.
                if ((this.mCodaParametriEsplosioneDB != value))
                {
                    this.RaiseNotifyPropertyChanging("CodaParametriEsplosioneDB");
                    this.mCodaParametriEsplosioneDB = value;
                    this.RaiseNotifyPropertyChanged("CodaParametriEsplosioneDB");
                }
            }
        }

        /// <summary>
        /// Flag che identifica se la causale è stata utilizzata
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CausaleUtilizzata { get; set; }

        /// <summary>
        /// String != compares text, so assigning an equal string raises no events, the same as for
        /// every string property below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodCausale")]
        public string Causale
        {
            get
            {
                return this.mCausale;
            }
            set
            {
                if ((this.mCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// The only property in this class marked with RequiredAttribute. OnIsValid adds no rule of
        /// its own for it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Descrizione")]
        [Pellarex.EstroAF.RequiredAttribute(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if ((this.mDescrizione != value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodDepDefault")]
        public string Deposito1
        {
            get
            {
                return this.mDeposito1;
            }
            set
            {
                if ((this.mDeposito1 != value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito1");
                    this.mDeposito1 = value;
                    this.RaiseNotifyPropertyChanged("Deposito1");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "MostraCau")]
        public bool MostraCausale
        {
            get
            {
                return this.mMostraCausale;
            }
            set
            {
                if ((this.mMostraCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("MostraCausale");
                    this.mMostraCausale = value;
                    this.RaiseNotifyPropertyChanged("MostraCausale");
                }
            }
        }

        /// <summary>
        /// Selects the depot-to-depot branch of OnIsValid. In that branch only the QtaDisponibile
        /// action is checked, and the QtaGiacenza/QtaEntrata concordance rules are skipped.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "MovDaDepADep")]
        public bool MovimentoDaDepositoADeposito
        {
            get
            {
                return this.mMovimentoDaDepositoADeposito;
            }
            set
            {
                if ((this.mMovimentoDaDepositoADeposito != value))
                {
                    this.RaiseNotifyPropertyChanging("MovimentoDaDepositoADeposito");
                    this.mMovimentoDaDepositoADeposito = value;
                    this.RaiseNotifyPropertyChanged("MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// OnIsValid places no rule on Causale2 or Deposito2, even when
        /// MovimentoDaDepositoADeposito is set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodCausale2")]
        public string Causale2
        {
            get
            {
                return this.mCausale2;
            }
            set
            {
                if ((this.mCausale2 != value))
                {
                    this.RaiseNotifyPropertyChanging("Causale2");
                    this.mCausale2 = value;
                    this.RaiseNotifyPropertyChanged("Causale2");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodDep2")]
        public string Deposito2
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
        /// Typed as TipoControparte although it is exposed as the bollettario setting. OnIsValid
        /// ties it to TipoControparte, to AggiornaUltimoCostoArticolo and to MovimentoAValore.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IncDDT")]
        public Enum.TipoControparte IncrementaBollettario
        {
            get
            {
                return this.mIncrementaBollettario;
            }
            set
            {
                // Enum != compares the underlying values, so setting the same member again raises
                // nothing.
                if ((this.mIncrementaBollettario != value))
                {
                    this.RaiseNotifyPropertyChanging("IncrementaBollettario");
                    this.mIncrementaBollettario = value;
                    this.RaiseNotifyPropertyChanged("IncrementaBollettario");
                }
            }
        }

        /// <summary>
        /// The bollettario code has no rule in OnIsValid. Only its type, IncrementaBollettario, is
        /// checked there.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodBollettario")]
        public string Bollettario
        {
            get
            {
                return this.mBollettario;
            }
            set
            {
                if ((this.mBollettario != value))
                {
                    this.RaiseNotifyPropertyChanging("Bollettario");
                    this.mBollettario = value;
                    this.RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Trasporto")]
        public string Trasporto
        {
            get
            {
                return this.mTrasporto;
            }
            set
            {
                if ((this.mTrasporto != value))
                {
                    this.RaiseNotifyPropertyChanging("Trasporto");
                    this.mTrasporto = value;
                    this.RaiseNotifyPropertyChanged("Trasporto");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "SegueFattura")]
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
        /// Checked by OnIsValid against IncrementaBollettario, TipoValMovimento and
        /// MovimentoAValore. Nessuno is the value that all three rules test.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoControparte")]
        public Pellarex.Enum.TipoControparte TipoControparte
        {
            get
            {
                return this.mTipoControparte;
            }
            set
            {
                if ((this.mTipoControparte != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoControparte");
                    this.mTipoControparte = value;
                    this.RaiseNotifyPropertyChanged("TipoControparte");
                }
            }
        }

        /// <summary>
        /// The Valore member is rejected by OnIsValid while TipoControparte is Nessuno.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoValMovimento")]
        public Pellarex.Enum.TipoPrezzoProdotto TipoValMovimento
        {
            get
            {
                return this.mTipoValMovimento;
            }
            set
            {
                if ((this.mTipoValMovimento != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoValMovimento");
                    this.mTipoValMovimento = value;
                    this.RaiseNotifyPropertyChanged("TipoValMovimento");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodCausIntra")]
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodCausaleAnaComDefault")]
        public string CausaleAnaliticaCommessa
        {
            get
            {
                return this.mCausaleAnaliticaCommessa;
            }
            set
            {
                if ((this.mCausaleAnaliticaCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    this.mCausaleAnaliticaCommessa = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }

        /// <summary>
        /// The twelve Segno flags from here to FlagValVenduta all share one pattern. OnIsValid
        /// reads none of them and takes movement signs from the index entries instead.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaAcquistata")]
        public Pellarex.Enum.Segno FlagQtaAcquistata
        {
            get
            {
                return this.mFlagQtaAcquistata;
            }
            set
            {
                if ((this.mFlagQtaAcquistata != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaAcquistata");
                    this.mFlagQtaAcquistata = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaAcquistata");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaDisponibile")]
        public Pellarex.Enum.Segno FlagQtaDisponibile
        {
            get
            {
                return this.mFlagQtaDisponibile;
            }
            set
            {
                if ((this.mFlagQtaDisponibile != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaDisponibile");
                    this.mFlagQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaDisponibile");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaGiacenza")]
        public Pellarex.Enum.Segno FlagQtaGiacenza
        {
            get
            {
                return this.mFlagQtaGiacenza;
            }
            set
            {
                if ((this.mFlagQtaGiacenza != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaGiacenza");
                    this.mFlagQtaGiacenza = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaGiacenza");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaLavorazione")]
        public Pellarex.Enum.Segno FlagQtaLavorazione
        {
            get
            {
                return this.mFlagQtaLavorazione;
            }
            set
            {
                if ((this.mFlagQtaLavorazione != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaLavorazione");
                    this.mFlagQtaLavorazione = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaLavorazione");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaMatricole")]
        public Pellarex.Enum.Segno FlagQtaMatricole
        {
            get
            {
                return this.mFlagQtaMatricole;
            }
            set
            {
                if ((this.mFlagQtaMatricole != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaMatricole");
                    this.mFlagQtaMatricole = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaMatricole");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaProduzione")]
        public Pellarex.Enum.Segno FlagQtaProduzione
        {
            get
            {
                return this.mFlagQtaProduzione;
            }
            set
            {
                if ((this.mFlagQtaProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaProduzione");
                    this.mFlagQtaProduzione = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaProduzione");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaResaCliente")]
        public Pellarex.Enum.Segno FlagQtaResaCliente
        {
            get
            {
                return this.mFlagQtaResaCliente;
            }
            set
            {
                if ((this.mFlagQtaResaCliente != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaResaCliente");
                    this.mFlagQtaResaCliente = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaResaCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaResaFornitore")]
        public Pellarex.Enum.Segno FlagQtaResaFornitore
        {
            get
            {
                return this.mFlagQtaResaFornitore;
            }
            set
            {
                if ((this.mFlagQtaResaFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaResaFornitore");
                    this.mFlagQtaResaFornitore = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaResaFornitore");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaVenduta")]
        public Pellarex.Enum.Segno FlagQtaVenduta
        {
            get
            {
                return this.mFlagQtaVenduta;
            }
            set
            {
                if ((this.mFlagQtaVenduta != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaVenduta");
                    this.mFlagQtaVenduta = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaVenduta");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaVisione")]
        public Pellarex.Enum.Segno FlagQtaVisione
        {
            get
            {
                return this.mFlagQtaVisione;
            }
            set
            {
                if ((this.mFlagQtaVisione != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaVisione");
                    this.mFlagQtaVisione = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaVisione");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagValAcquistata")]
        public Pellarex.Enum.Segno FlagValAcquistata
        {
            get
            {
                return this.mFlagValAcquistata;
            }
            set
            {
                if ((this.mFlagValAcquistata != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagValAcquistata");
                    this.mFlagValAcquistata = value;
                    this.RaiseNotifyPropertyChanged("FlagValAcquistata");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagValVenduta")]
        public Pellarex.Enum.Segno FlagValVenduta
        {
            get
            {
                return this.mFlagValVenduta;
            }
            set
            {
                if ((this.mFlagValVenduta != value))
                {
                    this.RaiseNotifyPropertyChanging("FlagValVenduta");
                    this.mFlagValVenduta = value;
                    this.RaiseNotifyPropertyChanged("FlagValVenduta");
                }
            }
        }

        /// <summary>
        /// Boolean that OnIsValid does not test.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "AggiornaCliFor")]
        public bool AggiornaDatiClinteFornitore
        {
            get
            {
                return this.mAggiornaDatiClinteFornitore;
            }
            set
            {
                if ((this.mAggiornaDatiClinteFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("AggiornaDatiClinteFornitore");
                    this.mAggiornaDatiClinteFornitore = value;
                    this.RaiseNotifyPropertyChanged("AggiornaDatiClinteFornitore");
                }
            }
        }

        /// <summary>
        /// Rejected by OnIsValid together with a Cliente IncrementaBollettario.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "AggiornaUltimoCosto")]
        public bool AggiornaUltimoCostoArticolo
        {
            get
            {
                return this.mAggiornaUltimoCostoArticolo;
            }
            set
            {
                if ((this.mAggiornaUltimoCostoArticolo != value))
                {
                    this.RaiseNotifyPropertyChanging("AggiornaUltimoCostoArticolo");
                    this.mAggiornaUltimoCostoArticolo = value;
                    this.RaiseNotifyPropertyChanged("AggiornaUltimoCostoArticolo");
                }
            }
        }

        /// <summary>
        /// NoCanc, Predefinito and NoGiornaleMag are stored and notified only, and no rule in
        /// OnIsValid mentions them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NoCanc")]
        public bool NoCanc
        {
            get
            {
                return this.mNoCanc;
            }
            set
            {
                if ((this.mNoCanc != value))
                {
                    this.RaiseNotifyPropertyChanging("NoCanc");
                    this.mNoCanc = value;
                    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Predefinito")]
        public bool Predefinito
        {
            get
            {
                return this.mPredefinito;
            }
            set
            {
                if ((this.mPredefinito != value))
                {
                    this.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito = value;
                    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NoGiornaleMag")]
        public bool NoGiornaleMag
        {
            get
            {
                return this.mNoGiornaleMag;
            }
            set
            {
                if ((this.mNoGiornaleMag != value))
                {
                    this.RaiseNotifyPropertyChanging("NoGiornaleMag");
                    this.mNoGiornaleMag = value;
                    this.RaiseNotifyPropertyChanged("NoGiornaleMag");
                }
            }
        }

        /// <summary>
        /// Source list for RiempiListaIndici and for the MovimentoAValore loop in OnIsValid.
        /// Replacing this instance does not update Indici, which keeps its old items until
        /// RiempiListaIndici runs again.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.EstroAF.ObservableList<Pellarex.Magazzino.IndiciCausaleMagazzino> IndiciCausali
        {
            get
            {
                return this.mIndiciCausali;
            }
            set
            {
                if ((this.mIndiciCausali != value))
                {
                    this.RaiseNotifyPropertyChanging("IndiciCausali");
                    this.mIndiciCausali = value;
                    this.RaiseNotifyPropertyChanged("IndiciCausali");
                }
            }
        }

        /// <summary>
        /// Proprietà necessaria per passare al server l'elenco degli indici che l'utente ha utilizzato nello schema degli indici
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Pellarex.Magazzino.IndiciCausaleMagazzino> Indici
        {
            get
            {
                return this.mIndici;
            }
            set
            {
                // Reference comparison. CopyFromTemplate assigns through this setter, so taking a
                // template's list raises change notifications on the copy.
                if ((this.mIndici != value))
                {
                    this.RaiseNotifyPropertyChanging("Indici");
                    this.mIndici = value;
                    this.RaiseNotifyPropertyChanged("Indici");
                }
            }
        }

        /// <summary>
        /// SchemaImportazioneFile and SchemaImportazioneFileXls are two independent codes, and
        /// neither is checked by OnIsValid.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodSchema")]
        public string SchemaImportazioneFile
        {
            get
            {
                return this.mSchemaImportazioneFile;
            }
            set
            {
                if ((this.mSchemaImportazioneFile != value))
                {
                    this.RaiseNotifyPropertyChanging("SchemaImportazioneFile");
                    this.mSchemaImportazioneFile = value;
                    this.RaiseNotifyPropertyChanged("SchemaImportazioneFile");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodSchemaXls")]
        public string SchemaImportazioneFileXls
        {
            get
            {
                return this.mSchemaImportazioneFileXls;
            }
            set
            {
                if ((this.mSchemaImportazioneFileXls != value))
                {
                    this.RaiseNotifyPropertyChanging("SchemaImportazioneFileXls");
                    this.mSchemaImportazioneFileXls = value;
                    this.RaiseNotifyPropertyChanged("SchemaImportazioneFileXls");
                }
            }
        }

        /// <summary>
        /// The Name CM1 on DataMemberAttribute makes this serialize under CM1 instead of
        /// TipoFornitoreAcquisto, so both ends of the exchange must use that member name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="CM1")]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoFornitoreAcquisto")]
        public Pellarex.Enum.TipoFornitoreAcquisto TipoFornitoreAcquisto
        {
            get
            {
                return this.mTipoFornitoreAcquisto;
            }
            set
            {
                if ((this.mTipoFornitoreAcquisto != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitoreAcquisto");
                    this.mTipoFornitoreAcquisto = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitoreAcquisto");
                }
            }
        }

        /// <summary>
        /// ConsideraPromozioni and ScontoZeroSignificativo are plain notifying booleans with no
        /// validation rule in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ConsideraPromozioni")]
        public bool ConsideraPromozioni
        {
            get
            {
                return this.mConsideraPromozioni;
            }
            set
            {
                if ((this.mConsideraPromozioni != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraPromozioni");
                    this.mConsideraPromozioni = value;
                    this.RaiseNotifyPropertyChanged("ConsideraPromozioni");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ScontoZeroSignificativo")]
        public bool ScontoZeroSignificativo
        {
            get
            {
                return this.mScontoZeroSignificativo;
            }
            set
            {
                if ((this.mScontoZeroSignificativo != value))
                {
                    this.RaiseNotifyPropertyChanging("ScontoZeroSignificativo");
                    this.mScontoZeroSignificativo = value;
                    this.RaiseNotifyPropertyChanged("ScontoZeroSignificativo");
                }
            }
        }

        /// <summary>
        /// Drives both the skip of the concordance branch and the value-movement rules in
        /// OnIsValid. Enabling it requires IncrementaBollettario and TipoControparte to be Nessuno
        /// and every Qta index entry to hold code 1.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "MovimentoAValore")]
        public bool MovimentoAValore
        {
            get
            {
                return this.mMovimentoAValore;
            }
            set
            {
                if ((this.mMovimentoAValore != value))
                {
                    this.RaiseNotifyPropertyChanging("MovimentoAValore");
                    this.mMovimentoAValore = value;
                    this.RaiseNotifyPropertyChanged("MovimentoAValore");
                }
            }
        }

        /// <summary>
        /// Stored and notified only. OnIsValid sets no constraint on the analytic split type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoRipartizioneAnalitica")]
        public Pellarex.Enum.TipoRipartoCdcCom TipoRipartizioneAnalitica
        {
            get
            {
                return this.mTipoRipartizioneAnalitica;
            }
            set
            {
                if ((this.mTipoRipartizioneAnalitica != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoRipartizioneAnalitica");
                    this.mTipoRipartizioneAnalitica = value;
                    this.RaiseNotifyPropertyChanged("TipoRipartizioneAnalitica");
                }
            }
        }

        /// <summary>
        /// Adds the OnIsValid rule that the QtaDisponibile action must load.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ResoCliente")]
        public bool ResoCliente
        {
            get
            {
                return this.mResoCliente;
            }
            set
            {
                if ((this.mResoCliente != value))
                {
                    this.RaiseNotifyPropertyChanging("ResoCliente");
                    this.mResoCliente = value;
                    this.RaiseNotifyPropertyChanged("ResoCliente");
                }
            }
        }

        /// <summary>
        /// Last notifying property, and it has no rule in OnIsValid.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IgnoraQualita")]
        public bool IgnoraQualita
        {
            get
            {
                return this.mIgnoraQualita;
            }
            set
            {
                if ((this.mIgnoraQualita != value))
                {
                    this.RaiseNotifyPropertyChanging("IgnoraQualita");
                    this.mIgnoraQualita = value;
                    this.RaiseNotifyPropertyChanged("IgnoraQualita");
                }
            }
        }

        /// <summary>
        /// Rebuilds Indici from IndiciCausali by clearing it and re-adding the same items in order.
        /// It keeps the existing list instance, so no Indici change notification is raised. It
        /// throws if IndiciCausali is still null, and because CopyFromTemplate shares the Indici
        /// instance, a template's list is emptied and refilled too.
        /// </summary>
        public void RiempiListaIndici()
        {
            // Clearing first makes repeated calls idempotent instead of appending duplicates.
            this.Indici.Clear();
            foreach (Magazzino.IndiciCausaleMagazzino indice in this.IndiciCausali)
            {
                this.Indici.Add(indice);
            }
        }

        /// <summary>
        /// Maps a signed action to its stored code: -1 → 0, 0 → 1, +1 → 2, and any other input → 0.
        /// An out-of-range input such as 5 becomes 0, which ConvertiAzioneReverse reads back as -1,
        /// so the two methods are exact inverses only on -1..1 and 0..2.
        /// </summary>
        public Int32 ConvertiAzione(Int32 azione)
        {
            switch (azione)
            {
                case -1:
                    return 0;
                case 0:
                    return 1;
                case 1:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps a stored code back to the sign used by OnIsValid: 0 → -1, 1 → 0, 2 → +1. Any other
        /// code yields 0, so an unknown code counts as no action and fails the load/unload rules.
        /// </summary>
        public Int32 ConvertiAzioneReverse(Int32 azione)
        {
            switch (azione)
            {
                case 0:
                    return -1;
                case 1:
                    return 0;
                case 2:
                    return 1;
                default:
                    return 0;
            }
        }
    }
}
