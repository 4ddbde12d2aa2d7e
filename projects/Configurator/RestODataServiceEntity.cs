/*
 * Adds a feed name, mapped to the FeedName column, to the checked flag, description and SDP flag
 * inherited from RestServiceEntity. RESTSecurityEntity holds these in ODataServices.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class RestODataServiceEntity : RestServiceEntity
    {
        private string mFeedName;

        [DataMember()]
        [ES.Column(Name="FeedName")]
        public string FeedName
        {
            get
            {
                return mFeedName;
            }
            set
            {
                if (mFeedName != value)
                {
                    RaiseNotifyPropertyChanging("FeedName");
                    mFeedName = value;
                    RaiseNotifyPropertyChanged("FeedName");
                }
            }
        }
    }
}
