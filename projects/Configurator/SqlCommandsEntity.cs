/*
 * Describes a SQL command run on a schedule against a set of companies, and validates it.
 * SqlCommandsEntity holds the schedule, the SQL text and an enabled flag. Its Security list of
 * SqlCommandSecurityEntity rows names each company by DBSource and says whether the command is
 * enabled there. Setters raise changing and changed notifications only when the value differs; the
 * SDP auto-property raises none. OnIsValid adds every problem it finds to the supplied
 * MessageList.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ES = Pellarex.EstroAF;
using EG = Pellarex.EstroAF.Core;

namespace Configurator
{
    #region SqlCommandsEntity

    /// <summary>
    /// Card entity for one command. Each column-mapped property names its column explicitly; SDP
    /// and Security carry no mapping.
    /// </summary>
    [DataContract()]
    public class SqlCommandsEntity : ES.AbstractCardEntity
    {
        private int     mIdDeployment;
        private string  mCommandName;
        private string  mDescription;
        private int     mStartTime;
        private EG.SqlCommandFrequency mFrequencyHour;
        private string  mSql;
        private bool    mEnabled;
        private ES.ObservableList<SqlCommandSecurityEntity>   mSecurity;

        #region Constructor

        /// <summary>
        /// Starts at frequency H1 but, unlike NotificationEntity, creates no Security list, so
        /// Security stays null until a list is assigned. OnIsValid reads it, so a list must be set
        /// before validation.
        /// </summary>
        public SqlCommandsEntity() : base()
        {
            FrequencyHour   = EG.SqlCommandFrequency.H1;
        }

        #endregion // Constructor

        #region Entity Properties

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
                // As everywhere here, an equal value is ignored. Otherwise changing is raised
                // before the field is written and changed after it.
                if (mIdDeployment != value)
                {
                    RaiseNotifyPropertyChanging("IdDeployment");
                    mIdDeployment = value;
                    RaiseNotifyPropertyChanged("IdDeployment");
                }
            }
        }

        [DataMember()]
        [ES.Column("CommandName")]
        public string CommandName
        {
            get
            {
                return mCommandName;
            }
            set
            {
                // String != is ordinal and case-sensitive, so renaming "Cmd" to "CMD" counts as a
                // change and notifies.
                if (mCommandName != value)
                {
                    RaiseNotifyPropertyChanging("CommandName");
                    mCommandName = value;
                    RaiseNotifyPropertyChanged("CommandName");
                }
            }
        }

        [DataMember()]
        [ES.Column("Description")]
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
        [ES.Column("StartTime")]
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
        [ES.Column("FrequencyHour")]
        public EG.SqlCommandFrequency FrequencyHour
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

        [DataMember()]
        [ES.Column("Sql")]
        public string Sql
        {
            get
            {
                return mSql;
            }
            set
            {
                if (mSql != value)
                {
                    RaiseNotifyPropertyChanging("Sql");
                    mSql = value;
                    RaiseNotifyPropertyChanged("Sql");
                }
            }
        }

        [DataMember()]
        [ES.Column("Enabled")]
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
        /// Serialized but not column-mapped, and as an auto-property it raises no change
        /// notification.
        /// </summary>
        [DataMember()]
        public bool SDP
        { get; set; }

        /// <summary>
        /// Replacing the list notifies. Adding or removing rows works on the list itself and does
        /// not go through this setter.
        /// </summary>
        [DataMember()]
        public ES.ObservableList<SqlCommandSecurityEntity> Security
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
        /// Adds a message for each failed rule and carries on, so one call can report several
        /// problems.
        /// </summary>
        protected override void OnIsValid(ES.MessageList messageList)
        {
            if (String.IsNullOrEmpty(Description))
                messageList.Add(new ES.MessageItem("Definire una descrizione valida"));

            // A whitespace-only Sql such as "   " passes this emptiness test and is skipped by the
            // check below, so it adds no message.
            if (String.IsNullOrEmpty(Sql))
                messageList.Add(new ES.MessageItem("Definire un comando SQL"));
            // Unlike NotificationEntity, CheckStatement writes straight into messageList, so every
            // message it produces is kept, with no prefix. Text starting with "exec " in any
            // casing, such as "Exec dbo.Run", is not checked.
            if (!String.IsNullOrWhiteSpace(Sql) && !Sql.ToLower().StartsWith("exec "))
                EG.SqlSelectHelper.CheckStatement(Sql, messageList);

            // Only enabled company rows count, and only an enabled command needs one. Example:
            // Enabled true with two rows, both disabled, gives the message; Enabled false gives
            // none even when no rows are enabled.
            if (Security.Where(a => a.Enabled).Count() == 0 && Enabled)
                messageList.Add(new ES.MessageItem("Selezionare almeno una azienda su cui eseguire la condizione"));
        }

        #endregion // Override Methods
    }

    #endregion // SqlCommandsEntity

    #region SqlCommandSecurityEntity

    /// <summary>
    /// One company row for a command: the DBSource it targets, the command's IdDeployment and
    /// CommandName repeated, and an Enabled flag that SqlCommandsEntity.OnIsValid counts.
    /// </summary>
    [DataContract()]
    public class SqlCommandSecurityEntity : ES.AbstractUpdatableEntity
    {
        private int mIdDeployment;
        private string mCommandName;
        private string mDBSource;
        private bool mEnabled;

        [DataMember()]
        [ES.Column("IdDeployment")]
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
        [ES.Column("CommandName")]
        public string CommandName
        {
            get
            {
                return mCommandName;
            }
            set
            {
                if (mCommandName != value)
                {
                    RaiseNotifyPropertyChanging("CommandName");
                    mCommandName = value;
                    RaiseNotifyPropertyChanged("CommandName");
                }
            }
        }

        [DataMember()]
        [ES.Column("DBSource")]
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
        /// DataMember without a Column attribute, unlike the other three properties here.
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

    #endregion // SqlCommandSecurityEntity
}
