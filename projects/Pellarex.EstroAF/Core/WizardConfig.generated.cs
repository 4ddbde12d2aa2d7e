/*
 * Holds the serializable settings of a wizard: its widgets, templates, user grid definitions,
 * format conditions and an extension of UI containers, grid overrides and ribbon commands. It
 * carries the same four config interfaces as ActiveCardConfig but has no table or SQL members.
 * HasSavedState is a plain serialized flag.
 */
namespace Pellarex.EstroAF.Core
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract( Namespace = "http://www.pellarex.it/entity")]
    public class WizardConfig : ITemplateConfig, IUserGridDefinitionConfig, IWidgetHostConfig, IUserFormatConditionConfig
    {
        #region [ Properties ]
        
        [DataMember()]
        public bool HasAvailableWidgets { get; set; }

        [DataMember()]
        public List<WidgetConfig> Widgets { get; set; }

        [DataMember()]
        public bool HasSavedState { get; set; }

        [DataMember()]
        public WizardExtension Extension { get; set; }

        [DataMember()]
        [Column("Item")]
        public string ItemName { get; set; }

        [DataMember()]
        public List<TemplateEntity> Templates { get; set; }

        [DataMember()]
        public bool HasTemplate { get; set; }
        
        [DataMember()]
        public UserGridDefinitions UserGridDefinitions { get; set; }

        [DataMember()]
        public List<UserFormatCondition> FormatConditions { get; set; }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Only Extension and Widgets start filled, and Templates, FormatConditions and
        /// UserGridDefinitions stay null until assigned.
        /// </summary>
        public WizardConfig()
            : base()
        {   
            this.Extension = new WizardExtension();
			this.Widgets = new List<WidgetConfig>();
		}
        
        #endregion
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class WizardExtension
    {
        #region [ Properties ]

        [DataMember()]
        public List<UIContainer> UIContainers { get; set; }

        [DataMember()]
        public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

        [DataMember()]
        public List<UIGridContainer> UIOverrideGridContainers { get; set; }

        /// <summary>
        /// Definitions has no DataMember, so a DataContractSerializer leaves it out. After such
        /// deserialization it is null, because the constructor does not run.
        /// </summary>
        public List<FieldColumnInfo> Definitions { get; set; }

        [DataMember()]
        public List<UIRibbon> UICommands { get; set; }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// All five lists start empty, so an extension built in memory can be added to without null
        /// checks.
        /// </summary>
        public WizardExtension()
            : base()
        {
            this.UIContainers = new List<UIContainer>();
            this.UIXAMLContainers = new List<UIExtensionDynamicContainer>();
            this.Definitions = new List<FieldColumnInfo>();
            this.UIOverrideGridContainers = new List<UIGridContainer>();
            this.UICommands = new List<UIRibbon>();
        }

        #endregion
    }
}
