/*
 * Asks whether to roll back the last fix. On load it has the update manager run
 * LoadRollbackFixData, then enables the Ok button, relabelled Sì, only when CanRollbackFix is
 * true. Ok switches the manager's action to RollbackLastFix and closes with DialogResult true,
 * leaving the rollback itself to the opener. Cancel closes with false.
 */
using Pellarex.EstroAF;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using UpdateManager;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Interaction logic for RollbackLastFixWindow.xaml
    /// </summary>
    public partial class RollbackLastFixWindow : Window
    {
        /// <summary>
        /// Passed to DoActionAsync; if the opener never sets it, it holds the default token, which
        /// never cancels.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }
        public RollbackLastFixWindow()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Hooked only outside the designer, so no manager action runs at design time.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += RollbackLastFixWindow_Loaded;
            }
        }

        private void RollbackLastFixWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= RollbackLastFixWindow_Loaded;
            var manager = GetUpdateManager();

            manager.Entity.Action = UpdateActionEnum.LoadRollbackFixData;
            manager.DoActionAsync(CancellationToken, () =>
            {
                btnOk.IsEnabled = manager.Entity.CanRollbackFix;
                if (manager.Entity.CanRollbackFix)
                {
                    btnOk.Content = "Sì";
                    btnCancel.Content = "No";
                }


            }, ex =>
            {
                this.ShowErrorMessage(this, ex);
                Close();
            });
        }

        private UpdateManager GetUpdateManager()
        {
            return (UpdateManager)mainGrid.DataContext;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            GetUpdateManager().Entity.Action = UpdateActionEnum.RollbackLastFix;
            DialogResult = true;
            Close();
        }
    }
}
