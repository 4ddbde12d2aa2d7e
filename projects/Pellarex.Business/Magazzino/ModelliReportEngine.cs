/*
 * Builds the record selection and header for the model list report. The CodiceDa and CodiceA range
 * becomes a Between filter on CodModello in the model table. The header shows the range bounds and
 * also CodiceMarca, which is not used as a filter in this method.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class ModelliReportEngine : InvioMailBaseReportEngine
	{
		protected new ModelliReportEntity Entity => mEntity as ModelliReportEntity;

		protected ModelliReportEngine(string itemName) : base(itemName)
		{
			mItemName = itemName;
		}

		protected override DataParameters GetRecordSelections()
		{
			var dataParameters = base.GetRecordSelections();

			var rangeValori = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.CodiceDa, Entity.CodiceA, Entity.GetStringLenFromAttribute(nameof(Entity.CodiceDa)), false, TablesName.MAGModelli, "CodModello");
			// An empty range list adds no CodModello filter, so every model code passes this step.
			if (rangeValori.Count > 0)
			{
				dataParameters.Add(new DataParameter("CodModello", "CodModello", TablesName.MAGModelli, DataType.String, Operator.Between, rangeValori));
			}

			return dataParameters;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			var list = new List<TextItem>();
			if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
				list.Add(new TextItem("Dal Codice:{0}", Entity.CodiceDa));
			if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
				list.Add(new TextItem("Al Codice:{0}", Entity.CodiceA));
			if (!string.IsNullOrWhiteSpace(Entity.CodiceMarca))
				list.Add(new TextItem("Marca:{0}", Entity.CodiceMarca));

			return list;
		}
	}
}
