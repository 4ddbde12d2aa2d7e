/*
 * Updatable entity that maps a ribbon command row for an item. It holds the action text,
 * description, position, a top-button flag and a sort order.
 */
using System;


namespace Pellarex.EstroAF.Core
{
    public class XmlRibbonCommandEntity : AbstractUpdatableEntity
    {

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("RibbonAction")]
        public String RibbonAction { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        /// <summary>
        /// The property ReportCommandPosition maps to the column CommandPosition, so the two names
        /// differ.
        /// </summary>
        [Column("CommandPosition")]
        public ReportRibbonPosition ReportCommandPosition { get; set; }

        [Column("IsTopButton")]
        public Boolean IsTopButton { get; set; }

        [Column("SortOrder")]
        public Int32 SortOrder { get; set; }


    }
}
