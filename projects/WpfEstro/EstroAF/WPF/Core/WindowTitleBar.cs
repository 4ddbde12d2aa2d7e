/*
 * Implements a custom window title bar that a window template hosts: it shows the title and user
 * name, and wires the minimize, maximize, restore, close and system-menu buttons to the parent
 * window through SystemCommands bindings. It also provides an options menu and a search popup for
 * menus and links. OnApplyTemplate does nearly all the setup: it looks up the template parts by
 * name, finds the parent window through SetOwner or Window.GetWindow, and adds command bindings to
 * that window. It then trims the options menu by competence area and applies theme brushes. The
 * widget, hierarchy, ribbon and report options keep their checkboxes in sync with public
 * properties and raise bubbling routed events. Dispose detaches the handlers and bindings that
 * setup attached.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// A Control with a default style; its visual parts exist only after the template is applied,
    /// so most members do nothing useful until OnApplyTemplate has run.
    /// </summary>
    public class WindowTitleBar : Control, IDisposable
    {
        #region Fields

        /// <summary>
        /// The window this bar controls. SetOwner sets it, or OnApplyTemplate fills it from
        /// Window.GetWindow when it is still null and HookToParentWindow is true. Dispose clears
        /// it.
        /// </summary>
        private Window mParentWindow = default(Window);
        private bool disposedValue;

        /// <summary>
        /// Template parts assigned in OnApplyTemplate with "as" casts. Each one stays null before
        /// the template is applied, or when the template has no element with the expected name and
        /// type.
        /// </summary>
        private ToggleButton RestoreWindowButton;
        private ToggleButton MinimizeWindowButton;
        private ToggleButton MaximizeWindowButton;
        private SystemMenuButton ButtonSystemMenu;
        private ToggleButton WindowOptionsButton;
        private ToggleButton CloseWindowButton;
        private ToggleButton FindMenuOrLinkButton;
        /// <summary>
        /// Options-menu checkboxes. WindowOptionsButton_ItemsCheckedOrUnchecked matches them by
        /// their Name, and RemoveWindowOptions can take them out of the menu by their
        /// CompetenceArea.
        /// </summary>
        private MenuItem mCbxShowWidgetPanel = null;
        private MenuItem mCbxToggleRibbonCommandVisibility = null;
        private MenuItem mCbxToggleHierarchyWinVisibility = null;
        private MenuItem mCbxExecutePreviewOnReportOpen = null;
        private FindMenuOrLinkUC FindMenuOrLinkUC;
        private TextBlock tblTitle;
        private ToggleButton BtnUser;
        private TextBlock tblUser;
        private ContextMenu ctxWindowOptions;
        private Popup findMenuOrLinkPopup;
        private Panel TitleBarPanel;
        private Shape TitleBarSeparator;

        /// <summary>
        /// When set, this binding replaces the default CloseWindowCommand binding on the parent
        /// window, and its command drives the close button.
        /// </summary>
        private CommandBinding mCustomCloseCommandBinding = null;
        /// <summary>
        /// The ribbon found in the parent WindowBase template. Its IsMinimized state is mirrored by
        /// the ribbon checkbox in the options menu.
        /// </summary>
        private System.Windows.Controls.Ribbon.Ribbon mRibbon = null;

        /// <summary>
        /// Passed to every Dispatcher.SafeInvoke call here. It is handed to FindMenuOrLinkUC only
        /// once, in OnApplyTemplate, so later changes do not reach that control.
        /// </summary>
        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;
        #endregion Fields

        #region Constructors

        public WindowTitleBar()
        {
            // Makes the theme look up this type's default style, which supplies the template that
            // holds every named part.
            DefaultStyleKey = typeof(WindowTitleBar);

            //HACK: Turn keyboard focusing off for the entire title bar.
            Focusable = false;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Called with the item name when the search popup reports a menu item click, after the
        /// popup has been closed.
        /// </summary>
        public Action<string> MenuItemClicked { get; set; }
        /// <summary>
        /// When false, the parent window is taken only from SetOwner and never looked up from the
        /// visual tree.
        /// </summary>
        public bool HookToParentWindow { get; set; } = true;

        private bool mIsWidgetPanelVisible = true;
        /// <summary>
        /// The backing field is written before the checkbox is updated. The checkbox change then
        /// reaches SetWidgetPanelVisible, which finds the value already equal and raises no event.
        /// So setting this property in code never raises WidgetPanelVisibilityChanged; only user
        /// toggles do.
        /// </summary>
        public bool IsWidgetPanelVisible
        {
            get => mIsWidgetPanelVisible;
            set
            {
                if (mIsWidgetPanelVisible != value)
                {
                    mIsWidgetPanelVisible = value;
                    SetShowWidgetPanel(value);
                }
            }
        }

        // Provide CLR accessors for the event
        public event RoutedEventHandler WidgetPanelVisibilityChanged
        {
            add { AddHandler(WidgetPanelVisibilityChangedEvent, value); }
            remove { RemoveHandler(WidgetPanelVisibilityChangedEvent, value); }
        }

        private bool mIsHierarchyPanelVisible;
        /// <summary>
        /// Same pattern as IsWidgetPanelVisible: setting it in code updates the hierarchy checkbox
        /// but does not raise HierarchyPanelVisibilityChanged.
        /// </summary>
        public bool IsHierarchyPanelVisible
        {
            get => mIsHierarchyPanelVisible;
            set
            {
                if (mIsHierarchyPanelVisible != value)
                {
                    mIsHierarchyPanelVisible = value;
                    EnsureHierarchyButtonValue(value);
                }
            }
        }

        // Provide CLR accessors for the event
        public event RoutedEventHandler HierarchyPanelVisibilityChanged
        {
            add { AddHandler(HierarchyPanelVisibilityChangedEvent, value); }
            remove { RemoveHandler(HierarchyPanelVisibilityChangedEvent, value); }
        }

        /// <summary>
        /// Get or set the CompetenceArea for each button
        /// </summary>
        public static string GetCompetenceArea(DependencyObject obj)
        {
            // Reads the attached CompetenceArea value that RemoveWindowOptions compares against
            // the area names "Widget", "HierarchyCard", "Ribbon" and "Report".
            return (string)obj.GetValue(CompetenceAreaProperty);
        }

        /// <summary>
        /// Set the competence area for all buttons
        /// </summary>
        /// <param name="obj">Define WindowBase</param>
        /// <param name="value">Define competence area name</param>
        public static void SetCompetenceArea(DependencyObject obj, string value)
        {
            obj.SetValue(CompetenceAreaProperty, value);
        }

        /// <summary>
        /// Get or set the item links for search panel
        /// </summary>
        public List<ItemLink> ItemLinks
        {
            get { return (List<ItemLink>)GetValue(ItemLinksProperty); }
            set { SetValue(ItemLinksProperty, value); }
        }

        public UIElement UserContent
        {
            get { return (UIElement)GetValue(UserContentProperty); }
            set { SetValue(UserContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// Before the template is applied tblTitle is null and this does nothing; OnApplyTemplate
        /// calls EnsureTitle again at its end.
        /// </summary>
        private static void OnTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowTitleBar)d).EnsureTitle();
        }

        /// <summary>
        /// Gets or sets the visibility of the title.
        /// </summary>
        /// <value>The title visibility.</value>
        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }
        private static void OnTitleVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowTitleBar)d).EnsureTitleVisibility();
        }

        /// <summary>
        /// Gets or sets the CommandTarget.
        /// </summary>
        /// <value>The CommandTarget.</value>
        public UIElement CommandTarget
        {
            get { return (UIElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the visibility of the Close button
        /// </summary>
        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        private static void OnCloseButtonVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowTitleBar)d).EnsureCloseButtonVisibility();
        }

        /// <summary>
        /// Reads the popup state through Dispatcher.SafeInvoke, so callers on other threads can
        /// query it. It is false before the template provides the popup.
        /// </summary>
        public bool IsFindMenuOrLinkOpened => Dispatcher.SafeInvoke(() => findMenuOrLinkPopup != null && findMenuOrLinkPopup.IsOpen, CancellationToken);

        private bool mIsExecutePreviewOnReportOpenVisible;
        /// <summary>
        /// Pushed into the report checkbox during OnApplyTemplate and written back each time the
        /// user toggles that checkbox.
        /// </summary>
        public bool ExecutePreviewOnReportOpen { get; set; } = true;
        /// <summary>
        /// Defaults to false, so the "Report" options are removed when the template is applied
        /// unless this was set to true beforehand. Setting it to true afterwards does not bring
        /// removed items back.
        /// </summary>
        public bool IsExecutePreviewOnReportOpenVisible
        {
            get => mIsExecutePreviewOnReportOpenVisible;
            set
            {
                if (mIsExecutePreviewOnReportOpenVisible != value)
                {
                    mIsExecutePreviewOnReportOpenVisible = value;
                    EnsureIsExecutePreviewOnReportOpenVisibility();
                }
            }
        }

        #endregion Public Properties

        #region Overridden Methods

        public override void OnApplyTemplate()
        {
            //Get all the references to controls exposed through the template
            TitleBarPanel = Template.FindName("TitleBarPanel", this) as Panel;
            RestoreWindowButton = Template.FindName("RestoreWindowButton", this) as ToggleButton;
            MinimizeWindowButton = Template.FindName("MinimizeWindowButton", this) as ToggleButton;
            MaximizeWindowButton = Template.FindName("MaximizeWindowButton", this) as ToggleButton;
            ButtonSystemMenu = Template.FindName("ButtonSystemMenu", this) as SystemMenuButton;
            CloseWindowButton = Template.FindName("CloseWindowButton", this) as ToggleButton;
            WindowOptionsButton = Template.FindName("WindowOptionsButton", this) as ToggleButton;
            FindMenuOrLinkButton = Template.FindName("FindMenuOrLinkButton", this) as ToggleButton;
            FindMenuOrLinkUC = Template.FindName("FindMenuOrLinkUC", this) as FindMenuOrLinkUC;
            tblTitle = Template.FindName("tblTitle", this) as TextBlock;
            BtnUser = Template.FindName("BtnUser", this) as ToggleButton;
            tblUser = Template.FindName("tblUser", this) as TextBlock;
            ctxWindowOptions = Template.FindName("ctxWindowOptions", this) as ContextMenu;
            findMenuOrLinkPopup = Template.FindName("findMenuOrLinkPopup", this) as Popup;
            TitleBarSeparator = Template.FindName("TitleBarSeparator", this) as Shape;
            // These names are also the case labels in WindowOptionsButton_ItemsCheckedOrUnchecked,
            // so renaming them in the template breaks the checkbox handling.
            mCbxShowWidgetPanel = Template.FindName("CbxWidgetPanel", this) as MenuItem;
            mCbxToggleRibbonCommandVisibility = Template.FindName("ToggleRibbonCommandVisibility", this) as MenuItem;
            mCbxToggleHierarchyWinVisibility = Template.FindName("ToggleHierarchyWinVisibility", this) as MenuItem;
            mCbxExecutePreviewOnReportOpen = Template.FindName("CbxExecutePreviewOnReportOpen", this) as MenuItem;

            base.OnApplyTemplate();

            // In the designer there is no user context or parent window, so all wiring is skipped
            // and only the title, visibility and design-time brushes below are applied.
            if (WpfUtility.IsDesignMode(this) == false)
            {
                #region init
                // Shows "???" when there is no current user context or it has no user name.
                tblUser.Text = UserContext.Current?.User ?? "???";

                // if configurator user hide some buttons
                if (UserContext.Current != null && UserContext.Current.ExistData("IsConfigurator"))
                {
                    // Configurator users cannot open the search popup and lose the widget and
                    // hierarchy options, whatever later checks decide.
                    FindMenuOrLinkButton.IsEnabled = false;
                    RemoveWindowOptions("Widget");
                    RemoveWindowOptions("HierarchyCard");

                }

                // An owner given earlier through SetOwner takes precedence over the visual-tree
                // lookup.
                if (mParentWindow == null && HookToParentWindow)
                {
                    mParentWindow = Window.GetWindow(this);
                }

                #region ParentWindow Hooked
                if (mParentWindow != null)
                {
                    //Hook up the default close command
                    if (mCustomCloseCommandBinding == null)
                    {
                        // Without a custom close binding, the default close command is routed to
                        // OnCloseWindow. The Contains check keeps a custom binding that
                        // ReplaceCloseCommandBinding already placed on the window from being added
                        // twice.
                        mParentWindow.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseWindow));
                    }
                    else if (!mParentWindow.CommandBindings.Contains(mCustomCloseCommandBinding))
                    {
                        mParentWindow.CommandBindings.Add(mCustomCloseCommandBinding);
                    }

                    //Hook up additional bindings such as maximize, minimize, restore window, show system menu
                    mParentWindow.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, OnMaximizeWindow, OnCanResizeWindow));
                    // OnCanResizeWindow and OnCanMinimizeWindow enable these commands from the
                    // window's ResizeMode. For example, CanMinimize allows minimize but disables
                    // maximize and restore.
                    mParentWindow.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeWindow, OnCanMinimizeWindow));
                    mParentWindow.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, OnRestoreWindow, OnCanResizeWindow));
                    mParentWindow.CommandBindings.Add(new CommandBinding(SystemCommands.ShowSystemMenuCommand, OnShowSystemCommand, OnCanShowSystemCommand));

                    //Set the command sources
                    CloseWindowButton.Command = mCustomCloseCommandBinding?.Command ?? SystemCommands.CloseWindowCommand;
                    // The close button uses the custom command when one is set, otherwise the
                    // standard close command that the binding above handles.
                    MinimizeWindowButton.Command = SystemCommands.MinimizeWindowCommand;
                    RestoreWindowButton.Command = SystemCommands.RestoreWindowCommand;
                    MaximizeWindowButton.Command = SystemCommands.MaximizeWindowCommand;
                    ButtonSystemMenu.Command = SystemCommands.ShowSystemMenuCommand;
                    // A double-click on the system menu button closes the window with
                    // Window.Close, without going through the close command binding.
                    ButtonSystemMenu.MouseDoubleClick += mPartSystemMenuButton_MouseDoubleClick;

                    //Set the visibility of the buttons depending on whether its a dialog or not
                    if (IsDialog(mParentWindow))
                    {
                        // Runs before EnsureWindowState, so for dialogs that method leaves the
                        // maximize button collapsed in the Normal state.
                        SetComponentVisibilityAsDialog();
                    }

                    // Sets the initial restore/maximize visibility; the StateChanged hook below
                    // keeps it current afterwards.
                    EnsureWindowState();

                    mParentWindow.StateChanged += ParentWindow_StateChanged;

                    //Hide the titlebar if indicated
                    if (mParentWindow is WindowBase windowbase && windowbase.CollapseTitleBar)
                    {
                        // A WindowBase can ask for the whole bar to be hidden; the bindings above
                        // are still added, so keyboard and system commands keep working.
                        this.Visibility = Visibility.Collapsed;
                    }

                    // Looks for a ribbon named PART_MainRibbon in the parent WindowBase template.
                    // If there is none, the "Ribbon" options are removed.
                    mRibbon = GetRibbonFromParentWindowBase();
                    if (mRibbon is not null)
                    {
                        // The checkbox means "expanded", so it is the inverse of IsMinimized.
                        SetRibbonWindowOptionsEnabled(!mRibbon.IsMinimized);
                        if (mRibbon is Ribbon bestRibbon)
                        {
                            // Only the unqualified Ribbon type provides IsMinimizedChanged. For
                            // other ribbons the checkbox is synced once here and not updated
                            // afterwards.
                            bestRibbon.IsMinimizedChanged += CoreRibbon_IsMinimizedChanged;
                        }
                    }
                    else
                    {
                        RemoveWindowOptions("Ribbon");
                    }
                }
                else
                {
                    //No parent window: show the title bar buttons as for a dialog
                    SetComponentVisibilityAsDialog();
                }
                #endregion ParentWindow Hooked

                // Runs after the dialog visibility step so a custom close command makes the close
                // button visible even on dialogs.
                EnsureCustomCloseCommand();

                // The options menu opens on left click; the ContextMenuOpening handler marks the
                // event handled so right-click does not open a menu.
                WindowOptionsButton.Click += WindowOptionsButton_Click;
                WindowOptionsButton.ContextMenuOpening += WindowOptionsButton_ContextMenuOpening;
                // Pushes the values set before the template existed into the checkboxes, since the
                // property setters could not reach them then.
                SetShowWidgetPanel(IsWidgetPanelVisible);
                EnsureHierarchyButtonValue(mIsHierarchyPanelVisible);

                if (mCbxExecutePreviewOnReportOpen is not null)
                {
                    mCbxExecutePreviewOnReportOpen.IsChecked = ExecutePreviewOnReportOpen;
                }

                if (ctxWindowOptions is not null)
                {
                    // Click, Checked and Unchecked bubble from any menu item up to the
                    // ContextMenu, so these three handlers serve every option item.
                    ctxWindowOptions.PlacementTarget = WindowOptionsButton;
                    ctxWindowOptions.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(WindowOptionsButton_ItemsClick), false);
                    ctxWindowOptions.AddHandler(MenuItem.CheckedEvent, new RoutedEventHandler(WindowOptionsButton_ItemsCheckedOrUnchecked), false);
                    ctxWindowOptions.AddHandler(MenuItem.UncheckedEvent, new RoutedEventHandler(WindowOptionsButton_ItemsCheckedOrUnchecked), false);

                    //Disable the context menu for non WindowBase windows
                    if (mParentWindow is not null && typeof(WindowBase).IsAssignableFrom(mParentWindow.GetType()) == false)
                    {
                        // Only WindowBase windows can act on the options, so for other windows the
                        // menu is disabled and the option pruning below is skipped.
                        ctxWindowOptions.IsEnabled = false;
                    }

                    if (ctxWindowOptions.IsEnabled)
                    {
                        // Prunes the widget option for windows that do not support widgets or have
                        // none available.
                        EnsureWidgetPanelVisibilityOptions();

                        if (mParentWindow is WindowCardBase windowCardBase)
                        {
                            // The hierarchy option is kept when Config or HasHierarchy is null,
                            // because null == false is false; it is removed only for an explicit
                            // false.
                            if (windowCardBase?.Config?.HasHierarchy == false)
                            {
                                RemoveWindowOptions("HierarchyCard");
                            }
                        }
                        else
                        {
                            // Any parent that is not a WindowCardBase, including a null parent,
                            // loses the hierarchy option.
                            RemoveWindowOptions("HierarchyCard");
                        }
                    }
                }


                //Title bar button to find menu, table or command
                findMenuOrLinkPopup.PlacementTarget = FindMenuOrLinkButton;
                // Focus moves to the search box once the popup is open, and Escape closes it
                // again.
                findMenuOrLinkPopup.Opened += FindMenuOrLinkPopup_Opened;
                findMenuOrLinkPopup.PreviewKeyUp += FindMenuOrLinkPopup_PreviewKeyUp;
                FindMenuOrLinkButton.Click += FindMenuOrLinkButton_Click;
                // The search control gets the parent window title, or null when there is no
                // parent.
                FindMenuOrLinkUC.MenuItemBaseSearch = mParentWindow?.Title;
                FindMenuOrLinkUC.MenuItemClicked = (string itemName) => ClosePopupAndInvokeDelegate(MenuItemClicked, itemName);
                // Link clicks pass a null delegate, so they only close the popup.
                FindMenuOrLinkUC.ItemLinkClicked = (ItemLink link) => ClosePopupAndInvokeDelegate(null, link);
                FindMenuOrLinkUC.CancellationToken = CancellationToken;
                #endregion
            }
            // These run in design mode too. EnsureCloseButtonVisibility runs after the dialog and
            // custom-close steps, so the CloseButtonVisibility value (Visible by default) decides
            // the final state of the close button.
            EnsureTitle();
            EnsureTitleVisibility();
            EnsureCloseButtonVisibility();
            EnsureIsExecutePreviewOnReportOpenVisibility();
            EnsureVisualState();
        }

        /// <summary>
        /// Fires after the ribbon is minimized or expanded from anywhere. Setting IsChecked to the
        /// value it already has raises no Checked or Unchecked event, so this does not loop back
        /// into SetRibbonIsMinimized.
        /// </summary>
        private void CoreRibbon_IsMinimizedChanged(object sender, EventArgs e)
        {
            if (mRibbon is not null)
            {
                SetRibbonWindowOptionsEnabled(!mRibbon.IsMinimized);
            }

        }

        private void FindMenuOrLinkPopup_PreviewKeyUp(object sender, KeyEventArgs e)   //Close popup if user press escape and focus is in the popup
        {
            // Escape closes the popup only if no earlier handler marked the key as handled.
            if (e.Handled == false && e.Key == Key.Escape && findMenuOrLinkPopup.IsOpen)
            {
                findMenuOrLinkPopup.IsOpen = false;
            }
        }

        private void FindMenuOrLinkPopup_Opened(object sender, EventArgs e) => FindMenuOrLinkUC.FocusSearchControl();

        /// <summary>
        /// The checkbox is updated through Dispatcher.SafeInvoke, so the hierarchy property may be
        /// set from a non-UI thread. It does nothing before the template supplies the checkbox.
        /// </summary>
        private void EnsureHierarchyButtonValue(bool isVisible) => Dispatcher.SafeInvoke(() => { if (mCbxToggleHierarchyWinVisibility is not null) { mCbxToggleHierarchyWinVisibility.IsChecked = isVisible; } }, CancellationToken);

        private void EnsureCloseButtonVisibility()
        {
            if (CloseWindowButton != null)
            {
                // Mirrors the CloseButtonVisibility dependency property onto the template button.
                CloseWindowButton.Visibility = CloseButtonVisibility;
            }

            //Ensure visibility of the separator line
            if (WindowOptionsButton != null &&
                TitleBarSeparator != null &&
                WindowOptionsButton.Visibility == Visibility.Collapsed &&
                UserContent == null)
            {
                // The separator is hidden only when nothing would stand beside it: the options
                // button is collapsed and no user content exists. It is never made visible again
                // here.
                TitleBarSeparator.Visibility = Visibility.Collapsed;
            }
        }
        private void EnsureIsExecutePreviewOnReportOpenVisibility()
        {
            if (!IsExecutePreviewOnReportOpenVisible)
            {
                // Removes every options-menu item tagged with the "Report" competence area.
                RemoveWindowOptions("Report");
            }
        }
        private void EnsureTitle()
        {
            if (tblTitle != null)
            {
                // An explicit Title wins. Otherwise the parent window title is used, plus the
                // database source for ordinary windows. For example, "Main" with source "DB1"
                // shows "Main (DB1)", while modal and ChildWindowHost windows show just "Main".
                // With neither a Title nor a parent, the text is left unchanged.
                if (string.IsNullOrEmpty(Title))
                {
                    if (mParentWindow != null)
                    {
                        string titleText = mParentWindow.Title;
                        if (UserContext.Current?.DatabaseInfo != null &&
                            typeof(WindowModalBase).IsAssignableFrom(mParentWindow.GetType()) == false &&
                            typeof(ChildWindowHost).IsAssignableFrom(mParentWindow.GetType()) == false)
                        {
                            titleText += ($" ({UserContext.Current.DatabaseInfo.DBSource})");
                        }
                        tblTitle.Text = titleText;
                    }
                }
                else
                {
                    tblTitle.Text = Title ?? "";
                }
            }
        }

        private void EnsureTitleVisibility()
        {
            if (tblTitle != null)
            {
                tblTitle.Visibility = TitleVisibility;
            }
        }

        //Set the visibility modifiers of the buttons that belong to a dialog
        private void SetComponentVisibilityAsDialog()
        {
            // Dialogs get a bare bar: window buttons, search, options and user button are
            // collapsed, and the close button stays only when a custom close binding exists.
            MinimizeWindowButton.Visibility = Visibility.Collapsed;
            RestoreWindowButton.Visibility = Visibility.Collapsed;
            MaximizeWindowButton.Visibility = Visibility.Collapsed;
            CloseWindowButton.Visibility = Visibility.Collapsed;
            if (mCustomCloseCommandBinding != null) CloseWindowButton.Visibility = Visibility.Visible;
            FindMenuOrLinkButton.Visibility = Visibility.Collapsed;
            WindowOptionsButton.Visibility = Visibility.Collapsed;

            BtnUser.Visibility = Visibility.Collapsed;

            if (mParentWindow is not null)
            {
                // Hierarchical item windows keep a minimize button but hide the user text and
                // separator.
                if (typeof(WindowHierarchicalItem).IsAssignableFrom(mParentWindow.GetType()))
                {
                    tblUser.Visibility = Visibility.Collapsed;
                    MinimizeWindowButton.Visibility = Visibility.Visible;
                    TitleBarSeparator.Visibility = Visibility.Collapsed;
                }

            }
        }

        /// <summary>
        /// Can be called before or after the template is applied. It always stores the binding and
        /// updates the close button if it exists; the comment below explains when the window
        /// binding is swapped.
        /// </summary>
        public void ReplaceCloseCommandBinding(CommandBinding commandBinding)
        {
            mCustomCloseCommandBinding = commandBinding;

            if (mParentWindow != null)
            {
                // The binding is swapped only if the window already has a CloseWindowCommand
                // binding. Otherwise it is just stored, and OnApplyTemplate then adds it in place
                // of the default close binding.
                var commandBindingExisting = mParentWindow.CommandBindings.OfType<CommandBinding>().FirstOrDefault(a => a.Command == SystemCommands.CloseWindowCommand);
                // Only the first binding for CloseWindowCommand is replaced; others for the same
                // command stay on the window.
                if (commandBindingExisting != null)
                {
                    mParentWindow.CommandBindings.Remove(commandBindingExisting);
                    mParentWindow.CommandBindings.Add(commandBinding);
                }
            }
            EnsureCustomCloseCommand();
        }

        private void EnsureCustomCloseCommand()
        {
            // Points the button directly at the custom command and forces it visible. Both must
            // exist, so this does nothing before the template is applied.
            if (CloseWindowButton != null && mCustomCloseCommandBinding != null)
            {
                CloseWindowButton.Command = mCustomCloseCommandBinding.Command;
                CloseWindowButton.Click -= CloseWindowButton_Click;
                CloseWindowButton.Visibility = Visibility.Visible;
            }
        }

        private void CustomCloseCommand_CanExecuteChanged(object sender, EventArgs e)   //Not used for now
        {
            mCustomCloseCommandBinding.Command.CanExecute(null);
        }

        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            mCustomCloseCommandBinding.Command.Execute(null);
        }

        public void ClosePopupIfOpened()
        {
            if (findMenuOrLinkPopup is not null)
            {
                findMenuOrLinkPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Initialises the event handlers and bindings of the title bar
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            // The Loaded hook is attached only outside the designer.
            base.OnInitialized(e);
            if (WpfUtility.IsDesignMode(this) == false)
            {
                Loaded += WindowTitleBar_Loaded;
            }
        }

        private void WindowTitleBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaches on the first Loaded event, so the handler runs once and does nothing else.
            Loaded -= WindowTitleBar_Loaded;
        }

        /// <summary>
        /// Closes the search popup first, then calls the delegate with the arguments packed into an
        /// array. DynamicInvoke wraps any exception the delegate throws in a
        /// TargetInvocationException.
        /// </summary>
        private void ClosePopupAndInvokeDelegate(Delegate action, params object[] args)
        {
            findMenuOrLinkPopup.IsOpen = false;
            action?.DynamicInvoke(args);
        }

        private void FindMenuOrLinkButton_Click(object sender, RoutedEventArgs e)
        {
            findMenuOrLinkPopup.IsOpen = true;
        }

        private void EnsureWidgetPanelVisibilityOptions()
        {
            // Without a parent window the widget option is left as it is.
            if (mParentWindow == null) return;
            bool? isConfiguratorUser = (bool?)UserContext.Current?.GetData("IsConfigurator");
            // The widget option is removed when the parent is not an ItemWindowBase, or when the
            // IsConfigurator data is true. That data must be a bool or null for the cast to
            // succeed.
            if (typeof(ItemWindowBase).IsAssignableFrom(mParentWindow.GetType()) == false || (isConfiguratorUser.HasValue && isConfiguratorUser.Value))  //WindowCardBase derives from ItemWindowBase
            {
                RemoveWindowOptions("Widget");
                return;
            }

            if (mParentWindow is ItemWindowBase itemWindowBase)
            {
                if (itemWindowBase.HasWidgetsAvailable == false)
                {
                    RemoveWindowOptions("Widget");
                    return;
                }
            }
        }

        /// <summary>
        /// Ensures that the ribbon minimization button is in sync with the title bar button.
        /// </summary>
        private void SetRibbonWindowOptionsEnabled(bool expanded)
        {
            if (mCbxToggleRibbonCommandVisibility != null)
                mCbxToggleRibbonCommandVisibility.IsChecked = expanded;
        }

        /// <summary>
        /// Remove the context menu options of the given competence area
        /// </summary>
        private void RemoveWindowOptions(string area)
        {
            // The matching items are copied into a list before any Remove call, so the Items
            // collection is not changed while it is being enumerated. Removal is permanent for
            // this template instance.
            if (ctxWindowOptions != null)
            {
                // Only direct items that are DependencyObjects are checked; nested submenu items
                // are not searched.
                ctxWindowOptions.Items.OfType<DependencyObject>()
                .ToList()
                .Where(x => GetCompetenceArea(x) == area)
                .ToList()
                .ForEach(x => ctxWindowOptions.Items.Remove(x));
            }
        }

        /// <summary>
        /// Writes the backing field directly, so the checkbox is not updated and no visibility
        /// event is raised; the option is removed from the menu anyway.
        /// </summary>
        public void RemoveWidgetsOptions()
        {
            RemoveWindowOptions("Widget");
            mIsWidgetPanelVisible = false;
        }

        //Ensure that the context menu is updated appropriately in sync with the docking manager
        private void SetShowWidgetPanel(bool isPanelVisible)
        {
            if (mCbxShowWidgetPanel != null)
                mCbxShowWidgetPanel.IsChecked = isPanelVisible;
        }

        #endregion Overridden Methods

        #region Click Events

        private void WindowOptionsButton_ItemsClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the menu item that was clicked, since the handler sits on the
            // ContextMenu and receives the bubbled event.
            if (e.OriginalSource is MenuItem menuItem)
            {
                if (menuItem.Name == "ResetWindowSize")
                {
                    CallResetWindowSize();
                }
            }

        }

        private void WindowOptionsButton_ItemsCheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is MenuItem menuItem)
            {
                // Each case reads the new IsChecked state and pushes it to the matching setting.
                // Ribbon is inverted because checked means expanded. Items with other names are
                // ignored.
                switch (menuItem.Name)
                {
                    case "CbxWidgetPanel":
                        // Reached both for user toggles and for SetShowWidgetPanel updates;
                        // SetWidgetPanelVisible tells them apart by comparing values.
                        SetWidgetPanelVisible(menuItem.IsChecked);
                        return;
                    case "ToggleHierarchyWinVisibility":
                        SetHierarchyPanelVisible(mCbxToggleHierarchyWinVisibility.IsChecked);
                        return;
                    case "ToggleRibbonCommandVisibility":
                        SetRibbonIsMinimized(!mCbxToggleRibbonCommandVisibility.IsChecked);
                        return;
                    case "CbxExecutePreviewOnReportOpen":
                        ExecutePreviewOnReportOpen = mCbxExecutePreviewOnReportOpen.IsChecked;
                        return;
                }
            }
        }

        private void CallResetWindowSize()
        {
            // Only WindowBase parents can reset their size; otherwise the click does nothing.
            if (mParentWindow is WindowBase parentWindow)
            {
                parentWindow.ResetWindowSize();
            }
        }

        #endregion Click Events

        #region Setters

        /// <summary>
        /// Set whether the widely/smartpanel is visible or not
        /// </summary>
        private void SetWidgetPanelVisible(bool isVisible)
        {
            // The event is raised only when the value actually changes. The property setter
            // updates the checkbox, which has already changed, so that step has no effect here.
            if (IsWidgetPanelVisible != isVisible)
            {
                IsWidgetPanelVisible = isVisible;
                RaiseEvent(new RoutedEventArgs(WidgetPanelVisibilityChangedEvent));
            }
        }
        /// <summary>
        /// Bubbling, so ancestors of the title bar, such as the window, can handle it with
        /// AddHandler.
        /// </summary>
        public static readonly RoutedEvent WidgetPanelVisibilityChangedEvent = EventManager.RegisterRoutedEvent(
            "WidgetPanelVisibilityChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBar));

        private void SetHierarchyPanelVisible(bool isVisible)
        {
            // Same change guard as SetWidgetPanelVisible; setting the value the checkbox already
            // has raises nothing.
            if (IsHierarchyPanelVisible != isVisible)
            {
                IsHierarchyPanelVisible = isVisible;
                // If no subscribers, the event raise is void
                RaiseEvent(new RoutedEventArgs(HierarchyPanelVisibilityChangedEvent));
            }
        }

        public static readonly RoutedEvent HierarchyPanelVisibilityChangedEvent = EventManager.RegisterRoutedEvent(
            "HierarchyPanelVisibilityChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBar));

        /// <summary>
        /// Set whether ribbon is minimized or not
        /// </summary>
        private void SetRibbonIsMinimized(bool isMinimized)
        {
            // Without a ribbon the checkbox toggle has no effect.
            if (mRibbon != null)
                mRibbon.IsMinimized = isMinimized;
        }

        /// <summary>
        /// Get ribbon from parent window base
        /// </summary>
        /// <returns>Ribbon</returns>
        private System.Windows.Controls.Ribbon.Ribbon GetRibbonFromParentWindowBase()
        {
            if (mParentWindow is WindowBase windowbase)
            {
                // Returns null if the WindowBase template has no PART_MainRibbon or it is not a
                // ribbon.
                return windowbase.Template.FindName("PART_MainRibbon", windowbase) as System.Windows.Controls.Ribbon.Ribbon;
            }
            return null;
        }

        #endregion Setters

        #region Event Handler

        private void WindowOptionsButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops WPF from opening a context menu on right-click;
            // WindowOptionsButton_Click opens the options menu instead.
            e.Handled = true; //remove default context menu
        }


        private void WindowOptionsButton_Click(object sender, RoutedEventArgs e)
        {
            if (ctxWindowOptions != null)
            {
                // PlacementTarget was set to the options button in OnApplyTemplate, so the menu is
                // positioned relative to it.
                ctxWindowOptions.IsOpen = true;
            }
        }

        private void EnsureVisualState()
        {
            if (WpfUtility.IsDesignMode(this) == false)
            {
                // At run time every brush comes from ThemedResources. This method dereferences the
                // template parts directly, so it relies on all of them having been found.
                TitleBarPanel.Background = ThemedResources.PanelBackground;
                tblUser.Foreground = ThemedResources.PanelForeground;
                tblTitle.Foreground = ThemedResources.PanelForeground;
                ImageIconElement.SetIconBrush(this, ThemedResources.PanelForeground);
                FindMenuOrLinkUC.Background = ThemedResources.ApplicationBackground;
                FindMenuOrLinkUC.BorderBrush = ThemedResources.ApplicationBorder;
                FindMenuOrLinkUC.Foreground = ThemedResources.FontColor;
                ImageIconElement.SetIconBrush(FindMenuOrLinkUC, ThemedResources.IconColor);
                TitleBarSeparator.Fill = ThemedResources.PanelForeground;
                ImageIconElement.SetIconBrush(ctxWindowOptions, ThemedResources.IconColor);
                if (UserContent != null)
                {
                    // User content is given the panel colours through the Control Background and
                    // Foreground properties so it matches the bar.
                    UserContent.SetValue(BackgroundProperty, ThemedResources.PanelBackground);
                    UserContent.SetValue(ForegroundProperty, ThemedResources.PanelForeground);
                }
            }
            else
            {
                // The designer has no themed resources, so fixed brushes are used instead.
                TitleBarPanel.Background = new SolidColorBrush(Color.FromRgb(53, 89, 126));
                tblUser.Foreground = Brushes.White;
                tblTitle.Foreground = Brushes.White;
                ImageIconElement.SetIconBrush(this, Brushes.White);
            }
        }

        private void ParentWindow_StateChanged(object sender, EventArgs e)
        {
            // Keeps the restore and maximize buttons in step when the window is maximized or
            // restored, including by the system or the keyboard.
            EnsureWindowState();
        }

        #region Window override events

        protected bool IsDialog(Window win)
        {
            // A window counts as a dialog when it derives from one of the dialog-like base types,
            // or when the non-public Window field _showingAsDialog, read through reflection, is
            // true.
            return typeof(WindowModalBase).IsAssignableFrom(win.GetType()) || typeof(ChildWindowHost).IsAssignableFrom(win.GetType()) || typeof(WindowHierarchicalItem).IsAssignableFrom(win.GetType()) || (bool)typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(win);
        }

        private void mPartSystemMenuButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Closes with Window.Close directly, so a custom close command is not involved.
            mParentWindow?.Close();
        }

        private void OnRestoreWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(mParentWindow);
        }

        private void OnMinimizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(mParentWindow);
        }

        private void OnMaximizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(mParentWindow);
        }

        private void OnCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // A custom close command takes over the default close. A RoutedCommand is executed on
            // the parent window, or on CommandTarget when there is no parent, so that the binding
            // for it is found there. Any other ICommand is executed directly.
            if (mCustomCloseCommandBinding?.Command != null)
            {
                e.Handled = true;
                if (mCustomCloseCommandBinding.Command is RoutedCommand routedCommand)
                {
                    routedCommand.Execute(null, mParentWindow ?? CommandTarget);
                }
                else
                {
                    mCustomCloseCommandBinding.Command.Execute(null);
                }
            }
            else if (mParentWindow != null)
            {
                // With no custom command the parent closes normally; with neither, nothing
                // happens.
                SystemCommands.CloseWindow(mParentWindow);
            }
        }

        private void OnCanResizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Maximize and restore need a resizable window; CanMinimize and NoResize disable them.
            e.CanExecute = mParentWindow.ResizeMode == ResizeMode.CanResize || mParentWindow.ResizeMode == ResizeMode.CanResizeWithGrip;
        }

        private void OnCanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Minimizing is allowed for every ResizeMode except NoResize.
            e.CanExecute = mParentWindow.ResizeMode != ResizeMode.NoResize;
        }

        private void OnShowSystemCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The menu opens just inside the window frame. For example, a normal window at Left
            // 100 and Top 50 with a frame of 8 and 31 opens it at (108, 81). When maximized, only
            // the frame thickness is used, so the menu appears near the screen's top-left corner.
            Thickness nonClientThickness = SystemParameters.WindowNonClientFrameThickness;
            if (mParentWindow.WindowState == WindowState.Maximized)
            {
                SystemCommands.ShowSystemMenu(mParentWindow, new Point(nonClientThickness.Left, nonClientThickness.Top));
            }
            else
            {
                SystemCommands.ShowSystemMenu(mParentWindow, new Point(mParentWindow.Left + nonClientThickness.Left, mParentWindow.Top + nonClientThickness.Top));
            }
        }

        private void OnCanShowSystemCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // The system menu command is always enabled.
            e.CanExecute = true;
        }

        #endregion Window override events

        #endregion Event Handler

        /// <summary>
        /// Set a windowbase as parent window.
        /// Used to hook the window title bar as user control.
        /// </summary>
        /// <param name="windowBase"></param>
        internal void SetOwner(WindowBase windowBase)
        {
            // Must be called before the template is applied to affect the wiring, since
            // OnApplyTemplate only looks up the window when this field is still null.
            mParentWindow = windowBase;
        }

        /// <summary>
        /// Set corretly the state of window title button
        /// </summary>
        private void EnsureWindowState()
        {
            // Expects a non-null parent. Minimized state changes nothing, so the buttons keep the
            // visibility they had for the previous state.
            switch (mParentWindow.WindowState)
            {
                case WindowState.Maximized:
                    if (RestoreWindowButton is not null)
                    {
                        RestoreWindowButton.Visibility = Visibility.Visible;
                    }
                    if (MaximizeWindowButton is not null)
                    {
                        MaximizeWindowButton.Visibility = Visibility.Collapsed;
                    }
                    break;
                case WindowState.Normal:
                    if (RestoreWindowButton is not null)
                    {
                        RestoreWindowButton.Visibility = Visibility.Collapsed;
                    }
                    // In the Normal state, dialogs keep maximize collapsed; a maximized dialog
                    // still shows restore.
                    if (MaximizeWindowButton != null && !IsDialog(mParentWindow))
                    {
                        MaximizeWindowButton.Visibility = Visibility.Visible;
                    }
                    break;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    //*********** general cleanup
                    MenuItemClicked = null;
                    if (mParentWindow != null)
                    {
                        mParentWindow.StateChanged -= ParentWindow_StateChanged;
                        // Clears every binding on the parent window, including any this control
                        // did not add.
                        mParentWindow.CommandBindings.Clear();
                    }
                    if (mRibbon is Ribbon bestRibbon)
                    {
                        bestRibbon.IsMinimizedChanged -= CoreRibbon_IsMinimizedChanged;
                    }

                    // Dispose dereferences these template parts directly, so it expects the
                    // template to have been applied.
                    WindowOptionsButton.Click -= WindowOptionsButton_Click;
                    WindowOptionsButton.ContextMenuOpening -= WindowOptionsButton_ContextMenuOpening;
                    // RemoveHandler with a new delegate works because delegates for the same
                    // method and target compare equal.
                    ctxWindowOptions.RemoveHandler(MenuItem.ClickEvent, new RoutedEventHandler(WindowOptionsButton_ItemsClick));
                    ctxWindowOptions.RemoveHandler(MenuItem.CheckedEvent, new RoutedEventHandler(WindowOptionsButton_ItemsCheckedOrUnchecked));
                    ctxWindowOptions.RemoveHandler(MenuItem.UncheckedEvent, new RoutedEventHandler(WindowOptionsButton_ItemsCheckedOrUnchecked));
                    this.CommandBindings.Clear();

                    //*********** buttons cleanup
                    CloseWindowButton.Click -= CloseWindowButton_Click;
                    CloseWindowButton.Command = null;
                    MinimizeWindowButton.Command = null;
                    RestoreWindowButton.Command = null;
                    MaximizeWindowButton.Command = null;
                    ButtonSystemMenu.Command = null;
                    CloseWindowButton.DisposeIfPossible();
                    MinimizeWindowButton.DisposeIfPossible();
                    RestoreWindowButton.DisposeIfPossible();
                    MaximizeWindowButton.DisposeIfPossible();
                    ButtonSystemMenu.DisposeIfPossible();
                    findMenuOrLinkPopup.Opened -= FindMenuOrLinkPopup_Opened;
                    findMenuOrLinkPopup.PreviewKeyUp -= FindMenuOrLinkPopup_PreviewKeyUp;
                    FindMenuOrLinkButton.Click -= FindMenuOrLinkButton_Click;
                    FindMenuOrLinkButton.DisposeIfPossible();
                    // The search user control is disposed here, so the title bar must not be used
                    // after this.
                    FindMenuOrLinkUC.Dispose();

                    //*********** clear data
                    mParentWindow = null;

                    this.VisualTreeRemoveAllEventHandlers();
                    BindingOperations.ClearAllBindings(this);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Dispose(true) has already done all the cleanup, so finalization is skipped.
            GC.SuppressFinalize(this);
        }

        #region Dependencies Properties

        /// <summary>
        /// The Dependency Property used to define all buttons area competence
        /// </summary>
        public static readonly DependencyProperty CompetenceAreaProperty = DependencyProperty.RegisterAttached("CompetenceArea", typeof(string), typeof(WindowTitleBar));

        /// <summary>
        /// The Dependency Property used to set datasource of link table
        /// </summary>
        public static readonly DependencyProperty ItemLinksProperty = DependencyProperty.Register("ItemLinks", typeof(List<ItemLink>), typeof(WindowTitleBar), new PropertyMetadata(null));

        /// <summary>
        /// The Dependency Property used to show user control in the title bar
        /// </summary>
        public static readonly DependencyProperty UserContentProperty = DependencyProperty.Register("UserContent", typeof(UIElement), typeof(WindowTitleBar), new PropertyMetadata(null));

        /// <summary>
        /// The Dependency Property for the Title
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(String), typeof(WindowTitleBar), new PropertyMetadata(null, OnTitlePropertyChanged));

        /// <summary>
        /// The Dependency Property for the TitleVisibility
        /// </summary>
        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register("TitleVisibility", typeof(Visibility), typeof(WindowTitleBar), new PropertyMetadata(Visibility.Visible, OnTitleVisibilityPropertyChanged));

        /// <summary>
        /// The Dependency Property for the CommandTarget
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(UIElement), typeof(WindowTitleBar), new PropertyMetadata(null));

        /// <summary>
        /// The Dependency Property for the CloseButtonVisibility
        /// </summary>
        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(WindowTitleBar), new PropertyMetadata(Visibility.Visible, OnCloseButtonVisibilityPropertyChanged));

        #endregion Dependencies Properties
    }
}
