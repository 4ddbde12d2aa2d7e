/*
 * Creates or edits a menu item of modal type in a dialog. OK validates the item on the UI thread,
 * then saves it through the IModalEditor on a pool thread while a busy indicator shows. Work sent
 * back to the UI thread goes through the dispatcher with a token that OnClosed cancels. The window
 * also answers two UI commands with format data and container settings.
 */
using System;
using System.Threading;
using System.Windows;
using Pellarex.EstroAF.CommandPattern;
using System.Text;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Interaction logic for NewOrEditModalItemWindow.xaml
    /// </summary>
    public partial class NewOrEditModalItemWindow : Window, IUICommandReceiver
    {

        private MenuItemEntity mEntity;
        private IInputValidationService mValidationService;
        private IModalEditor mDAL;
        /// <summary>
        /// Cancelled in OnClosed. It is passed to the pool work item and to every dispatcher call,
        /// so work queued after closing can be cancelled.
        /// </summary>
        private CancellationTokenSource mCts;

        public NewOrEditModalItemWindow(IInputValidationService validationService
            , IModalEditor dal)
        {
            mValidationService = validationService;
            mDAL = dal;
            mCts = new CancellationTokenSource();

            InitializeComponent();
            this.Style = (Style)this.TryFindResource("DesignerWindowStyle");
            this.Loaded += NewOrEditModalItemWindow_Loaded;
        }

        /// <summary>
        /// Set only after a successful save, with the entity's state reset to Unchanged; Cancel
        /// sets it to null.
        /// </summary>
        public MenuItemEntity ModalItemEntity { get; private set; }

        private void NewOrEditModalItemWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= NewOrEditModalItemWindow_Loaded;
            tbxItemName.Focus();
        }

        /// <summary>
        /// A null entity starts a new Modal item in Added state. The name can be edited only for
        /// Added items.
        /// </summary>
        public bool? Show(MenuItemEntity entity)
        {
            this.mEntity = entity;
            if (this.mEntity == null)
            {
                this.mEntity = new MenuItemEntity();
                this.mEntity.ItemType = ItemType.Modal;
                this.mEntity.State = EntityState.Added;
            }
            this.tbxItemName.IsReadOnly = !(this.mEntity.State == EntityState.Added);

            this.DataContext = mEntity;
            return this.ShowDialog();
        }

        private void SetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = true, mCts.Token);
        }

        private void UnsetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = false, mCts.Token);
        }

        /// <summary>
        /// Validation runs synchronously, and a failure shows the errors at once. On success Update
        /// runs on a pool thread, and the finally block clears the busy indicator whether the save
        /// succeeds, reports errors or throws. A clean save closes the dialog with true, while save
        /// errors leave it open.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var entity = (MenuItemEntity)this.DataContext;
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
                            entity.State = EntityState.Unchanged;
                            ModalItemEntity = entity;
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                this.DataContext = null;
                                this.DialogResult = true;
                            }, mCts.Token);
                        }
                        else
                        {
                            this.Dispatcher.SafeInvoke(() => ShowErrors(result.MessageList), mCts.Token);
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
            this.ModalItemEntity = null;
            this.DataContext = null;
            this.DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            this.mCts.Cancel();
            base.OnClosed(e);
        }
        
        #region IUICommandReceiver Members
        /// <summary>
        /// CtrlGetFormatInfo takes the first element of command.Params as the format name and
        /// returns a clone of that FormatInfo. CtrlGetContainerSettings returns new settings
        /// carrying this window's token. Any other key returns null and leaves Processed unset.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            switch (command.Key)
            {
                case "CtrlGetFormatInfo":
                    FormatInfo info = UserContext.Current.FormatInfoList[((object[])command.Params)[0] as string];
                    command.Processed = true;

                    return info.Clone();
                case "CtrlGetContainerSettings":
                    ContainerSettings settings = new ContainerSettings();
                    settings.CancellationToken = mCts.Token;
                    settings.FormatInfoList = UserContext.Current.FormatInfoList;
                    command.Processed = true;
                    return settings;
            }
            return null;
        }

        #endregion
    }
}
