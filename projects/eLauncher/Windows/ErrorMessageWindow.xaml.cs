/*
 * Dialog holding an exception set by the caller. One button shows the exception text through
 * ExceptionHelper in a message box, and one closes the dialog. The third opens the log, preferring
 * the manager's log when ManagerLocator finds a manager and using LogHelper otherwise.
 */
using System;
using System.Windows;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Logica di interazione per ErrorMessageWindow.xaml
    /// </summary>
    
    public partial class ErrorMessageWindow : Window
    {
        public ErrorMessageWindow()
        {
            this.InitializeComponent();

            this.Activated += ErrorMessageWindow_Activated;			
        }

        /// <summary>
        /// The handler unsubscribes itself, so it runs only on the first activation.
        /// </summary>
        private void ErrorMessageWindow_Activated(object sender, EventArgs e)
        {
            this.Activated -= ErrorMessageWindow_Activated;
        }

        public Exception Exception { get; set; }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(ExceptionHelper.ToString(this.Exception));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var locator = new ManagerLocator();
            if (locator.Manager != null)
                locator.Manager.Log.Show();
            else
                LogHelper.Show();
        }
    }
}
