/*
 * Loads an ElenchiIntrastat entity from COGElenchiIntrastat, filtered by year, list type and
 * period; the entity name passed in is not used.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
	public class ElenchiIntrastatDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override System.Type GetEDIType(string EDIName)
		{
			return typeof(ElenchiIntrastat);
		}
		protected override System.Type GetGenericParameterType(string ediName)
		{
			return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder strSQL = new StringBuilder();
			// Parameters must carry Anno, TipoElenco and Periodo, and TipoElenco is matched
			// against the TipoRegIntra column.
			strSQL.Append("SELECT * FROM COGElenchiIntrastat where Anno = @Anno AND TipoRegIntra = @TipoElenco AND Periodo = @Periodo ");

			return DataDBFactory.DBCreate().ExecuteRead<ElenchiIntrastat>(strSQL.ToString(), Parameters);
		}
	}
}
