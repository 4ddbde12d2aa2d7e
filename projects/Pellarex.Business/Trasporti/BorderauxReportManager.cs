/*
 * A UI manager that exposes its inherited entity typed as a BorderauxReportEntity and, on
 * initialization, creates and keeps a ReportCommand.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
	public class BorderauxReportManager : UIManagerBase
	{
		#region Fields (1)

		private ReportCommand mServerCommand;

		#endregion Fields

		#region Properties (1)

		public BorderauxReportEntity Entity
		{
			// The cast returns null when no entity is set, and throws InvalidCastException if the
			// inherited entity is of another type.
			get { return (BorderauxReportEntity)mEntity; }
		}

		#endregion Properties

		#region Constructors (1)

		public BorderauxReportManager()
			: base()
		{
		}

		#endregion Constructors

		#region Methods (1)

		// Public Methods (1) 

		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ReportCommand>();
		}

		#endregion Methods
	}
}
