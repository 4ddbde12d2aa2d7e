using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Data;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Static facade over AppConfig for a user's menu, post-its, reminders, feeds, dashboards, UI
    /// settings and notifications; apart from reminder validation and locale messages, every method
    /// only delegates.
    /// </summary>
    public static class ConfigEngine
    {
        /// <summary>
        /// Legge la tree-view del menu navigazione per un dato utente
        /// </summary>
        public static List<MenuItemConfig> MenuReadTree(string parentFolder, string userName)
        {
            // This overload never includes all custom items and reads from the current user
            // context's DBSource, so it needs an active UserContext.
            return AppConfig.GetMenuTree(parentFolder, userName, false, UserContext.Current.DatabaseInfo.DBSource);
        }

        /// <summary>
        /// Legge la tree-view del menu navigazione per un dato utente
        /// </summary>
        public static List<MenuItemConfig> MenuReadTree(string parentFolder, string userName, bool allCustomItems)
        {
            // Unlike the two-argument overload, this passes null as the DB source and lets the
            // caller choose allCustomItems.
            return AppConfig.GetMenuTree(parentFolder, userName, allCustomItems, null);
        }

        /// <summary>
        /// Legge tree-view di tutti gli item del menu navigazione per uso Configurator.
        /// </summary>
        public static List<MenuItemConfig> ConfiguratorReadMenuTree(string user, bool allNodes)
        {
            return AppConfig.ConfiguratorReadMenuTree(user, allNodes);
        }

        /// <summary>
        /// Legge un singolo item del menu di navigazione per l'utente richiesto. 
        /// La funzione ricerca in tutto il db di configurazione MenuItem, è il caso tipico dell'apertura
        /// di un menu da comando testuale da parte di un utente
        /// </summary>
        public static MenuItemConfig MenuReadSingleItem(string item, string userName)
        {
            return AppConfig.GetMenuItem(item, userName);
        }

        public static List<AreaInfo> MenuReadMainFolders()
        {
            return AppConfig.GetMenuMainFolders();
        }

        public static List<MenuItemConfig> MenuReadMyMenu()
        {
            return AppConfig.MenuReadMyMenu();
        }

        public static void AddToMyMenu(MenuItemConfig menuItem)
        {
            AppConfig.AddToMyMenu(menuItem);
        }

        public static void RemoveFromMyMenu(MenuItemConfig menuItem)
        {
            AppConfig.RemoveFromMyMenu(menuItem);
        }

        #region EstroPostit
        public static List<UserPostit> UserReadPostit(string userName)
        {
            return AppConfig.GetUserPostit(userName);
        }

        public static void UserUpdatePostit(UserPostit postit)
        {
            AppConfig.UpdateUserPostit(postit);
        }
        #endregion

        #region Reminders

        /// <summary>
        /// Legge la lista di reminder per l'utente selezionato, se il parametro <i>allReminder</i>
        /// è <i>true</i> restituisce tutti i reminder ancora da notificare, altrimenti i soli promemoria 
        /// scaduti nella settimana corrente
        /// </summary>
        /// <param name="userName">Utente per il quale leggere i promemoria</param>
        /// <param name="allReminder">Opzionale: se <i>true</i> restituisce tutti i reminder, altrimenti i solo i promemoria 
        /// scaduti nella settimana corrente</param>
        public static List<UserReminder> UserReadReminder(string userName, bool allReminder = false)
        {
            return AppConfig.GetUserReminder(userName, allReminder);
        }

        public static ResultEntity UserUpdateReminder(UserReminder userReminder)
        {
            ResultEntity result = new ResultEntity();
            // Only reminders that are not being deleted are validated, so a reminder whose
            // receiver is no longer registered can still be removed.
            if (userReminder.State != EntityState.Deleted)
            {
                // The receiver is looked up in the current tenant only; the same user name in
                // another tenant does not count.
                int idTenant = UserContextCore.Current.IdTenant;
                var user = AppConfig.GetUser(userReminder.Receiver, idTenant);
                if (user == null)
                {
                    // When the receiver is missing, the reminder is not saved and the error
                    // travels back in the ResultEntity instead of as an exception.
                    result.MessageList.Add(new MessageItem("L'utente '{0}' non è censito nell'anagrafica utente", -1, MessageType.Error, userReminder.Receiver));
                    return result;
                }
            }
            AppConfig.UpdateUserReminder(userReminder);
            return result;
        }

        public static List<NotificationUserEntity> UserReadNotification()
        {
            return AppConfig.GetUserNotification();
        }

        /// <summary>
        /// Elimina tutti i reminder per un dato utente la cui data di scadenza sia già passata, 
        /// restituisce la lista dei reminder cancellati e con i campi <b>Azione</b> e <b>Esito</b> compilati
        /// </summary>
        public static List<UserReminder> UserDeleteExpiredReminder(string user)
        {
            return AppConfig.DeleteExpiredUserReminder(user);
        }

        #endregion

        #region EstroRSS

        public static List<UserFeed> UserReadFeed(string userName)
        {
            return AppConfig.GetUserFeed(userName);
        }

        public static void UserUpdateFeed(UserFeed userFeed)
        {
            AppConfig.UserUpdateFeed(userFeed);
        }
        #endregion

        public static DataTable GetLocaleMessage()
        {
            // Reads LocaleMessage directly through the "AppConfig" connection string rather than
            // through AppConfig, so that connection string entry must exist.
            DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            DataTable dt = new DataTable();
            // Only the Lingua1 text and IdMessage columns are loaded, for every message in the
            // table.
            db.ExecuteRead(dt, "SELECT Lingua1, IdMessage FROM LocaleMessage");
            return dt;
        }

        public static List<NavigatorNewItemShortcut> GetShortcuts()
        {
            return AppConfig.GetShortcuts();
        }

        #region Dashboard
        public static List<DashboardConfig> GetDashboardConfig(string codArea)
        {
            return AppConfig.GetDashboardConfig(codArea);
        }

        public static List<DashboardConfig> GetUserDashboardConfig()
        {
            return AppConfig.GetUserDashboardConfig();
        }

        public static List<AreaInfo> GetDashboardArea()
        {
            return AppConfig.GetDashboardArea();
        }

        public static ResultEntity SaveUserDashboardConfig(DashboardConfig config)
        {
            return AppConfig.SaveUserDashboardConfig(config);
        }

        public static List<DashboardPartConfig> GetAllDashboardParts()
        {
            return AppConfig.GetAllDashboardParts();
        }

        public static bool DeleteUserDashboard(int idDashboard)
        {          
            return AppConfig.DeleteUserDashboard(idDashboard);
        }

        public static ResultEntity RenameDashboard(DashboardConfig config)
        {
            return AppConfig.RenameDashboard(config);
        }
        #endregion

        #region UI Settings
        /// <summary>
        /// Takes the user and tenant explicitly instead of reading them from the current context.
        /// </summary>
        public static UIUserSettings GetUIUserSettings(string userName, int idTenant)
        {
            return AppConfig.GetUIUserSettings(userName, idTenant);
        }

        public static void SetUIUserSettings(UIUserSettings settings)
        {
            AppConfig.SetUIUserSettings(settings);
        }
        #endregion

        #region Notifications
        public static List<NotificationUserEntity> GetUserNotifications()
        {
            return AppConfig.GetUserNotification();
        }

        /// <summary>
        /// Marca la notifica come letta. Restituisce la lista delle notifiche da notificare all'utente.
        /// </summary>
        public static List<NotificationUserEntity> DismissNotification(NotificationUserEntity notification)
        {
            return AppConfig.DismissNotification(notification);
        }

        /// <summary>
        /// Marca tutte le notifiche da notificare all'utente corrente come lette. Restituisce la lista delle notifiche da notificare all'utente.
        /// </summary>
        public static List<NotificationUserEntity> DismissAllNotification()
        {
            return AppConfig.DismissAllNotification();
        }
        #endregion

        #region My Integration
        public static List<DealerFunctionality> GetDealerFunctionalities()
        {
            return AppConfig.GetDealerfunctionalities();
        }
        #endregion
    }

}
