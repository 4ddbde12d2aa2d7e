/*
 * Loads a saved pivot layout (its name and settings) for one item and user from
 * SysPivotDataQueryDefinition. The filters on layout name and default flag are added only when the
 * caller supplies those parameters. Parameters must always carry @itemName and @userName.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
    public class PivotDataQueryDefinitionDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PivotDataQueryDefinition);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            query.Append("SELECT LayoutName, PivotSettings ");
            query.Append("FROM SysPivotDataQueryDefinition ");
            query.Append("WHERE ItemName  = @itemName AND UserName = @userName ");
            // Each optional clause is appended only when its parameter exists, so the SQL text and
            // the bound values stay in step. An absent parameter means no filter on that column.
            if (Parameters.FindByName("nomeVisualizzazione") != null)
                query.Append("AND LayoutName = @nomeVisualizzazione ");
            if (Parameters.FindByName("predefinito") != null)
                query.Append("AND IsDefault = @predefinito ");
            // Without the name or default filters, several layouts may match, and which one fills
            // the single result depends on ExecuteRead.
            return  db.ExecuteRead<PivotDataQueryDefinition>(query.ToString(), Parameters);
        }
        #endregion
    }
}
