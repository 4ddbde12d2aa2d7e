/*
 * Wraps the remote "FreeDocumentService" calls for free documents and folders behind
 * callback-style methods. Each method packs a JsonVisionRPC request with the serialized user
 * context and hands it to the inherited MakeRPCAsync. Most methods make one request and get one
 * reply. The large-file upload and download instead chain one request per chunk, sending the next
 * part from inside the reply to the previous one until the last part is done. The progress of a
 * transfer lives in local variables captured by a self-referencing callback, so each call to a
 * transfer method has its own progress.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Proxy
{
	public class FreeDocumentServiceProxy: ServiceProxyBase
	{
        public FreeDocumentServiceProxy(System.Threading.CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler) { }

        public void GetFreeDocuments(FreeDocumentParamsEntity param, Action<List<FreeDocumentBaseEntity>> callback)
        {
            // Pars and Types are positional and parallel: Types[i] declares the type of Pars[i],
            // so adding or reordering a parameter means changing both arrays together.
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetFreeDocuments",
                Pars = new object[] { param },
                Types = new Type[] { typeof(FreeDocumentParamsEntity) }
            };

            MakeRPCAsync<System.Collections.Generic.List<FreeDocumentBaseEntity>>(req, (result) => { callback(result); });
        }

        public void GetSearchFreeDocument(FreeDocumentParamsEntity param, Action<List<FreeDocumentBaseEntity>> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetSearchFreeDocument",
                Pars = new object[] { param },
                Types = new Type[] { typeof(FreeDocumentParamsEntity) }
            };

            MakeRPCAsync<System.Collections.Generic.List<FreeDocumentBaseEntity>>(req, (result) => { callback(result); });
        }

        /// <summary>
        /// Sends the folder id as an Int32 and gets the folder back in its update form.
        /// </summary>
        public void ReadFolderPK(int id, Action<FreeDocumentUpdateEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFolderPK",
                Pars = new object[] { id },
                Types = new Type[] { typeof(Int32) }
            };

            MakeRPCAsync<FreeDocumentUpdateEntity>(req, (result) => { callback(result); });
        }

        public void NewFolder(string parent, Action<FreeDocumentUpdateEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "NewFolder",
                Pars = new object[] { parent },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<FreeDocumentUpdateEntity>(req, (result) => { callback(result); });
        }

        public void UpdateNewFolder(FreeDocumentUpdateEntity entity, Action<ResultEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateNewFolder",
                Pars = new object[] { entity },
                Types = new Type[] { typeof(FreeDocumentUpdateEntity) }
            };

            MakeRPCAsync<ResultEntity>(req, (result) => { callback(result); });
        }

        public void GetConfig(Action<FreeDocumentConfigEntity> callback)
        {
            // Both arrays are empty because this remote method takes no arguments; they are still
            // sent as empty arrays.
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync<FreeDocumentConfigEntity>(req, (result) => { callback(result); });
        }

        /// <summary>
        /// Sends the file at filePath one part at a time. The first part goes out with a null chunk
        /// path, and each successful reply carries a "ChunkFilePath" value that is sent with the
        /// next part. Example with TotalParts 3: part 1 is sent with null and its reply gives the
        /// path. Parts 2 and 3 follow with the returned path. The reply to part 3 ends the chain
        /// because 3 &lt; 3 is false, and it goes to the caller.
        /// </summary>
        public void UploadLargeFileAsync(FreeDocumentUpdateEntity entity, string filePath, Action<ResultEntity> callback)
        {
            BinaryFileEntity binaryFile = BinaryFileEntity.GetFilePart(filePath, 1);

            // Declared as null first so the lambda can refer to itself when it issues the request
            // for the next part.
            Action<ResultEntity> callbackCore = null;
            callbackCore = (ResultEntity r) => 
            {
                // A reply with errors ends the chain at once and is handed to the caller as it is;
                // the remaining parts are never sent.
                if (!r.MessageList.HasErrors)
                {
                    if (binaryFile.Part < binaryFile.TotalParts)
                    {
                        //Recupererato il file path
                        var chunkFilePath = r.Data.Get<string>("ChunkFilePath");
                        // The next part is read only after the previous reply succeeded. Replacing
                        // binaryFile means the Part/TotalParts test above sees the new part when
                        // the next reply arrives.
                        binaryFile = BinaryFileEntity.GetFilePart(filePath, binaryFile.Part + 1);

                        UploadLargeFileAsync(entity, binaryFile, chunkFilePath, callbackCore);
                    }
                    else
                    {
                        callback.Invoke(r);
                    }
                }
                else
                {
                    callback.Invoke(r);
                }
            };

            UploadLargeFileAsync(entity, binaryFile, null, callbackCore);
        }

        /// <summary>
        /// Sends a single part; callback goes straight to MakeRPCAsync, so it gets the raw reply
        /// for that part.
        /// </summary>
        public void UploadLargeFileAsync(FreeDocumentUpdateEntity entity, BinaryFileEntity binaryFileEntity, string chunkFilePath, Action<ResultEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UploadLargeFile",
                Pars = new object[] { entity, binaryFileEntity, chunkFilePath },
                Types = new Type[] { typeof(FreeDocumentUpdateEntity), typeof(BinaryFileEntity), typeof(string) }
            };

            MakeRPCAsync<ResultEntity>(req, callback);
        }

        /// <summary>
        /// Downloads the document with this id in parts of chuckSize bytes and writes them to one
        /// temporary file, then reports its path under "NomeFile" in the result Data. The variables
        /// part, totalPart and nomeFile are captured by callbackCore and carry the progress from
        /// one reply to the next.
        /// </summary>
        public void DownloadLargeFileAsync(int Id, Action<ResultEntity> callback)
        {
            int part = 1;
            // 102400 bytes is 100 × 1024.
            int chuckSize = 102400; //100KByte

            int totalPart = 0;
            string nomeFile = string.Empty;

            Action<BinaryFileEntity> callbackCore = null;
            callbackCore = (BinaryFileEntity r) =>
            {

                ResultEntity res = new ResultEntity();

                if (r != null)
                {

                    // Only the first reply sets up the target file and the part count, and later
                    // replies reuse both. TotalParts is therefore read just once.
                    if (part == 1)
                    {
                        var product = UserContext.Current.License.Product;
                        // The folder sits under the user's local application data, named after the
                        // licensed product, then DMS and Temp.
                        var cacheFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), product, "DMS", "Temp");
                        
                        if (!System.IO.Directory.Exists(cacheFolder))
                            System.IO.Directory.CreateDirectory(cacheFolder);


                        nomeFile = System.IO.Path.Combine(cacheFolder, System.IO.Path.GetTempFileName());

                        totalPart = r.TotalParts;
                    }

                    // Every part, the first included, is written to the same nomeFile.
                    r.SaveToDisk(nomeFile);

                    // part is incremented before the test. Example with totalPart 2: after part 1
                    // it becomes 2, and 2 <= 2 requests part 2. After part 2 it becomes 3, the
                    // test fails, and the finished path is reported.
                    if (++part <= totalPart)
                    {
                        DownloadLargeFileAsync(Id, part, chuckSize, callbackCore);
                    }
                    else 
                    {
                        res.Data.Add("NomeFile", nomeFile);
                        callback(res);
                    }
                }
                else 
                {
                    // A null reply for any part stops the download and reports an error with code
                    // -1. Parts already saved are left on disk.
                    res.MessageList.Add(new MessageItem("Impossibile recuperare il file", -1, MessageType.Error));
                    callback(res);
                }
            };

            DownloadLargeFileAsync(Id, part, chuckSize, callbackCore);
        }

        /// <summary>
        /// Requests a single part, numbered from 1, of the given size.
        /// </summary>
        public void DownloadLargeFileAsync(int Id, int part, int chuckSize, Action<BinaryFileEntity> callback)
        {

            var req = new JsonVisionRPC
            {
                Service = "FreeDocumentService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DownloadLargeFile",
                Pars = new object[] { Id, part, chuckSize },
                Types = new Type[] { typeof(int), typeof(int), typeof(int) }
            };

            MakeRPCAsync<BinaryFileEntity>(req, callback);
        }

	}
}
