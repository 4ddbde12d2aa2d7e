/*
 * Builds the header for a cost-centre movements report. It covers the registration and competence
 * date ranges and the cost centre, and each one appears only when it is set.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class MovimentiCentriDiCostoReportEngine : InvioMailBaseReportEngine
	{
		protected MovimentiCentriDiCostoReportEngine(string item) : base(item)
		{
		}

		protected MovimentiCentriDiCostoReportEntity Entity
		{
			get
			{
				return this.mEntity as MovimentiCentriDiCostoReportEntity;
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			// Starts from an empty list instead of base.GetHeaderSelection(), unlike the other
			// engines here, so no inherited header lines appear.
			List<TextItem> headerSelection = new List<TextItem>();
			// The user's format info is read once and reused for all four dates, so every date
			// prints the same way.
			FormatInfo data = CurrentUserContext.Data(UserContext.Current);
			if (DBHelper.IsNullDate(this.Entity.DallaDataRegistrazione) == false)
			{
				headerSelection.Add(new TextItem("Dalla Data Registrazione: {0}", -1, this.Entity.DallaDataRegistrazione.ToString(data)));
			}
			if (DBHelper.IsNullDate(this.Entity.AllaDataRegistrazione) == false)
			{
				headerSelection.Add(new TextItem("Alla Data Registrazione: {0}", -1, this.Entity.AllaDataRegistrazione.ToString(data)));
			}
			if (DBHelper.IsNullDate(this.Entity.DallaDataCompetenza) == false)
			{
				headerSelection.Add(new TextItem("Dalla Data Competenza: {0}", -1, this.Entity.DallaDataCompetenza.ToString(data)));
			}
			if (DBHelper.IsNullDate(this.Entity.AllaDataCompetenza) == false)
			{
				headerSelection.Add(new TextItem("Alla Data Competenza: {0}", -1, this.Entity.AllaDataCompetenza.ToString(data)));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.CentroDiCosto) == false)
			{
				headerSelection.Add(new TextItem("Centro di Costo: {0}", -1, this.Entity.CentroDiCosto));
			}
			return headerSelection;
		}
	}
}
