/*
 * Adds the product-line code range to the inherited report header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class LineeProdottoReportEngine : InvioMailBaseReportEngine
	{
		protected LineeProdottoReportEngine(string itemName) : base(itemName)
		{
		}

		protected LineeProdottoReportEntity Entity
		{
			get
			{
				return this.mEntity as LineeProdottoReportEntity;
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			// Each bound is checked separately, so a range with only a start or only an end shows
			// just that line.
			if (System.String.IsNullOrWhiteSpace(this.Entity.CodLineaProdottoDa) == false)
			{
				headerSelection.Add(new TextItem("Dal Codice: " + this.Entity.CodLineaProdottoDa, -1));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.CodLineaProdottoA) == false)
			{
				headerSelection.Add(new TextItem("Al Codice: " + this.Entity.CodLineaProdottoA, -1));
			}
			return headerSelection;
		}

	}
}
