/*
 * Report form whose only setup, after the base init, is pointing the Codice lookup at the Marche
 * view.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

	public class MarcheReportManager : UIManagerBase
	{
		public MarcheReportManager() : base()
		{

		}

		public MarcheReportEntity Entity
		{
			get { return mEntity as MarcheReportEntity; }
		}

		public CodeControlDescriptor Codice { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			Codice.ViewName = "Marche";
		}
	}
}
