/*
 * Filters a staff report by three code ranges (staff, work centre, role) and by internal or
 * external type, and shows the same choices in the header. One data-layer instance turns each
 * range into a list of codes. A list becomes an IN filter on a PRDOperai column only when it is
 * not empty. Both the header and the filters start from the base engine's results and append to
 * them, so the base selections remain.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	public class PersonaleReportEngine : InvioMailBaseReportEngine
	{
		protected PersonaleReportEngine(string itemName) : base(itemName) { }

		/// <summary>
		/// The cast uses as, so this is null when mEntity is another entity type, and both
		/// overrides would then throw on their first member access.
		/// </summary>
		protected PersonaleReportEntity Entity => mEntity as PersonaleReportEntity;

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			if (!string.IsNullOrWhiteSpace(Entity.PersonaleDa))
			{
				headerSelection.Add(new TextItem("Dal Personale: {0}", -1, Entity.PersonaleDa));
			}
			if (!string.IsNullOrWhiteSpace(Entity.PersonaleA))
			{
				headerSelection.Add(new TextItem("Al Personale: {0}", -1, Entity.PersonaleA));
			}
			if (!string.IsNullOrWhiteSpace(Entity.CentroLavoroDa))
			{
				headerSelection.Add(new TextItem("Dal Centro Lavorazione: {0}", -1, Entity.CentroLavoroDa));
			}
			if (!string.IsNullOrWhiteSpace(Entity.CentroLavoroA))
			{
				headerSelection.Add(new TextItem("Al Centro Lavorazione: {0}", -1, Entity.CentroLavoroA));
			}
			if (!string.IsNullOrWhiteSpace(Entity.RuoloDa))
			{
				headerSelection.Add(new TextItem("Dal Ruolo: {0}", -1, Entity.RuoloDa));
			}
			if (!string.IsNullOrWhiteSpace(Entity.RuoloA))
			{
				headerSelection.Add(new TextItem("Al Ruolo: {0}", -1, Entity.RuoloA));
			}
			// Only Esterno and Interno add a header line. Any other TipoPersonale value adds
			// nothing, matching the filter switch below.
			switch (Entity.TipoPersonale)
			{
			case TipoPersonale.Esterno:
				headerSelection.Add(new TextItem("Personale Esterno", -1));
				break;
			case TipoPersonale.Interno:
				headerSelection.Add(new TextItem("Personale Interno", -1));
				break;
			}
			return headerSelection;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters pars = base.GetRecordSelections();

			// A single data-layer instance serves all three range lookups.
			UtilityGestionaleDataLayer layer = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer));
			// Each range takes its code length from the length attribute of its own "Da" property.
			// Staff codes come from the CodOperaio column of PRDOperai.
			List<string> codOperaioSelection = layer.CodBetween(Entity.PersonaleDa, Entity.PersonaleA,
													EntityHelper.GetStringLenFromAttribute(Entity, nameof(PersonaleReportEntity.PersonaleDa)), false, "PRDOperai", "CodOperaio");
			// An empty list adds no filter, so staff codes are then not restricted. The same rule
			// applies to the work-centre and role lists below.
			if (codOperaioSelection.Count > 0)
			{
				pars.Add(new DataParameter("CodOperaio", "CodOperaio", "PRDOperai", DataType.String, Operator.In, codOperaioSelection));
			}
			// Work-centre codes are looked up in PRDCentriLavoro, while the resulting filter
			// applies to the CodCentro column of PRDOperai.
			List<string> codCentroSelection = layer.CodBetween(Entity.CentroLavoroDa, Entity.CentroLavoroA,
													EntityHelper.GetStringLenFromAttribute(Entity, nameof(PersonaleReportEntity.CentroLavoroDa)), false, "PRDCentriLavoro", "CodCentro");
			if (codCentroSelection.Count > 0)
			{
				pars.Add(new DataParameter("CodCentro", "CodCentro", "PRDOperai", DataType.String, Operator.In, codCentroSelection));
			}
			// Role codes are looked up in ANARuoliAttivita and filter the CodRuolo column of
			// PRDOperai.
			List<string> codRuoloSelection = layer.CodBetween(Entity.RuoloDa, Entity.RuoloA,
													EntityHelper.GetStringLenFromAttribute(Entity, nameof(PersonaleReportEntity.RuoloDa)), false, "ANARuoliAttivita", "CodRuolo");
			if (codRuoloSelection.Count > 0)
			{
				pars.Add(new DataParameter("CodRuolo", "CodRuolo", "PRDOperai", DataType.String, Operator.In, codRuoloSelection));
			}
			// The Interno column is compared, typed as Int, with the enum value itself. Any
			// TipoPersonale other than these two cases adds no condition, so both kinds of staff
			// are listed.
			switch (Entity.TipoPersonale)
			{
			case TipoPersonale.Interno:
				pars.Add(new DataParameter("Interno", "Interno", "PRDOperai", DataType.Int, Operator.Equal, TipoPersonale.Interno));
				break;
			case TipoPersonale.Esterno:
				pars.Add(new DataParameter("Interno", "Interno", "PRDOperai", DataType.Int, Operator.Equal, TipoPersonale.Esterno));
				break;
			}
			return pars;
		}
	}
}
