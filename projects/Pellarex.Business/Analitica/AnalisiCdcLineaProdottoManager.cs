/*
 * Cost-centre analysis manager that keeps the shared setup and, once base.OnInit has run, hides
 * DettaglioConti from AltriFiltri.
 */
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class AnalisiCdcLineaProdottoManager : AnalisiCentriDiCostoManager
	{
		#region Entita
        public AnalisiCdcLineaProdottoEntity Entity { get { return mEntity as AnalisiCdcLineaProdottoEntity; } }		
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
