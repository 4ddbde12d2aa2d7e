/*
 * Adds the same two read-only plafond amounts as the activity-level class, this time on top of
 * ParametriIva.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriIvaPlafond : ParametriIva
    {
        [DataMember]
        [Column(Name = "PlafondSuVolAffari")]
        public decimal PlafondSuVolAffari { get; protected set; }


        [DataMember]
        [Column(Name = "PlafondSuPlafondAcquisti")]
        public decimal PlafondSuPlafondAcquisti { get; protected set; }
    }
}
