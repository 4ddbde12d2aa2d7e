/*
 * Commission summary entity whose constructor sets the grouping kind to PerTipo.Articolo.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiepilogoProvvigioniArticoloEntity : RiepilogoProvvigioniEntity
    {
        public RiepilogoProvvigioniArticoloEntity()
            : base()
        {
            this.PerTipoDocumento = PerTipo.Articolo;
        }
    }
}
