/*
 * Job-order analysis manager that keeps the shared setup and hides DettaglioConti from the
 * AltriFiltri checklist after base.OnInit.
 */
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class AnalisiComLineaProdottoManager : AnalisiCommesseManager
	{
		#region Entita
        public AnalisiComLineaProdottoEntity Entity { get { return mEntity as AnalisiComLineaProdottoEntity; } }		
		#endregion

		#region Membri di UIManagerBase

		public override void OnInit()
		{
			base.OnInit();
			AltriFiltri.HiddenValues.Add("DettaglioConti");
		}

		#endregion
	}
}
