/*
 * Turns each operation on the remote "DMSService" into a JsonVisionRPC request and hands it to the
 * inherited MakeRPCAsync, which passes the typed reply to a callback. Each request carries the
 * current user context, a method name, positional parameters and their declared types. File
 * content moves in numbered parts. Uploads read and send one part at a time from a local path, and
 * downloads append each part's bytes until the last part arrives. Each step starts from the
 * previous step's callback, so a transfer has only one request outstanding at a time. Saving
 * attachments or company documents runs in phases: the metadata save returns operation tickets,
 * the files those tickets name are uploaded one by one, and the tickets are then committed, or
 * rolled back if an upload fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Proxy
{
    public class DMSServiceProxy : ServiceProxyBase, ITemplateProxy
    {
        public DMSServiceProxy(CancellationToken token) : base(token) { }

        /// <summary>
        /// Same as the first constructor, but also forwards an optional exception handler, null by
        /// default, to the base class.
        /// </summary>
        public DMSServiceProxy(CancellationToken token, Action<Exception>? exceptionHelper = null) : base(token, exceptionHelper) { }

        /// <summary>
        /// Uploads a local file in parts under idFile and calls the callback once with (error,
        /// saved). Saved is true only after the part whose Part equals TotalParts has been
        /// accepted.
        /// </summary>
        public void SaveAsync(int idFile, string file, Action<Exception?, bool> callback)
        {
            try
            {
                // Only this first read is inside the try. Once it has succeeded, the callback is
                // next reached after the last chunk has been saved, or when a later chunk cannot be read
                // or the server answers false; a server error goes to the exception handler.
                var firstChunk = BinaryFileEntity.GetFilePart(file, 1);
                SaveChunkAsync(idFile, file, firstChunk, callback);
            }
            catch (Exception ex)
                { callback(ex, false); }
        }

        /// <summary>
        /// Sends one part and, from its reply, either ends the chain or reads the next part and
        /// recurses. Parts therefore reach the server strictly in order. For a 3-part file: part 1
        /// is accepted and 1 ≠ 3, so part 2 is read. Part 2 is accepted, so part 3 is read. Part 3
        /// is accepted and 3 == 3, so the call ends with finalCallback(null, true).
        /// </summary>
        private void SaveChunkAsync(int idFile, string file, BinaryFileEntity chunk, Action<Exception?, bool> finalCallback)
        {
            SaveAsyncCore(idFile, chunk, (r) => {
                // A rejected part stops the upload without an exception, so the caller sees (null,
                // false).
                if (r == false)
                    { finalCallback(null, false); return; }

                // Part numbers start at 1, so equality with TotalParts means the part just saved
                // was the last one.
                if (chunk.Part == chunk.TotalParts)
                    { finalCallback(null, true); return; }

                try
                {
                    // The pre-increment raises the Part of the part just sent and then reads that
                    // number, so the next read is Part + 1. A read failure ends the chain and
                    // reports the exception.
                    chunk = BinaryFileEntity.GetFilePart(file, ++chunk.Part);
                }
                catch (Exception ex)
                    { finalCallback(ex, false); return; }
                SaveChunkAsync(idFile, file, chunk, finalCallback);
            });
        }

        private void SaveAsyncCore(int idFile, BinaryFileEntity binaryFile, Action<bool> callback)
        {
            // Save receives the file id, a fixed 1 and the part. Types lists the declared type of
            // each entry in Pars in the same position, so the two arrays must keep the same length
            // and order; this holds for every request built in this class.
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Save",
                ItemName = null!,
                Pars = new object[] { idFile, 1, binaryFile },
                Types = new Type[] { typeof(int), typeof(int), typeof(BinaryFileEntity) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Downloads every part of file idFile and returns their bytes joined in the order they
        /// were received.
        /// </summary>
        public void LoadAsync(int idFile, Action<byte[]?> callback)
        {
            var loadedByte = new List<byte>();
            int part = 1;
            // The delegate is declared first and assigned afterwards so the lambda can refer to
            // itself when it requests the next part.
            Action<BinaryFileEntity?> innerCallback = null!;
            innerCallback = new Action<BinaryFileEntity?>((binaryFile) => {
                // There is no null check here, so a null reply or null Bytes throws inside this
                // callback.
                loadedByte.AddRange(binaryFile!.Bytes!);
                // The variable part counts the requests made so far. With TotalParts 3, the
                // replies for parts 1 and 2 request parts 2 and 3, and the third reply (3 >= 3)
                // returns the joined array. A reply with TotalParts 0 or 1 ends after the first
                // part.
                if (part >= binaryFile.TotalParts)
                    { callback(loadedByte.ToArray()); return; }

                LoadAsyncCore(idFile, ++part, innerCallback);
            });

            LoadAsyncCore(idFile, part, innerCallback);
        }

        /// <summary>
        /// Asks Load for a single part, identified by file id and part number starting at 1.
        /// </summary>
        private void LoadAsyncCore(int idFile, int part, Action<BinaryFileEntity?> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Load",
                ItemName = null!,
                Pars = new object[] { idFile, part },
                Types = new Type[] { typeof(int), typeof(int) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Runs the same part-by-part download as the id overload, but identifies the file by
        /// sending the whole document descriptor to Load.
        /// </summary>
        public void LoadAsync(DMSDocInfo document, Action<byte[]?> callback)
        {
            var loadedByte = new List<byte>();
            int part = 1;
            Action<BinaryFileEntity?> innerCallback = null!;
            innerCallback = new Action<BinaryFileEntity?>((binaryFile) =>
            {
                loadedByte.AddRange(binaryFile!.Bytes!);
                if (part >= binaryFile.TotalParts)
                { callback(loadedByte.ToArray()); return; }

                LoadAsyncCore(document, ++part, loadedByte, innerCallback);
            });

            LoadAsyncCore(document, part, loadedByte, innerCallback);
        }

        private void LoadAsyncCore(DMSDocInfo document, int part, List<byte> loadedByte, Action<BinaryFileEntity?> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Load",
                ItemName = null!,
                Pars = new object[] { document, part },
                Types = new Type[] { typeof(DMSDocInfo), typeof(int) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// The item goes in the request's ItemName rather than in Pars; only the template name is a
        /// parameter, and the reply is handed to the callback as T.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { templateName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Takes no parameters, so Pars and Types are both empty and equal in length.
        /// </summary>
        public void GetMetadataListAsync(Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetMetadataList",
                ItemName = null!,
                Pars = new object[0],
                Types = new Type[0]
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Sends the template fields and the entity. The reply is read as a string and discarded,
        /// so the callback only signals that the call returned.
        /// </summary>
        public void UpdateTemplateAsync<T>(string itemName, string templateName, string category,
            string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { templateName, category, user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool), typeof(DMSSearchEntity) }
            };

            MakeRPCAsync(rpc, (string? x) => { callback(); });
        }

        /// <summary>
        /// As with UpdateTemplateAsync, the string reply is dropped before the callback runs.
        /// </summary>
        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { templateName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync(rpc, (string? x) => { callback(); });
        }

        /// <summary>
        /// Always throws synchronously instead of calling the callback. Any caller that reaches
        /// this proxy through ITemplateProxy gets the exception at the call site.
        /// </summary>
        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            throw new NotImplementedException("funzionalità presente solo sui card");
        }

        /// <summary>
        /// Sends the proposed name together with isUserTemplate, and the server's answer comes back
        /// in a ResultEntity.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(bool) }
            };

            MakeRPCAsync(rpc, callback);
        }

        public void ReadDMSSearchEntityAsync(Action<DMSSearchEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDMSSearchEntity",
                ItemName = null!,
                Pars = new object[0],
                Types = new Type[0]
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Runs the server action named actionName against the given search entity.
        /// </summary>
        public void ExecuteActionAsync(string actionName, DMSSearchEntity entity, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = null!,
                Pars = new object[] { actionName, entity },
                Types = new Type[] { typeof(string), typeof(DMSSearchEntity) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// itemName is sent twice: as the request's ItemName and as the first parameter of
        /// ReadDocumentAttachment.
        /// </summary>
        public void ReadDocumentAttachmentAsync(string itemName, string idLink, Action<DMSDocListEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDocumentAttachment",
                ItemName = itemName,
                Pars = new object[] { itemName, idLink },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync(rpc, callback);
        }

        public void GetDocInfoMetadataAsync(int idDoc, Action<List<DMSDocInfoMetadata>?> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetDocInfoMetadata",
                ItemName = null!,
                Pars = new object[] { idDoc },
                Types = new Type[] { typeof(int) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Saves attachment metadata and, when the list holds at least one Added document, uploads
        /// and commits its files. If nothing is Added, or the first save reports errors, that first
        /// ResultEntity goes straight back to the caller.
        /// </summary>
        public void SaveDocumentAttachmentAsync(string itemName, string idLink, bool forceUpdateMetadata, List<DMSDocInfo> docList, Action<ResultEntity> callback)
        {
            // Computed from the local list before any request. For example, a list with one
            // Modified and one Added document gives true.
            bool twoStepSave = docList.FirstOrDefault(a => a.State == EntityState.Added) != null;
            SaveDocumentAttachmentCoreAsync(itemName, idLink, forceUpdateMetadata, docList, (ResultEntity r) => {
                if (r.MessageList.HasErrors == false)
                {
                    if (twoStepSave == true)
                    {
                        // Only Uncommitted tickets are uploaded, but the full ticket list is used
                        // for rollback, path matching and commit.
                        var tickets = r.Data.Get<List<DMSOperationTicket>>("OperationTickets");
                        // A Stack built from a sequence pops the last element first, so uploads
                        // run in reverse ticket order.
                        SaveAllDocumentAsync(new Stack<DMSOperationTicket>(tickets.Where(a => a.OperationState == DMSOperationState.Uncommitted)), (MessageList messages) => {
                            if (messages.HasErrors == true)
                            {
                                // On a failed upload every ticket is rolled back. The rollback
                                // reply is ignored, and the caller gets the first save's result
                                // with the upload error appended.
                                RollbackDocumentAttachmentAsync(tickets, (ResultEntity res) => { r.MessageList.AddRange(messages); callback(r); });
                                return;
                            }

                            // Each document uploaded from a local path takes its ids from the
                            // ticket with the same ClientFilePath. Then every document, matched or
                            // not, has its path cleared and is marked Unchanged. This happens
                            // before the commit answer arrives, whatever that answer is.
                            docList.ForEach(a => {
                                if (string.IsNullOrEmpty(a.ClientFilePath) == false)
                                {
                                    var operation = tickets.FirstOrDefault(b => b.ClientFilePath == a.ClientFilePath);
                                    if (operation != null)
                                    {
                                        a.FileLink = new DMSDocInfoFileContent { ID = operation.IDBound, IDDoc = operation.IDDoc, IDFile = operation.IDFile };
                                        a.IDDoc = operation.IDDoc;
                                        a.IDClass = operation.IDClass;
                                    }
                                }

                                a.ClientFilePath = null!;
                                a.State = EntityState.Unchanged;
                            });
                            // On this path the caller receives the commit's ResultEntity, not the
                            // first save's.
                            CommitDocumentAttachmentAsync(tickets, callback);
                        });

                        return;
                    }
                    
                    callback(r);
                    return;
                }

                // The first save reported errors, so no upload or commit is attempted.
                callback(r);
            });
        }

        private void SaveDocumentAttachmentCoreAsync(string itemName, string idLink, bool forceUpdateMetadata, List<DMSDocInfo> docList, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveDocumentAttachment",
                ItemName = itemName,
                Pars = new object[] { itemName, idLink, forceUpdateMetadata, docList },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool), typeof(List<DMSDocInfo>) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Pops one ticket, uploads it, and recurses on success. An empty stack ends with an empty
        /// list. The first failure ends with that message. Each level creates its own MessageList,
        /// so the returned list holds at most one message.
        /// </summary>
        private void SaveAllDocumentAsync(Stack<DMSOperationTicket> queue, Action<MessageList> callback)
        {
            MessageList messages = new MessageList();
            if (queue.Count == 0) { callback(messages); return; }

            SaveAllDocumentCoreAsync(queue.Pop(), (msg) => { if (msg == null) { SaveAllDocumentAsync(queue, callback); return; } messages.Add(msg); callback(messages); });
        }

        /// <summary>
        /// Reports null on success or an error MessageItem on failure. A ticket without
        /// ClientFilePath counts as success and sends nothing.
        /// </summary>
        private void SaveAllDocumentCoreAsync(DMSOperationTicket ticket, Action<MessageItem?> callback)
        {
            if (string.IsNullOrEmpty(ticket.ClientFilePath))
            {
                callback(null);
                return;
            }

            if (File.Exists(ticket.ClientFilePath) == true)
            {
                // The file is uploaded under the ticket's IDFile, so its content lands in the file
                // slot the metadata save reserved.
                SaveAsync(ticket.IDFile, ticket.ClientFilePath, (Exception? ex, bool saved) => {
                    if (saved == true)
                    { callback(null); return; }

                    // Access-denied and other I/O exceptions both produce the message that the
                    // file is in use by another application. Any other outcome, including the
                    // server answering false with no exception, produces the upload-failed
                    // message.
                    if (ex is UnauthorizedAccessException)
                    { callback(new MessageItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, ticket.ClientFilePath)); return; }

                    if (ex is IOException)
                    { callback(new MessageItem("Non è possibile utilizzare il file \"{0}\" perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, ticket.ClientFilePath)); return; }
                    
                    callback(new MessageItem("Upload del file <{0}> fallito", -1, MessageType.Error, ticket.ClientFilePath));
                });

                return;
            }
            
            // The path is set but no file exists there, so the not-present message is returned
            // without contacting the server.
            callback(new MessageItem("Il file \"{0}\" non è più presente", -1, MessageType.Error, ticket.ClientFilePath));
        }

        /// <summary>
        /// Sends the full ticket list in one request. Both save flows call this only after every
        /// upload has succeeded.
        /// </summary>
        private void CommitDocumentAttachmentAsync(List<DMSOperationTicket> tickets, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CommitDocumentAttachment",
                ItemName = null!,
                Pars = new object[] { tickets },
                Types = new Type[] { typeof(List<DMSOperationTicket>) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Has the same request shape as the commit but calls RollbackDocumentAttachment. Both save
        /// flows run it after an upload failure.
        /// </summary>
        private void RollbackDocumentAttachmentAsync(List<DMSOperationTicket> tickets, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "RollbackDocumentAttachment",
                ItemName = null!,
                Pars = new object[] { tickets },
                Types = new Type[] { typeof(List<DMSOperationTicket>) }
            };

            MakeRPCAsync(rpc, callback);
        }

        public void ReadCompanyDocumentAsync(int idDoc, Action<DMSCompanyDocumentEntity?> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadCompanyDocument",
                ItemName = null!,
                Pars = new object[] { idDoc },
                Types = new Type[] { typeof(int) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// This overload differs from the one above only in its empty Pars and Types, so
        /// ReadCompanyDocument is called with no arguments.
        /// </summary>
        public void ReadCompanyDocumentAsync(Action<DMSCompanyDocumentEntity?> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadCompanyDocument",
                ItemName = null!,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpc, callback);
        }

        public void GetCompanyDocumentMetadataAsync(int idClass, int idDoc, Action<List<DMSCompanyDocumentMetadata>?> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetCompanyDocumentMetadata",
                ItemName = null!,
                Pars = new object[] { idClass, idDoc },
                Types = new Type[] { typeof(int), typeof(int) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Follows the same save, upload, then commit-or-rollback sequence as attachments, with
        /// three differences. It starts when the reply contains OperationTickets rather than when
        /// local documents are Added. It uploads every ticket without filtering by OperationState.
        /// It always answers with the first ResultEntity.
        /// </summary>
        public void SaveCompanyDocumentAsync(DMSCompanyDocumentEntity entity, Action<ResultEntity> callback)
        {
            SaveCompanyDocumentCoreAsync(entity, r => {
                if ((r.MessageList.HasErrors == false) && (r.Data.Contains("OperationTickets")))
                {
                    var operations = r.Data.Get<List<DMSOperationTicket>>("OperationTickets");

                    SaveCompanyDocumentContentAsync(new Stack<DMSOperationTicket>(operations), (MessageList messages) => {
                        // An upload failure rolls back all tickets and returns the first result
                        // with the upload error added. The rollback reply is ignored.
                        if (messages.HasErrors == true)
                        { RollbackDocumentAttachmentAsync(operations, (ResultEntity res) => { r.MessageList.AddRange(messages); callback(r); }); return; }

                        // Commit errors are appended to the first result rather than replacing it,
                        // unlike the attachment flow.
                        CommitDocumentAttachmentAsync(operations, (r2) => {
                            if (r2.MessageList.HasErrors)
                                r.MessageList.AddRange(r2.MessageList);
                            callback(r);
                        });
                    });
                    return;
                }

                callback(r);
            });
        }
        private void SaveCompanyDocumentCoreAsync(DMSCompanyDocumentEntity entity, Action<ResultEntity> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveCompanyDocument",
                ItemName = null!,
                Pars = new object[] { entity },
                Types = new Type[] { typeof(DMSCompanyDocumentEntity) }
            };

            MakeRPCAsync(rpc, callback);
        }

        /// <summary>
        /// Uses the same one-at-a-time upload as SaveAllDocumentAsync and stops at the first
        /// failure with a one-message list.
        /// </summary>
        private void SaveCompanyDocumentContentAsync(Stack<DMSOperationTicket> tickets, Action<MessageList> callback)
        {
            var messages = new MessageList();
            if (tickets.Count == 0)
            { callback(messages); return; }

            SaveAllDocumentCoreAsync(tickets.Pop(), message => { if (message == null) { SaveCompanyDocumentContentAsync(tickets, callback); return; } messages.Add(message); callback(messages); });
        }

        /// <summary>
        /// Unlike the other requests, ItemName is not set here, so it keeps JsonVisionRPC's
        /// default. The reply is passed on as a string.
        /// </summary>
        public void ResetConservationStateAsync(int IdDoc, Action<string> callback)
        {
            var rpc = new JsonVisionRPC
            {
                Service = "DMSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ResetConservationState",
                Pars = new object[] { IdDoc },
                Types = new Type[] { typeof(int) }
            };

            MakeRPCAsync(rpc, callback);
        }
    }
}
