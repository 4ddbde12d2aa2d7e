/*
 * Client-side entry point for document management calls. Each method builds a fresh
 * DMSServiceProxy from the stored cancellation token and an exception callback: the per-call one
 * if given, otherwise the one passed at construction. Most methods wrap the caller's callback so
 * that results arriving after Dispose or after cancellation are dropped. Action, save and
 * metadata-list results are also pushed into the entity through PropagateResultEntity before the
 * caller sees them. Instances are built only inside this assembly. Dispose just marks the client
 * and drops the stored exception callback, so the proxy still runs calls already started.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using System.IO;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class DMSServiceClient : IDisposable
    {
        #region Costruttori

        /// <summary>
        /// Costruttore di istanza
        /// </summary>
        internal DMSServiceClient( CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;
            mExceptionCallback = exceptionHandler;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Carica il documento dal DMS
        /// </summary>
        /// <param name="idFile">identificativo documento nel DMS</param>
        /// <param name="callback">Procedura da eseguire al termine della lettura (byte[])</param>
        public void LoadDocumentAsync(int idFile, Action<byte[]> callback, Action<Exception> exceptionCallback = null)
        {
            // A disposed or cancelled client still lets the proxy run, but the guard swallows the
            // bytes, so the callback is never reached.
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            proxy.LoadAsync(idFile, m =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(m);
                }
            });
        }
        /// <summary>
        /// Same as the id overload, but the proxy is given the whole document descriptor.
        /// </summary>
        public void LoadDocumentAsync(DMSDocInfo document, Action<byte[]> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            proxy.LoadAsync(document, m =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(m);
                }
            });
        }

        /// <summary>
        /// Salvataggio di un file nel DMS
        /// </summary>
        /// <param name="idFile">Identificativo univoco del file sul DMS</param>
        /// <param name="file">File da salvare (Stringa base 64 convertita in byte[])</param>
        /// <param name="callback">Procedura da eseguire al termine della lettura (ritorna l'esito del salvataggio)</param>
        public void SaveDocumentAsync(int idFile, string file, Action<bool> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            // Only the success flag reaches the caller and the exception argument is dropped. The
            // callback is invoked directly, so it must not be null.
            proxy.SaveAsync(idFile, file, (ex, b) =>
            {
                callback.Invoke(b);
            });

        }

        /// <summary>
        /// Dispose estendibile
        /// </summary>
        public void Dispose()
        {
            // Marking the client disposed makes every guarded callback a no-op from now on.
            // Clearing the stored handler means later calls without their own exception callback
            // pass null to the proxy.
            mIsDisposed = true;
            mExceptionCallback = null;
        }

        public void ReadFromCardAsync(string itemName, string idLink, Action<DMSDocListEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            // The caller's callback goes to the proxy unwrapped, so this client's disposal and
            // cancellation checks do not apply to it.
            proxy.ReadDocumentAttachmentAsync(itemName, idLink, callback);
        }


        public void SaveFromCardAsync(string itemName, string idLink, bool forceUpdateMetadata, List<DMSDocInfo> docList, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            // An empty list short-circuits with an empty ResultEntity and no server call, while a
            // null list throws here.
            if (docList.Count == 0)
            {
                callback?.Invoke(new ResultEntity());
                return;
            }

            // The wrapper only null-checks the callback and does not check disposal or
            // cancellation.
            Action<ResultEntity> innercallback = r =>
            {
                if (callback != null)
                    callback.Invoke(r);
            };

            proxy.SaveDocumentAttachmentAsync(itemName, idLink, forceUpdateMetadata, docList, innercallback);
        }

        public void GetMetadataListAsync(DMSSearchEntity entity, Action callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            // The metadata list result is merged into the caller's search entity, then the
            // parameterless callback signals completion, so both entity and callback must be
            // non-null.
            proxy.GetMetadataListAsync(result =>
            {
                entity.PropagateResultEntity(result);
                callback.Invoke();
            });

        }

        /// <summary>
        /// Ricerca i metadati presenti sul DMS associati ad un documento
        /// </summary>
        public void GetDocInfoMetadataAsync(DMSDocInfo docInfo, Action<List<DMSDocInfoMetadata>> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            // Only the document's IDDoc is sent, so docInfo must not be null.
            proxy.GetDocInfoMetadataAsync(docInfo.IDDoc, callback);
        }

        /// <summary>
        /// Legge l'entity di ricerca documenti dal server
        /// </summary>
        public void ReadDMSSearchEntityAsync(Action<DMSSearchEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // As in every method here, a new proxy is created per call and not kept, so only the
            // token and the stored handler carry over between calls.
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<DMSSearchEntity> innerCallback = ent =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(ent);
                }
            };
            proxy.ReadDMSSearchEntityAsync(innerCallback);
        }

        /// <summary>
        /// Esegue l'azione sul server
        /// </summary>
        /// <param name="actionName">Nome dell'azione da eseguire</param>
        /// <param name="entity">Entity sulla quale eseguire l'azione</param>
        /// <param name="callback">Callback chiamata al termine dell'azione</param>
        public void ExecuteActionAsync(string actionName, DMSSearchEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<ResultEntity> innerCallback = e =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(e);
                    callback?.Invoke(e);
                }
            };
            // The result is propagated into the entity before the caller's callback runs, so the
            // callback sees the entity already updated.
            proxy.ExecuteActionAsync(actionName, entity, innerCallback);
        }

        /// <summary>
        /// Chiamata per lettura singolo
        /// </summary>
        /// <param name="callback">Procedura da chiamare al termine</param>
        public void ReadCompanyDocumentAsync(Action<DMSCompanyDocumentEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<DMSCompanyDocumentEntity> innerCallback = e =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(e);
                }
            };
            proxy.ReadCompanyDocumentAsync(innerCallback);
        }

        /// <summary>
        /// Chiamata per lettura singolo conservato
        /// </summary>
        /// <param name="idDoc">Il documento da caricare</param>
        /// <param name="callback">Procedura da chiamare al termine</param>
        public void ReadCompanyDocumentAsync(int idDoc, Action<DMSCompanyDocumentEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<DMSCompanyDocumentEntity> innerCallback = e =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(e);
                }
            };
            // This overload reads the document with the given idDoc, with the same disposal and
            // cancellation gate.
            proxy.ReadCompanyDocumentAsync(idDoc, innerCallback);
        }

        public void GetCompanyDocumentMetadataAsync(int idClass, int idDoc, Action<List<DMSCompanyDocumentMetadata>> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<List<DMSCompanyDocumentMetadata>> innerCallback = e =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(e);
                }
            };
            // Both ids are forwarded unchanged, and the result list reaches the caller only while
            // the client is live and not cancelled.
            proxy.GetCompanyDocumentMetadataAsync(idClass, idDoc, innerCallback);
        }

        public void SaveCompanyDocumentAsync(DMSCompanyDocumentEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<ResultEntity> innerCallback = r =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    // The save result updates the entity first, as in ExecuteActionAsync.
                    entity.PropagateResultEntity(r);
                    callback?.Invoke(r);
                }
            };
            proxy.SaveCompanyDocumentAsync(entity, innerCallback);
        }

        /// <summary>
        /// The proxy's string reply is handed on as is, subject to the same disposal and
        /// cancellation gate.
        /// </summary>
        public void ResetConservationStateAsync(int IdDoc, Action<string> callback, Action<Exception> exceptionCallback = null)
        {
            var proxy = new DMSServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);
            Action<string> innerCallback = r =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    callback?.Invoke(r);
                }
            };
            proxy.ResetConservationStateAsync(IdDoc, innerCallback);
        }

        #endregion
        #region Private

        /// <summary>
        /// Stored handler used whenever a call omits its own; Dispose sets it to null.
        /// </summary>
        private Action<Exception> mExceptionCallback;
        private bool mIsDisposed;
        /// <summary>
        /// Shared by every proxy this client creates. The initializer is always replaced by the
        /// constructor's token.
        /// </summary>
        private CancellationToken mToken = CancellationToken.None;

        #endregion
    }
}
