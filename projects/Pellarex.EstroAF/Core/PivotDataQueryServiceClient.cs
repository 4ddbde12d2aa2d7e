/*
 * Per-item client for a pivot data query. It reads the query's configuration and data, runs
 * actions, and manages saved pivot layouts by name (save, list, delete, make default). Each call
 * creates a fresh PivotDataQueryServiceProxy with the inherited token, sends the item name from
 * construction, and forwards the reply only while the client is undisposed and uncancelled. The
 * constructor also attaches a GridServiceClient for a derived item name, before any call can be
 * made.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per la gestione delle PivotDataQueries
    /// </summary>
    /// <remarks>
    /// istanza per DataItem
    /// </remarks>  
    public class PivotDataQueryServiceClient : AbstractServiceClient
    {
        /// <summary>
        /// The grid client's name is built by concatenation: for itemName "Orders" it becomes
        /// "PIQR@Orders". It shares the same token and constructor handler as this client.
        /// </summary>
        public PivotDataQueryServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null) : base(itemName, token, exceptionHandler)
        {
            this.SetGridServiceClient(new GridServiceClient("PIQR"+"@"+itemName, token, exceptionHandler));
        }

        /// <summary>
        /// The layout operations take no exception handler argument, so failures are reported to
        /// the client-wide handler given at construction.
        /// </summary>
        public void SavePivotSettings(string settingXml, string layoutName, bool isDefault, Action callback)
        {
            var proxy = new PivotDataQueryServiceProxy(CancellationToken, mExceptionCallback);

            // The reply carries no data, so the callback only signals completion. After disposal
            // or cancellation it is never called.
            Action localCallback = new Action(() =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke();
                    }
                }
            });

            // The argument order differs from the other layout calls: the settings XML comes
            // before the item name.
            proxy.SavePivotSettingsAsync(settingXml, mItemName, layoutName, isDefault, localCallback);
        }

        public void GetAllPivotSettings(Action<List<PivotDataQuerySetting>> callback)
        {
            var proxy = new PivotDataQueryServiceProxy(CancellationToken, mExceptionCallback);

            Action<List<PivotDataQuerySetting>> localCallback = new Action<List<PivotDataQuerySetting>>((List<PivotDataQuerySetting> settings) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(settings);
                    }
                }
            });
            // Settings are listed for this item only, through mItemName.
            proxy.GetAllPivotSettingsAsync(mItemName, localCallback);
        }

        public void DeletePivotSetting(string layoutName, Action callback)
        {
            var proxy = new PivotDataQueryServiceProxy(CancellationToken, mExceptionCallback);

            Action localCallback = new Action(() =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke();
                    }
                }
            });

            proxy.DeletePivotSettingsAsync(mItemName, layoutName, localCallback);
        }

        /// <summary>
        /// Like DeletePivotSetting, this identifies the layout by item name plus layoutName and
        /// signals completion through an argumentless callback.
        /// </summary>
        public void MakeSettingDefault(string layoutName, Action callback)
        {
            var proxy = new PivotDataQueryServiceProxy(CancellationToken, mExceptionCallback);

            Action localCallback = new Action(() =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke();
                    }
                }
            });

            proxy.MakeSettingDefaultAsync(mItemName, layoutName, localCallback);
        }

        public void ReadConfigAsync(Action<PivotDataQueryConfig> callback)
        {
            var proxy = new PivotDataQueryServiceProxy(CancellationToken, mExceptionCallback);

            Action<PivotDataQueryConfig> localCallback = new Action<PivotDataQueryConfig>((PivotDataQueryConfig conf) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(conf);
                    }
                }
            });

            proxy.GetConfigAsync(mItemName, localCallback);
        }

        /// <summary>
        /// A null exceptionCallback is replaced with the client-wide handler before the proxy is
        /// created, so a per-call handler reaches the proxy only when one is given.
        /// </summary>
        public void ReadAsync(Action<PivotDataQueryEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            var proxy = new PivotDataQueryServiceProxy(CancellationToken, exceptionCallback);

            Action<PivotDataQueryEntity> localCallback = new Action<PivotDataQueryEntity>((PivotDataQueryEntity table) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(table);
                    }
                }
            });

            proxy.ReadAsync(mItemName, localCallback);
        }

        /// <summary>
        /// Builds a new proxy on each call, tied to the client-wide handler.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new PivotDataQueryServiceProxy(CancellationToken, mExceptionCallback);
        }

        public void ExecuteActionAsync(string actionName, PivotDataQueryEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            var proxy = new PivotDataQueryServiceProxy(CancellationToken, exceptionCallback);

            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity result) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        // The entity is updated before callback runs, so callback sees it already
                        // carrying the result. A discarded reply leaves the entity unchanged.
                        entity.PropagateResultEntity(result);
                        callback?.Invoke(result);
                    }
                }
            });

            proxy.ExecuteActionAsync(mItemName, actionName, entity, localCallback);
        }
    }
}
