/*
 * Serializable parameter set that identifies one document by id, type, family, number and date,
 * plus a RestituisciNome flag. All six are plain auto-properties, so nothing is validated or
 * notified when they change.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AllegatoPDFParamEntity : GenericParamEntity
    {
        public AllegatoPDFParamEntity()
        {
        }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoFamigliaDocumento TipoFamigliaDocumento { get; set; }

        [DataMember]
        public string NumeroDocumento { get; set; }

        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public bool RestituisciNome { get; set; }
    }
}
