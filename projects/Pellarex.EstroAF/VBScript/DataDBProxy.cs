/*
 * Lets scripts query and change data through the command invoker. Each data method packs its
 * arguments into a UICommand with a "Script_…" key and returns what the handler returns, cast to
 * DataTable where a table is expected. Parameter arrays from scripts are filtered down to
 * DataParameter objects, which scripts build with CreateDataParameter. GetField reads a row value
 * typed by its column.
 */
using Pellarex.EstroAF.CommandPattern;
using System.Data;
using System.Linq;

namespace Pellarex.EstroAF.VBScript
{
    public class DataDBProxy
    {
        UIManagerBase mMananger;
        UICommandInvoker mUICommandInvoker;
        public DataDBProxy(UIManagerBase manager, UICommandInvoker commandInvoker)
        {
            this.mMananger = manager;
            this.mUICommandInvoker = commandInvoker;
        }

        public DataTable GetDataTable(string sql)
        {
            // The hard cast passes null through but throws if the handler returns anything other
            // than a DataTable.
            return (DataTable)mUICommandInvoker.Execute(new UICommand()
            {
                Key = "Script_GetDataTable",
                Params = new object[] { sql }
            });
        }

        public DataTable GetDataTableWithParameters(string sql, object[] parameters)
        {
            var ps = new DataParameters();
            // A null or empty array gives an empty DataParameters. Elements that are not
            // DataParameter are dropped by OfType, so [p1, 5, p2] sends only p1 and p2. ExecuteSP
            // and ExecuteCommand filter the same way.
            if (parameters != null && parameters.Length > 0)
                ps = new DataParameters(parameters.OfType<DataParameter>().ToArray());

            return (DataTable)mUICommandInvoker.Execute(new UICommand()
            {
                Key = "Script_GetDataTableWithParameters",
                Params = new object[] { sql, ps }
            });
        }

        public void UpdateDataTable(DataTable dt, string sql)
        {
            mUICommandInvoker.Execute(new UICommand()
            {
                Key = "Script_UpdateDataTable",
                Params = new object[] { dt, sql }
            });
        }

        public object ExecuteSP(string storedprocedure, object[] parameters)
        {
            var ps = new DataParameters();
            if (parameters != null && parameters.Length > 0)
                ps = new DataParameters(parameters.OfType<DataParameter>().ToArray());
            return mUICommandInvoker.Execute(new UICommand()
            {
                Key = "Script_ExecuteSP",
                Params = new object[] { storedprocedure, ps }
            });
        }

        public void ExecuteCommand(string sql, object[] parameters)
        {
            var ps = new DataParameters();
            if (parameters != null && parameters.Length > 0)
                ps = new DataParameters(parameters.OfType<DataParameter>().ToArray());
            mUICommandInvoker.Execute(new UICommand()
            {
                Key = "Script_ExecuteCommand",
                Params = new object[] { sql, ps }
            });
        }

        public DataParameter CreateDataParameter(string parameter, int dataType, object value)
        {
            // The integer is cast to DataType without a range check, so an undefined number still
            // produces a DataParameter.
            return new DataParameter(parameter, (DataType)dataType, value);
        }

        public object GetField(DataRow row, string columnName)
        {
            // Reads the column's CLR type at run time and invokes
            // DataTableHelper.GetField<T>(DataRow, string) by reflection with that type; an Int32
            // column calls GetField<int>. An unknown column name makes Columns[...] return null,
            // and reading DataType then throws.
            var T = row.Table.Columns[columnName].DataType;
            return typeof(DataTableHelper).GetMethod("GetField", new System.Type[] { typeof(DataRow), typeof(string) }).MakeGenericMethod(T).Invoke(null, new object[] { row, columnName });
        }
    }
}
