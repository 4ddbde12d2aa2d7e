/*
 * Turns the mail-enabled base report into a carrier address book. It always restricts
 * STDAnagrafiche to Vettore = 1. It builds its header from a new list holding the carrier's
 * business name, city, postcode and province.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class RubricaVettoriReportEngine : InvioMailBaseReportEngine
	{
		protected RubricaVettoriReportEngine(string itemName) : base(itemName) { }

		#region Private Properties

		/// <summary>
		/// The cast uses as, so this is null for any other entity type, and the header code would
		/// then throw.
		/// </summary>
		private RubricaVettoriReportEntity Entity => mEntity as RubricaVettoriReportEntity;

		#endregion

		protected override DataParameters GetRecordSelections()
		{
			DataParameters pars = base.GetRecordSelections();

			// This filter is added on every call, whatever the entity values, so only records
			// flagged as carriers appear.
			pars.Add(new DataParameter("Vettore", "Vettore", "STDAnagrafiche", DataType.Int, Operator.Equal, 1));

			return pars;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			// This list starts empty, so no header lines from the base engine are shown.
			List<TextItem> headerSelection = new List<TextItem>();
			// Zero means that no carrier was chosen, so the lookup of its RagioneSociale is
			// skipped.
			if (Entity.IdAnagrafica != 0)
			{
				Anagrafica anag = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
				headerSelection.Add(new TextItem("Vettore: {0}", -1, anag.RagioneSociale));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Citta))
			{
				headerSelection.Add(new TextItem("Citta: {0}", -1, Entity.Citta));
			}
			if (!string.IsNullOrWhiteSpace(Entity.CAP))
			{
				headerSelection.Add(new TextItem("CAP: {0}", -1, Entity.CAP));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Provincia))
			{
				headerSelection.Add(new TextItem("Prov: {0}", -1, Entity.Provincia));
			}
			return headerSelection;
		}
	}
}
