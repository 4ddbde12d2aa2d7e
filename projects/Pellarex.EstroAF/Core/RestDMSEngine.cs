/*
 * Exposes document-management operations as REST-facing methods that return JSON strings or raw
 * bytes, each building a fresh DMSEngineCore per call. Attachment listing and download read
 * document info and file parts. Metadata lookup and metadata search first load the DMS search
 * entity and the metadata list, configure the entity, push it back with SetEntity and then run a
 * named action on that same core instance. Saving an attachment goes through the Engines
 * DMSEngine, and its result is trimmed before serialization. Failures surface as exceptions that
 * carry extra debug or info data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    public class RestDMSEngine : RestEngineBase
    {
        public RestDMSEngine(int idTenant, string dbSource, string user, string password)
          : base(idTenant, dbSource, user, password, (ILogHelper)null)
        {
        }

        public RestDMSEngine(Pellarex.EstroAF.UserContext context)
          : base(context, (ILogHelper)null)
        {
        }

        /// <summary>
        /// Returns the item's attachment document info list as a JSON array; a null entity from
        /// ReadDocumentAttachment is reported as an exception rather than as an empty list.
        /// </summary>
        public string ReadAttachmentList(string itemName, string pk)
        {
            DMSEngineCore dmsEngineCore = new DMSEngineCore();
            DMSDocListEntity docListEntity = dmsEngineCore.ReadDocumentAttachment(itemName, pk);
            if (docListEntity != null)
                return JsonHelper.Serialize(docListEntity.DocInfoList.ToList());
            throw new Exception("No data");
        }

        public byte[] GetAttachment(int idDoc)
        {
            DMSEngineCore dmsEngineCore = new DMSEngineCore();
            DMSDocInfo docInfo = dmsEngineCore.GetDocInfo(idDoc);
            // Part numbers start at 1, and a single-part file is returned straight from memory
            // without touching a temporary file.
            BinaryFileEntity binaryFileEntity = dmsEngineCore.LoadFile(docInfo, 1);
            if (binaryFileEntity.TotalParts == 1)
                return binaryFileEntity.Bytes;
            // For multi-part files every part is written to the same temporary file through
            // SaveToDisk, part 1 first and then parts 2 up to the TotalParts read from part 1, and
            // the whole file is read back at the end. For example, TotalParts 3 loads parts 2 and
            // 3 in the loop.
            string tempFileName = Path.GetTempFileName();
            try
            {
                binaryFileEntity.SaveToDisk(tempFileName);
                int totalParts = binaryFileEntity.TotalParts;
                for (int fileNumber = 2; fileNumber <= totalParts; ++fileNumber)
                {
                    binaryFileEntity = dmsEngineCore.LoadFile(docInfo, fileNumber);
                    binaryFileEntity.SaveToDisk(tempFileName);
                }
                return File.ReadAllBytes(tempFileName);
            }
            finally
            {
                // Cleanup runs whether assembly succeeded or threw, and any error from deleting is
                // swallowed so it cannot replace the returned bytes or the original exception.
                try
                {
                    if (File.Exists(tempFileName))
                        File.Delete(tempFileName);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the class tags as JSON, or null when the metadata result has no MetadataList
        /// entry.
        /// </summary>
        public string GetMetadata()
        {
            DMSEngineCore dmsEngineCore = new DMSEngineCore();
            DMSSearchEntity searchEntity = dmsEngineCore.ExecuteReadDMSSearchEntity();
            ResultEntity metadataResult = dmsEngineCore.GetDMSMetadataList();
            if (!metadataResult.Data.Contains("MetadataList"))
                return null;
            searchEntity.MetadataList = metadataResult.Data.Get<List<DMSGroupedMetadataEntity>>("MetadataList");
            // Every metadata group is checked and the mode is set to ByMetadata before SetEntity,
            // so ReadClassTags runs against the full metadata selection.
            searchEntity.MetadataList.ForEach(a => a.IsChecked = true);
            searchEntity.SearchMode = SearchMode.ByMetadata;
            dmsEngineCore.SetEntity(searchEntity);
            ResultEntity classTagsResult = dmsEngineCore.ExecuteAction("ReadClassTags");
            return JsonHelper.Serialize(classTagsResult.Data.Get<List<DMSClassTags>>("ClassTags"));
        }

        public string SearchByMetadata(List<DMSClassTags> searchParameters)
        {
            DMSEngineCore dmsEngineCore = new DMSEngineCore();
            DMSSearchEntity searchEntity = dmsEngineCore.ExecuteReadDMSSearchEntity();
            ResultEntity metadataList = dmsEngineCore.GetDMSMetadataList();
            if (metadataList.Data.Contains("MetadataList"))
            {
                searchEntity.MetadataList = metadataList.Data.Get<List<DMSGroupedMetadataEntity>>("MetadataList");
                searchEntity.ClassTags = searchParameters;
                searchEntity.ClassTags.ForEach(a => a.State = EntityState.Modified);
                // A metadata group is checked only when some search parameter has a Description
                // equal to its Tag. For example, a parameter described Invoice checks the group
                // tagged Invoice, and every other group stays unchecked.
                searchEntity.MetadataList.Where(a => searchParameters.FirstOrDefault(b => b.Description == a.Tag) != null).ToList().ForEach(a => a.IsChecked = true);
                searchEntity.SearchMode = SearchMode.ByMetadata;
                dmsEngineCore.SetEntity(searchEntity);
                // The Refresh result replaces the metadata result in the same variable, so the
                // messages gathered below come from Refresh when it ran and from the metadata
                // lookup otherwise.
                metadataList = dmsEngineCore.ExecuteAction("Refresh");
                if (!metadataList.MessageList.HasErrors)
                {
                    // Refresh hands back the matches as a temp table, whose rows are read with a
                    // plain SELECT through a database object from DataDBFactory.DBCreate and
                    // serialized as DMSDocInfo items.
                    TempTable tempTable = metadataList.Data.Get<TempTable>("DocInfoList");
                    return JsonHelper.Serialize(DataDBFactory.DBCreate().ExecuteRead<List<DMSDocInfo>>("SELECT * FROM " + tempTable.TableName));
                }
            }
            // Reached when MetadataList is missing or Refresh reported errors; each message text
            // becomes one line of the exception's debug data.
            Exception exception = new Exception("Ricerca fallita");
            StringBuilder sb = new StringBuilder();
            Enumerable.ToList<string>(Enumerable.Select<MessageItem, string>(metadataList.MessageList, a => a.Text)).ForEach(a => sb.AppendLine(a));
            exception.AddDebugData(sb.ToString());
            throw exception;
        }

        public string SaveCardAttachment(
          string itemName,
          string pkValue,
          string fileName,
          byte[] fileContent,
          bool isPrimary = false,
          FeAttachmentType feAttachmentType = FeAttachmentType.NotSet,
          bool attachToEmailByDefault = false)
        {
            // A failure is rethrown with a bare throw, which keeps the original stack, after the
            // item name, key, file name and content length (or null) are attached as info.
            try
            {
                Pellarex.EstroAF.Engines.DMSEngine dmsEngine = new Pellarex.EstroAF.Engines.DMSEngine();
                ResultEntity resultEntity = dmsEngine.SaveCardAttachment(itemName, pkValue, fileName, fileContent, isPrimary, feAttachmentType, attachToEmailByDefault);
                this.CleanResultEntity(resultEntity);
                return JsonHelper.Serialize(resultEntity);
            }
            catch (Exception ex)
            {
                ex.AddInfo(nameof(itemName), itemName ?? "null");
                ex.AddInfo(nameof(pkValue), pkValue ?? "null");
                ex.AddInfo(nameof(fileName), fileName ?? "null");
                ex.AddInfo("fileContent.lenght", fileContent == null ? "null" : fileContent.Length.ToString());
                throw;
            }
        }

        /// <summary>
        /// Removes every Data entry whose value is a string starting with ##@@, then adds
        /// NewIDDocList with the IDDoc of each DMSOperationTicket under OperationTickets. For
        /// example, tickets with IDDoc 10 and 11 give [10, 11], and with no OperationTickets key
        /// the list is empty, never null.
        /// </summary>
        private void CleanResultEntity(ResultEntity result)
        {
            // The matching entries are collected into a list first, so Data is not modified while
            // it is being enumerated.
            Enumerable.ToList<KeyValuePair<string, object>>(Enumerable.Where<KeyValuePair<string, object>>(Enumerable.OfType<KeyValuePair<string, object>>(result.Data), a =>
            {
                string str = a.Value as string;
                if (str != null)
                    return str.StartsWith("##@@");
                return false;
            })).ForEach(a => result.Data.Remove(a.Key));
            List<DMSOperationTicket> operationTicketList = result.Data.Contains("OperationTickets") ? (List<DMSOperationTicket>)result.Data["OperationTickets"] : null;
            List<int> intList = operationTicketList == null ? null : Enumerable.ToList<int>(Enumerable.Select<DMSOperationTicket, int>(operationTicketList, o => o.IDDoc));
            if (intList == null)
                intList = new List<int>();
            result.Data.Add("NewIDDocList", intList);
        }
    }
}
