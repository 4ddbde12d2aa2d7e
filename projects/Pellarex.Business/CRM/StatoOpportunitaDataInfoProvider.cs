using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.CRM
{
	//29/03/2018 campi aggiunti

	/// <summary>
	/// Provider per lo stato di un'opportunità <see cref="StatoOpportunita"/>
	/// </summary>
	public class StatoOpportunitaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nell'EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(StatoOpportunita);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters parms = this.Parameters;

			StringBuilder lQuery = new StringBuilder();

			// Reads one opportunity state with ChiudiOpportunita, ChiusaSuccesso,
			// ProbabilitaChiusura and AggiornaRicavoEffettivo.
			lQuery.Append("SELECT IdStatoOpportunita, Descrizione, ChiudiOpportunita, ChiusaSuccesso, ProbabilitaChiusura, AggiornaRicavoEffettivo ");
			lQuery.Append("FROM CRMStatoOpportunita ");
			lQuery.Append("WHERE IdStatoOpportunita = @IdStatoOpportunita ");

			return DataDBFactory.DBCreate().ExecuteRead<StatoOpportunita>(lQuery.ToString(), parms);
		}
	}
}
