/*
 * Holds a data list's serializable configuration: its views, templates, grid definitions, format
 * conditions and source flags. DefaultView picks one view from Views by ItemName, so Views must
 * hold at least one entry before it is read. The constructor leaves only Views and CreateByMeList
 * set; the other lists stay null until assigned.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DataListConfig : ITemplateConfig, IUserGridDefinitionConfig, IUserFormatConditionConfig
    {
		[DataMember]
		public string ItemName { get; set; }

        [EstroJsonIgnore]
        public DataListView DefaultView 
        { 
            get 
            {
                // The lookup goes through the DataListViews indexer, which matches ListName
                // case-insensitively and returns null when nothing matches.
                DataListView view = this.Views[this.ItemName];
                // The fallback is the first view in list order; First() throws
                // InvalidOperationException if Views is empty.
                if (view == null) view = this.Views.First();

                return view;
            } 
        }

		[DataMember]
		public DataListViews Views { get; set; }

		[DataMember]
		public bool HasTemplate { get; set; }

		[DataMember]
		public bool CreateByMeList { get; set; }

		[DataMember]
		public List<TemplateEntity> Templates { get; set; }

		[DataMember]
		public ItemType ItemType { get; set; }

		[DataMember]
		public string DefaultTemplateName { get; set; }

		[DataMember]
		public UserGridDefinitions UserGridDefinitions { get; set; }

		[DataMember]
		public List<UserFormatCondition> FormatConditions { get; set; }

		[DataMember]
		public DocumentNavigationConfig DocumentNavigationConfig { get; set; }

		[DataMember]
		public bool ExcelImportExport { get; set; }

		[DataMember]
		public bool IsFromSDK { get; set; }

		[DataMember]
		public bool IsFromScript { get; set; }

		public DataListConfig()
		{
			// Views starts as an empty collection, so DefaultView is usable only after a view has
			// been added.
			this.Views = new DataListViews();
            this.CreateByMeList = true;
		}
	}
}
