/*
 * Dialog control for editing the advanced SQL definition of a data-list view and handing a
 * DataListViewCustomizationResult back to its parent container. Init must be called after
 * construction. It disables OK and Delete, asks the service client for the view info, and on the
 * UI dispatcher deserializes the definition into Entity, optionally overriding its SQL with the
 * previous advanced result. OK sends a modified definition for approval and builds the result from
 * the returned table. Delete asks for confirmation and returns a delete request. Cancel, an
 * unchanged OK and load failures report false through ChildResult. One cancellation token source
 * is shared by all dispatcher callbacks and is cancelled on cancel and dispose.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Linq;
using System.Net.Mime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for DataListAdvancedSqlEditor.xaml
    /// </summary>
    public partial class DataListAdvancedSqlEditor : UserControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// Backing dependency property for Entity with a null default, so Entity stays null until
        /// the service reply in Init has been deserialized.
        /// </summary>
        public static readonly DependencyProperty EntityProperty =
    DependencyProperty.Register(nameof(Entity), typeof(DataListViewAdvancedSqlDefinition), typeof(DataListAdvancedSqlEditor), new FrameworkPropertyMetadata((DataListViewAdvancedSqlDefinition)null));

        public DataListAdvancedSqlEditor()
        {
            InitializeComponent();

        }
        private EstroAF.Core.DataListServiceClient mServiceClient;
        private EstroAF.Core.DataListView mDlView;
        private string mItemName;
        /// <summary>
        /// Single token source for the control's whole lifetime; it is passed to every SafeInvoke
        /// call made from service callbacks and is cancelled by DoCancel and Dispose.
        /// </summary>
        CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Assigned only after a successful approval or a confirmed delete; it stays null after a
        /// cancel.
        /// </summary>
        EstroAF.Core.DataListViewCustomizationResult mResult;
        public EstroAF.Core.DataListViewCustomizationResult Result => mResult;

        public DataListViewAdvancedSqlDefinition Entity
        {
            get { return (DataListViewAdvancedSqlDefinition)GetValue(EntityProperty); }
            set { SetValue(EntityProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Button handlers are attached only outside the designer; Dispose detaches the same
            // three handlers.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.BtnOk.Click += BtnOk_Click;
                this.BtnCancel.Click += BtnCancel_Click;
                this.BtnDelete.Click += BtnDelete_Click;

            }
        }
        /// <summary>
        /// Gives access to the explicitly implemented ParentContainer, which cannot be reached
        /// through this directly.
        /// </summary>
        IDialogControl iDialogControl => this;

        /// <summary>
        /// Supplies the service client and view that the OK handler later reads, so it must run
        /// before the buttons are used; lastResult is the previous customization result and may be
        /// null.
        /// </summary>
        public void Init(string itemName, EstroAF.Core.DataListView dlView, EstroAF.Core.DataListServiceClient serviceClient, EstroAF.Core.DataListViewCustomizationResult lastResult)
        {

            mServiceClient = serviceClient;
            mDlView = dlView;
            mItemName = itemName;
            // Both buttons stay disabled until the definition arrives, so OK cannot run while
            // Entity is still null.
            BtnOk.IsEnabled = false;
            BtnDelete.IsEnabled = false;
            mServiceClient.ReadDataListViewInfoAsync(dlView.ListName,
                (result) =>
                {
                    // Marshals the reply to the UI thread before it touches controls or the
                    // dependency property.
                    DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                    {

                        if (result.MessageList.HasErrors)
                        {
                            ((WindowBase)Window.GetWindow(this)).ShowUserMessage(new TextItem("Il recupero delle informazioni della lista {0} dell'elenco è fallito", -1, dlView.Header),
                                   UserMessageButton.OK, null, null, WPF.DialogWindowMode.OnlyExternal);
                            DoCancel();
                        }
                        else
                        {
                            // The definition arrives as a data-contract serialized string under
                            // the key DatalistViewDefinition.
                            Entity =  (DataListViewAdvancedSqlDefinition)SerializeHelper.DataContractDeserialize(result.Data.Get<string>("DatalistViewDefinition"));

                            // Only a previous result in advanced mode with non-empty SQL overrides
                            // the server SQL; setting State back to Unchanged keeps the override
                            // from counting as a user edit, so pressing OK without further changes
                            // cancels.
                            if (lastResult != null && !lastResult.UseSimpleMode && !string.IsNullOrEmpty(lastResult.Sql))
                            {
                                // Rileggo la sql dal result cosi risultano le colonne corrette
                                Entity.Sql = lastResult.Sql;
                                Entity.State = EntityState.Unchanged;

                            }
                            BtnOk.IsEnabled = true;
                            // Delete is enabled when the stored definition is already advanced;
                            // otherwise, if a previous result exists, it follows that result's
                            // mode. Example: IsAdvancedSql false and lastResult.UseSimpleMode
                            // false leaves Delete enabled.
                            BtnDelete.IsEnabled =Entity.IsAdvancedSql;

                            // Se il risultato parziale risulta senza sql, riporto il valore della richiesta principale
                            if (!BtnDelete.IsEnabled && lastResult != null)
                            {
                                BtnDelete.IsEnabled = lastResult.UseSimpleMode == false;
                            }


                        }
                    }, mCancellationTokenSource.Token);
                },
            (ex) =>
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    ShowException(ex);
                    DoCancel();

                }, mCancellationTokenSource.Token);
            });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DoCancel();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Only a Modified entity is sent for approval; any other state exits through DoCancel,
            // so the parent receives false and Result stays null.
            if(Entity.State== EntityState.Modified)
            {

                // Disabled to block a second approval while the request is pending; each failure
                // path below re-enables it.
                BtnOk.IsEnabled = false;
                mServiceClient.ApproveListNameAdvancedSqlAsync(mDlView.ListName, Entity,
               (result) =>
               {
                   if(result.MessageList.HasErrors)
                   {
                       ShowUserMessage(new TextItem("Operazione fallita"), result.MessageList);
                       BtnOk.IsEnabled = true;
                   }
                   else
                   {
                       try
                       {

                           // The approval reply carries a data table; its columns, minus the added
                           // row-number column N°, become the selected column definitions.
                           var dataTable = result.Data.Get<System.Data.DataTable>("DataTable");
                           // Non include la colonna aggiuntiva del numero di riga N°
                           var columnDefintions = ColumnDefinitionBuilder.CreateDefinitions(dataTable.Columns, (a) => a.ColumnName != "N°");
                           // The result carries the approved SQL, table name, primary key and
                           // returned table, with simple mode off.
                           mResult = new DataListViewCustomizationResult()
                           {
                               Sql = Entity.Sql,
                               UseSimpleMode = false,
                               TableName = Entity.TableName,
                               PrimaryKey = Entity.PrimaryKey,
                               SelectedColumns = columnDefintions.OfType<AbstractDefinition>().ToList(),
                               Data = dataTable
                           };

                           // Set to true only after mResult is fully built, so the parent reads a
                           // complete Result.
                           iDialogControl.ParentContainer.ChildResult = true;
                       }
                       catch (Exception ex1)
                       {
                           // A failure while reading the table or building the result is shown to
                           // the user, and OK is re-enabled so the user can retry.
                           DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                           {
                               ShowException(ex1);
                               BtnOk.IsEnabled = true;

                           }, mCancellationTokenSource.Token);
                       }

                   }
               },
               (ex) =>
               {
                   DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                   {
                       ShowException(ex);
                       BtnOk.IsEnabled = true;

                   }, mCancellationTokenSource.Token);
               });

            }
            else
            {
                // nessuna modifica
                DoCancel();
            }

        }
        /// <summary>
        /// Shows a titled message list through the hosting window, which must be a WindowBase.
        /// </summary>
        private void ShowUserMessage(TextItem title, MessageList messageList)
        {
            (Window.GetWindow(this) as WindowBase).ShowUserMessage(title, messageList);
        }


        /// <summary>
        /// Question prompt that passes the user's answer to callback and routes any error to
        /// ShowException.
        /// </summary>
        private void ShowUserMessage(TextItem message,
UserMessageButton messageButtons, Action<UserMessageResult> callback)
        {
            (Window.GetWindow(this) as WindowBase).ShowUserMessage(message, messageButtons, callback, ShowException,
                WPF.DialogWindowMode.OnlyExternal);
        }


        /// <summary>
        /// A confirmed deletion returns a result whose only set flag is DeleteAdvancedSql;
        /// answering No leaves the dialog open.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            ShowUserMessage(new TextItem("La personalizzazione (elenco e colonne) sarà cancellata ed in seguito si potrà personalizzare in modalità semplice. La cancellazione è irreversibile. Vuoi procedere?"),
                UserMessageButton.YesNo,
                (result) =>
                {
                    if (result == UserMessageResult.Yes)
                    {
                        mResult = new DataListViewCustomizationResult
                        {
                            DeleteAdvancedSql = true
                        };
                        iDialogControl.ParentContainer.ChildResult = true;
                    }
                }
              );
        }

        /// <summary>
        /// Shared exit for Cancel, an unchanged OK and load failures: it cancels pending dispatcher
        /// work, clears Entity and reports false to the parent.
        /// </summary>
        private void DoCancel()
        {
            mCancellationTokenSource.Cancel();
            Entity = null;
            iDialogControl.ParentContainer.ChildResult = false;
        }

        /// <summary>
        /// Shows the exception through the hosting WindowBase in external dialog mode.
        /// </summary>
        private void ShowException(Exception ex)
        {
            (Window.GetWindow(this) as WindowBase).ShowUserMessage(ex, null, WPF.DialogWindowMode.OnlyExternal);
        }

        #region IDialogControl Explicit Implementation
        /// <summary>
        /// Set by the hosting container; the OK, Delete and cancel paths all report through
        /// ChildResult on it.
        /// </summary>
        IResult IDialogControl.ParentContainer { get; set; }

        /// <summary>
        /// A new caption item is created on each read.
        /// </summary>
        TextItem IDialogControl.Caption
        {
            get
            {
                return new TextItem("Sql Avanzata");
            }

        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // Per rilevare chiamate ridondanti

        /// <summary>
        /// The token is cancelled first if still active; the rest runs once, guarded by
        /// disposedValue. Handler removal and binding cleanup happen only when disposing is true,
        /// while the client and view references are dropped in both cases.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mCancellationTokenSource.IsCancellationRequested)
            {
                mCancellationTokenSource.Cancel();
            }
            if (!disposedValue)
            {
                if (disposing)
                {
                    BtnOk.Click -= BtnOk_Click;
                    BtnCancel.Click -= BtnCancel_Click;
                    BtnDelete.Click -= BtnDelete_Click;
                    BindingOperations.ClearAllBindings(this);
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);

                }


                mServiceClient = null;
                mDlView = null;
                disposedValue = true;
            }
        }

        /// <summary>
        /// Always calls Dispose(bool) with true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
