/*
 * Lets the user pick one column of a table whose CLR type fits a given set of DataType values.
 * Open resolves the card configuration by ResolveComponentKey and chooses either the main table or
 * a named slave's table. It also stores the current field and the wanted types, then shows the
 * dialog. When the window loads, an empty query reads the table schema on a pool thread, and the
 * columns are filtered and sorted. The list is then bound on the UI thread, with the current field
 * preselected if it is present. A pick, OK or Cancel sets FieldName and DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Logica di interazione per SelectFieldWindow.xaml
    /// </summary>
    public partial class SelectFieldWindow : SelectionWindowBase, IUIFieldEditor, IDesignerPropertyTypeEditorComponent
    {
        /// <summary>
        /// The table queried for its columns; Open sets it from the card or from
        /// card.Slaves[slave].
        /// </summary>
        private string tableName;
        private List<DataType> mDataTypes;
        private string mFieldName;

        #region Constructor

        public SelectFieldWindow()
        {
            InitializeComponent();

            Loaded += SelectFieldWindow_Loaded;
        }
        #endregion

        #region Properties
        public string FieldName { get { return mFieldName; } }

        /// <summary>
        /// Must be set before Open and before the window loads, since both use it to resolve
        /// services.
        /// </summary>
        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }

        /// <summary>
        /// Gives access, from inside the class, to the explicitly implemented ResolveComponentKey.
        /// </summary>
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return this; } }

        #endregion

        /// <summary>
        /// The fields are set before ShowDialog so the Loaded handler, which runs during
        /// ShowDialog, can use them.
        /// </summary>
        public void Open(string fieldName, string slave, List<DataType> dataTypes)
        {
            var card = EstroAFDesignerContext.Current.Resolve<IDesignerGetConfig>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey).GetCardConfig();

            tableName = card.TableName;
            if (!String.IsNullOrEmpty(slave))
            {
                tableName = card.Slaves[slave].TableName;
            }

            mFieldName = fieldName;
            mDataTypes = dataTypes;

            ShowDialog();
        }

        private void SelectFieldWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooked at once so the columns are read only the first time the window loads.
            this.Loaded -= SelectFieldWindow_Loaded;

            GetTableColumnNames((columns) =>
            {
                searchControl.ItemsSource = columns;
                searchControl.ItemSelected += SearchControl_ItemSelected;
                searchControl.FilterItem = FilterItems;

                // A field that is not in the filtered list is simply not preselected.
                if (!String.IsNullOrEmpty(mFieldName) && columns.Contains(mFieldName))
                {
                    searchControl.SelectedItem = mFieldName;
                }

            });
        }

        #region Events

        #region WindowBase

        /// <summary>
        /// A pick in the list closes the dialog at once with that column.
        /// </summary>
        private void SearchControl_ItemSelected(object sender, ItemSelectedArg e)
        {
            mFieldName = e.Item as string;
            DialogResult = true;
        }

        #endregion

        private void GetTableColumnNames(Action<List<string>> callback)
        {
            var scriptSqlEditor = EstroAFDesignerContext.Current.Resolve<ITestSQLEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);

            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // WHERE 1 = 0 returns no rows but still fills the DataTable's columns. A ] in the
                // name is doubled so it stays inside the brackets, so a]b becomes [a]]b], and a
                // null tableName gives [].
                var testSqlResult = scriptSqlEditor.Execute("SELECT TOP 1 * FROM [" + (tableName ?? String.Empty).Replace("]", "]]") + "] WHERE 1 = 0");

                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    // On error the message is shown and an empty list is bound, so the dialog
                    // still works but lists nothing.
                    if (testSqlResult.ErrorMessage == null)
                    {
                        callback(FilterColumn(testSqlResult.DataTable.Columns.OfType<DataColumn>()));
                    }
                    else
                    {
                        MessageBox.Show(testSqlResult.ErrorMessage.Text, "Recupero nomi dei campi");
                        callback(new List<string>());
                    }
                }, CancellationToken);
            });
        }

        /// <summary>
        /// Maps each column's CLR type to a DataType and keeps the column only if that type is in
        /// mDataTypes. Int16, Int32 and Int64 all count as Int, and any unlisted type, such as
        /// System.Single, maps to None and is dropped. For example, with mDataTypes {Int}, the
        /// columns Id (Int32) and Name (String) give [Id]. The result is sorted by name.
        /// </summary>
        private List<string> FilterColumn(IEnumerable<DataColumn> columns)
        {
            var retDataType = new List<string>();

            foreach (var col in columns)
            {
                var sqlDataType = DataType.None;

                switch (col.DataType.FullName)
                {
                    case "System.String":
                        sqlDataType = DataType.String;
                        break;
                    case "System.DateTime":
                        sqlDataType = DataType.Date;
                        break;
                    case "System.Boolean":
                        sqlDataType = DataType.Boolean;
                        break;
                    case "System.Int16":
                    case "System.Int32":
                    case "System.Int64":
                        sqlDataType = DataType.Int;
                        break;
                    case "System.Decimal":
                        sqlDataType = DataType.Decimal;
                        break;
                    case "System.Double":
                        sqlDataType = DataType.Double;
                        break;
                    default:
                        break;
                }

                if (sqlDataType != DataType.None && mDataTypes.Contains(sqlDataType))
                {
                    retDataType.Add(col.ColumnName);
                }
            }

            return retDataType.OrderBy(a => a).ToList();
        }
        #endregion

        #region Events

        #region Common

        /// <summary>
        /// Without a selection the button does nothing and the dialog stays open.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = searchControl.SelectedItem as String;
            if (selectedItem != null)
            {
                mFieldName = selectedItem;
                DialogResult = true;
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mFieldName = null;
            DialogResult = false;
        }

        #endregion

        #region SearchControl

        /// <summary>
        /// Case-insensitive substring match; an empty search text or an item that is not a string
        /// always passes.
        /// </summary>
        private Boolean FilterItems(String searchText, Object item)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                var text = item as String;
                if (text != null)
                {
                    return text.ToLower().Contains(searchText.ToLower());
                }
            }

            return true;
        }

        #endregion

        #endregion
    }
}
