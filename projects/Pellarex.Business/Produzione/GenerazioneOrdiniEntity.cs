/*
 * Holds the filters, settings and working tables of a multi-step wizard entity, and turns selected
 * rows into ParametriDettagliGenerazioneOrdini objects for movement details. Properties with
 * backing fields compare the new value with the stored one, and only on a real change raise a
 * changing event, assign, then raise a changed event; auto-properties store values with no
 * notification. GeneraParametriDettagli has three overloads: a master row built from a morphing
 * result, a master row built from the selection row alone, and a slave row whose causal and
 * deposit settings depend on the entity-wide PrelievoWIP flag. All three read DataRegistrazione,
 * and the latter two read the causal and deposit auto-properties from the entity, so those must be
 * filled before calling. What is serialized follows the DataContract and DataMember attributes.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using Pellarex.Enum;

#pragma warning disable 1591

namespace Pellarex.Produzione
{
    /// <summary>
    /// The DataContract namespace fixes the XML namespace a DataContractSerializer uses for this
    /// entity, so both ends of an exchange must agree on it. KnownType lets that serializer accept
    /// ProprietaRigaModificataGenerazioneOrdini values, the type of RigaMasterModificata and
    /// RigaSlaveModificata.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProprietaRigaModificataGenerazioneOrdini))]
    public class GenerazioneOrdiniEntity : Common.CategorieArticoliWizardEntity
    {
        #region Private Fields

        /// <summary>
        /// Backing fields for the notifying properties below. In this class each is touched only by
        /// its own property accessors, so every change made here goes through the
        /// compare-and-notify setters. Fields ending in _IC form one group of filters and those
        /// ending in _MPS a second, parallel group.
        /// </summary>
        bool mImpegniCliente;
        string mArticoloDa_IC;
        string mArticoloA_IC;
        bool mConsideraRevisioni_IC;
        int mIdRevisioneProdottoFinito_IC;
        string mDescrizione_IC;
        string mDeposito_IC;
        short mPriorita_IC;
        string mNumeroDocumentoDa_IC;
        string mNumeroDocumentoA_IC;
        int mStatoDocumento_IC;
        /// <summary>
        /// DateTime fields start at DateTime.MinValue, the type's default, until something assigns
        /// them. The DynamicDate attributes on the matching properties name other defaults, but
        /// nothing in this class applies them.
        /// </summary>
        DateTime mDataRegistrazioneDa_IC;
        DateTime mDataRegistrazioneA_IC;
        DateTime mDataDocumentoDa_IC;
        DateTime mDataDocumentoA_IC;
        DateTime mDataPresuntaConsegnaDa_IC;
        DateTime mDataPresuntaConsegnaA_IC;
        string mClasseOrdine_IC;
        int mIdAnagrafica_IC;

        /// <summary>
        /// CategoriaCliente_IC closes the _IC group. From PianiMPS on, the fields mirror many _IC
        /// filters for the _MPS group, but not all of them: there is no _MPS deposit, document
        /// state, document-date range, customer id or customer category.
        /// </summary>
        string mCategoriaCliente_IC;
        bool mPianiMPS;
        string mArticoloDa_MPS;
        string mArticoloA_MPS;
        bool mConsideraRevisioni_MPS;
        int mIdRevisioneProdottoFinito_MPS;
        string mDescrizione_MPS;
        /// <summary>
        /// Priorita_MPS is int while Priorita_IC is short. Copying _IC into _MPS is implicit, but
        /// the other direction needs an explicit cast and can overflow above 32767.
        /// </summary>
        int mPriorita_MPS;
        string mClasse_MPS;
        string mNumeroDocumentoDa_MPS;
        string mNumeroDocumentoA_MPS;
        DateTime mDataRegistrazioneDa_MPS;
        DateTime mDataRegistrazioneA_MPS;
        DateTime mDataPresuntaConsegnaDa_MPS;
        DateTime mDataPresuntaConsegnaA_MPS;
        /// <summary>
        /// Fields from here on carry neither suffix, so a single value serves whichever group is in
        /// use.
        /// </summary>
        string mCommessa;
        string mSottocommessa;
        string mCausaleAnalitica;
        bool mStopEsplosione;
        bool mConsideraLivelloEsplosione;
        short mLivelloEsplosione;
        /// <summary>
        /// DataRegistrazione is the one date read by GeneraParametriDettagli: all three overloads
        /// copy it into the parameters. If it is never assigned, they pass on DateTime.MinValue.
        /// </summary>
        DateTime mDataRegistrazione;

        /// <summary>
        /// Processing flags. Of these, only PrelievoWIP is read in this class, where it picks the
        /// movement settings for slave rows.
        /// </summary>
        bool mPrelievoWIP;
        bool mValorizzaConsuntivoMP;
        bool mValorizzaConsuntivoFasi;
        bool mRegistraDocumento;
        bool mNumeraDocumento;
        bool mConsideraPercentualiDiScarto;
        bool mWarningBloccanti;

        /// <summary>
        /// Working tables. Selezione and the two negative tables are TempTable1N, and the two
        /// positive ones are plain TempTable. Their setters compare by reference, not by content.
        /// </summary>
        TempTable1N mSelezione;
        TempTable mEsitoPositivo;
        TempTable1N mEsitoNegativo;
        TempTable mListaControlloPositivo;
        TempTable1N mListaControlloNegativo;

        #endregion

        #region DataMember

        /// <summary>
        /// Adds no messages to messageList, so this override reports no validation problem of its
        /// own. For example, a Da bound later than its A bound is not flagged here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Names the wizard states in the order Filtri, Impostazioni, Selezione, ListaControllo,
        /// Esito.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller that edits the returned list does not
            // change what later calls return. Impostazioni is also the Group name used by most
            // DataParameterAttribute properties in this class.
            return new List<string>(new string[] { "Filtri", "Impostazioni", "Selezione", "ListaControllo", "Esito" });
        }
        #endregion

        #region Parametri Elaborazione

        #region ImpegniCliente

        /// <summary>
        /// Boolean for the _IC group, published through DataParameterAttribute in group
        /// Impostazioni. It is stored independently of PianiMPS, so nothing here stops both from
        /// being true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public bool ImpegniCliente
        {
            // The getter returns the backing field as is, with no default substitution. A new
            // entity therefore reports false here until the setter runs with true.
            get { return mImpegniCliente; }
            set
            {
                // Comparing first means that re-assigning the current value fires neither event.
                // On a new entity, setting false is silent because it equals the field's default.
                if (mImpegniCliente != value)
                {
                    // Changing is raised while the old value is still stored, and Changed after
                    // the assignment. Handlers of the first event see the old value, handlers of
                    // the second the new one; swapping these lines would break that.
                    RaiseNotifyPropertyChanging("ImpegniCliente");
                    mImpegniCliente = value;
                    RaiseNotifyPropertyChanged("ImpegniCliente");
                }
            }
        }

        #endregion

        #region ArticoloDa_IC

        /// <summary>
        /// ArticoloDa_IC and ArticoloA_IC carry StringLenAttribute(50) but, unlike most _IC
        /// properties, no DataParameterAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(50)]
        public string ArticoloDa_IC
        {
            get { return mArticoloDa_IC; }
            set
            {
                // For strings, != compares content, so assigning an equal but distinct string
                // instance raises nothing. Null and an empty string count as different, so moving
                // from one to the other raises both events.
                if (mArticoloDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa_IC");
                    mArticoloDa_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloDa_IC");
                }
            }
        }

        #endregion

        #region ArticoloA_IC

        /// <summary>
        /// Upper end of the article range, with the same limit of 50. The setter does not compare
        /// it with ArticoloDa_IC, so an A below Da is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(50)]
        public string ArticoloA_IC
        {
            get { return mArticoloA_IC; }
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

        #endregion

        #region ConsideraRevisioni_IC

        /// <summary>
        /// Boolean paired by name with IdRevisioneProdottoFinito_IC. The two are stored
        /// independently: setting one never changes or clears the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public bool ConsideraRevisioni_IC
        {
            get { return mConsideraRevisioni_IC; }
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

        #endregion

        #region IdRevisioneProdottoFinito_IC

        /// <summary>
        /// An int id whose default on a new entity is 0. Assigning 0 there raises no events because
        /// it equals the stored value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public int IdRevisioneProdottoFinito_IC
        {
            get { return mIdRevisioneProdottoFinito_IC; }
            set
            {
                // Value-type comparison: for example, going from 0 to 5 raises both events, and
                // assigning 5 again raises none.
                if (mIdRevisioneProdottoFinito_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_IC");
                    mIdRevisioneProdottoFinito_IC = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_IC");
                }
            }
        }

        #endregion

        #region Descrizione_IC

        /// <summary>
        /// StringLenAttribute(1024) is the longest limit on this entity, against 50 for articles,
        /// 20 for document numbers and 10 for ClasseOrdine_IC.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [Pellarex.EstroAF.StringLenAttribute(1024)]
        public string Descrizione_IC
        {
            get { return mDescrizione_IC; }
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

        #endregion

        #region Deposito_IC

        /// <summary>
        /// A string with no StringLenAttribute, unlike the article and document-number strings. It
        /// is published in group Impostazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public string Deposito_IC
        {
            get { return mDeposito_IC; }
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

        #endregion

        #region Priorita_IC

        /// <summary>
        /// short, so accepted values run from -32768 to 32767. The _MPS counterpart Priorita_MPS is
        /// int.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public short Priorita_IC
        {
            get { return mPriorita_IC; }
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

        #endregion

        #region NumeroDocumentoDa_IC

        /// <summary>
        /// Document numbers are held as strings, not numbers. This one has StringLenAttribute(20)
        /// and no DataParameterAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(20)]
        public string NumeroDocumentoDa_IC
        {
            get { return mNumeroDocumentoDa_IC; }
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

        #endregion

        #region NumeroDocumentoA_IC

        /// <summary>
        /// Upper end of the document-number range, with the same limit of 20. Like the other A
        /// bounds, it is not checked against its Da bound.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(20)]
        public string NumeroDocumentoA_IC
        {
            get { return mNumeroDocumentoA_IC; }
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

        #endregion

        #region StatoDocumento_IC

        /// <summary>
        /// A plain int rather than an enum, so the setter accepts any int value without a range
        /// check.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public int StatoDocumento_IC
        {
            get { return mStatoDocumento_IC; }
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

        #endregion

        #region DataRegistrazioneDa_IC
        /// <summary>
        /// DataRegistrazioneDa
        ///  Elemento per l'identificazione del periodo da analizzare
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa_IC
        {
            get { return mDataRegistrazioneDa_IC; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind therefore raises no events and keeps the old Kind.
                if (mDataRegistrazioneDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_IC");
                    mDataRegistrazioneDa_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_IC");
                }
            }
        }

        #endregion

        #region DataRegistrazioneA_IC
        /// <summary>
        /// DataRegistrazioneA
        ///  Elemento per l'identificazione del periodo da analizzare
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataRegistrazioneA_IC
        {
            // Its DynamicDate attribute names LastDayOfYear, against FirstDayOfYear on
            // DataRegistrazioneDa_IC. Together they would describe one calendar year wherever
            // those defaults are applied.
            get { return mDataRegistrazioneA_IC; }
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

        #endregion

        #region DataDocumentoDa_IC

        /// <summary>
        /// DynamicDateValues.None gives no named default, unlike the registration dates. Left
        /// unassigned, this property reads DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataDocumentoDa_IC
        {
            get { return mDataDocumentoDa_IC; }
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


        #endregion

        #region DataDocumentoA_IC

        /// <summary>
        /// Same settings as DataDocumentoDa_IC. Nothing in the setters ties the two together, so an
        /// A date earlier than the Da date is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataDocumentoA_IC
        {
            get { return mDataDocumentoA_IC; }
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

        #endregion

        #region DataPresuntaConsegnaDa_IC

        /// <summary>
        /// Start of the expected-delivery date range for the _IC group. Like the document dates, it
        /// uses DynamicDateValues.None.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaDa_IC
        {
            get { return mDataPresuntaConsegnaDa_IC; }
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

        #endregion

        #region DataPresuntaConsegnaA_IC

        /// <summary>
        /// End of the expected-delivery range. It is not compared with DataPresuntaConsegnaDa_IC
        /// when set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaA_IC
        {
            get { return mDataPresuntaConsegnaA_IC; }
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

        #endregion

        #region ClasseOrdine_IC

        /// <summary>
        /// StringLenAttribute(10), the tightest length limit on this entity. It also carries
        /// DataParameterAttribute in group Impostazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [Pellarex.EstroAF.StringLenAttribute(10)]
        public string ClasseOrdine_IC
        {
            get { return mClasseOrdine_IC; }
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

        #endregion

        #region IdAnagrafica_IC

        /// <summary>
        /// An int id with a default of 0. Like the other ids, no check is made that it refers to
        /// anything.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public int IdAnagrafica_IC
        {
            get { return mIdAnagrafica_IC; }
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

        #endregion

        #region CategoriaCliente_IC

        /// <summary>
        /// Last _IC property. It is a string with no StringLenAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public string CategoriaCliente_IC
        {
            get { return mCategoriaCliente_IC; }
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

        #region PianiMPS

        /// <summary>
        /// Boolean for the _MPS group, the counterpart of ImpegniCliente. It is published in group
        /// Impostazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public bool PianiMPS
        {
            get { return mPianiMPS; }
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

        #endregion

        #region ArticoloDa_MPS

        /// <summary>
        /// Like ArticoloDa_IC: StringLenAttribute(50) and no DataParameterAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(50)]
        public string ArticoloDa_MPS
        {
            get { return mArticoloDa_MPS; }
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

        #endregion

        #region ArticoloA_MPS

        /// <summary>
        /// Upper end of the _MPS article range, with the same limit of 50 and no
        /// DataParameterAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(50)]
        public string ArticoloA_MPS
        {
            get { return mArticoloA_MPS; }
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

        #endregion

        #region ConsideraRevisioni_MPS

        /// <summary>
        /// Independent of ConsideraRevisioni_IC; setting one group's flag never touches the
        /// other's.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public bool ConsideraRevisioni_MPS
        {
            get { return mConsideraRevisioni_MPS; }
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

        #endregion

        #region IdRevisioneProdottoFinito_MPS

        /// <summary>
        /// An int id for the _MPS group, defaulting to 0 on a new entity.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public int IdRevisioneProdottoFinito_MPS
        {
            get { return mIdRevisioneProdottoFinito_MPS; }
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

        #endregion

        #region Descrizione_MPS

        /// <summary>
        /// Same limit of 1024 as Descrizione_IC.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [Pellarex.EstroAF.StringLenAttribute(1024)]
        public string Descrizione_MPS
        {
            get { return mDescrizione_MPS; }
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

        #endregion

        #region Priorita_MPS

        /// <summary>
        /// int here against short for Priorita_IC; see the note on the backing field.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public int Priorita_MPS
        {
            get { return mPriorita_MPS; }
            set
            {
                // Plain int comparison, so re-assigning the same number raises no events.
                if (mPriorita_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Priorita_MPS");
                    mPriorita_MPS = value;
                    RaiseNotifyPropertyChanged("Priorita_MPS");
                }
            }
        }

        #endregion

        #region Classe_MPS

        /// <summary>
        /// No StringLenAttribute, unlike ClasseOrdine_IC with its limit of 10.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public string Classe_MPS
        {
            get { return mClasse_MPS; }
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

        #region NumeroDocumentoDa_MPS

        /// <summary>
        /// Same shape as NumeroDocumentoDa_IC: a string limited to 20, with no
        /// DataParameterAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(20)]
        public string NumeroDocumentoDa_MPS
        {
            get { return mNumeroDocumentoDa_MPS; }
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

        #endregion

        #region NumeroDocumentoA_MPS

        /// <summary>
        /// Upper end of the _MPS document-number range, limited to 20.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.StringLenAttribute(20)]
        public string NumeroDocumentoA_MPS
        {
            get { return mNumeroDocumentoA_MPS; }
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

        #endregion

        #region DataRegistrazioneDa_MPS
        /// <summary>
        /// DataRegistrazioneDa
        ///  Elemento per l'identificazione del periodo da analizzare
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa_MPS
        {
            get { return mDataRegistrazioneDa_MPS; }
            set
            {
                // Same DateTime rule as the _IC dates: ticks are compared and Kind is ignored.
                if (mDataRegistrazioneDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_MPS");
                    mDataRegistrazioneDa_MPS = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_MPS");
                }
            }
        }

        #endregion

        #region DataRegistrazioneA_MPS
        /// <summary>
        /// DataRegistrazioneA
        ///  Elemento per l'identificazione del periodo da analizzare
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataRegistrazioneA_MPS
        {
            // LastDayOfYear is named here, paired with FirstDayOfYear on DataRegistrazioneDa_MPS,
            // as in the _IC group.
            get { return mDataRegistrazioneA_MPS; }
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

        #endregion

        #region DataPresuntaConsegnaDa_MPS

        /// <summary>
        /// DynamicDateValues.None; the value stays DateTime.MinValue until assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaDa_MPS
        {
            get { return mDataPresuntaConsegnaDa_MPS; }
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

        #endregion

        #region DataPresuntaConsegnaA_MPS

        /// <summary>
        /// End of the _MPS expected-delivery range. It is not checked against
        /// DataPresuntaConsegnaDa_MPS.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaA_MPS
        {
            get { return mDataPresuntaConsegnaA_MPS; }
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

        #endregion

        #region Commessa

        /// <summary>
        /// A string with no suffix, published in group Impostazioni. It has no StringLenAttribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public string Commessa
        {
            get { return mCommessa; }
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

        #endregion

        #region Sottocommessa

        /// <summary>
        /// Stored independently of Commessa; changing Commessa neither clears nor checks this
        /// value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        #endregion

        #region CausaleAnalitica

        /// <summary>
        /// A separate store from the auto-property CausaleAnaliticaImpostazioni. Neither setter
        /// updates the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        #endregion

        #region StopEsplosione

        /// <summary>
        /// Its DataParameterAttribute carries the Name ConsideraStopEsplosione, which differs from
        /// the property name. When renaming, keep in mind that the two names are separate.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni", Name = "ConsideraStopEsplosione")]
        public bool StopEsplosione
        {
            get { return mStopEsplosione; }
            set
            {
                if (mStopEsplosione != value)
                {
                    RaiseNotifyPropertyChanging("StopEsplosione");
                    mStopEsplosione = value;
                    RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
        }

        #endregion

        #region ConsideraLivelloEsplosione

        /// <summary>
        /// Boolean paired by name with LivelloEsplosione. The two are stored separately, and
        /// neither setter changes the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni", Name = "")]
        public bool ConsideraLivelloEsplosione
        {
            get { return mConsideraLivelloEsplosione; }
            set
            {
                if (mConsideraLivelloEsplosione != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraLivelloEsplosione");
                    mConsideraLivelloEsplosione = value;
                    RaiseNotifyPropertyChanged("ConsideraLivelloEsplosione");
                }
            }
        }

        #endregion

        #region LivelloEsplosione

        /// <summary>
        /// A short with a default of 0. The setter checks neither the sign nor an upper bound.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni", Name = "")]
        public short LivelloEsplosione
        {
            get { return mLivelloEsplosione; }
            set
            {
                if (mLivelloEsplosione != value)
                {
                    RaiseNotifyPropertyChanging("LivelloEsplosione");
                    mLivelloEsplosione = value;
                    RaiseNotifyPropertyChanged("LivelloEsplosione");
                }
            }
        }

        #endregion

        #region DataRegistrazione
        /// <summary>
        /// DataRegistrazione
        ///  Elemento per l'identificazione della data registrazione dei documenti generati
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            // DynamicDate names AppDate as its default. Every GeneraParametriDettagli overload
            // copies this value into the parameters they build.
            get { return mDataRegistrazione; }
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

        #endregion


        #region PrelievoWIP

        /// <summary>
        /// No DataParameterAttribute. The slave overload of GeneraParametriDettagli reads it: when
        /// true it uses the WIP settings, when false the versamento settings. Changing it affects
        /// only parameters built afterwards; objects already returned keep the values they were
        /// given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PrelievoWIP
        {
            get { return mPrelievoWIP; }
            set
            {
                if (mPrelievoWIP != value)
                {
                    RaiseNotifyPropertyChanging("PrelievoWIP");
                    mPrelievoWIP = value;
                    RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }

        #endregion

        #region ValorizzaConsuntivoMP

        /// <summary>
        /// Notifying boolean with DataMember only and no DataParameterAttribute. It is not read by
        /// the methods of this class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ValorizzaConsuntivoMP
        {
            get { return mValorizzaConsuntivoMP; }
            set
            {
                if (mValorizzaConsuntivoMP != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivoMP");
                    mValorizzaConsuntivoMP = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivoMP");
                }
            }
        }

        #endregion

        #region ValorizzaConsuntivoFasi

        /// <summary>
        /// Same shape as ValorizzaConsuntivoMP; the two flags are independent of each other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ValorizzaConsuntivoFasi
        {
            get { return mValorizzaConsuntivoFasi; }
            set
            {
                if (mValorizzaConsuntivoFasi != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivoFasi");
                    mValorizzaConsuntivoFasi = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivoFasi");
                }
            }
        }

        #endregion

        #region RegistraDocumento

        /// <summary>
        /// Boolean with DataMember only. Its setter follows the same compare-and-notify rule as the
        /// others.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RegistraDocumento
        {
            get { return mRegistraDocumento; }
            set
            {
                if (mRegistraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        #endregion

        #region NumeraDocumento

        /// <summary>
        /// Stored separately from RegistraDocumento; setting one has no effect on the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NumeraDocumento
        {
            get { return mNumeraDocumento; }
            set
            {
                if (mNumeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        #endregion

        #region ConsideraPercentualiDiScarto

        /// <summary>
        /// Published in group Impostazioni. The methods of this class do not apply any scrap
        /// percentage.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Impostazioni", Name = "")]
        public bool ConsideraPercentualiDiScarto
        {
            get { return mConsideraPercentualiDiScarto; }
            set
            {
                if (mConsideraPercentualiDiScarto != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraPercentualiDiScarto");
                    mConsideraPercentualiDiScarto = value;
                    RaiseNotifyPropertyChanged("ConsideraPercentualiDiScarto");
                }
            }
        }

        #endregion



        #region WarningBloccanti

        /// <summary>
        /// The only property whose DataParameterAttribute uses group Selezioni; all the other
        /// grouped properties use Impostazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.DataParameterAttribute(Group = "Selezioni", Name = "")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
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

        #endregion

        #region Selezione

        /// <summary>
        /// The selection table is a TempTable1N, like the negative result tables.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable1N Selezione
        {
            get { return mSelezione; }
            set
            {
                // Reference comparison: a new table instance with identical rows still raises both
                // events, while rows changed inside the current instance raise none.
                if (ReferenceEquals(mSelezione, value) != true)
                {
                    RaiseNotifyPropertyChanging("Selezione");
                    mSelezione = value;
                    RaiseNotifyPropertyChanged("Selezione");
                }
            }
        }

        #endregion

        #region EsitoPositivo
        /// <summary>
        /// EsitoPositivo
        ///  Messaggio di esito positivo [0-1]
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable EsitoPositivo
        {
            // The getter returns the stored instance itself, so a caller that edits its rows edits
            // the entity's table.
            get { return mEsitoPositivo; }
            set
            {
                // Reference comparison, as for Selezione. Assigning null over a table raises both
                // events; assigning null again raises none.
                if (ReferenceEquals(mEsitoPositivo, value) != true)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        #endregion

        #region EsitoNegativo
        /// <summary>
        /// EsitoNegativo [1-n]
        ///  Lista di errori e warning segnalati dall'elaborazione
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable1N EsitoNegativo
        {
            // As a DataMember this table is part of the data contract. It travels with the entity
            // when the entity is serialized.
            get { return mEsitoNegativo; }
            // Replacing the table raises both events only when the new reference differs from the
            // stored one.
            set
            {
                if (ReferenceEquals(mEsitoNegativo, value) != true)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        #endregion

        #region ListaControlloPositivo

        /// <summary>
        /// Unlike EsitoNegativo, this table has no DataMember attribute and is left out of the
        /// serialized entity.
        /// </summary>
        public TempTable ListaControlloPositivo
        {
            // Same reference-based getter and setter pattern as the other tables.
            get { return mListaControlloPositivo; }
            set
            {
                if (ReferenceEquals(mListaControlloPositivo, value) != true)
                {
                    RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        #endregion

        #region ListaControlloNegativo

        /// <summary>
        /// A TempTable1N with DataMember, so it is serialized, whereas ListaControlloPositivo is
        /// not.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable1N ListaControlloNegativo
        {
            get { return mListaControlloNegativo; }
            set
            {
                if (ReferenceEquals(mListaControlloNegativo, value) != true)
                {
                    RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        #endregion

        /// <summary>
        /// Auto-properties from here on raise no change events. A binding that waits for
        /// notifications will not see assignments to them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable TabellaDettagliMovimentazioneMaster { get; set; }

        /// <summary>
        /// Counterpart of TabellaDettagliMovimentazioneMaster for slave rows, also serialized
        /// through DataMember.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable TabellaDettagliMovimentazioneSlave { get; set; }


        #region ListaControllo

        /// <summary>
        /// Shares its name with the ListaControllo wizard state, but it is a plain serialized
        /// boolean and raises no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ListaControllo { get; set; }

        #endregion

        #region DaRicalcolare

        /// <summary>
        /// A plain serialized boolean with no notification on change.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DaRicalcolare { get; set; }

        #endregion

        #region RigaMasterModificata
        /// <summary>
        /// RigaMasterModificata
        ///  Riga del documento che viene modificata dall'utente nella lista di controllo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProprietaRigaModificataGenerazioneOrdini RigaMasterModificata { get; set; }

        #endregion

        #region RigaSlaveModificata
        /// <summary>
        /// RigaSlaveModificata
        ///  Riga del documento che viene modificata dall'utente nella lista di controllo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProprietaRigaModificataGenerazioneOrdini RigaSlaveModificata { get; set; }

        #endregion

        #region CausaleCaricoMPWIP

        /// <summary>
        /// When PrelievoWIP is true, the slave overload copies this into Causale1.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CausaleCaricoMPWIP { get; set; }

        #endregion

        #region CausaleCaricoMPWIP_MovimentoDaDepositoADeposito

        /// <summary>
        /// Copied into Causale1_MovimentoDaDepositoADeposito for slave rows when PrelievoWIP is
        /// true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CausaleCaricoMPWIP_MovimentoDaDepositoADeposito { get; set; }

        #endregion

        #region CausaleCaricoMPWIP_FlagQtaDisponibile

        /// <summary>
        /// A Segno value copied into Causale1_FlagQtaDisponibile for slave rows when PrelievoWIP is
        /// true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.Enum.Segno CausaleCaricoMPWIP_FlagQtaDisponibile { get; set; }

        #endregion

        #region DepositoWIP

        /// <summary>
        /// Becomes Deposito1 for slave rows when PrelievoWIP is true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DepositoWIP { get; set; }

        #endregion

        #region DepositoWIP_GestisceUbicazioni

        /// <summary>
        /// Travels with DepositoWIP into Deposito1_GestisceUbicazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositoWIP_GestisceUbicazioni { get; set; }

        #endregion

        #region DepositoWIP_NumeroCoordinate

        /// <summary>
        /// A short copied into Deposito1_NumeroCoordinate alongside DepositoWIP.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short DepositoWIP_NumeroCoordinate { get; set; }

        #endregion

        #region CausaleScaricoPrelievoWIP

        /// <summary>
        /// When PrelievoWIP is true, this becomes Causale2, the second movement of a slave row.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CausaleScaricoPrelievoWIP { get; set; }

        #endregion

        #region CausaleScaricoPrelievoWIP_MovimentoDaDepositoADeposito

        /// <summary>
        /// Copied into Causale2_MovimentoDaDepositoADeposito for slave rows when PrelievoWIP is
        /// true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CausaleScaricoPrelievoWIP_MovimentoDaDepositoADeposito { get; set; }

        #endregion

        #region CausaleScaricoPrelievoWIP_FlagQtaDisponibile

        /// <summary>
        /// Copied into Causale2_FlagQtaDisponibile for slave rows when PrelievoWIP is true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.Enum.Segno CausaleScaricoPrelievoWIP_FlagQtaDisponibile { get; set; }

        #endregion

        #region DepositoCaricoPF

        /// <summary>
        /// Used as Deposito1 by the master overload that builds from the selection row alone. The
        /// morphing-result overload takes the deposit from the morphed row instead.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DepositoCaricoPF { get; set; }

        #endregion

        #region DepositoCaricoPF_GestisceUbicazioni

        /// <summary>
        /// Copied into Deposito1_GestisceUbicazioni together with DepositoCaricoPF.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DepositoCaricoPF_GestisceUbicazioni { get; set; }

        #endregion

        #region DepositoCaricoPF_NumeroCoordinate

        /// <summary>
        /// A short copied into Deposito1_NumeroCoordinate together with DepositoCaricoPF.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short DepositoCaricoPF_NumeroCoordinate { get; set; }

        #endregion

        #region CausaleScaricoVersamento

        /// <summary>
        /// Becomes Causale1 for slave rows when PrelievoWIP is false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CausaleScaricoVersamento { get; set; }

        #endregion

        #region CausaleScaricoVersamento_MovimentoDaDepositoADeposito

        /// <summary>
        /// Copied into Causale1_MovimentoDaDepositoADeposito for slave rows when PrelievoWIP is
        /// false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CausaleScaricoVersamento_MovimentoDaDepositoADeposito { get; set; }

        #endregion

        #region CausaleScaricoVersamento_FlagQtaDisponibile

        /// <summary>
        /// A Segno value copied into Causale1_FlagQtaDisponibile for slave rows when PrelievoWIP is
        /// false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.Enum.Segno CausaleScaricoVersamento_FlagQtaDisponibile { get; set; }

        #endregion

        #region CausaleAnaliticaImpostazioni

        /// <summary>
        /// Separate from the notifying CausaleAnalitica property; the two values are never
        /// synchronized here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CausaleAnaliticaImpostazioni { get; set; }

        #endregion

        #region AbilitaGestioneDateValidita

        /// <summary>
        /// Serialized boolean with no notification. No method in this class reads it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AbilitaGestioneDateValidita { get; set; }

        #endregion

        #region GestioneRevisioni

        /// <summary>
        /// Serialized boolean, independent of the ConsideraRevisioni flags of both groups.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool GestioneRevisioni { get; set; }

        #endregion

        #region DettagliMovimentazioneObbligatoriTestaOP

        /// <summary>
        /// Read only by the overload that takes a morphing result, which copies it into
        /// DettagliMovimentazioneObbligatori.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DettagliMovimentazioneObbligatoriTestaOP { get; set; }

        #endregion

        #region CaricaDettagliAutomaticiTestaOP

        /// <summary>
        /// Also read only by the morphing-result overload, which copies it into
        /// CaricaDettagliAutomatici.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CaricaDettagliAutomaticiTestaOP { get; set; }

        #endregion

        /// <summary>
        /// Serialized boolean with no change notification, like the other auto-properties.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ModificaQtaRigaQtaDettagli { get; set; }        
        #endregion

        #region Metodi Pubblici

        /// <summary>
        /// Metodo per la creazione del ParametriDettagliGenerazioneOrdini relativi alla
        /// riga del documeto MASTER
        /// </summary>
        /// <param name="rigaSelezioneMaster"></param>
        /// <param name="rigaDocumentoMorphingResult"></param>
        /// <returns>ParametriDettagliGenerazioneOrdini</returns>
        public ParametriDettagliGenerazioneOrdini GeneraParametriDettagli(RigaDocumentoSelezioniMaster rigaSelezioneMaster, RigaDocumentoMorphingResult rigaDocumentoMorphingResult)
        {
            // Builds master-row parameters from a row already produced by morphing. Most row data
            // comes from rigaC, the morphed document row; only the document type and the quantity
            // come from the selection row.
            ParametriDettagliGenerazioneOrdini parametri = new ParametriDettagliGenerazioneOrdini();
            // A null rigaDocumentoMorphingResult throws NullReferenceException here. A null
            // RigaDocumento throws at the first rigaC access below.
            RigaDocumentoBase rigaC = rigaDocumentoMorphingResult.RigaDocumento;

            // Fixed flags: master role, editable, and marked as coming from morphing, from import
            // and from order-generation morphing.
            parametri.TipoMasterSlave = Pellarex.Enum.TipoMasterSlave.Master;
            parametri.DettagliMovimentazione = rigaDocumentoMorphingResult.DettagliMovimentazione;
            parametri.IsReadOnly = false;
            // The family is derived from the selection row's TipoDocumento by
            // UtilityGestionale.TipoFamiglia, the same document type assigned to TipoDocumento
            // below.
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(rigaSelezioneMaster.TipoDocumento);
            parametri.FromMorphing = true;
            parametri.FromImportazione = true;
            parametri.FromMorphingGenerazioneOrdini = true;

            parametri.TipoDocumento = rigaSelezioneMaster.TipoDocumento;
            // IdDocumento and IdRiga point at the morphed row's document. The other two overloads
            // set IdDocumento to 0 instead.
            parametri.IdDocumento = rigaC.IdDocumento;
            // Taken from the entity, so every row built in one pass shares the same registration
            // date.
            parametri.DataRegistrazione = this.DataRegistrazione;
            parametri.IdRiga = rigaC.IdRiga;
            parametri.Articolo = rigaC.Articolo;

            // The quantity comes from the selection, and QuantitaBase gets the same number while
            // FattoreConversione is copied from rigaC. With QuantitaDaProdurre 10 and a factor of
            // 2, Quantita and QuantitaBase are both 10 and FattoreConversione is 2; the slave
            // overload would give a base of 20.
            parametri.Quantita = rigaSelezioneMaster.QuantitaDaProdurre;
            parametri.QuantitaBase = rigaSelezioneMaster.QuantitaDaProdurre;
            parametri.FattoreConversione = rigaC.FattoreConversione;
            parametri.FattoreConversioneVariabile = rigaC.FattoreConversioneVariabile;
            parametri.UnitaMisura = rigaC.UnitaMisura;
            parametri.UnitaMisuraBase = rigaC.UnitaMisuraBase;
            parametri.ValoreUnitario = rigaC.ValoreUnitario;

            // The causal code comes from rigaC, but its available-quantity flag is forced to
            // Positivo whatever rigaC holds.
            parametri.Causale1 = rigaC.Causale1;
            parametri.Causale1_FlagQtaDisponibile = Pellarex.Enum.Segno.Positivo;

            // The first deposit keeps rigaC's location handling and coordinate count, so location
            // details follow the morphed row.
            parametri.Deposito1 = rigaC.Deposito1;
            parametri.Deposito1_GestisceUbicazioni = rigaC.Deposito1_GestisceUbicazioni;
            parametri.Deposito1_NumeroCoordinate = rigaC.Deposito1_NumeroCoordinate;

            // Unlike causal 1, all three causal-2 settings are copied from rigaC, including its
            // own flag.
            parametri.Causale2 = rigaC.Causale2;
            parametri.Causale2_MovimentoDaDepositoADeposito = rigaC.Causale2_MovimentoDaDepositoADeposito;
            parametri.Causale2_FlagQtaDisponibile = rigaC.Causale2_FlagQtaDisponibile;

            parametri.Deposito2 = rigaC.Deposito2;
            parametri.Deposito2_GestisceUbicazioni = rigaC.Deposito2_GestisceUbicazioni;
            parametri.Deposito2_NumeroCoordinate = rigaC.Deposito2_NumeroCoordinate;

            // Lot settings are copied as a block from rigaC.
            parametri.GestitoLotti = rigaC.GestitoLotti;
            parametri.LottiAutomatici = rigaC.LottiAutomatici;
            parametri.LottiCaricoAutomatico = rigaC.LottiCaricoAutomatico;
            parametri.LottiScaricoAutomatico = rigaC.LottiScaricoAutomatico;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaC.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaC.ClasseNumerazioneLotti;

            // Serial-number settings are copied from rigaC, including the MatricolaEsterna pair
            // that only this overload sets.
            parametri.GestitoMatricole = rigaC.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaC.MatricoleAutomatiche;
            parametri.MatricoleCaricoAutomatico = rigaC.MatricoleCaricoAutomatico;
            parametri.MatricoleScaricoAutomatico = rigaC.MatricoleScaricoAutomatico;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaC.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaC.ClasseNumerazioneMatricole;
            parametri.MatricolaEsterna = rigaC.MatricolaEsterna;
            parametri.MatricolaEsternaObbligatoria = rigaC.MatricolaEsternaObbligatoria;

            // Variant settings are copied from rigaC.
            parametri.GestitoVarianti = rigaC.GestitoVarianti;
            parametri.NumeroVarianti = rigaC.NumeroVarianti;

            // The link fields repeat IdDocumento and IdRiga from rigaC, paired with the
            // selection's TipoDocumento. The other overloads set TipoDocumentoCollegato to Nessuno
            // and no link ids.
            parametri.IdDocumentoCollegato = rigaC.IdDocumento;
            parametri.IdRigaDocumentoCollegata = rigaC.IdRiga;
            parametri.TipoDocumentoCollegato = rigaSelezioneMaster.TipoDocumento;

            // Only this overload passes on the TestaOP settings, so the entity must hold them
            // before this call.
            parametri.DettagliMovimentazioneObbligatori = this.DettagliMovimentazioneObbligatoriTestaOP;
            parametri.CaricaDettagliAutomatici = this.CaricaDettagliAutomaticiTestaOP;

            // A new parameters object is returned on every call.
            return parametri;
        }

        /// <summary>
        /// Metodo per la creazione del ParametriDettagliGenerazioneOrdini relativi alla
        /// riga del documeto MASTER
        /// </summary> 
        /// <param name="rigaSelezioneMaster"></param>
        /// <param name="dettagliMovimentazione"></param>
        /// <returns>ParametriDettagliGenerazioneOrdini</returns>
        public ParametriDettagliGenerazioneOrdini GeneraParametriDettagli(RigaDocumentoSelezioniMaster rigaSelezioneMaster, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione)
        {
            // Builds master-row parameters straight from the selection row, with no existing
            // document: IdDocumento is 0 and the deposit comes from the entity's DepositoCaricoPF
            // settings.
            ParametriDettagliGenerazioneOrdini parametri = new ParametriDettagliGenerazioneOrdini();

            parametri.TipoMasterSlave = Pellarex.Enum.TipoMasterSlave.Master;
            // Unlike the morphing overload, RelationInfo and Sequenza are carried over from the
            // selection row.
            parametri.DettagliMovimentazione = dettagliMovimentazione;
            parametri.RelationInfo = rigaSelezioneMaster.RelationInfo;
            parametri.Sequenza = rigaSelezioneMaster.Sequenza;
            parametri.IsReadOnly = false;
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(rigaSelezioneMaster.TipoDocumento);
            parametri.FromMorphing = true;
            parametri.FromMorphingGenerazioneOrdini = true;
            parametri.FromImportazione = true;

            parametri.TipoDocumento = rigaSelezioneMaster.TipoDocumento;
            // 0 marks parameters not tied to a saved document; IdRiga still comes from the
            // selection row.
            parametri.IdDocumento = 0;
            parametri.DataRegistrazione = this.DataRegistrazione;
            parametri.IdRiga = rigaSelezioneMaster.IdRiga;
            parametri.Articolo = rigaSelezioneMaster.Articolo;

            // FattoreConversione is forced to 1 and UnitaMisuraBase to UnitaMisura, so equal
            // Quantita and QuantitaBase stay consistent. For example, QuantitaDaProdurre 10 gives
            // 10, 10 and a factor of 1.
            parametri.Quantita = rigaSelezioneMaster.QuantitaDaProdurre;
            parametri.QuantitaBase = rigaSelezioneMaster.QuantitaDaProdurre;
            parametri.FattoreConversione = decimal.One;
            parametri.FattoreConversioneVariabile = false;
            parametri.UnitaMisura = rigaSelezioneMaster.UnitaMisura;
            parametri.UnitaMisuraBase = rigaSelezioneMaster.UnitaMisura;
            parametri.ValoreUnitario = rigaSelezioneMaster.ValoreUnitario;

            // Causal 1 is fixed as a movement that is not deposit-to-deposit, with a positive
            // available-quantity flag.
            parametri.Causale1_MovimentoDaDepositoADeposito = false;
            parametri.Causale1_FlagQtaDisponibile = Pellarex.Enum.Segno.Positivo;

            // The deposit and its location settings come from the entity, not from the row, so all
            // master rows built this way use the same deposit.
            parametri.Deposito1 = this.DepositoCaricoPF;
            parametri.Deposito1_GestisceUbicazioni = this.DepositoCaricoPF_GestisceUbicazioni;
            parametri.Deposito1_NumeroCoordinate = this.DepositoCaricoPF_NumeroCoordinate;

            // Lot settings are copied from the selection row.
            parametri.GestitoLotti = rigaSelezioneMaster.GestitoLotti;
            parametri.LottiAutomatici = rigaSelezioneMaster.LottiAutomatici;
            parametri.LottiCaricoAutomatico = rigaSelezioneMaster.LottiCaricoAutomatico;
            parametri.LottiScaricoAutomatico = rigaSelezioneMaster.LottiScaricoAutomatico;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaSelezioneMaster.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaSelezioneMaster.ClasseNumerazioneLotti;

            // Serial-number settings are copied from the selection row; the MatricolaEsterna
            // fields are left as the new object has them.
            parametri.GestitoMatricole = rigaSelezioneMaster.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaSelezioneMaster.MatricoleAutomatiche;
            parametri.MatricoleCaricoAutomatico = rigaSelezioneMaster.MatricoleCaricoAutomatico;
            parametri.MatricoleScaricoAutomatico = rigaSelezioneMaster.MatricoleScaricoAutomatico;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaSelezioneMaster.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaSelezioneMaster.ClasseNumerazioneMatricole;

            // Variant settings are copied from the selection row.
            parametri.GestitoVarianti = rigaSelezioneMaster.GestitoVarianti;
            parametri.NumeroVarianti = rigaSelezioneMaster.NumeroVarianti;

            // Nessuno records that these parameters link to no other document.
            parametri.TipoDocumentoCollegato = Pellarex.Enum.TipologiaDocumento.Nessuno;

            // A new parameters object is returned on every call.
            return parametri;
        }

        /// <summary>
        /// Metodo per la creazione del ParametriDettagliGenerazioneOrdini relativi alla
        /// riga del documeto SLAVE
        /// </summary>
        /// <param name="rigaSelezioneSlave"></param>
        /// <param name="dettagliMovimentazione"></param>
        /// <param name="tipoDocumento"></param>
        /// <returns>ParametriDettagliGenerazioneOrdini</returns>
        public ParametriDettagliGenerazioneOrdini GeneraParametriDettagli(RigaDocumentoSelezioniSlave rigaSelezioneSlave, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione, Pellarex.Enum.TipologiaDocumento tipoDocumento)
        {
            // Builds slave-row parameters. The document type comes from the tipoDocumento
            // argument, not from the row, and it drives both TipoDocumento and TipoFamiglia.
            ParametriDettagliGenerazioneOrdini parametri = new ParametriDettagliGenerazioneOrdini();

            // Marked as slave; RelationInfo and Sequenza come from the slave row, as in the second
            // master overload.
            parametri.TipoMasterSlave = Pellarex.Enum.TipoMasterSlave.Slave;
            parametri.DettagliMovimentazione = dettagliMovimentazione;
            parametri.RelationInfo = rigaSelezioneSlave.RelationInfo;
            parametri.Sequenza = rigaSelezioneSlave.Sequenza;
            parametri.IsReadOnly = false;
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(tipoDocumento);
            parametri.FromMorphing = true;
            parametri.FromMorphingGenerazioneOrdini = true;
            // This is the only overload that sets FromImportazione to false; both master overloads
            // set it to true.
            parametri.FromImportazione = false;

            parametri.TipoDocumento = tipoDocumento;
            // 0 means no saved document; IdRiga and Articolo come from the slave row.
            parametri.IdDocumento = 0;
            parametri.DataRegistrazione = this.DataRegistrazione;
            parametri.IdRiga = rigaSelezioneSlave.IdRiga;
            parametri.Articolo = rigaSelezioneSlave.Articolo;

            parametri.Quantita = rigaSelezioneSlave.QuantitaDaProdurre;
            // Here QuantitaBase is scaled by the row's conversion factor. With QuantitaDaProdurre
            // 4 and FattoreConversione 2.5, Quantita is 4 and QuantitaBase is 10.
            parametri.QuantitaBase = rigaSelezioneSlave.QuantitaDaProdurre * rigaSelezioneSlave.FattoreConversione;
            parametri.FattoreConversione = rigaSelezioneSlave.FattoreConversione;
            parametri.FattoreConversioneVariabile = rigaSelezioneSlave.FattoreConversioneVariabile;
            parametri.UnitaMisura = rigaSelezioneSlave.UnitaMisura;
            parametri.UnitaMisuraBase = rigaSelezioneSlave.UnitaMisuraBase;
            parametri.ValoreUnitario = rigaSelezioneSlave.ValoreUnitario;

            // The branch follows the entity-wide PrelievoWIP flag, not any value in
            // rigaSelezioneSlave, so every slave row built while the flag is unchanged takes the
            // same branch.
            if (this.PrelievoWIP)
            {
                // Se la riga è stata marcata come Prelevata da WIP uso questi parametri per il movimento
                parametri.Causale1 = this.CausaleCaricoMPWIP;
                // The first movement uses the WIP load causal and the DepositoWIP settings from
                // the entity.
                parametri.Causale1_MovimentoDaDepositoADeposito = this.CausaleCaricoMPWIP_MovimentoDaDepositoADeposito;
                parametri.Causale1_FlagQtaDisponibile = this.CausaleCaricoMPWIP_FlagQtaDisponibile;

                parametri.Deposito1 = this.DepositoWIP;
                parametri.Deposito1_GestisceUbicazioni = this.DepositoWIP_GestisceUbicazioni;
                parametri.Deposito1_NumeroCoordinate = this.DepositoWIP_NumeroCoordinate;

                // The second movement uses the WIP pick causal, also taken from the entity.
                parametri.Causale2 = this.CausaleScaricoPrelievoWIP;
                parametri.Causale2_MovimentoDaDepositoADeposito = this.CausaleScaricoPrelievoWIP_MovimentoDaDepositoADeposito;
                parametri.Causale2_FlagQtaDisponibile = this.CausaleScaricoPrelievoWIP_FlagQtaDisponibile;

                // Deposito2 is the row's DepositoProvenienza, with GestisceUbicazioni and
                // NumeroCoordinate taken from the row's Deposito1_ fields.
                parametri.Deposito2 = rigaSelezioneSlave.DepositoProvenienza;
                parametri.Deposito2_GestisceUbicazioni = rigaSelezioneSlave.Deposito1_GestisceUbicazioni;
                parametri.Deposito2_NumeroCoordinate = rigaSelezioneSlave.Deposito1_NumeroCoordinate;
            }
            else
            {
                // Se la riga NON è stata marcata come Prelevata da WIP uso questi parametri per 
                // il movimento di uno SCARICO VERSAMENTO

                parametri.Causale1 = this.CausaleScaricoVersamento;
                // Only one movement is filled on this branch; the causal-2 and deposit-2 fields
                // keep whatever the new object starts with.
                parametri.Causale1_MovimentoDaDepositoADeposito = this.CausaleScaricoVersamento_MovimentoDaDepositoADeposito;
                parametri.Causale1_FlagQtaDisponibile = this.CausaleScaricoVersamento_FlagQtaDisponibile;

                // Il documento di scarico versamento riguarda solo componenti (Acquisto o C/Lav)
                // comunque vuole l'indicazione del deposito anche se non verrà aggiornata alcuna giacenza
                parametri.Deposito1 = rigaSelezioneSlave.DepositoProvenienza;
                // Deposito1 takes the row's DepositoProvenienza with its location settings, the
                // same source the WIP branch uses for Deposito2.
                parametri.Deposito1_GestisceUbicazioni = rigaSelezioneSlave.Deposito1_GestisceUbicazioni;
                parametri.Deposito1_NumeroCoordinate = rigaSelezioneSlave.Deposito1_NumeroCoordinate;
            }

            // Lot settings are copied from the slave row on both branches.
            parametri.GestitoLotti = rigaSelezioneSlave.GestitoLotti;
            parametri.LottiAutomatici = rigaSelezioneSlave.LottiAutomatici;
            parametri.LottiCaricoAutomatico = rigaSelezioneSlave.LottiCaricoAutomatico;
            parametri.LottiScaricoAutomatico = rigaSelezioneSlave.LottiScaricoAutomatico;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaSelezioneSlave.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaSelezioneSlave.ClasseNumerazioneLotti;

            // Serial-number settings are copied from the slave row.
            parametri.GestitoMatricole = rigaSelezioneSlave.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaSelezioneSlave.MatricoleAutomatiche;
            parametri.MatricoleCaricoAutomatico = rigaSelezioneSlave.MatricoleCaricoAutomatico;
            parametri.MatricoleScaricoAutomatico = rigaSelezioneSlave.MatricoleScaricoAutomatico;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaSelezioneSlave.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaSelezioneSlave.ClasseNumerazioneMatricole;

            // Variant settings are copied from the slave row.
            parametri.GestitoVarianti = rigaSelezioneSlave.GestitoVarianti;
            parametri.NumeroVarianti = rigaSelezioneSlave.NumeroVarianti;


            // As in the second master overload, no linked document is recorded.
            parametri.TipoDocumentoCollegato = Pellarex.Enum.TipologiaDocumento.Nessuno;

            // A new parameters object is returned on every call, independent of any earlier
            // result.
            return parametri;
        }

        #endregion
    }
}
