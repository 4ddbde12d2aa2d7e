/*
 * Extends the mail-capable report engine for allocation models: the DalModello–AlModello range
 * becomes both header text and a record filter.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class ModelliDiRipartoReportEngine : InvioMailBaseReportEngine
	{
		protected ModelliDiRipartoReportEngine(string itemName) : base(itemName)
		{
		}

		protected ModelliDiRipartoReportEntity Entity
		{
			get
			{
				return this.mEntity as ModelliDiRipartoReportEntity;
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			if (System.String.IsNullOrWhiteSpace(this.Entity.DalModello) == false)
			{
				headerSelection.Add(new TextItem("Dal Codice: " + this.Entity.DalModello, -1));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.AlModello) == false)
			{
				headerSelection.Add(new TextItem("Al Codice: " + this.Entity.AlModello, -1));
			}
			return headerSelection;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters recordSelections = base.GetRecordSelections();
			// The range is resolved to a concrete list of CodRiparto codes from ANAModRipCdcTesta,
			// using AlModello's declared string length.
			List<string> list = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.DalModello, this.Entity.AlModello, this.Entity.GetStringLenFromAttribute("AlModello"), false, "ANAModRipCdcTesta", "CodRiparto");
			// An empty list adds no filter, so a range matching no codes leaves the report
			// unfiltered by model.
			if (list.Count > 0)
			{
				recordSelections.Add(new DataParameter("CodRiparto", "CodRiparto", "ANAModRipCdcTesta", DataType.String, Operator.In, list));
			}
			return recordSelections;
		}

	}
}
