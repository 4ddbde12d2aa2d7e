using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio di base per tutte le Card
    /// </summary>
    public class CardService
    {
        /// <summary>
        /// Crea una traccia di ExportSchema per EngineApplication
        /// </summary>
        public ResultEntity SaveXMLSchema(string itemName, string schemaName, List<ExportProperty> schema, bool checkSchemaName)
        {
            return AppConfigEngine.SaveExportSchema(itemName, schemaName, schema, checkSchemaName);
        }

        /// <summary>
        /// Legge una traccia di ExportSchema per EngineApplication
        /// </summary>
        public List<ExportProperty> ReadXMLSchema(string itemName, string schemaName)
        {
            return AppConfigEngine.ReadExportSchema(itemName, schemaName);
        }

        /// <summary>
        /// Cancella una traccia di ExportSchema per EngineApplication
        /// </summary>
        public ResultEntity DeleteXMLSchema(string itemName, string schemaName)
        {
            return AppConfigEngine.DeleteExportSchema(itemName, schemaName);
        }

        /// <summary>
        /// Restituisce le informazioni dello schema XML richiesto per l'AF
        /// </summary>
        public SchemaDefaultInfos ReadXMLProperties(string itemName)
        {
            return AppConfigEngine.ReadXMLProperties(itemName);
        }

        /// <summary>
        /// Legge la configurazione
        /// </summary>
        public CardConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetCardConfig(itemName);

        }

        /// <summary>
        /// Builds an engine with no entity, for reads, templates, memos, recents and locking. This
        /// overload is not virtual. Only Update goes through the virtual overload, so an override
        /// changes the engine used for updates alone.
        /// </summary>
        protected CardEngineBase CreateCardEngine(string itemName)
        {
            return EngineFactory.CreateCardEngine(itemName, null);
        }
        /// <summary>
        /// Esegue la lettura del Master
        /// </summary>
        public AbstractCardEntity Read(string itemName)
        {
            var hub = CreateCardEngine(itemName);
            return hub.ExecuteRead();

        }
        /// <summary>
        /// Esegue la lettura del dettaglio del Master
        /// </summary>
        public AbstractCardEntity Read(string itemName, object pkValue, bool onlyBrowsing)
        {
            var hub = CreateCardEngine(itemName);
            return hub.ExecuteRead(pkValue, onlyBrowsing);
        }

        /// <summary>
        /// Legge il template
        /// </summary>
        public AbstractCardEntity ReadFromTemplate(string itemName, string templateName)
        {
            var cardEngine = CreateCardEngine(itemName);
            return cardEngine.ExecuteReadFromTemplate(templateName);
        }

        /// <summary>
        /// Legge la nuova entity proveniente dalla entity passata come parametro
        /// </summary>
        public AbstractCardEntity ReadFromEntity(string itemName, object pk)
        {
            var cardEngine = CreateCardEngine(itemName);
            return cardEngine.ExecuteReadFromEntity(pk);
        }

        /// <summary>
        /// Aggiorna il template
        /// </summary>
        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, AbstractCardEntity entity)
        {
            var engine = new TemplateEngine();
            engine.Update(itemName, templateName, TemplateType.Card, category, user, isCompanyTemplate, entity);
        }

        /// <summary>
        /// Eliminazione template
        /// </summary>
        public void DeleteTemplate(string itemName, string templateName)
        {
            var engine = new TemplateEngine();
            engine.Delete(TemplateType.Card, itemName, templateName);
        }

        /// <summary>
        /// Imposta il template passato come default
        /// </summary>
        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            var engine = new TemplateEngine();
            engine.MakeDefaultTemplate(TemplateType.Card, itemName, templateName);
        }

        /// <summary>
        /// Apre il memo e legge il testo
        /// </summary>
        public string ReadMemoField(string itemName, int idMemo)
        {
            var hub = CreateCardEngine(itemName);
            return hub.ReadMemoField(idMemo);
        }

        /// <summary>
        /// Aggiorna la colonna del memo
        /// </summary>
        public int UpdateMemoField(string itemName, object pkValue, int idMemo, string memoValue)
        {
            var hub = CreateCardEngine(itemName);
            return hub.UpdateMemoField(pkValue, idMemo, memoValue);
        }

        public ResultEntity CheckAllowAction(string itemName, CardEntityState entityState, object pkValue, bool lockEntity, string entityLastUpdateStr)
        {
            // entityLastUpdateStr must deserialize to a DateTime. If the result is null or of
            // another type, the cast throws before any check or lock.
            var entityLastUpdate = (DateTime)SerializeHelper.DataContractDeserialize(entityLastUpdateStr);

            var messageList = new MessageList();
            var hub = CreateCardEngine(itemName);
            // The engine adds its own checks to messageList, using the client's last-update time.
            hub.CheckAllowAction(entityState, pkValue, messageList, entityLastUpdate);
            // A lock is attempted only when the checks produce no errors and no warnings.
            // Otherwise the messages come back and no lock is taken.
            if (!messageList.HasErrors && !messageList.HasWarnings)
            {
                if (lockEntity)
                {
                    // pkValue must not be null here, because ToString is called on it directly.
                    // CancelUpdate uses Convert.ToString for the same key.
                    var lockResult = EngineUtility.LockRow(itemName, pkValue.ToString());
                    if (!lockResult.LockAcquired)
                    {
                        // The user name returned with the failed lock fills the {0} placeholder.
                        messageList.Add(new MessageItem("Record impegnato dall'operatore {0}", -1, MessageType.Error, lockResult.UserName));
                        return new ResultEntity(messageList);
                    }
                }
            }
            return new ResultEntity(messageList);
        }

        /// <summary>
        /// Aggiorna l'entity
        /// </summary>
        public ResultEntity Update(string itemName, AbstractCardEntity entity)
        {
            var hub = CreateCardEngine(itemName, entity);
            // Whether the save runs depends on entity.IsValidated after the check, not on the
            // contents of the returned list.
            var scheduleMessageList = hub.ExecuteCheckEntity();
            if (entity.IsValidated)
            {
                var res = hub.ExecuteUpdate();
                if (scheduleMessageList.HasInfos)
                {
                    // Only information messages from the check are copied into the save result.
                    // Check warnings are not carried over when the save goes ahead.
                    res.MessageList.AddRange(scheduleMessageList.Where(a => a.Type == MessageType.Info));
                }
                // Trace logging happens only after ExecuteUpdate returns, and only when both
                // security and the engine's log service are enabled.
                if (UserContextCore.Current.SecurityEnabled && hub.LogServiceEnabled())
                {
                    EngineUtility.TraceLogCardService(itemName, entity);
                }
                return res;
            }
            else
            {
                // The entity is not validated, so nothing is saved and the full check list is
                // returned.
                return new ResultEntity(scheduleMessageList);
            }
        }

        virtual protected CardEngineBase CreateCardEngine(string itemName, AbstractCardEntity entity)
        {
            return EngineFactory.CreateCardEngine(itemName, entity);
        }

        /// <summary>
        /// Ripristina lo stato della riga master dopo un annullamento dell'inserimento/modifica(Pulsante ESC)
        /// </summary>
        public ResultEntity CancelUpdate(string itemName, object pkValue)
        {
            // Only releases the lock, and the result is always empty. Convert.ToString takes a
            // null key without throwing.
            EngineUtility.UnlockRow(itemName, Convert.ToString(pkValue));
            return new ResultEntity();
        }

        /// <summary>
        /// Legge gli elementi recenti
        /// </summary>
        public List<RecentItem> ReadRecentItems(string itemName)
        {
            var hub = CreateCardEngine(itemName);
            return hub.ReadRecents();
        }


        /// <summary>
        /// Esegue il controllo template
        /// </summary>
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            var engine = new TemplateEngine();
            return engine.ValidateTemplateName(itemName, isUserTemplate, TemplateType.Card, name);
        }

        /// <summary>
        /// Imposta il lock dell'elemento corrente
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        public ResultEntity AcquireRecordLock(string itemName, object pkValue)
        {
            var hub = CreateCardEngine(itemName);
            // Locks through the engine, unlike CheckAllowAction, which calls EngineUtility.LockRow
            // directly.
            return hub.AcquireRecordLock(pkValue);
        }
    }
}
