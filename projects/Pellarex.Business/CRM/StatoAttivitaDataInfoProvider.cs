using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.CRM
{
	//29/03/2018 campi aggiunti

	/// <summary>
	/// Provider per lo stato dell'attività <see cref="StatoAttivita"/>
	/// </summary>
	public class StatoAttivitaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nell'EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(StatoAttivita);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters parms = this.Parameters;

			StringBuilder lQuery = new StringBuilder();

			lQuery.Append("SELECT IdStatoAttivita, Descrizione, ChiudiAttivita, GestioneOpportunita, ");
			lQuery.Append("IdPipeline, IdStatoOpportunita ");
			lQuery.Append("FROM CRMStatoAttivita ");
			lQuery.Append("WHERE IdStatoAttivita = @IdStatoAttivita ");

			return DataDBFactory.DBCreate().ExecuteRead<StatoAttivita>(lQuery.ToString(), parms);
		}
	}
}
