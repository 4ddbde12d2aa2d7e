/*
 * Callback signature carrying a report file and its description.
 */
namespace Pellarex.EstroAF.WPF.Core {
	public delegate void ReportFileChanged(string reportFile, string reportDescription);
}
