/*
 * Reuses the common explosion screen and changes only what is shown: once the base has loaded the
 * data, two RigheLegami columns are hidden. Init and actions just defer to the base.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
	public class EreditaElementiDistintaBaseManager : EsplosioneDistintaBaseCommonManager
	{
		#region Properties

		public EsplosioneDistintaBaseEntityBase Entity => (EsplosioneDistintaBaseEntityBase)mEntity;

		#endregion

		#region Constructor
		public EreditaElementiDistintaBaseManager()
		{
		}
		#endregion

		#region Overrides
		public override void OnInit()
		{
			base.OnInit();
		}
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Added after base.OnDataLoaded so these run after all of the base's load handling.
			RigheLegami.HiddenColumns.Add("ValoreLegameUnitario");
			RigheLegami.HiddenColumns.Add("TipoValoreCostoMateriaPrima");
		}
		protected override void OnAction(string action)
		{
			base.OnAction(action);
		}
		#endregion
	}
}
