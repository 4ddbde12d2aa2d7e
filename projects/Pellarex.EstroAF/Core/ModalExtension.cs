/*
 * Groups a modal's UI extension points: containers, dynamic containers, override grid containers
 * and field definitions.
 */
namespace Pellarex.EstroAF.Core
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ModalExtension
	{
        /// <summary>
        /// Creates three lists; Definitions is not created and stays null.
        /// </summary>
        public ModalExtension()
		{
            this.UIContainers = new List<UIContainer>();
			this.UIXAMLContainers = new List<UIExtensionDynamicContainer>();
			this.UIOverrideGridContainers = new List<UIGridContainer>();
		}

		[DataMember]
        public List<UIContainer> UIContainers { get; set; }

		[DataMember]
		public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

		[DataMember]
        public List<UIGridContainer> UIOverrideGridContainers { get; set; }

		/// <summary>
		/// Unlike the data view and report extensions, Definitions is serialized here, though it
		/// still starts null.
		/// </summary>
		[DataMember]
		public List<FieldColumnInfo> Definitions { get; set; }

    }
}
