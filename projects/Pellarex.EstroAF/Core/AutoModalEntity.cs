/*
 * A data-contract entity that adds serialized EngineParameters to AbstractModalEntity and exposes
 * the inherited Extensions storage through IAutoBindableEntity.
 */
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AutoModalEntity : AbstractModalEntity, IAutoBindableEntity
    {
        public AutoModalEntity()
            : base()
        {
        }

        [DataMember]
        public DataParameters EngineParameters { get; set; }

        /// <summary>
        /// This is an explicit interface implementation, so Extensions is reachable this way only
        /// through an IAutoBindableEntity reference.
        /// </summary>
        ExtensionsStorage IAutoBindableEntity.Extensions => base.Extensions;
    }
}
