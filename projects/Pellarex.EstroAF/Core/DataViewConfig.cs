/*
 * Holds the presentation configuration of a data view as a data contract, sharing the template,
 * grid definition, widget host and format condition contracts with card configuration. Widgets,
 * Reports and Extension are created by the constructor; the template, grid definition and format
 * condition members stay null until assigned. DefaultReport is derived from Reports and not
 * serialized.
 */
namespace Pellarex.EstroAF.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;

	/// <summary>
	/// In questo punto sono presenti le informazioni di presentazione per la scheda
	/// ad esempio
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DataViewConfig : ITemplateConfig, IUserGridDefinitionConfig, IWidgetHostConfig, IUserFormatConditionConfig
	{
        /// <summary>
        /// Only Widgets, Reports and Extension are created; Templates, UserGridDefinitions and
        /// FormatConditions remain null.
        /// </summary>
        public DataViewConfig()
        {
			this.Widgets = new List<WidgetConfig>();
			this.Reports = new List<Report>();
			this.Extension = new DataViewExtension();
		}

		#region me
		
		[DataMember]
        public Boolean HasAvailableWidgets { get; set; }

		[DataMember]
        public List<WidgetConfig> Widgets { get; set; }

		[DataMember]
        public List<Report> Reports { get; set; }

		public Report DefaultReport
		{
			// First report flagged IsDefault; null when Reports is null or nothing is flagged.
			get { return this.Reports != null ? this.Reports.Where(obj => obj.IsDefault).FirstOrDefault() : null; }
		}

		[DataMember]
        public DataViewExtension Extension { get; set; }

		/// <summary>
		/// Maps ItemName to the column name "Item".
		/// </summary>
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
        public List<UserFormatCondition> FormatConditions { get; set; }

		#endregion
	}
}
