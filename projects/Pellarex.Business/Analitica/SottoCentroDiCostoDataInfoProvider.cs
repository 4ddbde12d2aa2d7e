/*
 * Loads a sub-center's code and description from ANASottoCentriCosto as a SottoCentroDiCosto,
 * keyed by @CodSottoCdc in Parameters. The type hooks return fixed answers regardless of their
 * name argument.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class SottoCentroDiCostoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(SottoCentroDiCosto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder strSql = new StringBuilder();

            // Only CodSottoCdc and Descrizione are selected, and Parameters must hold
            // @CodSottoCdc.
            strSql.Append(@"select CodSottoCdc,Descrizione from ANASottoCentriCosto where CodSottoCdc = @CodSottoCdc ");

            return DataDBFactory.DBCreate().ExecuteRead<SottoCentroDiCosto>(strSql.ToString(), this.Parameters);
        }
    }
}
