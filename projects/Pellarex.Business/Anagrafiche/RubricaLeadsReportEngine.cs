/*
 * Adds the business name of the selected lead to the base engine's header. Filters and formulas
 * come unchanged from the base engine.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class RubricaLeadsReportEngine : InvioMailBaseReportEngine
	{
		protected RubricaLeadsReportEngine(string itemName) : base(itemName) { }

		protected RubricaLeadsReportEntity Entity => mEntity as RubricaLeadsReportEntity;

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();

			// Zero means that no lead was chosen, so no record lookup is made.
			if (Entity.IdAnagrafica != 0)
			{
				Anagrafica anag = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
				headerSelection.Add(new TextItem("Leads: {0}", -1, anag.RagioneSociale));
			}
			return headerSelection;
		}
	}
}
