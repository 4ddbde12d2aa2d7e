/*
 * Report form manager with no field logic: OnInit only creates the ReportCommand held in
 * mServerCommand, and Entity casts mEntity to this report's entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class CategorieCespitiReportManager : UIManagerBase
	{
		#region Membri & Proprietà

		protected ReportCommand mServerCommand;
		public CategorieCespitiReportEntity Entity { get { return ( CategorieCespitiReportEntity ) mEntity; } }
		#endregion

		#region Overriden
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
		}
		#endregion
	}
}
