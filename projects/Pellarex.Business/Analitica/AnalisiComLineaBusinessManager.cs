/*
 * Job-order analysis manager that runs the shared OnInit and then hides the DettaglioConti option
 * in AltriFiltri.
 */
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class AnalisiComLineaBusinessManager : AnalisiCommesseManager
	{
		#region Entita
        public AnalisiComLineaBusinessEntity Entity { get { return mEntity as AnalisiComLineaBusinessEntity; } }
		#endregion

		#region Membri di UIManagerBase

		/// <summary>
		/// The base OnInit must come first, since it configures CodContoAnalitico and the
		/// Sottocommessa control.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			AltriFiltri.HiddenValues.Add("DettaglioConti");
		}

		#endregion
	}
}
