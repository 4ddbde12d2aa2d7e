/*
 * Builds the record filter and header for a report on article language rows, restricted to a range
 * of article codes. The range is turned into a list of codes by a data-layer query and applied as
 * an IN filter only when that list is not empty. The header starts from a new list, so none of the
 * base engine's header lines appear.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class LinguaProdottiReportEngine : InvioMailBaseReportEngine
	{
		protected LinguaProdottiReportEngine(string itemName) : base(itemName) { }
		
		#region Private Properties

		/// <summary>
		/// The cast uses as, so this is null for any other entity type, and the overrides below
		/// would then throw.
		/// </summary>
		private LinguaProdottiReportEntity Entity => mEntity as LinguaProdottiReportEntity;

		#endregion

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The value returned by base.Read is discarded. The method returns mEntity cast to
			// LinguaProdottiReportEntity, or null if it is another type.
			base.Read(param);
			return Entity;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters pars = base.GetRecordSelections();

			// The codes are looked up in MAGAnagraficaArticoli, but the IN filter below applies
			// them to the CodArt column of MAGArticoliLingue.
			List<string> codArtSelection = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.DalCodice, Entity.AlCodice,
													EntityHelper.GetStringLenFromAttribute(Entity, nameof(LinguaProdottiReportEntity.DalCodice)), false, "MAGAnagraficaArticoli", "CodArt");
			if (codArtSelection.Count > 0)
			{
				pars.Add(new DataParameter("CodArt", "CodArt", "MAGArticoliLingue", DataType.String, Operator.In, codArtSelection));
			}

			return pars;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			// This list starts empty rather than from base.GetHeaderSelection, so it holds only
			// the code-range lines.
			List<TextItem> headerSelection = new List<TextItem>();
			if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
			{
				headerSelection.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
			}
			if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
			{
				headerSelection.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
			}
			return headerSelection;
		}
	}
}
