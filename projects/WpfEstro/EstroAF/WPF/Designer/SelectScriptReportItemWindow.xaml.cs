/*
 * Lists script report menu items in a filterable modal dialog and lets the user open, create or
 * delete them. OnInitialized disables the controls, shows a busy indicator and loads all items
 * through the IScriptReportEditor on a pool thread. The UI thread then binds the resulting
 * ObservableCollection to the search control. The Open and Delete commands work on the selected
 * item. An edit runs in a NewOrEditScriptReportItemWindow and copies its result into the listed
 * entity, while a delete marks the entity Deleted, updates it off the UI thread and then removes
 * it from the collection. Disposing the window disposes the editor.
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
    /// Interaction logic for SelectScriptReportItemWindow.xaml
    /// </summary>
    public partial class SelectScriptReportItemWindow : SelectionWindowBase, IUIScriptReportEditor, IDesignerPropertyTypeEditorComponent
    {
        #region Membri Privati

        /// <summary>
        /// Editor received in the constructor. It is reused by every edit window opened from here
        /// and is disposed in OnDispose.
        /// </summary>
        private IScriptReportEditor mDAL;

        /// <summary>
        /// Receiver set by Open and handed to the edit windows. It is null before Open.
        /// </summary>
        private IUICommandReceiver mReceiver;

        /// <summary>
        /// Collection bound to srcReportItems. It is built on the worker thread and afterwards
        /// modified only through the dispatcher on the UI thread.
        /// </summary>
        private ObservableCollection<ScriptReportMenuItemEntity> items;

        #endregion

        #region Costruttori
        /// <summary>
        /// Inizializza il contesto e i componenti della finestra
        /// </summary>
        public SelectScriptReportItemWindow(IScriptReportEditor scriptReportDAL)
        {
            // Set before InitializeComponent because the background read queued in OnInitialized
            // relies on mDAL.
            mDAL = scriptReportDAL;
            InitializeComponent();
        }

        #endregion

        #region Implementazione Interfaccia IUIScriptReportEditor

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey
        {
            get;
            set;
        }

        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return this; } }

        void IUIScriptReportEditor.Open(IUICommandReceiver commandReceiver)
        {
            // Stored before ShowDialog blocks, so edit windows opened during the dialog receive
            // it.
            mReceiver = commandReceiver;
            ShowDialog();
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Both helpers marshal the busy flag onto the UI thread, so background code can use them.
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
            // The button and list remain disabled until binding completes, so nothing can act on a
            // collection that is still null.
            btnNew.IsEnabled = false;
            srcReportItems.IsEnabled = false;
            SetBusyIndicator();
            ThreadPoolHelper.QueueUserWorkItem(() =>
                  {
                      try
                      {
                          var list = mDAL.Read();
                          this.items = new System.Collections.ObjectModel.ObservableCollection<ScriptReportMenuItemEntity>(list);
                          DispatcherExt.SafeInvoke(this.Dispatcher, delegate ()
                          {
                              btnNew.IsEnabled = true;
                              srcReportItems.IsEnabled = true;
                              srcReportItems.ItemsSource = this.items;
                              srcReportItems.FilterItem = FilterItem;
                              // Selecting the first entry gives the commands an immediate target.
                              // With no entries, nothing is selected.
                              srcReportItems.SelectedIndex = 0;
                          }, CancellationToken);
                      }
                      finally
                      {
                          // Runs even when Read fails. In that case the indicator clears but the
                          // controls remain disabled.
                          UnsetBusyIndicator();
                      }
                  }, CancellationToken);
        }

        /// <summary>
        /// Items in the Deleted state are hidden, and the rest match when ItemName or Description
        /// contains the text, ignoring case. Objects that are not entities always pass.
        /// </summary>
        private Boolean FilterItem(string text, object item)
        {
            ScriptReportMenuItemEntity scriptReportMenuItemEntity = item as ScriptReportMenuItemEntity;
            return scriptReportMenuItemEntity == null || (scriptReportMenuItemEntity.State != EntityState.Deleted && (scriptReportMenuItemEntity.ItemName.ToLower().Contains(text.ToLower()) || scriptReportMenuItemEntity.Description.ToLower().Contains(text.ToLower())));
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Open and Delete are always allowed. The Executed handler returns without acting when
            // there is no selection.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ScriptReportMenuItemEntity scriptReportItemEntity = srcReportItems.SelectedItem as ScriptReportMenuItemEntity;
            if (scriptReportItemEntity != null)
            {
                if (e.Command == ApplicationCommands.Open)
                {
                    NewOrEditScriptReportItemWindow wnd = new NewOrEditScriptReportItemWindow(new ScriptReportValidationService(), mDAL, this.mReceiver);
                    wnd.Owner = this;
                    // Changes are copied into the listed entity only on a true result, so
                    // cancelling the editor leaves the entity untouched.
                    if (wnd.Show(scriptReportItemEntity) == true)
                    {
                        EntityMapper.Copy(wnd.Result, scriptReportItemEntity);
                    }
                }
                if (e.Command == ApplicationCommands.Delete)
                {
                    if (MessageBox.Show(new TextItem("Sei sicuro di eliminare la voce di menù '{0}', codice VBScript e parti grafiche associate ?", -1, new string[]
					{
						scriptReportItemEntity.ItemName
					}).Text, new TextItem("Cancellazione", -1).Text, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The entity is marked Deleted before Update is called and leaves the list
                        // only after Update returns. If Update throws, it stays listed but keeps
                        // the Deleted state.
                        scriptReportItemEntity.State = EntityState.Deleted;
                        SetBusyIndicator();
                        ThreadPoolHelper.QueueUserWorkItem(() =>
                        {
                            try
                            {
                                mDAL.Update(scriptReportItemEntity);
                                DispatcherExt.SafeInvoke(this.Dispatcher, (x) => { this.items.Remove(scriptReportItemEntity); }, scriptReportItemEntity, CancellationToken);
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
            NewOrEditScriptReportItemWindow wnd = new NewOrEditScriptReportItemWindow(new ScriptReportValidationService(), mDAL, this.mReceiver);
            wnd.Owner = this;
            if (wnd.Show(null) == true)
            {
                ScriptReportMenuItemEntity scriptReportItemEntity = wnd.Result;
                // The new entity is appended to the source collection of the default view of
                // ItemsSource, which is the items collection bound in OnInitialized.
                ObservableCollection<ScriptReportMenuItemEntity> observableCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(srcReportItems.ItemsSource).SourceCollection as System.Collections.ObjectModel.ObservableCollection<ScriptReportMenuItemEntity>;
                observableCollection.Add(scriptReportItemEntity);
            }
        }


        protected override void OnDispose()
        {
            base.OnDispose();

            // The editor is released once and the field set to null, so a repeated OnDispose does
            // nothing here.
            if (mDAL != null)
            {
                mDAL.Dispose();
                mDAL = null;
            }
        }
        #endregion
    }
}
