/*
 * Turns the address-book report into a supplier address book. In summary mode it keeps only
 * STDAnagrafiche rows with Fornitore = 1. The header adds the chosen supplier's business name, the
 * area and the category to the base address-book lines.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class RubricaFornitoriReportEngine : RubricheReportEngine
	{
		protected RubricaFornitoriReportEngine(string itemName) : base(itemName) { }

		#region Private Properties

		/// <summary>
		/// The cast uses as, so this is null for any other entity type, and the overrides below
		/// would then throw.
		/// </summary>
		private RubricaFornitoriReportEntity Entity => mEntity as RubricaFornitoriReportEntity;

		#endregion

		protected override DataParameters GetRecordSelections()
		{
			DataParameters pars = base.GetRecordSelections();
			// Outside summary mode, no supplier flag filter is added and only the base filters
			// apply.
			if (Entity.RubricaSintetica)
			{
				pars.Add(new DataParameter("Fornitore", "Fornitore", "STDAnagrafiche", DataType.Int, Operator.Equal, 1));
			}
			return pars;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			// Zero means that no supplier was chosen, so the lookup of its RagioneSociale is
			// skipped.
			if (Entity.IdAnagrafica != 0)
			{
				var anag = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
				headerSelection.Add(new TextItem("Fornitore: {0}", -1, anag.RagioneSociale));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Area))
			{
				headerSelection.Add(new TextItem("Area: {0}", -1, Entity.Area));
			}
			// The supplier category line reads the CategoriaCliente property and shows it under a
			// supplier label.
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaCliente))
			{
				headerSelection.Add(new TextItem("Cat. Forn: {0}", -1, Entity.CategoriaCliente));
			}
			return headerSelection;
		}
	}
}
