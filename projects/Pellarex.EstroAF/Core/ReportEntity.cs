using System;
namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Parameters para preparare Report
    /// </summary>
    public class DEReportParams
    {
        /// <summary>
        /// Item Name che ha richiesto il report
        /// </summary>
        public string ItemName { get; set; }

        public string Header { get; set; }

        public string HeaderSelection { get; set; }

        public DataParameters RecordSelections{ get; set; }

        public DataParameters Formulas { get; set; }
        
        public System.Collections.Generic.List<Engines.Location> Locations { get; set; }
        
        /// <summary>
        /// File in input forzato e non letto dal Database
        /// </summary>
        public string FileInput { get; set; }

        /// <summary>
        /// File in output da produrre
        /// </summary>
        public string FileOutput { get; set; }

        /// <summary>
        /// Tipo di output da prodursi
        /// </summary>
        public ReportOuputType FileType { get; set; }

        public bool NoDBSource { get; set; }
        
        public System.Collections.Generic.List<Engines.SubReportInfo> SubReports { get; set; }

        /// <summary>
        /// Query SQL per costruire il report in automatico.
        /// </summary>
        public string SqlAuto { get; set; }

        /// <summary>
        /// Nome del template da utilizzare per il report in automatico 
        /// </summary>
        public DEReportTemplate TemplateAuto { get; set; }

        /// <summary>
        /// Descrizione delle colonne da utilizzare per il report in automatico.
        /// </summary>
        public string ColumnDefinitionsAuto { get; set; }

        /// <summary>
        /// Automatic mode depends only on SqlAuto having non-whitespace text. TemplateAuto and
        /// ColumnDefinitionsAuto are not checked.
        /// </summary>
        public bool IsAuto
        {
            get { return !String.IsNullOrWhiteSpace(SqlAuto); }
        }
    }

#pragma warning disable 693

    public class DEReportRequest : ICloneable
    {
        public string ItemName { get; set; }

        public string ReportFile { get; set; }
        
        /// <summary>
        /// Defaults to NativeReport when the caller sets no output type.
        /// </summary>
        public ReportOuputType OutputType { get; set; } = ReportOuputType.NativeReport;

        public string SerializedEntity { get; set; }

        public string AllowedActions { get; set; }

        public int ViewZoom { get; set; }

        /// <summary>
        /// Returns a new request filled from this one by EntityMapper.Copy. The result is typed
        /// object, as ICloneable requires, so callers must cast it.
        /// </summary>
        public object Clone()
        {
            DEReportRequest clone = new DEReportRequest();
            EntityMapper.Copy(this, clone);
            return clone;
        }
    }
}
