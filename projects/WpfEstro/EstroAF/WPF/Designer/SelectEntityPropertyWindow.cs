/*
 * Lets the user pick one property name from an entity type, or from the type behind one of its
 * properties, and returns the choice through EntityPropertyName. Open stores the inputs and then
 * shows the window modally. The Loaded handler builds the candidate list from those inputs, feeds
 * it to the search control with a text filter, and preselects the current value. OK keeps the
 * selected name and Cancel clears it.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class SelectSlaveEntity
    {
        public string SlaveName { get; set; }
        public string TableName { get; set; }
    }

    /// <summary>
    /// SelectEntityPropertyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectEntityPropertyWindow : SelectionWindowBase, IUIEntityPropertyEditor, IDesignerPropertyTypeEditorComponent
    {
        string mEntityPropertyName;
        List<DataType> mDataTypes;
        string mSlave;
        Type mEntityType;

        public string EntityPropertyName { get => mEntityPropertyName; }

        public string ResolveComponentKey { get; set; }

        public SelectEntityPropertyWindow()
        {
            InitializeComponent();
            Loaded += SelectEntityPropertyWindow_Loaded;
        }

        /// <summary>
        /// The fields must be set before ShowDialog, because the Loaded handler that runs during
        /// ShowDialog reads them to build the list.
        /// </summary>
        public void Open(string field, string slave, Type entityType, List<DataType> dataType)
        {
            mEntityPropertyName = field;
            mSlave = slave;
            mDataTypes = dataType;
            mEntityType = entityType;
            ShowDialog();
        }

        private void SelectEntityPropertyWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means the list is built only on the first load.
            Loaded -= SelectEntityPropertyWindow_Loaded;
            List<string> list = GetEntityProperties();
            searchControl.ItemsSource = list;
            searchControl.FilterItem = FilterItems;
            // The current name is preselected only if it survived the filtering; otherwise nothing
            // is selected.
            if (!string.IsNullOrEmpty(mEntityPropertyName) && list.Contains(mEntityPropertyName))
            {
                searchControl.SelectedItem = mEntityPropertyName;
            }
        }

        /// <summary>
        /// Does a case-insensitive substring match, so "cod" matches "ItemCode". An empty search
        /// text or a non-string item always passes.
        /// </summary>
        bool FilterItems(string searchText, object item)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                string s = item as string;
                if (s != null)
                {
                    return s.ToLower().Contains(searchText.ToLower());
                }
            }
            return true;
        }

        /// <summary>
        /// With no entity type the result is empty. Without a slave name, the entity's own
        /// properties are used.
        /// </summary>
        List<string> GetEntityProperties()
        {
            List<string> list = new List<string>();
            if (mEntityType != null)
            {
                if (string.IsNullOrEmpty(mSlave))
                {
                    list.AddRange(FilterPropertyByDataType(ReflectionHelper.GetProperties(mEntityType)));
                }
                else
                {
                    PropertyInfo propInfo = ReflectionHelper.GetProperty(mEntityType, mSlave, -1);
                    if (propInfo != null)
                    {
                        // For a generic enumerable such as List<OrderRow>, the properties come
                        // from its first generic argument, OrderRow. Otherwise they come from the
                        // property's own type. If the property is not found, the list stays empty.
                        if (typeof(IEnumerable).IsAssignableFrom(propInfo.PropertyType) && propInfo.PropertyType.IsGenericType)
                        {
                            list.AddRange(FilterPropertyByDataType(ReflectionHelper.GetProperties((propInfo.PropertyType.GetGenericArguments()[0]))));
                        }
                        else
                        {
                            list.AddRange(FilterPropertyByDataType(ReflectionHelper.GetProperties(propInfo.PropertyType)));
                        }
                    }
                }
            }

            // Names are returned in alphabetical order.
            return list.OrderBy(a => a).ToList();
        }

        private IEnumerable<string> FilterPropertyByDataType(List<PropertyInfo> list)
        {
            // Keeps only value-type and string properties, drops the three state types, and keeps
            // a property only if its mapped database column type is in the allowed list. It yields
            // names, not PropertyInfo objects.
            return list.Where(a => (a.PropertyType.IsValueType || a.PropertyType == typeof(string))
                && a.PropertyType != typeof(EntityState) && a.PropertyType != typeof(CardEntityState) && a.PropertyType != typeof(TempTableColumnIsSelected)
                && mDataTypes.Contains(DBHelper.GetDbColumnType(a.PropertyType))).Select(b => b.Name);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK does nothing and the dialog stays open.
            string s = searchControl.SelectedItem as string;
            if (s != null)
            {
                mEntityPropertyName = s;
                DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the name lets the caller see null after a cancel.
            mEntityPropertyName = null;
            DialogResult = false;
        }
    }
}
