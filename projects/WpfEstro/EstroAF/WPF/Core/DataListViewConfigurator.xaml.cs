/*
 * A WPF dialog control that loads a data-list configuration from a service and lets the user edit
 * its views before saving it back. Init must run first: it stores the client and error callback,
 * reads the definition asynchronously, deserializes it into Entity and hooks PropertyChanged on
 * each view. The button handlers open nested dialogs or confirmation messages and apply their
 * results on the dispatcher. OK saves through the same client, and both OK and Cancel cancel the
 * shared token before setting the dialog result. Dispose detaches the handlers added in
 * OnInitialized and on the views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    [SuppressMessage("Style", "IDE1006:Stili di denominazione", Justification = "Xaml binding")]
    public partial class DataListViewConfigurator : UserControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// Entity stays null until Init's read succeeds, and the handlers that read Entity.Views
        /// rely on it having loaded.
        /// </summary>
        public static readonly DependencyProperty EntityProperty = DependencyProperty.Register(nameof(Entity), typeof(DataListConfigurationEntity), typeof(DataListViewConfigurator), new FrameworkPropertyMetadata(null));
        private DataListServiceClient mServiceClient;
        private Action<Exception> mExceptionCallback;
        private string mItemName;
        private bool disposedValue;
        /// <summary>
        /// Passed to every SafeInvoke and SafeBeginInvoke call and cancelled by a successful OK or
        /// by Cancel; it is never recreated, so once cancelled it stays cancelled.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();

        public DataListViewConfigurator()
        {
            InitializeComponent();
        }

        public DataListConfigurationEntity Entity
        {
            get { return (DataListConfigurationEntity)GetValue(EntityProperty); }
            set { SetValue(EntityProperty, value); }
        }

        public DataListConfig UpdatedConfig { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // These six subscriptions are made only outside design mode, and Dispose removes the
            // same six.
            if (!WpfUtility.IsDesignMode(this))
            {
                BtnOk.Click += BtnOk_Click;
                BtnCancel.Click += BtnCancel_Click;
                BtnNew.Click += BtnNew_Click;
                BtnSqlDetail.Click += BtnSqlDetail_Click;
                BtnDelete.Click += BtnDelete_Click;
                list.SelectionChanged += List_SelectionChanged;
            }
        }

        /// <summary>
        /// serviceClient is dereferenced at once, so it must not be null; transport failures reach
        /// exceptionCallback through the second argument, while service-reported errors are handled
        /// inside the result callback.
        /// </summary>
        public void Init(string itemName, DataListServiceClient serviceClient, Action<Exception> exceptionCallback)
        {
            mItemName = itemName;
            mServiceClient = serviceClient;
            mExceptionCallback = exceptionCallback;
            mServiceClient.ReadDataListDefinitionAsync(result =>
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    // On a reported error all message texts are joined with newlines into one
                    // exception, "@Error" is added as debug data when present, and Entity is left
                    // unchanged.
                    if (result.MessageList.HasErrors)
                    {
                        var ex = new Exception("Caricamento configurazione fallito");
                        ex.AddInfo("errore in lettura", string.Join(Environment.NewLine, result.MessageList.Select(a => a.Text).ToArray()));
                        if (result.Data.Contains("@Error"))
                        {
                            ex.AddDebugData(result.Data.Get<string>("@Error"));
                        }
                        exceptionCallback(ex);
                        return;
                    }

                    try
                    {
                        // "@Entity" carries a data-contract serialized string; a failed
                        // deserialization or cast falls into the catch and goes to the callback.
                        Entity = (DataListConfigurationEntity)SerializeHelper.DataContractDeserialize(result.Data.Get<string>("@Entity"));
                        foreach (var view in Entity.Views)
                        {
                            view.PropertyChanged += View_PropertyChanged;
                        }

                        // Set only after Entity and the view handlers are in place, so the list
                        // binds to loaded data.
                        list.IsDataBindingInitialized = true;
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }
                }, mCancellationTokenSource.Token);
            }, exceptionCallback);
        }

        /// <summary>
        /// Reacts only to a view's IsVisible becoming NotVisible. Non-Standard views are switched
        /// back to Visible. A hidden Standard view closes the gap: with visible positions 1, 2, 3,
        /// 4, hiding the view at 2 moves the views at 3 and 4 to 2 and 3. The hidden view keeps its
        /// own Position.
        /// </summary>
        private void View_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DataListViewConfigurationEntity.IsVisible))
            {
                var view = (DataListViewConfigurationEntity)sender;
                if (view.IsVisible == DataListViewIsVisibleType.NotVisible)
                {
                    if (view.Type != DataListViewTypeEnum.Standard)
                    {
                        view.IsVisible = DataListViewIsVisibleType.Visible;
                        // The warning is deferred until the list next gets keyboard focus instead
                        // of being shown from inside the property-change notification.
                        list.GotKeyboardFocus += ShowMessageCannoSetVisible;
                    }
                    else
                    {
                        foreach (var item in Entity.Views.Where(a => a.IsVisible == DataListViewIsVisibleType.Visible && a.Position > view.Position))
                        {
                            item.Position -= 1;
                        }
                    }
                }
            }
        }

        private void ShowMessageCannoSetVisible(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Unsubscribing first makes the handler fire only once per subscription.
            list.GotKeyboardFocus -= ShowMessageCannoSetVisible;
            var winBase = (WindowBase)Window.GetWindow(this);
            var messageItems = new MessageList { new MessageItem("E' possibile nascondere solo liste Standard", -1, MessageType.Error) };
            // Queued at Background priority so the message appears after the focus change has been
            // processed.
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                winBase.ShowUserMessage(new TextItem("Operazione non consentita"), messageItems);
            }, System.Windows.Threading.DispatcherPriority.Background, mCancellationTokenSource.Token);
        }

        /// <summary>
        /// Does nothing unless a view is selected. Views still in the Added state were never saved,
        /// so they are removed without a prompt. Any other view needs a Yes. A Custom view is then
        /// turned back into Standard and flagged with DeleteCustomization instead of being removed,
        /// and other views are removed from Views.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var x = list.SelectedItem;
            if (x is DataListViewConfigurationEntity viewEntity)
            {
                if (viewEntity.State == EntityState.Added)
                {
                    Entity.Views.Remove(viewEntity);
                }
                else
                {
                    var winBase = (WindowBase)Window.GetWindow(this);
                    var message = new TextItem("La vista personalizzata '{0}' verrà eliminata in modo irreversibile. Vuoi procedere?", -1, viewEntity.Header);
                    // The Custom branch swaps the prompt text because the view is reverted rather
                    // than deleted.
                    if (viewEntity.Type == DataListViewTypeEnum.Custom)
                    {
                        message = new TextItem("La vista '{0}' verrà distrutta e si tornerà alla vista standard di prodotto. Vuoi procedere?", -1, viewEntity.Header);
                    }
                    winBase.ShowUserMessage(message, UserMessageButton.YesNo, userResponse =>
                    {
                        if (userResponse == UserMessageResult.Yes)
                        {
                            if (viewEntity.Type == DataListViewTypeEnum.Custom)
                            {
                                viewEntity.Type = DataListViewTypeEnum.Standard;
                                viewEntity.DeleteCustomization = true;
                            }
                            else
                            {
                                Entity.Views.Remove(viewEntity);
                            }
                        }
                    }, mExceptionCallback);
                }
            }
        }

        /// <summary>
        /// The SQL dialog starts from the view's current DetailSql.
        /// </summary>
        private void BtnSqlDetail_Click(object sender, RoutedEventArgs e)
        {
            var x = list.SelectedItem;
            if (x is DataListViewConfigurationEntity itemEntity)
            {
                var sqlConfigurator = new DataListViewSqlDetailConfigurator();
                sqlConfigurator.Sql = itemEntity.DetailSql;
                ShowModalDialog(sqlConfigurator, () =>
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        if (sqlConfigurator is IDialogControl dialogControl)
                        {
                            // Only a ChildResult of true writes the SQL back; null or false leaves
                            // the view unchanged.
                            if (dialogControl.ParentContainer.ChildResult.HasValue)
                            {
                                if (dialogControl.ParentContainer.ChildResult.Value)
                                {
                                    itemEntity.DetailSql = sqlConfigurator.Sql;
                                    // An empty string counts as no detail SQL, the same rule
                                    // AddNewDataListView uses.
                                    itemEntity.HasDetailSql = !string.IsNullOrEmpty(sqlConfigurator.Sql);
                                }
                            }
                        }
                        // The dialog's tree is disposed whatever the result.
                        WindowUtility.RecursiveActionOnChildren(sqlConfigurator, WindowUtility.DisposeActionRoutine);
                    }, mCancellationTokenSource.Token);
                });
            }
        }

        private void BtnNew_Click(object sender, RoutedEventArgs e)
        {
            var newListWindow = new DataListNewList();
            // The new-list dialog gets the whole Entity so it can refer to the existing views.
            newListWindow.Init(Entity);
            ShowModalDialog(newListWindow, () =>
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    if (newListWindow.ParentContainer.ChildResult.HasValue)
                    {
                        if (newListWindow.ParentContainer.ChildResult.Value)
                        {
                            AddNewDataListView(newListWindow.Result);
                            WindowUtility.RecursiveActionOnChildren(newListWindow, WindowUtility.DisposeActionRoutine);
                        }
                    }
                }, mCancellationTokenSource.Token);
            });
        }

        /// <summary>
        /// Validation of the current control runs before VerifyViews reads Entity, and its callback
        /// is ignored.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            WindowUtility.ValidateCurrentControl(this, x => { });
            var mdp = Entity.VerifyViews();
            // Any error in the returned message list is shown to the user and nothing is sent to
            // the service.
            if (mdp.HasErrors)
            {
                var winBase = (WindowBase)Window.GetWindow(this);
                winBase.ShowUserMessage(new TextItem("Controllare le definizioni"), mdp);
                return;
            }
            
            // The busy indicator is cleared on both the success path and the failure path below.
            busyIndicator.IsBusy = true;
            mServiceClient.SaveDataListDefinitionAsync(Entity, (result) =>
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    busyIndicator.IsBusy = false;

                    if (result.MessageList.HasErrors)
                    {
                        var ex = new Exception("Aggiornamento configurazione fallito");
                        ex.AddInfo("errore", string.Join(Environment.NewLine, result.MessageList.Select(a => a.Text).ToArray()));
                        if (result.Data.Contains("@Error"))
                            ex.AddDebugData(result.Data.Get<string>("@Error"));
                        mExceptionCallback(ex);
                        return;
                    }

                    // UpdatedConfig is assigned before ChildResult, so it is already set when the
                    // host learns of the result.
                    UpdatedConfig = (DataListConfig)SerializeHelper.DataContractDeserialize(result.Data.Get<string>("@NewConfig"));
                    mCancellationTokenSource.Cancel();
                    iDialogControl.ParentContainer.ChildResult = true;
                }, mCancellationTokenSource.Token);
            }, ex =>
            {
                // Only the busy flag goes through the dispatcher; mExceptionCallback is invoked
                // directly on the callback's own thread.
                this.Dispatcher.SafeInvoke(() =>
                {
                    busyIndicator.IsBusy = false;
                }, mCancellationTokenSource.Token);
                mExceptionCallback(ex);
            });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DoCancel();
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only for non-Standard views. When the selection is null or not a
            // view, the button keeps its previous state.
            if (list.SelectedItem is DataListViewConfigurationEntity viewEntity)
            {
                BtnDelete.IsEnabled = viewEntity.Type != DataListViewTypeEnum.Standard;
            }
        }

        /// <summary>
        /// rec is the existing view whose ListName matches the chosen source list and supplies the
        /// detail SQL to copy.
        /// </summary>
        private void AddNewDataListView(NewDataListViewResult result)
        {
            var rec = Entity.Views.FirstOrDefault(a => a.ListName == result.SourceListName);
            // Position comes after the highest visible position: visible positions 1 to 4 give 5.
            // DetailSql is null when IncludeSqlDetail is false; otherwise it is the source view's
            // SQL, falling back to Entity.DefaultDetailSql.
            var view = new DataListViewConfigurationEntity()
            {
                Position = Entity.Views.Where(a => a.IsVisible == DataListViewIsVisibleType.Visible).Max(a => a.Position) + 1,
                ListName = result.ListName,
                Header = result.ListName,
                DetailSql = result.IncludeSqlDetail == false ? null : (rec.DetailSql ?? Entity.DefaultDetailSql),
                HasDetailSql = false,
                IsVisible = DataListViewIsVisibleType.Visible,
                Type = DataListViewTypeEnum.Custom,
                OnlineDayColumn = Entity.DefaultOnlineDayColumn,
                SourceListName = result.SourceListName,
                State = EntityState.Added
            };
            // Recomputed from DetailSql, overriding the false set in the initializer.
            view.HasDetailSql = !string.IsNullOrEmpty(view.DetailSql);
            // Configurations built from a script always get UseSimpleMode turned off.
            if (Entity.IsFromScript)
            {
                view.UseSimpleMode = false;
            }

            Entity.Views.Add(view);
            // Hooked so the hiding rules apply to the new view too; Dispose detaches it along with
            // the others.
            view.PropertyChanged += View_PropertyChanged;
        }

        /// <summary>
        /// Cancels pending dispatcher work first, then reports false to the host without saving
        /// anything.
        /// </summary>
        private void DoCancel()
        {
            mCancellationTokenSource.Cancel();
            iDialogControl.ParentContainer.ChildResult = false;
        }

        /// <summary>
        /// callback runs when the child dialog closes, and it reads the child's ChildResult itself;
        /// failures go to mExceptionCallback.
        /// </summary>
        private void ShowModalDialog(IDialogControl modal, Action callback)
        {
            var mainWindow = (WindowBase)Window.GetWindow(this);
            mainWindow.ShowChildWindowAsync(modal, null, callback, mExceptionCallback, renderMode: DialogWindowMode.NestedOrExternal);
        }

        #region IDialogControl
        /// <summary>
        /// Gives the class a typed way to reach its explicitly implemented ParentContainer.
        /// </summary>
        private IDialogControl iDialogControl => this;
        /// <summary>
        /// Assigned by the hosting container; setting ChildResult is how this control reports OK or
        /// Cancel.
        /// </summary>
        IResult IDialogControl.ParentContainer { get; set; }
        TextItem IDialogControl.Caption => new TextItem("Gestione elenchi");

        #endregion

        #region IDisposable
        /// <summary>
        /// disposedValue makes repeated calls no-ops, and cleanup happens only when disposing is
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    BtnOk.Click -= BtnOk_Click;
                    BtnCancel.Click -= BtnCancel_Click;
                    BtnNew.Click -= BtnNew_Click;
                    BtnSqlDetail.Click -= BtnSqlDetail_Click;
                    BtnDelete.Click -= BtnDelete_Click;
                    list.SelectionChanged -= List_SelectionChanged;
                    if (Entity != null)
                    {
                        foreach (var view in Entity.Views)
                        {
                            // Detaches the handlers attached to each view.
                            view.PropertyChanged -= View_PropertyChanged;
                        }
                    }

                    // Clearing bindings and the remaining visual-tree handlers follows the
                    // explicit unsubscriptions above.
                    BindingOperations.ClearAllBindings(this);
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
