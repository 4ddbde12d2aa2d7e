using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Indica l'entità base dell'entity controller 'Codifica'
    /// </summary> 
    [DataContract(Namespace = "http://www.framework.example/entity")]
    public abstract class AbstractCodeWindowEntity : AbstractParamEntity
    {
        /// <summary>
        /// Costruisce una nuova istanza di questo tipo di oggetto.
        /// </summary>
        protected AbstractCodeWindowEntity()
        {

        }

    }
}
