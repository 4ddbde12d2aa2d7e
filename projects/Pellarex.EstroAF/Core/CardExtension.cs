/*
 * Groups the card's UI extension points: containers, grid containers, override grid containers,
 * dynamic containers, ribbon commands and control overrides, all as serialized lists.
 */
namespace Pellarex.EstroAF.Core
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CardExtension
	{
        /// <summary>
        /// All six lists start empty, not null; UIOverrideGridContainers has the same element type
        /// as UIGridContainers but is a separate list.
        /// </summary>
        public CardExtension()
		{
            this.UIContainers = new List<UIContainer>();
            this.UIGridContainers = new List<UIGridContainer>();
            this.UIXAMLContainers = new List<UIExtensionDynamicContainer>();
			this.UICommands = new List<UIRibbon>();
            this.UIOverrideControls = new List<OverrideControl>();
			this.UIOverrideGridContainers = new List<UIGridContainer>();
		}

		[DataMember]
		public List<UIContainer> UIContainers { get; set; }

		[DataMember]
		public List<UIGridContainer> UIGridContainers { get; set; }

		[DataMember]
		public List<UIGridContainer> UIOverrideGridContainers { get; set; }

		[DataMember]
		public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

		[DataMember]
		public List<UIRibbon> UICommands { get; set; }

		[DataMember]
		public List<OverrideControl> UIOverrideControls { get; set; }
	}
}
