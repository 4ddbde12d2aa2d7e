/*
 * Pairs a UserName with a FeedName, both marked as DataMember for serialization.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class ODataFeedUserConfig
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string FeedName { get; set; }
    }
}
