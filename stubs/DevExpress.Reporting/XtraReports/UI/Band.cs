// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a band of a report and the controls on it.
namespace DevExpress.XtraReports.UI
{
    public class Band
    {
        public Band(BandKind kind)
        {
            Kind = kind;
        }

        public BandKind Kind { get; private set; }
        public XRControlCollection Controls { get; } = new XRControlCollection();
    }
}
