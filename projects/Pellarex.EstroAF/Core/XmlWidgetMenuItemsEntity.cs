/*
 * Updatable entity that maps a widget definition row. It holds the item, title, description, a
 * WidgetType enum as ItemType, and enabled and override flags. It also holds qualified names for
 * the UI, entity and engine types.
 */
using System;


namespace Pellarex.EstroAF.Core
{
    public class XmlWidgetMenuItemsEntity : AbstractUpdatableEntity
    {
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("Title")]
        public String Title { get; set; }

        [Column("Description")]
        public String Description { get; set; }


        [Column("ItemType")]
        public WidgetType ItemType { get; set; }

        [Column("Enabled")]
        public bool Enabled { get; set; }



        /// <summary>
        /// Unlike XmlMenuItemEntity, this class maps only UI, entity and engine qualified names and
        /// has no manager name.
        /// </summary>
        [Column("UIQualifiedName")]
        public String UIQualifiedName { get; set; }


        [Column("EntityQualifiedName")]
        public String EntityQualifiedName { get; set; }


        [Column("EngineQualifiedName")]
        public String EngineQualifiedName { get; set; }


        [Column("Override")]
        public Boolean Override { get; set; }
    }
}
