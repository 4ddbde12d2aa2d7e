using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.IO;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe di tipo Manager relativa all'entità <see cref="ImportazioneNoteFileEntity"/>.
    /// </summary>
    public class ImportazioneNoteFileManager : UIManagerBase
    {
        #region Membri

        /// <summary>
        /// Comando specifico delle importazioni.
        /// </summary>
        private ModalCommand mServerCommand;

        /// <summary>
        /// A ResultEntity that is returned by calling a service.
        /// </summary>
        protected ResultEntity mResultEntity;

        #endregion

        #region Proprietà

        /// <summary>
        /// Descrittore del controllo per la selezione del file.
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        /// <summary>
        /// Ottiene l'entità che ha standardizzato il manager.
        /// E' il punto di accesso ai dati del client.
        /// </summary>
        public ImportazioneNoteFileEntity Entity
        {
            get { return mEntity as ImportazioneNoteFileEntity; }
        }

        #endregion

        #region Metodi Manager Base

        /// <summary>
        /// Mi permette di inizializzare l'entità prima che la form venga aperta.
        /// </summary>
        /// <remarks>La form non è ancora inizializzata. Quindi non posso accedere ai controlli da qui.</remarks>
        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();
            // Restricts the picker to .txt files, matching the extension check on Ok.
            string filtroImportazioneFile = "File di Testo (*.txt)|*.txt";
            this.PercorsoNomeFile.Filter = filtroImportazioneFile;
        }

        /// <summary>
        /// Intercetta il cambiamento del dato.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Estensione is refreshed only for a non-empty path, so clearing the path keeps the
            // previous extension.
            if (e.Property == "PercorsoNomeFile")
            {
                if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                {
                    var fileInfo = new FileInfo(Entity.PercorsoNomeFile);
                    this.Entity.Estensione = fileInfo.Extension;
                }
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            // Crea la MessageList per i messaggi dell'Entity.
            MessageList list = new MessageList();
            switch(action)
            {
                case "Ok":
                    list.Add(ControlliOk());
                    break;
                case "Cancel":
                    // Cancel clears the text so the caller never gets the content of an earlier
                    // read.
                    Entity.TestoFile = string.Empty;
                    break;
            }
            // Ritorna la message list con i messaggi.
            return list;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // The file is read only if it still exists when Ok runs. The whole file goes into
            // TestoFile, and the entity itself becomes the result.
            if(action == "Ok" && File.Exists(Entity.PercorsoNomeFile))
            {
                Entity.TestoFile = File.ReadAllText(Entity.PercorsoNomeFile);
                Entity.Result = Entity;
            }
        }

        /// <summary>
        /// An empty path gives an Information message. A missing file, or an extension other than
        /// .txt compared without regard to case, gives an Error.
        /// </summary>
        private MessageList ControlliOk()
        {
            MessageList retList = new MessageList();

            if (string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
            {
                retList.Add(new MessageItem("Indicare il percorso file", -1, MessageType.Info));
            }
            else if (!File.Exists(Entity.PercorsoNomeFile) || Entity.Estensione.ToUpper() != ".txt".ToUpper()) 
            {
                retList.Add(new MessageItem("Il file selezionato non è valido", -1, MessageType.Error));
            }

            return retList;
        }

        #endregion
    }
}
