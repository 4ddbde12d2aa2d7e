/*
 * Holds the state of a multi-step document-processing wizard: filter criteria, the operations to
 * run on the matching documents, and the tables for selection, simulation and outcome. The wizard
 * moves through five named states, and validation checks different things depending on which state
 * is current. Every property backed by an m-prefixed field uses the same setter pattern: it
 * compares the new value to the stored one and, only when they differ, raises a changing
 * notification, stores the value, then raises a changed notification. A second type describes one
 * temp-table row carrying a counterparty's header data.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Wizard entity serialized as a data contract; the base class receives its state names from
    /// GetEntityStates and its validation rules from OnIsValid.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniDifferiteOperativiEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Backing fields for the properties below, all at their type defaults until a setter runs:
        /// zero for ints and enums, false for bools, DateTime.MinValue for dates, and null for
        /// strings and tables.
        /// </summary>
        private int mIdStatoSalvato;
        private string mDescrizioneStato;
        private TipoAnagrafica mTipoAnagrafica;
        private TipoFamigliaDocumento mTipoFamiglia;
        private TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// The Da/A pairs hold the two ends of each filter range: document date here, document
        /// number next, and registration date further down.
        /// </summary>
        private DateTime mDaDataDocumento;
        private DateTime mADataDocumento;
        private string mDaNumeroDocumento;
        private string mANumeroDocumento;
        private int mControparte;
        private string mProprieta;
        private string mNumerazione;
        private DateTime mDaDataRegistrazione;
        private DateTime mADataRegistrazione;
        private bool mIncludiControparteBloccata;
        private bool mEscludiGiaNumerati;
        private bool mEscludiGiaRegistrati;
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottocommessa;
        /// <summary>
        /// The four operation flags NumerazioneDocumento, RegistrazioneDocumento,
        /// RegistrazioneMagazzino and ChiusuraDocumento are what OnIsValid requires at least one of
        /// while in the Filtri state.
        /// </summary>
        private bool mNumerazioneDocumento;
        private bool mRegistrazioneDocumento;
        private bool mRegistrazioneMagazzino;
        private bool mWarningBloccanti;
        private bool mIncludiClientiFidoBloccante;
        private bool mChiusuraDocumento;
        /// <summary>
        /// Result holders for the later wizard steps; they stay null until something assigns them.
        /// </summary>
        private TempTable1N mSelezioneDocumenti;
        private TempTable1N mSimulazione;
        private TempTable mEsitoPositivo;
        private AbstractPagedData1N mEsitoNegativo;

        /// <summary>
        /// WarningBloccanti is the only field given a non-default starting value. It is set through
        /// its setter, so because the field starts false, a changing/changed notification pair
        /// fires during construction.
        /// </summary>
        public OperazioniDifferiteOperativiEntity()
        {
            WarningBloccanti = true;
        }

        /// <summary>
        /// Plain auto-property that raises no notifications. SetOperazioniDocumenti reads from its
        /// argument and does not assign this property, so the two are not kept in sync by this
        /// class.
        /// </summary>
        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti { get; set; }

        /// <summary>
        /// Adds messages to messageList and never throws or returns a result. The document-type
        /// check runs in every state; the operation check runs only when CurrentState equals
        /// "Filtri" exactly. Example: in Filtri with TipoDocumento still at 0 and all four
        /// operation flags false, two messages are added. WarningBloccanti and
        /// IncludiClientiFidoBloccante do not count as operations.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // 0 is the default value of the enum, so this catches a document type that was never
            // set.
            if (TipoDocumento == 0)
                messageList.Add(new MessageItem("Impostare il Tipo Documento", -1));
            // Ordinal string comparison: the literal must match the state name returned by
            // GetEntityStates exactly, including case.
            if (CurrentState == "Filtri")
            {
                if (!NumerazioneDocumento && !RegistrazioneDocumento && !RegistrazioneMagazzino && !ChiusuraDocumento)
                {
                    messageList.Add(new MessageItem("Impostare almeno una operazione da effettuare sui documenti.", -1));
                }
            }
        }

        /// <summary>
        /// A new list is built on each call, so a caller that modifies the returned list does not
        /// affect later calls. "Filtri" here is the same name OnIsValid tests.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Copies three operation flags from the argument. ChiusuraDocumento is left as it was. A
        /// null argument throws NullReferenceException on the first read. Each assignment goes
        /// through a setter, so a notification fires only for flags whose value actually changes.
        /// The method is virtual, so a derived entity can replace the mapping.
        /// </summary>
        public virtual void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            NumerazioneDocumento = operazioniDocumento.NumeraDocumento;
            RegistrazioneDocumento = operazioniDocumento.RegistraDocumento;
            RegistrazioneMagazzino = operazioniDocumento.RegistraMagazzino;
        }

        /// <summary>
        /// Exposed as a Filtri-group parameter under the name IdOperazioniDifferite, not under the
        /// property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "IdOperazioniDifferite")]
        public int IdStatoSalvato
        {
            get
            {
                return this.mIdStatoSalvato;
            }

            set
            {
                // Changing is raised before the store, so handlers still see the old value;
                // changed is raised after it. Assigning the current value raises nothing.
                if (((this.mIdStatoSalvato != value)))
                {
                    this.RaiseNotifyPropertyChanging("IdStatoSalvato");
                    this.mIdStatoSalvato = value;
                    this.RaiseNotifyPropertyChanged("IdStatoSalvato");
                }
            }
        }

        /// <summary>
        /// Serialized but carries no DataParameter attribute, so it is not among the Filtri-group
        /// parameters.
        /// </summary>
        [DataMember]
        public string DescrizioneStato
        {
            get
            {
                return this.mDescrizioneStato;
            }

            set
            {
                // For strings, != compares contents, so assigning a different instance with the
                // same text raises no notification.
                if (((this.mDescrizioneStato != value)
                             && (this.mDescrizioneStato != value)))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneStato");
                    this.mDescrizioneStato = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneStato");
                }
            }
        }

        /// <summary>
        /// Serialized under its own name, with no DataParameter attribute.
        /// </summary>
        [DataMember]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }

            set
            {
                if (((this.mTipoAnagrafica != value)
                             && (this.mTipoAnagrafica != value)))
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        //FIELD01
        [DataMember(Name = "F01")]
        [DataParameter(Group = "Filtri", Name = "TipoFamiglia")]

        public TipoFamigliaDocumento TipoFamiglia
        {
            // Serialized under the short member name F01 rather than the property name, and
            // exposed as the Filtri parameter TipoFamiglia.
            get
            {
                return this.mTipoFamiglia;
            }

            set
            {
                if (((this.mTipoFamiglia != value)
                             && (this.mTipoFamiglia != value)))
                {
                    this.RaiseNotifyPropertyChanging("TipoFamiglia");
                    this.mTipoFamiglia = value;
                    this.RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        //FIELD02
        [DataMember(Name = "F02")]
        [DataParameter(Group = "Filtri", Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            // Serialized as F02. This is the value OnIsValid compares with 0 in every wizard
            // state.
            get
            {
                return this.mTipoDocumento;
            }

            set
            {
                if (((this.mTipoDocumento != value)
                             && (this.mTipoDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        //FIELD03
        [DataMember(Name = "F03")]
        [DataParameter(Group = "Filtri", Name = "DaDataDocumento")]
        public DateTime DaDataDocumento
        {
            // Start of the document-date filter, serialized as F03. An unset value stays at
            // DateTime.MinValue.
            get
            {
                return this.mDaDataDocumento;
            }

            set
            {
                if (((this.mDaDataDocumento != value)
                             && (this.mDaDataDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("DaDataDocumento");
                    this.mDaDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DaDataDocumento");
                }
            }
        }

        //FIELD04
        [DataMember(Name = "F04")]
        [DataParameter(Group = "Filtri", Name = "ADataDocumento")]
        public DateTime ADataDocumento
        {
            // End of the document-date filter, serialized as F04.
            get
            {
                return this.mADataDocumento;
            }

            set
            {
                if (((this.mADataDocumento != value)
                             && (this.mADataDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("ADataDocumento");
                    this.mADataDocumento = value;
                    this.RaiseNotifyPropertyChanged("ADataDocumento");
                }
            }
        }

        //FIELD05
        [DataMember(Name = "F05")]
        [StringLen(20)]
        public string DaNumeroDocumento
        {
            // Start of the document-number range, serialized as F05, with a declared length of 20.
            // Unlike its neighbours it has no DataParameter attribute. The setter itself neither
            // checks nor trims the length.
            get
            {
                return this.mDaNumeroDocumento;
            }

            set
            {
                if (((this.mDaNumeroDocumento != value)
                             && (this.mDaNumeroDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("DaNumeroDocumento");
                    this.mDaNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("DaNumeroDocumento");
                }
            }
        }

        //FIELD06
        [DataMember(Name = "F06")]
        [StringLen(20)]
        public string ANumeroDocumento
        {
            // End of the document-number range, serialized as F06, with the same declared length
            // of 20 and no DataParameter attribute.
            get
            {
                return this.mANumeroDocumento;
            }

            set
            {
                if (((this.mANumeroDocumento != value)
                             && (this.mANumeroDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("ANumeroDocumento");
                    this.mANumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("ANumeroDocumento");
                }
            }
        }

        //FIELD07
        [DataMember(Name = "F07")]
        [DataParameter(Group = "Filtri", Name = "Controparte")]
        public int Controparte
        {
            // Counterparty filter, serialized as F07. An int that stays 0 until it is assigned.
            get
            {
                return this.mControparte;
            }

            set
            {
                if (((this.mControparte != value)
                             && (this.mControparte != value)))
                {
                    this.RaiseNotifyPropertyChanging("Controparte");
                    this.mControparte = value;
                    this.RaiseNotifyPropertyChanged("Controparte");
                }
            }
        }
        
        //FIELD08
        [DataMember (Name = "F08")]
        [DataParameter(Group = "Filtri", Name = "ProprietaDocumento")]
        public string Proprieta
        {
            // Serialized as F08 and exposed as the Filtri parameter ProprietaDocumento, a name
            // different from the property's.
            get
            {
                return this.mProprieta;
            }

            set
            {
                if (((this.mProprieta != value)
                             && (this.mProprieta != value)))
                {
                    this.RaiseNotifyPropertyChanging("Proprieta");
                    this.mProprieta = value;
                    this.RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        //FIELD09
        [DataMember(Name = "F09")]
        [DataParameter(Group = "Filtri", Name = "Numerazione")]
        public string Numerazione
        {
            // String filter serialized as F09. It is separate from the bool NumerazioneDocumento,
            // which is one of the operation flags.
            get
            {
                return this.mNumerazione;
            }

            set
            {
                if (((this.mNumerazione != value)
                             && (this.mNumerazione != value)))
                {
                    this.RaiseNotifyPropertyChanging("Numerazione");
                    this.mNumerazione = value;
                    this.RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }

        //FIELD10
        [DataMember(Name = "F10")]
        [DataParameter(Group = "Filtri", Name = "DaDataRegistrazione")]
        public DateTime DaDataRegistrazione
        {
            // Start of the registration-date filter, serialized as F10.
            get
            {
                return this.mDaDataRegistrazione;
            }

            set
            {
                if (((this.mDaDataRegistrazione != value)
                             && (this.mDaDataRegistrazione != value)))
                {
                    this.RaiseNotifyPropertyChanging("DaDataRegistrazione");
                    this.mDaDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DaDataRegistrazione");
                }
            }
        }
        //FIELD11
        [DataMember(Name = "F11")]
        [DataParameter(Group = "Filtri", Name = "ADataRegistrazione")]
        public DateTime ADataRegistrazione
        {
            // End of the registration-date filter, serialized as F11.
            get
            {
                return this.mADataRegistrazione;
            }

            set
            {
                if (((this.mADataRegistrazione != value)
                             && (this.mADataRegistrazione != value)))
                {
                    this.RaiseNotifyPropertyChanging("ADataRegistrazione");
                    this.mADataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("ADataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Bool filter parameter exposed under its own name. It defaults to false until it is set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "IncludiControparteBloccata")]

        public bool IncludiControparteBloccata
        {
            get
            {
                return this.mIncludiControparteBloccata;
            }

            set
            {
                if (((this.mIncludiControparteBloccata != value)
                             && (this.mIncludiControparteBloccata != value)))
                {
                    this.RaiseNotifyPropertyChanging("IncludiControparteBloccata");
                    this.mIncludiControparteBloccata = value;
                    this.RaiseNotifyPropertyChanged("IncludiControparteBloccata");
                }
            }
        }

        /// <summary>
        /// Bool filter parameter. It is independent of the NumerazioneDocumento operation flag;
        /// nothing in this class links the two.
        /// </summary>
        [DataMember]                
        [DataParameter(Group = "Filtri", Name = "EscludiGiaNumerati")]

        public bool EscludiGiaNumerati
        {
            get
            {
                return this.mEscludiGiaNumerati;
            }

            set
            {
                if (((this.mEscludiGiaNumerati != value)
                             && (this.mEscludiGiaNumerati != value)))
                {
                    this.RaiseNotifyPropertyChanging("EscludiGiaNumerati");
                    this.mEscludiGiaNumerati = value;
                    this.RaiseNotifyPropertyChanged("EscludiGiaNumerati");
                }
            }
        }

        /// <summary>
        /// Bool filter parameter. Nothing here ties it to the RegistrazioneDocumento flag.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "EscludiGiaRegistrati")]
        public bool EscludiGiaRegistrati
        {
            get
            {
                return this.mEscludiGiaRegistrati;
            }

            set
            {
                if (((this.mEscludiGiaRegistrati != value)
                             && (this.mEscludiGiaRegistrati != value)))
                {
                    this.RaiseNotifyPropertyChanging("EscludiGiaRegistrati");
                    this.mEscludiGiaRegistrati = value;
                    this.RaiseNotifyPropertyChanged("EscludiGiaRegistrati");
                }
            }
        }

        /// <summary>
        /// Filtri parameter declared without a Name, unlike most of the filters above.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string CausaleAnalitica
        {
            get
            {
                return this.mCausaleAnalitica;
            }

            set
            {
                if (((this.mCausaleAnalitica != value)
                             && (this.mCausaleAnalitica != value)))
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Filtri parameter declared without a Name, as with CausaleAnalitica.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }

            set
            {
                if (((this.mCommessa != value)
                             && (this.mCommessa != value)))
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Filtri parameter declared without a Name. No check in this class relates it to Commessa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Sottocommessa
        {
            get
            {
                return this.mSottocommessa;
            }

            set
            {
                if (((this.mSottocommessa != value)
                             && (this.mSottocommessa != value)))
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Operation flag filled from NumeraDocumento by SetOperazioniDocumenti and counted by the
        /// Filtri-state check in OnIsValid.
        /// </summary>
        [DataMember]
        public bool NumerazioneDocumento
        {
            get
            {
                return this.mNumerazioneDocumento;
            }

            set
            {
                if (((this.mNumerazioneDocumento != value)
                             && (this.mNumerazioneDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("NumerazioneDocumento");
                    this.mNumerazioneDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumerazioneDocumento");
                }
            }
        }

        /// <summary>
        /// Operation flag filled from RegistraDocumento by SetOperazioniDocumenti and counted by
        /// the Filtri-state check.
        /// </summary>
        [DataMember]
        public bool RegistrazioneDocumento
        {
            get
            {
                return this.mRegistrazioneDocumento;
            }

            set
            {
                if (((this.mRegistrazioneDocumento != value)
                             && (this.mRegistrazioneDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("RegistrazioneDocumento");
                    this.mRegistrazioneDocumento = value;
                    this.RaiseNotifyPropertyChanged("RegistrazioneDocumento");
                }
            }
        }

        /// <summary>
        /// Operation flag filled from RegistraMagazzino by SetOperazioniDocumenti and counted by
        /// the Filtri-state check.
        /// </summary>
        [DataMember]
        public bool RegistrazioneMagazzino
        {
            get
            {
                return this.mRegistrazioneMagazzino;
            }

            set
            {
                if (((this.mRegistrazioneMagazzino != value)
                             && (this.mRegistrazioneMagazzino != value)))
                {
                    this.RaiseNotifyPropertyChanging("RegistrazioneMagazzino");
                    this.mRegistrazioneMagazzino = value;
                    this.RaiseNotifyPropertyChanged("RegistrazioneMagazzino");
                }
            }
        }

        /// <summary>
        /// True from the constructor onward. It is not one of the operations OnIsValid requires.
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }

            set
            {
                if (((this.mWarningBloccanti != value)
                             && (this.mWarningBloccanti != value)))
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Serialized bool with no DataParameter attribute. It defaults to false and is not part of
        /// any validation here.
        /// </summary>
        [DataMember]
        public bool IncludiClientiFidoBloccante
        {
            get
            {
                return this.mIncludiClientiFidoBloccante;
            }

            set
            {
                if (((this.mIncludiClientiFidoBloccante != value)
                             && (this.mIncludiClientiFidoBloccante != value)))
                {
                    this.RaiseNotifyPropertyChanging("IncludiClientiFidoBloccante");
                    this.mIncludiClientiFidoBloccante = value;
                    this.RaiseNotifyPropertyChanged("IncludiClientiFidoBloccante");
                }
            }
        }

        /// <summary>
        /// Counted by the Filtri-state check like the other operation flags, but the only one
        /// SetOperazioniDocumenti does not copy, so it must be set directly.
        /// </summary>
        [DataMember]
        public bool ChiusuraDocumento
        {
            get
            {
                return this.mChiusuraDocumento;
            }

            set
            {
                if (((this.mChiusuraDocumento != value)
                             && (this.mChiusuraDocumento != value)))
                {
                    this.RaiseNotifyPropertyChanging("ChiusuraDocumento");
                    this.mChiusuraDocumento = value;
                    this.RaiseNotifyPropertyChanged("ChiusuraDocumento");
                }
            }
        }

        /// <summary>
        /// Table for the selection step. Assigning the same instance again raises no notification,
        /// so changes made to the rows of an already-assigned table are not announced through this
        /// property.
        /// </summary>
        [DataMember]
        public TempTable1N SelezioneDocumenti
        {
            get
            {
                return this.mSelezioneDocumenti;
            }

            set
            {
                if (((this.mSelezioneDocumenti != value)
                             && (this.mSelezioneDocumenti != value)))
                {
                    this.RaiseNotifyPropertyChanging("SelezioneDocumenti");
                    this.mSelezioneDocumenti = value;
                    this.RaiseNotifyPropertyChanged("SelezioneDocumenti");
                }
            }
        }

        /// <summary>
        /// Table for the simulation step. Like SelezioneDocumenti, notifications fire only when a
        /// different instance is assigned.
        /// </summary>
        [DataMember]
        public TempTable1N Simulazione
        {
            get
            {
                return this.mSimulazione;
            }

            set
            {
                if (((this.mSimulazione != value)
                             && (this.mSimulazione != value)))
                {
                    this.RaiseNotifyPropertyChanging("Simulazione");
                    this.mSimulazione = value;
                    this.RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }

        /// <summary>
        /// Outcome table carrying a Column attribute, unlike the selection and simulation tables.
        /// It is a TempTable, while the others above are TempTable1N.
        /// </summary>
        [DataMember]
        [Column(Name = "EsitoPositivo")]
        public TempTable EsitoPositivo
        {
            get
            {
                return this.mEsitoPositivo;
            }

            set
            {
                if (((this.mEsitoPositivo != value)
                              && (this.mEsitoPositivo != value)))
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Outcome holder of the paged type AbstractPagedData1N. It follows the same setter pattern
        /// as the other tables.
        /// </summary>
        [DataMember]
        [Column(Name = "EsitoNegativo")]
        public AbstractPagedData1N EsitoNegativo
        {
            get
            {
                return this.mEsitoNegativo;
            }

            set
            {
                if (((this.mEsitoNegativo != value)
                              && (this.mEsitoNegativo != value)))
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
    }

    /// <summary>
    /// Temp-table row holding a counterparty's header data. Each property maps to a column through
    /// its Column attribute, and two of those column names differ from the property names: Divisa
    /// maps to CodDivisa and Email to E_mail.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniDifferiteTestaControparte: AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields stay null, or 0 for mIdAnagrafica, until they are assigned.
        /// </summary>
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private int mIdAnagrafica;
        private string mDivisa;

        private string mIndirizzo;
        private string mCitta;
        private string mTelefono;
        private string mEmail;

        /// <summary>
        /// Sets nothing, so a new row starts with every field at its default.
        /// </summary>
        public OperazioniDifferiteTestaControparte()        
        {
        }

        /// <summary>
        /// Column RagioneSociale with a declared length of 80. The setter does not enforce the
        /// length.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }

            set
            {
                if (((this.mRagioneSociale != value)
                             && (this.mRagioneSociale != value)))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Second name line, also with a declared length of 80 and the same unenforced limit.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        [StringLen(80)]
        public string RagioneSociale2
        {
            get
            {
                return this.mRagioneSociale2;
            }

            set
            {
                if (((this.mRagioneSociale2 != value)
                             && (this.mRagioneSociale2 != value)))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        /// <summary>
        /// Int column that stays 0 until it is assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }

            set
            {
                if (((this.mIdAnagrafica != value)
                             && (this.mIdAnagrafica != value)))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Maps to column CodDivisa, with a declared length of 4.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        [StringLen(4)]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }

            set
            {
                if (((this.mDivisa != value)
                             && (this.mDivisa != value)))
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Column with no StringLen attribute, unlike the name fields.
        /// </summary>
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get
            {
                return this.mIndirizzo;
            }

            set
            {
                if (((this.mIndirizzo != value)
                             && (this.mIndirizzo != value)))
                {
                    this.RaiseNotifyPropertyChanging("Indirizzo");
                    this.mIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        /// <summary>
        /// Column Citta with no declared length.
        /// </summary>
        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get
            {
                return this.mCitta;
            }

            set
            {
                if (((this.mCitta != value)
                             && (this.mCitta != value)))
                {
                    this.RaiseNotifyPropertyChanging("Citta");
                    this.mCitta = value;
                    this.RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        /// <summary>
        /// Column Telefono with no declared length.
        /// </summary>
        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get
            {
                return this.mTelefono;
            }

            set
            {
                if (((this.mTelefono != value)
                             && (this.mTelefono != value)))
                {
                    this.RaiseNotifyPropertyChanging("Telefono");
                    this.mTelefono = value;
                    this.RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }

        /// <summary>
        /// Maps to column E_mail; the property name drops the underscore.
        /// </summary>
        [DataMember]
        [Column(Name = "E_mail")]
        public string Email
        {
            get
            {
                return this.mEmail;
            }

            set
            {
                if (((this.mEmail != value)
                             && (this.mEmail != value)))
                {
                    this.RaiseNotifyPropertyChanging("Email");
                    this.mEmail = value;
                    this.RaiseNotifyPropertyChanged("Email");
                }
            }
        }
    }
}
