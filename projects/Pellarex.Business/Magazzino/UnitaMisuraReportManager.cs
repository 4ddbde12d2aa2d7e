/*
 * Unit-of-measure report manager: OnInit creates its server report command and sets the Codice
 * descriptor's view to "UnitaMisura", while Entity exposes the base entity with a direct cast.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
namespace Pellarex.Magazzino
{
	public class UnitaMisuraReportManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public UnitaMisuraReportEntity Entity
		{
			get
			{
				return (UnitaMisuraReportEntity)this.mEntity;
			}
		}

		public UnitaMisuraReportManager()
		{
		}

		public CodeControlDescriptor Codice
		{
			get;
			protected set;
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			Codice.ViewName = "UnitaMisura";
		}
	}
}
