/*
 * A WPF user control that shows a navigation menu in three linked parts: an area list, a
 * breadcrumb path and a list of menu entries. When the control loads, it asks the service for the
 * areas and selects the saved or first visible one. It then reads that area's tree asynchronously
 * and sorts and shows the entries. Choosing a folder, in the list or in the breadcrumb, reloads
 * the list with that folder's contents, and choosing any other entry opens it through the
 * navigator manager. A loading flag, shared by every handler, makes selection events be ignored
 * while a load is in progress or while the code itself is changing selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;

using Pellarex.EstroAF.Core;


namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Interaction logic for ApplicationMenuUC.xaml
	/// </summary>
	public partial class ApplicationMenuUC : UserControl
	{
		#region Variables

		/// <summary>
		/// Gate for user-driven selection handlers: false while a tree read is pending or while
		/// selections are being set from code, true once results (or a load error) have been
		/// applied on the dispatcher.
		/// </summary>
		private Boolean mLoadingPanelCompleted;
		private NavigatorCommand mNavigatorCommand;
		private ContainerSettings mContainerSettings;

		#endregion

		#region Constructors

		public ApplicationMenuUC()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Properties

		public UINavigatorManager NavigatorManager { get; set; }
		public DialogHelper DialogHelper { get; set; }
		public NavigatorSettings Settings { get; set; }

		/// <summary>
		/// Dereferences mContainerSettings, which is only assigned in the Loaded handler, so
		/// anything reaching this property must run after Loaded.
		/// </summary>
		private CancellationToken CancellationToken { get { return mContainerSettings.CancellationToken; } }

		#endregion

		#region Methods

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// Loading is skipped in the designer, so the service-backed setup only runs in the
			// live application.
			if (!WpfUtility.IsDesignMode(this))
			{
				this.Loaded += this.ApplicationMenuUC_Loaded;
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Re-reads the areas and re-evaluates button availability, the same steps the Loaded
		/// handler runs after its one-time wiring.
		/// </summary>
		public void Refresh()
		{
			ReadAreeAsync();
			EnsureIsEnableDMSButtons();
			EnsureIsEnableScript();
		}

		private void ApplicationMenuUC_Loaded(Object sender, RoutedEventArgs e)
		{
			mLoadingPanelCompleted = false;

			// Unsubscribing makes the wiring below run only once, even if the control is unloaded
			// and loaded again.
			this.Loaded -= this.ApplicationMenuUC_Loaded;

			mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
			mContainerSettings = mNavigatorCommand.GetContainerSettings();

			areaList.CancellationToken = this.CancellationToken;
			// Passing true for handledEventsToo lets this control see selection changes even when
			// the child control has already marked the event handled.
			areaList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.AreaList_SelectionChanged), true);

			breadcrump.CancellationToken = this.CancellationToken;
			breadcrump.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.Breadcrump_SelectionChanged), true);

			menuItemList.CancellationToken = this.CancellationToken;
			menuItemList.NavigatorManager = NavigatorManager;

			// Without saved settings the list starts in the big layout; the toggle buttons are
			// then synced to whichever layout was chosen.
			menuItemList.ListType = Settings == null ? ListTypeEnum.Big : Settings.ListType;
			menuItemList.BookmarkItem = BookmarkItemType.Add;

			menuItemList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.MenuItemList_SelectionChanged), true);
			this.AddHandler(NavigatorContextMenu.ItemClickedEvent, new RoutedItemClickedEventHandler(this.ContextMenu_ItemClicked));

			btnMenuBigList.IsChecked = menuItemList.ListType == ListTypeEnum.Big;
			btnMenuSmallList.IsChecked = menuItemList.ListType == ListTypeEnum.Small;

			ReadAreeAsync();

			EnsureIsEnableDMSButtons();
			EnsureIsEnableScript();
		}

		private void EnsureIsEnableDMSButtons()
		{
			btnDMSSearch.IsEnabled = UserContextCore.Current.IsModuleActive(95) && UserContext.Current.DatabaseInfo.DMSType != DMSType.None;
			btnDMSCompanyDoc.IsEnabled = UserContextCore.Current.IsModuleActive(92) && UserContext.Current.DatabaseInfo.DMSType != DMSType.None;
		}

		private void EnsureIsEnableScript()
		{
			btnScript.IsEnabled = UserContextCore.Current.UserSecurity.AllowVBScript;
		}

		private void ReadAreeAsync()
		{
			if (NavigatorManager != null)
			{
				// The success callback may arrive off the UI thread, so the area list is applied
				// through the dispatcher, honouring the container's cancellation token.
				NavigatorManager.ServiceClient.Menu.ReadAreeAsync((arg) =>
				{
					Action SetAreaListDelegate = () => { this.SetAreaList(arg); };
					this.Dispatcher.SafeInvoke(SetAreaListDelegate, this.CancellationToken);
				}, this.ShowException);
			}
		}

		private void AreaList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				LoadMenuItemOfArea((AreaInfo)e.AddedItems[0]);
			}
		}

		/// <summary>
		/// The breadcrumb is always reset to just this area, but the tree is only requested when
		/// the gate is open; the gate is then closed until SetMenuItemList or ShowLoadException
		/// reopens it.
		/// </summary>
		private void LoadMenuItemOfArea(AreaInfo area)
		{
			breadcrump.Clear();
			breadcrump.Add(area);
			if (!mLoadingPanelCompleted)
			{
				return;
			}
			mLoadingPanelCompleted = false;

			if (NavigatorManager != null)
			{
				NavigatorManager.ServiceClient.Menu.ReadTreeAsync(area, this.SetMenuItemList, this.ShowLoadException);
			}

			if (Settings != null)
			{
				Settings.Area = area.Area;
			}
		}

		/// <summary>
		/// Selections made here raise AreaList_SelectionChanged while the gate is closed, which
		/// only updates the breadcrumb; the explicit LoadMenuItemOfArea call after reopening the
		/// gate does the actual load.
		/// </summary>
		private void SetAreaList(List<AreaInfo> areas)
		{
			mLoadingPanelCompleted = false;
			areaList.ItemsSource = areas;

			Boolean areaSelected = false;
			if (!String.IsNullOrEmpty(Settings?.Area))
			{
				AreaInfo area = areas.FirstOrDefault(a => { return a.Area == Settings.Area; });
				if (area != null && area.Visible)
				{
					areaList.SelectedItem = area;
					areaSelected = true;
				}
			}

			if (!areaSelected)
			{
				// Picks the index of the first visible area, e.g. Visible flags [false, true,
				// true] give index 1; if none is visible, FirstOrDefault yields 0.
				areaList.SelectedIndex = areas.Select((a, i) => new { Area = a, Index = i }).Where(ai => ai.Area.Visible).Select(ai => ai.Index).FirstOrDefault();
			}

			mLoadingPanelCompleted = true;
			
			if (areaList.SelectedItem != null)
			{
				LoadMenuItemOfArea((AreaInfo)areaList.SelectedItem);
			}
		}

		/// <summary>
		/// Reacts to breadcrumb clicks: an area reloads that area, and a folder that is not the
		/// last crumb trims the path back to it and reloads it.
		/// </summary>
		private void Breadcrump_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!mLoadingPanelCompleted)
			{
				return;
			}
			if (e.AddedItems.Count > 0)
			{
				AreaInfo area = e.AddedItems[0] as AreaInfo;
				if (area != null)
				{
					LoadMenuItemOfArea(area);
				}
				MenuItemConfig folder = e.AddedItems[0] as MenuItemConfig;
				if (folder != null && folder.IsFolder)
				{
					// Index 0 holds the area added by LoadMenuItemOfArea, so only later crumbs
					// count as folders. With [Area, F1, F2, F3], clicking F1 removes F2 and F3 and
					// reloads F1, while clicking F3 changes nothing.
					Int32 folderIndex = breadcrump.Items.IndexOf(folder);
					if (folderIndex > 0)
					{
						if (folderIndex + 1 < breadcrump.Items.Count)
						{
							// Creo lista degli elementi da rimuovere
							List<object> removingList = breadcrump.Items.OfType<object>().Skip(folderIndex + 1).ToList();

							// The gate is closed before the crumbs are removed, so selection
							// events raised during the removal are ignored until the folder's
							// items arrive.
							mLoadingPanelCompleted = false;
							breadcrump.Remove(removingList);

							this.ShowFolderItems(folder);
						}
					}
				}
			}
		}

		private void MenuItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!mLoadingPanelCompleted)
			{
				return;
			}
			if (e.AddedItems.Count > 0)
			{
				MenuItemConfig menuItemSelected = e.AddedItems[0] as MenuItemConfig;
				if (menuItemSelected != null)
				{
					// A folder is pushed onto the breadcrumb and its children are loaded, with the
					// gate closed until they arrive; any other entry is opened, and its name is
					// stored as the last used item.
					if (menuItemSelected.IsFolder)
					{
						mLoadingPanelCompleted = false;
						breadcrump.Add(menuItemSelected);
						this.ShowFolderItems(menuItemSelected);
					}
					else
					{
						NavigatorManager.ShowItem(menuItemSelected);

						if (Settings != null)
						{
							Settings.Item = menuItemSelected.Name;
						}
					}
				}
			}
		}

		private void ContextMenu_ItemClicked(Object sender, RoutedItemClickedArg e)
		{
			if (e.IsItemOption)
			{
				NavigatorManager.ShowItem((MenuItemConfig)e.Context, (ItemAction)e.Item);
			}
			else if (e.IsAddBookmark)
			{
				// The bookmark update starts on a pool thread, with the clicked entry passed as
				// state. Service errors and exceptions thrown synchronously are both marshalled to
				// the dispatcher before being shown.
				ThreadPoolHelper.QueueUserWorkItem(obj => 
				{
					try
					{
						NavigatorManager.ServiceClient.Menu.UpdateMyMenuAsync((MenuItemConfig)obj, true, 
							r => 
							{
								// A successful update refreshes the personal menu so the new
								// bookmark appears.
								mNavigatorCommand.RefreshMyMenu();
							},
							iex => 
							{ 
								this.Dispatcher.SafeInvoke(() => { this.ShowException(iex);}, CancellationToken);
							});
					}
					catch (Exception exception)
					{
						this.Dispatcher.SafeInvoke(() => { this.ShowException(exception); }, CancellationToken);
					}
				}, CancellationToken, e.Context);
			}
		}

		private void ShowFolderItems(MenuItemConfig folder)
		{
			NavigatorManager.ServiceClient.Menu.ReadTreeAsync(folder, this.SetMenuItemList, this.ShowLoadException);
		}

		private void ShowLoadException(Exception ex)
		{
			// Reopens the gate after a failed tree read; otherwise every later selection in the
			// list and the breadcrumb would be ignored.
			this.Dispatcher.SafeInvoke(() => { mLoadingPanelCompleted = true; }, CancellationToken);
			this.ShowException(ex);
		}

		private void ShowException(Exception ex)
		{
			mNavigatorCommand.ShowException(ex);
		}

		/// <summary>
		/// Sort key for the menu list: entries of type Item get a "ZZZ-" prefix, which pushes them
		/// after most other entries. Other types sort by description followed by "_" and the type
		/// name.
		/// </summary>
		private String SortCriteriaFunc(MenuItemConfig item)
		{
			if (item.Type == ItemType.Item)
			{
				return "ZZZ-" + item.Description;
			}
			else
			{
				return item.Description + "_" + item.Type.ToString();
			}
		}

		private void SetMenuItemList(List<MenuItemConfig> menuItems)
		{
			// Sorting runs on the calling thread; only the UI updates are sent to the dispatcher.
			List<MenuItemConfig> sortedList = menuItems.OrderBy(SortCriteriaFunc).ToList();

			this.Dispatcher.SafeInvoke(() =>
				{
					// The handler is attached before ItemsSource is replaced, so it sees the
					// generator finish building containers for the new list.
					this.menuItemList.ItemContainerGenerator.StatusChanged += MenuItemList_ItemContainerGenerator_StatusChanged;

					this.menuItemList.ItemsSource = sortedList;
					// Clearing the selection means the first entry in a new list is not treated as
					// already chosen, and a click on it still raises a selection change.
					this.menuItemList.SelectedIndex = -1;

					mLoadingPanelCompleted = true;
				}
				, CancellationToken);
		}

		private void MenuItemList_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			if (this.menuItemList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
			{
				// The handler detaches itself, so focus moves only once per list load.
				this.menuItemList.ItemContainerGenerator.StatusChanged -= MenuItemList_ItemContainerGenerator_StatusChanged;

				DependencyObject dpObj = this.menuItemList.ItemContainerGenerator.ContainerFromIndex(0);
				IInputElement elemento = dpObj as IInputElement;
				if (elemento != null)
				{
					// Focus is deferred through BeginInvoke so it is set after the current layout
					// pass, once the container is ready to take focus.
					this.Dispatcher.SafeBeginInvoke((Action)delegate ()
						{
							elemento.Focus();
						}, 
						this.CancellationToken);
				}
			}
		}

		/// <summary>
		/// Switches to the big layout and stores the choice; the two toggles are set by hand so
		/// exactly one is checked.
		/// </summary>
		private void btnMenuBigList_Click(object sender, RoutedEventArgs e)
		{
			menuItemList.ListType = ListTypeEnum.Big;

			if (Settings != null)
			{
				Settings.ListType = ListTypeEnum.Big;
			}

			btnMenuBigList.IsChecked = true;
			btnMenuSmallList.IsChecked = false;
		}

		private void btnMenuSmallList_Click(object sender, RoutedEventArgs e)
		{
			menuItemList.ListType = ListTypeEnum.Small;

			if (Settings != null)
			{
				Settings.ListType = ListTypeEnum.Small;
			}

			btnMenuBigList.IsChecked = false;
			btnMenuSmallList.IsChecked = true;
		}

		#endregion
	}
}
