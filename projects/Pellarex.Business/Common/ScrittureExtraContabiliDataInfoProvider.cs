/*
 * Reads the periodicity of an extra-accounting entry type from CRDTipoScrittureExtra into a
 * RigaScrittureExtraContSemplificata. Parameters must provide @codScritturaExtra.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe che consente di ottenere la periodicità di un tipo di scrittura extra contabile (CRDTipoScrittureExtra)
    /// </summary>
    public class ScrittureExtraContabiliDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(RigaScrittureExtraContSemplificata);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB db = DataDBFactory.DBCreate();
            // Only TipoPeriodicita is selected, so no other column of the entry type is available
            // to the mapped result.
            string sqlQuery = "SELECT TipoPeriodicita FROM CRDTipoScrittureExtra WHERE CodScritturaExtra = @codScritturaExtra ";

            return db.ExecuteRead<RigaScrittureExtraContSemplificata>(sqlQuery, Parameters);
        }
    }
}
