/*
 * Adds the sub-job-order code range to the inherited report header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class SottoCommesseReportEngine : InvioMailBaseReportEngine
	{
		protected SottoCommesseReportEngine(string itemName) : base(itemName)
		{
		}

		protected SottoCommesseReportEntity Entity
		{
			get
			{
				return this.mEntity as SottoCommesseReportEntity;
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			// Each bound is checked separately, so a blank start or end simply omits that line.
			if (System.String.IsNullOrWhiteSpace(this.Entity.CodSottoCommessaDa) == false)
			{
				headerSelection.Add(new TextItem("Dal Codice: " + this.Entity.CodSottoCommessaDa, -1));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.CodSottoCommessaA) == false)
			{
				headerSelection.Add(new TextItem("Al Codice: " + this.Entity.CodSottoCommessaA, -1));
			}
			return headerSelection;
		}

	}
}
