/*
 * Report form whose only setup, after the base init, is pointing the Codice lookup at the Modelli
 * view.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

    public class ModelliReportManager : UIManagerBase
	{
		public ModelliReportManager() : base()
		{

		}

		public ModelliReportEntity Entity
		{
			get { return mEntity as ModelliReportEntity; }
		}

		public CodeControlDescriptor Codice { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			Codice.ViewName = "Modelli";
		}
	}
}
