/*
 * Holds the settings of a scheduled notification, the users who receive it and the companies it is
 * checked on, and validates them. NotificationEntity carries the schedule, the condition and
 * detail SQL, the message text and the mail addresses. It also has two observable lists:
 * NotificationReceiver rows name users and NotificationSecurity rows name companies by DBSource.
 * Every setter in the three classes, apart from the SDP and Standard auto-properties, compares
 * with the current value and raises a changing and then a changed notification only when the value
 * differs. OnIsValid adds each problem to the given MessageList and keeps going instead of
 * stopping at the first one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ES = Pellarex.EstroAF;
using EG = Pellarex.EstroAF.Core;

namespace Configurator
{
    #region NotificationEntity

    /// <summary>
    /// Card entity for one notification. Only members marked DataMember take part in data-contract
    /// serialization, so the three help TextItems below are not carried across.
    /// </summary>
    [DataContract()]
    public class NotificationEntity : ES.AbstractCardEntity
    {
        private int     mIdDeployment;
        private string  mName;
        private string  mDescription;
        private int     mStartTime;
        private EG.NotificationFrequency mFrequencyHour;
        private string  mConditionSql;
        private string  mNotificationMessage;
        private string  mDetailSql;
        private string  mMailAddresses;
        private bool    mEnabled;
        private bool    mOverride;
        /// <summary>
        /// Help texts paired by name with the condition SQL, the detail SQL and the mail address
        /// fields. Their properties have neither DataMember nor ES.Column.
        /// </summary>
        private ES.TextItem     mHelpMessageSql;
        private ES.TextItem     mHelpMessageDetailSql;
        private ES.TextItem     mHelpMessageMailAddress;
        /// <summary>
        /// Backing lists for Receivers and Security. OnIsValid reads their Count directly, so they
        /// must hold a list whenever validation runs.
        /// </summary>
        private ES.ObservableList<NotificationReceiver>   mReceivers;
        private ES.ObservableList<NotificationSecurity>   mSecurity;

        #region Constructor

        /// <summary>
        /// Starts a new notification at frequency H1 with empty receiver and company lists. The
        /// values are assigned through the setters, so the usual notifications fire whenever a
        /// value differs from the field default. The empty lists let OnIsValid count entries on a
        /// fresh entity and report that receivers and companies are missing.
        /// </summary>
        public NotificationEntity() : base()
        {
            FrequencyHour   = EG.NotificationFrequency.H1;
            Receivers       = new ES.ObservableList<NotificationReceiver>();
            Security        = new ES.ObservableList<NotificationSecurity>();
        }

        #endregion // Constructor

        #region Entity Properties

        /// <summary>
        /// Plain auto-property: unlike the column-mapped properties below, it has no ES.Column
        /// mapping and raises no change notification.
        /// </summary>
        [DataMember()]
        public bool SDP
        { get; set; }

        /// <summary>
        /// Like SDP, it is serialized but neither column-mapped nor change-notifying.
        /// </summary>
        [DataMember()]
        public bool Standard
        { get; set; }

        [DataMember()]
        [ES.Column()]
        public int IdDeployment
        {
            get
            {
                return mIdDeployment;
            }
            set
            {
                // An equal value is ignored, so assigning the current value raises neither
                // notification. Otherwise the changing event is raised before the field is written
                // and the changed event after it.
                if (mIdDeployment != value)
                {
                    RaiseNotifyPropertyChanging("IdDeployment");
                    mIdDeployment = value;
                    RaiseNotifyPropertyChanged("IdDeployment");
                }
            }
        }

        [DataMember()]
        [ES.Column()]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                // String != compares ordinally and case-sensitively, so changing "abc" to "ABC"
                // counts as a change and raises both notifications.
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The column name is given explicitly. Required and StringLen(50) are declared here, and
        /// OnIsValid separately reports a null or empty description.
        /// </summary>
        [DataMember()]
        [ES.Column("Description")]
        [ES.Required()]
        [ES.StringLen(50)]
        public string Description
        {
            get
            {
                return mDescription;
            }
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

        [DataMember()]
        [ES.Column()]
        public int StartTime
        {
            get
            {
                return mStartTime;
            }
            set
            {
                if (mStartTime != value)
                {
                    RaiseNotifyPropertyChanging("StartTime");
                    mStartTime = value;
                    RaiseNotifyPropertyChanged("StartTime");
                }
            }
        }

        [DataMember()]
        [ES.Column()]
        public EG.NotificationFrequency FrequencyHour
        {
            get
            {
                return mFrequencyHour;
            }
            set
            {
                if (mFrequencyHour != value)
                {
                    RaiseNotifyPropertyChanging("FrequencyHour");
                    mFrequencyHour = value;
                    RaiseNotifyPropertyChanged("FrequencyHour");
                }
            }
        }

        /// <summary>
        /// Required, and also checked in OnIsValid: empty text gets its own message, and other
        /// non-blank text not starting with "exec " is passed to EG.SqlSelectHelper.CheckStatement.
        /// </summary>
        [ES.Required()]
        [DataMember()]
        [ES.Column()]
        public string ConditionSql
        {
            get
            {
                return mConditionSql;
            }
            set
            {
                if (mConditionSql != value)
                {
                    RaiseNotifyPropertyChanging("ConditionSql");
                    mConditionSql = value;
                    RaiseNotifyPropertyChanged("ConditionSql");
                }
            }
        }

        /// <summary>
        /// Limited by StringLen(500). OnIsValid only tests that it is not null or empty.
        /// </summary>
        [ES.Required()]
        [ES.StringLen(500)]
        [DataMember()]
        [ES.Column()]
        public string NotificationMessage
        {
            get
            {
                return mNotificationMessage;
            }
            set
            {
                if (mNotificationMessage != value)
                {
                    RaiseNotifyPropertyChanging("NotificationMessage");
                    mNotificationMessage = value;
                    RaiseNotifyPropertyChanged("NotificationMessage");
                }
            }
        }

        /// <summary>
        /// Optional: OnIsValid never reports it as missing and checks it only when it holds
        /// non-blank text that does not start with "exec ".
        /// </summary>
        [DataMember()]
        [ES.Column()]
        public string DetailSql
        {
            get
            {
                return mDetailSql;
            }
            set
            {
                if (mDetailSql != value)
                {
                    RaiseNotifyPropertyChanging("DetailSql");
                    mDetailSql = value;
                    RaiseNotifyPropertyChanged("DetailSql");
                }
            }
        }

        /// <summary>
        /// Semicolon-separated list of addresses. OnIsValid checks each entry with
        /// ES.EntityHelper.CheckEMail.
        /// </summary>
        [DataMember()]
        [ES.Column()]
        public string MailAddresses
        {
            get
            {
                return mMailAddresses;
            }
            set
            {
                if (mMailAddresses != value)
                {
                    RaiseNotifyPropertyChanging("MailAddresses");
                    mMailAddresses = value;
                    RaiseNotifyPropertyChanged("MailAddresses");
                }
            }
        }
        [DataMember()]
        [ES.Column()]
        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging("Enabled");
                    mEnabled = value;
                    RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid also requires a receiver whose user name is "superuser" in any
        /// casing, and a company with a fixed DBSource.
        /// </summary>
        [DataMember()]
        [ES.Column()]
        public bool Override
        {
            get
            {
                return mOverride;
            }
            set
            {
                if (mOverride != value)
                {
                    RaiseNotifyPropertyChanging("Override");
                    mOverride = value;
                    RaiseNotifyPropertyChanged("Override");
                }
            }
        }

        /// <summary>
        /// Not a DataMember and not a Column, so this value is neither serialized nor mapped to a
        /// column.
        /// </summary>
        public ES.TextItem HelpMessageSql
        {
            get
            {
                return mHelpMessageSql;
            }
            set
            {
                if (mHelpMessageSql != value)
                {
                    RaiseNotifyPropertyChanging("HelpMessageSql");
                    mHelpMessageSql = value;
                    RaiseNotifyPropertyChanged("HelpMessageSql");
                }
            }
        }

        public ES.TextItem HelpMessageDetailSql
        {
            get
            {
                return mHelpMessageDetailSql;
            }
            set
            {
                if (mHelpMessageDetailSql != value)
                {
                    RaiseNotifyPropertyChanging("HelpMessageDetailSql");
                    mHelpMessageDetailSql = value;
                    RaiseNotifyPropertyChanged("HelpMessageDetailSql");
                }
            }
        }

        public ES.TextItem HelpMessageMailAddress
        {
            get
            {
                return mHelpMessageMailAddress;
            }
            set
            {
                if (mHelpMessageMailAddress != value)
                {
                    RaiseNotifyPropertyChanging("HelpMessageMailAddress");
                    mHelpMessageMailAddress = value;
                    RaiseNotifyPropertyChanged("HelpMessageMailAddress");
                }
            }
        }

        /// <summary>
        /// Replacing the whole list raises notifications. Adding or removing receivers works on the
        /// list itself and does not go through this setter.
        /// </summary>
        [DataMember()]
        public ES.ObservableList<NotificationReceiver> Receivers
        { 
            get
            {
                return mReceivers;
            }
            set
            {
                if (mReceivers != value)
                {
                    RaiseNotifyPropertyChanging("Receivers");
                    mReceivers = value;
                    RaiseNotifyPropertyChanged("Receivers");
                }
            }
        }

        [DataMember()]
        public ES.ObservableList<NotificationSecurity> Security
        { 
            get
            {
                return mSecurity;
            }
            set
            {
                if (mSecurity != value)
                {
                    RaiseNotifyPropertyChanging("Security");
                    mSecurity = value;
                    RaiseNotifyPropertyChanged("Security");
                }
            }
        }

        #endregion // Entity Properties

        #region Override Methods

        /// <summary>
        /// Adds one message per failed rule rather than stopping, so a single call can report
        /// several problems at once.
        /// </summary>
        protected override void OnIsValid(ES.MessageList messageList)
        {
            // IsNullOrEmpty treats a whitespace-only description such as "  " as present, so it
            // passes this check.
            if (String.IsNullOrEmpty(Description))
                messageList.Add(new ES.MessageItem("Definire una descrizione valida"));

            if (String.IsNullOrEmpty(ConditionSql))
                messageList.Add(new ES.MessageItem("Definire una condizione di verifica"));
            if (String.IsNullOrEmpty(NotificationMessage))
                messageList.Add(new ES.MessageItem("Definire il messaggio da visualizzare se la condizione è verificata"));

            // An empty list gets only the "at least one user" message, because the Override rule
            // below runs only when at least one receiver exists. The two messages therefore never
            // appear together.
            if (Receivers.Count == 0)
                messageList.Add(new ES.MessageItem("Impostare almeno un utente per la ricezione della notifica"));
            else if (Override)
            {
                // ToLower makes the match case-insensitive, so "SuperUser" and "SUPERUSER" both
                // satisfy it. Disabled receivers count as well, since Enabled is not tested.
                // FirstOrDefault yields null only when no receiver matches, and that adds the
                // message.
                if ((from a in Receivers
                    where a.UserName.ToLower() == "superuser"
                    select a).FirstOrDefault() == null)
                    messageList.Add(new ES.MessageItem("L'utente 'SuperUser' deve essere sempre incluso nell'elenco dei destinatari della notifica"));
            }
            // The same rule applies to companies. With Override set, one entry must have DBSource
            // "zalnolio" in any casing.
            if (Security.Count == 0)
                messageList.Add(new ES.MessageItem("Impostare almeno un'azienda per la verifica della condizione che genera la notifica"));
            else if (Override)
            {
                // Works as the receiver check does: Enabled is not tested, so a disabled matching
                // company also satisfies the rule.
                if ((from a in Security
                    where a.DBSource.ToLower() == "zalnolio"
                    select a).FirstOrDefault() == null)
                    messageList.Add(new ES.MessageItem("L'azienda 'Zalnolio' deve essere sempre inclusa nell'elenco delle aziende su cui verificare la condizione della notifica"));
            }

            // Skipped entirely when the text is null or empty, so mail addresses are optional.
            if (!String.IsNullOrEmpty(MailAddresses))
            {
                foreach (string item in MailAddresses.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each invalid address adds its own error, and the message quotes the
                    // untrimmed item, so " b@y" appears with its leading space.
                    if (!ES.EntityHelper.CheckEMail(item.Trim()))
                        messageList.Add(new ES.MessageItem("'{0}' non è in indirizzo email valido", -1, ES.MessageType.Error, item));
                }
            }

            //
            // Check ConditionSql
            //
            if (!String.IsNullOrWhiteSpace(ConditionSql) && !ConditionSql.ToLower().StartsWith("exec "))
            {
                // Problems go to a scratch list first, so only the text of its first message is
                // forwarded, prefixed with "Condizione". Text starting with "exec " in any casing,
                // such as "EXEC p_check", is not checked. A whitespace-only condition passed the
                // emptiness test above and is skipped here too, so it adds no message.
                ES.MessageList msgList = new ES.MessageList();
                EG.SqlSelectHelper.CheckStatement(ConditionSql, msgList);
                // If the scratch list has no errors, whatever it holds is dropped with it.
                if (msgList.HasErrors)
                    messageList.Add(new ES.MessageItem("Condizione {0}", -1, ES.MessageType.Error, msgList[0].Text));
            }

            //
            // Check DetailSql
            //
            if (!String.IsNullOrWhiteSpace(DetailSql) && !DetailSql.ToLower().StartsWith("exec "))
            {
                // Follows the same pattern as the condition check, with the prefix "Dettaglio".
                // Because DetailSql is optional, null or blank detail text adds nothing.
                ES.MessageList msgList = new ES.MessageList();
                EG.SqlSelectHelper.CheckStatement(DetailSql, msgList);
                if (msgList.HasErrors)
                    messageList.Add(new ES.MessageItem("Dettaglio {0}", -1, ES.MessageType.Error, msgList[0].Text));
            }
        }

        #endregion // Override Methods
    }

    #endregion // NotificationEntity

    #region NotificationReceiver

    /// <summary>
    /// One user who receives the notification. NotificationEntity.OnIsValid reads UserName for its
    /// Override rule.
    /// </summary>
    [DataContract()]
    public class NotificationReceiver : ES.AbstractUpdatableEntity
    {
        private int mIdDeployment;
        private string mName;
        private string mUserName;
        private bool mEnabled;

        [DataMember()]
        [ES.Column()]
        public int IdDeployment
        {
            get
            {
                return mIdDeployment;
            }
            set
            {
                if (mIdDeployment != value)
                {
                    RaiseNotifyPropertyChanging("IdDeployment");
                    mIdDeployment = value;
                    RaiseNotifyPropertyChanged("IdDeployment");
                }
            }
        }

        [DataMember()]
        [ES.Column()]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        [DataMember()]
        [ES.Column()]
        public string UserName
        {
            get
            {
                return mUserName;
            }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }
        /// <summary>
        /// Serialized, but unlike the other properties here it has no ES.Column mapping. The
        /// Override checks ignore it.
        /// </summary>
        [DataMember()]
        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging("Enabled");
                    mEnabled = value;
                    RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }
    }

    #endregion // NotificationReceiver

    #region NotificationSecurity

    /// <summary>
    /// One company a notification's condition is checked on, identified by DBSource. That field is
    /// what the "zalnolio" rule matches.
    /// </summary>
    [DataContract()]
    public class NotificationSecurity : ES.AbstractUpdatableEntity
    {
        private int mIdDeployment;
        private string mName;
        private string mDBSource;
        private bool mEnabled;

        [DataMember()]
        [ES.Column()]
        public int IdDeployment
        {
            get
            {
                return mIdDeployment;
            }
            set
            {
                if (mIdDeployment != value)
                {
                    RaiseNotifyPropertyChanging("IdDeployment");
                    mIdDeployment = value;
                    RaiseNotifyPropertyChanged("IdDeployment");
                }
            }
        }

        [DataMember()]
        [ES.Column()]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        [DataMember()]
        [ES.Column()]
        public string DBSource
        {
            get
            {
                return mDBSource;
            }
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
        /// <summary>
        /// As in NotificationReceiver, this is a DataMember without ES.Column.
        /// </summary>
        [DataMember()]
        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging("Enabled");
                    mEnabled = value;
                    RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }

    }

    #endregion // NotificationSecurity
}
