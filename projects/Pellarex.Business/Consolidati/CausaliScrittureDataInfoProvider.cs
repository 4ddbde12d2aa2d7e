/*
 * Reads one CNSCausali record, matched on CodCausale, using the parameters the caller placed on
 * the provider.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class CausaliScrittureDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CausaliScritture);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();

           

            // The caller's parameters are passed through unchanged, so they must contain one named
            // @CodCausale for this query to bind.
            var sqlQuery = @"SELECT * FROM CNSCausali WHERE CodCausale = @CodCausale";
            return dataBase.ExecuteRead<CausaliScritture>(sqlQuery.ToString(), parameters);
        }
    }
}
