/*
 * Carries the override action rows for an item, returned by GetOverrideActions.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    #region EntityPropertiesEDI

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EntityPropertiesEDI : EntityDataInfoBase
	{
        #region Constructors

        /// <summary>
        /// Starts with an empty ObservableList and IsValid set to true; neither step runs when
        /// DataContractSerializer recreates the object, since it skips constructors.
        /// </summary>
        public EntityPropertiesEDI()
        {
            this.OverrideActions = new ObservableList<SDPOverrideActionRow>();
            this.IsValid = true;
        }

        #endregion

        #region Fields

        [DataMember]
        public ObservableList<SDPOverrideActionRow> OverrideActions { get; set; }

        #endregion
	}

	#endregion
}
