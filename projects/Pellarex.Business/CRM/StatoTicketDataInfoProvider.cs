using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
	public class StatoTicketDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nel EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(StatoTicket);
		}
		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}


		/// <summary>
		/// Crea l'entità
		/// </summary>
		/// <param name="entityName"></param>
		/// <returns></returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters parms = this.Parameters;

			StringBuilder lQuery = new StringBuilder();

			lQuery.Append("SELECT IdStatoTicket, Descrizione, ChiudiTicket ");
			lQuery.Append("FROM CRMStatoTicket ");
			lQuery.Append("WHERE IdStatoTicket = @IdStatoTicket ");

			return DataDBFactory.DBCreate().ExecuteRead<StatoTicket>(lQuery.ToString(), parms);
		}

	}
}
