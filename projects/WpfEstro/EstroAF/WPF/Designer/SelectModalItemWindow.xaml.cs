/*
 * A modal list of MenuItemEntity items read from an IModalEditor, with search, create, edit,
 * delete and open-script actions. OnInitialized disables the list and the New button and shows the
 * busy indicator. It reads on a thread-pool thread, then binds an ObservableCollection on the
 * dispatcher. Create and edit go through NewOrEditModalItemWindow. Delete marks the entity
 * Deleted, passes it to Update off the UI thread and refreshes the view, so the filter hides it.
 * The VBScript button passes the item name to ShowModal and closes this window.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// SelectModalItemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectModalItemWindow : SelectionWindowBase, IUIModalEditor, IDesignerPropertyTypeEditorComponent
    {
        /// <summary>
        /// This is the data source for Read, Update and ShowModal, and the edit dialogs share it.
        /// OnDispose sets it to null.
        /// </summary>
        private IModalEditor mDAL;

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }

        IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent => this;

        public SelectModalItemWindow(IModalEditor modalDAL)
        {
            mDAL = modalDAL;
            InitializeComponent();
        }

        private void SetBusyIndicator()
        {
            // Both busy helpers marshal to the dispatcher, so worker threads can call them.
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = true, CancellationToken);
        }

        private void UnsetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = false, CancellationToken);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            btnNew.IsEnabled = false;
            srcModalItems.IsEnabled = false;
            SetBusyIndicator();
            // The read runs off the UI thread. The finally block clears the busy indicator whether
            // or not Read throws, but the controls are re-enabled only after a successful read.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    var enumNameList = mDAL.Read();

                    this.Dispatcher.SafeInvoke(() =>
                    {
                        btnNew.IsEnabled = true;
                        srcModalItems.IsEnabled = true;
                        // Wrapping the items in an ObservableCollection lets BtnNew_Click add to
                        // the same collection later and have the list show the new item.
                        srcModalItems.ItemsSource = new ObservableCollection<MenuItemEntity>(enumNameList);
                        srcModalItems.FilterItem = FilterItem;
                        // Selecting the first item gives Open and Delete a target right away, and
                        // SelectionChanged then enables the VBScript button.
                        srcModalItems.SelectedIndex = 0;
                    }, CancellationToken);
                }
                finally
                {
                    UnsetBusyIndicator();
                }
            }, CancellationToken);
        }

        /// <summary>
        /// 过滤点击项
        /// </summary>
        private bool FilterItem(string text, object item)
        {
            // Deleted entities stay in the collection but never pass the filter. Any other entity
            // passes when its name or its description contains the text, ignoring case. Items that
            // are not MenuItemEntity always pass.
            if (item is MenuItemEntity itemEntity)
            {
                return itemEntity.State != EntityState.Deleted && (itemEntity.ItemName.ToLower().Contains(text.ToLower()) || itemEntity.Description.ToLower().Contains(text.ToLower()));
            }
            return true;
        }

        void IUIModalEditor.Open()
        {
            ShowDialog();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open and Delete both act on the current selection, and neither does anything when no
            // MenuItemEntity is selected.
            var modalItemEntity = srcModalItems.SelectedItem as MenuItemEntity;
            if (modalItemEntity != null)
            {
                if (e.Command == ApplicationCommands.Open)
                {
                    var dlg = new NewOrEditModalItemWindow(new ModalItemValidationService(), this.mDAL);
                    dlg.Owner = this;
                    var result = dlg.Show(modalItemEntity);
                    // The dialog returns a nullable bool. Only true copies the edited entity back
                    // into the listed instance, so the list keeps the same object reference.
                    if (result.HasValue && result.Value)
                    {
                        EntityMapper.Copy(dlg.ModalItemEntity, modalItemEntity);
                    }
                }


                if (e.Command == ApplicationCommands.Delete)
                {
                    var msgBoxResult = MessageBox.Show(new TextItem("Sei sicuro di eliminare la voce di menù '{0}', codice VBScript e parti grafiche associate ?", -1, new[] { modalItemEntity.ItemName }).Text, new TextItem("Cancellazione").Text, MessageBoxButton.YesNo);
                    if (msgBoxResult == MessageBoxResult.Yes)
                    {
                        // The state changes on the UI thread before Update, so the entity already
                        // counts as Deleted when the refresh reapplies the filter.
                        modalItemEntity.State = EntityState.Deleted;
                        SetBusyIndicator();
                        ThreadPoolHelper.QueueUserWorkItem(() =>
                        {
                            try
                            {
                                this.mDAL.Update(modalItemEntity);
                                this.Dispatcher.SafeInvoke(() =>
                                {
                                    // Refreshing the default view reruns FilterItem, which drops
                                    // the entity that is now Deleted.
                                    CollectionViewSource.GetDefaultView(srcModalItems.ItemsSource).Refresh();
                                }, CancellationToken);
                            }
                            finally
                            {
                                UnsetBusyIndicator();
                            }
                        }, CancellationToken);
                    }
                }
            }
        }

        private void BtnNew_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new NewOrEditModalItemWindow(new ModalItemValidationService(), this.mDAL);
            dlg.Owner = this;
            var result = dlg.Show(null);
            if (result.HasValue && result.Value)
            {
                var modalItemEntity = dlg.ModalItemEntity;
                // The default view's SourceCollection is the ObservableCollection bound in
                // OnInitialized, so adding to it shows the new entity in the list.
                var collView = CollectionViewSource.GetDefaultView(srcModalItems.ItemsSource);
                var obsCollection = collView.SourceCollection as ObservableCollection<MenuItemEntity>;
                obsCollection.Add(modalItemEntity);
            }
        }

        private void BtnVBScript_Click(object sender, RoutedEventArgs e)
        {
            var modalItemEntity = srcModalItems.SelectedItem as MenuItemEntity;
            if (modalItemEntity != null)
                OpenScriptEditor(modalItemEntity);
        }

        private void OpenScriptEditor(MenuItemEntity menuItem)
        {
            // The editor is opened by item name, and this window closes once ShowModal returns.
            this.mDAL.ShowModal(menuItem.ItemName);
            Close();
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            this.mDAL = null;
        }

        private void SrcModalItems_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The VBScript button is enabled only while a MenuItemEntity is selected.
            this.btnVBScript.IsEnabled = srcModalItems.SelectedItem is MenuItemEntity;
        }
    }
}
