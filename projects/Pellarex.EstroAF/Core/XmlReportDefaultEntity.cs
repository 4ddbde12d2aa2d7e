/*
 * Records, for a deployment and an item, which report viewer type is the default, as three mapped
 * columns on an updatable entity.
 */
namespace Pellarex.EstroAF.Core
{
    public class XmlReportDefaultEntity : AbstractUpdatableEntity
    {
        #region [ Constructors ]

        public XmlReportDefaultEntity()
            : base()
        {

        }

        #endregion

        #region [ Properties ]

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public string Item { get; set; }

        [Column("ViewerType")]
        public ReportViewerType ViewerType { get; set; } 
        #endregion
    }
}
