/*
 * Forwards grid-related requests to the server: Excel export of list or paged data, column
 * definitions (load, save, clear), user grid settings, format conditions, range-bound calculation
 * and code-browser customization. Each method creates its own CoreServiceProxy with the client's
 * cancellation token and either the per-call exception handler, where the method accepts one, or
 * the handler given at construction. Where a method takes a result callback, it is wrapped so
 * nothing is delivered once the client is disposed or the token is cancelled. The item name fixed
 * at construction is sent with the column-definition, settings, format-condition and range calls;
 * the export and browser-customization calls do not use it.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class GridServiceClient : IDisposable
    {
        #region Members

        private CancellationToken mToken = CancellationToken.None;

        private Action<Exception> mExceptionCallback;

        /// <summary>
        /// Set only by Dispose and read by every result wrapper below.
        /// </summary>
        private bool mIsDisposed = false;

        /// <summary>
        /// Only the constructor sets it; it is the first argument of each per-item proxy call, so
        /// one client serves one grid item.
        /// </summary>
        private string mItemName;

        #endregion

        #region Constructors

        internal GridServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler)
        {
            mItemName = itemName;
            mToken = token;
            mExceptionCallback = exceptionHandler;
        }

        #endregion

        #region Public

        /// <summary>
        /// Exports the current page list data to an excel document. It uses the current column configuration
        /// </summary>
        /// <returns>A binary result representing the xls file.</returns>
        public void ExcelExportAsync(string title, object list, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber, string exportTemplateName, DataParameters filters, Action<BinaryResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // The per-call handler takes precedence; after Dispose the fallback is null, so a call
            // with no handler of its own gives the proxy null.
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<BinaryResultEntity> doCallbackAction = (r) =>
            {
                // Only the result is gated; exceptions go directly to the handler held by the
                // proxy and are not filtered by dispose or cancellation.
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(r);
                }
            };

            // The list is typed as object and passed on as is, together with the column and enum
            // definitions, row limit, template name and filters.
            service.GridExcelExportAsync(title, list, columnDefinitions, enumDefinitions, maxRowNumber, exportTemplateName, filters, doCallbackAction);
        }

        /// <summary>
        /// Exports the current page list data to an excel document. It uses the current column configuration
        /// </summary>
        /// <returns>A binary result representing the xls file.</returns>
        public void ExcelExportAsync(string title, IPagedData pagedData, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber, string exportTemplateName, DataParameters filters, Action<BinaryResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // Same flow as the object overload; C# overload resolution picks this one when the
            // argument's static type is IPagedData, since it is more specific than object.
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<BinaryResultEntity> doCallbackAction = (r) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(r);
                }
            };

            service.GridExcelExportAsync(title, pagedData, columnDefinitions, enumDefinitions, maxRowNumber, exportTemplateName, filters, doCallbackAction);
        }

        public void GetColumnDefinition(Action<UserGridDefinitions> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<UserGridDefinitions> doCallbackAction = (def) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(def);
                }
            };

            // The request carries no key other than the stored item name.
            service.GetColumnDefinitionAsync(mItemName, doCallbackAction);
        }

        /// <summary>
        /// Saves the user grid settings.
        /// </summary>
        /// <param name="saveParams">The save parameters.</param>
        /// <param name="callback">The callback.</param>
        public void SaveColumnDefinition(SaveColumnDefinitions saveParams, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<ResultEntity> doCallbackAction = (b) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(b);
                }
            };

            // saveParams is sent with the stored item name; the callback gets the ResultEntity
            // unless the client was disposed or cancelled in the meantime.
            service.SaveColumnDefinitionAsync(mItemName, saveParams, doCallbackAction);
        }

        public void ClearColumnDefintions(string slaveName, string userName, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<ResultEntity> doCallbackAction = (b) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(b);
                }
            };

            // slaveName and userName are passed through unchanged, together with the stored item
            // name.
            service.ClearColumnDefinitionAsync(mItemName, slaveName, userName, doCallbackAction);
        }

        /// <summary>
        /// Restores the user grid settings.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public void GetUserGridSettings(string propertyPath, Action<Dictionary<string, UserGridDefinitions>> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<Dictionary<string, UserGridDefinitions>> doCallbackAction = (b) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(b);
                }
            };

            // propertyPath is passed through unchanged with the item name; the callback receives
            // the name-to-definitions dictionary the proxy returns.
            service.GetUserGridSettingsAsync(mItemName, propertyPath, doCallbackAction);
        }

        /// <summary>
        /// Gets the user format conditions.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public void GetUserFormatConditionsByPropertyPath(string propertyPath, Action<Dictionary<string, List<UserFormatCondition>>> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<Dictionary<string, List<UserFormatCondition>>> doCallbackAction = (b) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(b);
                }
            };

            service.GetUserFormatConditionsByPropertyPathAsync(mItemName, propertyPath, doCallbackAction);
        }

        /// <summary>
        /// userName is a list, so one call can name several users; the callback receives the
        /// condition list the proxy returns.
        /// </summary>
        public void SaveFormatCondition(string propertyPath, List<string> userName, List<UserFormatCondition> conditions, Action<List<UserFormatCondition>> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<List<UserFormatCondition>> doCallbackAction = (list) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(list);
                }
            };

            service.SaveFormatConditionAsync(mItemName, propertyPath, userName, conditions, doCallbackAction);
        }

        public void CalculateRangeBounds(string key,
            RangeConditionPagedData rageConditionPagedData,
            Type rowType,
            List<string> properties,
            DataParameters filters,
            Action<List<RangeConditionBound>> callback,
            Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<List<RangeConditionBound>> doCallbackAction = (list) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(list);
                }
            };

            // The paged data, row type, property list and filters are forwarded as they are,
            // together with the stored item name and key.
            service.CalculateRangeConditionAsync(mItemName, key, rageConditionPagedData, rowType, properties, filters, doCallbackAction);
        }
        #endregion

        #region Public for analysis level

        #region Browser customization

        /// <summary>
        /// Keyed by viewName and key instead of the stored item name.
        /// </summary>
        public void ESCodeGetBrowserCustomizationAsync(string viewName, short key, Action<UserGridDefinitions> callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> configuredExceptionCallback = exceptionCallback ?? mExceptionCallback;

            CoreServiceProxy service = new CoreServiceProxy(mToken, configuredExceptionCallback);

            Action<UserGridDefinitions> doCallbackAction = (settings) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(settings);
                }
            };

            service.ESCodeGetBrowserCustomizationAsync(viewName, key, doCallbackAction);
        }

        /// <summary>
        /// There is no result callback and no per-call handler, so failures can reach only the
        /// handler given at construction, which is null after Dispose.
        /// </summary>
        public void ESCodeSetBrowserCustomization(UserGridDefinitions customization)
        {
            CoreServiceProxy service = new CoreServiceProxy(mToken, mExceptionCallback);

            service.ESCodeSetBrowserCustomization(customization);
        }

        public void ESCodeRemoveBrowserCustomization(string viewName, short key, string user)
        {
            // Same handler rule as the setter above; viewName, key and user are forwarded
            // unchanged.
            CoreServiceProxy service = new CoreServiceProxy(mToken, mExceptionCallback);

            service.ESCodeRemoveBrowserCustomization(viewName, key, user);
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Leaves the token untouched and does not stop requests already sent; results that arrive
        /// later are dropped by the wrappers.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }

        #endregion
    }
}
