/*
 * Describes a sub-job by code and description, serialized as C1 and C2. SottoCentroDiCosto reuses
 * these short names within its own separate contract.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SottoCommessa : EntityDataInfoBase
    {
        public SottoCommessa() : base()
        {
        }

        [DataMember(Name = "C1")]
        [Column(Name = nameof(CodSottoCommessa))]
        public string CodSottoCommessa { get; set; }

        [DataMember(Name = "C2")]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione { get; set; }

    }
}
