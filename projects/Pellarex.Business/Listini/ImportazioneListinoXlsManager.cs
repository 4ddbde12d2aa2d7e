/*
 * Drives a modal that imports an .xlsx price list through a chain of server actions. On Ok, the
 * local file is uploaded. The server action LeggiFileXls then reads it and may return up to ten
 * row-file paths. ImportaRigheXls1 to ImportaRigheXls10 then run in that order, one for each path
 * that is set, and every step adds its messages to the entity. Changing the schema code reloads
 * the schema definition, and a schema present at load is locked. Every server call goes through
 * the one command made in OnInit, so OnInit must run before a schema change or an Ok action
 * reaches this manager.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.IO;
using System.Linq;

namespace Pellarex.Listini
{
    /// <summary>
    /// Modal for importing a price list from an .xlsx file. The file is uploaded to the server and
    /// read there, then its rows are imported in steps.
    /// </summary>
    public class ImportazioneListinoXlsManager : UIManagerBase
    {
        /// <summary>
        /// Created once in OnInit and shared by the upload, the schema lookup and every
        /// ExecuteAction call. It is null before OnInit runs.
        /// </summary>
        private ModalCommand mServerCommand;

        #region Mappatura Control
        /// <summary>
        /// Its lookup view is set in OnInit, and it turns read-only in OnDataLoaded when the loaded
        /// entity already has a schema code.
        /// </summary>
        public CodeControlDescriptor SchemaImportazione { get; protected set; }
        /// <summary>
        /// File picker for the local workbook; its filter is set in OnInit.
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        #endregion

        #region Proprietà
        /// <summary>
        /// The as cast gives null when mEntity is of another type, and every member access below
        /// would then throw a NullReferenceException.
        /// </summary>
        public new ImportazioneListinoXlsEntity Entity { get { return mEntity as ImportazioneListinoXlsEntity; } }

        #endregion

        #region Metodi
        public override void OnInit()
        {
            base.OnInit();
            // Stored in the field so that OnDataChanged and OnAction reuse this same command
            // instance.
            mServerCommand = CreateCommand<ModalCommand>();
            SchemaImportazione.ViewName = "SchemiImportazioneListini";
            // The part after the bar is the file pattern, and only the .xlsx extension matches it,
            // so older .xls files do not.
            PercorsoNomeFile.Filter = "File Excel (*.xlsx)|*.xlsx";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A schema already set when the data loads is locked, so the import runs with that
            // schema.
            if (!string.IsNullOrWhiteSpace(Entity.CodSchemaImportazione))
            {
                SchemaImportazione.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            //Gestione schema importazione selezionato
            if (e.Property == nameof(Entity.CodSchemaImportazione))
            {
                // The schema definition is reloaded every time its code changes, so the entity
                // always carries the one that matches.
                SchemaImportazioneFile mySchemaImportazioneFile = AlbeTorCommon.GetSchemaImportazioneFile(mServerCommand.AlbeTor, Entity.CodSchemaImportazione);
                // The lookup also runs when the code is cleared to blank. What it returns then is
                // up to GetSchemaImportazioneFile, and that value overwrites the previous schema.
                Entity.SchemaImportazione = mySchemaImportazioneFile;
            }
        }

        /// <summary>
        /// Only Ok and Cancel are handled. Any other action passes to the base class and leaves
        /// Entity.Result unchanged.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                // Su Ok effettuo l'import e lavoro i dati da import a comando terminato
                case "Ok":

                    #region Carico e lavoro file
                    // One variable is reused for every server step, so after the switch it holds
                    // only the last result. The messages survive because each step copies them
                    // into Entity.MessageList.
                    ResultEntity myResultEsecuzione;

                    //Eseguo Upload file
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                    {
                        //Trasferisco il file da importare nella cartella temporanea del server
                        try
                        {
                            // With a blank path no upload happens and FullPathServerFile keeps its
                            // previous value, yet LeggiFileXls below still runs.
                            Entity.FullPathServerFile = mServerCommand.UploadLargeFile(Entity.PercorsoNomeFile);
                        }
                        catch (IOException ex) when (ex.GetType() == typeof(IOException))
                        {
                            // The filters match the exact exception type only. A missing file
                            // raises FileNotFoundException, a subclass of IOException, so
                            // GetType() is not typeof(IOException): the first filter rejects it
                            // and the second catch takes it. Other IOException subclasses, such as
                            // DirectoryNotFoundException, match neither and propagate.
                            ClientCommand.ShowUserMessage((TextItem)new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, Entity.PercorsoNomeFile));
                            // Returning here ends the Ok action early: no server action runs and
                            // Entity.Result is not set.
                            return;
                        }
                        catch (FileNotFoundException ex) when (ex.GetType() == typeof(FileNotFoundException))
                        {
                            ClientCommand.ShowUserMessage((TextItem)new MessageItem("Impossibile accedere al file {0} perchè non esiste nel percorso indicato", -1, MessageType.Error, Entity.PercorsoNomeFile));
                            return;
                        }
                    }
                    //Lancio elaborazione
                    myResultEsecuzione = mServerCommand.ExecuteAction("LeggiFileXls", Entity);
                    // Messages from every step are added to the entity, so the caller sees all of
                    // them together.
                    Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    //Vedo se ho il full path del file delle righe, e nel caso lo imposto sull'entity
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe1)))
                    {
                        // The data keys are the property names taken with nameof, so renaming a
                        // property also changes the key the server must send. A missing key leaves
                        // that path unchanged: if only FullPathRighe1 and FullPathRighe2 come
                        // back, slots 3 to 10 keep whatever values they had.
                        Entity.FullPathRighe1 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe1));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe2)))
                    {
                        Entity.FullPathRighe2 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe2));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe3)))
                    {
                        Entity.FullPathRighe3 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe3));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe4)))
                    {
                        Entity.FullPathRighe4 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe4));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe5)))
                    {
                        Entity.FullPathRighe5 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe5));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe6)))
                    {
                        Entity.FullPathRighe6 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe6));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe7)))
                    {
                        Entity.FullPathRighe7 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe7));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe8)))
                    {
                        Entity.FullPathRighe8 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe8));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe9)))
                    {
                        Entity.FullPathRighe9 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe9));
                    }
                    if (myResultEsecuzione.Data.Contains(nameof(ImportazioneListinoXlsEntity.FullPathRighe10)))
                    {
                        Entity.FullPathRighe10 = myResultEsecuzione.Data.Get<string>(nameof(ImportazioneListinoXlsEntity.FullPathRighe10));
                    }

                    #endregion
                    //Importo Righe
                    #region Importo Righe
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe1))
                    {
                        // Each step receives the whole entity and runs only when its path is not
                        // blank. A gap does not stop later steps, so with paths 1 and 3 set,
                        // ImportaRigheXls1 runs and then ImportaRigheXls3.
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls1", Entity);
                        // The result is used only for its messages, so the next step runs whatever
                        // they report.
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe2))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls2", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe3))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls3", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe4))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls4", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe5))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls5", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe6))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls6", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe7))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls7", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe8))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls8", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe9))
                    {
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls9", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe10))
                    {
                        // The tenth step is the last. Each of the ten slots repeats the same
                        // pattern of path property, action name and message copy.
                        myResultEsecuzione = mServerCommand.ExecuteAction("ImportaRigheXls10", Entity);
                        Entity.MessageList.AddRange(myResultEsecuzione.MessageList);
                    }
                    #endregion

                    // On Ok the result is the entity itself, holding the messages and paths.
                    // Cancel returns null.
                    Entity.Result = Entity;
                    break;
                // Su Cancel annullo l'operazione
                case "Cancel":
                    // Cancel neither uploads nor runs any server action; it only clears the
                    // result.
                    Entity.Result = null;
                    break;
            }
        }
        #endregion
    }
}
