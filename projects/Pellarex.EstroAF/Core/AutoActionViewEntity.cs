/*
 * Action view entity that adds serialized EngineParameters and exposes the base Extensions storage
 * through an explicit IAutoBindableEntity implementation, so that member is visible only through
 * the interface.
 */
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AutoActionViewEntity : AbstractActionViewEntity, IAutoBindableEntity
    {
        public AutoActionViewEntity() { }

        [DataMember]
        public DataParameters EngineParameters { get; set; }

        ExtensionsStorage IAutoBindableEntity.Extensions
        {
            get
            {
                return base.Extensions;
            }
        }
    }
}
