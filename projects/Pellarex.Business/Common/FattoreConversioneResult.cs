/*
 * A serializable result carrying one decimal, FattoreConversione, which stays 0 until set because
 * the constructor does nothing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#pragma warning disable 1591

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FattoreConversioneResult : EntityDataInfoBase
    {
        [DataMember]
        public decimal FattoreConversione { get; set; }

        public FattoreConversioneResult()
        {
        }
    }
}
