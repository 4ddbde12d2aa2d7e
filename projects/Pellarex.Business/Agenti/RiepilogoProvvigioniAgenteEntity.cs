/*
 * Commission summary entity whose constructor fixes the grouping to PerTipo.Agente.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiepilogoProvvigioniAgenteEntity : RiepilogoProvvigioniEntity
    {
        public RiepilogoProvvigioniAgenteEntity()
            : base()
        {
            this.PerTipoDocumento = PerTipo.Agente;
        }
    }
}
