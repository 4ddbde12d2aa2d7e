/*
 * Callback signature that passes a report's DEReportMode.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core {
	public delegate void ReportModeChanged(DEReportMode reportMode);
}
