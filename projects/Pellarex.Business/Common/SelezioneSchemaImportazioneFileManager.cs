/*
 * Backs a modal where the user picks an import schema and a source file. Choosing a schema loads
 * it to set the file type, count the consecutive coordinate rows it defines, and narrow the file
 * dialog's filter; choosing a path records its extension. OnBeforeAction validates "Ok" input for
 * non-Excel files and clears TestoFile on "Cancel". OnAction on "Ok" then calls the server's
 * "ControllaDati" and either returns the entity, loads the file, or runs "ImportaArticoli" for
 * warehouse-inventory schemas. The schema browser is filtered by the entity's family and by Excel
 * versus non-Excel type.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using System.IO;
using System.Linq;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
    public class SelezioneSchemaImportazioneFileManager : UIManagerBase
    {
        #region
        protected ModalCommand mServerCommand;
        #endregion

        #region Costructor

        /// <summary>
        /// This is a direct cast, so an entity of another type throws InvalidCastException instead
        /// of yielding null.
        /// </summary>
        public SelezioneSchemaImportazioneFileEntity Entity => (SelezioneSchemaImportazioneFileEntity)mEntity;

        public SelezioneSchemaImportazioneFileManager()
        {

        }

        #endregion

        #region Controls

        public CodeControlDescriptor SchemaImportazione { get; protected set; }

        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        #endregion

        #region INIT
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ModalCommand>();

            SchemaImportazione.ViewName = "SchemiImportazioneFile";
            // The filter reads the entity when the lookup opens, so TipoFamiglia and TipoFile at
            // that moment decide which schemas are offered.
            SchemaImportazione.BrowserFilter = SchemaImportazione_BrowserFilter;
        }
        
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // When file text already comes with the entity, the path control is locked because the
            // content is already present.
            if(!string.IsNullOrWhiteSpace(Entity.TestoFile))
            {
                PercorsoNomeFile.IsReadOnly = true;
            }
        }

        #endregion

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "SchemaImportazione":
                    if (!string.IsNullOrWhiteSpace(Entity.SchemaImportazione))
                    {
                        // The schema is loaded by its code. Its TipoFile overwrites the entity's
                        // value, which drives the dialog filter below and the next schema browse.
                        SchemaImportazioneFile schemaImportazioneFile = AlbeTorCommon.GetSchemaImportazioneFile(mServerCommand.AlbeTor, Entity.SchemaImportazione);
                        Entity.TipoFile = schemaImportazioneFile.TipoFile;

                        // Controllo le coordinare per capire quanti bisogna utilizzarne.
                        SchemaImportazioneFileRighe coordinataX = schemaImportazioneFile.Righe.Where(a => a.Codice == "CoordinataX").FirstOrDefault();
                        SchemaImportazioneFileRighe coordinataY = schemaImportazioneFile.Righe.Where(a => a.Codice == "CoordinataY").FirstOrDefault();
                        SchemaImportazioneFileRighe coordinataZ = schemaImportazioneFile.Righe.Where(a => a.Codice == "CoordinataZ").FirstOrDefault();
                        SchemaImportazioneFileRighe coordinataW = schemaImportazioneFile.Righe.Where(a => a.Codice == "CoordinataW").FirstOrDefault();
                        // Coordinates count only as a consecutive prefix X, Y, Z, W, with each
                        // later check overriding the earlier one. For example, X, Y and W without
                        // Z gives 2, and a schema without X stays at 0 whatever else it defines.
                        Entity.SchemaImportazione_NumeroCoordinate = 0;
                        if (coordinataX != null)
                        {
                            Entity.SchemaImportazione_NumeroCoordinate = 1;
                        }
                        if (coordinataX != null && coordinataY != null)
                        {
                            Entity.SchemaImportazione_NumeroCoordinate = 2;
                        }
                        if (coordinataX != null && coordinataY != null && coordinataZ != null)
                        {
                            Entity.SchemaImportazione_NumeroCoordinate = 3;
                        }
                        if (coordinataX != null && coordinataY != null && coordinataZ != null && coordinataW != null)
                        {
                            Entity.SchemaImportazione_NumeroCoordinate = 4;
                        }

                        // Text is the default filter, and only the Xml and Xls types replace it;
                        // every other type keeps the text filter.
                        string filtroFile = "File di Testo (*.txt)|*.txt";
                        if (Entity.TipoFile == TipoEstensioneFileImportazione.Xml)
                        {
                            filtroFile = "File XML (*.xml)|*.xml";
                        }
                        if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
                        {
                            filtroFile = "File Excel (*.xlsx)|*.xlsx";
                        }
                        PercorsoNomeFile.Filter = filtroFile;
                    }
                    break;
                case "PercorsoNomeFile":
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                    {
                        // FileInfo.Extension includes the leading dot, so "dati.TXT" gives ".TXT";
                        // ControlliOk compares it without regard to case.
                        Entity.Estensione = new FileInfo(Entity.PercorsoNomeFile).Extension;
                    }
                    break;
            }
        }

        #region Action Generali

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            MessageList messaggio = new MessageList();

            switch (action)
            {
                case "Ok":
                    // Validation runs only for non-Excel files, so an Xls "Ok" skips ControlliOk
                    // entirely.
                    if (Entity.TipoFile != TipoEstensioneFileImportazione.Xls)
                    {
                        messaggio.Add(ControlliOk());
                    }
                    break;
                case "Cancel":
                    // Cancelling empties TestoFile, so no file text is left behind after the modal
                    // is dismissed.
                    Entity.TestoFile = string.Empty;
                    break;
            }

            return messaggio;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    // Server-side checks run before any file is read. For inventory schemas this
                    // variable is later reused for the ImportaArticoli result.
                    ResultEntity messaggio = mServerCommand.ExecuteAction("ControllaDati", Entity);

                    // Excel schemas outside the inventory family return the entity as it is,
                    // without reading the file here.
                    if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls &&
                        Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino)
                    {
                        Entity.Result = Entity;
                        break;
                    }

                    // If the file does not exist, Result stays unset.
                    if (File.Exists(Entity.PercorsoNomeFile))
                    {
                        // Excel content travels as a binary entity built from the path. Other
                        // types are read whole as text by File.ReadAllText, which falls back to
                        // UTF-8 when there is no byte-order mark.
                        if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
                        {
                            Entity.BinaryResult = new BinaryResultEntity(Entity.PercorsoNomeFile);
                        }
                        else
                        {
                            Entity.TestoFile = File.ReadAllText(Entity.PercorsoNomeFile);
                        }

                        if (Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino)
                        {
                            // Inventory imports send the inventory-specific entity subtype, so the
                            // modal must be opened with that subtype for this family.
                            SelezioneSchemaImportazioneFileInventarioEntity selezioneSchemaImportazioneFileInventarioEntity = Entity as SelezioneSchemaImportazioneFileInventarioEntity;

                            messaggio = mServerCommand.ExecuteAction("ImportaArticoli", selezioneSchemaImportazioneFileInventarioEntity);

                            // A non-null server result is wrapped together with the imported rows
                            // table and the server's message list of articles not imported. This
                            // wrapper replaces the entity as Result; a null result leaves Result
                            // unset.
                            if (messaggio != null)
                            {
                                SelezioneSchemaImportazioneOutput righeArticoliResult = new SelezioneSchemaImportazioneOutput();
                                righeArticoliResult.RigheArticoli = messaggio.Data.Get<TempTable1N>("RigheArticoli");
                                righeArticoliResult.ArticoliNonImportati = messaggio.MessageList;

                                Entity.Result = righeArticoliResult;
                                break;
                            }
                        }
                        else
                        {
                            Entity.Result = Entity;
                            break;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Two filters are combined: the schema must belong to the entity's family, and its
        /// TipoFile must be Xls when the entity is Excel and anything but Xls otherwise.
        /// </summary>
        protected virtual void SchemaImportazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Filtro per la famiglia
            arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, Entity.TipoFamiglia));

            // Filtro per il tipo di file
            if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
            {
                arg.Filters.Add(new DataParameter("TipoFile", "TipoFile", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, TipoEstensioneFileImportazione.Xls));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoFile", "TipoFile", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.NotEqual, TipoEstensioneFileImportazione.Xls));
            }
        }

        /// <summary>
        /// Collects every problem at once rather than stopping at the first. A missing schema is an
        /// error tied to the SchemaImportazione field, and a missing path is only a warning. A path
        /// that does not exist, or whose extension is not .txt, .xls or .xml in any case, is an
        /// error.
        /// </summary>
        private MessageList ControlliOk()
        {
            MessageList list = new MessageList();

            if (string.IsNullOrWhiteSpace(Entity.SchemaImportazione))
            {
                list.Add(new MessageItem("Impostare lo Schema Importazione", -1, "SchemaImportazione", MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
            {
                list.Add(new MessageItem("Indicare il percorso file", -1, MessageType.Warning));
            }
            else
            {
                if (!File.Exists(Entity.PercorsoNomeFile) || 
                    (Entity.Estensione.ToUpper() != ".txt".ToUpper() && Entity.Estensione.ToUpper() != ".xls".ToUpper() && Entity.Estensione.ToUpper() != ".xml".ToUpper()))
                {
                    list.Add(new MessageItem("Il file selezionato non è valido", -1, MessageType.Error));
                }
            }
            
            return list;
        }
        #endregion
    }
}
