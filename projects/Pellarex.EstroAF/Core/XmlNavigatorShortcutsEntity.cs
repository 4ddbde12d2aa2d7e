/*
 * Updatable entity that maps one shortcut row: a deployment id, the menu item name it points to,
 * and a description.
 */
using System;


namespace Pellarex.EstroAF.Core
{
    public class XmlNavigatorShortcutsEntity : AbstractUpdatableEntity
    {
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("MenuItem")]
        public String MenuItem { get; set; }

        [Column("Description")]
        public string Description { get; set; }

    }
}
