/*
 * Reads menus, areas, shortcuts and the client cache for a menu screen. Each call builds a
 * ConfigServiceProxy (CoreServiceProxy for clearing the cache) from the stored cancellation token
 * and the chosen exception handler. Results reach the caller only while the client is not disposed
 * and the token is not cancelled. Tree reads are chained: a sub-folder first looks up its area
 * among all areas, then loads that area's tree and keeps only its direct children. Dispose sets a
 * flag that stops later replies and clears the stored handler.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Proxy;
using System.Threading;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class MenuServiceClient : IDisposable
    {
        #region Public methods

        /// <summary>
        /// Hands the given exceptionCallback to the proxy as is; unlike the other methods here, it
        /// does not fall back to the stored handler.
        /// </summary>
        public void GetShortcutsAsync(Action<List<NavigatorNewItemShortcut>> callback, Action<Exception> exceptionCallback)
        {
            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback);
            Action<List<NavigatorNewItemShortcut>> proxyCallback = delegate (List<NavigatorNewItemShortcut> l)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                if (callback != null)
                    callback(l);
            };

            proxy.GetShortcutsAsync(proxyCallback);
        }

        #endregion

        #region Private


        /// <summary>
        /// The default handler for methods whose exceptionCallback argument is null; Dispose sets
        /// it to null.
        /// </summary>
        protected Action<Exception> mExceptionCallback;
        private bool mIsDisposed;
        /// <summary>
        /// Starts as CancellationToken.None, but the constructor always replaces it.
        /// </summary>
        private CancellationToken mToken = CancellationToken.None;

        public MenuServiceClient(CancellationToken token, Action<Exception> exceptionCallback = null)
        {
            mToken = token;
            mExceptionCallback = exceptionCallback;
        }
        /// <summary>
        /// A null exceptionCallback is replaced by the stored handler. The area list is delivered
        /// only while the client is live.
        /// </summary>
        public void ReadAreeAsync(Action<List<AreaInfo>> callback, Action<Exception> exceptionCallback)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;

            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback);
            Action<List<AreaInfo>> proxyCallback = delegate (List<AreaInfo> l)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                if (callback != null)
                    callback(l);
            };

            proxy.MenuReadAreeAsync(proxyCallback);
        }

        /// <summary>
        /// Loads every menu item of an area. The public ReadTreeAsync overloads call it, then
        /// filter the list by parent.
        /// </summary>
        private void ReadAreaTreeAsync(AreaInfo area, Action<List<MenuItemConfig>> callback, Action<Exception> exceptionCallback)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;

            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback);
            Action<List<MenuItemConfig>> proxyCallback = delegate (List<MenuItemConfig> l)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                if (callback != null)
                    callback(l);
            };

            proxy.MenuReadAreaTreeAsync(area, proxyCallback);
        }


        /// <summary>
        /// Keeps only items whose Parent equals the area's Name, so only the area's top level is
        /// returned. For example, with area "A", items whose parents are "A", "A", and "F" yield
        /// the first two.
        /// </summary>
        public void ReadTreeAsync(AreaInfo area, Action<List<MenuItemConfig>> callback, Action<Exception> exceptionCallback)
        {
            Action<List<MenuItemConfig>> readAreaTreeCallback = delegate (List<MenuItemConfig> result)
                 {
                     Action<List<MenuItemConfig>> finalCallback = delegate (List<MenuItemConfig> l)
                     {
                         if (!mIsDisposed && !mToken.IsCancellationRequested)
                         if (callback != null)
                             callback(l);
                     };
                     finalCallback(result.Where(a => a.Parent == area.Name).ToList());
                 };
            ReadAreaTreeAsync(area, readAreaTreeCallback, exceptionCallback);
        }

        /// <summary>
        /// Throws at once, before any request, when the item is not a folder. Otherwise it makes
        /// two round trips: one to find the folder's area, then one to load that area's tree.
        /// </summary>
        public void ReadTreeAsync(MenuItemConfig subFolder, Action<List<MenuItemConfig>> callback, Action<Exception> exceptionCallback)
        {
            if (!subFolder.IsFolder)
                throw new Exception("deve essere un folder");

            Action<AreaInfo> getAreaCallback = delegate(AreaInfo area)
            {
                // Checks only disposal and a null callback here; cancellation is checked when the
                // final list is delivered.
                if (!mIsDisposed && callback != null)
                {
                    Action<List<MenuItemConfig>> readAreaTreeCallback = delegate(List<MenuItemConfig> completeList)
                    {
                        // Keeps direct children of this folder only, by matching Parent against
                        // the folder's Name.
                        List<MenuItemConfig> subMenu = completeList.Where(a => a.Parent == subFolder.Name).ToList();
                        Action<List<MenuItemConfig>> finalCallback = delegate(List<MenuItemConfig> l)
                        {
                            if (!mIsDisposed && !mToken.IsCancellationRequested)
                                if (callback != null)
                                    callback(l);
                        };
                        finalCallback(subMenu);
                    };
                    ReadAreaTreeAsync(area, readAreaTreeCallback, exceptionCallback);
                    
                }
            };
            GetAreaAsync(subFolder, getAreaCallback, exceptionCallback);
        }


        private void GetAreaAsync(MenuItemConfig subFolder, Action<AreaInfo> callback, Action<Exception> exceptionCallback)
        {
            Action<List<AreaInfo>> getAreeCallback = delegate(List<AreaInfo> result)
                {
                    Action<AreaInfo> finalCallback = delegate(AreaInfo a)
                        {
                            if (!mIsDisposed && !mToken.IsCancellationRequested)
                                if (callback != null)
                                    callback(a);
                        };
                    // FirstOrDefault yields null when no area has the folder's Area value, and
                    // that null is passed on as the area.
                    finalCallback(result.FirstOrDefault(a => a.Area == subFolder.Area));
                };

            ReadAreeAsync(getAreeCallback, exceptionCallback);
        }

        /// <summary>
        /// The inner finalCallback only applies the dispose and cancellation check, then passes the
        /// list through unchanged.
        /// </summary>
        public void ReadMyMenuAsync(Action<List<MenuItemConfig>> callback, Action<Exception> exceptionCallback)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;
            
            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback);
            Action<List<MenuItemConfig>> proxyCallback = delegate (List<MenuItemConfig> result)
            {
                Action<List<MenuItemConfig>> finalCallback = delegate (List<MenuItemConfig> l)
                {
                    if (!mIsDisposed && !mToken.IsCancellationRequested)
                    if (callback != null)
                        callback(l);
                };

                finalCallback(result);
            };

            proxy.MenuReadMyMenuAsync(proxyCallback);
        }

        public void ReadMenuItemConfigAsync(string item, Action<MenuItemConfig> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;
            
            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback);
            Action<MenuItemConfig> proxyCallback = delegate(MenuItemConfig m)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                    if (callback != null)
                        callback(m);
            };

            proxy.MenuReadItemAsync(item, proxyCallback);
        }

        public void UpdateMyMenuAsync(MenuItemConfig menuItem, bool add, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;
            
            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                    if (callback != null)
                        callback(r);
            };

            proxy.MenuUpdateMyMenuAsync(menuItem, add, proxyCallback);
        }

        /// <summary>
        /// Reports whether the user may create the item, together with its menu config.
        /// </summary>
        public void CanCreateAsync(string item, Action<bool, MenuItemConfig> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;
            
            var moduleInfo = UserContext.Current.GetData("ModuleInfo") as string;
            // With no ModuleInfo string in the user context, the answer is false at once, with no
            // request and no dispose check.
            if (moduleInfo == null)
            {
                if (callback != null)
                    callback(false, null);
                return;
            }
            // A module string made only of '0' characters also answers false at once. For example,
            // "000" stops here, while "010" goes on to read the item config.
            if (moduleInfo.All(a => a == '0'))
            {
                if (callback != null)
                    callback(false, null);
                return;
            }
                
            Action<MenuItemConfig> readCallback= delegate(MenuItemConfig c)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                    if (callback != null)
                        callback(c != null && c.IsEnabled, c);
            };
            ReadMenuItemConfigAsync(item, readCallback, exceptionCallback);
        }

        /// <summary>
        /// A null exceptionCallback falls back to the stored handler. The cache result is delivered
        /// only while the client is live.
        /// </summary>
        public void LoadClientCacheAsync(string dbSource, Action<ClientCacheResult> callback, Action<Exception> exceptionCallback)
        {
            ConfigServiceProxy proxy = new ConfigServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);

            Action<ClientCacheResult> proxyCallback = delegate (ClientCacheResult x)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                    if (callback != null)
                        callback(x);
            };

            proxy.LoadClientCacheAsync(dbSource, proxyCallback);
        }

        #endregion

        /// <summary>
        /// Uses CoreServiceProxy instead of ConfigServiceProxy, with the same fallback for the
        /// handler and the same guard on the reply.
        /// </summary>
        public void ClearCacheAsync(Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            CoreServiceProxy proxy = new CoreServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);

            Action<ResultEntity> proxyCallback = delegate (ResultEntity x)
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                    if (callback != null)
                        callback(x);
            };

            proxy.ClearCacheAsync(proxyCallback);
        }

        /// <summary>
        /// After this runs, every guarded callback drops its reply. Methods that fall back to the
        /// stored handler then pass null to their proxy.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }
    }
}
