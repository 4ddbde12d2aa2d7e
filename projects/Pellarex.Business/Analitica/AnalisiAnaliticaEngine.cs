/*
 * Puts the selection filters shared by the analytic reports into the report header: the analytic
 * account range and the registration and accrual date ranges. The cost-centre and job engines call
 * this through base, so these lines come before their own.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per le analisi analitiche.
	/// </summary>
	public class AnalisiAnaliticaEngine : InvioMailBaseReportEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="itemName"></param>
		protected AnalisiAnaliticaEngine(string itemName) : base(itemName)
		{ }

		/// <summary>
		/// Hides the base Entity with a typed view of the same mEntity. The as cast yields null for
		/// any other entity type, and every member access below would then throw
		/// NullReferenceException.
		/// </summary>
		protected AnalisiAnaliticaEntity Entity
		{
			get{ return this.mEntity as AnalisiAnaliticaEntity;}
		}

		#endregion
		
		#region Overriders

		protected override List<EstroAF.TextItem> GetHeaderSelection()
		{
			List<EstroAF.TextItem> result = base.GetHeaderSelection();
			// The dates below are formatted with the format from the current user context, so they
			// match how that user's dates are shown.
			EstroAF.FormatInfo formatoData = CurrentUserContext.Data(EstroAF.UserContext.Current);

			if (!string.IsNullOrWhiteSpace( Entity.DalContoAnalitico))
				result.Add(new EstroAF.TextItem(string.Concat("Dal Codice Conto: ", Entity.DalContoAnalitico)));
		
			if (!string.IsNullOrWhiteSpace( Entity.AlContoAnalitico))
				result.Add(new EstroAF.TextItem(string.Concat("Al Codice Conto: ", Entity.AlContoAnalitico)));

			// A date that IsNullDate reports as unset adds no line. A start date without an end
			// date still prints on its own.
			if (!EstroAF.DBHelper.IsNullDate(Entity.DallaDataRegistrazione))
				result.Add(new EstroAF.TextItem(string.Concat("Dalla Data Registrazione: ",Entity.DallaDataRegistrazione.ToString(formatoData))));

			if (!EstroAF.DBHelper.IsNullDate(Entity.AllaDataRegistrazione))
				result.Add(new EstroAF.TextItem(string.Concat("Alla Data Registrazione: ",Entity.AllaDataRegistrazione.ToString(formatoData))));

			if (!EstroAF.DBHelper.IsNullDate(Entity.DallaDataCompetenza))
				result.Add(new EstroAF.TextItem(string.Concat("Dalla Data Competenza: ",Entity.DallaDataCompetenza.ToString(formatoData))));

			if (!EstroAF.DBHelper.IsNullDate(Entity.AllaDataCompetenza))
				result.Add(new EstroAF.TextItem(string.Concat("Alla Data Competenza: ",Entity.AllaDataCompetenza.ToString(formatoData))));

			return result;
		}

		#endregion

	}
}
