using System.Collections.Generic;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Document management service. Every method works on a new DMSEngineCore.
    /// </summary>
    public class DMSService
    {
        /// <summary>
        /// Recupero un file specifico
        /// </summary>
        /// <param name="idFile"></param>
        /// <param name="part"></param>
        /// <returns></returns>
        public BinaryFileEntity Load(int idFile, int part)
        {
            return new DMSEngineCore().LoadFile(idFile, part);
        }

        /// <summary>
        /// Metodo per recuperare un file subito dai parametri contenuti in un oggetto documentinfo
        /// </summary>
        /// <param name="document"></param>
        /// <param name="part"></param>
        /// <returns></returns>
        public BinaryFileEntity Load(DMSDocInfo document, int part)
        {
            // Overload that loads by the fields of a DMSDocInfo instead of a file id.
            return new DMSEngineCore().LoadFile(document, part);
        }

        /// <summary>
        /// Salvo un file
        /// </summary>
        /// <param name="binaryFile"></param>
        public bool Save(int idFile, int version, BinaryFileEntity binaryFile)
        {
            return new DMSEngineCore().SaveFile(idFile, version, binaryFile);
        }

        /// <summary>
        /// Inserisco nuovi documenti in una scheda di un'app attraverso control. Se specificato forza non
        /// solo l'upload dei file ma anche l'aggiornamento dei metadati
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="idLink"></param>
        /// <param name="forceUpdateMetadata"></param>
        /// <param name="docList"></param>
        /// <returns></returns>
        public ResultEntity SaveDocumentAttachment(string itemName, string idLink, bool forceUpdateMetadata, List<DMSDocInfo> docList)
        {
            return new DMSEngineCore().SaveDocumentAttachment(itemName, idLink, forceUpdateMetadata, docList);
        }

        /// <summary>
        /// Recupero documenti con chiave master/detail (usato per control)
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="idLink"></param>
        /// <returns></returns>
        public DMSDocListEntity ReadDocumentAttachment(string itemName, string idLink)
        {
            return new DMSEngineCore().ReadDocumentAttachment(itemName, idLink);
        }

        /// <summary>
        /// Metodo per la commit delle attività di chunk upload
        /// </summary>
        /// <param name="tickets"></param>
        /// <returns></returns>
        public ResultEntity CommitDocumentAttachment(List<DMSOperationTicket> tickets)
        {
            // Commits the chunked uploads identified by the tickets. RollbackDocumentAttachment is
            // the counterpart that takes the same tickets.
            return new DMSEngineCore().CommitSaveFromCard(tickets);
        }

        public ResultEntity RollbackDocumentAttachment(List<DMSOperationTicket> tickets)
        {
            return new DMSEngineCore().RollbackSaveFromCard(tickets);
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <returns></returns>
        public DMSSearchEntity ReadDMSSearchEntity()
        {
            return new DMSEngineCore().ExecuteReadDMSSearchEntity();
        }

        public ResultEntity ExecuteAction(string actionName, DMSSearchEntity entity)
        {
            try
            {
                DMSEngineCore engine = new DMSEngineCore();
                // The entity has to be set before ExecuteAction, because the engine is built
                // without it.
                engine.SetEntity(entity);
                return engine.ExecuteAction(actionName);
            }
            catch (Exception ex)
            {
                // On failure, temp-table rows added for this entity are rolled back and the
                // original exception is rethrown.
                TempTableEngine.RollbackAddNew(entity);
                throw;
            }
        }

        /// <summary>
        /// Lettura da template
        /// </summary>
        /// <returns></returns>
        public DMSSearchEntity ReadFromTemplate(string templateName)
        {
            return new DMSEngineCore().ExecuteReadFromTemplate(templateName);
        }

        /// <summary>
        /// Salvo il template
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="entity"></param>
        public void UpdateTemplate(string templateName, string category, string user, bool isCompanyTemplate, DMSSearchEntity entity)
        {
            // DocInfoList is cleared so the template keeps only the search criteria. The caller's
            // entity comes back with it set to null.
            entity.DocInfoList = null;
            // All DMS search templates share the fixed item name "DMSSearch". DeleteTemplate and
            // ValidateTemplateName use the same name, so all three must stay in step.
            new TemplateEngine().Update("DMSSearch", templateName, TemplateType.DMSSearch, category, user, isCompanyTemplate, entity);
        }

        /// <summary>
        /// Cancello il template
        /// </summary>
        /// <param name="templateName"></param>
        public void DeleteTemplate(string templateName)
        {
            new TemplateEngine().Delete(TemplateType.DMSSearch, "DMSSearch", templateName);
        }

        public List<DMSDocInfoMetadata> GetDocInfoMetadata(int idDoc)
        {
            return new DMSEngineCore().GetDocInfoMetadata(idDoc);
        }

        public ResultEntity GetMetadataList()
        {
            return new DMSEngineCore().GetDMSMetadataList();
        }


        public DMSCompanyDocumentEntity ReadCompanyDocument()
        {
            return new DMSEngineCore().ReadCompanyDocument(0);
        }

        public DMSCompanyDocumentEntity ReadCompanyDocument(int idDoc)
        {
            return new DMSEngineCore().ReadCompanyDocument(idDoc);
        }

        public List<DMSCompanyDocumentMetadata> GetCompanyDocumentMetadata(int idClass, int idDoc)
        {
            return new DMSEngineCore().GetCompanyDocumentMetadataByClass(idClass, idDoc);
        }

        public ResultEntity SaveCompanyDocument(DMSCompanyDocumentEntity entity)
        {
            return new DMSEngineCore().SaveCompanyDocument(entity);
        }

        /// <summary>
        /// Chiamato dal frontend tramite Webservice per validare il nome in ingresso
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ResultEntity ValidateTemplateName(string name, bool isUserTemplate)
        {
            // Same fixed item name as UpdateTemplate. Note that isUserTemplate comes before the
            // type in the engine call.
            return new TemplateEngine().ValidateTemplateName("DMSSearch", isUserTemplate, TemplateType.DMSSearch, name);
        }

        public string ResetConservationState(int IdDoc)
        {
            return new DMSEngineCore().ResetConservationState(IdDoc);
        }
    }
}
