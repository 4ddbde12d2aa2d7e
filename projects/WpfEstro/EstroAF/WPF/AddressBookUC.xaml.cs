/*
 * Shows an address book split into areas: a fixed area list fills areaList, and picking an area
 * loads its entries page by page from NavigatorManager.ServiceClient.AddressBook into the
 * AddressBook list. PagerControl and AddressBookSearch drive further page requests, and every load
 * goes through LoadItemsOfArea, which picks GetData or GetDataUtenti from the area held in mArea.
 * Service callbacks come back through Dispatcher.SafeInvoke with the container's cancellation
 * token. Setup runs once in the Loaded handler, so NavigatorManager and DialogHelper must be set
 * before then. mIsFirstShow is shared between the loaders and the selection handler so that the
 * first selection change after each reload is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// AddressBookUC.xaml
    /// </summary>
    public partial class AddressBookUC : UserControl
    {
        public AddressBookUC() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the navigator manager.
        /// </summary>
        /// <value>The navigator manager.</value>
        public UINavigatorManager NavigatorManager { get; set; }

        /// <summary>
        /// Gets or sets the dialog helper.
        /// </summary>
        /// <value>The dialog helper.</value>
        public DialogHelper DialogHelper { get; set; }

        /// <summary>
        /// Gets or sets the client command.
        /// </summary>
        /// <value>The client command.</value>
        private ClientCommand ClientCommand { get; set; }

        /// <summary>
        /// The currently selected area, set by AreaList_SelectionChanged and read by every page
        /// load; search and pager handlers rely on ReadAree having already selected an area.
        /// </summary>
        private AreaInfo mArea = null;
        private List<AreaInfo> mAreas = null;
        /// <summary>
        /// Set by the search handler so that the next first-page load skips focusing the first
        /// entry; GetData clears it once that page arrives.
        /// </summary>
        private bool IsSearching = false;
        private NavigatorCommand mNavigatorCommand;
        private ContainerSettings mContainerSettings;

        /// <summary>
        /// Reads mContainerSettings, which is only assigned in the Loaded handler, so this token is
        /// meaningful only from then on.
        /// </summary>
        private System.Threading.CancellationToken CancellationToken
        {
            get
            {
                return this.mContainerSettings.CancellationToken;
            }
        }

        #region Inizializzazione

        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkElement.Initialized"/> event. This method is invoked whenever
        /// <see cref="P:System.Windows.FrameworkElement.IsInitialized"/> is set to true internally.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> that contains the event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Loaded is wired only at run time, so the designer never reaches the navigator or the
            // service calls made during setup.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.Loaded += this.AddressBookUC_Loaded;
            }
        }

        /// <summary>
        /// Starts true and is set back to true after every list load, so AddressBookList_UserSelect
        /// swallows exactly one selection change per load.
        /// </summary>
        bool mIsFirstShow = true;

        /// <summary>
        /// Addressbooks the uc_ loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void AddressBookUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the setup below run once, even if WPF raises Loaded again
            // when the control is re-added to the tree.
            this.Loaded -= this.AddressBookUC_Loaded;

            // The navigator command must exist before CancellationToken is read on the next lines,
            // since that token comes from its container settings.
            this.mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
            mContainerSettings = mNavigatorCommand.GetContainerSettings();

            this.areaList.CancellationToken = CancellationToken;
            // Passing true registers the handler for events already marked handled, so area
            // changes arrive even if the inner list handles SelectionChanged itself.
            this.areaList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.AreaList_SelectionChanged), true);

            this.PagerControl.AddHandler(Pager.PageChangedEvent, new PageChangedEventHandler(this.Pager_PageChanged), true);
            this.AddressBook.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.AddressBookList_UserSelect), true);
            // Here handledEventsToo is false, so a mail compose event that an inner element marks
            // handled never reaches SendMail.
            this.AddressBook.AddHandler(AddressBookItem.MailComposeEvent, new MailComposeRoutedEventHandler(this.AddressBookItem_MailComposeEvent), false);

            this.ClientCommand = mNavigatorCommand.CreateClientCommand();

            this.AddressBookSearch.CancellationToken = CancellationToken;
            this.AddressBookSearch.Search += new RoutedEventHandler(AddressBookSearch_Search);

            // -1 marks the page count as not yet known; GetData or the Last action replaces it
            // once a result shows the real total.
            this.PagerControl.TotalNumberOfPage = -1;

            // ReadAree sets areaList.SelectedIndex, which raises the selection handler wired above
            // and so loads the first area's entries.
            this.ReadAree();
        }

        /// <summary>
        /// Addressbooks the item_ mail compose event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Pellarex.EstroAF.WPF.MailComposeEventArg"/> instance containing the event data.</param>
        private void AddressBookItem_MailComposeEvent(object sender, MailComposeEventArg e)
        {
            // The item is cast to AddressBookEntity; the empty callback means nothing runs after
            // the mail dialog finishes.
            var eMailAddress = ((AddressBookEntity)e.Item).Mail;
            this.SendMail(eMailAddress, () => { });
        }

        /// <summary>
        /// Addresses the book search_ search.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void AddressBookSearch_Search(object sender, RoutedEventArgs e)
        {
            // A search always restarts at page 1 of the current area, using the box text as
            // filter.
            var param = new AddressBookGetPageParams
            {
                TipoAnagrafica = this.mArea.Area,
                Filter = AddressBookSearch.Text,
                PageNumber = 1
            };

            this.PagerControl.TotalNumberOfPage = -1;

            IsSearching = true;

            this.LoadItemsOfArea(param);
        }

        /// <summary>
        /// Builds the next request from the current area and filter; relative moves work from
        /// e.Page, so Next from page 3 asks for page 4 and Prev from page 3 asks for page 2.
        /// </summary>
        private void Pager_PageChanged(object sender, PageChangedEventArg e)
        {
            var param = new AddressBookGetPageParams();
            param.TipoAnagrafica = this.mArea.Area;
            param.Filter = AddressBookSearch.Text;

            switch (e.Action)
            {
                case PageChangedAction.First:
                    param.PageNumber = 1;

                    this.LoadItemsOfArea(param);
                    break;
                case PageChangedAction.Prev:
                    param.PageNumber = e.Page - 1;

                    this.LoadItemsOfArea(param);
                    break;
                case PageChangedAction.Next:
                    param.PageNumber = e.Page + 1;

                    this.LoadItemsOfArea(param);
                    break;
                case PageChangedAction.Last:
                    // For Last the page count is unknown, so the service is asked for it first;
                    // its callback may arrive off the UI thread, hence the dispatcher hop before
                    // touching PagerControl.
                    this.NavigatorManager.ServiceClient.AddressBook.GetNumberOfPages(
                        param, 
                        pageNumber =>
                        {
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                try
                                {
                                    this.PagerControl.TotalNumberOfPage = pageNumber;

                                    param.PageNumber = pageNumber;

                                    // Passing the count as lastPage makes GetData request that
                                    // page and keep TotalNumberOfPage at this value when the page
                                    // is full.
                                    this.LoadItemsOfArea(param, this.PagerControl.TotalNumberOfPage);
                                }
                                catch (Exception ex)
                                {
                                    this.ShowException(ex);
                                }
                                finally
                                {
                                    this.HideBusyIndicator();
                                }
                            }, CancellationToken);
                        },
                        this.ShowException);

                    break;
                case PageChangedAction.GoToPage:
                    param.PageNumber = e.Page;

                    this.LoadItemsOfArea(param);
                    break;
                // Any other action falls back to page 1.
                default:
                    param.PageNumber = 1;

                    this.LoadItemsOfArea(param);
                    break;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the AreaList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void AreaList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only additions are handled, so clearing the selection loads nothing.
            if (e.AddedItems.Count > 0)
            {
                this.mArea = (AreaInfo)e.AddedItems[0];

                // A new area starts unfiltered at page 1 with an unknown page count.
                this.PagerControl.TotalNumberOfPage = -1;

                this.AddressBookSearch.Text = string.Empty;

                var param = new AddressBookGetPageParams();
                param.TipoAnagrafica = this.mArea.Area;
                param.Filter = AddressBookSearch.Text;
                param.PageNumber = 1;

                this.LoadItemsOfArea(param);
            }
        }

        /// <summary>
        /// Addresses the book list_ user select.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void AddressBookList_UserSelect(object sender, SelectionChangedEventArgs e)
        {
            // Replacing ItemsSource can raise a selection change that the user did not make; the
            // first one after each load is dropped here.
            if (mIsFirstShow)
            {
                mIsFirstShow = false;
                return;
            }
  
            // aggiunta per evitare bug dopo aver fatto UNDO non deseleziona elemento
            if (e.AddedItems.Count > 0)
            {
                var item = (AddressBookEntity)e.AddedItems[0];

                // Entries of "Utenti" open a modal dialog on the UI thread; any other area first
                // fetches its menu config by Name to decide read-only mode, then shows the entry
                // through the client command on a pool thread.
                if (this.mArea.Area != "Utenti")
                {
                    this.NavigatorManager.GetMenuItemConfig(this.mArea.Name, config =>
                    {
                        item.IsReadOnly = this.IsReadOnlyModal(config);

                        ThreadPoolHelper.QueueUserWorkItem(() =>
                        {
                            try
                            {
                                AddressBookClientCommandFactory.Create().Show(mArea.Area, item, this.ClientCommand);
                            }
                            catch (Exception ex)
                            {
                                ShowException(ex);
                            }
                        }, CancellationToken);
                    });
                }
                else
                {
                    // This branch runs without a prior ShowBusyIndicator, and HideBusyIndicator is
                    // called both before and after showing the dialog.
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        try
                        {
                            this.HideBusyIndicator();

                            var view = new AddressBookModalUtentiUC
                            {
                                DataContext = item
                            };

                            this.DialogHelper.ShowDialog(view, null, this.ShowException, false);
                        }
                        catch(Exception ex)
                        {
                            this.ShowException(ex);
                        }
                        finally
                        {
                            this.HideBusyIndicator();
                        }
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Loads the AddressBooks of the selected area.
        /// </summary>
        /// <param name="param">The page parameters.</param>
        /// <param name="lastPage">The last page.</param>
        private void LoadItemsOfArea(AddressBookGetPageParams param, int lastPage = - 1)
        {
            // The pager is re-enabled because GetDataUtenti disables it, and the new-free-user
            // button is hidden so that only "Liberi" can show it again.
            this.PagerControl.IsEnabled = true;

            this.AddressBookNewFreeUser.Visibility = Visibility.Collapsed;

            switch (this.mArea.Area)
            {
                // The first four areas load only when Enabled; when it is false nothing is
                // requested and the list keeps its previous entries.
                case "Clienti":
                    if (!this.mArea.Enabled)
                    {
                        break;
                    }

                    this.GetData(param, lastPage);
                    break;

                case "Fornitori":

                    if (!this.mArea.Enabled)
                    {
                        break;
                    }

                    this.GetData(param, lastPage);
                    break;

                case "Agenti":

                    if (!this.mArea.Enabled)
                    {
                        break;
                    }

                    this.GetData(param, lastPage);
                    break;

                case "Leads":

                    if (!this.mArea.Enabled)
                    {
                        break;
                    }

                    this.GetData(param, lastPage);
                    break;

                // "Utenti" has its own unpaged loader and ignores the lastPage argument.
                case "Utenti":
                    this.GetDataUtenti(param); 
                    break;

                // "Liberi" loads without checking Enabled, then shows the new-free-user button
                // only if its menu config passes IsVisibleNewFreeUser.
                case "Liberi":
                    this.GetData(param, lastPage);

                    this.NavigatorManager.GetMenuItemConfig(this.mArea.Name, config =>
                    {
                        this.AddressBookNewFreeUser.Visibility = this.IsVisibleNewFreeUser(config);
                    });
                    break;
            }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="param">The page parameters.</param>
        /// <param name="lastPage">The last page.</param>
        private void GetData(AddressBookGetPageParams param, int lastPage = -1)
        {
            // Page 1 is fetched with GetFirst and any other page with GetPage; both update the
            // list and the pager on the UI thread.
            this.ShowBusyIndicator();

            if (param.PageNumber == 1)
            {
                this.NavigatorManager.ServiceClient.AddressBook.GetFirst(
                    param,
                    list =>
                    {
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            try
                            {
                                this.mIsFirstShow = true;

                                // The first-entry focus hook is attached only for loads that did
                                // not come from a search.
                                if (!IsSearching)
                                {
                                    this.AddressBook.ItemContainerGenerator.StatusChanged += AddressBook_ItemContainerGenerator_StatusChanged;
                                }

                                this.AddressBook.ItemsSource = list;

                                // A first page with fewer than 30 entries fixes the total at 1;
                                // otherwise the total stays as it was, such as -1 after a new
                                // search.
                                if (list.Count < 30)
                                {
                                    this.PagerControl.TotalNumberOfPage = 1;
                                }

                                this.PagerControl.CurrentPage = 1;

                                IsSearching = false;

                                this.HideBusyIndicator();
                            }
                            catch (Exception ex)
                            {
                                this.HideBusyIndicator();
                                this.ShowException(ex);
                            }
                        }, CancellationToken);
                    },
                    this.ShowException);
            }
            else
            {
                // When the Last action supplied a count, that count becomes the requested page.
                if (lastPage != -1)
                {
                    param.PageNumber = lastPage;
                }

                this.NavigatorManager.ServiceClient.AddressBook.GetPage(
                    param,
                    list =>
                    {
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            try
                            {
                                this.mIsFirstShow = true;

                                this.AddressBook.ItemsSource = list;

                                // A short, non-empty page is treated as the last one: Next to page
                                // 5 returning 12 entries sets both the total and the current page
                                // to 5. An empty or full page just moves to the requested page and
                                // changes the total only when lastPage was given.
                                if (list.Count < 30 && list.Count > 0)
                                {
                                    this.PagerControl.TotalNumberOfPage = param.PageNumber;
                                    this.PagerControl.CurrentPage = this.PagerControl.TotalNumberOfPage;
                                }
                                else
                                {
                                    if (lastPage != -1)
                                    {
                                        this.PagerControl.TotalNumberOfPage = lastPage;
                                    }

                                    this.PagerControl.CurrentPage = param.PageNumber;
                                }

                                this.HideBusyIndicator();
                            }
                            catch (Exception ex)
                            {
                                this.ShowException(ex);
                            }
                        }, CancellationToken);
                    },
                    this.ShowException);
            }
        }

        /// <summary>
        /// Addresses the book_ item container generator_ status changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddressBook_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Acts only once containers exist, and unsubscribes at once so focus is set only once
            // per load.
            if (this.AddressBook.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                this.AddressBook.ItemContainerGenerator.StatusChanged -= AddressBook_ItemContainerGenerator_StatusChanged;

                // On an empty list this returns null, the pattern test fails and nothing is
                // focused.
                var elem = this.AddressBook.ItemContainerGenerator.ContainerFromIndex(0);

                if (elem is IInputElement inputElem)
                {
                    // Focus is posted with BeginInvoke rather than set inside the generator's
                    // status change.
                    this.Dispatcher.SafeBeginInvoke(new Action(() =>
                    {   
                        inputElem.Focus();
                    }), CancellationToken);
                }
            }
        }

        /// <summary>
        /// Gets the data utenti.
        /// </summary>
        /// <param name="param">The page parameters.</param>
        private void GetDataUtenti(AddressBookGetPageParams param)
        {
            // Loads "Utenti" as a single unpaged list, so the pager is pinned to page 1 of 1 and
            // disabled until LoadItemsOfArea re-enables it.
            this.ShowBusyIndicator();

            this.NavigatorManager.ServiceClient.AddressBook.GetUser(
                param, 
                list =>
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        try
                        {
                            this.mIsFirstShow = true;

                            this.AddressBook.ItemContainerGenerator.StatusChanged += AddressBook_ItemContainerGenerator_StatusChanged;

                            this.AddressBook.ItemsSource = list;

                            this.PagerControl.CurrentPage = 1;
                            this.PagerControl.TotalNumberOfPage = 1;

                            this.PagerControl.IsEnabled = false;

                            this.HideBusyIndicator();
                        }
                        catch(Exception ex)
                        {
                            this.ShowException(ex);
                        }
                    }, CancellationToken);
                },
                this.ShowException);
        }

        #endregion

        #region Common

        /// <summary>
        /// Reads the aree.
        /// </summary>
        private void ReadAree()
        {
            // Builds the fixed six areas, all initially enabled; "Utenti" has no Name, so
            // SetSecurityForArea skips it and it keeps Enabled true.
            this.mAreas = new List<AreaInfo>
            {
                new AreaInfo { Area = "Clienti", Description = "Clienti", Name = "AnagraficaClienti", Enabled = true , Visible=true},
                new AreaInfo { Area = "Fornitori", Description = "Fornitori", Name = "AnagraficaFornitori", Enabled = true , Visible=true},
                new AreaInfo { Area = "Agenti", Description = "Agenti", Name = "AnagraficaAgenti", Enabled = true , Visible=true},
                new AreaInfo { Area = "Leads", Description = "Leads", Name = "AnagraficaLeads", Enabled = true , Visible=true},
                new AreaInfo { Area = "Utenti", Description = "Utenti", Enabled = true , Visible=true},
                new AreaInfo { Area = "Liberi", Description = "Liberi", Name = "AnagraficheLibere", Enabled = true , Visible=true}
            };

            // Each area's Enabled value is updated through a service callback, so the selection
            // below uses whatever values are set at that moment.
            this.SetSecurityForArea();

            this.areaList.ItemsSource = this.mAreas;

            // First throws InvalidOperationException if no area is enabled; with the values set
            // above at least one always is.
            this.areaList.SelectedIndex = this.mAreas.IndexOf(this.mAreas.First(x => x.Enabled));
        }

        /// <summary>
        /// Resets the pager and rebuilds the area list through ReadAree, whose new selection
        /// reloads the entries.
        /// </summary>
        public void Refresh()
        {
            this.PagerControl.TotalNumberOfPage = -1;

            var param = new AddressBookGetPageParams();
            param.TipoAnagrafica = ((AreaInfo)this.areaList.SelectedItem).Area;
            param.Filter = AddressBookSearch.Text;
            param.PageNumber = 1;

            ReadAree();
        }


        /// <summary>
        /// Sets the security for area.
        /// </summary>
        private void SetSecurityForArea()
        {
            // Only areas with a Name are checked; each result is written back by looking the area
            // up by that Name.
            foreach (var area in this.mAreas.Where(x => !string.IsNullOrEmpty(x.Name)))
            {
                this.GetMenuEnabledAsync(area.Name, result => this.mAreas.First(x => x.Name == area.Name).Enabled = result);
            }
        }

        /// <summary>
        /// Gets the menu enabled async.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <param name="callback">The callback.</param>
        private void GetMenuEnabledAsync(string menuItem, Action<bool> callback)
        {
            // An area counts as enabled only when the service allows it and its config is Visible;
            // the answer is passed to the callback on the UI thread.
            this.NavigatorManager.ServiceClient.Menu.CanCreateAsync(
                menuItem,
                (ok, config) => this.Dispatcher.SafeInvoke(() => callback(ok && config.Visible)),
                null);
        }

        private void ShowException(Exception ex)
        {
            this.mNavigatorCommand.ShowException(ex);
        }

        /// <summary>
        /// Shows the busy indicator.
        /// </summary>
        private void ShowBusyIndicator()
        {
            // Both busy indicator helpers go through DialogHelper, so it must be assigned before
            // any load starts.
            this.DialogHelper.ShowBusyIndicator(true, true);
        }

        /// <summary>
        /// Hides the busy indicator.
        /// </summary>
        private void HideBusyIndicator()
        {
            this.DialogHelper.HideBusyIndicator(true);
        }

        /// <summary>
        /// Sends the mail.
        /// </summary>
        /// <param name="eMailAddress">The e mail address.</param>
        /// <param name="callback">The callback.</param>
        private void SendMail(string eMailAddress, Action callback)
        {
            // A null or blank address becomes empty, so the mail is composed with an empty
            // recipient instead of failing.
            if (string.IsNullOrWhiteSpace(eMailAddress))
            {
                eMailAddress = string.Empty;
            }

            // The mail always uses the "AnagraficaClienti" menu name, whatever area the entry
            // belongs to, and sets the recipient both in the dialog parameters and on the
            // resulting email entity.
            this.mNavigatorCommand.SendMail(
                "AnagraficaClienti",
                null,
                act => act(null),
                () => new SendBaseMailDialogParameters
                {
                    To = eMailAddress
                },
                emailEntity =>
                {
                    emailEntity.To = eMailAddress;
                },
                callback);
        }

        /// <summary>
        /// An entry opens read-only when the user is globally read-only, the config's area lacks
        /// modify rights, or the user's menu security denies "Modify".
        /// </summary>
        private bool IsReadOnlyModal(MenuItemConfig menuItemConfig)
        {
            return  UserContextCore.Current.UserSecurity.ReadOnly ||
                    !UserContextCore.Current.GetSecurity(menuItemConfig.Area).ActionModify ||
                    !UserContextCore.Current.GetUserMenuSecurity(menuItemConfig.Name, "Modify") ||
                    !UserContextCore.Current.GetUserMenuSecurity(menuItemConfig.Name, "Modify");
        }

        /// <summary>
        /// The button is shown only when the user is not read-only and both area and menu security
        /// allow "Insert"; a null config passes null Area and Name to these checks.
        /// </summary>
        private Visibility IsVisibleNewFreeUser(MenuItemConfig menuItemConfig)
        {
            if (
                !UserContextCore.Current.UserSecurity.ReadOnly &&
                UserContextCore.Current.GetSecurity(menuItemConfig?.Area).ActionInsert &&   
                UserContextCore.Current.GetUserMenuSecurity(menuItemConfig?.Name, "Insert") &&
                UserContextCore.Current.GetUserMenuSecurity(menuItemConfig?.Name, "Insert")
                )
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
        #endregion
    }
}
