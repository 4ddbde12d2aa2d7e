// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the bands of a report; asking for a kind the report lacks adds it.
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
    public class BandCollection : Collection<Band>
    {
        public Band this[BandKind kind]
        {
            get
            {
                var band = this.FirstOrDefault(b => b.Kind == kind);
                if (band == null)
                {
                    band = new Band(kind);
                    Add(band);
                }
                return band;
            }
        }
    }
}
