/*
 * Builds the group picker. The stored comma-separated selection of group codes is normalised,
 * every group of the current tenant is read from the database behind the AppConfig connection
 * string, and each group is marked selected when its code appears in that selection.
 */
namespace Configurator
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Core = Pellarex.EstroAF.Core;

    public class ChooseGroupEngine : ModalEngineBase
    {
        private ChooseGroupEngine(string itemName) : base(itemName) { }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseGroupEntity entity = base.Read(param) as ChooseGroupEntity;
            List<string> selectedValues = new List<string>();
            string selectedValue = string.Empty;

            if(!string.IsNullOrEmpty(entity.SelectedGroups))
            {
                // All spaces are removed, the text is lower-cased and empty entries are dropped.
                // Example: "G1 , g2,," gives g1 and g2, so matching ignores case and spacing.
                selectedValue = entity.SelectedGroups.Trim().Replace(" ", "").ToLower();
                selectedValues = selectedValue.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, Core.UserContextCore.Current.IdTenant));
            db.ExecuteRead(table, "select CodGroup, Description from Groups where IDTenant = @IDTenant", parameters);

            ObservableList<DisposableGroup> availableValues = new ObservableList<DisposableGroup>();
            // The select-all keyword is the lower-cased text that TextItem returns for Tutti, not
            // a fixed literal as in the DB source picker. It only applies when it is the entire
            // selection.
            if (selectedValue.Equals(new TextItem("Tutti", -1).Text.ToLower()))
            {
                foreach (DataRow row in table.Rows)
                    availableValues.Add(new DisposableGroup()
                    {
                        CodGroup = DataTableHelper.GetField<string>(row, "CodGroup"),
                        Description = DataTableHelper.GetField<string>(row, "Description"),
                        IsSelected = TempTableColumnIsSelected.Selected
                    });
            }
            else
            {
                // A group is selected when its lower-cased code is in the list; codes in the
                // selection that match no row are ignored.
                foreach (DataRow row in table.Rows)
                    availableValues.Add(new DisposableGroup()
                    {
                        CodGroup = DataTableHelper.GetField<string>(row, "CodGroup"),
                        Description = DataTableHelper.GetField<string>(row, "Description"),
                        IsSelected = selectedValues.Contains(DataTableHelper.GetField<string>(row, "CodGroup").ToLower()) ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected
                    });
            }

            entity.AvailableGroups = availableValues;
            return entity;
        }
    }
}
