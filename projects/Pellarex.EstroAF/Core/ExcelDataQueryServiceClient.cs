/*
 * Per-item client for an Excel data query. The item name given at construction is sent with every
 * proxy call, so one instance serves one data item. Reading configuration, reading data and
 * executing actions each create a fresh ExcelDataQueryServiceProxy. The reply is delivered only if
 * the client is still undisposed and uncancelled. Action results are also pushed into the entity
 * before the caller sees them.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per la gestione delle ExcelDataQueries
    /// </summary>
    /// <remarks>
    /// istanza per DataItem
    /// </remarks>  
    public class ExcelDataQueryServiceClient : AbstractServiceClient
    {
        public ExcelDataQueryServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null) : base(itemName, token, exceptionHandler)
        {
        }

        /// <summary>
        /// Unlike the other methods here, this one takes no per-call exception handler, so its
        /// errors go to the client-wide one.
        /// </summary>
        public void ReadConfigAsync(Action<ExcelDataQueryConfig> callback)
        {
            var proxy = new ExcelDataQueryServiceProxy(CancellationToken, mExceptionCallback);

            Action<ExcelDataQueryConfig> localCallback = new Action<ExcelDataQueryConfig>((ExcelDataQueryConfig conf) =>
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

        public void ReadAsync(Action<ExcelDataQueryEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            var proxy = new ExcelDataQueryServiceProxy(CancellationToken, exceptionCallback);

            Action<ExcelDataQueryEntity> localCallback = new Action<ExcelDataQueryEntity>((ExcelDataQueryEntity table) =>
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
        /// Returns a new proxy on each call, bound to the client-wide handler rather than any
        /// per-call one.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new ExcelDataQueryServiceProxy(CancellationToken, mExceptionCallback);
        }

        public void ExecuteActionAsync(string actionName, ExcelDataQueryEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            var proxy = new ExcelDataQueryServiceProxy(CancellationToken, exceptionCallback);

            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity result) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        // PropagateResultEntity runs first so the entity already reflects the
                        // result when callback reads it. If the client was disposed or cancelled,
                        // the entity is left untouched as well.
                        entity.PropagateResultEntity(result);
                        callback?.Invoke(result);
                    }
                }
            });

            proxy.ExecuteActionAsync(mItemName, actionName, entity, localCallback);
        }
    }
}
