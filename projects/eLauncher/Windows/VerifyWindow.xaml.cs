/*
 * Window that starts hidden and becomes visible one second after construction, driven by a
 * one-shot DispatcherTimer.
 */
using System;
using System.Windows;
using System.Net.NetworkInformation;

using Pellarex.EstroAF;
using System.Windows.Threading;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Logica di interazione per VerifyWindow.xaml
    /// </summary>
    public partial class VerifyWindow : Window
    {
        public VerifyWindow()
        {
            InitializeComponent();

            this.Visibility = Visibility.Hidden;

            var timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            timer.Start();

            // The first tick comes only after the one-second interval, so this handler, attached
            // after Start, still receives it. Stopping the timer inside the handler makes it fire
            // only once.
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                this.Visibility = Visibility.Visible;
            };         
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
        }
    }
}
