/*
 * Provides the shared address-book behaviour for the customer and supplier engines. Read returns
 * mEntity, CheckEntity runs no checks, the formulas gain the application date, and the header
 * appends postcode, city, province and two option lines. Subclasses call these base methods first
 * and then append their own filters and lines.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
	public class RubricheReportEngine : InvioMailBaseReportEngine
	{
		protected RubricheReportEngine(string itemName) : base(itemName) { }

		/// <summary>
		/// The cast uses as, so this is null when mEntity is another entity type, and
		/// GetHeaderSelection would then throw.
		/// </summary>
		private RubricheReportEntity Entity => mEntity as RubricheReportEntity;

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			// The value returned by base.Read is discarded, and mEntity is returned as it stands.
			return mEntity;
		}

		/// <summary>
		/// The empty body runs no validation and does not call the base CheckEntity.
		/// </summary>
		protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
		{
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters formulas = base.GetFormulas();
			// The date passed to the report is DataApplicazione from the current user context, not
			// the system clock.
			formulas.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
			return formulas;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			if (!string.IsNullOrWhiteSpace(Entity.Cap))
			{
				headerSelection.Add(new TextItem("CAP: {0}", -1, Entity.Cap));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Citta))
			{
				headerSelection.Add(new TextItem("Citta: {0}", -1, Entity.Citta));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Provincia))
			{
				headerSelection.Add(new TextItem("Prov: {0}", -1, Entity.Provincia));
			}
			// Each of these two flags adds a header line only when it is true. Nothing is shown
			// when it is false.
			if (Entity.SoloValidi)
			{
				headerSelection.Add(new TextItem("Solo Validi", -1));
			}
			if (Entity.StampaRiferimenti)
			{
				headerSelection.Add(new TextItem("Con Riferimenti", -1));
			}
			return headerSelection;
		}
	}
}
