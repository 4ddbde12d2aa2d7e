/*
 * Report form manager whose only work is creating the ReportCommand in OnInit; Entity exposes
 * mEntity cast to this report's entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class ClasseCespitiReportManager : UIManagerBase
	{
		#region Membri & Proprietà

		protected ReportCommand mServerCommand;
		public ClasseCespitiReportEntity Entity { get { return ( ClasseCespitiReportEntity ) mEntity; } }
		#endregion

		#region Overriden
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
		}
		#endregion
	}
}
