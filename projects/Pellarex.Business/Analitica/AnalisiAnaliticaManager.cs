/*
 * Configures the analytic-account code control shared by the analysis screens. OnInit creates the
 * ReportCommand and gives CodContoAnalitico the user's mask and browser start. Subclasses call
 * base.OnInit first and then set their own view and filters on it.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Analitica
{
	public class AnalisiAnaliticaManager : UIManagerBase
	{
		#region Descrittori

		//cc
		public CodeControlDescriptor CodContoAnalitico { get; protected set; }

		//cl
		public ChecklistControlDescriptor AltriFiltri { get; protected set; }

		#endregion

		#region Entita
		public AnalisiAnaliticaEntity Entity { get { return mEntity as AnalisiAnaliticaEntity; } }
		#endregion

		#region Membri di UIManagerBase

		/// <summary>
		/// Assigned only in OnInit, so a subclass that reads AlbeTor from it must have called
		/// base.OnInit beforehand, or the field is still null.
		/// </summary>
		protected ReportCommand mServerCommand;

		public override void OnInit()
		{
			// Subclasses read job orders and cost centres through this command's AlbeTor.
			mServerCommand = CreateCommand<ReportCommand>();

			CodContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			CodContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
		}

		/// <summary>
		/// Subclasses call this first and then switch on e.Property, so any shared handling added
		/// here runs before theirs.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
		}

		#endregion
	}
}
