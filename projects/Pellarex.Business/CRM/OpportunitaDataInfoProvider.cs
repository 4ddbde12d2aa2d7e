/*
 * Loads one Opportunita by @IdOpportunita from CRMOpportunita, adding whether its current state
 * closes the opportunity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.CRM
{
	/// <summary>
	/// Provider per opportunità <see cref="Opportunita"/>
	/// </summary>
	public class OpportunitaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nell'EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(Opportunita);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters parms = this.Parameters;

			StringBuilder lQuery = new StringBuilder();

			// Descrizione and IdStatoOpportunita are qualified with the table name because
			// CRMStatoOpportunita has columns with the same names.
			lQuery.Append("SELECT IdOpportunita, CRMOpportunita.Descrizione, Note, IdAnagrafica, TipoAnagrafica, CRMOpportunita.IdStatoOpportunita, DataInizio, DataFine, Ricavo, ChiudiOpportunita AS OpportunitaChiusa ");
			lQuery.Append("FROM CRMOpportunita ");
			// The LEFT JOIN keeps opportunities whose state has no matching row; for them,
			// ChiudiOpportunita (read as OpportunitaChiusa) is null.
			lQuery.Append("LEFT JOIN CRMStatoOpportunita ON CRMOpportunita.IdStatoOpportunita = CRMStatoOpportunita.IdStatoOpportunita ");
			lQuery.Append("WHERE IdOpportunita = @IdOpportunita ");

			return DataDBFactory.DBCreate().ExecuteRead<Opportunita>(lQuery.ToString(), parms);
		}
	}
}
