/*
 * Loads one test phase category by code, exposing CategoriaFasiCollaudo as the entity type with no
 * generic parameter.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class CategoriaFasiCollaudoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(CategoriaFasiCollaudo);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var db = DataDBFactory.DBCreate();

			string sql = "SELECT * FROM QLTCategoriaFasiCollaudo WHERE CodCategoriaFasiCollaudo = @CodCategoriaFasiCollaudo";
			// The @CodCategoriaFasiCollaudo value is bound from the provider's Parameters, so the
			// caller must supply a parameter with that name.
			return db.ExecuteRead<CategoriaFasiCollaudo>(sql, Parameters);
		}
	}
}
