/*
 * Lists recently used items in a menu panel and forwards the open command to the host. Init must
 * run before the control loads. It stores the host's read method and command handlers, binds
 * OpenRecentItemCommand, and hooks Loaded. Each load fetches the list through a callback and shows
 * either the "no recent" text or the list. When the list's item containers are created, each
 * button is given a default icon and command, and the first button gets focus. When an item is
 * executed, its RecentItem is recorded in LastSelected before the host's handler runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for UCRecent.xaml
    /// </summary>
    public partial class UCRecent : UserControl, IDisposable, IUIApplicationMenuContent
    {
        /// <summary>
        /// Takes a continuation that the host calls with the list; a null or empty list shows the
        /// "no recent" text.
        /// </summary>
        private Action<Action<List<RecentItem>>> mReadRecentMethod;
        public UCRecent()
        {
            InitializeComponent();
        }

        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        private ExecutedRoutedEventHandler mParentCommandExecuted;

        public RecentItem LastSelected
        {
            get;
            private set;
        }

        /// <summary>
        /// Gives the action strings this panel handles; at present only the one for
        /// OpenRecentItemCommand.
        /// </summary>
        public static List<string> GetActions()
        {
            return new List<string>()
            {
                EstroAppCommands.OpenRecentItemCommand.GetActionFromCommand(),
            };
        }

        /// <summary>
        /// Loaded is hooked here and its handler calls mReadRecentMethod, so calling Init after the
        /// control has loaded means no list is read for that load.
        /// </summary>
        public void Init(Action<Action<List<RecentItem>>> readRecentMethod, ExecutedRoutedEventHandler commandExecutedHandler, CanExecuteRoutedEventHandler commandCanExecute)
        {
            mReadRecentMethod = readRecentMethod;
            mParentCommandExecuted = commandExecutedHandler;
            mParentCommandCanExcecute = commandCanExecute;

            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.OpenRecentItemCommand, OpenCommandExecuted, UIOpenMemoCommandCanExecute));
            this.Loaded += UCRecent_Loaded;
        }

        private void OpenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cleared first so a command not raised by an ESButton, or a button whose DataContext
            // is not a RecentItem, leaves LastSelected null.
            LastSelected = null;
            ESButton btn = e.OriginalSource as ESButton;
            if (btn != null)
            {
                LastSelected = btn.DataContext as RecentItem;
            }
            // The host runs after LastSelected is set, so it can read the chosen item from this
            // control.
            mParentCommandExecuted(sender, e);
        }

        private void UIOpenMemoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // When the panel is hidden, the command is disabled without asking the host, so the
            // panel cannot open items while it is not shown.
            if (this.IsVisible)
            {
                mParentCommandCanExcecute(sender, e);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // StatusChanged fires several times during generation; buttons exist only once
            // containers have been generated.
            if (lstRecents.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < lstRecents.Items.Count; i++)
                {
                    System.Windows.Controls.ListBoxItem lstItem = lstRecents.ItemContainerGenerator.ContainerFromItem(lstRecents.Items[i]) as System.Windows.Controls.ListBoxItem;
                    if (lstItem != null)
                    {
                        // Applying the item's template and its ContentPresenter's template builds
                        // the visual tree now, so FindVisualChild can reach the ESButton.
                        lstItem.ApplyTemplate();
                        WpfUtility.FindVisualChild<ContentPresenter>(lstItem)?.ApplyTemplate();
                        ESButton btn = WpfUtility.FindVisualChild<ESButton>(lstItem);
                        if (btn == null)
                        {
                            continue;
                        }

                        // Defaults are filled in only where the item template leaves them unset,
                        // so a template's own icon or command wins.
                        if (btn.ImageIcon == null)
                        {
                            btn.ImageIcon = RibbonHelper.GetImageSource("OpenRecentItem");
                        }
                        if (btn.Command == null)
                        {
                            btn.Command = EstroAppCommands.OpenRecentItemCommand;
                        }
                        // For example, with three items, only the button for Items[0] takes focus,
                        // which puts keyboard focus on the newest entry.
                        if (i == 0)
                        {
                            btn.Focus();
                        }
                    }
                }

            }
        }

        private void UCRecent_Loaded(object sender, RoutedEventArgs e)
        {
            LastSelected = null;
            // The busy indicator stays on until the read method calls back; if it never calls
            // back, the indicator is never cleared.
            this.busyIndicator.IsBusy = true;
            mReadRecentMethod((list) =>
            {
                busyIndicator.IsBusy = false;
                if (list == null || list.Count == 0)
                {
                    tblNoRecent.Visibility = Visibility.Visible;
                    lstRecents.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tblNoRecent.Visibility = Visibility.Collapsed;
                    lstRecents.Visibility = Visibility.Visible;
                    // Subscribed before ItemsSource is set so the handler sees the container
                    // generation started by the new source.
                    lstRecents.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                    lstRecents.ItemsSource = list;
                    lstRecents.Focus();
                }
            });
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
            // Runs after the font setup; it styles only the "no recent" text, dimmed to 80%
            // opacity.
            EnsureVisualState();
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        private void EnsureVisualState()
        {
            tblNoRecent.Foreground = ControlTheme.ThemedResources.FontColor;
            tblNoRecent.Opacity = 0.8;
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches Loaded, the command binding and the host handlers, then clears bindings,
        /// visual-tree handlers and content.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= UCRecent_Loaded;
            this.CommandBindings.Clear();
            mParentCommandExecuted = null;
            mParentCommandCanExcecute = null;
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Content = null;
        }

        #endregion

        #region IUIApplicationMenuContent Members

        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }

        #endregion
    }
}
