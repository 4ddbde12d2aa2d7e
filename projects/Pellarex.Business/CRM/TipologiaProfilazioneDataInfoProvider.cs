/*
 * Reads one TipologiaProfilazione, code and description only, from CRMTipologia by the
 * @CodTipologia in Parameters. CreateEDI returns what ExecuteRead maps from that row.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
	public class TipologiaProfilazioneDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nel EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(TipologiaProfilazione);
		}
		/// <summary>
		/// Null: CreateEDI reads its single key from Parameters, not from a typed parameter entity.
		/// </summary>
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

			lQuery.Append("SELECT CodTipologia, Descrizione ");
			lQuery.Append("FROM CRMTipologia ");
			lQuery.Append("WHERE CodTipologia = @CodTipologia ");

			return DataDBFactory.DBCreate().ExecuteRead<TipologiaProfilazione>(lQuery.ToString(), parms);
		}

	}
}
