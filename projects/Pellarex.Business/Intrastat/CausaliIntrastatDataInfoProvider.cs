/*
 * Loads a CausaliIntrastat entity by reading the STDCausaliIntra row for one causale code; the
 * requested entity name is ignored and the entity type is fixed.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
	public class CausaliIntrastatDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override System.Type GetEDIType(string EDIName)
		{
			return typeof(CausaliIntrastat);
		}
		protected override System.Type GetGenericParameterType(string ediName)
		{
			return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder strSQL = new StringBuilder();
			// The @causale value must be present in Parameters when CreateEDI runs.
			strSQL.Append("SELECT * FROM STDCausaliIntra WHERE CodCausIntra = @causale ");

			return DataDBFactory.DBCreate().ExecuteRead<CausaliIntrastat>(strSQL.ToString(), Parameters);
		}
	}
}
