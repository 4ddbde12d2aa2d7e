/*
 * Reads a journal entry header by IdPrimaNota: CreateEDI selects the matching COGPrimeNoteTeste
 * row with SELECT * and maps it onto an EsistenzaRecord, the type GetEDIType reports to the
 * framework.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Common
{
    /// <summary>
    /// Reads the journal entry header for IdPrimaNota into an EsistenzaRecord rather than a full
    /// journal entity.
    /// </summary>
    public class PrimaNotaDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Metodi protetti

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(EsistenzaRecord);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append("SELECT * FROM COGPrimeNoteTeste WHERE IdPrimaNota = @IdPrimaNota ");
            DataDB dataDB = DataDBFactory.DBCreate();
            return dataDB.ExecuteRead<EsistenzaRecord>(sbSQL.ToString(), Parameters);
        }

        #endregion
    }
}
