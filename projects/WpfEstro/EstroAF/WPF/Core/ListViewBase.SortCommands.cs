/*
 * Builds the grid's column definitions from the columns declared in XAML, and drives the list's
 * context menu. When the menu opens, the code finds the column under the pointer, adds the
 * copy/paste and sort entries, and sends each chosen command through CommandExecuted by its name.
 * Sorting takes one of two paths: an asynchronous request to PagerSource when one is set, or
 * ApplySort on the IBindingList behind the default collection view. OnContextMenuOpening writes
 * mDefinitionUnderContextMenu, and the sort commands and GridActionCommandCanExecute read it, so
 * the menu has to open before a sort runs. mSortCriteria keeps the property and direction of the
 * last sort that was applied.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        /// <summary>
        /// Runs only while ColumnDefinitions is null or empty, so a collection assigned earlier is
        /// kept. Outside design mode it fills combo columns from the enum named by EnumName and
        /// drops columns whose IsLicenseOk is false; in design mode every column is kept as
        /// declared.
        /// </summary>
        protected void ReadColumnDefinitionFromXAML()
        {
            if (ColumnDefinitions == null || ColumnDefinitions != null && ColumnDefinitions.Count == 0)
            {
                var dcolumn = new ColumnDefinitions();

                IEnumerable<AbstractDefinition> columns;
                // Columns are matched by their exact runtime type name, so a subclass of either
                // combo type under another name is not filled here.
                foreach (AbstractDefinition d in Columns.Where(a => a.GetType().Name == "ComboDefinition" || a.GetType().Name == "GraphicComboDefinition"))
                {
                    var combo = d as ComboDefinition;
                    var graphicCombo = d as GraphicComboDefinition;

                    // In design mode the enum lookup is skipped, and the combos keep only the
                    // items declared for them.
                    if (WpfUtility.IsDesignMode(this) == false)
                    {
                        if (combo != null)
                        {
                            // Entries are appended to the existing Items, which are not cleared
                            // first.
                            foreach (EnumEntry enumType in EnumHelper.GetEnums(combo.EnumName))
                            {
                                combo.Items.Add(new ComboItem { Text = enumType.Text, Value = enumType.Value });
                            }
                        }

                        if (graphicCombo != null)
                        {
                            foreach (EnumEntry enumType in EnumHelper.GetEnums(graphicCombo.EnumName))
                            {
                                // ImageQualifiedName is read as "name, assembly": "Icon.png,
                                // Assets" gives ImageName "Icon.png" and ImageAssembly "Assets".
                                // Text after a second comma is ignored, and a value with no comma
                                // makes qualifiedName[1] throw IndexOutOfRangeException.
                                string[] qualifiedName = enumType.ImageQualifiedName.Split(',');

                                graphicCombo.ImageDefinition.Add(new GraphicComboItem
                                {
                                    Text = enumType.Text,
                                    Value = enumType.Value,
                                    ImageName = qualifiedName[0].Trim(),
                                    ImageAssembly = qualifiedName[1].Trim()
                                });
                            }
                        }
                    }
                }

                columns = null;

                if (WpfUtility.IsDesignMode(this))
                {
                    columns = Columns;
                }
                else
                {
                    // The query is lazy, so IsLicenseOk is evaluated for each column during the
                    // loop below.
                    columns = Columns.Where(a => a.IsLicenseOk());
                }

                foreach (var definition in columns)
                {
                    dcolumn.Add(definition);
                }
                // This is set even when dcolumn ends up discarded below.
                dcolumn.FirstFocusableProperty = FirstEditableColumn;
                // If no column survives, ColumnDefinitions stays as it was instead of being given
                // an empty collection.
                if (dcolumn.Count > 0)
                {
                    ColumnDefinitions = dcolumn;
                }
            }
        }
        /// <summary>
        /// Raccolta dei comandi contestuali presenti nella griglia.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EnumCollection<ContextItem> ContextMenuCollection
        {
            get { return mContextMenuCollection; }
            // The menu is rebuilt only when a different collection instance is assigned, so
            // changing the current collection in place does not rebuild it.
            set
            {
                if (mContextMenuCollection != value)
                {
                    mContextMenuCollection = value;

                    // The rebuild is queued on the dispatcher, so ContextMenu shows the new
                    // collection only after the queued call runs. The call reads the field when it
                    // runs, so after two quick assignments it builds from the latest one.
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        if (WpfUtility.IsDesignMode(this) == false && mContextMenuCollection != null)
                        {
                            // Items made from the collection run through CommandExecuted, and
                            // RowActionCommandCanExecute decides whether they are enabled.
                            var xmenu = ContextMenuHelper.Create(mContextMenuCollection, GetBehaviour(), CommandExecuted, RowActionCommandCanExecute);

                            ContextMenu = (ContextMenu)xmenu;
                        }
                        else
                        {
                            // In design mode, or after null is assigned, the grid has no context
                            // menu.
                            ContextMenu = null;
                        }
                    }, CancellationToken);

                }
            }
        }

        /// <summary>
        /// In design mode it defers straight to the base class. Otherwise it checks that the
        /// pointer is over a row of this list, hides or suppresses the menu when nothing in it can
        /// be shown, and adds the copy/paste and sort entries. The base call at the end always
        /// runs, including after disposal, when neither branch does anything.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (this.IsDesignModeActive && !mDisposed)
            {
                base.OnContextMenuOpening(e);
                return;
            }
            else if (!mDisposed)
            {
                if (this.ContextMenu != null)
                {
                    Point ptMouse = System.Windows.Input.Mouse.GetPosition(this);

                    // Visibility is reset on every opening because an earlier opening over a row
                    // that is not this list's may have set it to Hidden.
                    this.ContextMenu.Visibility = Visibility.Visible;

                    if (this.InputHitTest(ptMouse) is DependencyObject depObj)
                    {
                        var currentItem = WpfUtility.GetVisualParent<ListItem>(depObj);

                        if (currentItem != null)
                        {
                            // IndexFromContainer returns -1 when the row container is not one this
                            // list's generator produced, and then the menu is hidden instead of
                            // offering row commands.
                            if (this.ItemContainerGenerator.IndexFromContainer(currentItem) != -1)
                            {
                                EnsureCurrentItemOnControlDescriptor();

                                var noVisibleItems = false;

                                if (ContextMenuCollection != null && ContextMenuCollection.Count > 0)
                                {
                                    // The opening is cancelled when every entry is hidden and has
                                    // no visible sub-items. For example, two entries both with
                                    // IsVisible false and VisibleSubItemCount 0 give a count of 0.
                                    // The sort entries are still added below.
                                    if (ContextMenuCollection.Count(a => a.IsVisible || a.VisibleSubItemCount > 0) == 0)
                                    {
                                        e.Handled = true;
                                        noVisibleItems = true;
                                    }
                                }

                                if (!noVisibleItems && EnableAdvancedCopyAndPaste)
                                {
                                    // The lookup by the name "cmdAdvCopyRows" means the separator
                                    // and the two items are added only on the first opening, as
                                    // long as the copy item carries that name.
                                    var menuItem = ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(a => a.Name == "cmdAdvCopyRows");

                                    if (menuItem == null)
                                    {
                                        ContextMenu.Items.Add(new Separator());
                                        ContextMenu.Items.Add(CreateCopyContextMenuItem());
                                        ContextMenu.Items.Add(CreatePasteContextMenuItem());
                                    }
                                }
                            }
                            else
                            {
                                ContextMenu.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
                else
                {
                    // With no menu at all, a minimal one holding only copy and paste is created;
                    // the sort entries may still be added to it below.
                    if (EnableAdvancedCopyAndPaste)
                    {
                        this.ContextMenu = new ContextMenu();
                        ContextMenu.Items.Add(CreateCopyContextMenuItem());
                        ContextMenu.Items.Add(CreatePasteContextMenuItem());
                    }
                }

                // This has to run before AddSortCommands, because that method and
                // GridActionCommandCanExecute both read this field. It is also refreshed when the
                // pointer is not over a row, and can become null.
                mDefinitionUnderContextMenu = GetDefinitionUnderPoint(e);

                this.AddSortCommands(e);
                this.AddOptionRowActions(e);
            }

            base.OnContextMenuOpening(e);
        }

        /// <summary>
        /// Hook for derived classes; empty by default.
        /// </summary>
        protected virtual void AddOptionRowActions(ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Refuses null and exactly ComboDefinition, GraphicComboDefinition and ActionDefinition.
        /// Because the check compares exact types, subclasses of these types still allow sorting.
        /// </summary>
        private bool DefinitionAllowSorting(AbstractDefinition definition)
        {
            if (definition == null) return false;

            if (definition.GetType() == typeof(ComboDefinition) ||
                definition.GetType() == typeof(GraphicComboDefinition) ||
                definition.GetType() == typeof(ActionDefinition))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Aggiunge elementi nel menu contestuale per la gestione dell'ordinamento.
        /// </summary>
        /// <param name="e"></param>

        private void AddSortCommands(ContextMenuEventArgs e)
        {
            // The sort submenu is added only when the pointer is over a known column. A menu is
            // created if none exists yet.
            if (mDefinitionUnderContextMenu != null)
            {
                if (ContextMenu == null)
                {
                    this.ContextMenu = new ContextMenu();
                }

                // The check on "cmdSort" adds the submenu once per menu instance. Because the menu
                // is reused, the submenu stays for later openings; when no column is under the
                // pointer, DefinitionAllowSorting(null) disables it.
                if (this.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(a => a.Name == "cmdSort") == null)
                {
                    this.ContextMenu.Items.Add(new Separator());
                    var itemOrdinamento = new MenuItem { DataContext = "Ordinamento", Name = "cmdSort", Command = new RoutedUICommand("Ordinamento", "cmdSort", typeof(ContextItem)) };
                    this.ContextMenu.Items.Add(itemOrdinamento);
                    // The parent item has no executed handler. Only its CanExecute counts, and it
                    // enables or disables the whole submenu.
                    itemOrdinamento.CommandBindings.Add(new CommandBinding(itemOrdinamento.Command, null, GridActionCommandCanExecute));

                    var itemAscendente = new MenuItem { DataContext = "Ascendente", Name = "cmdSortAsc", Command = new RoutedUICommand("Ascendente", "cmdSortAsc", typeof(ContextItem)) };
                    itemOrdinamento.Items.Add(itemAscendente);
                    // Each binding sits on the item that raises the command, so the routed command
                    // is handled there and reaches CommandExecuted by its name.
                    itemAscendente.CommandBindings.Add(new CommandBinding(itemAscendente.Command, CommandExecuted, GridActionCommandCanExecute));

                    var itemDiscendente = new MenuItem { DataContext = "Discendente", Name = "cmdSortDesc", Command = new RoutedUICommand("Discendente", "cmdSortDesc", typeof(ContextItem)) };
                    itemOrdinamento.Items.Add(itemDiscendente);
                    itemDiscendente.CommandBindings.Add(new CommandBinding(itemDiscendente.Command, CommandExecuted, GridActionCommandCanExecute));

                    itemOrdinamento.Items.Add(new Separator());
                    var itemRimuovi = new MenuItem { DataContext = "Rimuovi", Name = "cmdSortReset", Command = new RoutedUICommand("Rimuovi", "cmdSortReset", typeof(ContextItem)) };
                    itemOrdinamento.Items.Add(itemRimuovi);
                    itemRimuovi.CommandBindings.Add(new CommandBinding(itemRimuovi.Command, CommandExecuted, GridActionCommandCanExecute));
                }
            }
        }

        protected virtual void ExecuteAction(string action, Action callback = null)
        {
        }

        protected virtual void ExecuteGridAction(string action)
        {
        }

        /// <summary>
        /// Defaults to false, so any command this class does not handle stays disabled unless a
        /// derived class overrides it.
        /// </summary>
        protected virtual bool CanExecuteAction(string action, bool isRowAction)
        {
            return false;
        }

        /// <summary>
        /// Ignores commands once disposed, or while the control is hidden or disabled. It sends the
        /// known names to their handlers and every other name to ExecuteAction.
        /// </summary>
        private void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (mDisposed) return;

            if (this.IsVisible && this.IsEnabled)
            {
                // The cast requires a RoutedUICommand; any other ICommand type throws
                // InvalidCastException.
                var command = ((RoutedUICommand)e.Command).Name;

                switch (command)
                {
                    case "cmdAdvCopyRows":

                        if (EnableAdvancedCopyAndPaste)
                        {
                            SetAdvancedCopyItemsInClipboad();
                        }

                        break;
                    case "cmdAdvPasteRows":

                        if (EnableAdvancedCopyAndPaste)
                        {
                            var items = GetAdvancedCopyItemsInClipboad();
                            // Empty or missing clipboard content ends the command without pasting.
                            if (string.IsNullOrEmpty(items)) return;
                            ExecuteAdvandedPasteRowCommand(items);
                        }

                        break;

                    case "cmdSortAsc":
                        SortAscendingCommand();
                        break;
                    case "cmdSortDesc":
                        SortDescendingCommand();
                        break;
                    case "cmdSortReset":
                        SortResetCommand();
                        break;
                    default:
                        ExecuteAction(command);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs on the dispatcher and waits for it, and shows nothing when GetBehaviour returns
        /// null.
        /// </summary>
        protected void ShowException(Exception ex)
        {
            Dispatcher.SafeInvoke(() =>
            {
                var behaviour = this.GetBehaviour();
                behaviour?.ShowMessage(ex);
            }, CancellationToken);
        }

        private void SortAscendingCommand()
        {
            // Uses the column recorded when the menu opened; if none was recorded, nothing
            // happens.
            if (mDefinitionUnderContextMenu != null)
            {
                OnSortAscending(mDefinitionUnderContextMenu);
            }
        }

        private void SortDescendingCommand()
        {
            if (mDefinitionUnderContextMenu != null)
            {
                OnSortDescending(mDefinitionUnderContextMenu);
            }
        }

        /// <summary>
        /// Clears the stored criteria first and then removes the sort, either through the pager or
        /// from the local IBindingList. The null argument to ResetSortArrowIfVisible leaves out no
        /// column, so every arrow is hidden.
        /// </summary>
        private void SortResetCommand()
        {
            this.ResetSortingCriteria();

            if (this.PagerSource != null)
            {
                IsLoadingPage = true;
                this.ResetSortArrowIfVisible(null);
                // The pager reset is asynchronous, and IsLoadingPage is cleared in both the
                // success and the failure callback, so it never stays set after an error.
                this.PagerSource.ResetOrderBy(
                    () => { IsLoadingPage = false; },
                    (ex) => { IsLoadingPage = false; this.ShowException(ex); });
            }
            else
            {
                IsLoadingPage = true;

                var view = CollectionViewSource.GetDefaultView(this.ItemsSource);
                IBindingList iBindingList = view.SourceCollection as IBindingList;

                // With no items, or a source that is not an IBindingList, nothing is removed and
                // the arrows stay; IsLoadingPage is still reset below.
                if (this.Items.Count > 0 && iBindingList != null)
                {
                    ((IBindingList)view.SourceCollection).RemoveSort();
                    this.ResetSortArrowIfVisible(null);
                }

                IsLoadingPage = false;
            }
        }

        /// <summary>
        /// Searches up from the clicked element in this order: a binding cell, then an
        /// IControlBinding inside an IGridBinding (whose current cell is used), then a column
        /// header. It returns null when none of these match.
        /// </summary>
        private AbstractDefinition GetDefinitionUnderPoint(ContextMenuEventArgs e)
        {
            var el = WpfUtility.GetVisualParent<DependencyObject>(e.OriginalSource as DependencyObject, a => a is IBindingCell) as IBindingCell;

            if (el == null)
            {
                if (e.OriginalSource is Visual)
                {
                    var controlRef = WpfUtility.GetVisualParent<DependencyObject>(e.OriginalSource as DependencyObject, a => a is IControlBinding) as FrameworkElement;

                    if (controlRef != null)
                    {
                        if (this is IGridBinding grd)
                        {
                            var cell = grd.GetCurrentCell();

                            // Returns here even when there is no current cell, so the header
                            // search below is skipped whenever an IControlBinding was found and
                            // this list is an IGridBinding.
                            return cell?.ColumnDefinition;
                        }
                    }
                }

                GridViewColumnHeader visualParent = WpfUtility.GetVisualParent<GridViewColumnHeader>(e.OriginalSource as DependencyObject);

                if (visualParent != null)
                {
                    if (visualParent.Column is IBindingColumn col)
                    {
                        return col.Definition;
                    }
                }
            }

            return el?.ColumnDefinition;
        }

        private void OnSortAscending(AbstractDefinition column)
        {
            if (column == null) return;

            Dispatcher.SafeInvoke(() =>
            {
                var gridView = this.View as GridView;

                if (gridView != null)
                {
                    // The column is found by reference equality with the definition. If View is
                    // not a GridView, or no column matches, nothing is sorted.
                    GridViewColumn gridViewColumn = gridView.Columns.OfType<IBindingColumn>().FirstOrDefault(a => a.Definition == column) as GridViewColumn;

                    if (gridViewColumn != null)
                    {
                        ApplySort(gridViewColumn, ((IBindingColumn)gridViewColumn).Definition, ListSortDirection.Ascending);
                    }
                }
            }, CancellationToken);
        }

        private void OnSortDescending(AbstractDefinition column)
        {
            if (column == null) return;

            Dispatcher.SafeInvoke(() =>
            {
                var gridView = this.View as GridView;

                if (gridView != null)
                {
                    GridViewColumn gridViewColumn = gridView.Columns.OfType<IBindingColumn>().FirstOrDefault(a => a.Definition == column) as GridViewColumn;

                    if (gridViewColumn != null)
                    {
                        ApplySort(gridViewColumn, ((IBindingColumn)gridViewColumn).Definition, ListSortDirection.Descending);
                    }
                }
            }, CancellationToken);
        }
        /// <summary>
        /// Applica l'operazione di ordinamento per la colonna passata.
        /// </summary>
        /// <param name="gridColumn">Colonna da ordinare.</param>
        /// <param name="definition">Definizione della colonna da ordinare</param>
        /// <param name="forceSortDirection">Direzione di ordinamento forzata - se valorizzata ignora quella naturalmente impostata</param>

        internal virtual void ApplySort(GridViewColumn gridColumn, AbstractDefinition definition, ListSortDirection? forceSortDirection = null)
        {
            // A list with 0 or 1 items, or with CanSort false, is left unsorted.
            if (Items.Count == 0 || Items.Count == 1 || !CanSort) return;
            var view = CollectionViewSource.GetDefaultView(this.ItemsSource);

            if (view == null || definition is ActionDefinition)
                return;

            var propertyName = definition.RealBindingName;
            IPagerSource pagerSource = null;
            Visibility btnUpVisibility = Visibility.Collapsed;
            Visibility btnDownVisibility = Visibility.Collapsed;
            pagerSource = this.PagerSource;

            // Arrows on every other column are hidden before the sort, so only the sorted column
            // can show one.
            this.ResetSortArrowIfVisible(gridColumn);

            if (pagerSource != null)
            {
                // For a pager, the name is mapped to the descriptor's AutoProperty taken from the
                // first item and then prefixed with the table prefix. For example, "Code" with
                // prefix "T1" becomes "T1.Code".
                var descriptor = GetPropertyDescriptorFromItem(Items[0], propertyName) as Pellarex.EstroAF.Core.FieldPropertyDescriptor;

                if (descriptor != null)
                {
                    propertyName = descriptor.AutoProperty;
                }

                if (!string.IsNullOrWhiteSpace(definition.FilterbarTablePrefix))
                {
                    propertyName = definition.FilterbarTablePrefix + "." + propertyName;
                }

                this.IsLoadingPage = true;

                // A forced direction writes OrderedBy and OrderedAscending on the pager before the
                // call; without one, the pager's current values are left for OrderByAsync to use.
                if (forceSortDirection != null)
                {
                    pagerSource.OrderedBy = propertyName;
                    pagerSource.OrderedAscending = forceSortDirection.Value == ListSortDirection.Descending;
                }

                // Stays true until one of the two callbacks runs; both clear it together with
                // IsLoadingPage.
                mIsApplingSortOnPagerSource = true;
                pagerSource.OrderByAsync(propertyName,
                        () =>
                        {
                            // An ascending result shows the down button and a descending one the
                            // up button; the other button stays Collapsed.
                            if (pagerSource.OrderedAscending)
                            {
                                btnDownVisibility = Visibility.Visible;
                            }
                            else
                            {
                                btnUpVisibility = Visibility.Visible;
                            }

                            ((IUIBindingColumn)gridColumn).GetUIControl().SetSortingButtonVisibility(btnUpVisibility, btnDownVisibility);

                            // The criteria are recorded only on success, with the prefixed
                            // property name.
                            mSortCriteria.OrderedAscending = pagerSource.OrderedAscending;
                            mSortCriteria.OrderedByProperty = propertyName;

                            this.IsLoadingPage = false;
                            mIsApplingSortOnPagerSource = false;
                        }, (ex) => {

                            this.IsLoadingPage = false;
                            mIsApplingSortOnPagerSource = false;

                            // The failure message is shown on the dispatcher with fixed text; the
                            // exception itself is not passed to it.
                            Dispatcher.SafeInvoke(() =>
                            {
                                var messages = new MessageList();
                                messages.Add(new MessageItem("Non è possibile applicare l'ordinamento sulla colonna richiesta", -1, MessageType.Error));

                                var behaviour = this.GetBehaviour();
                                behaviour?.ShowMessage(new TextItem("Ordinamento fallito", -1), messages);

                            }, CancellationToken);

                        });
            }
            else
            {
                // OrderBy returns the direction it applied, and the arrow mapping is the same as
                // in the pager branch.
                if (OrderBy(view, propertyName, forceSortDirection) == ListSortDirection.Ascending)
                {
                    btnDownVisibility = Visibility.Visible;
                }
                else
                {
                    btnUpVisibility = Visibility.Visible;
                }

                ((IUIBindingColumn)gridColumn).GetUIControl().SetSortingButtonVisibility(btnUpVisibility, btnDownVisibility);
            }
        }

        /// <summary>
        /// Hides both sort buttons on every column except the one passed in; null hides them on all
        /// columns. Each column is cast to IUIBindingColumn, so a column that does not implement it
        /// throws InvalidCastException.
        /// </summary>
        private void ResetSortArrowIfVisible(GridViewColumn listViewColumn)
        {
            Dispatcher.SafeInvoke(() =>
            {
                var gridView = this.View as GridView;

                if (gridView != null)
                {
                    gridView.Columns.OfType<GridViewColumn>().Where(a => a != listViewColumn).ToList().ForEach(b =>
                    {
                        ((IUIBindingColumn)b).GetUIControl()?.SetSortingButtonVisibility(Visibility.Collapsed, Visibility.Collapsed);
                    });
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Toggles the list's current SortDirection unless a direction is forced. For example, a
        /// list sorted Ascending becomes Descending, but with forceSortDirection Ascending it stays
        /// Ascending. It returns Ascending and changes nothing when there are no items or the
        /// source is not an IBindingList.
        /// </summary>
        private ListSortDirection OrderBy(ICollectionView view, string propertyName, ListSortDirection? forceSortDirection = null)
        {
            IBindingList list = view.SourceCollection as IBindingList;

            if (this.Items.Count > 0 && list != null)
            {
                // The toggle starts from the list's direction whatever property was sorted before,
                // so the first sort on a new column after an ascending one comes out descending.
                ListSortDirection ordinamento = list.SortDirection;

                if (list.SortProperty != null)
                {
                    // When no description matches, FirstOrDefault yields a default
                    // SortDescription, and removing it leaves the collection unchanged.
                    var sortDescription = view.SortDescriptions.FirstOrDefault(a => a.PropertyName == list.SortProperty.Name);
                    view.SortDescriptions.Remove(sortDescription);
                }

                if (ordinamento == ListSortDirection.Ascending)
                {
                    ordinamento = ListSortDirection.Descending;
                }
                else
                {
                    ordinamento = ListSortDirection.Ascending;
                }

                if (forceSortDirection != null)
                {
                    ordinamento = forceSortDirection.Value;
                }

                // The property descriptor comes from the first item, so all items are sorted using
                // that item's descriptor.
                var prop = GetPropertyDescriptorFromItem(Items[0], propertyName);
                ((IBindingList)view.SourceCollection).ApplySort(prop, ordinamento);

                mSortCriteria.OrderedAscending = ordinamento == ListSortDirection.Ascending;
                mSortCriteria.OrderedByProperty = propertyName;

                return ordinamento;
            }

            return ListSortDirection.Ascending;
        }

        /// <summary>
        /// Exposes the criteria written by the last sort or reset.
        /// </summary>
        internal ListViewSortCriteria GetCurrentSortCriteria()
        {
            return mSortCriteria;
        }

        /// <summary>
        /// Reimposta il criterio di ordinamento mantenuto correntemente.
        /// </summary>
        public void ResetSortingCriteria()
        {
            // A fresh instance with no property makes IsSortCriteriaApplied report false.
            this.mSortCriteria = new ListViewSortCriteria
            {
                OrderedByProperty = null
            };
        }

        /// <summary>
        /// Restituisce un valore che indica se è stato applicato il criterio di ordinamento correntemente mantenuto.
        /// </summary>
        /// <returns>True se è stato applicato il criterio di ordinamento, altrimenti False.</returns>
        protected bool IsSortCriteriaApplied()
        {
            return mSortCriteria != null && !string.IsNullOrEmpty(mSortCriteria.OrderedByProperty);
        }

        /// <summary>
        /// Il command sender è predefinito su ButtonBase - se utilizzato in maniera differente dal context menu setta il commandSender della griglia.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridActionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (mDisposed) return;

            if (this.IsVisible && this.IsEnabled)
            {
                var command = ((RoutedUICommand)e.Command).Name;

                this.ExecuteGridAction(command);
            }
        }

        /// <summary>
        /// Esecutore di comandi definiti in RowActions e ButtonActions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RowActionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // An early return leaves e.CanExecute at its incoming value. This check reads the
            // control's own Visibility property, whereas CommandExecuted tests IsVisible.
            if (!(sender is UIElement)) return;
            if (mDisposed) return;

            e.CanExecute = this.Visibility == Visibility.Visible && this.IsEnabled;

            if (e.CanExecute)
            {
                var command = ((RoutedUICommand)e.Command).Name;

                switch (command)
                {

                    case "cmdAdvCopyRows":
                        e.CanExecute = EnableAdvancedCopyAndPaste;
                        break;

                    case "cmdAdvPasteRows":
                        // Pasting is disabled while IsBrowsing is true.
                        e.CanExecute = IsBrowsing == false && EnableAdvancedCopyAndPaste;
                        break;

                    default:
                        // Any other name is decided by CanExecuteAction with isRowAction set to
                        // true.
                        e.CanExecute = this.CanExecuteAction(command, true);
                        break;
                }
            }
        }
        /// <summary>
        /// Esecutore della logica relativa alla proprietà CanExecute dei comandi - abilita il menu contestuale solo se il controllo è effettivamente il destinatario dell'evento.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridActionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(sender is UIElement)) return;
            if (mDisposed) return;

            e.CanExecute = this.Visibility == Visibility.Visible && this.IsEnabled;

            if (e.CanExecute)
            {
                var command = ((RoutedUICommand)e.Command).Name;

                switch (command)
                {
                    case "cmdAdvCopyRows":
                        e.CanExecute = EnableAdvancedCopyAndPaste;
                        break;

                    case "cmdAdvPasteRows":
                        e.CanExecute = IsBrowsing == false && EnableAdvancedCopyAndPaste;
                        break;

                    case "cmdSort":
                    case "cmdSortAsc":
                    case "cmdSortDesc":
                    case "cmdSortReset":
                        // When no column was recorded, or its type refuses sorting, the parent
                        // item and its three sub-items are all disabled.
                        e.CanExecute = DefinitionAllowSorting(mDefinitionUnderContextMenu);
                        break;

                    default:
                        e.CanExecute = CanExecuteAction(command, false);
                        break;
                }
            }
        }

    }
}
