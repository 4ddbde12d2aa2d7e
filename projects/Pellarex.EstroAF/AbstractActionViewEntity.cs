using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Indica l'entità base dell'entity controller 'Action view'
    /// </summary> 
    [DataContract(Namespace = "http://www.framework.example/entity")]
    public abstract class AbstractActionViewEntity : AbstractParamEntity
    {
        /// <summary>
        /// Costruisce una nuova istanza di questo tipo di oggetto.
        /// </summary>
        protected AbstractActionViewEntity()
        {

        }

    }
}
