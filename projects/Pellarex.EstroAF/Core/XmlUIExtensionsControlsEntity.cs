/*
 * Updatable entity that maps one control placed on a panel of an item. It holds the control's
 * type, name, width, rows, margin, required flag and descriptor. It also holds a format name and
 * format info, and the table, view, enum and field names the control refers to. An enabled flag,
 * override action, text type, groups and XAML editor text complete the row.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// The class has DataContract, but none of the properties declared here carry DataMember, so
    /// data contract serialization writes none of them.
    /// </summary>
    [DataContract]
    public class XmlUIExtensionsControlsEntity : AbstractUpdatableEntity
    {

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("PanelName")]
        public String PanelName { get; set; }

        [Column("ControlType")]
        public String ControlType { get; set; }

        [Column("ControlName")]
        public String ControlName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Width")]
        public Int32 Width { get; set; }

        [Column("DataValue")]
        public String DataValue { get; set; }

        [Column("Rows")]
        public Int32 Rows { get; set; }

        [Column("Margin")]
        public String Margin { get; set; }

        [Column("IsRequired")]
        public Boolean IsRequired { get; set; }

        [Column("ControlDescriptor")]
        public String ControlDescriptor { get; set; }

        [Column("FormatInfoName")]
        public String FormatInfoName { get; set; }

        [Column("FormatInfo")]
        public ControlFormatInfo FormatInfo { get; set; }

        [Column("TableName")]
        public String TableName { get; set; }

        [Column("ViewName")]
        public String ViewName { get; set; }

        [Column("EnumName")]
        public String EnumName { get; set; }

        [Column("FieldName")]
        public String FieldName { get; set; }

        [Column("Enabled")]
        public Boolean Enabled { get; set; }

        [Column("OverrideAction")]
        public ControlOverrideAction OverrideAction { get; set; }
        
        [Column("TextType")]
        public TextType TextType { get; set; }

        [Column("Groups")]
        public String Groups { get; set; }

        /// <summary>
        /// Fixed value with no Column attribute, so it is never read from or written to a column;
        /// the label is always reported as visible.
        /// </summary>
        public bool IsLabelVisible => true;

        /// <summary>
        /// Fixed at 30 on every read, with no backing column.
        /// </summary>
        public int EditWidthPerc => 30;

        [Column("XamlEditor")]
        public String XamlEditor { get; set; }


    }

}
