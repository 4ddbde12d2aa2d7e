/*
 * Cost-centre analysis manager that runs the shared OnInit and then hides the DettaglioConti entry
 * of the AltriFiltri checklist.
 */
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class AnalisiCdcLineaBusinessManager : AnalisiCentriDiCostoManager
	{
		#region Entita
        public AnalisiCdcLineaBusinessEntity Entity { get { return mEntity as AnalisiCdcLineaBusinessEntity; } }		
		#endregion

		#region Membri di UIManagerBase		
		/// <summary>
		/// The base OnInit must run first, because it sets up the analytic-account and sub-centre
		/// controls.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			AltriFiltri.HiddenValues.Add("DettaglioConti");
		}
		#endregion
	}
}
