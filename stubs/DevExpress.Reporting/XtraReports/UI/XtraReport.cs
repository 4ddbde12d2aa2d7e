// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a report: its layout (kept as the bytes it was loaded from), data source and parameters. The
// DevExpress engine that renders and exports a report is not part of the stand-in.
using System;
using System.IO;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : IDisposable
    {
        byte[] mLayout = new byte[0];

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool RequestParameters { get; set; } = true;
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public BandCollection Bands { get; } = new BandCollection();

        public void LoadLayout(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                mLayout = ms.ToArray();
            }
        }

        public void SaveLayoutToXml(Stream stream)
        {
            stream.Write(mLayout, 0, mLayout.Length);
        }

        public void ExportToPdf(Stream stream)
        {
            throw EngineMissing("PDF");
        }

        public void ExportToXlsx(Stream stream, DevExpress.XtraPrinting.XlsxExportOptions options)
        {
            throw EngineMissing("XLSX");
        }

        public void ExportToDocx(Stream stream)
        {
            throw EngineMissing("DOCX");
        }

        public void ExportToHtml(Stream stream)
        {
            throw EngineMissing("HTML");
        }

        static NotSupportedException EngineMissing(string format)
        {
            return new NotSupportedException("Esportazione " + format + ": il motore di stampa DevExpress non è disponibile");
        }

        public void Dispose()
        {
        }
    }
}
