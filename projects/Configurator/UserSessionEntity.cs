/*
 * Holds a list of sessions, one selected session, a last-read marker and a refresh flag for
 * binding. Each setter notifies before and after a change, and only when the value differs.
 * Session is a separate reference, and nothing here checks that it belongs to Sessions. LastRead
 * and ForceRefreshData lack DataMember, so the data contract leaves them out.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class UserSessionEntity : AbstractActionViewEntity
    {

        private ObservableList<SessionEntity> mSessions;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObservableList<SessionEntity> Sessions
        {
            get
            {
                return this.mSessions;
            }
            set
            {
                // Replacing the list notifies, while changes to the items inside the current list
                // do not pass through here.
                if ((this.mSessions != value))
                {
                    this.RaiseNotifyPropertyChanging("Sessions");
                    this.mSessions = value;
                    this.RaiseNotifyPropertyChanged("Sessions");
                }
            }
        }

        private SessionEntity mSession;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public SessionEntity Session
        {
            get
            {
                return this.mSession;
            }
            set
            {
                if ((this.mSession != value))
                {
                    this.RaiseNotifyPropertyChanging("Session");
                    this.mSession = value;
                    this.RaiseNotifyPropertyChanged("Session");
                }
            }
        }
        private TextItem mLastRead;
        public TextItem LastRead
        {
            get
            {
                return this.mLastRead;
            }
            set
            {
                if ((this.mLastRead != value))
                {
                    this.RaiseNotifyPropertyChanging("LastRead");
                    this.mLastRead = value;
                    this.RaiseNotifyPropertyChanged("LastRead");
                }
            }
        }
        private bool mForceRefreshData;

        public bool ForceRefreshData
        {
            get
            {
                return this.mForceRefreshData;
            }
            set
            {
                // Notifies only when the flag flips. Setting true twice in a row raises one pair
                // of notifications, so to signal again the caller must reset it to false first.
                if ((this.mForceRefreshData != value))
                {
                    this.RaiseNotifyPropertyChanging("ForceRefreshData");
                    this.mForceRefreshData = value;
                    this.RaiseNotifyPropertyChanged("ForceRefreshData");
                }
            }
        }
    }
}
