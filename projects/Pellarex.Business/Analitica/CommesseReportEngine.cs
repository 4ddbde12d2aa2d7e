/*
 * Builds the header text and record filters for a job-order report on top of the mail-capable base
 * engine. GetHeaderSelection adds a line for each filled filter and formats dates with the current
 * user's format info. GetRecordSelections adds a column filter only when SoloAperte is set.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;


namespace Pellarex.Analitica
{
	public class CommesseReportEngine : InvioMailBaseReportEngine
	{
		protected CommesseReportEngine(string itemName) : base(itemName)
		{
		}

		protected CommesseReportEntity Entity
		{
			get
			{
				return this.mEntity as CommesseReportEntity;
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			if (System.String.IsNullOrWhiteSpace(this.Entity.CodCommessa) == false)
			{
				headerSelection.Add(new TextItem("Commessa: " + this.Entity.CodCommessa, -1));
			}
			FormatInfo data = CurrentUserContext.Data(UserContext.Current);
			// Dates for which DBHelper.IsNullDate is true count as unset and produce no header
			// line.
			if (DBHelper.IsNullDate(this.Entity.InizioValidita) == false)
			{
				headerSelection.Add(new TextItem("Inizio Validità: " + this.Entity.InizioValidita.ToString(data), -1));
			}
			if (DBHelper.IsNullDate(this.Entity.FineValidita) == false)
			{
				headerSelection.Add(new TextItem("Fine Validità: " + this.Entity.FineValidita.ToString(data), -1));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.CodStato) == false)
			{
				headerSelection.Add(new TextItem("Stato: " + this.Entity.CodStato, -1));
			}
			if (this.Entity.SoloAperte == true)
			{
				headerSelection.Add(new TextItem("Solo Aperte ", -1));
			}
			return headerSelection;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters recordSelections = base.GetRecordSelections();
			// When the flag is unset no filter is added, so the column takes no part in record
			// selection.
			if (this.Entity.SoloAperte == true)
			{
				recordSelections.Add(new DataParameter("SoloAperte", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, this.Entity.SoloAperte));
			}
			return recordSelections;
		}


	}
}
