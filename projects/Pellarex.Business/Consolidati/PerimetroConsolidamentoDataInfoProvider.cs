/*
 * Reads consolidation perimeter records from CNSPerimetroConsolidamento and maps them to
 * PerimetroConsolidamento. CreateEDI returns the record for one company, chosen by the caller's
 * @CodAzienda parameter, and CreateEDIArray returns every record. Each read opens its own database
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class PerimetroConsolidamentoDataInfoProvider : EntityDataInfoProviderBase 
    {        
        #region METODI ovveridden

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PerimetroConsolidamento);
        }

        /// <summary>
        /// No typed parameter entity is declared, so CreateEDI's only input is the base Parameters
        /// collection.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();

                     
            // The base Parameters are passed on unchanged, so they must supply @CodAzienda for
            // this WHERE clause.
            var sqlQuery = "SELECT * FROM CNSPerimetroConsolidamento WHERE CodAzienda = @CodAzienda";
            return dataBase.ExecuteRead<PerimetroConsolidamento>(sqlQuery.ToString(), parameters);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            var dataBase = EstroAF.DataDBFactory.DBCreate();
            var sqlQuery = "SELECT * FROM CNSPerimetroConsolidamento";
            // Reads the whole table with no filter and no parameters.
            return dataBase.ExecuteRead<List<PerimetroConsolidamento>>(sqlQuery.ToString()).ToArray();
        }

        #endregion
        
    }
}
