/*
 * Builds the navigator's main menu and swaps the content panel and toolbar when an item is chosen.
 * DefineMainMenu lays out sections and items and registers each item ID in mMainMenuItemUC with no
 * control yet. It must therefore run before LoadMainMenuItem or GetInstance can find an ID.
 * LoadMainMenuItem creates an item's UserControl on first use through CreateContainer, caches it,
 * and reuses it on later selections. Errors while loading go to the supplied exception handler
 * instead of propagating.
 */
using DevExpress.Xpf.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Pellarex.EstroAF
{
    public class MainMenuHelper
    {
        private readonly UINavigatorManager mNavigatorManager;
        private readonly DialogHelper mDialogHelper;
        private readonly Action<Exception> mExceptionHandler;
        private readonly Panel mMainPanel;
        private readonly Core.NavigatorSettings mNavigatorSettings;
        private readonly Menu mNavigatorToolbarMenu;
        /// <summary>
        /// Maps each menu item ID to its created control; a null value means the ID is registered
        /// but its control is not created yet.
        /// </summary>
        private readonly Dictionary<string, UserControl> mMainMenuItemUC = new Dictionary<string, UserControl>();

        public MainMenuHelper(UINavigatorManager navigatorManager, Core.NavigatorSettings settings, Panel mainPanel, Menu toolbarMenu, Action<Exception> exceptionHandler, DialogHelper dialogHelper)
        {
            mMainPanel = mainPanel;
            mNavigatorManager = navigatorManager;
            mNavigatorSettings = settings;
            mNavigatorToolbarMenu = toolbarMenu;
            mExceptionHandler = exceptionHandler;
            mDialogHelper = dialogHelper;
        }

        public MainMenuGroups DefineMainMenu()
        {
            // Clearing drops every cached control, so after a rebuild each item gets a new
            // instance on its next load; Dictionary.Add throws on a repeated ID, so item IDs must
            // stay distinct.
            mMainMenuItemUC.Clear();
            var menu = new MainMenuGroups();
            menu.Add(new MainMenuSection() { Description = "PRINCIPALE" });
            menu.AddRange(GetMainMenuItems("principale"));

            menu.Add(new MainMenuSection() { Description = "RISORSE ONLINE" });
            menu.AddRange(GetMainMenuItems("risorse"));


            menu.MenuItems.ForEach(a =>
            {
                mMainMenuItemUC.Add(a.ID, null);
            });
            return menu;
        }

        private List<object> GetMainMenuItems(string name)
        {
            var result = new List<object>();
            switch (name.ToLower())
            {
                case "principale":
                    // Titles pass through TextItem; FreeDocument's IsEnabled comes from a module
                    // check on the current user context.
                    result.Add(new MainMenuItem() { ID = "ApplicationMenu", Title = new TextItem("Menu", -1).Text, Icon = IconImages.List });
                    result.Add(new MainMenuItem() { ID = "MyMenu", Title = new TextItem("Preferiti", -1).Text, Icon = IconImages.Star });
                    result.Add(new MainMenuItem() { ID = "MyHome", Title = new TextItem("Area personale", -1).Text, Icon = IconImages.Home });
                    result.Add(new MainMenuItem() { ID = "Dashboard", Title = new TextItem("Dashboard", -1).Text, Icon = IconImages.ChartPie });
                    result.Add(new MainMenuItem() { ID = "AddressBook", Title = new TextItem("Rubrica aziendale", -1).Text, Icon = IconImages.AddressBook });
                    result.Add(new MainMenuItem() { ID = "FreeDocument", Title = new TextItem("Documenti Liberi", -1).Text, Icon = IconImages.StickyNote, IsEnabled = Core.UserContextCore.Current.IsModuleActive(95) });
                    break;
                case "risorse":
                    var productImagesFolder = Convert.ToString(ConfigurationManager.AppSettings["ProductImagesFolder"]);
                    result.Add(new MainMenuItem() { ID = "Help", Title = new TextItem("Guida applicativo", -1).Text, Icon = IconImages.Question });
                    // When the ProductImagesFolder setting has a non-blank value, only Help is
                    // listed in this group; the other three appear only when the setting is empty
                    // or missing.
                    if (string.IsNullOrWhiteSpace(productImagesFolder))
                    {                        
                        result.Add(new MainMenuItem() { ID = "ServiziOnline", Title = new TextItem("Servizi Online", -1).Text, Icon = IconImages.Cogs });
                        result.Add(new MainMenuItem() { ID = "PelvoLin", Title = new TextItem("PelvoLin", -1).Text, Icon = IconImages.BookReader });
                        result.Add(new MainMenuItem() { ID = "IntegrazioniOnda", Title = new TextItem("Integrazioni", -1).Text, Icon = IconImages.AlignJustify });
                    }
                    break;
            }
            // Any name other than the two handled, compared case-insensitively, gives an empty
            // list.
            return result;
        }

        public void LoadMainMenuItem(MainMenuItem item)
        {
            try
            {
                // An ID never registered by DefineMainMenu throws KeyNotFoundException here, which
                // the catch passes to mExceptionHandler.
                UserControl userControl = mMainMenuItemUC[item.ID];
                if (mMainMenuItemUC[item.ID] == null)
                {
                    // CreateContainer returns null for IDs it does not know; the null is stored,
                    // so creation is retried on each load and nothing is shown.
                    userControl = CreateContainer(item);
                    mMainMenuItemUC[item.ID] = userControl;
                }

                if (userControl != null)
                {
                    // Selecting the item already shown does nothing and keeps the current toolbar;
                    // otherwise the panel holds just this control and the toolbar is refilled from
                    // NavigatorToolbarMenu.GetItems for it.
                    if (mMainPanel.Children.Count == 0 || mMainPanel.Children[0] != userControl)
                    {
                        mMainPanel.Children.Clear();
                        mMainPanel.Children.Add(userControl);

                        mNavigatorToolbarMenu.Items.Clear();
                        var menuItems = NavigatorToolbarMenu.GetItems(userControl);
                        if (menuItems != null)
                        {
                            foreach (MenuItem menuItem in menuItems)
                            {
                                mNavigatorToolbarMenu.Items.Add(menuItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mExceptionHandler(ex);
            }

        }

        /// <summary>
        /// Returns null when the ID is unknown or its control has not been created yet; a control
        /// of another type throws InvalidCastException.
        /// </summary>
        public T GetInstance<T>(string id) where T : UserControl
        {
            if (mMainMenuItemUC.ContainsKey(id))
            {
                return (T) mMainMenuItemUC[id];
            }
            return null;
        }

        private UserControl CreateContainer(MainMenuItem item)
        {
            // ApplicationMenu and MyMenu also get the shared settings, while Help, ServiziOnline
            // and IntegrazioniOnda get no dependencies.
            switch (item.ID)
            {
                case "ApplicationMenu":
                    return new ApplicationMenuUC() {NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper, Settings = mNavigatorSettings };
                case "MyMenu": 
                    return new MyMenuUC() { NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper, Settings = mNavigatorSettings};
                case "MyHome":
                    return new MyHomeUC() { NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper};
                case "Dashboard":
                    return new DashboardUC() { NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper };
                case "Help":
                    return new ApplicationHelpUC();
                case "PelvoLin":
                    return new PelvoLinUC(){ NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper};
                case "ServiziOnline":
                    return new ServiziOnlineUC();
                case "IntegrazioniOnda":
                    return new IntegrazioniOndaUC();
                case "AddressBook":
                    return new AddressBookUC(){NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper};
                case "FreeDocument":
                    return new FreeDocumentUC() { NavigatorManager = mNavigatorManager, DialogHelper = mDialogHelper };
            }

            return null;
        }
    }
}
