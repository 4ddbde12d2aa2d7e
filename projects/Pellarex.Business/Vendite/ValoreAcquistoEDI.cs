/*
 * Carries a single decimal ValoreAcquisto as a serializable data member; the class has no logic
 * and no column mappings.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ValoreAcquistoEDI : EntityDataInfoBase
    {
        public ValoreAcquistoEDI()
            : base()
        {
        }

        [DataMember]
        public decimal ValoreAcquisto { get; set; }
    }
}
