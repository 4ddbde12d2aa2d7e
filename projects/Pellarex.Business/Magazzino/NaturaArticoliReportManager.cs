/*
 * Report form whose OnInit only creates the report command and points the Codice lookup at the
 * NaturaArticoli view.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

	public class NaturaArticoliReportManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public NaturaArticoliReportEntity Entity
		{
			get { return (NaturaArticoliReportEntity)mEntity; }
		}

		public NaturaArticoliReportManager() : base()
		{

		}

		public CodeControlDescriptor Codice { get; protected set; }

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			Codice.ViewName = "NaturaArticoli";
		}
	}
}
