/*
 * Dialog content for one notification. Dismissing asks the navigator command to dismiss the bound
 * notification and closes the dialog when that completes, while closing just reports false to the
 * host. The command object is created on the first Loaded event, so both buttons expect the host
 * to have set ParentContainer and the control to have loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public partial class NotificationUC : UserControl, IDialogControl, IDisposable
    {
        NavigatorCommand mNavigatorCommand;

        public NotificationUC()
        {
            InitializeComponent();
        }

        public IResult ParentContainer { get; set; }

        public TextItem Caption => new TextItem("Notifica");

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
                this.Loaded += NotificationUC_Loaded;
        }

        private void NotificationUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the setup run on the first load only.
            this.Loaded -= NotificationUC_Loaded;
            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
        }

        public void Dispose()
        {
        }


        private void btnDismiss_Click(object sender, RoutedEventArgs e)
        {
            NotificationUserEntity uItem = this.DataContext as NotificationUserEntity;
            if (uItem is not null)
            {
                // ChildResult is set to false only when DismissNotification invokes this callback,
                // not immediately on click.
                mNavigatorCommand.DismissNotification(uItem, () =>
                {
                    ParentContainer.ChildResult = false;
                });
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ParentContainer.ChildResult = false;
        }
    }
}
