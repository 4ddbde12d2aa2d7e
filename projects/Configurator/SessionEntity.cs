/*
 * Describes one user session for binding: the data source, user name, workstation, process id and
 * name, the last access both as a DateTime and as text, the session state and a reason. Each
 * property carries a Column attribute whose Name equals the property name, along with DataMember.
 * Every setter raises a changing notification, stores the value and raises a changed notification,
 * and only when the value really differs. The class derives from AbstractBindableEntity rather
 * than the action-view base that the other entities use, and it has no validation override.
 */
using Pellarex.EstroAF;
using System;

namespace Configurator
{
    /// <summary>
    /// Fields start at their type defaults (null strings, zero process id, DateTime.MinValue), and
    /// nothing here fills them, so a fresh instance is empty until a caller sets each property.
    /// </summary>
    public class SessionEntity : AbstractBindableEntity
    {
        private string mDBSource;
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DBSource")]
        public string DBSource
        {
            get
            {
                return this.mDBSource;
            }
            set
            {
                // Comparison is by string value. Setting null on a fresh instance, where the field
                // is already null, raises no notifications.
                if ((this.mDBSource != value))
                {
                    this.RaiseNotifyPropertyChanging("DBSource");
                    this.mDBSource = value;
                    this.RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }
        private string mUserName;
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "UserName")]
        public string UserName
        {
            get
            {
                return this.mUserName;
            }
            set
            {
                if ((this.mUserName != value))
                {
                    this.RaiseNotifyPropertyChanging("UserName");
                    this.mUserName = value;
                    this.RaiseNotifyPropertyChanged("UserName");
                }
            }
        }
        private string mWorkstation;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Workstation")]
        public string Workstation
        {
            get
            {
                return this.mWorkstation;
            }
            set
            {
                if ((this.mWorkstation != value))
                {
                    this.RaiseNotifyPropertyChanging("Workstation");
                    this.mWorkstation = value;
                    this.RaiseNotifyPropertyChanged("Workstation");
                }
            }
        }
        /// <summary>
        /// Holds an int that defaults to 0.
        /// </summary>
        private int mProcessId;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ProcessId")]
        public int ProcessId
        {
            get
            {
                return this.mProcessId;
            }
            set
            {
                // Value comparison on an int. Assigning 0 to a new instance matches the default
                // and raises nothing, while 0 to 4321 raises both notifications once.
                if ((this.mProcessId != value))
                {
                    this.RaiseNotifyPropertyChanging("ProcessId");
                    this.mProcessId = value;
                    this.RaiseNotifyPropertyChanged("ProcessId");
                }
            }
        }
        private string mProcessName;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ProcessName")]
        public string ProcessName
        {
            get
            {
                return this.mProcessName;
            }
            set
            {
                if ((this.mProcessName != value))
                {
                    this.RaiseNotifyPropertyChanging("ProcessName");
                    this.mProcessName = value;
                    this.RaiseNotifyPropertyChanged("ProcessName");
                }
            }
        }
        /// <summary>
        /// Defaults to DateTime.MinValue. Assigning that same value to a new instance is treated as
        /// no change.
        /// </summary>
        private System.DateTime mLastAccess;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "LastAccess")]
        public System.DateTime LastAccess
        {
            get
            {
                return this.mLastAccess;
            }
            set
            {
                // DateTime equality compares the tick values, so two DateTimes that differ only in
                // their Kind setting count as equal and raise nothing.
                if ((this.mLastAccess != value))
                {
                    this.RaiseNotifyPropertyChanging("LastAccess");
                    this.mLastAccess = value;
                    this.RaiseNotifyPropertyChanged("LastAccess");
                }
            }
        }
        /// <summary>
        /// This text is stored on its own. Nothing here derives it from LastAccess or updates it
        /// when LastAccess changes, so a caller that wants both to agree must set both.
        /// </summary>
        private string mLastAccessTime;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "LastAccessTime")]
        public string LastAccessTime
        {
            get
            {
                return this.mLastAccessTime;
            }
            set
            {
                if ((this.mLastAccessTime != value))
                {
                    this.RaiseNotifyPropertyChanging("LastAccessTime");
                    this.mLastAccessTime = value;
                    this.RaiseNotifyPropertyChanged("LastAccessTime");
                }
            }
        }
        private Pellarex.EstroAF.UserSessionState mSessionState;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "SessionState")]
        public Pellarex.EstroAF.UserSessionState SessionState
        {
            get
            {
                return this.mSessionState;
            }
            set
            {
                // Uses the != comparison of UserSessionState. Only a value reported as different
                // triggers the notification pair.
                if ((this.mSessionState != value))
                {
                    this.RaiseNotifyPropertyChanging("SessionState");
                    this.mSessionState = value;
                    this.RaiseNotifyPropertyChanged("SessionState");
                }
            }
        }
        /// <summary>
        /// A free-text string mapped to the "Reason" column, with the same change-only notification
        /// as the other properties.
        /// </summary>
        private string mReason;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Reason")]
        public string Reason
        {
            get
            {
                return this.mReason;
            }
            set
            {
                if ((this.mReason != value))
                {
                    this.RaiseNotifyPropertyChanging("Reason");
                    this.mReason = value;
                    this.RaiseNotifyPropertyChanged("Reason");
                }
            }
        }
    }
}
