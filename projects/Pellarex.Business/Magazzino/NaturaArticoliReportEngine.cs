/*
 * Builds the header and record selection for the article nature report. The CodiceDa and CodiceA
 * range is turned into a Between filter on CodNatura. The header adds the range bounds and Classe
 * to the lines the base engine already supplies.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class NaturaArticoliReportEngine : InvioMailBaseReportEngine
	{
		protected NaturaArticoliReportEngine(string itemName) : base(itemName)
		{
		}

		protected new NaturaArticoliReportEntity Entity => mEntity as NaturaArticoliReportEntity;

		protected override List<TextItem> GetHeaderSelection()
		{
			// This override starts from the base header list instead of an empty list, so the base
			// lines are printed first. The text is built by concatenation, with no format
			// placeholder.
			var list = base.GetHeaderSelection();
			if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
				list.Add(new TextItem("Da Natura: " + Entity.CodiceDa));
			if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
				list.Add(new TextItem("A Natura: " + Entity.CodiceA));
			if (!string.IsNullOrWhiteSpace(Entity.Classe))
				list.Add(new TextItem("Classe: " + Entity.Classe));
			return list;
		}

		protected override DataParameters GetRecordSelections()
		{
			var dataParameters = base.GetRecordSelections();
			// The maximum code length is read from the CodiceA attribute, whereas the other
			// engines read it from the lower bound.
			var rangeValori = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.CodiceDa, Entity.CodiceA, Entity.GetStringLenFromAttribute(nameof(Entity.CodiceA)),
				false, TablesName.MAGNaturaArticoli, NaturaArticoliPropertyName.CodNatura);
			if (rangeValori.Count > 0)
			{
				dataParameters.Add(new DataParameter(NaturaArticoliPropertyName.CodNatura, NaturaArticoliPropertyName.CodNatura, TablesName.MAGNaturaArticoli, DataType.String, Operator.Between, rangeValori));
			}

			return dataParameters;
		}
	}
}
