/*
 * Loads the consolidation-perimeter record restricted to companies with TipoAzienda = 1. Reading
 * several items is delegated to the base class.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class PerimetroConsolidamentoAggregataDataInfoProvider : EntityDataInfoProviderBase 
    {        
        #region METODI ovveridden

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PerimetroConsolidamento);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();

                     
            // The filter is a fixed literal and refers to no parameter. The caller's Parameters
            // are still passed along but play no part in the selection.
            var sqlQuery = "SELECT * FROM CNSPerimetroConsolidamento WHERE TipoAzienda = 1";
            return dataBase.ExecuteRead<PerimetroConsolidamento>(sqlQuery.ToString(), parameters);
        }

        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return base.CreateEDIArray(entityName);
        }


        #endregion
        
    }
}
