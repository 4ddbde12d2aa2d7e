/*
 * Declares data contract types that describe user-interface pieces: containers of controls, grid
 * containers with column and action definitions, per-user grid definitions and settings, ribbon
 * commands and nested context menus. All of them share the same contract namespace so they
 * serialize together. They carry little logic. Constructors create empty lists so callers can add
 * items at once, IsXaml derives from the Xaml text, a lookup finds a grid definition by property
 * path, and Clone copies a UserGridDefinitions through serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UIContainer
    {
        /// <summary>
        /// Starting with an empty list lets callers add controls at once. DataContractSerializer
        /// skips constructors when deserializing, so a payload without Controls can still leave it
        /// null.
        /// </summary>
        public UIContainer()
        {
            Controls = new List<UIControl>();
        }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Xaml { get; set; }

        /// <summary>
        /// Uses IsNullOrEmpty, so Xaml made only of spaces still counts as XAML.
        /// UIExtensionDynamicContainer overrides this to return true whatever Xaml holds.
        /// </summary>
        public virtual bool IsXaml
        {
            get
            {
                return !string.IsNullOrEmpty(Xaml);
            }
        }

        [DataMember]
        public List<UIControl> Controls { get; set; }


        [DataMember]
        public PanelType Panel { get; set; }
        
        [DataMember]
        public int Position { get; set; }

        [DataMember]
        public bool IsFromScript { get; set; }

    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UIControl
    {
        [DataMember]
        public string ControlName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ControlType { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public string DataValue { get; set; }

        [DataMember]
        public string ViewName { get; set; }

        [DataMember]
        public string EnumName { get; set; }

        [DataMember]
        public int Rows { get; set; }

        [DataMember]
        public string FormatInfo { get; set; }

        [DataMember]
        public bool IsLabelVisible { get; set; }

        [DataMember]
        public int EditWidthPerc { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public string Margin { get; set; }

        [DataMember]
        public string ControlDescriptor {get;set;}

        [DataMember]
        public string ColumnDefinitions { get; set; }

        [DataMember]
        public bool IsRequired { get; set; }

        [DataMember]
        public TextType TextType { get; set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UIGridContainer
    {
        /// <summary>
        /// Only the two action lists are created here; ColumnDefinitions and
        /// AdvancedColumnDefinitions stay null until assigned.
        /// </summary>
        public UIGridContainer()
        {
            RowActionDefinitions = new List<ContextMenuInfo>();
            GridActionDefinitions = new List<ContextMenuInfo>();
        }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public List<ColumnDefintionInfo> ColumnDefinitions { get; set; }

        [DataMember]
        public List<ColumnDefintionInfo> AdvancedColumnDefinitions { get; set; }

        [DataMember]
        public List<ContextMenuInfo> RowActionDefinitions { get; set; }

        [DataMember]
        public List<ContextMenuInfo> GridActionDefinitions { get; set; }

        [DataMember]
        public string ItemsSource { get; set; }

        [DataMember]
        public string ControlDescriptor { get; set; }

        [DataMember]
        public string TableName { get; set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GridDefinitionInfo
    {
        [DataMember]
        public string PropertyPath { get; set; }

        [DataMember]
        public List<UserColumnDefinitionInfo> UserColumnDefinition { get; set; }
        
        [DataMember]
        public List<UserColumnDefinitionInfo> UserColumnDefinitionV1 { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public bool CanDelete { get; set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UserGridDefinitions : ICloneable
    {
        public UserGridDefinitions()
        {
            GridDefinitionInfoList = new List<GridDefinitionInfo>();
            UserGridSettings = new List<UserGridSettings>();    
        }

        /// <summary>
        /// Returns the first entry whose PropertyPath equals the argument by ordinal,
        /// case-sensitive comparison, or null when none does. With duplicates the earliest entry
        /// wins: for paths X, Y, X and input X, the entry at index 0 is returned.
        /// </summary>
        public GridDefinitionInfo GetGridDefinitionByPropertyPath(string propertyPath)
        {
            return GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == propertyPath);
        }

        [DataMember]
        public List<GridDefinitionInfo> GridDefinitionInfoList {get; set;}

        [DataMember]
        public List<UserGridSettings> UserGridSettings { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        /// <summary>
        /// This is an explicit implementation, so it is reachable only through an ICloneable
        /// reference. The copy is made by serializing this instance with SerializeHelper and
        /// deserializing the result, so it carries only what that serialization keeps.
        /// </summary>
        object ICloneable.Clone()
        {
            return (UserGridDefinitions)SerializeHelper.DataContractDeserialize(SerializeHelper.DataContractSerialize(this, false));
        }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UserGridSettings: IUpdatableEntity
    {
        [DataMember]
        [Column(Name = "PropertyPath")]
        public string PropertyPath { get; set; }

        [DataMember]
        [Column(Name = "UserName")]
        public string UserName { get; set; }

        [DataMember]
        [Column(Name = "OpenDetailInModalWindow")]
        public bool OpenDetailInModalWindow { get; set; }

        [DataMember]
        [Column(Name = "ItemName")]
        public string ItemName { get; set; }

        /// <summary>
        /// Every other property has both DataMember and Column; State has only DataMember, so it
        /// travels with the contract but names no column.
        /// </summary>
        [DataMember]
        public EntityState State { get; set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UIRibbon
    {
        /// <summary>
        /// Leaves RequireValidation false, whereas the two-argument constructor sets it true.
        /// IsTopButton is never set by any constructor and stays false.
        /// </summary>
        public UIRibbon() { }

        public UIRibbon(string name, string title)
        {
            Name = name;
            Title = title;
            RequireValidation = true;
        }

        public UIRibbon(string name, string title, bool requireValidation)
        {
            Name = name;
            Title = title;
            RequireValidation = requireValidation;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public bool RequireValidation { get; set; }

        [DataMember]
        public bool IsTopButton { get; set; }

    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UIReportRibbonCommand: UIRibbon
    {
        [DataMember]
        public ReportRibbonPosition CommandPosition { get; set; }

        public UIReportRibbonCommand() : base() {}
        /// <summary>
        /// Chains to the two-argument base constructor, so RequireValidation comes out true: built
        /// with name n, title t and position p, the command has CommandPosition p and
        /// RequireValidation true.
        /// </summary>
        public UIReportRibbonCommand(string name, string title, ReportRibbonPosition position) : base(name, title) 
        {
            CommandPosition = position;
        }
        
        /// <summary>
        /// Sets RequireValidation explicitly but leaves CommandPosition at the enum's default
        /// value.
        /// </summary>
        public UIReportRibbonCommand(string name, string title, bool requireValidation) : base(name, title, requireValidation) { }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContextMenuInfo
    {
        /// <summary>
        /// Childs holds nested entries of the same type, forming a menu tree. Starting it empty
        /// lets leaves be added without a null check, though deserialization bypasses this
        /// constructor.
        /// </summary>
        public ContextMenuInfo()
        {
            Childs = new List<ContextMenuInfo>();
        }

        [DataMember]
        public List<ContextMenuInfo> Childs { get; set; }

        [DataMember]
        public string Action { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public ContextMenuInfoType MenuType { get; set; }
   
        [DataMember]
        public bool IsRowAction { get; set; }
    }
}
