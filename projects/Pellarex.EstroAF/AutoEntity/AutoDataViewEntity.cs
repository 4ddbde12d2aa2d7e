/*
 * Data-view entity that carries a set of engine parameters and exposes the base Extensions storage
 * through an explicit IAutoBindableEntity member.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.AutoEntity
{
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public class AutoDataViewEntity : AbstractDataViewEntity, Core.IAutoBindableEntity
    {
        public AutoDataViewEntity() : base() { }

        [DataMember]
        public DataParameters EngineParameters
        {
            get;
            set;
        }
        ExtensionsStorage Core.IAutoBindableEntity.Extensions => Extensions;
    }
}
