/*
 * Edits one auto slave definition (table name, row key and row number) read from a source string,
 * then merges it into the definition list the caller passed in. Open resolves an editor service
 * with ResolveComponentKey, reads the entity on a worker thread and binds it as DataContext on the
 * UI thread while the dialog is shown modally. The table and column pickers query the database
 * structure on worker threads and show a list through DesignerWindowManager, writing the choice
 * back into the bound entity. On OK the entity either overwrites the definition with the same
 * table name, ignoring case, or is appended, and its State is set to match. ResolveComponentKey
 * must be set before Open, because every service and window manager here is resolved with it.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class ScriptAutoSlave1NSourceWindow : SelectionWindowBase, IUIAutoSlave1NSourceEditor, IDesignerPropertyTypeEditorComponent
    {
        /// <summary>
        /// The caller's own list, stored by reference: BtnOk_Click updates or appends entries in
        /// it, so the caller sees the change once the dialog closes.
        /// </summary>
        private List<ScriptAutoSlave1NEntity> mSlave1NDefinition;
        private ISlave1NSourceEditor mDAL;

        /// <summary>
        /// Set to the edited entity on OK and to null on Cancel, for the caller to read after
        /// ShowDialog returns.
        /// </summary>
        public ScriptAutoSlave1NEntity SourceEntity { get; private set; }
        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }
        /// <summary>
        /// Gives the class a typed view of itself so it can read the explicitly implemented
        /// ResolveComponentKey.
        /// </summary>
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return (IDesignerPropertyTypeEditorComponent)this; } }

        public ScriptAutoSlave1NSourceWindow(Window owner, List<ScriptAutoSlave1NEntity> autoSlaveDefinitions) : base()
        {
            InitializeComponent();

            this.mSlave1NDefinition = autoSlaveDefinitions;
            this.Owner = owner;
            this.Loaded += Slave1NSourceWindow_Loaded;
        }

        public void Open(string source)
        {
            // The key is read here, so it has to be assigned before Open is called.
            mDAL = EstroAFDesignerContext.Current.Resolve<ISlave1NSourceEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
            // The read runs off the UI thread and ShowDialog below follows at once, so the window
            // can appear, and Loaded can fire, before DataContext is set.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                ScriptAutoSlave1NEntity sourceEntity = mDAL.ReadAutoSlave1NSource(source);
                this.Dispatcher.SafeInvoke(() =>
                {
                    DataContext = sourceEntity;
                }, this.CancellationToken);
            });
            ShowDialog();
        }
        private void Slave1NSourceWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the focus step run only on the first load.
            this.Loaded -= Slave1NSourceWindow_Loaded;
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                tbxTable.Focus();
            }, this.CancellationToken);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // DataContext is read here on the UI thread because WPF dependency properties cannot
            // be read from the worker thread that follows.
            ScriptAutoSlave1NEntity sourceEntity = (ScriptAutoSlave1NEntity)DataContext;
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                SourceEntity = sourceEntity;

                // Matching is by table name after ToLower on both sides, so an edited "Orders"
                // replaces an existing "ORDERS" entry instead of adding a second one.
                ScriptAutoSlave1NEntity del = mSlave1NDefinition.FirstOrDefault(a => a.TableName.ToLower() == sourceEntity.TableName.ToLower());
                if (del != null)
                {
                    // The existing list entry keeps its identity and receives the edited values,
                    // while the Modified state is set on the edited entity, which is what
                    // SourceEntity exposes.
                    EntityMapper.Copy(sourceEntity, del);
                    sourceEntity.State = EntityState.Modified;
                }
                else
                {
                    // A table not yet in the list gets the edited entity itself appended, marked
                    // Added.
                    mSlave1NDefinition.Add(sourceEntity);
                    sourceEntity.State = EntityState.Added;
                }
                // DialogResult is set back on the UI thread only after the list has been updated,
                // and setting it closes the modal dialog.
                this.Dispatcher.SafeInvoke(() =>
                {
                    DialogResult = true;
                }, this.CancellationToken);
            });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves the definition list untouched.
            SourceEntity = null;
            DialogResult = false;
        }

        private void cbxIdRiga_Unchecked(object sender, RoutedEventArgs e)
        {
            // The pattern match skips the reset when no entity is bound yet, for example before
            // the read in Open has finished.
            if (DataContext is ScriptAutoSlave1NEntity sourceEntity)
                sourceEntity.RowKey = "";
        }

        private void btnSelectTable_Click(object sender, RoutedEventArgs e)
        {
            DBStructInfoService dbDAL = new DBStructInfoService(this.Owner as CommandPattern.IUICommandReceiver);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    // The table list is fetched on the worker thread; a null or empty list shows
                    // no picker and changes nothing.
                    List<string> tableList = dbDAL.GetTables();
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        if (tableList != null && tableList.Count > 0)
                        {
                            DesignerWindowManager designerWindowManager = new DesignerWindowManager(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                            string tableName = designerWindowManager.ShowList(tableList);
                            // A null or empty choice from the picker leaves the current TableName
                            // as it was.
                            if (!string.IsNullOrEmpty(tableName))
                            {
                                ((ScriptAutoSlave1NEntity)DataContext).TableName = tableName;
                            }
                        }
                    }, this.CancellationToken);
                }
                catch (Exception ex)
                {
                    // Any failure while fetching tables is reported in a message box on the UI
                    // thread.
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        MessageBox.Show(ExceptionHelper.ToString(ex), "Recupero elenco dei valori");
                    }, CancellationToken);
                }
            }, this.CancellationToken);
        }

        private void btnSelectIdRiga_Click(object sender, RoutedEventArgs e)
        {
            ScriptAutoSlave1NEntity sourceEntity = (ScriptAutoSlave1NEntity)DataContext;
            // The table name is taken at click time, so the offered columns belong to the table
            // selected at that moment.
            string tableName = sourceEntity.TableName;
            // Both the row key and row number pickers offer only the integer columns accepted by
            // FilterColumnByType.
            SelectFromValues(tableName, FilterColumnByType, (value) =>
            {
                if (!string.IsNullOrEmpty(value))
                {
                    sourceEntity.RowKey = value;
                }
            });
        }
        private void btnSelectNrRiga_Click(object sender, RoutedEventArgs e)
        {
            ScriptAutoSlave1NEntity sourceEntity = (ScriptAutoSlave1NEntity)DataContext;
            string tableName = sourceEntity.TableName;
            SelectFromValues(tableName, FilterColumnByType, (value) =>
            {
                if (!string.IsNullOrEmpty(value))
                {
                    sourceEntity.RowNumber = value;
                }
            });
        }
        /// <summary>
        /// Only signed 16, 32 and 64 bit integer columns pass; a decimal, string or unsigned column
        /// is left out.
        /// </summary>
        private bool FilterColumnByType(FieldColumnInfo fieldColumnInfo)
        {
            return fieldColumnInfo.ColumnType == typeof(Int16) ||
                   fieldColumnInfo.ColumnType == typeof(Int32) ||
                   fieldColumnInfo.ColumnType == typeof(Int64);
        }
        /// <summary>
        /// Reads the table's columns on a worker thread, keeps those the filter accepts, sorts
        /// their names and shows them in a list on the UI thread, passing the choice to the
        /// callback; a table with no columns shows nothing and never calls the callback.
        /// </summary>
        private void SelectFromValues(string tableName, Func<FieldColumnInfo, bool> filterColumnByType, Action<string> callback)
        {
            DBStructInfoService dbDAL = new DBStructInfoService(this.Owner as CommandPattern.IUICommandReceiver);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                List<FieldColumnInfo> columnList = dbDAL.GetColumns(tableName);
                if (columnList != null && columnList.Count > 0)
                {
                    // The filter can leave this list empty, and the picker is still shown in that
                    // case.
                    List<string> values = columnList.Where(a => filterColumnByType.Invoke(a)).Select(a => a.Name).OrderBy(a => a).ToList();
                    DesignerWindowManager windowManager = new DesignerWindowManager(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        callback.Invoke(windowManager.ShowList(values));
                    }, CancellationToken);
                }
            }, this.CancellationToken);
        }
    }
}
