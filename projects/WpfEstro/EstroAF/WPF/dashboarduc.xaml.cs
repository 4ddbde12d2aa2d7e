/*
 * Hosts a dashboard screen made of a list of areas and a container of dashboard configurations for
 * the selected area. On the first Loaded event it resolves the NavigatorCommand and
 * ContainerSettings, and every later use of CancellationToken and ShowException depends on them.
 * It then subscribes to theme changes and fetches the areas from the service, adding a synthetic
 * custom area. Selecting an area loads either the user's own dashboards or that area's configured
 * ones, and enables the toolbar items only for the custom area. NewCustomDashboard and
 * RenameCustomDashboard open dialogs, save the change through the service, and only then update
 * the container. The host must set NavigatorManager and DialogHelper before the control loads.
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
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Dashboard;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// DashboardUC
    /// </summary>
    public partial class DashboardUC : UserControl, IWeakEventListener
    {
        /// <summary>
        /// Both fields are assigned in Dashboard_Loaded. Before that, reading CancellationToken or
        /// calling ShowException dereferences null.
        /// </summary>
        private NavigatorCommand mNavigatorCommand = null;
        private ContainerSettings mContainerSettings = null;

        public DashboardUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// NavigatorManager
        /// </summary>
        public UINavigatorManager NavigatorManager { get; set; }

        /// <summary>
        /// DialogHelper
        /// </summary>
        public DialogHelper DialogHelper { get; set; }

        /// <summary>
        /// CancellationToken
        /// </summary>
        public CancellationToken CancellationToken
        {
            get { return mContainerSettings.CancellationToken; }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += Dashboard_Loaded;
            }
        }

        private void AssignThemedResources()
        {
            dashboardContainer.Foreground = NavigatorTheme.ThemedResources.FontColor;
            dashboardContainer.Background = NavigatorTheme.ThemedResources.MainContentBackground;
            dashboardContainer.PartBackground = NavigatorTheme.ThemedResources.ContextMenuBackground;
        }

        /// <summary>
        /// Refresh dashboard content
        /// </summary>
        public void Refresh()
        {
            // If no area is selected the cast yields null, so LoadDashboardCore reads Area on null
            // inside its try block and the exception goes to ShowException.
            LoadItemsOfArea((AreaInfo)areaList.SelectedItem);
        }

        private void Dashboard_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Dashboard_Loaded;

            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
            mContainerSettings = mNavigatorCommand.GetContainerSettings();

            areaList.CancellationToken = CancellationToken;

            // Passing true for handledEventsToo makes this handler run even if the list marks the
            // selection event as handled itself.
            areaList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(AreaList_UserSelect), true);

            dashboardContainer.CancellationToken = CancellationToken;

            AssignThemedResources();

            // A weak subscription means the theme singleton does not keep this control alive.
            // ReceiveWeakEvent reapplies the colours whenever the theme changes.
            ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);

            LoadDashboardAreasCore((areas) =>
            {
                areaList.ItemsSource = areas;
            });
        }

        private void LoadDashboardAreasCore(Action<List<AreaInfo>> callback)
        {
            DialogHelper.ShowBusyIndicator();

            NavigatorManager.ServiceClient.Dashboard.GetAreaAsync((areaList) =>
            {

                try
                {
                    // A null list skips the custom entry but is still passed to the callback,
                    // which sets the area list's ItemsSource to null.
                    if (areaList != null)
                    {
                        // LoadItemsOfArea recognises this entry by its AreaInfoCustom type, not by
                        // its Area string.
                        areaList.Add(new AreaInfoCustom()
                        {
                            Area = "$Custom$",
                            Description = new TextItem("Personale").Text,
                            Enabled = true,
                            Visible = true

                        });
                    }

                    callback(areaList);

                }
                catch (Exception ex)
                {
                    ShowException(ex);
                }
                finally
                {
                    // The indicator is hidden in finally, so it goes away even if adding the entry
                    // or the callback throws.
                    DialogHelper.HideBusyIndicator();
                }

            }, null);
        }

        private void AreaList_UserSelect(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is used. A selection change that only removes items leaves
            // the container showing the previous area.
            if (e.AddedItems.Count > 0)
            {
                AreaInfo selAreaInfo = (AreaInfo)e.AddedItems[0];
                LoadItemsOfArea(selAreaInfo);
            }
        }

        private void LoadItemsOfArea(AreaInfo area)
        {
            // The area is set before the asynchronous load starts, so the container holds the new
            // area while the old ItemsSource is still shown.
            dashboardContainer.AreaInfo = area;

            if (area is AreaInfoCustom)
            {
                //Enabled NewDashboard & RenameDashboard
                EnableOrDisableToolbarItems(true);

                LoadCustomDashboardCore((dshConfigList) =>
                {
                    // The service callback goes through the dispatcher before touching
                    // ItemsSource, and it passes the control's CancellationToken.
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        dashboardContainer.ItemsSource = dshConfigList;
                    }, CancellationToken);
                });
            }
            else
            {
                //Disabled NewDashboard & RenameDashboard
                EnableOrDisableToolbarItems(false);

                LoadDashboardCore(area, (dshConfigList) =>
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        dashboardContainer.ItemsSource = dshConfigList;
                    }, CancellationToken);
                });
            }
        }

        private void LoadCustomDashboardCore(Action<List<DashboardConfig>> callback)
        {
            // The finally block runs when GetUserDashboardConfigAsync returns, not when its
            // callback delivers the list. Errors inside the request reach ShowException as the
            // error callback.
            DialogHelper.ShowBusyIndicator();

            try
            {

                NavigatorManager.ServiceClient.Dashboard.GetUserDashboardConfigAsync(callback, ShowException);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
            finally
            {
                DialogHelper.HideBusyIndicator();
            }
        }

        private void LoadDashboardCore(AreaInfo areaInfo, Action<List<DashboardConfig>> callback)
        {
            DialogHelper.ShowBusyIndicator();

            try
            {
                // If areaInfo is null, reading Area throws here and the catch block below reports
                // it.
                NavigatorManager.ServiceClient.Dashboard.ReadConfigAsync(areaInfo.Area, callback, ShowException);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
            finally
            {
                DialogHelper.HideBusyIndicator();
            }
        }

        private void EnableOrDisableToolbarItems(bool enabled)
        {
            // ToList copies the items so ForEach can run. Every toolbar item found for this
            // control is switched, with no filtering by command.
            NavigatorToolbarMenu.GetItems(this).ToList().ForEach(a =>
            {
                a.IsEnabled = enabled;
            });
        }

        /// <summary>
        /// New custom dashboard
        /// </summary>
        public void NewCustomDashboard()
        {
            NewCustomDashboardCore((newConfig) =>
            {
                // A null config arrives only when the save reported errors. A cancelled dialog
                // never invokes this callback.
                if (newConfig != null)
                {
                    dashboardContainer.AddCustomDashboard(newConfig);
                }
            });
        }

        private void NewCustomDashboardCore(Action<DashboardConfig> newConfigCallback)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                DashboardNewUC newDsh = new DashboardNewUC();
                // The dialog's result is read from ParentContainer.ChildResult. When it is null or
                // false, nothing is saved and newConfigCallback is not called.
                DialogHelper.ShowDialog(newDsh, (uc) =>
                {
                    if (newDsh.ParentContainer.ChildResult.HasValue)
                    {
                        if (newDsh.ParentContainer.ChildResult.Value)
                        {
                            DialogHelper.ShowBusyIndicator();

                            try
                            {
                                NavigatorManager.ServiceClient.Dashboard.SaveUserDashboardConfigAsync(newDsh.DashbordConfig, (result) =>
                                {
                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        // The indicator is hidden on the dispatcher before the
                                        // result is inspected, so it also goes away on the error
                                        // path.
                                        DialogHelper.HideBusyIndicator();

                                        if (result.MessageList.HasErrors)
                                        {
                                            // Only the first message is shown. Once the user
                                            // dismisses it, the callback receives null, so
                                            // NewCustomDashboard adds nothing.
                                            DialogHelper.ShowMessage(result.MessageList[0], UserMessageButton.OK, MessageBoxImage.Error, (muc) =>
                                            {
                                                newConfigCallback?.Invoke(default(DashboardConfig));

                                            }, (ex) =>
                                            {
                                                DialogHelper.HideBusyIndicator();
                                                ShowException(ex);
                                            });

                                            return;
                                        }

                                        // The key the service returns under "ID" is written into
                                        // the same config object the dialog built, before that
                                        // object is handed to the container.
                                        newDsh.DashbordConfig.IDDashboard = result.Data.Get<int>("ID");

                                        newConfigCallback?.Invoke(newDsh.DashbordConfig);

                                    }, CancellationToken);
                                    

                                }, (ex) =>
                                {
                                    DialogHelper.HideBusyIndicator();
                                    ShowException(ex);
                                });

                            }
                            catch (Exception ex)
                            {
                                // This catch only covers exceptions thrown while starting the
                                // save. Failures reported later arrive through the error callback
                                // above.
                                DialogHelper.HideBusyIndicator();
                                ShowException(ex);
                            }

                        }
                    }
                }, null, false);

                
            }, CancellationToken);
        }

        /// <summary>
        /// Rename custom dashboard
        /// </summary>
        public void RenameCustomDashboard()
        {
            // The selected item is cast directly. RenameCustomDashboardCore then reads
            // config.Description once the dialog reports success.
            DashboardConfig config = (DashboardConfig)dashboardContainer.GetSelectedConfig();

            RenameCustomDashboardCore(config, (newName) =>
            {
                if (!string.IsNullOrEmpty(newName))
                {
                    dashboardContainer.RenameCustomDashboard(config, newName);
                }
            });
        }

        private void RenameCustomDashboardCore(DashboardConfig config, Action<string> callback)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                DashboardRenameUC dshUc = new DashboardRenameUC();
                // Config must be set before ShowDialog so DashboardRenameUC can show the current
                // description when its template is applied.
                dshUc.Config = config;
                DialogHelper.ShowDialog(dshUc, (uc) =>
                {

                   if (dshUc.ParentContainer.ChildResult.HasValue)
                    {
                        if (dshUc.ParentContainer.ChildResult.Value)
                        {
                            // An unchanged name skips the service call and the callback entirely.
                            if (config.Description != dshUc.NewName)
                            {
                                DialogHelper.ShowBusyIndicator();

                                try
                                {

                                    // The config is changed before the call because
                                    // RenameDashboardAsync receives the whole object. Both failure
                                    // paths restore oldDescription so the shared object keeps its
                                    // old name.
                                    string oldDescription = config.Description;
                                    config.Description = dshUc.NewName;

                                    NavigatorManager.ServiceClient.Dashboard.RenameDashboardAsync(config, (r) =>
                                    {
                                        DialogHelper.HideBusyIndicator();

                                        if (r.MessageList.HasErrors)
                                        {
                                            config.Description = oldDescription;

                                            // The rename path shows the first Error-type message,
                                            // whereas the save path shows MessageList[0].
                                            MessageItem msi = r.MessageList.FirstOrDefault(a => a.Type == MessageType.Error);

                                            DialogHelper.ShowMessage(msi, UserMessageButton.OK, MessageBoxImage.Error);

                                            return;

                                        }

                                        // RenameCustomDashboard receives the new name and then
                                        // updates the matching entry in the container.
                                        callback?.Invoke(dshUc.NewName);

                                    }, (ex) =>
                                    {
                                        DialogHelper.HideBusyIndicator();
                                        config.Description = oldDescription;
                                        ShowException(ex);
                                    });
                                }
                                catch(Exception ex)
                                {
                                    DialogHelper.HideBusyIndicator();
                                    ShowException(ex);
                                }
                            }

                        }
                    }

                }, null, false);
                
            }, CancellationToken);
        }

        private void ShowException(Exception ex)
        {
            mNavigatorCommand.ShowException(ex);
        }

        /// <summary>
        /// Returning true for every manager type tells the WeakEventManager the event was handled.
        /// Only theme changes trigger any work.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    AssignThemedResources();

                }, CancellationToken);
            }

            return true;
        }
    }
}
