/*
 * Sets up a product-type report screen: init creates the report command and binds the Codice
 * lookup to a view.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Magazzino
{
	public class TipologieProdottiReportManager : UIManagerBase
	{
		protected ReportCommand mServerCommand;

		public TipologieProdottiReportEntity Entity { get { return (TipologieProdottiReportEntity)mEntity; } }

		#region Controlli
		public CodeControlDescriptor Codice { get; protected set; }
		#endregion

		public TipologieProdottiReportManager()
		{
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();

			// Codice browses the TipologieProdotti view with no browser filter attached.
			Codice.ViewName = "TipologieProdotti";
		}
	}
}
