/*
 * Lists script card menu items in a filterable modal dialog and lets the user open, create or
 * delete them. OnInitialized disables the controls, shows a busy indicator and reads every item
 * through the IScriptCardEditor on a pool thread. The read items go into an ObservableCollection
 * that is bound to the search control back on the UI thread. The Open and Delete commands act on
 * the selected item. An edit happens in a NewOrEditScriptCardItemWindow and its result is copied
 * back into the listed entity, while a delete marks the entity Deleted, updates it in the
 * background and then removes it from the collection. The editor is disposed together with the
 * window.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Interaction logic for SelectScriptCardItemWindow.xaml
    /// </summary>
    public partial class SelectScriptCardItemWindow : SelectionWindowBase, IUIScriptCardEditor, IDesignerPropertyTypeEditorComponent
    {
        #region Membri Privati

        /// <summary>
        /// Data access object from the constructor. It is shared with every edit window opened here
        /// and is disposed in OnDispose.
        /// </summary>
        private IScriptCardEditor mDAL;

        /// <summary>
        /// Command receiver supplied by Open and passed on to the edit windows. It is null until
        /// Open runs.
        /// </summary>
        private IUICommandReceiver mReceiver;

        /// <summary>
        /// Items bound to srcCardItems. The collection is created on the worker thread and
        /// afterwards changed only on the UI thread through the dispatcher.
        /// </summary>
        private ObservableCollection<ScriptCardMenuItemEntity> items;

        #endregion

        #region Costruttori
        /// <summary>
        /// Inizializza il contesto e i componenti della finestra
        /// </summary>
        public SelectScriptCardItemWindow(IScriptCardEditor scriptCardDAL)
        {
            // The background read started in OnInitialized uses mDAL, so it is assigned before the
            // component is initialized.
            mDAL = scriptCardDAL;
            InitializeComponent();
        }

        #endregion

        #region Implementazione Interfaccia IUIScriptCardEditor

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey
        {
            get;
            set;
        }

        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return this; } }

        void IUIScriptCardEditor.Open(IUICommandReceiver commandReceiver)
        {
            // The receiver is stored before the dialog blocks, so edit windows opened while the
            // dialog is showing get it.
            mReceiver = commandReceiver;
            ShowDialog();
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Both busy helpers dispatch to the UI thread, so worker threads can call them.
        /// </summary>
        private void SetBusyIndicator()
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, delegate () { busyIndicator.IsBusy = true; }, CancellationToken);
        }

        private void UnsetBusyIndicator()
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, delegate () { busyIndicator.IsBusy = false; }, CancellationToken);
        }
        #endregion

        #region Delegate
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Controls stay disabled until the items are bound, so no command or new item can
            // reach a missing collection.
            btnNew.IsEnabled = false;
            srcCardItems.IsEnabled = false;
            SetBusyIndicator();
            ThreadPoolHelper.QueueUserWorkItem(() =>
                  {
                      try
                      {
                          var list = mDAL.Read();
                          this.items = new System.Collections.ObjectModel.ObservableCollection<ScriptCardMenuItemEntity>(list);
                          DispatcherExt.SafeInvoke(this.Dispatcher, delegate ()
                          {
                              btnNew.IsEnabled = true;
                              srcCardItems.IsEnabled = true;
                              srcCardItems.ItemsSource = this.items;
                              srcCardItems.FilterItem = FilterItem;
                              // Selecting the first item gives Open and Delete a target right
                              // away. If the list is empty, the selection stays empty.
                              srcCardItems.SelectedIndex = 0;
                          }, CancellationToken);
                      }
                      finally
                      {
                          // Runs even when Read throws. In that case the busy indicator clears but
                          // the controls stay disabled.
                          UnsetBusyIndicator();
                      }
                  }, CancellationToken);
        }

        /// <summary>
        /// Hides items marked Deleted and otherwise matches the text case-insensitively against
        /// ItemName or Description. Objects that are not entities always pass.
        /// </summary>
        private Boolean FilterItem(string text, object item)
        {
            ScriptCardMenuItemEntity scriptCardMenuItemEntity = item as ScriptCardMenuItemEntity;
            return scriptCardMenuItemEntity == null || (scriptCardMenuItemEntity.State != EntityState.Deleted && (scriptCardMenuItemEntity.ItemName.ToLower().Contains(text.ToLower()) || scriptCardMenuItemEntity.Description.ToLower().Contains(text.ToLower())));
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Open and Delete are always enabled, and the Executed handler ignores them when
            // nothing is selected.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ScriptCardMenuItemEntity scriptCardItemEntity = srcCardItems.SelectedItem as ScriptCardMenuItemEntity;
            if (scriptCardItemEntity != null)
            {
                if (e.Command == ApplicationCommands.Open)
                {
                    NewOrEditScriptCardItemWindow wnd = new NewOrEditScriptCardItemWindow(new ScriptCardValidationService(), mDAL, this.mReceiver);
                    wnd.Owner = this;
                    // Values are copied into the listed entity only when the edit window returns
                    // true, so a cancelled edit leaves the entity unchanged.
                    if (wnd.Show(scriptCardItemEntity) == true)
                    {
                        EntityMapper.Copy(wnd.Result, scriptCardItemEntity);
                    }
                }
                if (e.Command == ApplicationCommands.Delete)
                {
                    if (MessageBox.Show(new TextItem("Sei sicuro di eliminare la voce di menù '{0}', codice VBScript e parti grafiche associate ?", -1, new string[]
					{
						scriptCardItemEntity.ItemName
					}).Text, new TextItem("Cancellazione", -1).Text, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The entity is marked Deleted before Update receives it and is removed
                        // from the list only after Update returns. If Update throws, the entity
                        // keeps the Deleted state and stays in the collection.
                        scriptCardItemEntity.State = EntityState.Deleted;
                        SetBusyIndicator();
                        ThreadPoolHelper.QueueUserWorkItem(() =>
                        {
                            try
                            {
                                mDAL.Update(scriptCardItemEntity);
                                DispatcherExt.SafeInvoke(this.Dispatcher, (x) => { this.items.Remove(scriptCardItemEntity); }, scriptCardItemEntity, CancellationToken);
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
            NewOrEditScriptCardItemWindow wnd = new NewOrEditScriptCardItemWindow(new ScriptCardValidationService(), mDAL, this.mReceiver);
            wnd.Owner = this;
            if (wnd.Show(null) == true)
            {
                ScriptCardMenuItemEntity scriptCardItemEntity = wnd.Result;
                // The new item is added to the collection behind the default view of ItemsSource,
                // which is the items collection bound in OnInitialized.
                ObservableCollection<ScriptCardMenuItemEntity> observableCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(srcCardItems.ItemsSource).SourceCollection as System.Collections.ObjectModel.ObservableCollection<ScriptCardMenuItemEntity>;
                observableCollection.Add(scriptCardItemEntity);
            }
        }


        protected override void OnDispose()
        {
            base.OnDispose();

            // The editor is disposed once and the field cleared, so a second OnDispose skips this
            // step.
            if (mDAL != null)
            {
                mDAL.Dispose();
                mDAL = null;
            }
        }
        #endregion
    }
}
