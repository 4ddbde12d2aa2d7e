/*
 * Menu panel that reads the user's menu items asynchronously and shows the visible ones sorted
 * with folders last. It opens an item when the item is selected or chosen from its context menu.
 * Setup runs once on Loaded, which also applies the list size stored in Settings and enables the
 * DMS and script buttons from the current user's modules and security. mLoadingPanelCompleted
 * stays false while a load runs, so selection changes caused by refilling the list are ignored.
 * Removing a bookmark updates the menu from a queued work item and reloads it on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF;

public partial class MyMenuUC : UserControl
{
    private Boolean mLoadingPanelCompleted = false;
    private NavigatorCommand mNavigatorCommand;
    private ContainerSettings mContainerSettings;

    public MyMenuUC()
    {
        InitializeComponent();
    }

    public UINavigatorManager NavigatorManager { get; set; }
    public DialogHelper DialogHelper { get; set; }
    public NavigatorSettings Settings { get; set; }
    public Action<Exception> ExceptionHandler { get; set; }
    private CancellationToken CancellationToken => mContainerSettings.CancellationToken;

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        if (WpfUtility.IsDesignMode(this) == false)
        {
            // Eseguo al LOAD per poter avere il navigator manager
            Loaded += MyMenuUC_Loaded;
        }
    }

    private void MyMenuUC_Loaded(Object sender, RoutedEventArgs e)
    {
        this.mLoadingPanelCompleted = false;

        Loaded -= MyMenuUC_Loaded;

        mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
        mContainerSettings = mNavigatorCommand.GetContainerSettings();
        menuItemList.CancellationToken = CancellationToken;
        menuItemList.NavigatorManager = NavigatorManager;
        // Without Settings the menu uses the big layout; the two toggle buttons are then set to
        // match whichever layout applies.
        menuItemList.ListType = this.Settings == null ? ListTypeEnum.Big : this.Settings.ListType;
        menuItemList.BookmarkItem = BookmarkItemType.Remove;
        menuItemList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(MenuItemList_SelectionChanged), true);
        this.AddHandler(NavigatorContextMenu.ItemClickedEvent, new RoutedItemClickedEventHandler(ContextMenu_ItemClicked));
        btnMenuBigList.IsChecked = menuItemList.ListType == ListTypeEnum.Big;
        btnMenuSmallList.IsChecked = menuItemList.ListType == ListTypeEnum.Small;

        LoadMenuItems();
        EnsureIsEnableDMSButtons();
        EnsureIsEnableScript();
    }

    private void EnsureIsEnableDMSButtons()
    {
        // Both DMS buttons need module 95 active and a non-zero DMSType on the current database.
        btnDMSSearch.IsEnabled = UserContextCore.Current.IsModuleActive(95)
                          && UserContext.Current.DatabaseInfo.DMSType != 0;
        btnDMSCompanyDoc.IsEnabled = UserContextCore.Current.IsModuleActive(95)
                          && UserContext.Current.DatabaseInfo.DMSType != 0;
    }

    private void EnsureIsEnableScript()
    {
        btnScript.IsEnabled = UserContextCore.Current.UserSecurity.AllowVBScript;
    }

    private void LoadMenuItems()
    {
        this.mLoadingPanelCompleted = false;
        // The indicator is hidden by SetMenuItemList on success or by the error callback, in both
        // cases through the dispatcher.
        this.DialogHelper.ShowBusyIndicator(true, true);

        this.NavigatorManager.ServiceClient.Menu.ReadMyMenuAsync
        (SetMenuItemList, ex =>
        {
            // The flag is set on failure too, so the list reacts to selection again after an
            // error.
            Dispatcher.SafeInvoke(() => { this.mLoadingPanelCompleted = true; this.DialogHelper.HideBusyIndicator(true); }, this.CancellationToken);
            ShowException(ex);
        });
    }

    private void MenuItemList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        // Ignores changes while a load is running, including those raised when ItemsSource is
        // replaced.
        if (this.mLoadingPanelCompleted == false)
            return;
        if (e.AddedItems.Count > 0 && e.AddedItems[0] is MenuItemConfig item)
        {
            NavigatorManager.ShowItem(item);
            if (this.Settings != null)
                this.Settings.Item = item.Name;
        }
    }

    private void ContextMenu_ItemClicked(Object sender, RoutedItemClickedArg e)
    {
        if (e.IsItemOption)
        {
            // e.Context is cast to MenuItemConfig and e.Item to ItemAction, so item options must
            // carry those types or the casts throw.
            this.NavigatorManager.ShowItem
                ((MenuItemConfig)e.Context, (ItemAction)e.Item);
            return;
        }
        if (e.IsRemoveBookmark)
        {
            // The update runs in a queued work item with the menu item passed as state. On success
            // the whole menu is reloaded on the dispatcher; errors reported by the call and
            // exceptions thrown synchronously are both shown through the dispatcher.
            ThreadPoolHelper.QueueUserWorkItem(delegate (Object x)
            {
                try
                {
                    this.NavigatorManager.ServiceClient.Menu.UpdateMyMenuAsync
                        ((MenuItemConfig)x, false, delegate (ResultEntity r)
                        {
                            Dispatcher.SafeInvoke(LoadMenuItems, this.CancellationToken);
                        }, delegate (Exception iex)
                        {
                            Dispatcher.SafeInvoke(() => ShowException(iex), this.CancellationToken);
                        });
                }
                catch (Exception iex)
                {
                    Dispatcher.SafeInvoke(() => ShowException(iex), this.CancellationToken);
                }

            }, this.CancellationToken, e.Context);
        }
    }

    /// <summary>
    /// Sort key that puts folders after other items. A folder "Archive" gets "ZZZ-Archive", and a
    /// non-folder "Orders" of type T gets "Orders_T", so the folder sorts later; items with the
    /// same Description are ordered by the text of Type.
    /// </summary>
    private String SortCriteriaFunc(MenuItemConfig item)
    {
        if (item.Type == ItemType.Folder)
            return $"ZZZ-{item.Description}";

        return $"{item.Description}_{item.Type}";
    }

    private void SetMenuItemList(List<MenuItemConfig> menuItems)
    {
        // Hidden items are dropped before sorting; the list is built on the calling thread, and
        // only the assignment and flag change go through the dispatcher.
        List<MenuItemConfig> sortedList = menuItems.Where(m => m.Visible == true).OrderBy(SortCriteriaFunc).ToList();

        Dispatcher.SafeInvoke(() =>
                    {
                        this.menuItemList.ItemsSource = sortedList;
                        this.mLoadingPanelCompleted = true;
                        this.DialogHelper.HideBusyIndicator(true);
                    }, this.CancellationToken);
    }

    public void Refresh()
    {
        // Repeats the Loaded-time loading and button checks, without attaching handlers again.
        LoadMenuItems();
        EnsureIsEnableDMSButtons();
        EnsureIsEnableScript();
    }

    private void ShowException(Exception ex)
    {
        mNavigatorCommand.ShowException(ex);
    }

    private void btnMenuBigList_Click(Object sender, RoutedEventArgs e)
    {
        // Each size button stores the choice in Settings when present and keeps the two toggles
        // mutually exclusive.
        menuItemList.ListType = ListTypeEnum.Big;
        if (this.Settings != null)
            this.Settings.ListType = ListTypeEnum.Big;
        btnMenuBigList.IsChecked = true;
        btnMenuSmallList.IsChecked = false;
    }

    private void btnMenuSmallList_Click(Object sender, RoutedEventArgs e)
    {
        menuItemList.ListType = ListTypeEnum.Small;
        if (this.Settings != null)
            this.Settings.ListType = ListTypeEnum.Small;
        btnMenuBigList.IsChecked = false;
        btnMenuSmallList.IsChecked = true;

    }
}
