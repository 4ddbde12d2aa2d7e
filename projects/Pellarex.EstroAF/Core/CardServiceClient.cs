/*
 * Wraps the card service operations for one item, so callers work with callbacks instead of
 * proxies. Each call builds a fresh CardServiceProxy (or CoreServiceProxy for the hierarchy
 * lookup) from the client's cancellation token and exception handler, and always sends the
 * client's own item name. Most methods wrap the caller's callback so that it runs only while the
 * client is neither disposed nor cancelled. SaveAsync and DeleteAsync change the entity before
 * sending it, and SaveAsync also writes an accepted result back into the entity. A
 * DocumentNavigationServiceClient built with the same item name, token and handler comes with
 * every instance.
 */
#region Using Directives

using System;
using System.Threading;
using System.Collections.Generic;
using Pellarex.EstroAF.Proxy;

#endregion


namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Relies on mItemName, CancellationToken, mExceptionCallback and mIsDisposed from its base
    /// class; every request below reads these at call time.
    /// </summary>
    public class CardServiceClient : AbstractServiceClient
    {
        #region Public Properties
        /// <summary>
        /// Assigned only in the constructor, so it shares this client's item name, token and
        /// exception handler for its whole life.
        /// </summary>
        public DocumentNavigationServiceClient DocumentNavigation { get; private set; }
        #endregion

        #region Constructors

        public CardServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null)
            : base(itemName, token, exceptionHandler)
        {
            DocumentNavigation = new DocumentNavigationServiceClient(itemName, token, exceptionHandler);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The reply reaches the caller only through the guarded wrapper below. If the client is
        /// disposed or cancelled before the reply arrives, the callback is silently dropped.
        /// </summary>
        public void SaveXMLSchema(string itemName, string schemaName, List<ExportProperty> schema, bool checkSchemaName, Action<ResultEntity> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                // The nested ifs make a null callback harmless, and they drop any reply that
                // arrives after Dispose or cancellation.
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(r);
            };

            proxy.SaveXMLSchemaAsync(mItemName, schemaName, schema, checkSchemaName, proxyCallback);
        }

        public void ReadXMLProperties(Action<SchemaDefaultInfos> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<SchemaDefaultInfos> proxyCallback = delegate (SchemaDefaultInfos conf)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(conf);
            };

            proxy.ReadXMLPropertiesAsync(mItemName, proxyCallback);
        }

        public void ReadXMLSchema(string schemaName, Action<List<ExportProperty>> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<List<ExportProperty>> proxyCallback = delegate (List<ExportProperty> conf)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(conf);
            };

            proxy.ReadXMLSchemaAsync(mItemName, schemaName, proxyCallback);
        }


        /// <summary>
        /// A non-null exceptionCallback replaces the client-wide handler for this one request only;
        /// passing null falls back to mExceptionCallback.
        /// </summary>
        public void DeleteXmlSchemaAsync(string schemaName, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(r);
            };

            proxy.DeleteXmlSchemaAsync(mItemName, schemaName, proxyCallback);
        }

        /// <summary>
        /// Calls the proxy's GetConfigAsync, while RefreshConfigAsync below calls the proxy's
        /// RefreshConfigAsync; both deliver a CardConfig through the same guard.
        /// </summary>
        public void ReadConfigAsync(Action<CardConfig> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<CardConfig> proxyCallback = delegate (CardConfig conf)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(conf);
            };

            proxy.GetConfigAsync(mItemName, proxyCallback);
        }

        public void RefreshConfigAsync(Action<CardConfig> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<CardConfig> proxyCallback = delegate (CardConfig conf)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(conf);
            };

            proxy.RefreshConfigAsync(mItemName, proxyCallback);
        }

        /// <summary>
        /// Looks up a card by its key value through the proxy's ReadFromEntityAsync; the key is
        /// passed on as an untyped object.
        /// </summary>
        public void ReadFromEntityAsync(object pkValue, Action<AbstractCardEntity> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<AbstractCardEntity> proxyCallback = delegate (AbstractCardEntity ent)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(ent);
            };

            proxy.ReadFromEntityAsync(mItemName, pkValue, proxyCallback);
        }

        /// <summary>
        /// The onlyBrowsing flag is forwarded unchanged, and exceptionCallback overrides the client
        /// handler just for this read.
        /// </summary>
        public void ReadAsync(object pkValue, bool onlyBrowsing, Action<AbstractCardEntity> callback, Action<Exception> exceptionCallback = null)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            Action<AbstractCardEntity> proxyCallback = delegate (AbstractCardEntity ent)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(ent);
            };

            proxy.ReadAsync(mItemName, pkValue, onlyBrowsing, proxyCallback);
        }

        /// <summary>
        /// Keyless overload: only the item name is sent, so the proxy decides which card comes
        /// back.
        /// </summary>
        public void ReadAsync(Action<AbstractCardEntity> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<AbstractCardEntity> proxyCallback = delegate (AbstractCardEntity ent)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(ent);
            };

            proxy.ReadAsync(mItemName, proxyCallback);
        }

        /// <summary>
        /// Before the entity is sent, a field named Predefinito, when it exists, is forced to
        /// false. This is done on the caller's object, so the change remains even if the save fails
        /// or is cancelled.
        /// </summary>
        public void SaveAsync(AbstractCardEntity entity, bool warningOff, Action<ResultEntity> callback)
        {
            if (entity.Fields.ExistField("Predefinito"))
                entity.Fields["Predefinito"] = false;
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    // The result is copied into the entity only when it has no errors, and it has
                    // no warnings or warningOff is set. For example, a result with one warning and
                    // warningOff false leaves the entity untouched, but the callback still
                    // receives it.
                    if (!r.MessageList.HasErrors && (!r.MessageList.HasWarnings || warningOff))
                        entity.PropagateResultEntity(r);

                    if (callback != null)
                        callback(r);
                }
            };

            proxy.UpdateAsync(mItemName, entity, proxyCallback);
        }

        public void DeleteAsync(AbstractCardEntity entity, Action<ResultEntity> callback)
        {
            // A delete is sent through the same UpdateAsync as a save, so the Deleted state set
            // here is what tells the two apart. The state stays on the caller's entity even if the
            // request fails.
            entity.EntityState = CardEntityState.Deleted;
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(r);
            };

            proxy.UpdateAsync(mItemName, entity, proxyCallback);
        }

        public void CancelupdateAsync(object pkValue, Action<ResultEntity> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(r);
            };

            proxy.CancelUpdateAsync(mItemName, pkValue, proxyCallback);
        }

        /// <summary>
        /// The proxy takes the action before the key, the reverse of this method's parameters. The
        /// lock flag and last-update time are forwarded as given.
        /// </summary>
        public void CheckAllowActionAsync(object pkValue, CardEntityState action, bool lockEntity, DateTime entityLastUpdate, Action<ResultEntity> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity r)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(r);
            };

            proxy.CheckAllowActionAsync(mItemName, action, pkValue, lockEntity, entityLastUpdate, proxyCallback);
        }
        /// <summary>
        /// Reads one memo note by its numeric id and delivers its text as a string.
        /// </summary>
        public void ReadMemoFieldAsync(int idMemoNote, Action<string> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<string> proxyCallback = delegate (string s)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(s);
            };

            proxy.ReadMemoFieldAsync(mItemName, idMemoNote, proxyCallback);
        }

        /// <summary>
        /// Delivers the int the proxy returns for the written memo note.
        /// </summary>
        public void UpdateMemoFieldAsync(object pkValue, int idMemoNote, string memoValue, Action<int> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);
            Action<int> proxyCallback = delegate (int id)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(id);
            };

            proxy.UpdateMemoFieldAsync(mItemName, pkValue, idMemoNote, memoValue, proxyCallback);
        }
        /// <summary>
        /// Gives the base class a CardServiceProxy built from the same token and handler that the
        /// methods here use.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new CardServiceProxy(CancellationToken, mExceptionCallback);
        }

        /// <summary>
        /// The caller's callback goes straight to the proxy, so this client adds no dispose or
        /// cancellation check to it.
        /// </summary>
        public void ReadRecentItemsAsync(Action<List<RecentItem>> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);

            proxy.ReadRecentItemsAsync(mItemName, callback);
        }

        /// <summary>
        /// Uses CoreServiceProxy instead of CardServiceProxy. The callback is passed straight
        /// through without this client's guard, and a non-null exceptionCallback overrides the
        /// client handler.
        /// </summary>
        public void GetHierarchyEntityAsync(object value, Action<HierarchyEntity> callback, Action<Exception> exceptionCallback = null)
        {
            CoreServiceProxy proxy = new CoreServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);

            proxy.GetHierarchyEntityAsync(mItemName, value, callback);

        }

        /// <summary>
        /// The callback is handed to the proxy directly, so this client adds no dispose or
        /// cancellation check.
        /// </summary>
        public void AcquireRecordLockAsync(Object value, Action<ResultEntity> callback)
        {
            CardServiceProxy proxy = new CardServiceProxy(CancellationToken, mExceptionCallback);

            proxy.AcquireRecordLockAsync(mItemName, value, callback);
        }

        #endregion

    }
}
