/*
 * Restricts the article-category report to a range of article codes and adds article lines to the
 * header and a weight-precision formula. Each override starts from the base engine's result and
 * appends to it, so the category filters, header lines and formulas from the base engine stay in
 * place. A data-layer query turns the code range into a list of codes, and that list becomes an IN
 * filter on the article table.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class AnagraficaArticoliReportEngine : CategorieArticoliRptEngine
	{
		protected AnagraficaArticoliReportEngine(string itemName) : base(itemName) { }

		/// <summary>
		/// The cast uses as, so this is null when mEntity holds another entity type, and every
		/// member access below would then throw a NullReferenceException.
		/// </summary>
		private AnagraficaArticoliReportEntity Entity => mEntity as AnagraficaArticoliReportEntity;

		#region ReportEngine overrides

		protected override DataParameters GetRecordSelections()
		{
			DataParameters pars = base.GetRecordSelections();

			// The code length passed for both ends of the range comes from the length attribute on
			// ArticoloDa. The query runs against the CodArt column of MAGAnagraficaArticoli.
			List<string> codArtSelection = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.ArticoloDa, Entity.ArticoloA,
													EntityHelper.GetStringLenFromAttribute(Entity, nameof(AnagraficaArticoliReportEntity.ArticoloDa)), false, "MAGAnagraficaArticoli", "CodArt");
			// An empty list adds no filter, so the report is then not narrowed by article code.
			if (codArtSelection.Count > 0)
			{
				pars.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codArtSelection));
			}

			return pars;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
			{
				// This header uses string concatenation, while the other engines pass the value as
				// a {0} argument.
				headerSelection.Add(new TextItem("Dall'Articolo: " + Entity.ArticoloDa, -1));
			}
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
			{
				headerSelection.Add(new TextItem("All'Articolo: " + Entity.ArticoloA, -1));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
			{
				headerSelection.Add(new TextItem("Descrizione Articolo: " + Entity.Descrizione, -1));
			}
			return headerSelection;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();
			// The weight precision from the company warehouse parameters reaches the report as the
			// integer formula PesoDecimali.
			ParametriAziendaMagazzino pmag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
			parameters.Add(new DataParameter("PesoDecimali", DataType.Int, pmag.PrecisionePeso));
			return parameters;
		}

		#endregion
	}
}
