/*
 * Compares the release recorded for a database source with the running application's release. It
 * reports both releases, the kind of update the comparison yields and whether any update is
 * needed.
 */
using System;
using System.Data.SqlClient;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    public class DBVersionProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(DBVersion);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string ediName)
        {
            // Any parameter at all passes this check. The source name is then read from
            // "DbSource", and a value that is not a string becomes null.
            if (this.Parameters.Count == 0)
            {
                throw new Exception("Definire il nome del dbsource");
            }
            var dbSource = this.Parameters["DbSource"].Value as string;
            
            var layer = this.CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");

            DBVersion result = new DBVersion();
            // The database release comes from a DBSourceDataLayer created by the provider.
            result.Release = layer.GetDBRelease(dbSource);
            result.ApplicationRelease = Pellarex.EstroAF.Core.VersionHelper.ReadApplicationRelease();
            Pellarex.EstroAF.Core.VersionHelper.ReadAppConfigReleaseDatabase(null);
            result.UpdateType = Pellarex.EstroAF.Core.VersionHelper.CheckVersions(result.ApplicationRelease, result.Release, false);
            // NeedUpdate is true for every comparison result except VersionEnum.Nothing.
            result.NeedUpdate = result.UpdateType != Pellarex.EstroAF.VersionEnum.Nothing;
            // The result is marked valid when at least one of the two release strings is not
            // blank.
            if (!string.IsNullOrWhiteSpace(result.Release) || !string.IsNullOrWhiteSpace(result.ApplicationRelease))
            {
                result.IsValid = true;
            }
            return result;
        }
    }
}
