/*
 * Adds a report name, mapped to the ReportName column, to XmlRestServicesEntity.
 */
namespace Pellarex.EstroAF.Core
{
    public class XmlRestReportServicesEntity : XmlRestServicesEntity
    {
        [Column("ReportName")]
        public string Name { get; set; }
    }
}
