/*
 * Adds a selection flag to an online user. A constructor copies IdOnline, IDUser, LocalUserName,
 * State and UserName from an existing user, and the copy starts unselected.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class OnlineUserSecurityEntity : OnlineUserEntity
    {
        private bool mIsSelected;

        public OnlineUserSecurityEntity()
            : base()
        {

        }
        /// <summary>
        /// Only the five listed properties are copied; a null argument throws
        /// NullReferenceException at the first read of u.
        /// </summary>
        public OnlineUserSecurityEntity(OnlineUserEntity u)
            : base()
        {
            this.IdOnline = u.IdOnline;
            this.IDUser = u.IDUser;
            this.LocalUserName = u.LocalUserName;
            this.State = u.State;
            this.UserName = u.UserName;
            this.IsSelected = false;
        }

        [DataMember]
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }
    }
}
