/*
 * Carries a Cassa object, an IsFattura flag, a TotaleDaPagare amount and an IdAnagrafica int as
 * plain serializable auto-properties, with no change notifications and no validation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PuntoVenditaPagamentoParamEntity : GenericParamEntity
    {
        [DataMember]
        public Cassa Cassa { get; set; }

        [DataMember]
        public bool IsFattura { get; set; }

        [DataMember]
        public decimal TotaleDaPagare { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }
    }
}
