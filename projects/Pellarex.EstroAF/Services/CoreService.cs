/*
 * Gathers grid configuration, entity data info reads, Excel export, mail, scripting and designer
 * operations, cache clearing and private-cloud setup behind one facade. Most public methods pass
 * their arguments unchanged to an engine. Nearly every call creates a new CoreEngine,
 * CoreScriptEngine or MinoTroFactory and drops it after that one call. The class therefore keeps
 * no state between calls; any shared state lives in those engines or in the static
 * AppConfigEngine. Only GridExcelExport, ClearCache and MailRead add logic of their own:
 * GridExcelExport picks an export overload from the deserialized type, ClearCache merges results
 * from two cache clears, and MailRead chooses the engine that builds a mail.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Metodi per la gestione della griglie e della visualizzazioni righe utete/gruppo di utenze
    /// </summary>
    /// 
    public class CoreService
    {
        /// <summary>
        /// Metodo che ritorna le configurazioni di tutte le griglie presenti nel programma
        /// </summary>
        /// <returns></returns>
        public List<UserGridDefinitions> ESCodeGetAllBrowserCustomization()
        {
            // Static call, with no engine instance: every grid definition comes from
            // AppConfigEngine, whose cache is shared by all callers and is emptied by ClearCache
            // below.
            return AppConfigEngine.GetAllCodeUserGridDefinitions();
        }

        /// <summary>
        /// Definisce la modifica di default della griglia valida per tutti gli utenti
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public UserGridDefinitions ESCodeGetBrowserCustomizationAsync(string viewName)
        {
            // Despite the Async suffix this runs synchronously and returns the definition
            // directly, looked up by viewName through the same static AppConfigEngine as the
            // method above.
            return AppConfigEngine.GetCodeUserGridDefinitions(viewName);
        }

        /// <summary>
        /// Funzione di basso livello che esegue un'estrazione dati da un datasource ed esporta il risultato su file excel
        /// </summary>
        /// <remarks>La funzione escula contestualmente eventuali funzioni di calcolo delel colonne aventi funzione di Aggregazione</remarks>
        /// <param name="title">Titolo da dare al documento Excel</param>
        /// <param name="serializedList">Elenco serializzato dei dati da esportare</param>
        /// <param name="enumDefinitions">Elenco delle enumerazioni utilizzate nella griglia (ex. [Attivo] - {'1','Si'},{'0','No'}</param>
        /// <param name="maxRowNumber">Numero massimo di righe da esportare su exccel, se questo parametro è 0, viene presa la configurazione applicativa</param>
        /// <param name="excelTemplateName">Nome del template da applicare all'export excel, se non indicato non viene applicato alcun template</param>
        /// <returns>Un BinaryResult (name,content) con il file excel generato</returns>
        public BinaryResultEntity GridExcelExport(string title, string serializedList, string columnDefinitions,
            Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber, string excelTemplateName,
            DataParameters filters)
        {
            // The payload is a DataContract-serialized object, and its runtime type, not a
            // separate flag, decides which export path runs below.
            object objDeserialized = SerializeHelper.DataContractDeserialize(serializedList);
            // Both casts use as, so an object of neither type leaves both variables null instead
            // of throwing; the list overload is then called with a null list.
            IList list = objDeserialized as IList;
            IPagedData pagedData = objDeserialized as IPagedData;

            // A new export engine per call, so two concurrent exports never share engine state
            // through this class.
            ExcelExportEngine engine = new ExcelExportEngine();
            ExcelExportResult package = null;
            // Paged data takes priority, so an object implementing both IList and IPagedData goes
            // through the paged overload. The two CreatePackage overloads take maxRowNumber in
            // different argument positions, so each call must keep its own order.
            if (pagedData != null)
                package = engine.CreatePackage(title, pagedData, columnDefinitions, enumDefinitions, maxRowNumber, excelTemplateName, filters);
            else
                package = engine.CreatePackage(title, list, columnDefinitions, enumDefinitions, excelTemplateName, filters, maxRowNumber);

            // The result is built from the generated file's path. Because the file is deleted on
            // the next line, anything the result needs from the file must already be read during
            // construction.
            var ret = new BinaryResultEntity(package.FileName);
            // Removes the temporary workbook so repeated exports do not pile up files on the
            // server; if the delete throws, the exception propagates and no result is returned
            // even though the export succeeded.
            File.Delete(package.FileName);

            // MoreRowsToExport comes from the export engine. When it is set, the file is still
            // returned, and a warning is appended saying fewer rows were exported than the list
            // shows on screen.
            if (package.MoreRowsToExport)
            {
                // Code -1 and MessageType.Warning keep this from counting as an error, so a caller
                // checking only for errors still treats the export as successful.
                ret.MessageList.Add(new MessageItem("Il numero di righe esportate è inferiore al numero di righe dell'elenco a video", -1, MessageType.Warning));
            }

            return ret;
        }

        /// <summary>
        /// Ritorna i dati di configuraizone di una elenco quale le colonne
        /// </summary>
        /// <returns></returns>
        [System.Obsolete]
        public UserGridDefinitions GetColumnDefinition(string itemName)
        {
            // Obsolete; a fresh CoreEngine returns the column definition for itemName unchanged.
            return new CoreEngine().GetColumnDefinition(itemName);
        }

        /// <summary>
        /// Salva le modifiche effettuate dall'utente ad un determinato elenco
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        [System.Obsolete]
        public ResultEntity SaveColumnDefinition(string itemName, SaveColumnDefinitions saveColumnDefinitionParams)
        {
            // Obsolete; the caller's save parameters go to CoreEngine together with itemName, and
            // its ResultEntity is returned as is.
            return new CoreEngine().SaveColumnDefinition(itemName, saveColumnDefinitionParams);
        }

        /// <summary>
        /// Cancella gli aggiornamenti utente ad una determinata colonna
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="propertyName"></param>
        public ResultEntity ClearColumnDefinition(string itemName, string propertyName, string userName)
        {
            // Not marked obsolete, unlike its neighbours. userName is passed explicitly, so the
            // caller, not any context held here, decides whose column changes are cleared.
            return new CoreEngine().ClearColumnDefinition(itemName, propertyName, userName);
        }        

        /// <summary>
        /// Definisce la logica per la lettura della configurazione della griglia
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        [System.Obsolete]
        public ResultEntity ReadDataListDefinition(string itemName)
        {
            // Obsolete; reads the list configuration for itemName and wraps it in a ResultEntity
            // rather than returning a typed object.
            return new CoreEngine().ReadDataListDefinition(itemName);
        }

        /// <summary>
        /// Definisce la logica per il salvattaggio della configurazione della griglia
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        [System.Obsolete]
        public ResultEntity SaveDataListDefinition(string itemName, DataListConfigurationEntity entity)
        {
            // Obsolete counterpart of ReadDataListDefinition; the configuration entity is
            // forwarded as given.
            return new CoreEngine().SaveDataListDefinition(itemName, entity);
        }
        /// <summary>
        /// Definisce la logica per la lettura della configurazione della griglia
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public Dictionary<string, UserGridDefinitions> GetUserGridSettings(string itemName, string propertyPath)
        {
            // The summary mentions only itemName, but propertyPath is forwarded too. The
            // string-keyed dictionary is built entirely by CoreEngine.
            return new CoreEngine().GetUserGridSettings(itemName, propertyPath);
        }

        /// <summary>
        /// Reads the conditional-format rules attached to one property path of a grid, grouped as
        /// lists in a string-keyed dictionary; all the work happens in CoreEngine.
        /// </summary>
        public Dictionary<string, List<UserFormatCondition>> GetUserFormatConditionsByPropertyPath(string itemName, string propertyPath)
        {
            return new CoreEngine().GetUserFormatConditionsByPropertyPath(itemName, propertyPath);
        }

        /// <summary>
        /// Target users and conditions travel together in one call. The returned list comes from
        /// CoreEngine, so callers should take it rather than assume their input was stored
        /// unchanged.
        /// </summary>
        public List<UserFormatCondition> SaveFormatCondition(string itemName, string propertyPath, List<string> userList, List<UserFormatCondition> conditions)
        {
            return new CoreEngine().SaveFormatCondition(itemName, propertyPath, userList, conditions);
        }

        /// <summary>
        /// Il punto di ingresso è EntityDataInfo.SignalRead(AbstractBindableEntity entity)
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public EntityDataInfoBase EDIRead(string entityName, DataParameters parameters)
        {
            // Reads one entity data info by name with DataParameters. The result is typed as the
            // base class, so callers that need a specific type use GetEntityDataInfo<T> instead.
            return new MinoTroFactory().GetEntityDataInfo<EntityDataInfoBase>(entityName, parameters);
        }

        /// <summary>
        /// Same read as above with a GenericParamEntity; the compiler picks between the two
        /// overloads from the static type of the second argument.
        /// </summary>
        public EntityDataInfoBase EDIRead(string entityName, GenericParamEntity paramEntity )
        {
            return new MinoTroFactory().GetEntityDataInfo<EntityDataInfoBase>(entityName, paramEntity);
        }

        /// <summary>
        /// Metodo per servire Wcf nella gestione di array
        /// </summary>
        public T[] WCFEDIReadList<T>(string entityName, DataParameters parameters) where T : EntityDataInfoBase
        {
            // Returns an array rather than a list; T is fixed by the caller, constrained to
            // EntityDataInfoBase, and the factory performs the typed lookup.
            return new MinoTroFactory().GetEntityDataInfoArray<T>(entityName, parameters);
        }

        /// <summary>
        /// Punto di ingresso per la funzione VB GetEntityDataInfo (con tipizzazione)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entityName"></param>
        /// <param name="ediParam"></param>
        /// <returns></returns>
        public T GetEntityDataInfo<T>(string entityName, GenericParamEntity ediParam) where T : EntityDataInfoBase
        {
            // Typed counterpart of EDIRead: the factory builds the result as T directly, so the
            // caller needs no cast.
            return new MinoTroFactory().GetEntityDataInfo<T>(entityName, ediParam);
        }
        
        /// <summary>
        /// Array di EntityDataInfo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entityName"></param>
        /// <param name="ediParam"></param>
        /// <returns></returns>
        public T[] GetEntityDataInfoArray<T>(string entityName, GenericParamEntity ediParam) where T : EntityDataInfoBase
        {
            // Public array read with a GenericParamEntity; the EDIReadList overload with the same
            // parameter type reaches it with T fixed to EntityDataInfoBase.
            return new MinoTroFactory().GetEntityDataInfoArray<T>(entityName, ediParam);
        }

        /// <summary>
        /// Array di EntityDataInfo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entityName"></param>
        /// <param name="ediParam"></param>
        /// <returns></returns>
        private T[] GetEntityDataInfoArray<T>(string entityName, DataParameters ediParam) where T : EntityDataInfoBase
        {
            // Private twin of the method above, taking DataParameters instead; within this file it
            // is reached from the matching EDIReadList overload.
            return new MinoTroFactory().GetEntityDataInfoArray<T>(entityName, ediParam);
        }

        /// <summary>
        /// Binds to the public GenericParamEntity overload of GetEntityDataInfoArray with T set to
        /// EntityDataInfoBase.
        /// </summary>
        public EntityDataInfoBase[] EDIReadList(string entityName, GenericParamEntity ediParam)
        {
            return GetEntityDataInfoArray<EntityDataInfoBase>(entityName, ediParam);
        }

        /// <summary>
        /// Array di EntityDataInfo
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="ediParam"></param>
        /// <returns></returns>
        public EntityDataInfoBase[] EDIReadList(string entityName, DataParameters ediParam)
        {
            // Binds to the private DataParameters overload; both EDIReadList overloads end in
            // MinoTroFactory.GetEntityDataInfoArray.
            return GetEntityDataInfoArray<EntityDataInfoBase>(entityName, ediParam);
        }

        /// <summary>
        /// Svuota la cache del server
        /// </summary>
        /// <returns></returns>
        public ResultEntity ClearCache()
        {
            // Starts empty, so a fully successful clear returns a result with no messages.
            ResultEntity ret = new ResultEntity();

            try
            {
                // The entity data info cache is cleared first. Its messages are copied only when
                // they include errors, so warnings or information from the factory are dropped.
                ResultEntity ediResult = new MinoTroFactory().ClearEDICache();
                if (ediResult.MessageList.HasErrors)
                    ret.MessageList.AddRange(ediResult.MessageList);

                // Runs even when the step above reported errors, because those come back as
                // messages, not exceptions. It is skipped only if the first step throws.
                AppConfigEngine.ClearCache();
            }
            catch (Exception)
            {
                // Any exception from either step is swallowed and replaced by one generic error
                // with code -1. The caller learns of the failure only through MessageList and
                // never sees the exception itself.
                ret.MessageList.Add(new MessageItem("Un errore imprevisto ha interrotta la pulizia della cache, si consiglia di eseguire nuovamente il login", -1, MessageType.Error));
            }

            return ret;
        }

        /// <summary>
        /// Invia una mail
        /// </summary>
        /// <param name="entity"></param>
        public ResultEntity MailSend(EMailEntity entity)
        {
            // Sending is entirely up to CoreEngine.SendEMail; success or failure comes back in the
            // returned ResultEntity.
            return new CoreEngine().SendEMail(entity);
        }
        
        /// <summary>
        /// Legge la mail di un item a partire dal template
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="entity"></param>
        /// <param name="idTemplate">
        /// E' l'IdTemplate del template di email sul database. 
        /// E' un valore opzionale che se <= 0 significa che si tratta di un Template Vecchio Stile (come le riconciliazioni).
        /// In quel caso il template deve essere definito nel file XML
        /// </param>
        /// <returns></returns>
        public EMailEntity MailRead(string itemName, AbstractBindableEntity entity = null, int idTemplate = 0)
        {
            // Typed as the shared base so that either branch can assign it; only ExecuteGetMail
            // from that base is used afterwards.
            CommonBusinessBase engine = null;

            // Si tratta di un caso impossibile visto che dmscompanydocument non è una card o un report
            if (!string.IsNullOrEmpty(itemName) && itemName.ToLower() == "dmscompanydocument")
            {
                // The name is compared after ToLower, so any casing selects DMSEngineCore. The
                // emptiness test runs first, so a null itemName never reaches ToLower.
                engine = new DMSEngineCore();
            }
            else
            {
                // Every other name, including null or empty ones, goes to EngineFactory together
                // with the entity; ExecuteGetMail is then called on whatever the factory returns.
                engine = EngineFactory.CreateEngine<CommonBusinessBase>(itemName, entity);
            }

            // idTemplate and entity pass through unchanged. With the default idTemplate of 0, the
            // engine takes the path documented for values <= 0.
            return engine.ExecuteGetMail(idTemplate, entity);
        }

        /// <summary>
        /// Legge un allegato
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public BinaryFileEntity ReadTemplateAttachment(TemplateEMailFile entity)
        {
            // The template attachment entity is forwarded as given, and its content comes back as
            // a BinaryFileEntity.
            return new CoreEngine().ReadTemplateAttachment(entity);
        }

        /// <summary>
        /// Importazione del file Xml nel database con i dati del conto
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity XmlImport(XmlImportExportEntity entity)
        {
            // The whole import entity goes to CoreEngine in one call; any outcome is reported
            // through the ResultEntity.
            return new CoreEngine().XmlImport(entity);
        }

		/// <summary>
		/// Salva log errori
		/// </summary>
		/// <returns></returns>
		public void SaveServerError(string service, string operationName, Exception ex)
		{
			// There is no try/catch here, so a failure while storing the error reaches the caller
			// instead of being hidden.
			new CoreEngine().SaveServerError(service, operationName, ex);
		}

		/// <summary>
		/// Ritorna la gerarchia di un determinato itemName
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="pkValue"></param>
		/// <returns></returns>
		public HierarchyEntity GetHierarchyEntity(string itemName, object pkValue)
        {
            // pkValue is typed object, so a key of any type can be forwarded; CoreEngine
            // interprets it for the given itemName.
            return new CoreEngine().GetHierarchyEntity(itemName, pkValue);
        }

        #region PagerEngine: Range Condition

        /// <summary>
        /// Elabora tutti le righe contenute nella pagedData per calcolare tutti i Range
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="key"></param>
        /// <param name="pagedDataRangeConditionType"></param>
        /// <param name="rowType"></param>
        /// <param name="properties"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        public List<RangeConditionBound> CalculateRangeCondition(string itemName, string key, RangeConditionPagedData pagedDataRangeConditionType, String rowType, List<String> properties, DataParameters filters)
        {
            // The public name differs from the engine method, CalculateRangeConditionBounds; all
            // six arguments are passed in the same order.
            return new CoreEngine().CalculateRangeConditionBounds(itemName, key, pagedDataRangeConditionType, rowType, properties, filters);
        }
        #endregion

        #region Document Navigation

        /// <summary>
        /// Metodo generico per la navigazione documentale
        /// </summary>
        /// <param name="itemName">Iteme un corso di utilizzo</param>
        /// <param name="entity">Entità di navigazione documentale</param>
        /// <returns></returns>
        public ResultEntity ReadDocumentNavigation(string itemName, AbstractDocumentNavigationEntity entity)
        {
            // Each call builds a new CoreEngine, so this read leaves nothing behind in this class
            // for ReadDocumentDetail; the caller must supply itemName and entity again.
            return new CoreEngine().ReadDocumentNavigation(itemName, entity);
        }

        /// <summary>
        /// Metodo generico per lo scarico del dettaglio dei documenti di cui è stata effettuata la lettura .
        /// </summary>
        /// <param name="itemName">Item la cui interfaccia di navigazione documentale ha effettuato la lettura.</param>
        /// <param name="entity">Entità di navigazione documentale richiesta in lettura.</param>
        /// <returns>Card desiderate.</returns>
        public ResultEntity ReadDocumentDetail(string itemName, AbstractDocumentNavigationEntity entity)
        {
            // Works from the same itemName and navigation entity that were passed to
            // ReadDocumentNavigation, and returns the cards inside a ResultEntity.
            return new CoreEngine().ReadDocumentDetail(itemName, entity);
        }

        #endregion

        #region SendBaseMail

        /// <summary>
        /// Manda un base mail
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachmentFileName"></param>
        /// <param name="attachmentFileContent"></param>
        /// <returns></returns>
        public ResultEntity SendBaseMail(string receiver, string subject, string body, string attachmentFileName, byte[] attachmentFileContent)
        {
            // The attachment name and content travel as separate arguments, and CoreEngine
            // receives them exactly as given, nulls included.
            return new CoreEngine().SendBaseMail(receiver, subject, body, attachmentFileName, attachmentFileContent);
        }
        #endregion

        #region Scripting

        /// <summary>
        /// Aggiorno stampa, card o wizard
        /// </summary>
        public ResultEntity ScriptSave(string itemName, ScriptEditorDefinition scriptResult)
        {
            // Script and designer operations go through CoreScriptEngine, a separate engine from
            // CoreEngine, created per call like the others.
            return new CoreScriptEngine().ScriptSave(itemName, scriptResult);
        }
        /// <summary>
        /// Legge i dati sulla base del DataSource impostato nella window caricata
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public ScriptSQLEditorResult GetSQLEditorResult(string sql, int timeout)
        {
            // The SQL text is forwarded as written, together with the timeout, and the outcome is
            // wrapped in a ScriptSQLEditorResult.
            return new CoreScriptEngine().GetSQLEditorResult(sql, timeout);
        }
        /// <summary>
        /// Legge i dati sulla base del DataSource impostato nella window caricata
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string sql, int timeout)
        {
            // Same inputs as GetSQLEditorResult, but the raw DataTable is returned.
            return new CoreScriptEngine().GetDataTable(sql, timeout);
        }

        /// <summary>
        /// Legge i dati sulla base del DataSource impostato nella window caricata
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public DataTable GetDataTableWithParameters(string sql, DataParameters parameters, int timeout)
        {
            // Parameterised variant: values travel in DataParameters next to the SQL instead of
            // being written into its text.
            return new CoreScriptEngine().GetDataTableWithParameters(sql, parameters, timeout);
        }

        /// <summary>
        /// Aggiorna i dati sulla base del DataSource impostato nella window caricata
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="sql"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public ResultEntity UpdateDataTable(DataTable dt, string sql, int timeout)
        {
            // The edited table, the SQL that describes it and the timeout are forwarded together;
            // the outcome comes back as a ResultEntity.
            return new CoreScriptEngine().UpdateDataTable(dt, sql, timeout);
        }

        /// <summary>
        /// Esegue una stored procedure
        /// </summary>
        /// <param name="storedProcedure"></param>
        /// <param name="parameters"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public ResultEntity ExecuteSP(string storedProcedure, DataParameters parameters, int timeout)
        {
            // The procedure name, parameters and timeout go to CoreScriptEngine; results and
            // errors come back in the ResultEntity.
            return new CoreScriptEngine().ExecuteSP(storedProcedure, parameters, timeout);
        }

        /// <summary>
        /// Esegue uno script sql su database
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public ResultEntity ExecuteCommand(string sql, DataParameters parameters, int timeout)
        {
            // Like ExecuteSP, but for a SQL command text instead of a stored procedure name.
            return new CoreScriptEngine().ExecuteCommand(sql, parameters, timeout);
        }

        /// <summary>
        /// Legge l'elenco dei nomi viste
        /// </summary>
        /// <returns></returns>
        public List<ViewNameEntity> ReadViewNames()
        {
            // ReadViewNames and UpdateViewNames form a read, edit and save pair over the same
            // List<ViewNameEntity> type.
            return new CoreScriptEngine().ReadViewNames();
        }

        /// <summary>
        /// Salva le viste modificate tramite designer
        /// </summary>
        /// <param name="viewNameList"></param>
        /// <returns></returns>
        public ResultEntity UpdateViewNames(List<ViewNameEntity> viewNameList)
        {
            // The whole edited list is sent in one call rather than one view at a time.
            return new CoreScriptEngine().UpdateViewNames(viewNameList);
        }

        /// <summary>
        /// Legge la sql standard di una view
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="listName"></param>
        /// <returns></returns>
        public ResultEntity GetViewNameStandardSQL(string viewName, string listName)
        {
            // Takes both a view name and a list name, and returns the standard SQL inside a
            // ResultEntity rather than as a plain string.
            return new CoreScriptEngine().GetViewNameStandardSQL(viewName, listName);
        }

        /// <summary>
        /// Salva le enumerazioni modificate tramite designer
        /// </summary>
        /// <param name="enumEntities"></param>
        /// <returns></returns>
        public ResultEntity UpdateEnumNames(List<EnumEntity> enumEntities)
        {
            // The enumerations edited in the designer are sent as a list in one call.
            return new CoreScriptEngine().UpdateEnumNames(enumEntities);
        }

        /// <summary>
        /// Ritorna l'elenco di tutti i timeout menuitem per l'applicazione in running
        /// </summary>
        /// <returns></returns>
        public List<MenuItemTimeout> GetAllMenuItemTimeout()
        {
            // Goes through CoreEngine rather than CoreScriptEngine, like ReadCardList below.
            return new CoreEngine().GetAllMenuItemTimeout();
        }

        /// <summary>
        /// Ritorna l'elenco delle cards
        /// </summary>
        /// <returns></returns>
        public List<CardItemEntity> ReadCardList()
        {
            // A fresh CoreEngine reads the card list on each call.
            return new CoreEngine().ReadCardList();
        }

        /// <summary>
        /// Ritorna l'elenco delle modal
        /// </summary>
        /// <returns></returns>
        public List<MenuItemEntity> ReadModalItems()
        {
            // ReadModalItems and UpdateModalItem pair over MenuItemEntity, one reading the list
            // and the other saving a single item.
            return new CoreScriptEngine().ReadModalItems();
        }

        /// <summary>
        /// Scoda e salva le modifiche
        /// </summary>
        /// <param name="modalItem"></param>
        /// <returns></returns>
        public ResultEntity UpdateModalItem(MenuItemEntity modalItem)
        {
            // A single modal item is saved per call.
            return new CoreScriptEngine().UpdateModalItem(modalItem);
        }

        /// <summary>
        /// Lists the database tables; the result is wrapped in a ResultEntity, so callers read it
        /// from there.
        /// </summary>
        public ResultEntity ReadDBStrunctInfoGetTables()
        {
            return new CoreEngine().ReadDBStrunctInfoGetTables();
        }

        /// <summary>
        /// Companion of ReadDBStrunctInfoGetTables: takes a table name and returns that table's
        /// columns in a ResultEntity.
        /// </summary>
        public ResultEntity ReadDBStrunctInfoGetColumns(string tableName)
        {
            return new CoreEngine().ReadDBStrunctInfoGetColumns(tableName);
        }

        /// <summary>
        /// Cerca e legge tutti i moduli vbs
        /// </summary>
        /// <returns></returns>
        public List<ModuleVBScriptEntity> ReadModulesVBScript()
        {
            // Module list and module bodies come from separate calls; ReadModulesVBScriptBody
            // returns one module's text by name.
            return new CoreScriptEngine().ReadModulesVBScript();
        }
        /// <summary>
        /// Prende il contenuto di un modulo VBScrip
        /// </summary>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        public string ReadModulesVBScriptBody(string moduleName)
        {
            // Returns the module body as a plain string, not wrapped in a ResultEntity.
            return new CoreScriptEngine().ReadModulesVBScriptBody(moduleName);
        }

        /// <summary>
        /// Riscrive un file VBScript con i contenuti modificati
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity UpdateModuleVBScript(ModuleVBScriptEntity entity)
        {
            // The edited module entity is forwarded whole to CoreScriptEngine.
            return new CoreScriptEngine().UpdateModuleVBScript(entity);
        }

        /// <summary>
        /// Restituisce la lista di menu elencati in ScriptCardMenu.xml
        /// </summary>
        /// <returns></returns>
        public List<ScriptCardMenuItemEntity> ReadScriptCardItems()
        {
            // Read half of the script card pair; SaveScriptCardItem writes a single item back.
            return new CoreScriptEngine().ReadScriptCardItems();
        }
        /// <summary>
        /// Salva la card script sul ScriptCardMenu.xml
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity SaveScriptCardItem(ScriptCardMenuItemEntity entity)
        {
            // Saves a single script card entity per call.
            return new CoreScriptEngine().SaveScriptCardItem(entity);
        }
        /// <summary>
        /// Cerca nella cartella Facility\Reports tutti gli xml degli Item generici (i vecchi)
        /// </summary>
        /// <returns></returns>
        public List<ScriptReportMenuItemEntity> ReadScriptReportItems()
        {
            // Read half of the script report pair; SaveScriptReportItem writes a single item back.
            return new CoreScriptEngine().ReadScriptReportItems();
        }
        /// <summary>
        /// Salva sia il file Xml che il file mnu relativo
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity SaveScriptReportItem(ScriptReportMenuItemEntity entity)
        {
            // Saves a single script report entity per call.
            return new CoreScriptEngine().SaveScriptReportItem(entity);
        }
        /// <summary>
        /// Legge tutto il ScriptTree.mnu e lo ritorna in una struttura di tipo List<MenuItemConfig>
        /// per costruire l'albero del sapphire_ide
        /// </summary>
        /// <returns></returns>
        public List<MenuItemConfig> ReadScriptFolderTree()
        {
            // The folder tree comes back as a List<MenuItemConfig> built by CoreScriptEngine.
            return new CoreScriptEngine().ReadScriptFolderTree();
        }
        /// <summary>
        /// Controlla la lista dei parametri e con quella cambia la scriptcard
        /// </summary>
        /// <param name="scriptFieldParameters"></param>
        /// <returns></returns>
        public ResultEntity CheckScriptFieldParameters(List<ScriptFieldParameter> scriptFieldParameters)
        {
            // The whole parameter list is checked in one call, and the outcome is a ResultEntity.
            return new CoreScriptEngine().CheckScriptFieldParameters(scriptFieldParameters);
        }

        #endregion

        /// <summary>
        /// Upload file di grandi dimensioni
        /// </summary>
        /// <param name="binaryFile"></param>
        /// <param name="chunkFilePath"></param>
        /// <returns></returns>
        public ResultEntity UploadLargeFile(BinaryFileEntity binaryFile, string chunkFilePath)
        {
            // chunkFilePath is forwarded with the file entity; how chunks are handled is left to
            // CoreEngine.
            return new CoreEngine().UploadLargeFile(binaryFile, chunkFilePath);
        }

        #region Cache
        /// <summary>
        /// Carica la cache sul client
        /// </summary>
        /// <param name="dbSource"></param>
        /// <returns></returns>
        public ClientCacheResult LoadClientCache(string dbSource)
        {
            // dbSource selects which data source's cache CoreEngine loads.
            return new CoreEngine().LoadClientCache(dbSource);
        } 
        #endregion

        #region PrivateCloud

        /// <summary>
        /// Creates a new Private Cloud
        /// </summary>
        /// <param name="licenseData"></param>
        /// <param name="idDeployment"></param>
        /// <param name="idTenant"></param>
        /// <returns></returns>
        public ResultEntity CreateNewPrivateCloud(byte[] licenseData, int idDeployment, int idTenant)
        {
            // License bytes, deployment id and tenant id go to CoreEngine unchanged.
            return new CoreEngine().CreateNewPrivateCloud(licenseData, idDeployment, idTenant);
        }

        /// <summary>
        /// Takes only license bytes, with no deployment or tenant id, unlike CreateNewPrivateCloud.
        /// </summary>
        public ResultEntity UploadPrivateCloudLicense(byte[] licenseData)
        {
            return new CoreEngine().UploadPrivateCloudLicense(licenseData);
        }

        #endregion
    }
}
