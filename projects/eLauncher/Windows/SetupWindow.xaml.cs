/*
 * Setup form whose logic lives in the SetupManager bound as the main grid's DataContext. Next
 * validates the entity and, on success, opens a ProgressWindow before closing this window. The
 * other buttons pick a folder, cancel, or open advanced settings as a modal child.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Logica di interazione per SetupWindow.xaml
    /// </summary>
    
    public partial class SetupWindow : Window
    {
        protected AsyncOperation mAsyncOperation;

        public SetupWindow()
        {
            this.InitializeComponent();
            // Created in the constructor on the UI thread, so it captures that thread's
            // synchronization context.
            mAsyncOperation = AsyncOperationManager.CreateOperation(null);
        }

        private SetupManager Manager { get { return MainGrid.DataContext as SetupManager; } }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.Manager.ActionValidateEntity())
            {
                var progressWindow = new ProgressWindow();
                progressWindow.Show();

                this.Close();
            }
        }

        private void BtnFolderPicker_Click(object sender, RoutedEventArgs e)
        {
            this.Manager.ActionChoosePath();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the settings dialog over this window, and ShowDialog blocks
            // until it closes.
            var w = new AdvancedSettingWindow() { Owner = this };
            w.ShowDialog();
        }
    }
}
