/*
 * Home panel with three areas (notifications, reminders and local documents) listed in areaList.
 * Choosing an area changes which list, breadcrumb and toolbar items are visible, and loads that
 * area's data through NavigatorCommand or NavigatorManager. Setup waits for Loaded, where the
 * command object and container settings are obtained and the list handlers are attached, so the
 * public methods rely on Loaded having run. The shared flag mIsFirstShow makes the alert and
 * document lists ignore the first selection change after a reload. Documents are browsed folder by
 * folder, with the breadcrumb holding the path and a #Documents# entry for the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF;

public partial class MyHomeUC : UserControl
{
    /// <summary>
    /// Built in MyHomeUC_Loaded and used for every notification, reminder and error call in this
    /// control, including Refresh and RefreshReminders.
    /// </summary>
    private NavigatorCommand mNavigatorCommand;
    private ContainerSettings mContainerSettings;
    /// <summary>
    /// While true, the next SelectionChanged of the alert or document list only resets it to false
    /// instead of opening the selected item; it is set again each time a list is reloaded.
    /// </summary>
    private bool mIsFirstShow = true;
    /// <summary>
    /// Area index requested by ShowAlerts or ShowReminders before areaList has items; ReadAree
    /// applies it once and resets it to -1, which means no request.
    /// </summary>
    private Int32 mRequestedSelectIndex = -1;

    public MyHomeUC()
    {
        InitializeComponent();
    }

    public UINavigatorManager NavigatorManager { get; set; }
    public DialogHelper DialogHelper { get; set; } 
    /// <summary>
    /// Only usable after MyHomeUC_Loaded has assigned mContainerSettings.
    /// </summary>
    private CancellationToken CancellationToken => mContainerSettings.CancellationToken;

    /// <summary>
    /// Reloads the selected area from scratch. Clearing the breadcrumb and, for Documents, the
    /// selection makes LoadItemsOfArea load the root rather than keep the current folder. It is
    /// passed as the callback when a notification is shown or dismissed.
    /// </summary>
    public void Refresh()
    {
        mIsFirstShow = true;
        breadcrump.Clear();
        AreaInfo area = (AreaInfo)areaList.SelectedItem;
        if (area.Area == "Documents")
            documentList.SelectedIndex = -1;
        LoadItemsOfArea(area);
    }

    public void RefreshReminders()
    {
        // Replaces the whole reminder collection with a fresh read and leaves the visible area as
        // it is.
        List<UserReminder> data = mNavigatorCommand.GetReminders();
        reminderList.Reminders = new ObservableCollection<UserReminder>(data);
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        if (WpfUtility.IsDesignMode(this) == false)
        {
            // Eseguo al LOAD per poter avere il navigator manager
            Loaded += MyHomeUC_Loaded;
        }
    }

    private void MyHomeUC_Loaded(Object sender, RoutedEventArgs e)
    {
        // Unsubscribed first so this setup runs only once, even if the control raises Loaded
        // again.
        Loaded -= MyHomeUC_Loaded;

        mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
        mContainerSettings = mNavigatorCommand.GetContainerSettings();
        areaList.CancellationToken = CancellationToken;
        // Passing true registers the handler for handled events too, so selection changes still
        // arrive when an inner element marks them handled.
        areaList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(AreaList_SelectionChanged), true);

        alertList.CancellationToken = CancellationToken;
        alertList.NavigatorManager = NavigatorManager;
        alertList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(AlertList_SelectionChanged), true);
        // Mute clicks bubble up from items inside the alert list; AlertListItem_MuteAlertClick
        // finds the notification through the clicked element's DataContext.
        alertList.AddHandler(AlertListItem.MuteAlertClickEvent, new RoutedEventHandler(AlertListItem_MuteAlertClick));

        documentList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(DocumentList_SelectionChanged), true);
        documentList.AddHandler(NavigatorContextMenu.ItemClickedEvent, new RoutedItemClickedEventHandler(DocumentList_ContextMenu_ItemClicked));
        breadcrump.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(Breadcrump_SelectionChanged), true);


        reminderList.DialogHelper = this.DialogHelper;
        reminderList.SelectedReminderChanged += ReminderList_SelectedReminderChanged;
        // Filling the area list last means its first selection reaches LoadItemsOfArea with every
        // handler and mNavigatorCommand already in place.
        ReadAree();
    }

    private void ReminderList_SelectedReminderChanged(Object sender, EventArgs e)
    {
        btnReminderDelete.IsEnabled = reminderList.SelectedReminder != null;
    }

    private void ReadAree()
    {
        List<AreaInfo> list = new List<AreaInfo>();
        list.Add(new AreaInfo() { Area = "Alert", Description = "Notifiche", Enabled = true, Visible = true });
        list.Add(new AreaInfo() { Area = "Reminders", Description = "Promemoria", Enabled = true, Visible = true });
        list.Add(new AreaInfo() { Area = "Documents", Description = "Documenti locali", Enabled = true, Visible = true });
        areaList.SelectedIndex = 0;
        areaList.ItemsSource = list;

        // A pending request from ShowAlerts or ShowReminders takes precedence over the first area;
        // indexes follow the order above: 0 Alert, 1 Reminders, 2 Documents.
        if (mRequestedSelectIndex != -1)
        {
            areaList.SelectedIndex = mRequestedSelectIndex;
            mRequestedSelectIndex = -1;
        }
        else
        {
            areaList.SelectedIndex = 0;
        }
    }

    private void AreaList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count > 0)
        {
            AreaInfo area = (AreaInfo)e.AddedItems[0];
            LoadItemsOfArea(area);
        }
    }

    /// <summary>
    /// Shows or hides toolbar items whose CommandParameter is a string starting with prefix. With
    /// prefix "DOCS", an item with parameter "DOCS_OPEN" matches, and an item with a non-string
    /// parameter never does.
    /// </summary>
    private void SetVisibilityOnToolbarItems(String prefix, Visibility visibility)
    {
        NavigatorToolbarMenu
            .GetItems(this)
            .Where(a => a.CommandParameter is String str && str.StartsWith(prefix))
            .ToList()
            .ForEach(a => a.Visibility = visibility);
    }

    /// <summary>
    /// Each case makes only its own list, toolbar group and panel visible and collapses the other
    /// two, then loads the data.
    /// </summary>
    private void LoadItemsOfArea(AreaInfo area)
    {
        mIsFirstShow = true;

        switch (area.Area)
        {
            case "Alert":
                breadcrump.Visibility = Visibility.Collapsed;
                alertList.Visibility = Visibility.Visible;
                SetVisibilityOnToolbarItems("ALERT", Visibility.Visible);
                documentList.Visibility = Visibility.Collapsed;
                SetVisibilityOnToolbarItems("DOCS", Visibility.Collapsed);
                reminderList.Visibility = Visibility.Collapsed;
                SetVisibilityOnToolbarItems("REMINDER", Visibility.Collapsed);
                DocumentListTypePanel.Visibility = Visibility.Collapsed;
                List<NotificationUserEntity> data = mNavigatorCommand.GetNotifications();
                // With no cached notifications, ForceReadAlerts fills the list once
                // ForceReadRemindersAndNotifications completes. Otherwise the cached data is shown
                // and index 0 is selected, and AlertList_SelectionChanged swallows that selection
                // because mIsFirstShow is set.
                if (mIsFirstShow == true && data.Count == 0)
                {
                    // ForceReadRemindersAndNotifications
                    ForceReadAlerts();
                }
                else
                {
                    alertList.ItemsSource = data;
                    alertList.SelectedIndex = 0;
                }
                break;

            case "Documents":
                breadcrump.Visibility = Visibility.Visible;
                alertList.Visibility = Visibility.Collapsed;
                SetVisibilityOnToolbarItems("ALERT", Visibility.Collapsed);
                documentList.Visibility = Visibility.Visible;
                SetVisibilityOnToolbarItems("DOCS", Visibility.Visible);
                reminderList.Visibility = Visibility.Collapsed;
                SetVisibilityOnToolbarItems("REMINDER", Visibility.Collapsed);
                DocumentListTypePanel.Visibility = Visibility.Visible;
                // The root is loaded only when no document is selected, so returning to this area
                // keeps the folder already shown; Refresh clears the selection to force a root
                // reload.
                if (mIsFirstShow == true && documentList.SelectedIndex == -1)
                    LoadDocumentsRoot();
                break;

            case "Reminders":
                breadcrump.Visibility = Visibility.Collapsed;
                alertList.Visibility = Visibility.Collapsed;
                SetVisibilityOnToolbarItems("ALERT", Visibility.Collapsed);
                documentList.Visibility = Visibility.Collapsed;
                SetVisibilityOnToolbarItems("DOCS", Visibility.Collapsed);
                reminderList.Visibility = Visibility.Visible;
                SetVisibilityOnToolbarItems("REMINDER", Visibility.Visible);
                DocumentListTypePanel.Visibility = Visibility.Collapsed;
                List<UserReminder> reminderData = mNavigatorCommand.GetReminders();
                // Same fallback as for alerts: an empty reminder list triggers a forced read that
                // fills reminderList in its callback.
                if (mIsFirstShow == true && reminderData.Count == 0)
                {
                    // ForceReadRemindersAndNotifications
                    ForceReadReminders();
                    mIsFirstShow = false;
                }
                else
                    reminderList.Reminders = new ObservableCollection<UserReminder>(reminderData);
                break;
        }
    }

    private void ShowException(Exception ex)
    {
        mNavigatorCommand.ShowException(ex);
    }

    private void AlertList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        // The first change after a reload comes from the code selecting index 0, so it only clears
        // the flag. Later changes open the notification and pass Refresh to run afterwards.
        if (mIsFirstShow == true)
        {
            mIsFirstShow = false;
        }
        else if (e.AddedItems.Count > 0)
        {
            NotificationUserEntity item = (NotificationUserEntity)e.AddedItems[0];
            mNavigatorCommand.ShowNotification(item, () => Refresh());
        }
    }

    private void AlertListItem_MuteAlertClick(Object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is FrameworkElement el)
        {
            if (el.DataContext is NotificationUserEntity u)
            {
                mNavigatorCommand.DismissNotification(u, () => Refresh());
            }
        }
    }

    private void ForceReadAlerts()
    {
        // The busy indicator is hidden only inside the completion callback, after the list is
        // refilled; that UI work goes through Dispatcher.SafeInvoke with the container's
        // cancellation token.
        DialogHelper.ShowBusyIndicator(true, true);
        mNavigatorCommand.ForceReadRemindersAndNotifications(() =>
        {
            Dispatcher.SafeInvoke(() =>
            {
                List<NotificationUserEntity> data = mNavigatorCommand.GetNotifications();
                alertList.ItemsSource = data;
                alertList.SelectedIndex = 0;
                this.DialogHelper.HideBusyIndicator(true);
            }, this.CancellationToken);
        });
    }

    private List<FolderElement> GetDocuments(String folderPath = null)
    {
        // With no path, the documents come from the first entry of the directory tree, used as the
        // root; a null tree yields an empty list.
        if (String.IsNullOrEmpty(folderPath))
        {
            Folders directories = NavigatorManager.GetDirectoryTree(String.Empty);
            if (directories != null)
            {
                return NavigatorManager.GetMyFolderElements(directories[0].FullName, MyFolderElementType.File);
            }
        }
        else
        {
            return NavigatorManager.GetMyFolderElements(folderPath, MyFolderElementType.File);
        }
        return new List<FolderElement>();
    }

    private void ExecuteOnDocumentItem(FolderElement item, ItemAction action)
    {
        // Only View and Delete are carried out. Any other action throws NotSupportedException,
        // which is caught along with any failure of the two calls and reported through
        // ShowException rather than propagated.
        try
        {
            switch (action)
            {
                case ItemAction.View:
                    NavigatorManager.ShowMyFolderElement(item);
                    break;
                case ItemAction.Delete:
                    NavigatorManager.DeleteMyFolderElement(item);
                    break;
                case ItemAction.Open_Window:
                case ItemAction.SendMail:
                case ItemAction.Send_PEC:
                default:
                    throw new NotSupportedException(action.ToString());
            }
        }
        catch (Exception ex)
        {
            ShowException(ex);
        }
    }

    private void LoadDocumentsRoot()
    {
        // Set so that the next selection change in documentList only clears the flag and does not
        // open an item.
        mIsFirstShow = true;
        List<FolderElement> data = GetDocuments();
        // Subscribed before ItemsSource changes so the generator status change for the new items
        // is caught; the handler unsubscribes itself.
        documentList.ItemContainerGenerator.StatusChanged += DocumentList_ItemContainerGenerator_StatusChanged;
        documentList.ItemsSource = data;
        // The root crumb uses the #Documents# marker as FullName. Breadcrump_SelectionChanged and
        // ReloadLastFolderElement test this marker to reload the root instead of opening a folder.
        breadcrump.Add(new FolderElement() { Directory = string.Empty, FullName = "#Documents#", Name = "Documenti" });
    }

    private void DocumentList_ItemContainerGenerator_StatusChanged(Object sender, EventArgs e)
    {
        if (documentList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
        {
            documentList.ItemContainerGenerator.StatusChanged -= DocumentList_ItemContainerGenerator_StatusChanged;

            // Focuses the first generated container. With an empty list ContainerFromIndex returns
            // null and nothing is focused, and the Focus call is queued on the dispatcher rather
            // than run inside this handler.
            DependencyObject item = documentList.ItemContainerGenerator.ContainerFromIndex(0);
            IInputElement itemFocus = item as IInputElement;
            if (itemFocus != null)
                Dispatcher.SafeBeginInvoke(() => itemFocus.Focus(), CancellationToken);
        }
    }

    private void DocumentList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        if (mIsFirstShow == true)
        {
            mIsFirstShow = false;
        }
        else if (e.AddedItems.Count > 0)
        {
            FolderElement item = (FolderElement)e.AddedItems[0];
            // Directories are opened in place and added to the breadcrumb; files are shown through
            // ExecuteOnDocumentItem.
            if (item.IsDirectory)
                OpenFolder(item);
            else
                ExecuteOnDocumentItem(item, ItemAction.View);
        }
    }

    private void OpenFolder(FolderElement folderElement)
    {
        // Same steps as LoadDocumentsRoot, but for the given folder, which is appended to the
        // breadcrumb on every call.
        List<FolderElement> data = GetDocuments(folderElement.FullName);
        this.mIsFirstShow = true;
        documentList.ItemContainerGenerator.StatusChanged += DocumentList_ItemContainerGenerator_StatusChanged;
        documentList.ItemsSource = data;
        breadcrump.Add(folderElement);
    }

    private void DocumentList_ContextMenu_ItemClicked(Object sender, RoutedItemClickedArg e)
    {
        if (e.IsItemOption == true)
        {
            if (e.Item is ItemAction action && e.Context is FolderElement folderElement)
            {
                ExecuteOnDocumentItem(folderElement, action);
                // After a delete, the folder on screen is reloaded so the removed item disappears.
                if (action == ItemAction.Delete)
                {
                    ReloadLastFolderElement();
                }
            }
        }
    }

    private void ReloadLastFolderElement()
    {
        // The last crumb is the folder on screen. It is removed first because LoadDocumentsRoot
        // and OpenFolder add it back, so the path keeps one entry for it; with an empty breadcrumb
        // nothing is reloaded.
        FolderElement folderElement = breadcrump.Items.OfType<FolderElement>().LastOrDefault();
        if (folderElement != null)
        {
            breadcrump.Remove(folderElement);
            if (folderElement.FullName == "#Documents#")
            {
                LoadDocumentsRoot();
            }
            else
                OpenFolder(folderElement);
        }
    }

    private void Breadcrump_SelectionChanged(Object sender, SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count > 0)
        {
            if (e.AddedItems[0] is FolderElement folderElement)
            {
                // Choosing the root crumb clears the whole path before reloading, and
                // LoadDocumentsRoot then adds the root crumb back.
                if (folderElement.FullName == "#Documents#")
                {
                    breadcrump.Clear();
                    mIsFirstShow = true;
                    LoadDocumentsRoot();
                }
                else
                {
                    OpenFolder(folderElement);
                }
            }
        }
    }

    private void btnDocumentListBigList_Click(Object sender, RoutedEventArgs e)
    {
        // The size buttons have an effect only while the document list is the visible area.
        if (documentList.Visibility == Visibility.Visible)
            documentList.ListType = ListTypeEnum.Big;

    }

    private void btnDocumentListSmallList_Click(Object sender, RoutedEventArgs e)
    {
        if (documentList.Visibility == Visibility.Visible)
            documentList.ListType = ListTypeEnum.Small;
    }

    private void ForceReadReminders()
    {
        DialogHelper.ShowBusyIndicator(true, true);
        mNavigatorCommand.ForceReadRemindersAndNotifications(() =>
        {
            Dispatcher.SafeInvoke(() =>
            {
                List<UserReminder> data = mNavigatorCommand.GetReminders();
                reminderList.Reminders = new ObservableCollection<UserReminder>(data);
                this.DialogHelper.HideBusyIndicator(true);
            }, this.CancellationToken);
        });
    }

    public void NewReminder()
    {
        Dispatcher.SafeInvoke(() => reminderList.NewReminder());
    }

    public void DeleteCurrentReminder()
    {
        Dispatcher.SafeInvoke(() =>
        {
            // Does nothing when no reminder is selected; ReminderList_SelectedReminderChanged also
            // keeps the delete button disabled in that state.
            if (reminderList.SelectedReminder != null)
                reminderList.Remove(reminderList.SelectedReminder);
        });
    }

    public void ShowAlerts()
    {
        // Before ReadAree has filled areaList, the index is stored and applied there; afterwards
        // the selection change itself loads the Alert area.
        if (areaList.Items.Count == 0)
            mRequestedSelectIndex = 0;
        else
            areaList.SelectedIndex = 0;
    }

    public void ShowReminders()
    {
        // Index 1 is the Reminders area, deferred the same way as in ShowAlerts.
        if (areaList.Items.Count == 0)
            mRequestedSelectIndex = 1;
        else
            areaList.SelectedIndex = 1;
    }
}
