namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// One file format offered by the export, share and repository pages of the report window:
    /// the format sent to the report service, the description shown in the list and used as the
    /// save dialog's filter name, and the file extension without the dot.
    /// </summary>
    public class ExportFormat
    {
        public ExportFormatType FormatType { get; set; }

        public string Description { get; set; }

        public string Extension { get; set; }
    }
}
