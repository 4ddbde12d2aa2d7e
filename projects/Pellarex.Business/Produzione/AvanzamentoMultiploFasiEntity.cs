/*
 * Holds the data behind a four-step wizard whose states, in declared order, are Filtri, Selezione,
 * ListaControllo and Esito. Validation stops the Filtri step until at least one of the three input
 * flags is set: ImpegniCliente, PianiMPS or OrdiniProduzioneFiltro. Filter values come in three
 * parallel sets: unsuffixed or _OP fields next to OrdiniProduzioneFiltro, then _IC fields and _MPS
 * fields. These sit beside shared selection settings such as the phase range, work centre,
 * machine, worker and default reasons. Every field-backed property raises a changing event, stores
 * the value and raises a changed event, but only when the value really differs. Check-list and
 * outcome rows are held in TempTable and TempTable1N objects, and SetCausaleAvanzamento copies a
 * reason's work and cost flags onto one selection row.
 */
namespace Pellarex.Produzione
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Enum;

    /// <summary>
    /// DataContract puts only the [DataMember] properties into the serialized contract under this
    /// namespace. EsitoNegativo and ListaControlloPositivo carry no DataMember, so
    /// DataContractSerializer leaves them out. After deserialization they hold null, because that
    /// serializer does not run constructors or initializers.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AvanzamentoMultiploFasiEntity: AbstractWizardEntity
    {
        #region GetEntityStates
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller that changes the returned list cannot
            // affect later calls. OnIsValid compares CurrentState against the literal "Filtri", so
            // that spelling and the first entry here must be changed together.
            return new List<string> { "Filtri", "Selezione", "ListaControllo", "Esito" };
        }
        #endregion

        #region OnIsValid
        /// <summary>
        /// 
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base validation runs first, so any messages it adds come before the one added
            // below. This override only appends to the shared messageList and never removes or
            // clears entries.
            base.OnIsValid(messageList);
            // The input-type check runs only while CurrentState is exactly "Filtri", using
            // ordinal, case-sensitive string equality. In the other three states this override
            // adds nothing beyond what the base call adds.
            if (this.CurrentState == "Filtri")
            {
                // The check passes as soon as any one flag is true. Example: ImpegniCliente=false,
                // PianiMPS=false and OrdiniProduzioneFiltro=true make the condition false, so no
                // message is added. Only all three false adds the message, and setting two or
                // three flags at once is allowed.
                if (!ImpegniCliente && !PianiMPS && !OrdiniProduzioneFiltro)
                {
                    // At most one message is added per validation pass. The text and the second
                    // argument go to MessageItem unchanged.
                    messageList.Add(new MessageItem("Selezionare un tipo di input", -1));
                }
            }
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="causale"></param>
        public void SetCausaleAvanzamento(RigaSelezioneFasi riga, CausaleAvanzamento causale)
        {
            // Copies exactly five settings from the reason onto the row and leaves every other
            // member of riga untouched. The entity's own fields are neither read nor written.
            // Neither argument is checked, so a null riga or causale throws NullReferenceException
            // here, before anything has been copied.
            riga.UtilizzaQtaLavorata = causale.UtilizzaQtaLavorata;
            riga.TempiLav = causale.TempiLav;
            riga.CostiLav = causale.CostiLav;
            riga.TempiMan = causale.TempiMan;
            // The four time and cost flags are copied together with UtilizzaQtaLavorata. If a
            // row's flags were later edited one by one, calling this again with the same reason
            // puts all five back to the reason's values.
            riga.CostiMan = causale.CostiMan;
        }

        #region Property

        #region Filtri
        #region Comuni

        /// <summary>
        /// This is one of the three flags tested together in OnIsValid, and setting it true is
        /// enough on its own to pass the Filtri check. Its DataParameter Name, OrdiniProduzione,
        /// differs from the property name OrdiniProduzioneFiltro.
        /// </summary>
        private bool mOrdiniProduzioneFiltro;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "OrdiniProduzione")]
        public bool OrdiniProduzioneFiltro
        {
            get
            {
                return mOrdiniProduzioneFiltro;
            }
            set
            {
                // This inequality guard keeps notifications to real changes, so assigning false to
                // a field that is already false raises neither event. Each setter in the class
                // follows the same order: guard, changing event, store, changed event. A listener
                // on the changing event therefore still reads the old value through the getter.
                if (mOrdiniProduzioneFiltro != value)
                {
                    RaiseNotifyPropertyChanging("OrdiniProduzioneFiltro");
                    mOrdiniProduzioneFiltro = value;
                    RaiseNotifyPropertyChanged("OrdiniProduzioneFiltro");
                }
            }
        }

        /// <summary>
        /// Lower end of a string range whose upper end is NumeroDocumentoA. Both are null until
        /// assigned. It carries DataMember and StringLen(20) but no DataParameter attribute, unlike
        /// DataRegistrazioneDa below.
        /// </summary>
        private string mNumeroDocumentoDa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa
        {
            get
            {
                return mNumeroDocumentoDa;
            }
            set
            {
                // String inequality compares characters ordinally, not object identity. Assigning
                // a different string instance with the same text raises no events, while going
                // from null to an empty string counts as a change and raises both.
                if (mNumeroDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    mNumeroDocumentoDa = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Upper end of the document-number range begun by NumeroDocumentoDa. OnIsValid does not
        /// compare the two ends, so any ordering between Da and A is left to code that reads them.
        /// </summary>
        private string mNumeroDocumentoA;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get
            {
                return mNumeroDocumentoA;
            }
            set
            {
                if (mNumeroDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    mNumeroDocumentoA = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// The DateTime field holds DateTime.MinValue until assigned. Its DynamicDate attribute
        /// names FirstDayOfYear as the default, and its DataParameter Name adds an _OP suffix that
        /// the property name lacks.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "DataRegistrazioneDa_OP")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa
        {
            get
            {
                return mDataRegistrazioneDa;
            }
            set
            {
                // DateTime equality compares ticks only. A value that differs just in its Kind
                // counts as equal here, so it raises no events and the stored Kind stays as it
                // was.
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// Upper bound paired with DataRegistrazioneDa. Its DynamicDate attribute names
        /// LastDayOfYear as the default, and its DataParameter Name also carries the _OP suffix.
        /// </summary>
        private DateTime mDataRegistrazioneA;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "DataRegistrazioneA_OP")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataRegistrazioneA
        {
            get
            {
                return mDataRegistrazioneA;
            }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Unlike the registration dates above, the two _OP delivery-date bounds have no
        /// DynamicDate attribute. Nothing in this class gives them a value other than
        /// DateTime.MinValue except an explicit assignment. The DataParameter Name is an empty
        /// string, as on several other properties in this class.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa_OP;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataPresuntaConsegnaDa_OP
        {
            get
            {
                return mDataPresuntaConsegnaDa_OP;
            }
            set
            {
                if (mDataPresuntaConsegnaDa_OP != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_OP");
                    mDataPresuntaConsegnaDa_OP = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_OP");
                }
            }
        }

        /// <summary>
        /// Upper bound paired with DataPresuntaConsegnaDa_OP. It has the same attributes, an empty
        /// DataParameter Name and no DynamicDate, and starts at DateTime.MinValue.
        /// </summary>
        private DateTime mDataPresuntaConsegnaA_OP;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataPresuntaConsegnaA_OP
        {
            get
            {
                return mDataPresuntaConsegnaA_OP;
            }
            set
            {
                if (mDataPresuntaConsegnaA_OP != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_OP");
                    mDataPresuntaConsegnaA_OP = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_OP");
                }
            }
        }

        /// <summary>
        /// Lower end of an article-code range. StringLen(50) allows codes longer than the 20
        /// characters allowed for document numbers. Like the document numbers, it has DataMember
        /// but no DataParameter.
        /// </summary>
        private string mArticoloDa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        /// <summary>
        /// Upper end of the article range begun by ArticoloDa, with the same StringLen(50) and
        /// attributes. OnIsValid does not check the two ends against each other.
        /// </summary>
        private string mArticoloA;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Boolean belonging to the _OP set, with matching ConsideraRevisioni_IC and
        /// ConsideraRevisioni_MPS in the other two sets. Each of the three is stored and notified
        /// on its own, so setting one leaves the others unchanged.
        /// </summary>
        private bool mConsideraRevisioni_OP;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_OP
        {
            get
            {
                return mConsideraRevisioni_OP;
            }
            set
            {
                if (mConsideraRevisioni_OP != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_OP");
                    mConsideraRevisioni_OP = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_OP");
                }
            }
        }

        /// <summary>
        /// The int field starts at 0. Because of the guard, assigning 0 on a fresh entity raises no
        /// events, and only a nonzero value triggers the first notification.
        /// </summary>
        private int mIdRevisioneProdottoFinito_OP;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_OP
        {
            get
            {
                return mIdRevisioneProdottoFinito_OP;
            }
            set
            {
                if (mIdRevisioneProdottoFinito_OP != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_OP");
                    mIdRevisioneProdottoFinito_OP = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_OP");
                }
            }
        }

        /// <summary>
        /// StringLen(1024) here is the largest length cap in the class. The _IC and _MPS sets have
        /// their own description fields with the same cap, and the DataParameter Name adds an _OP
        /// suffix.
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "Descrizione_OP")]
        [StringLen(1024)]
        public string Descrizione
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

        /// <summary>
        /// Int value that starts at 0. This class gives the numbers no meaning and does not check
        /// their range. A matching StatoDocumento_IC exists, while the _MPS set has none.
        /// </summary>
        private int mStatoDocumento;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "StatoDocumento_OP")]
        public int StatoDocumento
        {
            get
            {
                return mStatoDocumento;
            }
            set
            {
                if (mStatoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento");
                    mStatoDocumento = value;
                    RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// Deposito has no StringLen attribute, while DepositoWIP just below is capped at 10
        /// characters. Both DataParameter names add an _OP suffix to the property name.
        /// </summary>
        private string mDeposito;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "Deposito_OP")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// String limited by StringLen(10), the smallest cap used in the class. It exists only in
        /// this common group, with no _IC or _MPS counterpart.
        /// </summary>
        private string mDepositoWIP;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "DepositoWIP_OP")]
        [StringLen(10)]
        public string DepositoWIP
        {
            get
            {
                return mDepositoWIP;
            }
            set
            {
                if (mDepositoWIP != value)
                {
                    RaiseNotifyPropertyChanging("DepositoWIP");
                    mDepositoWIP = value;
                    RaiseNotifyPropertyChanged("DepositoWIP");
                }
            }
        }

        /// <summary>
        /// Capped at 10 characters like ClasseOrdine_IC. The _MPS set uses a differently named
        /// Classe_MPS that has no length attribute.
        /// </summary>
        private string mClasseOrdine_OP;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(10)]
        public string ClasseOrdine_OP
        {
            get
            {
                return mClasseOrdine_OP;
            }
            set
            {
                if (mClasseOrdine_OP != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine_OP");
                    mClasseOrdine_OP = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine_OP");
                }
            }
        }
        #region nuove proprietà ai campi

        /// <summary>
        /// This is the only property in the class with a Column attribute, which names a column
        /// Commessa. Its DataParameter Name is empty.
        /// </summary>
        private string mCommessa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [Column(Name = "Commessa")]
        [DataParameter(Group = "Filtri", Name = "")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Companion of Commessa, with an empty DataParameter Name but no Column attribute.
        /// Changing either value leaves the other as it was.
        /// </summary>
        private string mSottoCommessa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// The DataParameter Name CodCausaleAnaCom differs from the property name. Like Commessa
        /// and SottoCommessa, it belongs to the shared Filtri group rather than to one of the
        /// suffixed sets.
        /// </summary>
        private string mCausaleAnaliticaCommessa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa
        {
            get
            {
                return mCausaleAnaliticaCommessa;
            }
            set
            {
                if (mCausaleAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    mCausaleAnaliticaCommessa = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }

        #endregion
        #endregion

        #region Impegni cliente
        /// <summary>
        /// First of the _IC fields and one of the three flags tested in OnIsValid. Setting it true
        /// is enough by itself to let the Filtri step validate.
        /// </summary>
        private bool mImpegniCliente;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool ImpegniCliente
        {
            get
            {
                return mImpegniCliente;
            }
            set
            {
                if (mImpegniCliente != value)
                {
                    RaiseNotifyPropertyChanging("ImpegniCliente");
                    mImpegniCliente = value;
                    RaiseNotifyPropertyChanged("ImpegniCliente");
                }
            }
        }

        /// <summary>
        /// This int id appears only in the _IC set, with no _OP or _MPS equivalent. It is 0 until
        /// assigned.
        /// </summary>
        private int mIdAnagrafica_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdAnagrafica_IC
        {
            get
            {
                return mIdAnagrafica_IC;
            }
            set
            {
                if (mIdAnagrafica_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica_IC");
                    mIdAnagrafica_IC = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica_IC");
                }
            }
        }

        /// <summary>
        /// Lower end of the _IC document-number range, with StringLen(20) and no DataParameter,
        /// mirroring NumeroDocumentoDa.
        /// </summary>
        private string mNumeroDocumentoDa_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa_IC
        {
            get
            {
                return mNumeroDocumentoDa_IC;
            }
            set
            {
                if (mNumeroDocumentoDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa_IC");
                    mNumeroDocumentoDa_IC = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa_IC");
                }
            }
        }

        /// <summary>
        /// Upper end of the _IC document-number range, capped at 20 characters. The two ends are
        /// stored independently and never compared in this class.
        /// </summary>
        private string mNumeroDocumentoA_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA_IC
        {
            get
            {
                return mNumeroDocumentoA_IC;
            }
            set
            {
                if (mNumeroDocumentoA_IC != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA_IC");
                    mNumeroDocumentoA_IC = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA_IC");
                }
            }
        }

        /// <summary>
        /// _IC registration lower bound, with the same FirstDayOfYear DynamicDate default as the
        /// _OP and _MPS versions. Each set keeps its own value.
        /// </summary>
        private DateTime mDataRegistrazioneDa_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa_IC
        {
            get
            {
                return mDataRegistrazioneDa_IC;
            }
            set
            {
                if (mDataRegistrazioneDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_IC");
                    mDataRegistrazioneDa_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_IC");
                }
            }
        }

        /// <summary>
        /// _IC registration upper bound, with the LastDayOfYear DynamicDate default. Setting it
        /// does not touch DataRegistrazioneA or DataRegistrazioneA_MPS.
        /// </summary>
        private DateTime mDataRegistrazioneA_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataRegistrazioneA_IC
        {
            get
            {
                return mDataRegistrazioneA_IC;
            }
            set
            {
                if (mDataRegistrazioneA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA_IC");
                    mDataRegistrazioneA_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA_IC");
                }
            }
        }

        /// <summary>
        /// A document-date range exists only in the _IC set. The other two sets provide
        /// registration and delivery dates but no document dates.
        /// </summary>
        private DateTime mDataDocumentoDa_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataDocumentoDa_IC
        {
            get
            {
                return mDataDocumentoDa_IC;
            }
            set
            {
                if (mDataDocumentoDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa_IC");
                    mDataDocumentoDa_IC = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa_IC");
                }
            }
        }

        /// <summary>
        /// Upper end of the _IC document-date range. It has no DynamicDate attribute and stays at
        /// DateTime.MinValue unless assigned.
        /// </summary>
        private DateTime mDataDocumentoA_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataDocumentoA_IC
        {
            get
            {
                return mDataDocumentoA_IC;
            }
            set
            {
                if (mDataDocumentoA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA_IC");
                    mDataDocumentoA_IC = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA_IC");
                }
            }
        }

        /// <summary>
        /// _IC delivery-date lower bound without a DynamicDate attribute, like its _OP and _MPS
        /// counterparts.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaDa_IC
        {
            get
            {
                return mDataPresuntaConsegnaDa_IC;
            }
            set
            {
                if (mDataPresuntaConsegnaDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_IC");
                    mDataPresuntaConsegnaDa_IC = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_IC");
                }
            }
        }

        /// <summary>
        /// _IC delivery-date upper bound, starting at DateTime.MinValue. Its guard compares ticks
        /// only, like every DateTime setter in the class.
        /// </summary>
        private DateTime mDataPresuntaConsegnaA_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaA_IC
        {
            get
            {
                return mDataPresuntaConsegnaA_IC;
            }
            set
            {
                if (mDataPresuntaConsegnaA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_IC");
                    mDataPresuntaConsegnaA_IC = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_IC");
                }
            }
        }

        /// <summary>
        /// Int value for the _IC set that starts at 0. There is no _MPS counterpart.
        /// </summary>
        private int mStatoDocumento_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int StatoDocumento_IC
        {
            get
            {
                return mStatoDocumento_IC;
            }
            set
            {
                if (mStatoDocumento_IC != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento_IC");
                    mStatoDocumento_IC = value;
                    RaiseNotifyPropertyChanged("StatoDocumento_IC");
                }
            }
        }

        /// <summary>
        /// _IC copy of Deposito, likewise without StringLen. The _MPS set has no such field.
        /// </summary>
        private string mDeposito_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Deposito_IC
        {
            get
            {
                return mDeposito_IC;
            }
            set
            {
                if (mDeposito_IC != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_IC");
                    mDeposito_IC = value;
                    RaiseNotifyPropertyChanged("Deposito_IC");
                }
            }
        }

        /// <summary>
        /// _IC article lower bound with StringLen(50) and no DataParameter, matching ArticoloDa.
        /// </summary>
        private string mArticoloDa_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa_IC
        {
            get
            {
                return mArticoloDa_IC;
            }
            set
            {
                if (mArticoloDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa_IC");
                    mArticoloDa_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloDa_IC");
                }
            }
        }

        /// <summary>
        /// _IC article upper bound, stored independently of ArticoloDa_IC.
        /// </summary>
        private string mArticoloA_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA_IC
        {
            get
            {
                return mArticoloA_IC;
            }
            set
            {
                if (mArticoloA_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA_IC");
                    mArticoloA_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloA_IC");
                }
            }
        }

        /// <summary>
        /// _IC copy of ConsideraRevisioni_OP. Its companion id IdRevisioneProdottoFinito_IC follows
        /// immediately below.
        /// </summary>
        private bool mConsideraRevisioni_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_IC
        {
            get
            {
                return mConsideraRevisioni_IC;
            }
            set
            {
                if (mConsideraRevisioni_IC != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_IC");
                    mConsideraRevisioni_IC = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_IC");
                }
            }
        }

        /// <summary>
        /// Int id for the _IC set that defaults to 0, so a first assignment of 0 raises no
        /// notification.
        /// </summary>
        private int mIdRevisioneProdottoFinito_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_IC
        {
            get
            {
                return mIdRevisioneProdottoFinito_IC;
            }
            set
            {
                if (mIdRevisioneProdottoFinito_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_IC");
                    mIdRevisioneProdottoFinito_IC = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_IC");
                }
            }
        }

        /// <summary>
        /// _IC description capped at 1024 characters. It is kept separate from Descrizione and
        /// Descrizione_MPS.
        /// </summary>
        private string mDescrizione_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(1024)]
        public string Descrizione_IC
        {
            get
            {
                return mDescrizione_IC;
            }
            set
            {
                if (mDescrizione_IC != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione_IC");
                    mDescrizione_IC = value;
                    RaiseNotifyPropertyChanged("Descrizione_IC");
                }
            }
        }

        /// <summary>
        /// Declared as short, while Priorita_MPS is int, so it holds only -32768 to 32767. Moving
        /// an int priority into this property needs an explicit cast, which can wrap values outside
        /// that range.
        /// </summary>
        private short mPriorita_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public short Priorita_IC
        {
            get
            {
                return mPriorita_IC;
            }
            set
            {
                if (mPriorita_IC != value)
                {
                    RaiseNotifyPropertyChanging("Priorita_IC");
                    mPriorita_IC = value;
                    RaiseNotifyPropertyChanged("Priorita_IC");
                }
            }
        }

        /// <summary>
        /// Capped at 10 characters like ClasseOrdine_OP. It is the only _IC string besides the
        /// descriptions and codes that carries a StringLen limit.
        /// </summary>
        private string mClasseOrdine_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(10)]
        public string ClasseOrdine_IC
        {
            get
            {
                return mClasseOrdine_IC;
            }
            set
            {
                if (mClasseOrdine_IC != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine_IC");
                    mClasseOrdine_IC = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine_IC");
                }
            }
        }

        /// <summary>
        /// String that exists only in the _IC set and has no length attribute.
        /// </summary>
        private string mCategoriaCliente_IC;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string CategoriaCliente_IC
        {
            get
            {
                return mCategoriaCliente_IC;
            }
            set
            {
                if (mCategoriaCliente_IC != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente_IC");
                    mCategoriaCliente_IC = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente_IC");
                }
            }
        }
        #endregion

        #region MPS
        /// <summary>
        /// First of the _MPS fields and the third flag tested in OnIsValid. Setting it true is
        /// enough alone to let the Filtri step validate.
        /// </summary>
        private bool mPianiMPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool PianiMPS
        {
            get
            {
                return mPianiMPS;
            }
            set
            {
                if (mPianiMPS != value)
                {
                    RaiseNotifyPropertyChanging("PianiMPS");
                    mPianiMPS = value;
                    RaiseNotifyPropertyChanged("PianiMPS");
                }
            }
        }

        /// <summary>
        /// Lower end of the _MPS document-number range, capped at 20 characters like the other two
        /// sets.
        /// </summary>
        private string mNumeroDocumentoDa_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa_MPS
        {
            get
            {
                return mNumeroDocumentoDa_MPS;
            }
            set
            {
                if (mNumeroDocumentoDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa_MPS");
                    mNumeroDocumentoDa_MPS = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa_MPS");
                }
            }
        }

        /// <summary>
        /// Upper end of the _MPS document-number range. It has no DataParameter, like the other
        /// document-number bounds.
        /// </summary>
        private string mNumeroDocumentoA_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA_MPS
        {
            get
            {
                return mNumeroDocumentoA_MPS;
            }
            set
            {
                if (mNumeroDocumentoA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA_MPS");
                    mNumeroDocumentoA_MPS = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS registration lower bound with the FirstDayOfYear DynamicDate default.
        /// </summary>
        private DateTime mDataRegistrazioneDa_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa_MPS
        {
            get
            {
                return mDataRegistrazioneDa_MPS;
            }
            set
            {
                if (mDataRegistrazioneDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_MPS");
                    mDataRegistrazioneDa_MPS = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS registration upper bound with the LastDayOfYear DynamicDate default.
        /// </summary>
        private DateTime mDataRegistrazioneA_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataRegistrazioneA_MPS
        {
            get
            {
                return mDataRegistrazioneA_MPS;
            }
            set
            {
                if (mDataRegistrazioneA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA_MPS");
                    mDataRegistrazioneA_MPS = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS delivery-date lower bound with no DynamicDate attribute, so it is DateTime.MinValue
        /// until set.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaDa_MPS
        {
            get
            {
                return mDataPresuntaConsegnaDa_MPS;
            }
            set
            {
                if (mDataPresuntaConsegnaDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_MPS");
                    mDataPresuntaConsegnaDa_MPS = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS delivery-date upper bound, stored independently of its lower bound.
        /// </summary>
        private DateTime mDataPresuntaConsegnaA_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaA_MPS
        {
            get
            {
                return mDataPresuntaConsegnaA_MPS;
            }
            set
            {
                if (mDataPresuntaConsegnaA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_MPS");
                    mDataPresuntaConsegnaA_MPS = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS article lower bound, capped at 50 characters.
        /// </summary>
        private string mArticoloDa_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa_MPS
        {
            get
            {
                return mArticoloDa_MPS;
            }
            set
            {
                if (mArticoloDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa_MPS");
                    mArticoloDa_MPS = value;
                    RaiseNotifyPropertyChanged("ArticoloDa_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS article upper bound with the same cap and attributes.
        /// </summary>
        private string mArticoloA_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA_MPS
        {
            get
            {
                return mArticoloA_MPS;
            }
            set
            {
                if (mArticoloA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA_MPS");
                    mArticoloA_MPS = value;
                    RaiseNotifyPropertyChanged("ArticoloA_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS copy of the revision flag, paired with IdRevisioneProdottoFinito_MPS below.
        /// </summary>
        private bool mConsideraRevisioni_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_MPS
        {
            get
            {
                return mConsideraRevisioni_MPS;
            }
            set
            {
                if (mConsideraRevisioni_MPS != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_MPS");
                    mConsideraRevisioni_MPS = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_MPS");
                }
            }
        }

        /// <summary>
        /// Int id for the _MPS set that defaults to 0.
        /// </summary>
        private int mIdRevisioneProdottoFinito_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_MPS
        {
            get
            {
                return mIdRevisioneProdottoFinito_MPS;
            }
            set
            {
                if (mIdRevisioneProdottoFinito_MPS != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_MPS");
                    mIdRevisioneProdottoFinito_MPS = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_MPS");
                }
            }
        }

        /// <summary>
        /// _MPS description with the shared 1024-character cap.
        /// </summary>
        private string mDescrizione_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(1024)]
        public string Descrizione_MPS
        {
            get
            {
                return mDescrizione_MPS;
            }
            set
            {
                if (mDescrizione_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione_MPS");
                    mDescrizione_MPS = value;
                    RaiseNotifyPropertyChanged("Descrizione_MPS");
                }
            }
        }

        /// <summary>
        /// Declared as int, unlike Priorita_IC, so it accepts the full Int32 range. Copying a value
        /// from it into Priorita_IC needs an explicit narrowing cast.
        /// </summary>
        private int mPriorita_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int Priorita_MPS
        {
            get
            {
                return mPriorita_MPS;
            }
            set
            {
                if (mPriorita_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Priorita_MPS");
                    mPriorita_MPS = value;
                    RaiseNotifyPropertyChanged("Priorita_MPS");
                }
            }
        }

        /// <summary>
        /// Named Classe_MPS rather than ClasseOrdine_MPS and has no StringLen, unlike the two
        /// ClasseOrdine properties.
        /// </summary>
        private string mClasse_MPS;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Classe_MPS
        {
            get
            {
                return mClasse_MPS;
            }
            set
            {
                if (mClasse_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Classe_MPS");
                    mClasse_MPS = value;
                    RaiseNotifyPropertyChanged("Classe_MPS");
                }
            }
        }
        #endregion
        #endregion

        #region Selezioni

        /// <summary>
        /// The enum is compared by value in the guard and starts at the underlying value 0 of
        /// TipoFaseProduzione until assigned. The DataParameter group is Filtri even though the
        /// property sits in the Selezioni region.
        /// </summary>
        private TipoFaseProduzione mTipoFase;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public TipoFaseProduzione TipoFase
        {
            get
            {
                return mTipoFase;
            }
            set
            {
                if (mTipoFase != value)
                {
                    RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }

        /// <summary>
        /// Lower end of a phase-code range, with DataMember but no DataParameter or StringLen. It
        /// is null until assigned.
        /// </summary>
        private string mFaseDa;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public string FaseDa
        {
            get
            {
                return mFaseDa;
            }
            set
            {
                if (mFaseDa != value)
                {
                    RaiseNotifyPropertyChanging("FaseDa");
                    mFaseDa = value;
                    RaiseNotifyPropertyChanged("FaseDa");
                }
            }
        }

        /// <summary>
        /// Upper end of the phase range. The two ends are stored and notified independently and
        /// never compared here.
        /// </summary>
        private string mFaseA;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public string FaseA
        {
            get
            {
                return mFaseA;
            }
            set
            {
                if (mFaseA != value)
                {
                    RaiseNotifyPropertyChanging("FaseA");
                    mFaseA = value;
                    RaiseNotifyPropertyChanged("FaseA");
                }
            }
        }

        /// <summary>
        /// Selection value held separately from CentroDiLavoroDefault below. Assigning one does not
        /// update the other, and any copying between them happens outside this class.
        /// </summary>
        private string mCentroDiLavoro;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string CentroDiLavoro
        {
            get
            {
                return mCentroDiLavoro;
            }
            set
            {
                if (mCentroDiLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiLavoro");
                    mCentroDiLavoro = value;
                    RaiseNotifyPropertyChanged("CentroDiLavoro");
                }
            }
        }

        /// <summary>
        /// Machine value kept apart from MacchinaDefault. Both are plain strings with no length
        /// attribute.
        /// </summary>
        private string mMacchina;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Macchina
        {
            get
            {
                return mMacchina;
            }
            set
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging("Macchina");
                    mMacchina = value;
                    RaiseNotifyPropertyChanged("Macchina");
                }
            }
        }

        /// <summary>
        /// Worker value kept apart from OperaioDefault. It raises notifications only when the
        /// string content changes.
        /// </summary>
        private string mOperaio;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Operaio
        {
            get
            {
                return mOperaio;
            }
            set
            {
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        /// <summary>
        /// Boolean in the Filtri DataParameter group. It starts false, so setting it false on a
        /// fresh entity raises no events.
        /// </summary>
        private bool mDeltaQtaLavorata;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool DeltaQtaLavorata
        {
            get
            {
                return mDeltaQtaLavorata;
            }
            set
            {
                if (mDeltaQtaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("DeltaQtaLavorata");
                    mDeltaQtaLavorata = value;
                    RaiseNotifyPropertyChanged("DeltaQtaLavorata");
                }
            }
        }

        /// <summary>
        /// Marked only DataMember, with no DataParameter. Like GestioneRevisioni below, nothing in
        /// this class sets it or reads it.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        /// <summary>
        /// Plain serialized flag that starts false. This class contains no code that depends on it.
        /// </summary>
        private bool mGestioneRevisioni;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public bool GestioneRevisioni
        {
            get
            {
                return mGestioneRevisioni;
            }
            set
            {
                if (mGestioneRevisioni != value)
                {
                    RaiseNotifyPropertyChanging("GestioneRevisioni");
                    mGestioneRevisioni = value;
                    RaiseNotifyPropertyChanged("GestioneRevisioni");
                }
            }
        }

        /// <summary>
        /// This is the only property marked Required. Its DynamicDate default is AppDate rather
        /// than a year boundary, and until assigned it holds DateTime.MinValue.
        /// </summary>
        private DateTime mDataRegistrazione;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Serialized flag with no DataParameter. Nothing in this class sets or reads it beyond the
        /// property itself.
        /// </summary>
        private bool mDaRicalcolare;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public bool DaRicalcolare
        {
            get
            {
                return mDaRicalcolare;
            }
            set
            {
                if (mDaRicalcolare != value)
                {
                    RaiseNotifyPropertyChanging("DaRicalcolare");
                    mDaRicalcolare = value;
                    RaiseNotifyPropertyChanged("DaRicalcolare");
                }
            }
        }
               
        /// <summary>
        /// This is the only property whose DataParameter Group is Selezioni instead of Filtri, and
        /// its Name is empty.
        /// </summary>
        private bool mWarningBloccanti;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool WarningBloccanti
        {
            get
            {
                return mWarningBloccanti;
            }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        #region Proprietà calcolate

        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// Unlike the two auto-properties just above, which store values without raising any
        /// notification, this field and the other default fields below use the guarded notifying
        /// setter.
        /// </summary>
        private string mCausaleDefaultFasiEsterne;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string CausaleDefaultFasiEsterne
        {
            get
            {
                return mCausaleDefaultFasiEsterne;
            }
            set
            {
                if (mCausaleDefaultFasiEsterne != value)
                {
                    RaiseNotifyPropertyChanging("CausaleDefaultFasiEsterne");
                    mCausaleDefaultFasiEsterne = value;
                    RaiseNotifyPropertyChanged("CausaleDefaultFasiEsterne");
                }
            }
        }

        /// <summary>
        /// Default reason string kept separate from the external and setup defaults. All three have
        /// empty DataParameter names and no length limits.
        /// </summary>
        private string mCausaleDefaultFasiInterne;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string CausaleDefaultFasiInterne
        {
            get
            {
                return mCausaleDefaultFasiInterne;
            }
            set
            {
                if (mCausaleDefaultFasiInterne != value)
                {
                    RaiseNotifyPropertyChanging("CausaleDefaultFasiInterne");
                    mCausaleDefaultFasiInterne = value;
                    RaiseNotifyPropertyChanged("CausaleDefaultFasiInterne");
                }
            }
        }

        /// <summary>
        /// Third default reason string. Changing it leaves CausaleDefaultFasiEsterne and
        /// CausaleDefaultFasiInterne as they are.
        /// </summary>
        private string mCausaleDefaultFasiAttrezzaggio;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string CausaleDefaultFasiAttrezzaggio
        {
            get
            {
                return mCausaleDefaultFasiAttrezzaggio;
            }
            set
            {
                if (mCausaleDefaultFasiAttrezzaggio != value)
                {
                    RaiseNotifyPropertyChanging("CausaleDefaultFasiAttrezzaggio");
                    mCausaleDefaultFasiAttrezzaggio = value;
                    RaiseNotifyPropertyChanged("CausaleDefaultFasiAttrezzaggio");
                }
            }
        }

        /// <summary>
        /// Default kept separate from CentroDiLavoro. Setting CentroDiLavoro does not read it,
        /// since no code in this class links the two.
        /// </summary>
        private string mCentroDiLavoroDefault;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string CentroDiLavoroDefault
        {
            get
            {
                return mCentroDiLavoroDefault;
            }
            set
            {
                if (mCentroDiLavoroDefault != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiLavoroDefault");
                    mCentroDiLavoroDefault = value;
                    RaiseNotifyPropertyChanged("CentroDiLavoroDefault");
                }
            }
        }

        /// <summary>
        /// Machine default, independent of Macchina, with the same guarded setter.
        /// </summary>
        private string mMacchinaDefault;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string MacchinaDefault
        {
            get
            {
                return mMacchinaDefault;
            }
            set
            {
                if (mMacchinaDefault != value)
                {
                    RaiseNotifyPropertyChanging("MacchinaDefault");
                    mMacchinaDefault = value;
                    RaiseNotifyPropertyChanged("MacchinaDefault");
                }
            }
        }

        /// <summary>
        /// Worker default, independent of Operaio. It is null until assigned.
        /// </summary>
        private string mOperaioDefault;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string OperaioDefault
        {
            get
            {
                return mOperaioDefault;
            }
            set
            {
                if (mOperaioDefault != value)
                {
                    RaiseNotifyPropertyChanging("OperaioDefault");
                    mOperaioDefault = value;
                    RaiseNotifyPropertyChanged("OperaioDefault");
                }
            }
        }

        /// <summary>
        /// Holds a TempTable reference, and the guard uses TempTable's != operator on the incoming
        /// object. Rows added to or removed from the table raise no notification from this entity;
        /// only replacing the reference does.
        /// </summary>
        private TempTable mFasiDaAvanzare;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public TempTable FasiDaAvanzare
        {
            get
            {
                return mFasiDaAvanzare;
            }
            set
            {
                if (mFasiDaAvanzare != value)
                {
                    // The this. prefix changes nothing. These are the same notification methods
                    // the other setters call without it.
                    this.RaiseNotifyPropertyChanging("FasiDaAvanzare");
                    mFasiDaAvanzare = value;
                    this.RaiseNotifyPropertyChanged("FasiDaAvanzare");
                }
            }
        }
        #endregion
        #endregion

        #region Esito

        /// <summary>
        /// Serialized through DataMember, unlike EsitoNegativo below, so a deserialized entity
        /// keeps this table but not its negative counterpart.
        /// </summary>
        private TempTable mEsitoPositivo;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get
            {
                return mEsitoPositivo;
            }
            set
            {
                if (mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Typed TempTable1N rather than TempTable and has no DataMember, so DataContractSerializer
        /// skips it. After deserialization it stays null until code assigns it.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        /// <summary>
        /// 
        /// </summary>
        public TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }
            set
            {
                if (mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Also without DataMember, while its negative partner ListaControlloNegativo has one. The
        /// serialization split is the reverse of the Esito pair.
        /// </summary>
        private TempTable mListaControlloPositivo;
        /// <summary>
        /// 
        /// </summary>
        public TempTable ListaControlloPositivo
        {
            get
            {
                return mListaControlloPositivo;
            }
            set
            {
                if (mListaControlloPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        /// <summary>
        /// Serialized TempTable1N. The guard uses TempTable1N's != operator, and changes inside the
        /// table raise nothing here.
        /// </summary>
        private TempTable1N mListaControlloNegativo;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get
            {
                return mListaControlloNegativo;
            }
            set
            {
                if (mListaControlloNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        /// <summary>
        /// The bool shares its name with the wizard state string "ListaControllo" from
        /// GetEntityStates. Nothing in this class connects the flag to CurrentState.
        /// </summary>
        private bool mListaControllo;
        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public bool ListaControllo
        {
            get
            {
                return mListaControllo;
            }
            set
            {
                if (mListaControllo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }
        #endregion

        #endregion
    }
}
