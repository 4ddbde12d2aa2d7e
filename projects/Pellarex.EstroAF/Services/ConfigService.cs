using Pellarex;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using System.Collections.Generic;
using System.Data;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio che gestisce la parte di configurazioni
    /// </summary>
    public class ConfigService
    {
        /// <summary>
        /// Legge il menù
        /// </summary>
        public List<MenuItemConfig> MenuReadAreaTree(string parentFolder, string userName)
        {
            return ConfigEngine.MenuReadTree(parentFolder, userName);
        }

        public MenuItemConfig MenuReadItem(string item, string userName)
        {
            return ConfigEngine.MenuReadSingleItem(item, userName);
        }

        public List<AreaInfo> MenuReadAree()
        {
            return ConfigEngine.MenuReadMainFolders();
        }

        public List<MenuItemConfig> MenuReadMyMenu()
        {
            return ConfigEngine.MenuReadMyMenu();
        }

        public ResultEntity MenuUpdateMyMenu(MenuItemConfig menuItem, bool add)
        {
            // add true adds the item to My Menu and false removes it. The result is always empty,
            // whatever the engine does.
            if (add)
                ConfigEngine.AddToMyMenu(menuItem);
            else
                ConfigEngine.RemoveFromMyMenu(menuItem);
            return new ResultEntity();
        }

        /// <summary>
        /// Legge tutti i post-it dell'utente
        /// </summary>
        public List<UserPostit> UserReadPostit(string userName)
        {
            return ConfigEngine.UserReadPostit(userName);
        }

        /// <summary>
        /// Aggiorna un postit
        /// </summary>
        public ResultEntity UserUpdatePostit(UserPostit postit)
        {
            // Always returns an empty result. Reminders, by contrast, pass on the engine's result.
            ConfigEngine.UserUpdatePostit(postit);
            return new ResultEntity();
        }

        /// <summary>
        /// Legge tutti i promemoria dell'utente
        /// </summary>
        public List<UserReminder> UserReadReminder(string userName, bool allReminder = false)
        {
            // allReminder defaults to false. The combined reminder-and-notification read passes
            // true.
            return ConfigEngine.UserReadReminder(userName, allReminder);
        }

        /// <summary>
        /// Aggiorna un promemoria
        /// </summary>
        public ResultEntity UserUpdateReminder(UserReminder userReminder)
        {
            // Returns the engine's result, unlike the post-it and feed updates, which always
            // return an empty one.
            return ConfigEngine.UserUpdateReminder(userReminder);
        }

        /// <summary>
        /// Legge tutti i feed dell'utente
        /// </summary>
        public List<UserFeed> UserReadFeed(string userName)
        {
            return ConfigEngine.UserReadFeed(userName);
        }

        /// <summary>
        /// Aggiorna un feed
        /// </summary>
        public ResultEntity UserUpdateFeed(UserFeed userFeed)
        {
            ConfigEngine.UserUpdateFeed(userFeed);
            // Always returns an empty result, whatever the engine does.
            return new ResultEntity();
        }

        public DataTable ReadLocaleMessage()
        {
            return ConfigEngine.GetLocaleMessage();
        }

        public List<NavigatorNewItemShortcut> GetShortcuts()
        {
            return ConfigEngine.GetShortcuts();
        }

        public List<UserReminder> UserDeleteExpiredReminder()
        {
            // The user comes from UserContext.Current, not from a parameter.
            return ConfigEngine.UserDeleteExpiredReminder(UserContext.Current.User);
        }

        /// <summary>
        /// Restituisce le impostazioni utente assocciate all'id utente
        /// </summary>
        /// <returns></returns>
        public UIUserSettings ReadUIUserSettings(string userName, int idTenant)
        {
            return ConfigEngine.GetUIUserSettings(userName, idTenant);
        }

        /// <summary>
        /// Aggiorna le impostazioni utente dell'utente passato
        /// </summary>
        /// <returns></returns>
        public void UpdateUIUserSettings(UIUserSettings settings)
        {
            ConfigEngine.SetUIUserSettings(settings);
        }

        /// <summary>
        /// Restituisce la lista delle notifiche utente
        /// </summary>
        public List<NotificationUserEntity> GetUserNotifications()
        {
            return ConfigEngine.GetUserNotifications();
        }

        /// <summary>
        /// Dismette la notifica
        /// </summary>
        public List<NotificationUserEntity> DismissNotification(NotificationUserEntity notification)
        {
            return ConfigEngine.DismissNotification(notification);
        }

        /// <summary>
        /// Dismette tutte le notifiche
        /// </summary>
        public List<NotificationUserEntity> DismissAllNotification()
        {
            return ConfigEngine.DismissAllNotification();
        }

        /// <summary>
        /// Restituisce le notifiche e i reminders dell'utente
        /// </summary>
        public ReminderAndNotificationEntity GetUserReminderAndNotifications()
        {
            // Reminders are read with allReminder true here, unlike the default of
            // UserReadReminder.
            return new ReminderAndNotificationEntity()
            {
                Reminders = UserReadReminder(UserContext.Current.User, true),
                Notifications = GetUserNotifications()
            };
        }

        /// <summary>
        /// Esegue l'upgrade del DB dell'azienda
        /// </summary>
        public ResultEntity DoVersionUpgrade(int idTenant, string dbSource)
        {
            // A new upgrade engine is created for each call, for the given tenant and source. The
            // result of Execute is returned unchanged.
            var engine = CloudUpgradeDBEngine.Create(idTenant, dbSource);
            return engine.Execute();
        }

        #region TFA METHODS

        /// <summary>
        /// Setup TFA
        /// </summary>
        public SetupTFAConfig SetupTFA()
        {
            // Every TFA call creates a new CoreEngine. This service keeps no state between setup,
            // enabling, disabling and verification.
            return new CoreEngine().SetupTFA();
        }

        /// <summary>
        /// Enable TFA
        /// </summary>
        public bool EnableTFA(string OTP)
        {
            return new CoreEngine().EnableTFA(OTP);
        }

        /// <summary>
        /// Disable TFA
        /// </summary>
        public bool DisableTFA(string OTP)
        {
            return new CoreEngine().DisableTFA(OTP);
        }

        /// <summary>
        /// Metodo che gestisce la TFA (Two Factor Authentication)
        /// </summary>
        /// <param name="OTP"></param>
        /// <param name="registerMachine"></param>
        public bool TwoFactorAuthentication(string OTP, bool registerMachine)
        {
            // Tenant and user come from the current UserContextCore, not from the caller. Only the
            // OTP and registerMachine are supplied.
            return new CoreEngine().TwoFactorAuthentication(UserContextCore.Current.IdTenant, UserContextCore.Current.User, OTP, registerMachine);
        }

        #endregion //TFA METHODS
    }
}
