/*
 * Builds the record selection and header for the brand list report. The CodiceDa and CodiceA range
 * on the entity becomes a Between filter on the CodMarca column of the brand table. The header
 * lists only the bounds that are not blank.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class MarcheReportEngine : InvioMailBaseReportEngine
	{
		protected new MarcheReportEntity Entity => mEntity as MarcheReportEntity;

		protected MarcheReportEngine(string itemName) : base(itemName)
		{
			mItemName = itemName;
		}

		protected override DataParameters GetRecordSelections()
		{

			var dataParameters = base.GetRecordSelections();

			var rangeValori =
				CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.CodiceDa, Entity.CodiceA, Entity.GetStringLenFromAttribute(nameof(Entity.CodiceDa)), false,
					TablesName.MAGMarche, MarchePropertyName.CodMarca);
			// If CodBetween returns no values, no CodMarca filter is added and the report is not
			// limited by brand code.
			if (rangeValori.Count > 0)
			{
				dataParameters.Add(new DataParameter(MarchePropertyName.CodMarca, MarchePropertyName.CodMarca, TablesName.MAGMarche, DataType.String, Operator.Between, rangeValori));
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
			return list;
		}
	}
}
