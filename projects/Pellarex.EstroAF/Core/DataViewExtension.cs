/*
 * Groups a data view's UI extension points: containers, override grid containers, dynamic
 * containers and ribbon commands.
 */
namespace Pellarex.EstroAF.Core
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DataViewExtension
	{
        /// <summary>
        /// Creates the four serialized lists; Definitions is not created and stays null.
        /// </summary>
        public DataViewExtension()
		{
            this.UIContainers = new List<UIContainer>();
			this.UIXAMLContainers = new List<UIExtensionDynamicContainer>();
			this.UIOverrideGridContainers = new List<UIGridContainer>();
			this.UICommands = new List<UIRibbon>();
		}

		[DataMember]
		public List<UIContainer> UIContainers	{	get;	set;	}

		[DataMember]
		public List<UIGridContainer> UIOverrideGridContainers	{	get;	set;	}

		[DataMember]
		public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

		/// <summary>
		/// Not a DataMember and not initialized, so it is null unless set in memory and is dropped
		/// on serialization.
		/// </summary>
		public List<FieldColumnInfo> Definitions { get; set; }

		[DataMember]
		public List<UIRibbon> UICommands { get; set; }
	}
}
