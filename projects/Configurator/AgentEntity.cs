/*
 * Holds an agent's state for data binding: the XML command text, the last error, the last read
 * operation, the agent's jobs, its state with a description, and a read-permission flag. Every
 * setter follows the same steps. It compares the incoming value with the stored one and, only when
 * they differ, raises a changing notification, stores the value, then raises a changed
 * notification. Listeners therefore get both a before and an after signal, and assigning an equal
 * value stays silent. OnIsValid adds nothing, so this entity brings no validation rules of its
 * own.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    /// <summary>
    /// Under a data contract only members marked DataMember are serialized, so
    /// AgentStateDescription and AllowReadProp are left out of the serialized form.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class AgentEntity : AbstractActionViewEntity
    {

        private const int LUNGHEZZA_CAMPO = 10;

        /// <summary>
        /// The override is empty, so a validation pass adds no messages to the list on this
        /// entity's behalf.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        private string mXmlCommand;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XmlCommand
        {
            get
            {
                return this.mXmlCommand;
            }
            set
            {
                // Strings compare by value here, so re-assigning the same text, or null over null,
                // raises no notifications.
                if ((this.mXmlCommand != value))
                {
                    // The changing notification is raised before the field is written so handlers
                    // can still read the old value, and the changed notification comes after so
                    // they see the new one.
                    this.RaiseNotifyPropertyChanging("XmlCommand");
                    this.mXmlCommand = value;
                    this.RaiseNotifyPropertyChanged("XmlCommand");
                }
            }
        }

        private string mLastError;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastError
        {
            get
            {
                return this.mLastError;
            }
            set
            {
                if ((this.mLastError != value))
                {
                    this.RaiseNotifyPropertyChanging("LastError");
                    this.mLastError = value;
                    this.RaiseNotifyPropertyChanged("LastError");
                }
            }
        }

        private Pellarex.EstroAF.TextItem mLastReadOperation;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Pellarex.EstroAF.TextItem LastReadOperation
        {
            get
            {
                return this.mLastReadOperation;
            }
            set
            {
                if ((this.mLastReadOperation != value))
                {
                    this.RaiseNotifyPropertyChanging("LastReadOperation");
                    this.mLastReadOperation = value;
                    this.RaiseNotifyPropertyChanged("LastReadOperation");
                }
            }
        }

        private ObservableList<JobEntity> mJobs;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObservableList<JobEntity> Jobs
        {
            get
            {
                return this.mJobs;
            }
            set
            {
                // Only replacing the whole list goes through this setter, so adding or removing
                // items in the current list raises no "Jobs" notification here.
                if ((this.mJobs != value))
                {
                    this.RaiseNotifyPropertyChanging("Jobs");
                    this.mJobs = value;
                    this.RaiseNotifyPropertyChanged("Jobs");
                }
            }
        }

        private AgentState mAgentState;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public AgentState AgentState
        {
            get
            {
                return this.mAgentState;
            }
            set
            {
                if ((this.mAgentState != value))
                {
                    this.RaiseNotifyPropertyChanging("AgentState");
                    this.mAgentState = value;
                    this.RaiseNotifyPropertyChanged("AgentState");
                }
            }
        }
        /// <summary>
        /// No DataMember attribute, so this description is not part of the serialized form and is
        /// not carried along when the entity is serialized.
        /// </summary>
        private TextItem mAgentStateDescription;
        public TextItem AgentStateDescription
        {
            get
            {
                return this.mAgentStateDescription;
            }
            set
            {
                if ((this.mAgentStateDescription != value))
                {
                    this.RaiseNotifyPropertyChanging("AgentStateDescription");
                    this.mAgentStateDescription = value;
                    this.RaiseNotifyPropertyChanged("AgentStateDescription");
                }
            }
        }

        /// <summary>
        /// Also lacks DataMember, so the flag stays local to this instance. Setting it to its
        /// current value raises nothing.
        /// </summary>
        private bool mAllowReadProp;

        public bool AllowReadProp
        {
            get
            {
                return this.mAllowReadProp;
            }
            set
            {
                if ((this.mAllowReadProp != value))
                {
                    this.RaiseNotifyPropertyChanging("AllowReadProp");
                    this.mAllowReadProp = value;
                    this.RaiseNotifyPropertyChanged("AllowReadProp");
                }
            }
        }
    }
}
