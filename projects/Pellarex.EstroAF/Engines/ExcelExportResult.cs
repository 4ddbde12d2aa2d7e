/*
 * Reports an export's output file name and whether more rows remain to export.
 */
namespace Pellarex.EstroAF.Engines
{
	public class ExcelExportResult
	{
		public string FileName { get; set; }
		public bool MoreRowsToExport { get; set; }
		public bool IsEmpty => string.IsNullOrEmpty(FileName);
	}
}
