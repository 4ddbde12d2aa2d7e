/*
 * Holds the filter values, attachments and intermediate tables of a multi-step wizard whose steps
 * are named by GetEntityStates. The filter properties, the four result tables and the Allegato1 to
 * Allegato4 properties are each backed by a private field and raise a changing and a changed
 * notification around each real change. The auto-properties further down raise no notification.
 * OnIsValid adds a validation message only when TipoDocumento is unset. The constructor prepares
 * the collections and turns WarningBloccanti on.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InvioMailEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Creates the dictionaries and the DMS attachment list up front so callers can add to them
        /// without a null check; MessageList and MailEntitySimulazione are left null. The data
        /// contract serializer does not run this constructor, so deserialized instances carry only
        /// the serialized values.
        /// </summary>
        public InvioMailEntity()
        {
            MailModificate = new Dictionary<KeyMailModificate, string>();
            // Goes through the setter, so this raises the changing and changed notifications
            // because the default false differs from true.
            WarningBloccanti = true;
            Modelli = new Dictionary<string, int>();
            ModelliPredefiniti = new Dictionary<string, int>();
            RigheAllegatiDMS = new ObservableList<InvioAllegatoDMS>();
        }

        /// <summary>
        /// The only rule checked here is that TipoDocumento differs from the enum's default (zero)
        /// value. When it fails, one message with code -1 is added; other fields add nothing here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (TipoDocumento == default(TipologiaDocumento))
            {
                messageList.Add(new MessageItem("Impostare il Tipo Documento", -1));
            }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller that changes it does not affect later calls.
        /// The first name matches the "Filtri" group used by the DataParameter attributes below.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        #region Filtri

        private int mIdAnagrafica;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            // Each backed property in this class follows this pattern. Assigning an equal value
            // does nothing. Otherwise the changing notification is raised while the old value is
            // still stored, then the field is replaced, then the changed notification follows.
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Besides the Required attribute, OnIsValid checks this field directly against the default
        /// enum value.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "TipoDocumento")]
        [Required(Title = "Tipo Documento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }

        /// <summary>
        /// Unlike its neighbours, it carries no DataParameter attribute, so it is not part of the
        /// "Filtri" parameter group.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;

        [DataMember]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }

        private string mArea;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "Area")]
        [StringLen(10)]
        public string Area
        {
            get { return mArea; }
            set
            {
                // String != compares by value, so null and an empty string count as different and
                // switching between them raises both notifications.
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Area));
                    mArea = value;
                    RaiseNotifyPropertyChanged(nameof(Area));
                }
            }
        }

        private DateTime mDaData;

        /// <summary>
        /// Serialized under the name "F03" rather than the property name, and AData uses "F04".
        /// Renaming these breaks exchange with any peer that expects those names.
        /// </summary>
        [DataMember(Name = "F03")]
        [DataParameter(Group = "Filtri", Name = "DaData")]
        public DateTime DaData
        {
            get { return mDaData; }
            set
            {
                // DateTime equality compares ticks only, so changing just the Kind of an equal
                // date raises no notification.
                if (mDaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DaData));
                    mDaData = value;
                    RaiseNotifyPropertyChanged(nameof(DaData));
                }
            }
        }

        private DateTime mAData;

        [DataMember(Name = "F04")]
        [DataParameter(Group = "Filtri", Name = "AData")]
        public DateTime AData
        {
            get { return mAData; }
            set
            {
                if (mAData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AData));
                    mAData = value;
                    RaiseNotifyPropertyChanged(nameof(AData));
                }
            }
        }

        private string mCategoriaControparte;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CategoriaControparte")]
        [StringLen(10)]
        public string CategoriaControparte
        {
            get { return mCategoriaControparte; }
            set
            {
                if (mCategoriaControparte != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaControparte));
                    mCategoriaControparte = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaControparte));
                }
            }
        }

        /// <summary>
        /// Not tagged with DataParameter, so like TipoAnagrafica it stays outside the "Filtri"
        /// group.
        /// </summary>
        private bool mEscludiInviati;

        [DataMember]
        public bool EscludiInviati
        {
            get { return mEscludiInviati; }
            set
            {
                if (mEscludiInviati != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EscludiInviati));
                    mEscludiInviati = value;
                    RaiseNotifyPropertyChanged(nameof(EscludiInviati));
                }
            }
        }

        private int mIdTemplate;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public int IdTemplate
        {
            get { return mIdTemplate; }
            set
            {
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdTemplate));
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged(nameof(IdTemplate));
                }
            }
        }

        private bool mWarningBloccanti;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(WarningBloccanti));
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged(nameof(WarningBloccanti));
                }
            }
        }

        private string mIndirizzoReplyTo;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string IndirizzoReplyTo
        {
            get { return mIndirizzoReplyTo; }
            set
            {
                if (mIndirizzoReplyTo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IndirizzoReplyTo));
                    mIndirizzoReplyTo = value;
                    RaiseNotifyPropertyChanged(nameof(IndirizzoReplyTo));
                }
            }
        }

        /// <summary>
        /// Kept as a plain string, and no format is checked here.
        /// </summary>
        private string mOraInvio;

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string OraInvio
        {
            get { return mOraInvio; }
            set
            {
                if (mOraInvio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(OraInvio));
                    mOraInvio = value;
                    RaiseNotifyPropertyChanged(nameof(OraInvio));
                }
            }
        }

        /// <summary>
        /// Allegato1 to Allegato4 are marked NoTemplate, and each has a matching
        /// BinaryResultAllegato property further down.
        /// </summary>
        private string mAllegato1;

        [DataMember]
        [NoTemplate]
        public string Allegato1
        {
            get { return mAllegato1; }
            set
            {
                if (mAllegato1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Allegato1));
                    mAllegato1 = value;
                    RaiseNotifyPropertyChanged(nameof(Allegato1));
                }
            }
        }

        private string mAllegato2;

        [DataMember]
        [NoTemplate]
        public string Allegato2
        {
            get { return mAllegato2; }
            set
            {
                if (mAllegato2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Allegato2));
                    mAllegato2 = value;
                    RaiseNotifyPropertyChanged(nameof(Allegato2));
                }
            }
        }

        private string mAllegato3;

        [DataMember]
        [NoTemplate]
        public string Allegato3
        {
            get { return mAllegato3; }
            set
            {
                if (mAllegato3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Allegato3));
                    mAllegato3 = value;
                    RaiseNotifyPropertyChanged(nameof(Allegato3));
                }
            }
        }

        private string mAllegato4;

        [DataMember]
        [NoTemplate]
        public string Allegato4
        {
            get { return mAllegato4; }
            set
            {
                if (mAllegato4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Allegato4));
                    mAllegato4 = value;
                    RaiseNotifyPropertyChanged(nameof(Allegato4));
                }
            }
        }

        /// <summary>
        /// Selezione and EsitoNegativo use TempTable1N, while Simulazione and EsitoPositivo use
        /// TempTable.
        /// </summary>
        private TempTable1N mSelezione;

        [DataMember]
        public TempTable1N Selezione
        {
            get { return mSelezione; }
            set
            {
                if (mSelezione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Selezione));
                    mSelezione = value;
                    RaiseNotifyPropertyChanged(nameof(Selezione));
                }
            }
        }

        private TempTable mSimulazione;

        [DataMember]
        public TempTable Simulazione
        {
            get { return mSimulazione; }
            set
            {
                if (mSimulazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Simulazione));
                    mSimulazione = value;
                    RaiseNotifyPropertyChanged(nameof(Simulazione));
                }
            }
        }

        private TempTable mEsitoPositivo;

        /// <summary>
        /// EsitoPositivo and EsitoNegativo carry Column names; the Selezione and Simulazione tables
        /// do not.
        /// </summary>
        [DataMember]
        [Column(Name = "EsitoPositivo")]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsitoPositivo));
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged(nameof(EsitoPositivo));
                }
            }
        }

        private TempTable1N mEsitoNegativo;

        [DataMember]
        [Column(Name = "EsitoNegativo")]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsitoNegativo));
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged(nameof(EsitoNegativo));
                }
            }
        }

        /// <summary>
        /// These auto-properties raise no change notifications, unlike the field-backed Allegato
        /// properties they pair with.
        /// </summary>
        [DataMember]
        public BinaryResultEntity BinaryResultAllegato1 { get; set; }

        [DataMember]
        public BinaryResultEntity BinaryResultAllegato2 { get; set; }

        [DataMember]
        public BinaryResultEntity BinaryResultAllegato3 { get; set; }

        [DataMember]
        public BinaryResultEntity BinaryResultAllegato4 { get; set; }

        #endregion Filtri

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Starts null; OnIsValid writes to the list it is given, not to this property.
        /// </summary>
        [DataMember]
        public MessageList MessageList { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, keyed by KeyMailModificate with one string per key.
        /// </summary>
        [DataMember]
        public Dictionary<KeyMailModificate, string> MailModificate { get; set; }

        [DataMember]
        public EMailEntity MailEntitySimulazione { get; set; }

        [DataMember]
        public ObservableList<InvioAllegatoDMS> RigheAllegatiDMS { get; set; }

        /// <summary>
        /// ModelliPredefiniti and Modelli both map a string to an int and start empty; nothing in
        /// this class fills them.
        /// </summary>
        [DataMember]
        public Dictionary<string, int> ModelliPredefiniti { get; set; }

        [DataMember]
        public Dictionary<string, int> Modelli { get; set; }

        /// <summary>
        /// Item name of the report mailed for each document; the engine creates the report engine
        /// under it and the templates are looked up by it. Empty here: the entities of the modules
        /// name their report, and without one only the "Root" template applies.
        /// </summary>
        public virtual string ItemNameReport()
        {
            return string.Empty;
        }
    }
}
