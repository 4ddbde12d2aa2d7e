/*
 * Reads one bank entry from STDABICAB, matched on CodAbi and CodCab together, so the Parameters
 * must carry both @codAbi and @codCab. Every column of the matching row is mapped into a Banca.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Tabelle
{
    public class BancaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            return DataDBFactory.DBCreate().ExecuteRead<Banca>("SELECT * FROM STDABICAB WHERE CodAbi = @codAbi AND CodCab = @codCab", Parameters);
        }

        protected override Type GetEDIType(string ediName)
        {
            return typeof(Banca);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
    }
}
