/*
 * Reads the SezionaliContabili numbering for one fiscal year and sezionale from
 * COGNumerazioniContabili.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class SezionaliContabiliDataInfoProvider: EntityDataInfoProviderBase
    {
        #region Metodi protetti

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(SezionaliContabili);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Both @Esercizio and @sezionale must be in Parameters, and SELECT * maps all columns
            // onto SezionaliContabili.
            return DataDBFactory.DBCreate().ExecuteRead<SezionaliContabili>("SELECT * FROM COGNumerazioniContabili WHERE CodEsercizio = @Esercizio and Sezionale = @sezionale", Parameters);
        }

        #endregion
    }
}
