/*
 * Window that holds an Exception for display. One button closes it; the other opens the log of the
 * manager registered in ManagerLocator.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Logica di interazione per ErrorMessageWindow.xaml
    /// </summary>
    public partial class ErrorMessageWindow : Window
    {
        public ErrorMessageWindow()
        {
            InitializeComponent();
        }

        public Exception Exception { get; set; }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            ManagerLocator.Manager.Log.Show();
        }
    }
}
