/*
 * Runs the SetupManager bound to MainGrid's DataContext once the window loads, then closes when
 * that action completes, or shows its error and closes if it fails; the cancel button signals the
 * token passed to the action and closes immediately.
 */
using System.Windows;

namespace Pellarex.EstroAF
{
    public partial class ProgressWindow : Window
    {
        private System.Threading.CancellationTokenSource mCancellationTokenSource = new System.Threading.CancellationTokenSource();
        public ProgressWindow()
        {
            InitializeComponent();
            this.Loaded += ProgressWindow_Loaded;
        }

        /// <summary>
        /// Yields null when the DataContext is not a SetupManager.
        /// </summary>
        private SetupManager Manager { get { return MainGrid.DataContext as SetupManager; } }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mCancellationTokenSource.Cancel();
            this.Close();
        }

        private void ProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again, so unsubscribing keeps the action from starting twice.
            this.Loaded -= ProgressWindow_Loaded;
            Manager.DoActionAsync(
                () => { this.Close(); },
                ex => { this.ShowErrorMessage(null, ex); this.Close(); },
                mCancellationTokenSource.Token);
        }
    }
}
