/*
 * Stores and reads an ordered list of widget names per item name and current user in
 * SysUserWidgetSelection. GetUserSelection reads the current user's rows and returns the names
 * ordered by Position. SetUserSelection replaces the user's saved rows in one update: it loads
 * them, marks them deleted, then adds one row per selection.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex;

namespace Pellarex.EstroAF.AppConfigDAL
{
    /// <summary>
    /// UserWidgetSelectionDAL DAL
    /// </summary>    
    public class UserWidgetSelectionDAL : IUserWidgetSelectionDAL
    {
        public List<string> GetUserSelection(string itemName )
        {
            List<string> lstWidget = new List<string>();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("ItemName", DataType.String, itemName));
            param.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, "SELECT WidgetItemName, Position FROM SysUserWidgetSelection WHERE ItemName = @ItemName AND [UserName] = @UserName", param);
            if (dt.Rows.Count == 0)
            {
                // Reuses the same parameter collection and changes only the user. If this fallback
                // also finds no rows, the method returns an empty list.
                param["UserName"].Value = "SuperUser";
                dt = new DataTable();
                db.ExecuteRead(dt, "SELECT WidgetItemName, Position FROM SysUserWidgetSelection WHERE ItemName = @ItemName AND [UserName] = @UserName", param);
            }

            if (dt.Rows.Count > 0)
            {
                DataView dv = dt.DefaultView;
                // The query has no ORDER BY, so the view sorts by the stored Position. Rows with
                // positions 2, 0, 1 come back as the 0, 1, 2 names.
                dv.Sort = "Position ASC";
                lstWidget = dv.OfType<DataRowView>().Select(a => a.Row.Field<string>("WidgetItemName")).ToList();
            }
            return lstWidget;
        }

        private static List<string> GetDefaultWidgetList(string itemName)
        {
            return AppConfig.GetDefaultWidgets(itemName);
        }

        public bool SetUserSelection(string itemName, List<string> userSelections)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("ItemName", DataType.String, itemName));
            param.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, "SELECT * FROM SysUserWidgetSelection WHERE ItemName = @ItemName AND [UserName] = @UserName", param);

            // Delete marks each loaded row as Deleted but leaves it in the collection, so removing
            // rows during this loop does not break it.
            foreach (DataRow row in dt.Rows)
                row.Delete();

            // Positions are 0-based and follow list order, so ["A","B"] stores A=0 and B=1. An
            // empty list leaves only deletions.
            int position = 0;
            foreach (string selection in userSelections)
            {
                DataRow newRow = dt.NewRow();
                newRow["ItemName"] = itemName;
                newRow["WidgetItemName"] = selection;
                newRow["UserName"] = UserContext.Current.User;
                newRow["Position"] = position++;
                dt.Rows.Add(newRow);
            }

            db.ExecuteUpdate(dt, "SELECT * FROM SysUserWidgetSelection WHERE ItemName = @ItemName AND [UserName] = @UserName", param);
            return true;
        }
    }
}
