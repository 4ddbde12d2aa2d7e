/*
 * Code-behind for a settings dialog: on load it takes the SetupManager from MainGrid's DataContext
 * into mManager (null if the context is another type), and the OK button only closes the window.
 */
using eLauncher.Properties;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF {
    /// <summary>
    /// Interaction logic for AdvancedSettingWindow.xaml
    /// </summary>
    public partial class AdvancedSettingWindow : Window
    {
        SetupManager mManager;
        public AdvancedSettingWindow()
            {
            InitializeComponent();
            }

        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            mManager = MainGrid.DataContext as SetupManager;
            }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
            {
            Close();
            }
        #endregion
        }
}
