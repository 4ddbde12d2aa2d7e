/*
 * Serializable pair of raw file bytes and a report entity, carried together as one data contract.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class DMSSignBookClientParam
    {
        [DataMember]
        public byte[] FileContent { get; set; }

        [DataMember]
        public AbstractReportEntity ReportEntity { get; set; }
    }
}
