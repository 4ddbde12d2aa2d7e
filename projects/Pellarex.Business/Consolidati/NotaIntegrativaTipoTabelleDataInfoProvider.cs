/*
 * Reads one table-type header from CNSNotaIntegrativaTipoTabelleTeste and then its row
 * definitions, both keyed by @IdTipoTabella.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class NotaIntegrativaTipoTabelleDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(NotaIntegrativaTipoTabelle);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;

            var dataBase = DataDBFactory.DBCreate();

            var sqlQuery = @"SELECT *  FROM CNSNotaIntegrativaTipoTabelleTeste WHERE IdNITipoTabella = @IdTipoTabella";

            // The header is read first because the rows are then attached to it through SetRighe.
            var checkList = dataBase.ExecuteRead<NotaIntegrativaTipoTabelle>(sqlQuery.ToString(), parameters);

            // The query text is swapped, but the same caller parameters are reused, so they must
            // carry @IdTipoTabella.
            sqlQuery = @"SELECT *  FROM CNSNotaIntegrativaTipoTabelleRighe WHERE IdNITipoTabella = @IdTipoTabella";

            checkList.SetRighe(dataBase.ExecuteRead<List<RigaTipoTabelle>>(sqlQuery.ToString(), parameters));

            return checkList;
        }
    }
}
