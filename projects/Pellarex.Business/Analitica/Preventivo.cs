/*
 * A minimal quote record that carries only a job code, serialized and mapped under the name
 * CodCommessa.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Preventivo : EntityDataInfoBase
    {
        public Preventivo() : base()
        {
        }

        [DataMember]
        [Column(Name = nameof(CodCommessa))]
        public string CodCommessa { get; set; }

    }
}
