// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
//
// The stand-in keeps a report's object model (formulas, selection formula, tables, subreports,
// connections, export options) as plain data. It does not read the .rpt layout nor render it:
// that is the vendor's runtime, so an export raises CrystalReportsException.
using System.ComponentModel;
using System.IO;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A report template loaded from an .rpt file, or one of its subreports.
    /// </summary>
    public class ReportDocument : Component
    {
        public ReportDocument()
        {
            Subreports = new ReportDocuments();
            Database = new Database();
            ReportDefinition = new ReportDefinition();
            DataDefinition = new DataDefinition();
            ExportOptions = new ExportOptions();
            DataSourceConnections = new DataSourceConnections();
        }

        /// <summary>
        /// Report name; for a subreport, the name its owner knows it by.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The .rpt file loaded, null before Load and after Close.
        /// </summary>
        public string FilePath { get; private set; }

        public string RecordSelectionFormula { get; set; }

        public ReportDocuments Subreports { get; private set; }

        public Database Database { get; private set; }

        public ReportDefinition ReportDefinition { get; private set; }

        public DataDefinition DataDefinition { get; private set; }

        public ExportOptions ExportOptions { get; private set; }

        public DataSourceConnections DataSourceConnections { get; private set; }

        /// <summary>
        /// Opens the template. The report gets its one data source connection, to be set
        /// before the data is read.
        /// </summary>
        public void Load(string filename)
        {
            if (!File.Exists(filename))
                throw new CrystalReportsException("Load report failed.", new FileNotFoundException("Report file not found.", filename));

            Close();
            FilePath = filename;
            Name = Path.GetFileNameWithoutExtension(filename);
            DataSourceConnections.Add(new ConnectionInfo() { Type = ConnectionInfoType.CRQE });
        }

        /// <summary>
        /// Releases the loaded template; the document can be loaded again. Closing twice, or a
        /// document never loaded, does nothing.
        /// </summary>
        public void Close()
        {
            FilePath = null;
            RecordSelectionFormula = null;
            Subreports.Clear();
            Database.Tables.Clear();
            ReportDefinition.Sections.Clear();
            DataDefinition.FormulaFields.Clear();
            DataSourceConnections.Clear();
        }

        /// <summary>
        /// Exports with ExportOptions: its format, to the disk file of its DiskFile destination.
        /// </summary>
        public void Export()
        {
            var diskOptions = ExportOptions.DestinationOptions as DiskFileDestinationOptions;
            if (ExportOptions.ExportDestinationType != ExportDestinationType.DiskFile || diskOptions == null || string.IsNullOrEmpty(diskOptions.DiskFileName))
                throw new CrystalReportsException("Export failed: no disk file destination set.");

            ExportToDisk(ExportOptions.ExportFormatType, diskOptions.DiskFileName);
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            using (Stream report = ExportToStream(formatType))
            using (FileStream file = File.Create(fileName))
            {
                report.CopyTo(file);
            }
        }

        public Stream ExportToStream(ExportFormatType formatType)
        {
            if (FilePath == null)
                throw new CrystalReportsException("Export failed: no report loaded.");

            throw new CrystalReportsException(string.Format("Export to {0} failed: rendering {1} needs the Crystal Reports runtime, which is not installed.", formatType, Path.GetFileName(FilePath)));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
