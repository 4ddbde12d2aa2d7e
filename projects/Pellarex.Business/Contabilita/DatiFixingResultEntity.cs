/*
 * Carries a new fixing amount, a flag for whether to propagate it, and the fixing date, as a
 * serialized result built on ResultEntity.
 */
using System;

namespace Pellarex.Contabilita
{
    using System.Runtime.Serialization;

    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiFixingResultEntity : ResultEntity
    {
        public DatiFixingResultEntity()
        {
        }

        [DataMember]
        public decimal NuovoFixing { get; set; }

        [DataMember]
        public bool PropagaFixing { get; set; }

        [DataMember]
        public DateTime DataFixing { get; set; }
    }
}
