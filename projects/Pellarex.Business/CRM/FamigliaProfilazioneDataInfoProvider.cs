/*
 * Reads one FamigliaProfilazione from CRMFamiglia, keyed by the @CodFamiglia value that must be
 * present in Parameters. ExecuteRead maps the code, tipologia and description columns onto the
 * entity that CreateEDI returns.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
	public class FamigliaProfilazioneDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nel EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(FamigliaProfilazione);
		}
		/// <summary>
		/// Returns null because CreateEDI takes its input only from Parameters, not from a typed
		/// parameter entity.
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

			lQuery.Append("SELECT CodFamiglia, CodTipologia, Descrizione ");
			lQuery.Append("FROM CRMFamiglia ");
			lQuery.Append("WHERE CodFamiglia = @CodFamiglia ");

			return DataDBFactory.DBCreate().ExecuteRead<FamigliaProfilazione>(lQuery.ToString(), parms);
		}

	}
}
