/*
 * Runs a server "Execute" action for one of two operation types, Cambi or AbiCab, and shows the
 * result to the user. For AbiCab, OnBeforeAction first checks the chosen file's first line against
 * the selected TipoFile. If the file is valid, it is copied into a fresh temporary folder, zipped
 * and stored in Entity.ZipFile. OnAction then uploads the file at PercorsoNomeFile and stores the
 * returned server path in FullPathServerFile before sending the entity. The Cambi and AbiCab
 * descriptors are made read-only on load and whenever TipoOperazione changes.
 */
using System;
using System.IO;
using System.Linq;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class AggiornaBancheAbiCabManager : UIManagerBase
    {
        #region Attribute

        /// <summary>
        /// Created in OnInit and used both to upload the file and to run the action, so none of the
        /// action paths work before OnInit.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        public ControlDescriptor Cambi { get; protected set; }

        public ControlDescriptor AbiCab { get; protected set; }

        #endregion


        #region Init
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
        }
        #endregion

        public AggiornaBancheAbiCabEntity Entity { get { return (AggiornaBancheAbiCabEntity)mEntity; } }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            AggiornaControlDescriptor();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The base may return null, so a fresh list makes sure the error below can always be
            // added.
            MessageList ret = base.OnBeforeAction(action) ?? new MessageList();
            if (action == "Execute")
            {
                // Only AbiCab needs a file. SelezionaFileDaImportare also fills or clears
                // Entity.ZipFile as a side effect.
                if (Entity.TipoOperazione == TipoOperazione.AbiCab && !SelezionaFileDaImportare())
                {
                    ret.Add(new MessageItem("File di Aggiornamento inserito non valido", -1, MessageType.Error));
                }
            }

            return ret;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // Cambi goes straight to the server. AbiCab goes only if EseguiCheckAbiCab succeeds,
            // which includes the case of a blank path, where no upload happens.
            if (action == "Execute" && (Entity.TipoOperazione != TipoOperazione.AbiCab || EseguiCheckAbiCab()))
            {
                ResultEntity ret = mServerCommand.ExecuteAction(action, Entity);
                MessageList messageList = new MessageList();
                // Server messages replace the success message entirely; it is shown only when the
                // server returns none.
                if (ret.HasMessages)
                {
                    messageList = ret.MessageList;
                }
                else
                {
                    messageList.Add(new MessageItem("Importazione avvenuta con successo", -1, MessageType.Info));
                }

                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "TipoOperazione")
            {
                AggiornaControlDescriptor();
            }
            base.OnDataChanged(e);
        }

        private bool EseguiCheckAbiCab()
        {
            // A blank or whitespace path skips the upload and counts as success.
            if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
            {
                try
                {
                    Entity.FullPathServerFile = mServerCommand.UploadLargeFile(Entity.PercorsoNomeFile);
                }
                catch (Exception ex) when (ex.GetType() == typeof(IOException))
                {
                    ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, new string[] { Entity.PercorsoNomeFile }));
                    return false;
                }
                catch (Exception ex) when (ex.GetType() == typeof(FileNotFoundException))
                {
                    ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè non esiste nel percorso indicato", -1, MessageType.Error, new string[] { Entity.PercorsoNomeFile }));
                    return false;
                }
                catch (Exception)
                {
                    // Any other failure cancels the action without showing a message.
                    return false;
                }
            }

            return true;
        }

        private void AggiornaControlDescriptor()
        {
            // Each of the two known types locks the other type's control. Any other TipoOperazione
            // value leaves both editable.
            Cambi.IsReadOnly = Entity.TipoOperazione == TipoOperazione.AbiCab;
            AbiCab.IsReadOnly = Entity.TipoOperazione == TipoOperazione.Cambi;
        }

        private bool SelezionaFileDaImportare()
        {
            bool fileValid = IsValidFile(Entity.PercorsoNomeFile);
            // An invalid file clears ZipFile, so no earlier zip content is kept.
            if (!fileValid)
            {
                Entity.ZipFile = null;
                return fileValid;
            }

            Entity.ZipFile = GetZipFile(Entity.PercorsoNomeFile);

            return fileValid;
        }

        private byte[] GetZipFile(string path)
        {
            // copio il file in una cartella TEMP
            string directoryPath = Path.GetTempFileName();
            // GetTempFileName creates an empty file with a unique name. Deleting it frees that
            // name so the directory below gets a unique, empty folder.
            File.Delete(directoryPath);

            Directory.CreateDirectory(directoryPath);
            // The copy is placed inside the new folder under its original name, so the folder
            // holds only that file.
            File.Copy(path, $"{directoryPath}\\{Path.GetFileName(path)}");
            // FileName is saved on the entity without its extension and also names the zip, e.g.
            // "C:\dati\abi.txt" gives FileName "abi" and "abi.zip".
            Entity.FileName = Path.GetFileNameWithoutExtension(path);

            // eseguo lo zip della cartella
            string zipPath = Path.Combine(directoryPath, $"{Entity.FileName}.zip");
            // The zip is written inside the same folder that is being zipped.
            ZipHelper.Zip(directoryPath, zipPath, true);

            // ritorno il file zip come Byte[]
            byte[] zipFile = File.ReadAllBytes(zipPath);

            // riatabilisco tutto
            Directory.Delete(directoryPath, true);

            return zipFile;
        }

        private bool IsValidFile(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            string line;
            using (StreamReader sr = new StreamReader(path))
            {
                // An empty file yields an empty line and therefore fails both checks below.
                line = sr.ReadLine() ?? string.Empty;
            }

            // A first line containing "CAB COMPLETO" is valid only with TipoFile.Globale, and "CAB
            // VARIAZIONI" only with TipoFile.Variazioni. A "CAB COMPLETO" file with Variazioni
            // selected returns false.
            return ((line.Contains("CAB COMPLETO") && Entity.TipoFile == TipoFile.Globale)
                    || (line.Contains("CAB VARIAZIONI") && Entity.TipoFile == TipoFile.Variazioni));
        }
    }
}
