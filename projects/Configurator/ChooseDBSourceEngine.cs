/*
 * Builds the DB source picker. The stored comma-separated selection is normalised, every DB source
 * of the current tenant is read from the database behind the AppConfig connection string, and each
 * source is marked selected when it appears in that selection.
 */
namespace Configurator
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Core = Pellarex.EstroAF.Core;

    public class ChooseDBSourceEngine : ModalEngineBase
    {
        private ChooseDBSourceEngine(string itemName) : base(itemName) { }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseDBSourceEntity entity = base.Read(param) as ChooseDBSourceEntity;
            List<string> selectedValues = new List<string>();
            string selectedValue = string.Empty;

            if(!string.IsNullOrEmpty(entity.SelectedDBSources))
            {
                // Trim and Replace strip every space, inner ones included, ToLower makes matching
                // case-insensitive, and RemoveEmptyEntries drops blanks. Example: " Db1, DB2,,"
                // gives db1 and db2.
                selectedValue = entity.SelectedDBSources.Trim().Replace(" ", "").ToLower();
                selectedValues = selectedValue.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, Core.UserContextCore.Current.IdTenant));
            db.ExecuteRead(table, "select DBSource, Description from DBSources Where IDTenant = @IDTenant", parameters);

            ObservableList<DisposableDB> availableValues = new ObservableList<DisposableDB>();
            // The keyword Tutte selects every source, but only when it is the whole selection;
            // "Tutte,db1" falls to the per-item branch, where tutte is just another name to look
            // for.
            if(selectedValue.Equals("Tutte".ToLower()))
            {
                foreach(DataRow row in table.Rows)
                    availableValues.Add(new DisposableDB()
                    {
                        DBSource = DataTableHelper.GetField<string>(row, "DBSource"),
                        Description = DataTableHelper.GetField<string>(row, "Description"),
                        IsSelected = TempTableColumnIsSelected.Selected
                    });
            }
            else
            {
                // Each source is selected when its lower-cased name is in the list; names in the
                // selection that match no row simply produce nothing.
                foreach(DataRow row in table.Rows)
                    availableValues.Add(new DisposableDB()
                    {
                        DBSource = DataTableHelper.GetField<string>(row, "DBSource"),
                        Description = DataTableHelper.GetField<string>(row, "Description"),
                        IsSelected = selectedValues.Contains(DataTableHelper.GetField<string>(row, "DBSource").ToLower()) ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected
                    });                
            }

            entity.AvailableDBSources = availableValues;
            return entity;
        }
    }
}
