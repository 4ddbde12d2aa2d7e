using System.Collections;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Base of the customer and supplier cards: the detail rows of the card.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class SchedaClienteFornitore : AbstractParamEntity
    {
        [DataMember]
        public IList DetailResults { get; set; }
    }
}
