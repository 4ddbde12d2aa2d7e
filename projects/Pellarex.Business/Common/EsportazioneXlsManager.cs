/*
 * Exports data to an Excel file produced by the server, after a local file check and a server-side
 * data check. For "Ok", OnBeforeAction adds CheckFile's message when the chosen file exists but
 * cannot be opened exclusively. OnAction then runs the server action "ControllaDati". Errors are
 * joined, shown, and stop the export. Warnings are joined and shown with a Yes/No choice, and No
 * stops the export. Otherwise "ScriviFileXls" runs, its bytes are written to PercorsoNomeFile and
 * the file is started, and the server result is stored in Entity.Result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Clase di tipo Manager relativa all'entità <see cref="EsportazioneXlsEntity"/>.
    /// </summary>
    public class EsportazioneXlsManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used for both server calls in OnAction, so OnInit must run first.
        /// </summary>
        private ModalCommand mServerCommand;

        /// <summary>
        /// A ResultEntity che is returned by calling a service.
        /// </summary>
        protected ResultEntity mResultEntity;

        #region Proprietà

        /// <summary>
        /// Ottiene l'entità che ha standardizzato il manager.
        /// E' il punto di accesso ai dati del client.
        /// </summary>
        public EsportazioneXlsEntity Entity
        {
            get { return mEntity as EsportazioneXlsEntity; }
        }

        /// <summary>
        /// Descrittore del controllo di selezione del file da importare.
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        #endregion

        #region Metodi Manager Base

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Crea la MessageList per i messaggi dell'Entity.
            MessageList list = base.OnBeforeAction(action) ?? new MessageList();

            if(action == "Ok")
            {
                list.AddRange(this.CheckFile());
            }

            // Ritorna la message list con i messaggi.
            return list;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // This value is only replaced inside the "Ok" branch. Other actions leave it unused.
            ResultEntity result = new ResultEntity();
            // Se l'azione è pari a 'Ok', controlla i dati sul server e scrive il file xls.
            if(action == "Ok")
            {
                bool continua = false;
                string messaggioEntity = string.Empty;
                // The first server call only validates the entity. Its messages decide whether the
                // file is written.
                result = this.mServerCommand.ExecuteAction("ControllaDati", this.Entity);
                if(result.MessageList.Count > 0)
                {
                    // Errors take priority: only Error items are joined into the text. The full
                    // list, warnings included, is still passed to ShowUserMessage.
                    if(result.MessageList.HasErrors)
                    {
                        continua = false;

                        foreach(var item in result.MessageList.Where(a => a.Type == MessageType.Error))
                        {
                            // A newline goes only between items. For example, errors "A" and "B"
                            // give "A\nB".
                            if(!string.IsNullOrWhiteSpace(messaggioEntity))
                            {
                                messaggioEntity += "\n";
                            }
                            messaggioEntity += item.ToString();
                        }
                        MessageItem messageItem = new MessageItem(messaggioEntity, -1, MessageType.Error);
                        ClientCommand.ShowUserMessage(messageItem, result.MessageList);
                    }
                    else
                    {
                        foreach(var item in result.MessageList.Where(a => a.Type == MessageType.Warning))
                        {
                            if(!string.IsNullOrWhiteSpace(messaggioEntity))
                            {
                                messaggioEntity += "\n";
                            }
                            messaggioEntity += item.ToString();
                        }
                        MessageItem messageItem = new MessageItem(messaggioEntity, -1, MessageType.Warning);
                        // Only an explicit No stops the export. Any other answer continues.
                        if(ClientCommand.ShowUserMessage(messageItem, UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            continua = false;
                        }
                        else 
                        {
                            continua = true;
                        }
                    }
                }
                else
                {
                    // With no messages at all, the export goes ahead without asking the user.
                    continua = true;
                }

                if(continua)
                {
                    result = this.mServerCommand.ExecuteAction("ScriviFileXls", this.Entity);
                    if(result != null)
                    {
                        // If the server returns some other ResultEntity type, the cast gives null.
                        // No file is written, but the result is still stored below.
                        BinaryResultEntity binaryResult = result as BinaryResultEntity;
                        if(binaryResult != null)
                        {
                            // With an empty path, the bytes are not written and nothing is
                            // started.
                            if(!string.IsNullOrWhiteSpace(this.Entity.PercorsoNomeFile))
                            {
                                binaryResult.BytesToFile(this.Entity.PercorsoNomeFile);
                                // The path is handed to Process.Start right after the bytes are
                                // written to it.
                                Process.Start(Entity.PercorsoNomeFile);
                            }
                        }
                    }
                    // Stored even if null or not binary, so the caller sees exactly what
                    // "ScriviFileXls" returned.
                    Entity.Result = result;
                }
            }
        }

        private MessageList CheckFile()
        {
            MessageList list = new MessageList();
            // An empty path yields no message, so the check passes.
            if (string.IsNullOrWhiteSpace(this.Entity.PercorsoNomeFile))
            {
                return list;
            }

            FileInfo fileInfo = new FileInfo(this.Entity.PercorsoNomeFile);
            FileStream stream = null;

            try
            {
                // Opening for read and write with FileShare.None fails while another process holds
                // the file. The stream is used only as a probe.
                stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            } 
            catch (IOException ex)
            {
                // The exact-type test reports only a plain IOException. Subclasses such as
                // FileNotFoundException add no message, so a path that does not exist yet passes.
                if (ex.GetType() == typeof(System.IO.IOException))
                {
                    list.Add(new MessageItem("Il file è aperto. Chiudere e procedere nuovamente all'operazione.", -1, MessageType.Error));
                }
            }
            finally
            {
                if (stream != null)
                {
                    // Closing in finally releases the probe handle, so the check itself does not
                    // leave the file locked before the server bytes are written.
                    stream.Close();
                }
            }

            return list;
        }
        #endregion
    }
}
