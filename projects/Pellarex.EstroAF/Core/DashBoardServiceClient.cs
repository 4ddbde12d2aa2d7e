/*
 * Client-side entry point for dashboard work: reading areas and configurations, loading part data
 * and details, reading part filters, and saving, renaming or deleting user dashboards. Every
 * method follows one pattern: it creates a new DashboardServiceProxy with the inherited token and
 * the chosen exception handler, wraps the caller's callback, and starts the proxy call. The
 * wrapper forwards the reply only while the client is undisposed and the token is uncancelled. No
 * results are kept between calls, and each call opens its own proxy.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per la gestione di DashBoard
    /// </summary>
    public class DashboardServiceClient : AbstractServiceClient
    {
        /// <summary>
        /// The item name is empty because dashboard calls are keyed by their own arguments (area
        /// code, part name, config) rather than by a per-instance item.
        /// </summary>
        public DashboardServiceClient(CancellationToken token, Action<Exception> exceptionHandler = null) : base("", token, exceptionHandler)
        {
            
        }

        /// <summary>
        /// Uses the exception handler passed here if there is one, else the client-wide handler.
        /// The choice is made per call, so one call can route its errors elsewhere without
        /// affecting the others.
        /// </summary>
        public void GetAreaAsync(Action<List<AreaInfo>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<AreaInfo>> localCallback = new Action<List<AreaInfo>>((List<AreaInfo> conf) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(conf);
                    }
                }
            });

            proxy.GetAreaAsync(localCallback);
        }

        /// <summary>
        /// The proxy method has a different name: the area code goes to GetDashboardConfigAsync,
        /// and the list it returns is passed through unchanged.
        /// </summary>
        public void ReadConfigAsync(string codArea, Action<List<DashboardConfig>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<DashboardConfig>> localCallback = new Action<List<DashboardConfig>>((List<DashboardConfig> conf) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(conf);
                    }
                }
            });

            proxy.GetDashboardConfigAsync(codArea, localCallback);
        }

        /// <summary>
        /// The proxy replies with a single Tuple. The wrapper splits it so the caller receives the
        /// DataTable and the extra object as two arguments, Item1 then Item2.
        /// </summary>
        public void LoadAsync(string partName, DataParameters parameters, Action<DataTable, object> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<Tuple<DataTable, object>> localCallback = new Action<Tuple<DataTable, object>>((Tuple<DataTable, object> data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data.Item1, data.Item2);
                    }
                }
            });

            proxy.GetDashboardDataAsync(partName, parameters, localCallback);
        }

        /// <summary>
        /// Sends the part name together with a DataTable to the proxy's GetDashboardDetailsync and
        /// returns the TempTable it produces.
        /// </summary>
        public void LoadDetailAsync(string partName, DataTable item, Action<TempTable> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<TempTable> localCallback = new Action<TempTable>((TempTable data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetDashboardDetailsync(partName, item, localCallback);
        }

        /// <summary>
        /// Takes no arguments. Nothing here passes an identity, so which configuration comes back
        /// is decided outside this client.
        /// </summary>
        public void GetUserDashboardConfigAsync(Action<List<DashboardConfig>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<DashboardConfig>> localCallback = new Action<List<DashboardConfig>>((List<DashboardConfig> conf) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(conf);
                    }
                }
            });

            proxy.GetUserDashboardConfigAsync(localCallback);
        }

        /// <summary>
        /// The ResultEntity is handed back exactly as received. This client does not inspect it, so
        /// the caller must read success or failure from it.
        /// </summary>
        public void SaveUserDashboardConfigAsync(DashboardConfig config, Action<ResultEntity> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity conf) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(conf);
                    }
                }
            });

            proxy.SaveUserDashboardConfigAsync(config, localCallback);
        }

        public void GetAllDashboardPartsAsync(Action<List<DashboardPartConfig>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<DashboardPartConfig>> localCallback = new Action<List<DashboardPartConfig>>((List<DashboardPartConfig> conf) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(conf);
                    }
                }
            });

            proxy.GetAllDashboardPartsAsync(localCallback);
        }

        /// <summary>
        /// The outcome arrives as a bool from the proxy. If the client is disposed or cancelled
        /// first, no bool is delivered at all, and callers should not treat that as false.
        /// </summary>
        public void DeleteUserDashboardAsync(int idDashboard, Action<bool> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<bool> localCallback = new Action<bool>((bool b) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(b);
                    }
                }
            });

            proxy.DeleteUserDashboardAsync(idDashboard, localCallback);
        }

        /// <summary>
        /// As in LoadAsync, the Tuple reply is unpacked: Item1 is the TempTable and Item2 the
        /// string, in that order.
        /// </summary>
        public void SelectPartFilterAsync(string partName, Action<TempTable, string> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<Tuple<TempTable, string>> localCallback = new Action<Tuple<TempTable, string>>((Tuple<TempTable, string> x) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(x.Item1, x.Item2);
                    }
                }
            });

            proxy.SelectPartFilterAsync(partName, localCallback);
        }

        /// <summary>
        /// Same shape as SaveUserDashboardConfigAsync, but routed to the proxy's rename call.
        /// </summary>
        public void RenameDashboardAsync(DashboardConfig config, Action<ResultEntity> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new DashboardServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity x) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(x);
                    }
                }
            });

            proxy.RenameDashboardAsync(config, localCallback);
        }
    }
}
