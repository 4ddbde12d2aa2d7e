/*
 * Holds one database source's configuration for binding, serialization and validation: connection
 * data, module and functionality lists, mirror tables, update status, document-management settings
 * and two mail configurations. Most properties follow one pattern: a backing field, and a setter
 * that raises a changing notice, stores the value, then raises a changed notice, doing nothing
 * when the value is equal. AreaModulesFiltered and AreaFuncionalitiesFiltered build fresh lists on
 * each read from the stored lists, and the second is narrowed by ModulesFilter, whose setter tells
 * bound views to read it again. OnIsValid appends an error for each rule broken by the mail
 * settings, the database name or the document-management type, and adds nothing when all of them
 * hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract]
    public class DBSourcesEntity : AbstractCardEntity
    {
        /// <summary>
        /// Both module lists start null; in that case the filtered views below return an empty list
        /// instead of failing.
        /// </summary>
        private ObservableList<DBSourcesModule> mAreaModules = null;
        private ObservableList<DBSourcesModule> mAreaFunctionalities = null;
        private ObservableList<MirrorTables> mAreaMirrorTables = null;
        private Boolean mIsTemplateDBSource;
        private String mModulesFilter;
        private string mRelease = null;
        private string mApplicationRelease = null;
        private bool mNeedUpdate = false;
        private VersionEnum mUpdateType;
        /// <summary>
        /// Sets Password and Description to empty strings instead of null, and sets a fixed
        /// informational text item with code -1. Its text says the database will be created
        /// automatically when a new company is saved, if it does not exist yet.
        /// </summary>
        public DBSourcesEntity()
        {
            Password = "";


            // The field already defaults to false, so the setter's equality check turns this
            // assignment into a no-op that raises no notification.
            DeleteDB = false;
            Description = string.Empty;
            FixedMessage = new TextItem("Il database sarà creato automaticamente al salvataggio della nuova azienda se non presente", -1);
        }

        #region Properties
        /// <summary>
        /// The setter compares list references, so assigning the same instance is silent, and
        /// adding or removing items inside the list does not pass through here.
        /// </summary>
        [DataMember]
        public ObservableList<DBSourcesModule> AreaModules
        {
            get { return mAreaModules; }
            set
            {
                if (mAreaModules != value)
                {
                    RaiseNotifyPropertyChanging("AreaModules");
                    mAreaModules = value;
                    RaiseNotifyPropertyChanged("AreaModules");
                }
            }
        }

        [DataMember]
        public ObservableList<DBSourcesModule> AreaFunctionalities
        {
            get { return mAreaFunctionalities; }
            set
            {
                if (mAreaFunctionalities != value)
                {
                    RaiseNotifyPropertyChanging("AreaFunctionalities");
                    mAreaFunctionalities = value;
                    RaiseNotifyPropertyChanged("AreaFunctionalities");
                }
            }
        }

        /// <summary>
        /// Read-only and not serialized. Each read builds a new list of the modules whose
        /// Funzionalita flag is false; for example, three modules flagged false, true, false give a
        /// list of two.
        /// </summary>
        public ObservableList<DBSourcesModule> AreaModulesFiltered
        {
            get
            {
                if (mAreaModules == null)
                    return new ObservableList<DBSourcesModule>();
                else
                    return new ObservableList<DBSourcesModule>(mAreaModules.Where(a => !a.Funzionalita).ToList());
            }
        }

        /// <summary>
        /// Each read returns a new list of the entries flagged Funzionalita whose ModuleLink equals
        /// ModulesFilter as a string value. With a null filter only entries with a null ModuleLink
        /// pass, and a null source list gives an empty list.
        /// </summary>
        public ObservableList<DBSourcesModule> AreaFuncionalitiesFiltered
        {
            get
            {
                if (mAreaFunctionalities == null)
                    return new ObservableList<DBSourcesModule>();
                else
                    return new ObservableList<DBSourcesModule>(AreaFunctionalities.Where(a => a.Funzionalita && a.ModuleLink == ModulesFilter).ToList());
            }
        }
        
        [DataMember]
        public ObservableList<MirrorTables> AreaMirrorTables
        {
            get { return mAreaMirrorTables; }
            set
            {
                if (mAreaMirrorTables != value)
                {
                    RaiseNotifyPropertyChanging("AreaMirrorTables");
                    mAreaMirrorTables = value;
                    RaiseNotifyPropertyChanged("AreaMirrorTables");
                }
            }
        }

        [DataMember]
        public Boolean IsTemplateDBSource
        {
            get { return mIsTemplateDBSource; }
            set
            {
                if (mIsTemplateDBSource != value)
                {
                    RaiseNotifyPropertyChanging("IsTemplateDBSource");
                    mIsTemplateDBSource = value;
                    RaiseNotifyPropertyChanged("IsTemplateDBSource");
                }
            }
        }
        
        /// <summary>
        /// Not a data member, so the filter is not serialized with the entity and starts as null.
        /// </summary>
        public String ModulesFilter
        {
            get { return mModulesFilter; }
            set
            {
                if (mModulesFilter != value)
                {
                    RaiseNotifyPropertyChanging("ModulesFilter");
                    mModulesFilter = value;
                    RaiseNotifyPropertyChanged("ModulesFilter");
                    // Needed because AreaFuncionalitiesFiltered has no setter of its own to
                    // announce that its computed content changed, so bound views would otherwise
                    // keep the previous result.
                    RaiseNotifyPropertyChanged("AreaFuncionalitiesFiltered");
                   
                }
            }
        }

        [DataMember]
        public String Release
        {
            get { return mRelease; }
            set
            {
                if (mRelease != value)
                {
                    RaiseNotifyPropertyChanging("Release");
                    mRelease = value;
                    RaiseNotifyPropertyChanged("Release");
                }
            }
        }


        [DataMember]
        public String ApplicationRelease
        {
            get { return mApplicationRelease; }
            set
            {
                if (mApplicationRelease != value)
                {
                    RaiseNotifyPropertyChanging("ApplicationRelease");
                    mApplicationRelease = value;
                    RaiseNotifyPropertyChanged("ApplicationRelease");
                }
            }
        }

        [DataMember]
        public Boolean NeedUpdate
        {
            get { return mNeedUpdate; }
            set
            {
                if (mNeedUpdate != value)
                {
                    RaiseNotifyPropertyChanging("NeedUpdate");
                    mNeedUpdate = value;
                    RaiseNotifyPropertyChanged("NeedUpdate");
                }
            }
        }

        /// <summary>
        /// Indica il tipo di update da effettuare
        /// </summary>
        [DataMember]
        public VersionEnum UpdateType
        {
            get { return mUpdateType; }
            set
            {
                if (mUpdateType != value)
                {
                    RaiseNotifyPropertyChanging("UpdateType");
                    mUpdateType = value;
                    RaiseNotifyPropertyChanged("UpdateType");
                }
            }
        }

        /// <summary>
        /// Indica se il DBSource è un'installazione Cloud per Premise
        /// </summary>
        [DataMember]
        public bool CloudPremise { get; set; }

        /// <summary>
        /// Also read by CheckPrivateCloudDatabaseName, which takes the required database-name
        /// prefix from this value.
        /// </summary>
        private int mIDTenant;
        [DataMember]
        [Column(Name = "IDTenant")]
        public int IDTenant
        {
            get { return mIDTenant; }
            set
            {
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }
            }
        }

        private string mDBSource;
        [DataMember]
        [Column(Name = "DBSource")]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }


        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        private string mServer;
        [DataMember]
        [Column(Name = "Server")]
        [Pellarex.EstroAF.Required]
        public string Server
        {
            get { return mServer; }
            set
            {
                if (mServer != value)
                {
                    RaiseNotifyPropertyChanging("Server");
                    mServer = value;
                    RaiseNotifyPropertyChanged("Server");
                }
            }
        }

        /// <summary>
        /// The stored column is named Db while the property is Database, and notifications use the
        /// property name.
        /// </summary>
        private string mDb;
        [DataMember]
        [Column(Name = "Db")]
        public string Database
        {
            get { return mDb; }
            set
            {
                if (mDb != value)
                {
                    RaiseNotifyPropertyChanging("Database");
                    mDb = value;
                    RaiseNotifyPropertyChanged("Database");
                }
            }
        }
        /// <summary>
        /// The UserID column is exposed under the property name User, which is also the name used
        /// in notifications.
        /// </summary>
        private string mUserID;
        [DataMember]
        [Column(Name = "UserID")]
        public string User
        {
            get { return mUserID; }
            set
            {
                if (mUserID != value)
                {
                    RaiseNotifyPropertyChanging("User");
                    mUserID = value;
                    RaiseNotifyPropertyChanged("User");
                }
            }
        }
        private string mPassword;
        [DataMember]
        [Column(Name = "Password")]
        [NoTemplate]
        public string Password
        {
            get { return mPassword; }
            set
            {
                if (mPassword != value)
                {
                    RaiseNotifyPropertyChanging("Password");
                    mPassword = value;
                    RaiseNotifyPropertyChanged("Password");
                }
            }
        }

        private bool mDeleteDB;
        [DataMember]
        [NoTemplate]
        public bool DeleteDB
        {
            get { return mDeleteDB; }
            set
            {
                if (mDeleteDB != value)
                {
                    RaiseNotifyPropertyChanging("DeleteDB");
                    mDeleteDB = value;
                    RaiseNotifyPropertyChanged("DeleteDB");
                }
            }
        }

        private TextItem mFixedMessage;
        [DataMember]
        public TextItem FixedMessage
        {
            get { return mFixedMessage; }
            set
            {
                if (mFixedMessage != value)
                {
                    RaiseNotifyPropertyChanging("FixedMessage");
                    mFixedMessage = value;
                    RaiseNotifyPropertyChanged("FixedMessage");
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs the base template copy first and then takes the source's AreaModules through the
        /// setter, which raises the usual notifications. The cast throws InvalidCastException when
        /// the source is a different entity type.
        /// </summary>
        protected override void CopyFromTemplate(AbstractBindableEntity source)
        {
            base.CopyFromTemplate(source);
            AreaModules = ((DBSourcesEntity)source).AreaModules;
        }

        /// <summary>
        /// Only appends messages and never clears the list, so callers see these errors added after
        /// whatever it already holds. Ordinary mail, PEC mail, the database name and the
        /// document-management type are checked independently, so one call can report several
        /// errors.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Verifico se la configurazione della mail è stata effettuata correttamente
            if (EmailSettings != null && !string.IsNullOrEmpty(EmailSettings.SmtpServer) && EmailSettings.SmtpPort > 0)
            {
                // The sender checks are exclusive: an empty sender gives one error, and the
                // address format is checked only when a sender is present.
                if (string.IsNullOrEmpty(EmailSettings.SenderEmail))
                {
                    messageList.Add(new MessageItem("Configurazione posta elettronica: definire il mittente", -1, MessageType.Error, EmailSettings.SenderEmail));
                }
                else if (!EntityHelper.CheckEMail(EmailSettings.SenderEmail))
                {
                    messageList.Add(new MessageItem("Configurazione posta elettronica: il mittente <{0}> non è un indirizzo valido", -1, MessageType.Error, EmailSettings.SenderEmail));
                }
                // Recipients are separated by semicolons and empty pieces are dropped, so
                // "first;;second" checks "first" and "second" and adds one error for each invalid
                // piece.
                if (!string.IsNullOrEmpty(EmailSettings.ReplyTo))
                {
                    foreach (string s in EmailSettings.ReplyTo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        if (!EntityHelper.CheckEMail(s))
                        {
                            messageList.Add(new MessageItem("Configurazione posta elettronica: l'indirizzo la risposta <{0}> non è un indirizzo valido", -1, MessageType.Error, s));
                        }
                }
                if (!string.IsNullOrEmpty(EmailSettings.BCCEmail))
                {
                    foreach (string cc in EmailSettings.BCCEmail.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        if (!EntityHelper.CheckEMail(cc))
                        {
                            messageList.Add(new MessageItem("Configurazione posta elettronica: l'indirizzo per l'archiviazione <{0}> non è un indirizzo valido", -1, MessageType.Error, cc));
                        }
                }
                // Records which authentication scheme is fully configured. It stays at the enum
                // default while none is, and the simple-authentication block below uses it to
                // detect that both schemes are filled.
                var anthType = default(SmtpAuthenticationType);
                var props = new[] { EmailSettings.OAuth2Authority, EmailSettings.OAuth2ClientId, EmailSettings.OAuth2ClientSecret };
                // Counts the filled OAuth2 fields: 0 passes with nothing configured, 1 or 2 out of
                // 3 is reported as incomplete, and 3 selects OAuth2.
                var count = props.Count(p => !string.IsNullOrEmpty(p));
                if (count > 0)
                {
                    if (count < props.Length)
                        messageList.Add(new MessageItem("Configurazione autenticazione con Office 365 incompleta: inserire i dati mancanti", -1, MessageType.Error));
                    else
                    {
                        if (anthType != default(SmtpAuthenticationType))
                            messageList.Add(new MessageItem("Configurazione autenticazione con Office 365 valorizzata: configurare una sola tra autenticazione semplice e Office 365", -1, MessageType.Error));
                        else
                            anthType = SmtpAuthenticationType.OAuth2;
                    }
                }

                // The same all-or-nothing rule applies to user and password. If OAuth2 was
                // selected above, a complete pair produces the conflict error instead of selecting
                // Basic.
                props = new[] { EmailSettings.SmtpUser, EmailSettings.SmtpPassword };
                count = props.Count(p => !string.IsNullOrEmpty(p));
                if (count > 0)
                {
                    if (count < props.Length)
                        messageList.Add(new MessageItem("Configurazione autenticazione semplice incompleta: inserire i dati mancanti", -1, MessageType.Error));
                    else
                    {
                        if (anthType != default(SmtpAuthenticationType))
                            messageList.Add(new MessageItem("Configurazione autenticazione semplice valorizzata: configurare una sola tra autenticazione semplice e Office 365", -1, MessageType.Error));
                        else
                            anthType = SmtpAuthenticationType.Basic;
                    }

                }
                // Applies only when all three OAuth2 fields are filled. A display name made only
                // of whitespace does not trigger the error.
                if (anthType == SmtpAuthenticationType.OAuth2 && !string.IsNullOrWhiteSpace(EmailSettings.SenderDisplayName))
                    messageList.Add(new MessageItem("Per ragioni di sicurezza, Office 365 non consente la personalizzazione della descrizione del mittente. Il cambio di tale descrizione, se utile, deve essere eseguito dal portale di Office 365", -1, MessageType.Error));
            }
            // Verifico se la configurazione della mail PEC è stata effettuata correttamente
            if (PecEmailSettings != null && !string.IsNullOrEmpty(PecEmailSettings.SmtpServer) && PecEmailSettings.SmtpPort > 0)
            {
                // PEC settings get the same entry condition and the same sender and recipient
                // checks as ordinary mail, but no authentication checks.
                if (string.IsNullOrEmpty(PecEmailSettings.SenderEmail))
                {
                    messageList.Add(new MessageItem("Configurazione posta elettronica PEC: definire il mittente", -1, MessageType.Error));
                }
                else if (!EntityHelper.CheckEMail(PecEmailSettings.SenderEmail))
                {
                    messageList.Add(new MessageItem("Configurazione posta elettronica PEC: il mittente <{0}> non è un indirizzo valido", -1, MessageType.Error, PecEmailSettings.SenderEmail));
                }
                if (!string.IsNullOrEmpty(PecEmailSettings.ReplyTo))
                {
                    foreach (string s in PecEmailSettings.ReplyTo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        if (!EntityHelper.CheckEMail(s))
                        {
                            messageList.Add(new MessageItem("Configurazione posta elettronica PEC: l'indirizzo la risposta <{0}> non è un indirizzo valido", -1, MessageType.Error, s));
                        }
                }
                if (!string.IsNullOrEmpty(PecEmailSettings.BCCEmail))
                {
                    foreach (string cc in PecEmailSettings.BCCEmail.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        if (!EntityHelper.CheckEMail(cc))
                        {
                            messageList.Add(new MessageItem("Configurazione posta elettronica PEC: l'indirizzo per l'archiviazione <{0}> non è un indirizzo valido", -1, MessageType.Error, cc));
                        }
                }


            }

            // Runs whether or not the mail settings are present, and before the private-cloud
            // check below.
            CheckPrivateCloudDatabaseName(messageList);
            // Guarded against a null current user context. The ExternalDB document-management type
            // is rejected only when that context reports private cloud.
            if (UserContextCore.Current != null && UserContextCore.Current.IsPrivateCloud && DMSType == DMSType.ExternalDB)
            {
                messageList.Add(new MessageItem($"Il Tipo di database utilizzato per il Documentale non può essere Base di dati esterna", -1, MessageType.Error));
            }
        }


        /// <summary>
        /// Public, so it can run outside OnIsValid. It skips empty names and requires the prefix
        /// "{IDTenant}_" only when the tenant id's decimal text is longer than five characters. For
        /// example, IDTenant 123456 accepts "123456_Sales" and rejects "Sales", IDTenant 12345 is
        /// never checked, and -12345 has six characters and is checked.
        /// </summary>
        public void CheckPrivateCloudDatabaseName(MessageList messageList)
        {
            if (!string.IsNullOrEmpty(Database))
            {
                //Utilizzo l'ID Tenant nel nome del database 
                if (IDTenant.ToString().Length > 5 && !Database.StartsWith($"{IDTenant}_"))
                    messageList.Add(new MessageItem($"Il nome del database deve iniziare con il valore di ID Cloud seguito dal carattere _", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Questa lista viene compilata nel caso in cui le fix da installare supportino l'installazione su database chiusi (supportClosed = true), 
        /// ma sul database in questione ve ne sono anche alcune che necessitano l'apertura in scrittura (supportClosed = false)
        /// </summary>
        [DataMember]
        public List<MessageItem> FixMessages { get; set; }

        private bool mIsReleaseVersion;
        [DataMember]
        public bool IsReleaseVersion
        {
            get { return mIsReleaseVersion; }
            set
            {
                if (mIsReleaseVersion != value)
                {
                    RaiseNotifyPropertyChanging("IsReleaseVersion");
                    mIsReleaseVersion = value;
                    RaiseNotifyPropertyChanged("IsReleaseVersion");
                }
            }
        }

        private List<RowDBSources> mAvaiableUsers;
        [DataMember]
        public List<RowDBSources> AvaiableUsers
        {
            get { return mAvaiableUsers; }
            set
            {
                if (mAvaiableUsers != value)
                {
                    RaiseNotifyPropertyChanging("AvaiableUsers");
                    mAvaiableUsers = value;
                    RaiseNotifyPropertyChanged("AvaiableUsers");
                }
            }
        }

        /// <summary>
        /// OnIsValid checks this against the private-cloud flag of the current user context.
        /// </summary>
        private DMSType mDMSType;
        [DataMember]
        [Column(Name = "DMSType")]
        public DMSType DMSType
        {
            get { return mDMSType; }
            set
            {
                if (mDMSType != value)
                {
                    RaiseNotifyPropertyChanging("DMSType");
                    mDMSType = value;
                    RaiseNotifyPropertyChanged("DMSType");
                }
            }
        }


        private string mDMSCloudConnection;
        [DataMember]
        [Column(Name = "DMSConnectionInfo")]
        public string DMSCloudConnection
        {
            get { return mDMSCloudConnection; }
            set
            {
                if (mDMSCloudConnection != value)
                {
                    RaiseNotifyPropertyChanging("DMSCloudConnection");
                    mDMSCloudConnection = value;
                    RaiseNotifyPropertyChanged("DMSCloudConnection");
                }
            }
        }

        /// <summary>
        /// Column-mapped and notifying, unlike DMSMaxFileSizeDefault next to it, which is a plain
        /// auto-property.
        /// </summary>
        private int mDMSMaxFileSize;
        [DataMember]
        [Column(Name = "DMSMaxFileSize")]
        public int DMSMaxFileSize
        {
            get { return mDMSMaxFileSize; }
            set
            {
                if (mDMSMaxFileSize != value)
                {
                    RaiseNotifyPropertyChanging("DMSMaxFileSize");
                    mDMSMaxFileSize = value;
                    RaiseNotifyPropertyChanged("DMSMaxFileSize");
                }
            }
        }

        /// <summary>
        /// Auto-properties such as this one, CanDelete, SkipUpdateToLatestFix, HasToBeOptimazed and
        /// DBLimitReached raise no change notifications, so bound views do not refresh when they
        /// are set.
        /// </summary>
        [DataMember]
        public int DMSMaxFileSizeDefault { get; set; }

        [DataMember]
        public bool CanDelete { get; set; }

        [DataMember]
        public bool SkipUpdateToLatestFix { get; set; }

        private bool mCanUpgrade;
        [DataMember]
        public bool CanUpgrade
        {
            get
            {
                return mCanUpgrade;
            }
            set
            {
                if (mCanUpgrade != value)
                {
                    RaiseNotifyPropertyChanging("CanUpgrade");
                    mCanUpgrade = value;
                    RaiseNotifyPropertyChanged("CanUpgrade");
                }
            }
        }

        [DataMember]
        public bool HasToBeOptimazed { get; set; }

        [DataMember]
        public bool DBLimitReached { get; set; }


        /// <summary>
        /// OnIsValid skips every ordinary-mail check when this is null, has no SMTP server or has a
        /// port that is not positive.
        /// </summary>
        private DBSourceMailConfig mEmailSettings;
        [DataMember]
        public DBSourceMailConfig EmailSettings
        {
            get { return mEmailSettings; }
            set
            {
                if (mEmailSettings != value)
                {
                    RaiseNotifyPropertyChanging("EmailSettings");
                    mEmailSettings = value;
                    RaiseNotifyPropertyChanged("EmailSettings");
                }
            }
        }

        /// <summary>
        /// Gates the PEC checks in OnIsValid the same way: null, no server or a port that is not
        /// positive means nothing is checked.
        /// </summary>
        private DBSourceMailConfig mPecEmailSettings;
        [DataMember]
        public DBSourceMailConfig PecEmailSettings
        {
            get { return mPecEmailSettings; }
            set
            {
                if (mPecEmailSettings != value)
                {
                    RaiseNotifyPropertyChanging("PecEmailSettings");
                    mPecEmailSettings = value;
                    RaiseNotifyPropertyChanged("PecEmailSettings");
                }
            }
        }

        private string mEmailLayout;
        [DataMember]
        [Column(Name = "EmailLayout")]
        public string EmailLayout
        {
            get { return mEmailLayout; }
            set
            {
                if (mEmailLayout != value)
                {
                    RaiseNotifyPropertyChanging("EmailLayout");
                    mEmailLayout = value;
                    RaiseNotifyPropertyChanged("EmailLayout");
                }
            }
        }

        private TextItem mEmailLayoutNote;
        [DataMember]
        public TextItem EmailLayoutNote
        {
            get
            {
                return mEmailLayoutNote;
            }
            set
            {
                if (mEmailLayoutNote != value)
                {
                    RaiseNotifyPropertyChanging("EmailLayoutNote");
                    mEmailLayoutNote = value;
                    RaiseNotifyPropertyChanged("EmailLayoutNote");
                }
            }
        }

        private int mOnlineDayInterval;
        [DataMember]
        [Column(Name = "OnlineDayInterval")]
        public int OnlineDayInterval
        {
            get { return mOnlineDayInterval; }
            set
            {
                if (mOnlineDayInterval != value)
                {
                    RaiseNotifyPropertyChanging("OnlineDayInterval");
                    mOnlineDayInterval = value;
                    RaiseNotifyPropertyChanged("OnlineDayInterval");
                }
            }
        }
        /// <summary>
        /// Plain data members with no column mapping and no change notifications.
        /// </summary>
        [DataMember]
        public Boolean IsSlaveDBMirrorTables { get; set; }
        [DataMember]
        public string DBMasterMirrorTables { get; set; }
    }
}
