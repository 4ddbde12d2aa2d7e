/*
 * Report form whose only setup, after the base init, is pointing the Codice lookup at the
 * Magazzini view.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

	public class MagazziniReportManager : UIManagerBase
	{
		public MagazziniReportManager() : base()
		{

		}

		public MagazziniReportEntity Entity
		{
			get { return mEntity as MagazziniReportEntity; }
		}

		public CodeControlDescriptor Codice { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			Codice.ViewName = "Magazzini";
		}
	}
}
