/*
 * Reads a quote row from ANAPreventiviCommessa by @IdPreventivo into a Preventivo. The entity type
 * is fixed and no generic parameter type is reported, whatever name is passed.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class PreventivoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Preventivo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            StringBuilder strSql = new StringBuilder();

            // CodCommessa is the only column selected, so it is the only value read from the
            // database for the Preventivo. @IdPreventivo must be present in Parameters.
            strSql.Append(@"SELECT CodCommessa FROM ANAPreventiviCommessa WHERE IdPreventivo = @IdPreventivo ");

            return DataDBFactory.DBCreate().ExecuteRead<Preventivo>(strSql.ToString(), this.Parameters);
        }
    }
}
