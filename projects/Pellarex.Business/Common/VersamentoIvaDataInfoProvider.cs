/*
 * Reads the COGIvaVersamentiTesta rows whose IdVersamento matches the request and returns them as
 * an EsistenzaRecord, the same type that GetEDIType reports.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System.Text;

namespace Pellarex.Common
{
    public class VersamentoIvaDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Override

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
            StringBuilder lStr = new StringBuilder();

            lStr.Append("SELECT * FROM COGIvaVersamentiTesta ");
            lStr.Append("WHERE IdVersamento = @IdVersamento ");

            // Parameters passes through unchanged, so it must hold an IdVersamento entry for the
            // @IdVersamento placeholder; the value is bound as a parameter and is not joined into
            // the SQL text.
            return DataDBFactory.DBCreate().ExecuteRead<EsistenzaRecord>(lStr.ToString(), Parameters);
        }

        #endregion
    }
}
