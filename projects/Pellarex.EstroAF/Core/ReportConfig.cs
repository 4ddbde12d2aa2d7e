/*
 * Holds a report's configuration as a data contract: its data sources, UI extension, templates,
 * grid definitions, format conditions, viewer type and automatic SQL, template and column
 * definitions. The constructor creates the extension and sources and sets IsCustom false;
 * templates, grid definitions and format conditions stay null.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ReportConfig : ITemplateConfig, IUserFormatConditionConfig
    {
		public ReportConfig()
		{
			this.Extension = new ReportExtension();
            this.ReportSources = new ReportSources();
			// IsCustom is already false by default, so this assignment changes nothing.
			this.IsCustom = false;
		}

		[DataMember]
		public ReportSources ReportSources { get; set; }

		[DataMember]
		public ReportExtension Extension { get; set; }

		[DataMember]
		[Column("Item")]
		public String ItemName { get; set; }

		[DataMember]
		public List<TemplateEntity> Templates { get; set; }

		[DataMember]
		public Boolean HasTemplate { get; set; }

		[DataMember]
		public UserGridDefinitions UserGridDefinitions { get; set; }

		[DataMember]
		public Boolean IsCustom { get; set; }

		[DataMember]
		public Boolean IsFromScript { get; set; }

		[DataMember]
		public Boolean IsFromSDK { get; set; }

		[DataMember]
		public List<UserFormatCondition> FormatConditions { get; set; }

		[DataMember]
		[Column("ViewerType")]
		public ReportViewerType ViewerType { get; set; }

		[DataMember]
		[Column("SqlAuto")]
		public String SqlAuto { get; set; }

		[DataMember]
		[Column("TemplateAuto")]
		public DEReportTemplate TemplateAuto { get; set; }

		[DataMember]
		[Column("ColumnDefinitionsAuto")]
		public String ColumnDefinitionsAuto { get; set; }
	}
}
