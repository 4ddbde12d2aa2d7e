/*
 * Dialog content that lets the user pick extra grid columns from the properties of a list's row
 * type. Init resolves the list's data source, takes a property descriptor from its first item or
 * from a newly created row, and builds mAvailableProperties from the simple-typed properties not
 * yet included plus action columns from the XAML definitions. After the host window first renders,
 * that list is bound to lstProperties. OK merges the selected entries into the XAML definitions as
 * Result, Cancel leaves Result null, and both set the parent's ChildResult. Init must run before
 * the window renders, because the binding and the helpers read the fields it fills.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Core.ClassExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using IEnumerable = System.Collections.IEnumerable;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for GridDesignerColumnSelector.xaml
    /// </summary>
    public partial class GridDesignerColumnSelector : UserControl, IDialogControl, IDisposable, IGridDesignerColumnSelector
    {
        /// <summary>
        /// Set by the hosting container; both buttons signal completion through its ChildResult.
        /// </summary>
        IResult IDialogControl.ParentContainer { get; set; }
        TextItem IDialogControl.Caption { get => new TextItem("Seleziona una o più colonne"); }

        /// <summary>
        /// Self-reference typed as the interface, so the explicitly implemented ParentContainer can
        /// be reached from instance code.
        /// </summary>
        private IDialogControl iDialogControl => this;

        /// <summary>
        /// XAML column definitions plus advanced columns, filled in Init; GetIsReadOnlyFromXaml,
        /// GetDescription, the action-column pass and the OK merge all read it.
        /// </summary>
        ColumnDefinitions mXamlDefinitionAndAdvancedColumn;
        private IEnumerable<PropertyDescriptor> mEntityPropertyDescriptor;
        private bool mDisposed;

        /// <summary>
        /// Candidate columns shown in lstProperties; BtnOk_Click reads IsSelected from this list,
        /// not from the ItemsSource built from it.
        /// </summary>
        private List<UserColumnDefinitionInfo> mAvailableProperties = new List<UserColumnDefinitionInfo>();
        /// <summary>
        /// Stays null after Cancel, so callers tell Cancel from OK by checking Result for null.
        /// </summary>
        private DataListViewCustomizationResult mColumnSelectorResult;
        /// <summary>
        /// Cancelled by either button, which stops the deferred population of lstProperties if it
        /// has not run yet.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();
        DataListViewCustomizationResult IGridDesignerColumnSelector.Result => mColumnSelectorResult;
        /// <summary>
        /// Infrastructure members of temp-table items that must never be offered as columns; they
        /// are matched by exact, case-sensitive name.
        /// </summary>
        private static string[] PropertiesToExclude = new string[] { nameof(AbstractTempTableItem.State),
                                                              nameof(AbstractTempTableItem.FromTemplate),
                                                              nameof(AbstractTempTableItem.Fields),
                                                              nameof(AbstractTempTableItem.Extensions),
                                                              "Input",
                                                              nameof(AbstractTempTableItem.IdColumn),
                                                              nameof(AbstractTempTableItem.TempTableColumnState),
                                                              nameof(AbstractTempTableItem.IsSelected),
                                                              nameof(AbstractTempTableItem.DisableStateChange)}; 

        public GridDesignerColumnSelector()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Resolves the data source, gets an ICustomTypeDescriptor for one row, and turns its
        /// properties into mAvailableProperties. Any exception is passed to exceptionCallback and
        /// then rethrown.
        /// </summary>
        void IGridDesignerColumnSelector.Init(IListBinding listControl, List<UIGridContainer> uiGridContainers, Action<Exception> exceptionCallback)
        {
            try
            {
                ICustomTypeDescriptor t = null;
                IList cv = null;
                object dataSource = null;

                var bindableControl = listControl as ItemsControl;


                // These definitions are used to skip columns that are already included and to
                // supply descriptions, widths and format names.
                var columnDefinitions = listControl.CloneCurrentDefinitions();
                mXamlDefinitionAndAdvancedColumn = listControl.GetXamlColumnDefinitionWithAdvancedColumn(uiGridContainers);


                // AutoProperty wins over PropertyPath, and PropertyPath wins over ItemsSource;
                // paths starting with "AutoDT[" skip the second branch.
                if (!string.IsNullOrEmpty(listControl.AutoProperty))
                {
                    var dc = bindableControl.DataContext.EvaluatePropertyPath<object>("Entity") as AbstractCardEntity;
                    if (dc != null)
                    {
                        string key = null;
                        if(listControl.AutoProperty.StartsWith("Entity.AutoSlaves1N["))
                        {
                            // Both forms reduce to the bare key: "Entity.AutoSlaves1N[Lines]" and
                            // "{Binding Entity.Lines}" each give "Lines".
                            key = listControl.AutoProperty.Replace("Entity.AutoSlaves1N[", "").Replace("]", "");
                        }
                        else
                        {
                            key = listControl.AutoProperty.Replace("{Binding Entity.", "").Replace("}", "");
                        }

                        dataSource = dc.AutoSlaves1N[key];
                    }
                }
                else if (bindableControl.DataContext != null && !string.IsNullOrEmpty(listControl.PropertyPath) && !listControl.PropertyPath.StartsWith("AutoDT["))
                {
                    dataSource = bindableControl.DataContext.EvaluatePropertyPath<object>(listControl.PropertyPath);
                }
                else if (bindableControl is ItemsControl)
                {
                    dataSource = (bindableControl as ItemsControl).ItemsSource;
                }

                // An IListSource such as a DataTable supplies its list through GetList; a plain
                // IList is used as is.
                var listSource = dataSource as IListSource;

                if (listSource != null)
                {
                    cv = listSource.GetList();
                }
                else if (dataSource is IList list)
                {
                    cv = list;
                }
                else
                {
                    // A null data source also ends up here, because it matches neither branch.
                    throw new Exception("Sorgente dati non valida");
                }

                if (cv != null)
                {
                    // Only the first item is needed; its descriptor stands for every row.
                    var en = cv.GetEnumerator();
                    while (en.MoveNext())
                    {
                        t = en.Current as ICustomTypeDescriptor;
                        break;
                    }

                    // An empty list has no first item, so a blank row is created to read the
                    // properties from.
                    if (t == null)
                    {
                        if (dataSource is IList sourceList)
                        {
                            t = Activator.CreateInstance(TypeHelper.GetRowType(sourceList)) as ICustomTypeDescriptor;
                        }
                        else if (dataSource is IPagedData pd)
                        {
                            if (pd.ListItemType == typeof(DataRow) && pd.DataTable != null && pd.DataTable.Rows.Count == 0)
                            {
                                // Clone copies only the schema, and AddNew on its view gives a
                                // DataRowView whose descriptor lists the table's columns, without
                                // touching the original table.
                                t = pd.DataTable.Clone().DefaultView.AddNew();
                            }
                            else
                            {
                                t = Activator.CreateInstance(pd.ListItemType) as ICustomTypeDescriptor;
                            }
                        }

                    }


                }


                if (t == null)
                {
                    throw new Exception("Il dato non supporta ICustomTypeDescriptor");
                }

                mEntityPropertyDescriptor = t.GetProperties().OfType<PropertyDescriptor>();

                // The "N°" column of DataRow-based sources is left out of the candidates.
                if (t is DataRowView)
                {
                    var prop = mEntityPropertyDescriptor.FirstOrDefault(a => a.Name == "N°");
                    if (prop != null)
                    {
                        mEntityPropertyDescriptor = mEntityPropertyDescriptor.Except(new[] { prop });
                    }
                }

                var allPropers = GetUserColumnDefinitionInfoList(columnDefinitions, mEntityPropertyDescriptor);

                // Every entry built here has IsVisible true, so all share the key "0" and the
                // stable OrderBy keeps the Property order from GetUserColumnDefinitionInfoList;
                // hidden entries would follow, ordered by "1" plus Description.
                mAvailableProperties = allPropers.OrderBy(a => a.IsVisible ? "0" : "1" + a.Description).ToList();

                lstProperties.IsDataBindingInitialized = true;

            }
            catch (Exception ex)
            {
                exceptionCallback?.Invoke(ex);
                // Rethrown after the callback, so the caller still sees the failure.
                throw;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                BtnOk.Click += BtnOk_Click;
                BtnCancel.Click += BtnCancel_Click;

                // Population of the list is deferred until the window has first rendered; this
                // needs the control to be hosted in a Window when the template is applied.
                Window.GetWindow(this).ContentRendered += W_ContentRendered;
            }
        }

        private void W_ContentRendered(object sender, EventArgs e)
        {
            // Unsubscribed at once so the list is filled only once, even if the window renders
            // again.
            Window.GetWindow(this).ContentRendered -= W_ContentRendered;
            // The token lets OK or Cancel prevent this deferred assignment if they run first.
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                lstProperties.ItemsSource = new ObservableList<UserColumnDefinitionInfo>(mAvailableProperties);
            }, mCancellationTokenSource.Token);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Cancels any pending population before the result is built.
            mCancellationTokenSource.Cancel();
            var selectedProperties = mAvailableProperties.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
            // Selected entries are merged into the XAML and advanced definitions to form the final
            // column set.
            mColumnSelectorResult = new DataListViewCustomizationResult { SelectedColumns = mXamlDefinitionAndAdvancedColumn.Merge(selectedProperties) };
            // Signals the parent container that the dialog is done; Cancel does the same, so
            // Result is what tells them apart.
            iDialogControl.ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Marks XAML definitions whose Property appears in the selection as included, builds new
        /// definitions for the remaining selected properties, and returns the union sorted by
        /// Property. existingOrPredefined is a deferred query, so it is evaluated again each time
        /// it is enumerated.
        /// </summary>
        private List<AbstractDefinition> MergeXamlDefinitionAndUserSelection(ColumnDefinitions xamlColumnDefinition, IEnumerable<ColumnDefintionInfo> selectedProperties)
        {
            var existingOrPredefined = xamlColumnDefinition.Where(a => selectedProperties.FirstOrDefault(b => a.Property == b.Property) != null);

            foreach (var o in existingOrPredefined)
            {
                o.Include = true;
            }

            return ColumnDefinitionBuilder.CreateDefinitions(selectedProperties.Cast<ColumnDefintionInfo>().Where(a => existingOrPredefined.FirstOrDefault(b => b.Property == a.Property) == null).ToList(), true).Union(existingOrPredefined).OrderBy(a => a.Property).ToList();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mCancellationTokenSource.Cancel();
            mColumnSelectorResult = null;
            iDialogControl.ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Offers value-type and string properties that are not excluded and not already included
        /// in the current definitions (name compared case-insensitively), then adds action columns
        /// from the XAML definitions whose name is absent from the current definitions whatever
        /// their Include flag. Both kinds start unselected, visible and marked CustomNotExisting,
        /// and the result is sorted by Property.
        /// </summary>
        private List<UserColumnDefinitionInfo> GetUserColumnDefinitionInfoList(ColumnDefinitions colDefinitions, IEnumerable<PropertyDescriptor> entityPropertyDescriptor)
        {
            var list = new List<UserColumnDefinitionInfo>();
            var l = entityPropertyDescriptor.Where(a => a.PropertyType.IsValueType || a.PropertyType == typeof(string) || a.PropertyType == typeof(DateTime)).Where(b => !PropertiesToExclude.Contains(b.Name) && colDefinitions.FirstOrDefault(c => c.Property.ToLower() == b.Name.ToLower() && c.Include) == null).Select(a => new UserColumnDefinitionInfo { Property = a.Name, Type = GetColumnType(a.PropertyType), IsVisible = true, IsSelected = TempTableColumnIsSelected.Unselected, Description = GetDescription(a.Name, colDefinitions), CharNumber = GetCharNumber(a.Name, colDefinitions), IsReadOnly = GetIsReadOnlyFromXaml(a.Name), ChangeType = ChangeTypeEnum.CustomNotExisting, FormatInfoName = GetFormatInfoName(a, colDefinitions) }).ToList();
            list.AddRange(l);

            var al = new List<UserColumnDefinitionInfo>();
            foreach (var actionDef in mXamlDefinitionAndAdvancedColumn.Where(a => a is ActionDefinition))
            {
                if (colDefinitions.FirstOrDefault(a => a.Property.ToLower() == actionDef.Property.ToLower()) == null)
                {
                    al.Add(new UserColumnDefinitionInfo { Property = actionDef.Property, Type = ColumnType.ActionDefinition, IsVisible = true, IsSelected = TempTableColumnIsSelected.Unselected, Description = actionDef.Description, CharNumber = actionDef.CharNumber, IsReadOnly = actionDef.IsReadOnly, ChangeType = ChangeTypeEnum.CustomNotExisting, FormatInfoName = null });
                }
            }

            list.AddRange(al);

            return list.OrderBy(a => a.Property).ToList();
        }

        /// <summary>
        /// A numeric definition's FormatInfo name comes first, then its FormatInfoName, and
        /// otherwise the name derived from the property type.
        /// </summary>
        private string GetFormatInfoName(PropertyDescriptor pinfo, ColumnDefinitions colDefinitions)
        {
            var col = colDefinitions.FirstOrDefault(a => a.Property.ToLower() == pinfo.Name.ToLower());
            if (col != null)
            {
                if (col is AbstractNumericDefinition nc)
                {
                    if (nc.FormatInfo != null)
                    {
                        return nc.FormatInfo.Name;
                    }
                    else if (!string.IsNullOrEmpty(nc.FormatInfoName))
                    {
                        return nc.FormatInfoName;
                    }
                }
            }

            return pinfo.PropertyType.GetFormatInfoName();
        }

        /// <summary>
        /// Read-only comes from the XAML definition matched case-insensitively; properties without
        /// one are editable.
        /// </summary>
        private bool GetIsReadOnlyFromXaml(string name)
        {
            var name_lower = name.ToLower();
            var col = mXamlDefinitionAndAdvancedColumn.FirstOrDefault(a => a.Property.ToLower() == name_lower);
            if (col != null)
            {
                return col.IsReadOnly;
            }

            return false;
        }

        /// <summary>
        /// An exact-name match in the current definitions is tried first, then the XAML
        /// definitions, and otherwise a header built from the property name.
        /// </summary>
        private string GetDescription(string propertyName, ColumnDefinitions mCurrentDefinitions)
        {
            var col = mCurrentDefinitions.FirstOrDefault(c => c.Property == propertyName);
            if (col != null)
            {
                return col.Description;
            }
            else
            {
                col = mXamlDefinitionAndAdvancedColumn.FirstOrDefault(c => c.Property == propertyName);
                if (col != null)
                {
                    return col.Description;
                }

                return GridColumn.PrepareHeader(propertyName);
            }
        }

        /// <summary>
        /// Width comes from a matching definition, otherwise it is derived from the property name.
        /// </summary>
        private int GetCharNumber(string propertyName, ColumnDefinitions definitions)
        {
            var col = definitions.FirstOrDefault(c => c.Property == propertyName);
            if (col != null)
                return col.CharNumber;
            return propertyName.GetCharNumber();
        }

        /// <summary>
        /// Maps the CLR type to a database column type and from that to a grid ColumnType.
        /// </summary>
        public ColumnType GetColumnType(Type propertyType)
        {
            return DBHelper.GetDbColumnType(propertyType).GetColumnType();
        }

        /// <summary>
        /// The flag makes repeated Dispose calls do nothing; handlers are detached before each
        /// control is disposed, and the list's ItemsSource is cleared before the list itself.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (!mDisposed)
            {
                mDisposed = true;
                BtnCancel.Click -= BtnCancel_Click;
                BtnCancel.Dispose();
                BtnOk.Click -= BtnOk_Click;
                BtnOk.Dispose();
                lstProperties.ItemsSource = null;
                lstProperties.Dispose();

                mXamlDefinitionAndAdvancedColumn = null;
                mEntityPropertyDescriptor = null;

                this.VisualTreeRemoveAllEventHandlers();
                BindingOperations.ClearAllBindings(this);
            }
        }
    }
}
