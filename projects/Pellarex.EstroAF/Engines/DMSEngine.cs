/*
 * Stores and reads document attachments through DMSEngineCore, which keeps the document records
 * and, apart from UpdateAttachment's direct SQL, the binary content. Saving a card attachment
 * builds a DMSDocInfo from a file on disk (raw bytes are first written to a temp file) and asks
 * the core to register it. The core returns operation tickets; the file content is uploaded for
 * each uncommitted ticket, and then the whole operation is committed, or rolled back on any
 * exception. Reading rebuilds multi-part files through a temp file. Company documents are saved
 * with their metadata values matched to the class metadata by position.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Has no fields; every public method creates its own DMSEngineCore, so calls share no state
    /// through this object.
    /// </summary>
    public class DMSEngine
    {
        #region Metodi pubblici

        /// <summary>
        /// Salva l'allegato con l'elenco dei documenti specificati nella classe di input, evitando di
        /// cancellare precedenti allegati;
        /// </summary>
        /// <param name="itemName">Entità a cui è associato l'allegato</param>
        /// <param name="cardPKValue">Chiave primaria dell'entà</param>
        /// <param name="filePath">Percorso completo dei file</param>
        public ResultEntity SaveCardAttachment(string itemName, string cardPKValue, string filePath, bool IsPrimary = false)
        {
            var engineCore = new DMSEngineCore();
            // A one-element list; ProcessOperationTicket later reads the content from the original
            // path stored in ClientFilePath.
            var docList = new List<DMSDocInfo>(new DMSDocInfo[] { NewDocInfo(itemName, cardPKValue, filePath, IsPrimary) });
            return SaveCardAttachmentCore(itemName, cardPKValue, engineCore, docList);
        }

        /// <summary>
        /// The bytes are staged in a temp file because NewDocInfo and the part upload both work
        /// from a path; the finally block deletes that file on success or failure and ignores
        /// errors while deleting.
        /// </summary>
        public ResultEntity SaveCardAttachment(string itemName, string cardPKValue, string fileName, byte[] fileContent, bool IsPrimary = false, FeAttachmentType feAttachmentType = FeAttachmentType.NotSet, bool attachToEmailByDefault = false)
        {
            string tempFilePath = null;
            try
            {
                var engineCore = new DMSEngineCore();

                // When an FE attachment type is given, the core is asked to delete any existing
                // document of that type for the card before the new one is added.
                if (feAttachmentType != FeAttachmentType.NotSet)
                {
                    engineCore.DeleteDocumentIfAny(itemName, cardPKValue, feAttachmentType);
                }

                // Path.GetFileName drops any folder part of fileName, so "C:\docs\inv.pdf" becomes
                // "inv.pdf" in the temp folder; an older file with that name is deleted first.
                tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(fileName));
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                File.WriteAllBytes(tempFilePath, fileContent);

                // Must come after WriteAllBytes, since NewDocInfo reads the size from the file on
                // disk.
                var newDocInfo = NewDocInfo(itemName, cardPKValue, tempFilePath, IsPrimary);
                newDocInfo.FeAttachmentType = feAttachmentType;
                newDocInfo.AttachToEmailByDefault = attachToEmailByDefault;

                var docList = new List<DMSDocInfo>(new DMSDocInfo[] { newDocInfo });
                return SaveCardAttachmentCore(itemName, cardPKValue, engineCore, docList);
            }
            finally
            {
                try
                {
                    if (!string.IsNullOrEmpty(tempFilePath) && File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Uploads, link updates and commit run only when SaveDocumentAttachment reports no errors;
        /// otherwise its result is returned as is. Any exception after the tickets are read rolls
        /// them back and is rethrown.
        /// </summary>
        private ResultEntity SaveCardAttachmentCore(string itemName, string cardPKValue, DMSEngineCore engineCore, List<DMSDocInfo> docList)
        {
            var res = engineCore.SaveDocumentAttachment(itemName, cardPKValue, true, docList);

            if (!res.MessageList.HasErrors)
            {

                var operationTickets = res.Data.Get<List<DMSOperationTicket>>("OperationTickets");
                try
                {
                    //Prima salvo la parte binaria del file, poi successivamente il componente
                    //DMS committa i cambiamenti o fa rollback in base all'esito
                    foreach (var ticket in operationTickets.Where(x => x.OperationState == DMSOperationState.Uncommitted))
                    {
                        ProcessOperationTicket(engineCore, ticket);
                    }
                    // Each entry with a client path is matched to the ticket with the same path
                    // and gets the file link and IDs; First throws if no ticket matches. Every
                    // entry then loses its client path and is marked Unchanged.
                    docList.ForEach((x) =>
                    {
                        if (!string.IsNullOrEmpty(x.ClientFilePath))
                        {
                            var ticket = operationTickets.First(a => a.ClientFilePath == x.ClientFilePath);
                            x.FileLink = new DMSDocInfoFileContent() { ID = ticket.IDBound, IDDoc = ticket.IDDoc, IDFile = ticket.IDFile };
                            x.IDDoc = ticket.IDDoc;
                            x.IDClass = ticket.IDClass;
                        }
                        x.ClientFilePath = null;
                        x.State = EntityState.Unchanged;
                    });
                    engineCore.CommitSaveFromCard(operationTickets);
                }
                catch (Exception)
                {
                    engineCore.RollbackSaveFromCard(operationTickets);
                    throw;
                }
            }

            return res;
        }

        /// <summary>
        /// Reads the file part by part and saves each one. The loop bound is the TotalParts of the
        /// part read most recently, so with 3 parts it saves parts 1, 2 and 3 and stops once the
        /// counter reaches 4.
        /// </summary>
        private void ProcessOperationTicket(DMSEngineCore engineCore, DMSOperationTicket ticket)
        {
            int part = 1;
            var binaryFile = BinaryFileEntity.GetFilePart(ticket.ClientFilePath, part);
            while (part <= binaryFile.TotalParts)
            {
                if (engineCore.SaveFile(ticket.IDFile, 1, binaryFile))
                {
                    part += 1;
                    binaryFile = BinaryFileEntity.GetFilePart(ticket.ClientFilePath, part);

                }
                else
                {
                    // A failed save becomes an exception so the caller's catch rolls back the
                    // operation tickets.
                    throw new Exception();
                }
            }
        }

        /// <summary>
        /// "report.final.pdf" gives Name "report.final" and FileExtension "PDF". Size is in
        /// kilobytes, so 2048 bytes gives 2. FileInfo.Length throws if the file does not exist.
        /// </summary>
        private DMSDocInfo NewDocInfo(string itemName, string idLink, string fileName, bool isPrimary)
        {
            var fileInfo = new System.IO.FileInfo(fileName);
            var docInfo = new DMSDocInfo()
            {
                ItemName = itemName,
                IDLink = idLink,
                Name = Path.GetFileNameWithoutExtension(fileInfo.Name),
                FileExtension = fileInfo.Extension.Replace(".", "").ToUpper(),
                Description = null,
                Size = Convert.ToDecimal(fileInfo.Length) / 1024, //In base 1024
                CreationTime = DateTime.Now,
                CreatedBy = Pellarex.EstroAF.UserContext.Current.User,
                State = EntityState.Added,
                ClientFilePath = fileName,
                FileLink = null,
                IsPrimary = isPrimary
            };

            return docInfo;
        }

        /// <summary>
        /// Legge la lista degli allegati dell'entità cardeintit richiesta, restituisce
        /// una lista vuota se non ci sono allegati o se il componente DMS non è abilitato.
        /// </summary>
        /// <param name="itemName">Entität oggetto della relazione</param>
        /// <param name="pk">Chiave della card</param>
        public List<DMSDocInfo> ReadAttachmentList(string itemName, string pk)
        {
            var engineCore = new DMSEngineCore();
            var attachmentList = engineCore.ReadDocumentAttachment(itemName, pk);
            // A null result and a disabled DMS both give an empty list.
            if (attachmentList != null && attachmentList.DMSEnabled)
            {
                return attachmentList.DocInfoList.ToList();
            }
            return new List<DMSDocInfo>();
        }

        /// <summary>
        /// Legge il documento dell'allegato richiesto
        /// </summary>
        public byte[] GetAttachment(DMSDocInfo dmsDoc)
        {
            var engineCore = new DMSEngineCore();
            var file = engineCore.LoadFile(dmsDoc, 1);

            // Parts are numbered from 1, so a one-part file is returned without touching the disk.
            if (file.TotalParts == 1) //Tutto il documento mi sta in un byte[]: lo ritorno immediatamente
            {
                return file.Bytes;
            } 
            else
            {
                var tempFileName = Path.GetTempFileName();
                try
                {
                    // The bound is taken from part 1 before the loop, so later loads cannot change
                    // it; parts 2 to last are written to the same temp file, which is then read
                    // back whole and deleted in finally.
                    int last = file.TotalParts;

                    file.SaveToDisk(tempFileName);

                    for(var i=2; i<=last; i++)
                    {
                        file = engineCore.LoadFile(dmsDoc, i);
                        file.SaveToDisk(tempFileName);
                    }

                    return File.ReadAllBytes(tempFileName);
                }
                finally
                {
                    try
                    {
                        if (File.Exists(tempFileName))
                        {
                            File.Delete(tempFileName);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }
        #endregion

        #region DMS docunenti aziendali/allegati senza metadato

        /// <summary>
        /// No extension defaults to "PDF"; otherwise the dot is dropped and the rest uppercased, so
        /// "scan.tiff" gives "TIFF". The content is sent as a single part 1 with no splitting.
        /// </summary>
        public ResultEntity SaveAttachment(int idClass ,object[] valoreMetadato, string fileDescription, string freeTags, byte[] file, string fileName)
        {
            var engineCore = new DMSEngineCore();


            string documentName = Path.GetFileNameWithoutExtension(fileName);
            string fileExtension = Path.GetExtension(fileName);
            fileExtension = string.IsNullOrWhiteSpace(fileExtension) ? "PDF" : fileExtension.Substring(1).ToUpperInvariant();
            var companydoc = new DMSCompanyDocumentEntity()
            {
                ItemName = "DMSCompanyDocument",
                Description = fileDescription,
                IDLink = null,
                IDDoc = 0,
                FreeTags = freeTags,
                FileExtension = fileExtension,
                Name = documentName,
                Size = Convert.ToDecimal(file.Length) / 1024, //In base 1024
                CreationTime = DateTime.Now,
                CreatedBy = Pellarex.EstroAF.UserContext.Current.User,
                ClientFilePath = fileName,
                FileLink = null,
                IDClass = idClass,
                State = EntityState.Added,
                MetadataList = new List<DMSCompanyDocumentMetadata>() { }
            };
     

            //Cerca metadati
            var metadatoAllegato = engineCore.GetCompanyDocumentMetadataByClass(idClass, companydoc.IDDoc);

            // Values are matched to the class metadata by position: with three metadata items and
            // two values, the third item keeps its own DataValue; values past the last item are
            // ignored. Every item is added to the document either way.
            int i = 0;
            foreach (var item in metadatoAllegato)
            {
                if (i < valoreMetadato.Count()) { 
                    item.DataValue = valoreMetadato[i];
                }
                i += 1;
                companydoc.MetadataList.Add(item);
            }

            var res = engineCore.SaveCompanyDocument(companydoc);
            if (res.MessageList.HasErrors)
            {
                return res;
            }
            var operationTickets = res.Data.Get<List<DMSOperationTicket>>("OperationTickets");
            // Only the first ticket is used, since one document with one file is saved.
            var ticket = operationTickets.First();

            var file_part_1 = new BinaryFileEntity();
            file_part_1.Bytes = file;
            file_part_1.Part = 1;

            try
            {

                // A false result is turned into an exception so the catch rolls back the tickets
                // before rethrowing.
                if (!engineCore.SaveFile(ticket.IDFile, 1, file_part_1))
                {
                    throw new Exception();
                }
                engineCore.CommitSaveFromCard(operationTickets);
            }
            catch (Exception)
            {
                engineCore.RollbackSaveFromCard(operationTickets);
                throw;
            }

            return res;
        }

        /// <summary>
        /// Sostituisce il file corrente dell'allegato con
        /// l'identificativo specificato
        /// </summary>
        /// <param name="idDoc"></param>
        public void UpdateAttachment(int idDoc, byte[] file)
        {
            DataDB db = DataDBFactory.DBCreate();
            var engineCore = new DMSEngineCore();
            DataParameter p = new DataParameter("IDDoc", DataType.Int, idDoc);
            // Takes one file ID linked to the document; top 1 without ORDER BY does not fix which
            // one is chosen when several exist.
            string cmd = "SELECT top 1 f.idfile FROM DMSDocInfo d INNER JOIN DMSDocInfoContenutoFile f ON d.IDDoc = f.IDDoc WHERE d.IDDoc = @IDDoc";
            int idfile = db.ExecuteScalar<int>(cmd, p);
            // The content lives in the file repository database, separate from the DMSDocInfo
            // tables read through db.
            DataDB dbFile = engineCore.GetFileRepositoryDataDB();
            try
            {
              
                DataParameters param = new DataParameters(){
                    new DataParameter("@IDFile", DataType.Int, idfile),
                    new DataParameter("@ContenutoFile", DataType.Binary, file),
                };
                dbFile.ExecuteCommand("UPDATE DMSContenutoFile SET ContenutoFile=@ContenutoFile WHERE IdFile = @IDFile", param);
            }
            catch (Exception)
            {
                // A rollback is attempted only when the repository connection reports an active
                // transaction; the exception is then rethrown.
                if(dbFile.IsTranctionActive)
                {
                    dbFile.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Imposta come primario l'allegato con
        /// l'identificativo specificato
        /// </summary>
        /// <param name="idDoc"></param>
        public void SetPrimaryAttachment(int idDoc)
        {
            // Delegates entirely to the core, which decides how the other attachments of the same
            // item are affected.
            var engineCore = new DMSEngineCore();
            engineCore.SetPrimaryAttachment(idDoc);
        }


        #endregion

        public DMSEngine() { }
    }
}
