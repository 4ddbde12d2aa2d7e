using System.Collections.Generic;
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

        /// <summary>
        /// An auto wizard has no entity class to list its steps, so its one state is the
        /// wizard window's built-in first step, "Filtri".
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>() { "Filtri" };
        }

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
