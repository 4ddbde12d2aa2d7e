/*
 * Extends ParametriIvaAttivita with two plafond amounts that are read from columns and cannot be
 * set from outside the class hierarchy.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriIvaAttivitaPlafond : ParametriIvaAttivita
    {
        [DataMember]
        [Column(Name = "PlafondSuVolAffari")]
        public decimal PlafondSuVolAffari { get; protected set; }


        [DataMember]
        [Column(Name = "PlafondSuPlafondAcquisti")]
        public decimal PlafondSuPlafondAcquisti { get; protected set; }
    }
}
