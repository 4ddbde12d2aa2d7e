/*
 * Updatable entity that maps a UI extension panel row for an item. It holds the panel type and
 * name, a description, an assembly-qualified type name, a position, a substitute value, a
 * placement enum and XAML text.
 */
using System;
using System.Data.SqlClient;


namespace Pellarex.EstroAF.Core
{
    public class XmlUIExtensionsEntity : AbstractUpdatableEntity
    {

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("PanelType")]
        public PanelType PanelType { get; set; }

        [Column("PanelName")]
        public String PanelName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("AssemblyQualifiedName")]
        public String AssemblyQualifiedName { get; set; }

        [Column("Position")]
        public Int32 Position { get; set; }

        [Column("Substitute")]
        public String Substitute { get; set; }

        [Column("Placement")]
        public PanelPlacementType Placement { get; set; }

        [Column("XAML")]
        public String XAML { get; set; }

    }
}
