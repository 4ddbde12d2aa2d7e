/*
 * Groups a report's UI extension points and its field lists. EntityProperties and UICommands are
 * serialized, while EntityPropertyFilters and EntityPropertyFormulas are created but carry no
 * DataMember, so they exist only in memory. ReportField describes one field: name, data type,
 * operator and the report table and field it maps to.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ReportExtension
	{
        /// <summary>
        /// Creates five lists; Definitions is not created and stays null.
        /// </summary>
        public ReportExtension()
		{
			this.EntityProperties = new List<ReportField>();
			this.EntityPropertyFilters = new List<ReportField>();
			this.EntityPropertyFormulas = new List<ReportField>();
            this.UIContainers = new List<UIContainer>();
			this.UIXAMLContainers = new List<UIExtensionDynamicContainer>();
			this.UICommands = new List<UIReportRibbonCommand>();
		}

		[DataMember]
		public List<UIContainer> UIContainers { get; set; }

		[DataMember]
		public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

		/// <summary>
		/// Not a DataMember and not initialized, so it is null unless set in memory.
		/// </summary>
		public List<FieldColumnInfo> Definitions { get; set; }

		/// <summary>
		/// Created by the constructor but not serialized, so its contents are dropped on
		/// serialization.
		/// </summary>
		public List<ReportField> EntityPropertyFilters { get; set; }

		/// <summary>
		/// Created by the constructor but not serialized, like EntityPropertyFilters.
		/// </summary>
		public List<ReportField> EntityPropertyFormulas { get; set; }

		[DataMember]
		public List<ReportField> EntityProperties { get; set; }

		[DataMember]
		public List<UIReportRibbonCommand> UICommands { get; set; }
	}

	/// <summary>
	/// A plain class with no DataContract attribute, used by the lists above.
	/// </summary>
	public class ReportField
	{
		public String Name { get; set; }

		public DataType DataType { get; set; }

		public Operator Operator { get; set; }

		public String ReportTableName { get; set; }

		public String ReportFieldName { get; set; }
	}
}
