/*
 * Builds the record selection and header for the department list report. The CodiceRepartoDa and
 * CodiceRepartoA range becomes a Between filter on CodReparto in the department table. Bounds that
 * are not blank are echoed in the header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class RepartiReportEngine : InvioMailBaseReportEngine
	{
		protected RepartiReportEngine(string itemName) : base(itemName)
		{
		}

		protected new RepartiReportEntity Entity => mEntity as RepartiReportEntity;

		protected override DataParameters GetRecordSelections()
		{
			var dataParameters = base.GetRecordSelections();

			var rangeValori =
				CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.CodiceRepartoDa, Entity.CodiceRepartoA, Entity.GetStringLenFromAttribute(nameof(Entity.CodiceRepartoDa)),
					false,
					TablesName.MAGReparti, "CodReparto");
			// No CodReparto filter is added when CodBetween returns an empty list.
			if (rangeValori.Count > 0)
			{
				dataParameters.Add(new DataParameter("CodReparto", "CodReparto", TablesName.MAGReparti, DataType.String, Operator.Between, rangeValori));
			}

			return dataParameters;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();
			if (!string.IsNullOrWhiteSpace(Entity.CodiceRepartoDa))
				list.Add(new TextItem("Dal Reparto:{0}", Entity.CodiceRepartoDa));
			if (!string.IsNullOrWhiteSpace(Entity.CodiceRepartoA))
				list.Add(new TextItem("Al Reparto:{0}", Entity.CodiceRepartoA));
			return list;
		}
	}
}
