/*
 * Reads VAT sectional numbering records from COGNumerazioniIva, passing the caller's Parameters
 * straight to each query. CreateEDI returns one sectional for a register type, year and sectional
 * code, and CreateEDIArray returns every sectional of a year.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;

namespace Pellarex.Common
{
    public class SezionaliIVADataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(SezionaliIVA);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataDB db = DataDBFactory.DBCreate();

            // Parameters must carry @tipoRegistro, @Anno and @sezionale. Only the listed columns
            // are read here, unlike the array query, which selects every column.
            string sql =
                @"SELECT SezionaleIva, IdNumerazione, TipoVentilazione, SoggettoFatturePA, SplitPayment, CodAttivita, UsaSezAutoftSpecifico, 
                                SezAutofatture, RegIvaMargineGlobale
                            FROM COGNumerazioniIva 
                            WHERE TipoRegIva = @tipoRegistro AND Anno = @Anno and SezionaleIva = @sezionale";

            SezionaliIVA ret = db.ExecuteRead<SezionaliIVA>(sql, Parameters);

            return ret;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(String entityName)
        {
            DataDB db = DataDBFactory.DBCreate();

            // Only @Anno is needed here. Each row becomes a SezionaliIVA before the list is turned
            // into an array.
            EntityDataInfoBase[] ret = db.ExecuteRead<List<SezionaliIVA>>("SELECT * FROM COGNumerazioniIva WHERE Anno = @Anno", Parameters).ToArray();

            return ret;
        }
    }
}
