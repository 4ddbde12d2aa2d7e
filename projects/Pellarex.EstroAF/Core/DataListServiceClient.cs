/*
 * Gives one named data list a single client object for reading pages, detail rows, record counts,
 * Excel exports and the list's column or SQL structure. The constructor builds four sub-clients
 * that share the caller's item name, cancellation token and exception callback. Each async method
 * creates a fresh DatalistServiceProxy for that call and always sends mItemName as the first
 * argument. It wraps the caller's callback so that results arriving after Dispose or after the
 * token is cancelled are dropped. A per-call exception callback, when not null, takes the place of
 * the stored one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class DataListServiceClient : IDisposable
    {
        /// <summary>
        /// Fallback error handler for every proxy this class creates; Dispose sets it to null.
        /// </summary>
        Action<Exception> mExceptionCallback;
        /// <summary>
        /// Key that identifies the data list on the server, passed in every proxy call.
        /// </summary>
        String mItemName;
        /// <summary>
        /// Shared by the sub-clients and by every proxy; once it is cancelled, every pending result
        /// callback is skipped.
        /// </summary>
        CancellationToken mToken = CancellationToken.None;

        /// <summary>
        /// Read inside every result wrapper; set only by Dispose.
        /// </summary>
        Boolean mIsDisposed = false;

        public TemplateServiceClient Template { get; private set; }

        public GridServiceClient Grid { get; private set; }

        public DocumentNavigationServiceClient DocumentNavigation {get;private set;}

        public ControlsServiceClient Controls { get; private set; }


        public DataListServiceClient(String itemName, CancellationToken token, Action<Exception> exceptionCallback = null)
        {
            mToken = token;
            mItemName = itemName;
            mExceptionCallback = exceptionCallback;

            // Unlike the other sub-clients, Template is given an explicit CardServiceProxy built
            // from the same token and stored exception callback.
            this.Template = new TemplateServiceClient(mItemName, new Pellarex.EstroAF.Proxy.CardServiceProxy(token, mExceptionCallback));
            // The grid key gets a "DL@" prefix, so item "Orders" becomes "DL@Orders"; the other
            // sub-clients use the plain item name, and Controls gets none.
            this.Grid = new GridServiceClient("DL@" + itemName, token, exceptionCallback);
            this.DocumentNavigation = new DocumentNavigationServiceClient(itemName, token, exceptionCallback);
            this.Controls = new ControlsServiceClient(token, exceptionCallback);
        }

       

        /// <summary>
        /// Takes no per-call exception handler, so failures always go to the handler given at
        /// construction.
        /// </summary>
        public void ReadConfigAsync(Action<DataListConfig> callback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, mExceptionCallback);
            signalR.GetConfigAsync(mItemName, (conf) =>
            {
                // This is the same guard every method uses: callbacks are suppressed once the
                // client is disposed or the token is cancelled, so callers must not wait on a
                // callback after either happens.
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(conf);
            });
        }

        /// <summary>
        /// Fetches one page of listName rows matching filters; page is forwarded unchanged, and the
        /// PagerResult comes back through the guarded callback.
        /// </summary>
        public void ReadAsync(string listName, Pellarex.EstroAF.DataParameters filters, int page, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            // A null per-call handler falls back to mExceptionCallback; a non-null one replaces it
            // for this call only.
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ReadAsync(mItemName, listName, filters, page, (r) => {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(r);
            });
        }

        /// <summary>
        /// Loads the row identified by pkValue as a DataTable.
        /// </summary>
        public void ReadDetailAsync(string listName, object pkValue, Action<DataTable> callback, Action<Exception> exceptionCallback = null)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ReadDetailAsync(mItemName, listName, pkValue, (table) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(table);
            });
        }

        /// <summary>
        /// Sends both the filters and a primary key to the proxy in one call and returns a
        /// PagerResult.
        /// </summary>
        public void FindAndReadAsync(string listName, Pellarex.EstroAF.DataParameters filters, object pkValue,Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.FindAndReadAsync(mItemName, listName, filters, pkValue, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }

        public void ExcelExportAsync(string listName, string title, string columnDefinitions, Pellarex.EstroAF.DataParameters filters, Dictionary<String, List<EnumEntry>> enumDefinitions, int maxRowNumber, String exportTemplateName, Action<Pellarex.EstroAF.BinaryResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            // The proxy's argument order differs from this method's: columnDefinitions and filters
            // come before title there, so keep this mapping when editing either signature.
            signalR.ExcelExportAsync(mItemName, listName, columnDefinitions, filters, title, enumDefinitions, maxRowNumber, exportTemplateName, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }

        /// <summary>
        /// exceptionCallback has no default here, but passing null still falls back to the stored
        /// handler.
        /// </summary>
        public void GetRecordCountAsync(string listName, Pellarex.EstroAF.DataParameters filters, Action<PagerResult> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.GetRecordCountAsync(mItemName, listName, filters, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }

        /// <summary>
        /// Returns the column editor entries for listName.
        /// </summary>
        public void ReadListNameStructureAsync(string listName,Action<List<DataListViewColumnEditorEntity>> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ReadListNameStructureAsync(mItemName,listName, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }
        /// <summary>
        /// Sends the chosen column entries together with the current column names.
        /// </summary>
        public void ApproveListNameStructureAsync(string listName, List<DataListViewColumnEditorEntity> selected, List<string> actualColumns, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ApproveListNameStructureAsync(mItemName, listName, selected, actualColumns, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }
        /// <summary>
        /// Also sends actualColumns so the removal is made against the caller's current column
        /// list.
        /// </summary>
        public void RemoveColumnFromListNameStructureAsync(string listName, string columnName, List<string> actualColumns, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.RemoveColumnFromListNameStructureAsync(mItemName, listName, columnName, actualColumns, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }

        /// <summary>
        /// Resets the configuration cache
        /// </summary>
        public void ResetConfigCache()
        {
            // Fire-and-forget with no callback, so the caller gets no completion signal; the
            // stored handler is the only error path.
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, mExceptionCallback);
            signalR.ResetConfigCache(mItemName);
        }
        #region Structures

        /// <summary>
        /// Returns view information for listName wrapped in a ResultEntity.
        /// </summary>
        public void ReadDataListViewInfoAsync(string listName, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ReadDataListViewInfoAsync(mItemName, listName, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }


        /// <summary>
        /// Sends an advanced SQL definition for listName.
        /// </summary>
        public void ApproveListNameAdvancedSqlAsync(string listName, DataListViewAdvancedSqlDefinition entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ApproveListNameAdvancedSqlAsync(mItemName, listName, entity, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }

        /// <summary>
        /// Not scoped to a list name; it reads the definition for the whole item.
        /// </summary>
        public void ReadDataListDefinitionAsync(Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.ReadDataListDefinitionAsync(mItemName, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }
        /// <summary>
        /// Saves the item-level configuration entity and reports through a ResultEntity.
        /// </summary>
        public void SaveDataListDefinitionAsync(DataListConfigurationEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.DatalistServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            signalR.SaveDataListDefinitionAsync(mItemName, entity, (res) =>
            {
                if (!mIsDisposed && (!mToken.IsCancellationRequested))
                    callback?.Invoke(res);
            });
        }
        #endregion Structure

        /// <summary>
        /// Does not cancel calls in flight; it only makes their wrappers skip the callbacks.
        /// Clearing the handler means a proxy created later gets null unless a per-call handler is
        /// supplied, for example in ResetConfigCache.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }
    }
}
