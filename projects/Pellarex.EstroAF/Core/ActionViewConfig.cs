/*
 * Data-contract configuration for an action view. ActionViewConfig gathers the widgets, template
 * entries, user grid definitions and format conditions for one item. It also holds an
 * ActionViewExtension whose lists describe extra UI containers, overriding grid containers,
 * dynamic containers and ribbon commands. Members marked DataMember are the ones carried by
 * data-contract serialization, and Column marks ItemName for column mapping.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ActionViewConfig : ITemplateConfig, IUserGridDefinitionConfig, IWidgetHostConfig, IUserFormatConditionConfig
    {
        /// <summary>
        /// Only Widgets and Extension are created here; Templates, UserGridDefinitions and
        /// FormatConditions stay null until assigned. DataContractSerializer does not run
        /// constructors, so on a deserialized instance any list the payload omits is null.
        /// </summary>
        public ActionViewConfig()
        {
            Widgets = new List<WidgetConfig>();
            Extension = new ActionViewExtension();
        }

        [System.Runtime.Serialization.DataMember]
        public List<WidgetConfig> Widgets { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool HasAvailableWidgets { get; set; }

        [System.Runtime.Serialization.DataMember]
        public ActionViewExtension Extension { get; set; }

        #region ITemplateConfig

        [Column("Item")]
        [System.Runtime.Serialization.DataMember]
        public string ItemName { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<TemplateEntity> Templates { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool HasTemplate { get; set; }

        #endregion ITemplateConfig

        [System.Runtime.Serialization.DataMember]
        public UserGridDefinitions UserGridDefinitions { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<UserFormatCondition> FormatConditions { get; set; }
    }

    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ActionViewExtension
    {
        public ActionViewExtension()
        {
            UIContainers = new List<UIContainer>();
            UIXAMLContainers = new List<UIExtensionDynamicContainer>();
            UIOverrideGridContainers = new List<UIGridContainer>();
            UICommands = new List<UIRibbon>();
        }

        [System.Runtime.Serialization.DataMember]
        public List<UIContainer> UIContainers { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<UIGridContainer> UIOverrideGridContainers { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

        /// <summary>
        /// Definitions has no DataMember, so data-contract serialization neither writes nor reads
        /// it, and the constructor leaves it null.
        /// </summary>
        public List<FieldColumnInfo> Definitions { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<UIRibbon> UICommands { get; set; }
    }

}
