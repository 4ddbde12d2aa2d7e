// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// where the web designer and viewer read and write report layouts; one is registered globally.
using System.Collections.Generic;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Web.Extensions
{
    public abstract class ReportStorageWebExtension
    {
        public static ReportStorageWebExtension Global { get; private set; }

        public static void RegisterExtensionGlobal(ReportStorageWebExtension extension)
        {
            Global = extension;
        }

        public virtual bool CanSetData(string url)
        {
            return false;
        }

        public virtual bool IsValidUrl(string url)
        {
            return false;
        }

        public virtual byte[] GetData(string url)
        {
            return null;
        }

        public virtual Dictionary<string, string> GetUrls()
        {
            return new Dictionary<string, string>();
        }

        public virtual void SetData(XtraReport report, string url)
        {
        }

        public virtual string SetNewData(XtraReport report, string defaultUrl)
        {
            return defaultUrl;
        }
    }
}
