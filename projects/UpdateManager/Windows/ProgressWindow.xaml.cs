/*
 * Runs the update manager's current action as soon as the window first loads, then shows the
 * outcome. On success the cancel button becomes a close button, and any database sources that
 * failed are listed in a modal window. On failure the error is shown and the window closes. The
 * UpdateManager is read from MainGrid's DataContext, and one token source ties the running action
 * to the cancel button.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using UpdateManager.Windows;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();

        public ProgressWindow()
        {
            InitializeComponent();

            Loaded += ProgressWindow_Loaded;
        }

        void ProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the action start only once, even if Loaded fires again.
            Loaded -= ProgressWindow_Loaded;
            ExecuteFix();
        }

        private void ExecuteFix()
        {
            var manager = (UpdateManager)MainGrid.DataContext;

            manager.DoActionAsync(
                mCancellationTokenSource.Token,
                () =>
                {
                    manager.Entity.CanRollback = true;
                    BtnCancel.Content = "Chiudi";
                    if (manager.Entity.UpdatedDBSourceFailedDB.Count > 0)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ShowFailedDBSources(manager.Entity);
                        }));
                    }
                },
                ex =>
                {
                    // The error window gets no owner, and Close runs only after that modal window
                    // is dismissed.
                    this.ShowErrorMessage(null, ex);
                    Close();
                });

        }

        private void ShowFailedDBSources(UpdateEntity entity)
        {
            FailedDBSourcesWindow failedDBSourceWindow = new FailedDBSourcesWindow();
            failedDBSourceWindow.SetList(entity.UpdatedDBSourceFailedDB.Select(a => a.DBSource).ToList());
            failedDBSourceWindow.Owner = this;

            failedDBSourceWindow.ShowDialog();

        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling before Close signals DoActionAsync through the token it was given.
            mCancellationTokenSource.Cancel();
            Close();
        }
    }
}
