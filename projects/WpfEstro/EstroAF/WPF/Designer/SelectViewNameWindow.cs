/*
 * Edits the set of view names and lets the user pick one. The names are read from the
 * IViewNameEditor on a worker thread and split into two searchable lists. The standard list holds
 * entries that come from neither script nor catalog, and the custom list holds entries from either
 * source. Custom entries can be created, edited and deleted. A standard entry that comes back from
 * the editor as Added is moved into the custom list as a script override. Pending changes are
 * collected as entity states, along with DeletedViewNames. Confirming sends them to Update on a
 * worker thread and closes the dialog unless the result asks to stay open.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Interaction logic for SelectViewNameWindow.xaml
    /// </summary>
    public partial class SelectViewNameWindow : SelectionWindowBase, IUIViewNameEditor, IDesignerPropertyTypeEditorComponent
    {
        IViewNameEditor mViewDAL;
        string mFieldName;

        public string FieldName { get => mFieldName; }

        public SelectViewNameWindow(IViewNameEditor viewDAL)
        {
            mViewDAL = viewDAL;
            // The deleted list exists from construction, so the delete command and
            // UpdateViewNameAndClose can add to it or read it without null checks.
            DeletedViewNames = new List<ViewNameEntity>();
            InitializeComponent();
        }

        public ViewNameEntity ViewNameSelected { get; set; }
        public List<ViewNameEntity> DeletedViewNames { get; private set; }

        ViewNameEntity IUIViewNameEditor.View
        {
            get => ViewNameSelected;
        }

        /// <summary>
        /// Set by the caller. When it is true, selecting an item in either list confirms
        /// immediately, as the OK button does.
        /// </summary>
        bool IUIViewNameEditor.SelectOnDoubleClick { get; set; }

        void IUIViewNameEditor.Open()
        {
            ShowDialog();
        }

        /// <summary>
        /// Exposes the explicitly implemented interface members to the class's own code, which
        /// cannot reach them through this directly.
        /// </summary>
        IUIViewNameEditor iThis { get => this; }

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }
        IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get => this; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The buttons and both lists stay disabled until the background read finishes, so
            // nothing can be selected or saved against empty lists.
            btnNew.IsEnabled = false;
            btnOk.IsEnabled = false;
            srcStandardViewName.IsEnabled = false;
            srcCustomViewName.IsEnabled = false;
            // Both the background read and the UI update take the window's CancellationToken. The
            // lists are filled on the UI thread through the dispatcher after Read returns.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                List<ViewNameEntity> viewNameList = mViewDAL.Read();
                Dispatcher.SafeInvoke(() =>
                {
                    btnNew.IsEnabled = true;
                    btnOk.IsEnabled = true;
                    srcStandardViewName.IsEnabled = true;
                    srcCustomViewName.IsEnabled = true;
                    // Standard means neither IsFromScript nor IsFromCatalog, and custom means
                    // either flag is set. Each list is sorted by ViewName and wrapped in an
                    // ObservableCollection, so later Add and Remove calls show up at once.
                    srcStandardViewName.ItemsSource = new ObservableCollection<ViewNameEntity>(viewNameList.Where(a => !a.IsFromScript && !a.IsFromCatalog).OrderBy(a => a.ViewName).ToList());
                    srcStandardViewName.FilterItem = FilterViewName;
                    srcStandardViewName.ItemSelected += SrcStandardViewName_ItemSelected;

                    srcCustomViewName.ItemsSource = new ObservableCollection<ViewNameEntity>(viewNameList.Where(a => a.IsFromScript || a.IsFromCatalog).OrderBy(a => a.ViewName).ToList());
                    srcCustomViewName.FilterItem = FilterViewName;
                    srcCustomViewName.ItemSelected += SrcCustomViewName_ItemSelected;
                }, CancellationToken);
            }, CancellationToken);
        }

        private void SrcCustomViewName_ItemSelected(object sender, ItemSelectedArg e)
        {
            if (iThis.SelectOnDoubleClick)
            {
                ViewNameSelected = srcCustomViewName.SelectedItem as ViewNameEntity;
                UpdateViewNameAndClose();
            }
        }

        private void SrcStandardViewName_ItemSelected(object sender, ItemSelectedArg e)
        {
            if (iThis.SelectOnDoubleClick)
            {
                ViewNameSelected = srcStandardViewName.SelectedItem as ViewNameEntity;
                UpdateViewNameAndClose();
            }
        }

        /// <summary>
        /// Case-insensitive substring match on FullDescription. Items that are not ViewNameEntity
        /// always pass.
        /// </summary>
        bool FilterViewName(string text, object item)
        {
            ViewNameEntity vn = item as ViewNameEntity;
            if (vn == null)
            {
                return true;
            }
            return vn.FullDescription.ToLower().Contains(text.ToLower());
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 is the custom list and tab 1 is the standard list. With no selection,
            // ViewNameSelected becomes null, but the pending changes are still saved.
            if(tabContrl.SelectedIndex == 0)
            {
                ViewNameSelected = srcCustomViewName.SelectedItem as ViewNameEntity;
            }
            if (tabContrl.SelectedIndex == 1)
            {
                ViewNameSelected = srcStandardViewName.SelectedItem as ViewNameEntity;
            }
            UpdateViewNameAndClose();
        }

        void UpdateViewNameAndClose()
        {
            // Collects Added entries from the standard list, Added or Modified entries from the
            // custom list, and every entry queued for deletion, then sends them to Update in a
            // single call.
            List<ViewNameEntity> resultList = new List<ViewNameEntity>();
            resultList.AddRange(srcStandardViewName.Items.OfType<ViewNameEntity>().Where(a => a.State == EntityState.Added));
            resultList.AddRange(srcCustomViewName.Items.OfType<ViewNameEntity>().Where(a => a.State == EntityState.Added || a.State == EntityState.Modified));
            resultList.AddRange(DeletedViewNames);

            // Update runs off the UI thread. On errors, only the Error-type message texts are
            // shown, one per line, and the dialog stays open.
            ThreadPoolHelper.QueueUserWorkItem(()=> {
                ResultEntity result = mViewDAL.Update(resultList);
                if (result.MessageList.HasErrors)
                {
                    StringBuilder sb = new StringBuilder();
                    result.MessageList.Where(a => a.Type == MessageType.Error).ToList().ForEach(a => sb.AppendLine(a.Text));
                    MessageBox.Show(sb.ToString(), "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // When the result data contains "NoClose", the save still happens but the
                    // dialog stays open. Otherwise DialogResult is set on the UI thread, which
                    // closes the window.
                    if (!result.Data.Contains("NoClose"))
                    {
                        Dispatcher.SafeInvoke(() =>
                        {
                            DialogResult = true;
                        }, CancellationToken);
                    }
                }
            });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ViewNameSelected = null;
            DialogResult = false;
        }

        private void TabContrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // New is allowed only on tab 0, the custom list.
            btnNew.IsEnabled = tabContrl.SelectedIndex == 0;
        }

        private void BtnNew_Click(object sender, RoutedEventArgs e)
        {
            if (tabContrl.SelectedIndex == 0)
            {
                // The child editor gets a data access object resolved with this window's component
                // key and receives the same key, so both windows work against the same editor
                // registration.
                IViewNameEditor viewDAL = EstroAFDesignerContext.Current.Resolve<IViewNameEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                NewOrEditViewNameWindow newOrEditWindow = new NewOrEditViewNameWindow(new ViewNameValidationService(), viewDAL);
                IDesignerPropertyTypeEditorComponent editorComponent = newOrEditWindow;
                if (editorComponent != null)
                {
                    editorComponent.ResolveComponentKey = iDesignerPropertyTypeEditorComponent.ResolveComponentKey;
                }
                newOrEditWindow.Owner = this;
                // Passing null opens the editor for a new entry. On success the entry is marked
                // Modified and added to the custom list, and UpdateViewNameAndClose later includes
                // it because it collects Modified custom entries.
                if (newOrEditWindow.Show(null) == true)
                {
                    ViewNameEntity entity = newOrEditWindow.ViewNameEntity;
                    entity.State = EntityState.Modified;
                    (CollectionViewSource.GetDefaultView(srcCustomViewName.ItemsSource).SourceCollection as ObservableCollection<ViewNameEntity>).Add(entity);
                }
            }
        }

        /// <summary>
        /// Handles Open (edit) and Delete for the item selected on the current tab. Delete applies
        /// only to tab 0, the custom list.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ViewNameEntity viewEntity = null;
            if (tabContrl.SelectedIndex == 0)
            {
                viewEntity = srcCustomViewName.SelectedItem as ViewNameEntity;
                if (viewEntity != null)
                {
                    if (e.Command == ApplicationCommands.Open)
                    {
                        IViewNameEditor viewDAL = EstroAFDesignerContext.Current.Resolve<IViewNameEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                        NewOrEditViewNameWindow newOrEditWindow = new NewOrEditViewNameWindow(new ViewNameValidationService(), viewDAL);
                        IDesignerPropertyTypeEditorComponent editorComponent = newOrEditWindow;
                        if (editorComponent != null)
                        {
                            editorComponent.ResolveComponentKey = iDesignerPropertyTypeEditorComponent.ResolveComponentKey;
                        }
                        newOrEditWindow.Owner = this;
                        if (newOrEditWindow.Show(viewEntity) == true)
                        {
                            ViewNameEntity entity = newOrEditWindow.ViewNameEntity;
                            // The edited values are copied into the entity already in the list, so
                            // the list keeps the same object. Keys and ListNameEntities are also
                            // assigned directly from the edited entity.
                            EntityMapper.Copy(entity, viewEntity);
                            viewEntity.Keys = entity.Keys;
                            viewEntity.ListNameEntities = entity.ListNameEntities;
                        }
                    }
                    if (e.Command == ApplicationCommands.Delete)
                    {
                        (CollectionViewSource.GetDefaultView(srcCustomViewName.ItemsSource).SourceCollection as ObservableCollection<ViewNameEntity>).Remove(viewEntity);
                        // Any earlier queued entry with the same ViewName is replaced, so the
                        // deleted list holds at most one entry per name. The last entry deleted
                        // wins.
                        ViewNameEntity entity = DeletedViewNames.FirstOrDefault(a => a.ViewName == viewEntity.ViewName);
                        if (entity != null)
                        {
                            DeletedViewNames.Remove(entity);
                        }
                        DeletedViewNames.Add(viewEntity);
                        // Marked Deleted after removal, so it is sent to Update only through
                        // DeletedViewNames.
                        viewEntity.State = EntityState.Deleted;
                    }
                }
            }
            if (tabContrl.SelectedIndex == 1)
            {
                viewEntity = srcStandardViewName.SelectedItem as ViewNameEntity;
                if (viewEntity != null)
                {
                    if (e.Command == ApplicationCommands.Open)
                    {
                        IViewNameEditor viewDAL = EstroAFDesignerContext.Current.Resolve<IViewNameEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                        NewOrEditViewNameWindow newOrEditWindow = new NewOrEditViewNameWindow(new ViewNameValidationService(), viewDAL);
                        IDesignerPropertyTypeEditorComponent editorComponent = newOrEditWindow;
                        if (editorComponent != null)
                        {
                            editorComponent.ResolveComponentKey = iDesignerPropertyTypeEditorComponent.ResolveComponentKey;
                        }
                        newOrEditWindow.Owner = this;
                        if (newOrEditWindow.Show(viewEntity) == true)
                        {
                            ViewNameEntity entity = newOrEditWindow.ViewNameEntity;
                            // Only an edit that the editor returns as Added changes the lists. A
                            // standard entry with any other state is left where it is.
                            if(entity.State == EntityState.Added)
                            {
                                (CollectionViewSource.GetDefaultView(srcStandardViewName.ItemsSource).SourceCollection as ObservableCollection<ViewNameEntity>).Remove(viewEntity);
                                // diventa uno script
                                entity.IsFromScript = true;
                                // serve per l'override nella lista standard, occorre fare il resolve se no la intercetto mentre faccio l'update
                                entity.IsOverride = true;
                                (CollectionViewSource.GetDefaultView(srcCustomViewName.ItemsSource).SourceCollection as ObservableCollection<ViewNameEntity>).Add(entity);
                            }
                        }
                    }
                }
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled. The handler does nothing when no item is selected.
            e.CanExecute = true;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Drops the data access reference when the window is disposed.
            mViewDAL = null;
        }
    }
}
