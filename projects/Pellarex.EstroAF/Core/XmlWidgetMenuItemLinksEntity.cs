/*
 * Updatable entity that maps a link between a widget item and a menu item. It pairs a widget
 * property name with an entity property name and marks whether the link is mandatory.
 */
using System;
using System.Data.SqlClient;


namespace Pellarex.EstroAF.Core
{
    public class XmlWidgetMenuItemLinksEntity : AbstractUpdatableEntity
    {
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("MenuItem")]
        public String MenuItem { get; set; }

        [Column("WidgetProperty")]
        public String WidgetProperty { get; set; }

        [Column("EntityProperty")]
        public String EntityProperty { get; set; }

        [Column("IsMandatory")]
        public Boolean IsMandatory { get; set; }
    }
}
