/*
 * Creates or edits a script card menu item with the same flow: validation on the UI thread,
 * IScriptCardEditor.Update on a pool thread, and UI work through the dispatcher with a token
 * cancelled on close. Show marks three controls' bindings as initialized and hooks the parent
 * lookup so it opens with the item's current parent. The auto-complete handlers enable the primary
 * key box once a table is typed and limit its choices to that table's columns. Choosing a column
 * sets the counter flags. UI commands are forwarded to the receiver given to the constructor.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class NewOrEditScriptCardItemWindow : Window, IUICommandReceiver
    {

        private IScriptCardEditor mDAL;
        private CancellationTokenSource mCts;
        private ScriptCardMenuItemEntity mEntity;
        private IInputValidationService mValidationService;
        /// <summary>
        /// Execute forwards commands here; after OnClosed sets it to null, forwarded commands
        /// return null.
        /// </summary>
        private IUICommandReceiver mUICommandReceiver;
        public NewOrEditScriptCardItemWindow(IInputValidationService validationService
            , IScriptCardEditor dal, IUICommandReceiver commandReceiver)
        {
            InitializeComponent();
            mCts = new CancellationTokenSource();
            mDAL = dal;
            mValidationService = validationService;
            mUICommandReceiver = commandReceiver;
            this.Style = (Style)this.TryFindResource("DesignerWindowStyle");
            this.Loaded += NewOrEditScriptCardItemWindow_Loaded;
        }

        /// <summary>
        /// Set only when Update reports no messages and no HasError data, with state reset to
        /// Unchanged; Cancel sets it to null.
        /// </summary>
        public ScriptCardMenuItemEntity Result { get; private set; }

        public bool? Show(ScriptCardMenuItemEntity entity)
        {
            this.mEntity = entity;
            if (this.mEntity == null)
            {
                this.mEntity = new ScriptCardMenuItemEntity();
                this.mEntity.State = EntityState.Added;
            }
            this.tbxItemName.IsReadOnly = !(this.mEntity.State == EntityState.Added);

            this.DataContext = mEntity;
            // Controls that implement IControlBinding get IsDataBindingInitialized set; any other
            // control is skipped.
            SetIsDataBindingInitilized(mdlParent, true);
            SetIsDataBindingInitilized(autoCmplTables, true);
            SetIsDataBindingInitilized(autoCmplPrimaryKeys, true);
            this.mdlParent.BeforeOpen += mdlParent_BeforeOpen;
            return this.ShowDialog();
        }

        /// <summary>
        /// Runs each time the parent lookup opens and passes it the item's current Parent as the
        /// client parameter.
        /// </summary>
        private void mdlParent_BeforeOpen(object sender, BeforeOpenArg arg)
        {
            arg.ClientParam = mEntity.Parent;
        }

        private void SetIsDataBindingInitilized(System.Windows.Controls.Control estroControl, bool bindingInitialized)
        {
            IControlBinding estroBinding = estroControl as IControlBinding;
            if (estroBinding != null)
                estroBinding.IsDataBindingInitialized = bindingInitialized;
        }
        private void NewOrEditScriptCardItemWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= NewOrEditScriptCardItemWindow_Loaded;
            tbxItemName.Focus();
        }
        object IUICommandReceiver.Execute(IUICommand command)
        {
            return this.mUICommandReceiver?.Execute(command);
        }
        private void SetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = true, mCts.Token);
        }

        private void UnsetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = false, mCts.Token);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var entity = (ScriptCardMenuItemEntity)this.DataContext;
            SetBusyIndicator();
            var errors = mValidationService.Validate(entity);
            if (!errors.HasErrors)
            {
                ThreadPoolHelper.QueueUserWorkItem(()=> 
                {
                    try
                    {
                        var result = mDAL.Update(entity);
                        if (!result.MessageList.HasErrors)
                        {
                            // A save with no messages can still fail. When Data contains
                            // "HasError", an error box is shown and the return leaves the dialog
                            // open, while the finally block still clears the busy indicator.
                            if (result.Data.Contains("HasError"))
                            {
                                this.Dispatcher.SafeInvoke(() => MessageBox.Show(this, "Operazione fallita", "Errore", MessageBoxButton.OK, MessageBoxImage.Error), mCts.Token);
                                return;
                            }

                            entity.State = EntityState.Unchanged;
                            Result = entity;
                            this.Dispatcher.SafeInvoke(()=> 
                            {
                                this.DataContext = null;
                                DialogResult = true;
                            }, mCts.Token);
                        }
                        else
                        {
                            this.Dispatcher.SafeInvoke(()=> ShowErrors(result.MessageList), mCts.Token);
                        }
                    }
                    finally
                    {
                        UnsetBusyIndicator();
                    }
                }, mCts.Token);
            }
            else
            {
                UnsetBusyIndicator();
                ShowErrors(errors);
            }
        }

        private static void ShowErrors(MessageList errors)
        {
            var message = new StringBuilder();
            message.AppendLine("Correggere i seguenti errori:");
            foreach (var error in errors)
            {
                message.AppendLine(error.Text);
            }
            MessageBox.Show(message.ToString(), "Validazione");
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = null;
            this.DataContext = null;
            this.DialogResult = false;
        }

        /// <summary>
        /// Cancels pending dispatcher work, drops the injected services and detaches the lookup and
        /// auto-complete handlers before the base close runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            this.mCts.Cancel();
            this.mUICommandReceiver = null;
            this.mValidationService = null;
            this.mDAL = null;
            this.mdlParent.BeforeOpen -= mdlParent_BeforeOpen;
            this.autoCmplPrimaryKeys.TextChanged -= autoCmplTables_TextChanged;
            this.autoCmplPrimaryKeys.BrowserFilter -= autoCmplPrimaryKeys_BrowserFilter;
            this.autoCmplPrimaryKeys.ItemSelected -= autoCmplPrimaryKeys_ItemSelected;
            base.OnClosed(e);
        }

        private void autoCmplPrimaryKeys_ItemSelected(object sender, ItemSelectedEventArg e)
        {
            // True when SecondValue contains "int" in any case: "bigint" or "INT" gives true,
            // "varchar" gives false. The primary key counts as numeric exactly when it is a
            // counter.
            mEntity.IsCounter = Regex.IsMatch(e.Item.SecondValue, "int", RegexOptions.IgnoreCase);
            mEntity.IsPrimaryKeyNumeric = mEntity.IsCounter;
        }

        #region AutoComplete events

        /// <summary>
        /// The primary key box can be used only while the table box has text.
        /// </summary>
        private void autoCmplTables_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            autoCmplPrimaryKeys.IsEnabled = !String.IsNullOrEmpty(autoCmplTables.Text);
        }

        private void autoCmplPrimaryKeys_BrowserFilter(object sender, AutoCompleteBrowserFilterEventArgs e)
        {
            string tableName = Convert.ToString(this.autoCmplTables.DataValue);
            if (!String.IsNullOrEmpty(tableName))
            {
                e.Filters.Add(new DataParameter("TblName", DataType.String, tableName));
                e.Filters.Add(new DataParameter("val", DataType.String, this.autoCmplPrimaryKeys.Text.Trim() + "%"));
                e.Filters.ForceWherePattern = "object_name(idx.[object_id]) = @TblName AND col_name(idc.[object_id], idc.[column_id]) like @val";
            }
        }

        #endregion
    }
}
