/*
 * Reads one CNSTipiScritture record by its type code, using the parameters the caller supplied.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class TipiScrittureDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(TipiScritture);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();



            // The column is CodTipoScrittura, but the parameter name is @CodTipo, which is what
            // the caller must provide.
            var sqlQuery = @"SELECT *  FROM CNSTipiScritture WHERE CodTipoScrittura = @CodTipo";
            return dataBase.ExecuteRead<TipiScritture>(sqlQuery.ToString(), parameters);
        }
    }
}
