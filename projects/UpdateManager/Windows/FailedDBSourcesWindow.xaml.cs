using System.Collections.Generic;
using System.Windows;

namespace UpdateManager.Windows
{
    /// <summary>
    /// Lists the companies whose database update failed.
    /// </summary>
    public partial class FailedDBSourcesWindow : Window
    {
        public FailedDBSourcesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Names of the failed DB sources to show.
        /// </summary>
        public void SetList(List<string> dbSources)
        {
            lstDBSources.ItemsSource = dbSources;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
