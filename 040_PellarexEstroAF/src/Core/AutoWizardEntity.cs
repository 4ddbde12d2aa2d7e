using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Wizard entity that carries engine parameters, serialized as a data contract in this
    /// namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AutoWizardEntity: AbstractWizardEntity, IAutoBindableEntity
    {
      
        public AutoWizardEntity() : base()
        {
          
        }

        [DataMember]
        public DataParameters EngineParameters { get; set; }

        #region IAutoBindableEntity + AbstractExtensibleEntity
        /// <summary>
        /// Exposes the inherited Extensions store through IAutoBindableEntity.
        /// </summary>
        ExtensionsStorage IAutoBindableEntity.Extensions
        {
            get { return this.Extensions; }
        }
        #endregion
    }
}
