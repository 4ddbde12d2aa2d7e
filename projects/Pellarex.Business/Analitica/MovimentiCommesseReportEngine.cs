/*
 * Builds the header of the job movements report from the registration and accrual date ranges and
 * the job code. Unset dates and blank codes are skipped.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per rapporto Movimenti Commesse.
	/// </summary>
	public class MovimentiCommesseReportEngine : InvioMailBaseReportEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="item"></param>
		protected MovimentiCommesseReportEngine(string item) : base(item)
		{ }

		protected MovimentiCommesseReportEntity Entity
		{
			get{ return this.mEntity as MovimentiCommesseReportEntity;}
		}

		#endregion

		#region Overriders

		protected override List<EstroAF.TextItem> GetHeaderSelection()
		{
			// The list starts empty instead of from base.GetHeaderSelection, so the header
			// contains only the lines added here.
			List<EstroAF.TextItem> result = new List<EstroAF.TextItem>();
			// The dates below use the format from the current user context.
			EstroAF.FormatInfo formatoData = CurrentUserContext.Data(EstroAF.UserContext.Current);

			// Each line pairs a {0} placeholder with the value passed as the third argument, and
			// the date is already turned into a string with the user's format.
			if (!EstroAF.DBHelper.IsNullDate(Entity.DallaDataRegistrazione))
				result.Add(new EstroAF.TextItem("Dalla Data Registrazione: {0}", -1, Entity.DallaDataRegistrazione.ToString(formatoData)));
			if (!EstroAF.DBHelper.IsNullDate(Entity.AllaDataRegistrazione))
				result.Add(new EstroAF.TextItem("Alla Data Registrazione: {0}", -1, Entity.AllaDataRegistrazione.ToString(formatoData)));
			if (!EstroAF.DBHelper.IsNullDate(Entity.DallaDataCompetenza))
				result.Add(new EstroAF.TextItem("Dalla Data Competenza: {0}", -1, Entity.DallaDataCompetenza.ToString(formatoData)));
			if (!EstroAF.DBHelper.IsNullDate(Entity.AllaDataCompetenza))
				result.Add(new EstroAF.TextItem("Alla Data Competenza: {0}", -1, Entity.AllaDataCompetenza.ToString(formatoData)));
			// A job code of only whitespace counts as empty and adds no line.
			if (!string.IsNullOrWhiteSpace( Entity.Commessa))
				result.Add(new EstroAF.TextItem("Commessa: {0}", -1, Entity.Commessa));

			return result;
		}

		#endregion
	}
}
