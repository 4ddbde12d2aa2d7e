/*
 * Report form whose OnInit only creates the report command and points the Codice lookup at the
 * Reparti view.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

	public class RepartiReportManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public RepartiReportEntity Entity
		{
			get { return (RepartiReportEntity)mEntity; }
		}

		public RepartiReportManager() : base()
		{

		}

		public CodeControlDescriptor Codice { get; protected set; }

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			Codice.ViewName = "Reparti";
		}
	}
}
