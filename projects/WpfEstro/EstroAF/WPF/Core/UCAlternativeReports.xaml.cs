/*
 * Shows a list of alternative reports, with default reports first, and lets the user print one by
 * clicking an item or double-clicking the list. The owner calls Init with the reports and its own
 * command handlers. The control then binds PrintCommand to local handlers, which record the
 * clicked report in LastReportSelected and pass the call on to the owner's handlers. Two toggle
 * buttons switch the list between big and small item views. Dispose unhooks handlers, clears
 * command bindings and releases the per-item buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for UCAlternativeReports.xaml
    /// </summary>
    public partial class UCAlternativeReports : UserControl, IDisposable, IUIApplicationMenuContent
    {
        #region members
        private List<Report> mReports;
        /// <summary>
        /// The owner's handler, stored by Init, that receives every print execution coming from a
        /// FrameworkElement; it has to be set before PrintCommand can run.
        /// </summary>
        private ExecutedRoutedEventHandler mParentCommandExecuted;
        /// <summary>
        /// The owner's can-execute handler, consulted only while this control is visible.
        /// </summary>
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        #endregion
        #region properties
        /// <summary>
        /// Set when PrintCommand comes from an element whose DataContext is a Report, and reset to
        /// null on every Loaded.
        /// </summary>
        public Report LastReportSelected { get; private set; }
        #endregion
        public UCAlternativeReports()
        {
            InitializeComponent();
        }


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
            if (!WpfUtility.IsDesignMode(this))
            {
                // The checked state of the buttons mirrors the list's current view type.
                btnBigItem.IsChecked = lstReports.ViewType == ViewType.BigItems;
                btnSmallItem.IsChecked = lstReports.ViewType == ViewType.SmallItems;
                btnBigItem.Click += BtnBigItem_Click;
                btnSmallItem.Click += BtnSmallItem_Click;

                // Items raise PrintCommand, which routes to the binding that Init adds.
                lstReports.ItemCommand = EstroAppCommands.PrintCommand;
                lstReports.MouseDoubleClick += LstReports_MouseDoubleClick;
            }

            EnsureVisualState();
        }

        private void LstReports_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no target, the routed command starts from the focused element, so
            // LastReportSelected changes only if that element's DataContext is a Report.
            EstroAppCommands.PrintCommand.Execute(null);
        }

        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            // The two buttons act as a pair: clicking one clears the other and switches the view.
            btnBigItem.IsChecked = false;
            lstReports.ViewType = ViewType.SmallItems;
        }


        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            btnSmallItem.IsChecked = false;
            lstReports.ViewType = ViewType.BigItems;
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }


        void EnsureVisualState()
        {
            tblNoReport.Foreground = ThemedResources.FontColor;
            tblNoReport.Opacity = 0.8;
            lstReports.IconBrush = ThemedResources.IconColorBlue;
        }


        public static List<string> GetActions()
        {
            return new List<string> { EstroAppCommands.PrintCommand.GetActionFromCommand() };
        }

        internal void Init(List<Report> reports, ExecutedRoutedEventHandler commandExecuted,
            CanExecuteRoutedEventHandler commandCanExecute)
        {
            mParentCommandExecuted = commandExecuted;
            mParentCommandCanExcecute = commandCanExecute;
            mReports = reports;
            // alternative reports
            if (reports == null || reports.Count == 0)
            {
                // With null or empty reports, only the message shows, and the early return skips
                // the command binding and the Loaded hook.
                tblNoReport.Visibility = Visibility.Visible;
                lstReports.Visibility = Visibility.Hidden;
                btnBigItem.Visibility = Visibility.Hidden;
                btnSmallItem.Visibility = Visibility.Hidden;
                return;
            }

            // OrderBy is stable, so defaults come first and the rest keep their order, e.g. [A,
            // B(default), C] becomes [B, A, C].
            lstReports.ItemsSource = reports.OrderBy(a => a.IsDefault ? 0 : 1).ToList();
            // Register specific commands
            CommandBindings.Add(new CommandBinding(EstroAppCommands.PrintCommand,
                UIPrintCommandExecuted, UICommandCanExecute));

            Loaded += UCAlternativeReports_Loaded;
        }

        private void UIPrintCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var srcElement = e.OriginalSource as FrameworkElement;
            if (srcElement != null)
            {
                var report = srcElement.DataContext as Report;
                if (report != null)
                {
                    LastReportSelected = report;
                }

                // Passed on even when the DataContext is not a Report, and in that case
                // LastReportSelected keeps its previous value.
                mParentCommandExecuted.Invoke(sender, e);
            }
        }

        private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // While hidden, the command is reported as unavailable without asking the owner.
            if (IsVisible)
                mParentCommandCanExcecute.Invoke(sender, e);
            else
                e.CanExecute = false;
        }

        private void UCAlternativeReports_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears any earlier choice each time the control loads and gives the list keyboard
            // focus.
            LastReportSelected = null;
            lstReports.Focus();
        }
        #region IDispose



        public void Dispose()
        {
            Loaded -= UCAlternativeReports_Loaded;
            CommandBindings.Clear();
            mParentCommandExecuted = null;
            mParentCommandCanExcecute = null;

            // ContainerFromItem returns null for items without a generated container, so only
            // realized items have their button released.
            foreach (var item in lstReports.Items)
            {
                var container = lstReports.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                if (container != null)
                {
                    var button = WpfUtility.FindVisualChild<ESButton>(container);
                    button.ImageIcon = null;
                    button.Command = null;
                    button.Dispose();
                }
            }
            lstReports.ItemsSource = null;

            btnBigItem.Click -= BtnBigItem_Click;
            btnSmallItem.Click -= BtnSmallItem_Click;
            btnBigItem.DisposeIfPossible();
            btnSmallItem.DisposeIfPossible();

            lstReports.MouseDoubleClick -= LstReports_MouseDoubleClick;
            lstReports.DisposeIfPossible();

            // Bindings and visual-tree handlers are removed last, after the item buttons have been
            // reached through the still-attached list.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Content = null;
        }

        #endregion

        void IUIApplicationMenuContent.Activate()
        {
            // Menu activation focuses the control itself; the list is focused only on Loaded.
            Focus();
        }
    }
}
