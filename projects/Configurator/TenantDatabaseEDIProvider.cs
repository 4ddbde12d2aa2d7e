using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;

namespace Configurator
{
	public class TenantDatabaseEDIProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(TenantDatabaseEDI);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string ediName)
		{
			// Only "TenantDatabases", in any case, is handled. Any other name returns null.
			if (ediName.ToLower() == "TenantDatabases".ToLower())
			{
				var dbs = AppConfig.GetDBSources(Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant);
				var summ = dbs.Count;
				// Tenant 1 looks for "Zalnolio", and other tenants prefix their id, so tenant 7
				// looks for "7_Zalnolio". A matching source is excluded from Count, and Math.Max
				// keeps Count at zero or above.
				var zalnolioDBName = "Zalnolio";
				if (Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1)
				{
					zalnolioDBName = Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant.ToString() + "_Zalnolio";
				}
				var zalnolioByClient = dbs.FirstOrDefault(a => a.DatabaseName.ToLower() == zalnolioDBName.ToLower());
				if (zalnolioByClient != null)
					summ = Math.Max(summ - 1, 0);
				var result = this.Create<TenantDatabaseEDI>();
				result.Count = summ;
				result.HasZalnolio = (zalnolioByClient != null);
				result.IsValid = true;
				return result;
			}
			return null;
		}

	}

}
