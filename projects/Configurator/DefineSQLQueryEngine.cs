/*
 * Handles the ImportStandardSQL action of the SQL query dialog: it loads the standard query stored
 * in DataListInfo for the entity's ItemName and returns it under the Query key.
 */
namespace Configurator
{
    using System.Data;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    public class DefineSQLQueryEngine : ModalEngineBase
    {
        private DefineSQLQueryEngine(string itemName) : base(itemName) { }

        protected override ResultEntity Action(string actionName)
        {
            DefineSQLQueryEntity entity = mEntity as DefineSQLQueryEntity;
            switch(actionName)
            {
                case "ImportStandardSQL":


                    DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
                    DataTable table = new DataTable();
                    DataParameter parameter = new DataParameter("ItemName", DataType.String, entity.ItemName);
                    // DetailMode picks the SqlDetail column instead of Sql; both are aliased to
                    // Query, so the reading below is the same either way.
                    if(entity.DetailMode)
                        db.ExecuteRead(table, "select [SqlDetail] as Query from dbo.DataListInfo where ItemName = @ItemName", parameter);
                    else
                        db.ExecuteRead(table, "select [Sql] as Query from dbo.DataListInfo where ItemName = @ItemName", parameter);

                    // Only the first matching row is used; with no row, the query becomes an empty
                    // string rather than keeping its previous value.
                    if(table.Rows.Count > 0)
                    {
                        entity.Query = DataTableHelper.GetField<string>(table.Rows[0], "Query");
                        // Line breaks are removed, not replaced, so the query comes back on a
                        // single line.
                        entity.Query = entity.Query.Replace("\n", "");
                        entity.Query = entity.Query.Replace("\r", "");
                    }
                    else
                        entity.Query = string.Empty;

                    // The query is both stored on the entity and returned in Data under the Query
                    // key.
                    ResultEntity result = new ResultEntity();
                    result.Data.Add("Query", entity.Query);

                    return result;
            }

            // Any other action name returns null.
            return null;
        }
    }
}
