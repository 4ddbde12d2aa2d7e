/*
 * Carries one Anno and its PercIstat as a decimal, both mapped by [Column] to same-named columns
 * and serialized as data members.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiIstat : EntityDataInfoBase
    {
        public DatiIstat() : base()
        {
        }

        [DataMember]
        [Column(Name = "Anno")]
        public int Anno { get; set; }

        [DataMember]
        [Column(Name = "PercIstat")]
        public decimal PercIstat { get; set; }
    }
}
