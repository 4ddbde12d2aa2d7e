using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe di tipo Manager relativa all'entità <see cref="ImportazioneXlsEntity"/>.
    /// </summary>
    public class ImportazioneXlsManager : UIManagerBase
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
        /// Descrittore del controllo di selezione del file da importare.
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        /// <summary>
        /// Ottiene l'entità che ha standardizzato il manager.
        /// E' il punto di accesso ai dati del client.
        /// </summary>
        public ImportazioneXlsEntity Entity
        {
            get { return mEntity as ImportazioneXlsEntity; }
        }

        #endregion

        #region Metodi Manager Base

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<ModalCommand>();
            // Restricts the picker to .xlsx files.
            this.PercorsoNomeFile.Filter = "File Excel (*.xlsx)|*.xlsx";
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList list = base.OnBeforeAction(action) ?? new MessageList();
            if (action == "Ok")
            {
                list.AddRange(this.CheckFile());
            }

            return list;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // Se l'action è 'Ok'
            if (action == "Ok")
            {
                // The file is uploaded first, and the server reads it from FullPathServerFile, not
                // from the local path.
                Entity.FullPathServerFile = this.mServerCommand.UploadLargeFile(this.Entity.PercorsoNomeFile);
                this.mResultEntity = this.mServerCommand.ExecuteAction("LeggiFileXls", this.Entity);
                // Any message, even a warning, stops the import here and leaves Entity.Result
                // unset.
                if(this.mResultEntity.MessageList.Count > 0)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), this.mResultEntity.MessageList);
                    return;
                }

                if (this.mResultEntity.HasData)
                {
                    var result = new ImportazioneXlsModalResult();
                    // The three values come back encoded and are decoded here.
                    // ProprietaValorizzateExcel is then deserialized into a dictionary of string
                    // lists.
                    result.JsonResult = Base64Helper.Decrypt(this.mResultEntity.Data.Get<string>("JsonCardEntityEncrypted"));
                    result.OriginalJSON = Base64Helper.Decrypt(this.mResultEntity.Data.Get<string>("OriginalJSON"));
                    result.ProprietaValorizzateExcel = JsonHelper.Deserialize<Dictionary<string, List<string>> >(Base64Helper.Decrypt(this.mResultEntity.Data.Get<string>("ProprietaValorizzateExcel")), null);
                    Entity.Result = result;
                }
                else
                {
                    // Without data, the raw server result is passed back instead.
                    Entity.Result = this.mResultEntity;
                }
            }
        }

        /// <summary>
        /// Only null counts as no path. An empty string reaches the FileStream constructor, and its
        /// exception is reported by the general catch.
        /// </summary>
        private MessageList CheckFile()
        {
            MessageList list = new MessageList();
            if (this.Entity.PercorsoNomeFile != null)
            {
                try
                {
                    // Opening for reading with no content checks that the file exists and can be
                    // read, and using closes it at once. A file held elsewhere for writing, or
                    // without read sharing, fails here and its message is shown.
                    using (FileStream stream = new FileStream(this.Entity.PercorsoNomeFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                    }
                }
                catch (FileNotFoundException)
                {
                    MessageItem messaggio = new MessageItem("Il file al percorso selezionato non esiste %s", -1, MessageType.Error, this.Entity.PercorsoNomeFile);
                    list.Add(messaggio);
                }
                catch (IOException ex)
                {
                    list.Add(new MessageItem(ex.Message, -1, MessageType.Error));
                }
                catch (Exception e)
                {
                    list.Add(new MessageItem(e.Message, -1, MessageType.Error));
                }
            }
            else
            {
                MessageItem messaggio = new MessageItem("Il percorso è vuoto. Selezionare un percorso per Confermare.", -1, MessageType.Error);
                list.Add(messaggio);
            }
            return list;
        }
        #endregion
    }
}
