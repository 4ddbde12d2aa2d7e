/*
 * Defines an updatable entity holding one user name, with change notifications raised around the
 * assignment only when the name changes. ODataFeedsEntity keeps a list of these in its Users
 * property.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class ODataFeedUsersEntity : AbstractUpdatableEntity
    {
        private string mUserName;
        public ODataFeedUsersEntity()
            : base()
        {

        }

        [DataMember]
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
    }
}
