/*
 * Client-side proxy that turns each call into a JsonVisionRPC request, mostly to "ConfigService"
 * and once to "CoreService", and passes the reply to a caller callback through the base
 * MakeRPCAsync. Every request carries the user context serialized at the moment it is built. Menu
 * areas, trees and items are read only from the client cache that LoadClientCacheAsync stores, so
 * that load (or RefreshClientCache) must finish first. The personal menu and the locale message
 * table are kept in CacheManager under this proxy's type after their first fetch, and
 * MenuUpdateMyMenuAsync patches the personal-menu entry in place.
 */
using Pellarex.EstroAF.Agents;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
  public class ConfigServiceProxy : ServiceProxyBase
  {
    /// <summary>
    /// The optional exception handler and the cancellation token go straight to the base class;
    /// this class adds no handling of its own for either.
    /// </summary>
    public ConfigServiceProxy(CancellationToken token, Action<Exception> exceptionHandler = null) : base(token, exceptionHandler)
    {
    }

    /// <summary>
    /// Read live from the session agent singleton on each access, not stored in this proxy.
    /// </summary>
    public bool IsUserLogged => SessionServiceAgent.Current.IsUserLogged;

    public void GetShortcutsAsync(Action<List<NavigatorNewItemShortcut>> callback)
    {
      // Pars and Types are parallel arrays: each parameter needs a type at the same index, so both
      // stay empty together when the server method takes no arguments.
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "GetShortcuts",
        ItemName = null,
        Pars = new object[] { },
        Types = new Type[] { },
      };

      MakeRPCAsync<List<NavigatorNewItemShortcut>>(jsonRpc, (result) => { callback(result); });
    }

    /// <summary>
    /// Served only from the client cache; if AreaInfos has not been loaded yet the method throws
    /// synchronously at call time rather than reporting through the callback.
    /// </summary>
    public void MenuReadAreeAsync(Action<List<AreaInfo>> callback)
    {
      var cachedResult = GetClientCache();

      if (cachedResult.AreaInfos != null)
      {
        // Cache hits go through SafeInvokeForCachedData, the same route used by the other cached
        // reads in this class.
        SafeInvokeForCachedData(() =>
        {
          callback(cachedResult.AreaInfos);
        });

        return;
      }

      throw new Exception("MenuReadAreeAsync fuori cache");
    }

    public void MenuReadMyMenuAsync(Action<List<MenuItemConfig>> callback)
    {
      // The entry is keyed by this proxy's type plus "MYMENU"; the first call fetches from the
      // server and stores the reply, and later calls are served from that entry.
      if (CacheManager.ContainsKey(GetType(), "MYMENU"))
      {
        SafeInvokeForCachedData(() =>
        {
          callback(CacheManager.Get<List<MenuItemConfig>>(GetType(), "MYMENU")); ;
        });

        return;
      }

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "MenuReadMyMenu",
        ItemName = null,
        Pars = new object[] { },
        Types = new Type[] { },
      };

      MakeRPCAsync<List<MenuItemConfig>>(jsonRpc, (result) =>
      {
        CacheManager.Add(GetType(), "MYMENU", result);

        callback(result);
      });
    }

    /// <summary>
    /// Finds the area by case-insensitive Name and keeps the visible items of that area; First
    /// throws when no cached area has that name, and the callback runs synchronously on the
    /// caller's thread.
    /// </summary>
    public void MenuReadAreaTreeAsync(AreaInfo area, Action<List<MenuItemConfig>> callback)
    {
      var cachedResult = GetClientCache();

      var cachedArea = cachedResult.AreaInfos.Where(a => string.Equals(a.Name, area.Name, StringComparison.OrdinalIgnoreCase)).First();
      var allVisibleItems = cachedResult.MenuItems.Where(m => string.Equals(m.Area, cachedArea.Area, StringComparison.OrdinalIgnoreCase) && m.Visible ).ToList();

      if (allVisibleItems.Count > 0)
      {
        // Every visible folder name, lowercased, is a candidate for removal unless one of the
        // rules below keeps it.
        List<string> allNoElements = allVisibleItems.Where(a => a.IsFolder).Select(a => a.Name.ToLower()).ToList();

        // Folders that directly hold at least one visible leaf are kept; GroupBy on the lowercased
        // parent name leaves each name only once.
        List<string> parentMancanti = allVisibleItems.Where(a => !a.IsFolder && !string.IsNullOrEmpty(a.Parent))
          .GroupBy(a => a.Parent.ToLower())
          .Select(a => a.Key)
          .ToList();

        var tuttiFolder = allVisibleItems.Where(x => x.IsFolder);

        // A second keep rule for catalog folders whose parent is itself a visible folder; this
        // parent test compares names case-sensitively, unlike the lowercased comparisons around
        // it.
        var folderConFiglioVuoti = allVisibleItems.Where(a => a.IsFolder && tuttiFolder.Any(x => x.Name == a.Parent) && a.IsFromCatalog).Select(a => a.Name.ToLower()).ToList();

        // Such a catalog subfolder survives only if some visible item, folder or leaf, names it as
        // Parent, compared lowercased.
        folderConFiglioVuoti.RemoveAll(x => !allVisibleItems.Any(c => c.Parent?.ToLower() == x.ToLower()));

        // Example: folders F1 and F2 with one leaf whose Parent is F1 give candidates [f1, f2] and
        // keepers [f1], so F2 is dropped; a folder holding only subfolders is kept only through
        // the catalog rule.
        parentMancanti.AddRange(folderConFiglioVuoti);

        //sottraggo
        var emptyFolders = allNoElements.Except(parentMancanti).ToList();

        // Removal is by lowercased name, so every visible folder sharing an empty folder's name is
        // dropped too.
        allVisibleItems.RemoveAll(a => a.IsFolder && emptyFolders.Contains(a.Name.ToLower()));

        callback(allVisibleItems);
      }
      else
        callback(new List<MenuItemConfig>());
    }

    /// <summary>
    /// Searches area by area in AreaInfos order and returns the first case-insensitive name match;
    /// items whose Area matches no cached AreaInfo are never found here.
    /// </summary>
    public void MenuReadItemAsync(string itemName, Action<MenuItemConfig> callback)
    {
      var cachedResult = GetClientCache();

      foreach (var area in cachedResult.AreaInfos)
      {
        var allItemsInArea = cachedResult.MenuItems.Where(m => string.Equals(m.Area, area.Area, StringComparison.OrdinalIgnoreCase)).ToList();

        if (allItemsInArea.Count == 0)
          continue;

        var first = allItemsInArea.FirstOrDefault(m => string.Equals(m.Name, itemName, StringComparison.OrdinalIgnoreCase));

        if (first != null)
        {
          callback(first);
          return;
        }
      }

      // Modal items are checked only after no area yields a match, so an area item wins over a
      // modal item of the same name.
      var modal = cachedResult.ModalItems.FirstOrDefault(m => string.Equals(m.Name, itemName, StringComparison.OrdinalIgnoreCase));

      if (modal != null)
      {
        callback(modal);
        return;
      }

      // An unknown name is reported by throwing synchronously, not through the callback.
      throw new Exception("Voce di menù " + itemName + " non definita");
    }

    public void MenuUpdateMyMenuAsync(MenuItemConfig menuItem, bool add, Action<ResultEntity> callback)
    {
      // The flag is set on the caller's own object before sending, so it travels in the payload
      // and stays changed even if the call fails.
      menuItem.IsMyMenu = add;

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "MenuUpdateMyMenu",
        Pars = new object[] { menuItem, add },
        Types = new Type[] { typeof(MenuItemConfig), typeof(bool) },
      };

      MakeRPCAsync<ResultEntity>(jsonRpc, (result) =>
      {
        // The cache is patched only if the personal menu was already loaded; otherwise the next
        // MenuReadMyMenuAsync fetches it fresh from the server.
        if (CacheManager.ContainsKey(GetType(), "MYMENU"))
        {
          var myMenu = CacheManager.Get<List<MenuItemConfig>>(GetType(), "MYMENU");
          // Names are matched by lowercasing both sides, so a null Name on either item throws
          // here.
          var item = myMenu.FirstOrDefault(a => a.Name.ToLower() == menuItem.Name.ToLower());

          // An add stores a new list sorted by Description, while a removal at 174 stores the same
          // list without re-sorting.
          if (item == null && menuItem.IsMyMenu)
          {
            myMenu.Add(menuItem);
            CacheManager.Add(GetType(), "MYMENU", myMenu.OrderBy(a => a.Description).ToList());
          }

          if (item != null && !menuItem.IsMyMenu)
          {
            myMenu.Remove(item);
            CacheManager.Add(GetType(), "MYMENU", myMenu);
          }
        }

        callback(result);
      });
    }

    public void UserReadPostitAsync(Action<List<UserPostit>> callback)
    {
      // The current user name is sent as the only parameter, typed as string.
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserReadPostit",
        ItemName = null,
        Pars = new object[] { UserContext.Current.User },
        Types = new Type[] { typeof(string) },
      };

      MakeRPCAsync<List<UserPostit>>(jsonRpc, (result) => { callback(result); });
    }

    public void UserUpdatePostitAsync(UserPostit postit, Action<ResultEntity> callback)
    {
      // LastUpdate is stamped with client local time on the caller's object before it is sent.
      postit.LastUpdate = DateTime.Now;

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserUpdatePostit",
        ItemName = null,
        Pars = new object[] { postit },
        Types = new Type[] { typeof(UserPostit) },
      };

      MakeRPCAsync<ResultEntity>(jsonRpc, (result) => { callback(result); });
    }

    public void UserReadReminder(Action<List<UserReminder>> callback)
    {
      // The second parameter is a fixed true, typed bool, sent alongside the user name.
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserReadReminder",
        ItemName = null,
        Pars = new object[] { UserContext.Current.User, true },
        Types = new Type[] { typeof(string), typeof(bool) },
      };

      MakeRPCAsync<List<UserReminder>>(jsonRpc, (result) => { callback(result); });
    }

    public void UserUpdateReminderAsync(UserReminder userReminder, Action<ResultEntity> callback)
    {
      userReminder.LastUpdate = DateTime.Now;

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserUpdateReminder",
        ItemName = null,
        Pars = new object[] { userReminder },
        Types = new Type[] { typeof(UserReminder) },
      };

      MakeRPCAsync<ResultEntity>(jsonRpc, (result) => { callback(result); }); ;
    }

    public void UserDeleteExpiredAndReadReminderAsync(Action<List<UserReminder>> callback)
    {
      // The server method called is UserDeleteExpiredReminder and its reply is the reminder list
      // handed to the callback.
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserDeleteExpiredReminder",       
        ItemName = null,
        Pars = new object[] {  },
        Types = new Type[] {  },
      };

      MakeRPCAsync<List<UserReminder>>(jsonRpc, (result) => { callback(result); });
    }

    public void UserReadFeedAsync(Action<List<UserFeed>> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserReadFeed",
        ItemName = null,
        Pars = new object[] { UserContext.Current.User },
        Types = new Type[] { typeof(string) },
      };

      MakeRPCAsync<List<UserFeed>>(jsonRpc, (result) => { callback(result); });
    }

    public void UserUpdateFeedAsync(UserFeed userFeed, Action<ResultEntity> callback)
    {
      // As with post-its and reminders, the caller's object is stamped with local time before
      // sending.
      userFeed.LastUpdate = DateTime.Now;

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UserUpdateFeed",
        ItemName = null,
        Pars = new object[] { userFeed },
        Types = new Type[] { typeof(UserFeed) },
      };

      MakeRPCAsync<ResultEntity>(jsonRpc, (result) => { callback(result); }); ;
    }

    public void ReadLocaleMessageAsync(Action<DataTable> callback)
    {
      // The method name doubles as the cache key; nothing in this class removes the entry, so
      // later calls reuse the first table fetched.
      string cacheKey = "ReadLocaleMessageAsync";

      if (CacheManager.ContainsKey(GetType(), cacheKey))
      {
        SafeInvokeForCachedData(() =>
        {
          callback(CacheManager.Get<DataTable>(GetType(), cacheKey));
        });

        return;
      }

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "ReadLocaleMessage",
        ItemName = null,
        Pars = new object[] { },
        Types = new Type[] { },
      };

      MakeRPCAsync<DataTable>(jsonRpc, (result) =>
      {
        CacheManager.Add(GetType(), cacheKey, result);

        callback(result);
      });
    }

    public void ReadUIUserSettingsAsync(Action<UIUserSettings> callback)
    {
      // User and tenant come from UserContextCore.Current, typed string and int in that order.
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "ReadUIUserSettings",
        ItemName = null,
        Pars = new object[] { UserContextCore.Current.User, UserContextCore.Current.IdTenant },
        Types = new Type[] { typeof(string), typeof(int) },
      };

      MakeRPCAsync<UIUserSettings>(jsonRpc, (result) => { callback(result); });
    }

    public void UpdateUIUserSettingsAsync(UIUserSettings settings, Action callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "UpdateUIUserSettings",
        ItemName = null,
        Pars = new object[] { settings },
        Types = new Type[] { typeof(UIUserSettings) },
      };

      // The server reply is discarded and the callback receives no arguments.
      MakeRPCAsync<object>(jsonRpc, (result) => { callback(); });
    }

    public void DismissNotificationAsync(NotificationUserEntity notification, Action<List<NotificationUserEntity>> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "DismissNotification",
        ItemName = null,
        Pars = new object[] { notification },
        Types = new Type[] { typeof(NotificationUserEntity) },
      };

      MakeRPCAsync<List<NotificationUserEntity>>(jsonRpc, (result) => { callback(result); });
    }

    public void DismissAllNotificationAsync(Action<List<NotificationUserEntity>> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "DismissAllNotification",
        ItemName = null,
        Pars = new object[] {  },
        Types = new Type[] {  },
      };

      MakeRPCAsync<List<NotificationUserEntity>>(jsonRpc, (result) => { callback(result); });
    }

    public void GetUserReminderAndNotificationsAsync(Action<ReminderAndNotificationEntity> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "GetUserReminderAndNotifications",
        ItemName = null,

        Pars = new object[] {  },
        Types = new Type[] {  },
      };

      // The error info is stored in a single instance field, so a later call replacing it changes
      // what OnErrorOnIgnoreException replays; its fallback argument is a fresh, empty
      // ReminderAndNotificationEntity.
      mIgnoreExceptionInfo = new IgnoreExceptionInfo()
      {
        ExceptionCallback = OnErrorOnIgnoreException,
        UserCallback = callback,
        UserCallbackArgs = new object[] { new ReminderAndNotificationEntity() },
      };

      MakeRPCAsync<ReminderAndNotificationEntity>(jsonRpc, (result) => { callback(result); });
    }

    /// <summary>
    /// Replays the stored user callback with the stored arguments through DynamicInvoke; the
    /// exception itself is not passed on, and nothing happens when no info is set.
    /// </summary>
    private void OnErrorOnIgnoreException(Exception ex)
    {
      mIgnoreExceptionInfo?.UserCallback?.DynamicInvoke(mIgnoreExceptionInfo?.UserCallbackArgs);
    }

    #region DB Settings

    public void DoVersionUpgradeAsync(int idTenant, string dbSource, Action<ResultEntity> callback)
    {
      // The value 30 * 60 * 1000 = 1,800,000 is put on the context before the request is built, so
      // the serialized Context below already includes it.
      UserContextCore.Current.SetData("AutoDBUpdate", 30 * 60 * 1000);

      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "DoVersionUpgrade",
        ItemName = null,
        Pars = new object[] { idTenant, dbSource },
        Types = new Type[] { typeof(int), typeof(string) },
      };

      MakeRPCAsync<ResultEntity>(jsonRpc, (result) =>
      {
        callback(result);
      });
    }
    #endregion


    /// <summary>
    /// Unlike the other calls this goes to "CoreService", passing the database source as its only
    /// string parameter.
    /// </summary>
    public void LoadClientCacheAsync(string dbSource, Action<ClientCacheResult> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "CoreService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "LoadClientCache",
        ItemName = null,
        Pars = new object[] { dbSource },
        Types = new Type[] { typeof(string) },
      };

      MakeRPCAsync<ClientCacheResult>(jsonRpc, (result) =>
      {
        // The cache is stored and the menu item timeouts pushed to the session agent before the
        // caller's callback runs, so the callback can read the cached menu data.
        SetClientCache(result);

        SessionServiceAgent.Current.SetMenuItemTimouts(result.MenuItemTimeouts);

        callback(result);
      });
    }

    public void RefreshClientCache(Action callback)
    {
      // The cache is cleared before the reload starts, so cache-backed menu reads made before the
      // reply arrives find no data; the callback is optional and gets no result.
      ClearClientCache();

      LoadClientCacheAsync(UserContext.Current.DatabaseInfo.DBSource, (r) => { callback?.Invoke(); });
    }

    public void SetupTFAAsync(Action<SetupTFAConfig> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "SetupTFA",
        ItemName = null,
        Pars = new object[] { },
        Types = new Type[] { },
      };
      // The caller's callback is passed straight through without a wrapping lambda.
      MakeRPCAsync<SetupTFAConfig>(jsonRpc, callback);
    }

    public void EnableTFAAsync(string OTP, Action<bool> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "EnableTFA",
        ItemName = null,
        Pars = new object[] { OTP },
        Types = new Type[] { typeof(string) },
      };
      // The one-time code is sent as a string and the server's bool reply goes straight to the
      // callback.
      MakeRPCAsync<bool>(jsonRpc, callback);
    }

    public void DisableTFAASync(string OTP, Action<bool> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "DisableTFA",
        ItemName = null,
        Pars = new object[] { OTP },
        Types = new Type[] { typeof(string) },
      };
      MakeRPCAsync<bool>(jsonRpc, callback);
    }

    /// <summary>
    /// Sends the one-time code together with the registerMachine flag, typed string then bool, and
    /// hands the bool reply straight to the callback.
    /// </summary>
    public void TwoFactorAuthenticationAsync(string OTP, bool registerMachine, Action<bool> callback)
    {
      JsonVisionRPC jsonRpc = new JsonVisionRPC()
      {
        Service = "ConfigService",
        Context = UserContextCore.SerializeForJsonVisionRPC(),
        Method = "TwoFactorAuthentication",
        ItemName = null,
        Pars = new object[] { OTP, registerMachine },
        Types = new Type[] { typeof(string), typeof(bool) },
      };
      MakeRPCAsync<bool>(jsonRpc, callback);
    }
  }
}
