/*
 * Loads the ParametriIntrastat entity for one year, combining the COGParametriIntrastat row with
 * company-level settings.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
	public class ParametriIntrastatDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override System.Type GetEDIType(string EDIName)
		{
			return typeof(ParametriIntrastat);
		}
		protected override System.Type GetGenericParameterType(string ediName)
		{
			return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder strSQL = new StringBuilder();
			strSQL.Append("SELECT COGParametriIntrastat.*,STDParametriAzienda.CompetenzaIntraDaDataReg, RapportoPesoKGMassaNetta, CodNazione ");
			// Both joins use the fixed condition IdParametri = 1 and do not relate to
			// COGParametriIntrastat, so each returned row carries the settings of that single
			// parameters record, including CompetenzaIntraDaDataReg from STDParametriAzienda.
			strSQL.Append("FROM COGParametriIntrastat INNER JOIN STDParametriAzienda ON STDParametriAzienda.IdParametri = 1  ");
			strSQL.Append("INNER JOIN STDParametriAziendaExt ON STDParametriAziendaExt.IdParametri = 1 ");
			// Only @anno filters the query and must be supplied in Parameters.
			strSQL.Append("WHERE COGParametriIntrastat.Anno = @anno ");

			return DataDBFactory.DBCreate().ExecuteRead<ParametriIntrastat>(strSQL.ToString(), Parameters);
		}
	}
}
