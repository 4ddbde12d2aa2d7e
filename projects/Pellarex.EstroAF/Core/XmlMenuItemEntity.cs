/*
 * Updatable entity that maps one menu item configuration row for a deployment. It holds the item's
 * type, visibility, area and parent, action permission text, extension type and override flag. It
 * also holds database sources, groups, size, and qualified type names for UI, entity, engine and
 * manager. Widget fields, document navigation names and a DMS class id complete the row. Every
 * column name matches its property name except Area.
 */
using System.ComponentModel;
using System;


namespace Pellarex.EstroAF.Core
{
    public class XmlMenuItemEntity : AbstractUpdatableEntity
    {
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("Description")]
        public String Description { get; set; }


        [Column("ItemType")]
        public ItemType ItemType { get; set; }

        [Column("Visible")]
        public Boolean Visible { get; set; }

        /// <summary>
        /// Area is read from and written to the CodArea column, so anything that refers to the
        /// column by name must use CodArea.
        /// </summary>
        [Column("CodArea")]
        public String Area { get; set; }


        /// <summary>
        /// Parent is a plain string value rather than a reference to another entity object.
        /// </summary>
        [Column("Parent")]
        public String Parent { get; set; }

        [Column("SDP")]
        public Boolean SDP { get; set; }

        [Column("SPAllowAction")]
        public String SPAllowAction { get; set; }


        [Column("ExtType")]
        public MenuItemExtType ExtType { get; set; }

        [Column("Override")]
        public Boolean Override { get; set; }

        [Column("Enabled")]
        public bool Enabled { get; set; }

        [Column("DBSourceList")]
        public String DBSourceList { get; set; }

        [Column("XmlGroups")]
        public String XmlGroups { get; set; }

        [Column("Size")]
        public String Size { get; set; }



        [Column("UIQualifiedName")]
        public String UIQualifiedName { get; set; }


        [Column("EntityQualifiedName")]
        public String EntityQualifiedName { get; set; }


        [Column("EngineQualifiedName")]
        public String EngineQualifiedName { get; set; }


        [Column("ManagerQualifiedName")]
        public String ManagerQualifiedName { get; set; }


        [Column("File")]
        public String File { get; set; }

        [Column("WidgetTitle")]
        public String WidgetTitle { get; set; }

        /// <summary>
        /// WidgetType here is a raw Int16, whereas XmlWidgetMenuItemsEntity.ItemType uses the
        /// WidgetType enum.
        /// </summary>
        [Column("WidgetType")]
        public Int16 WidgetType { get; set; }


        [Column("DocNavEngineQAN")]
        public String DocNavEngineQAN { get; set; }


        [Column("DocNavEntityQAN")]
        public String DocNavEntityQAN { get; set; }


        [Column("DocNavManagerQAN")]
        public String DocNavManagerQAN { get; set; }

        [Column("DmsIdClasse")]
        public int DmsIdClasse { get; set; }

    }
}
