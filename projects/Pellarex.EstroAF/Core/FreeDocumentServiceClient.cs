/*
 * Callback-based access to free documents and folders: listing and searching, reading or creating
 * a folder, saving it, uploading and downloading large files, and reading configuration. Every
 * method builds its own FreeDocumentServiceProxy with the inherited cancellation token and either
 * the handler passed to it or the client-wide one, then starts the request. Replies pass through a
 * wrapper that discards them once the client is disposed or the token is cancelled. ReadFolderPK
 * and NewFolder return the FreeDocumentUpdateEntity type that UpdateNewFolder and
 * UploadLargeFileAsync take.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per la gestione delle FreeDocument
    /// </summary>
    public class FreeDocumentServiceClient : AbstractServiceClient
    {
        /// <summary>
        /// The item name is empty because document calls carry their own ids and parameters.
        /// </summary>
        public FreeDocumentServiceClient(CancellationToken token, Action<Exception> exceptionHandler = null) : base("", token, exceptionHandler)
        {
        }

        /// <summary>
        /// GetFreeDocuments and GetSearchFreeDocument take the same parameter type and return the
        /// same list type. They differ only in which proxy method they call.
        /// </summary>
        public void GetFreeDocuments(FreeDocumentParamsEntity param, Action<List<FreeDocumentBaseEntity>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<FreeDocumentBaseEntity>> localCallback = new Action<List<FreeDocumentBaseEntity>>((List<FreeDocumentBaseEntity> data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetFreeDocuments(param, localCallback);
        }

        public void GetSearchFreeDocument(FreeDocumentParamsEntity param, Action<List<FreeDocumentBaseEntity>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<FreeDocumentBaseEntity>> localCallback = new Action<List<FreeDocumentBaseEntity>>((List<FreeDocumentBaseEntity> data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetSearchFreeDocument(param, localCallback);
        }

        /// <summary>
        /// Looks up a folder by its integer id and returns it as a FreeDocumentUpdateEntity, the
        /// same type that UpdateNewFolder accepts.
        /// </summary>
        public void ReadFolderPK(int id, Action<FreeDocumentUpdateEntity> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<FreeDocumentUpdateEntity> localCallback = new Action<FreeDocumentUpdateEntity>((FreeDocumentUpdateEntity data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.ReadFolderPK(id, localCallback);
        }

        /// <summary>
        /// parent is passed through to the proxy as a string, and this method does not check it.
        /// </summary>
        public void NewFolder(string parent, Action<FreeDocumentUpdateEntity> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<FreeDocumentUpdateEntity> localCallback = new Action<FreeDocumentUpdateEntity>((FreeDocumentUpdateEntity data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.NewFolder(parent, localCallback);
        }

        /// <summary>
        /// The ResultEntity is passed through unchanged, so check it for the outcome of the save.
        /// </summary>
        public void UpdateNewFolder(FreeDocumentUpdateEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.UpdateNewFolder(entity, localCallback);
        }

        /// <summary>
        /// exceptionCallback has no default value here, so callers must supply an argument. Null is
        /// still accepted and falls back to the client-wide handler.
        /// </summary>
        public void UploadLargeFileAsync(FreeDocumentUpdateEntity entity, string filePath, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);

            // Only the final ResultEntity is forwarded, and this client reports no progress for
            // the transfer.
            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity r) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(r);
                    }
                }
            });

            proxy.UploadLargeFileAsync(entity, filePath, localCallback);
        }

        /// <summary>
        /// The file is identified by its int id alone. Where the downloaded content goes is left to
        /// the proxy and the returned ResultEntity.
        /// </summary>
        public void DownloadLargeFileAsync(int id, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);

            Action<ResultEntity> localCallback = new Action<ResultEntity>((ResultEntity r) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(r);
                    }
                }
            });

            proxy.DownloadLargeFileAsync(id, localCallback);
        }

        /// <summary>
        /// Reads the document configuration with no arguments. The result is not kept here, so
        /// callers must store it if they need it again.
        /// </summary>
        public void GetConfig(Action<FreeDocumentConfigEntity> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new FreeDocumentServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<FreeDocumentConfigEntity> localCallback = new Action<FreeDocumentConfigEntity>((FreeDocumentConfigEntity data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetConfig(localCallback);
        }
    }
}
