/*
 * Reads one inspection level row from QLTLivelloIspezione into a LivelloIspezione entity.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class LivelloIspezioneDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(LivelloIspezione);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var db = DataDBFactory.DBCreate();

			string sql = "SELECT * FROM QLTLivelloIspezione WHERE CodLivello = @CodLivelloIspezione";
			// The @CodLivelloIspezione parameter from Parameters is matched against CodLivello.
			return db.ExecuteRead<LivelloIspezione>(sql, Parameters);
		}
	}
}
