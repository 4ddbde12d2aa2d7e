/*
 * Exports a list of production orders to a Microsoft Project .mpp file, with one task per order.
 * On "Ok", OnBeforeAction checks that the path is not blank, that there is at least one order,
 * that GanttInteropt can be created and that the target is not locked. It also keeps the
 * GanttInteropt instance that OnAction uses later, so the two must run in that order. EsportaGantt
 * builds a new project, adds the tasks, saves to the chosen path and closes the COM application in
 * a finally block. Entity.Result is the entity itself after "Ok" and null for any other action.
 */
using Pellarex.EstroAF;
using Pellarex.Produzione;
using Microsoft.Office.Interop.MSProject;
using System;
using System.IO;
using System.Linq;

namespace Pellarex.ProduzioneAvanzata
{
    public class EsportaGanttControlloAvanzamentoProduzioneManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Set in OnBeforeAction once the path and order checks pass, and used by EsportaGantt
        /// during OnAction.
        /// </summary>
        private GanttInteropt ganttInterop;

        public Pellarex.EstroAF.SelectFileControlDescriptor SelezioneFile { get; protected set; }

        public EsportaGanttControlloAvanzamentoProduzioneEntity Entity
        {
            get
            {
                return mEntity as EsportaGanttControlloAvanzamentoProduzioneEntity;
            }
        }

        /// <summary>
        /// Funzione invocata alla creazione del manager
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            SelezioneFile.DialogType = DialogType.SaveFile;
            SelezioneFile.Filter = "File Project (*.mpp)|*.mpp";
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();
            if (action == "Ok")
            {
                if (string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                {
                    messageList.Add(new MessageItem("Introdurre un nome file valido", -1, MessageType.Error));
                }
                else
                {
                    // A null collection and an empty one are rejected the same way.
                    if (Entity.TesteOrdiniProduzione == null || Entity.TesteOrdiniProduzione.Count() == 0)
                        messageList.Add(new MessageItem("Non sono presenti record da elaborare", -1, MessageType.Error));
                    else
                    {
                        MessageList res = new MessageList();
                        // Creating the wrapper starts the COM application. A failure comes back as
                        // messages in res rather than as an exception, so a non-empty res stops
                        // the export.
                        ganttInterop = new GanttInteropt(ref res);
                        if (res.Count > 0)
                            messageList.Add(res);
                        else
                        {
                            // ControlloFile returns null when the file is free, so a message is
                            // added only for a locked file.
                            res = ControlloFile(Entity.PercorsoNomeFile);
                            if (res != null)
                                messageList.Add(res);
                        }
                    }
                }
            }
            return messageList;
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                this.EsportaGantt();
                // Result hands the entity back to the caller as the sign of a completed export.
                Entity.Result = Entity;
            }
            else
                Entity.Result = null;
        }

        private MessageList ControlloFile(string fileName)
        {
            if (IsFileinUse(fileName))
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, fileName));
                return messageList;
            }
            return null;
        }

        /// <summary>
        /// Tries to open the file for exclusive read-write access and closes it straight away. Only
        /// an exception whose type is exactly IOException counts as "in use". Subclasses such as
        /// FileNotFoundException fall through to false, so a path that does not exist yet counts as
        /// free. Other exception types, such as UnauthorizedAccessException, propagate to the
        /// caller.
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {
            FileInfo file = new FileInfo(path);
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException e)
            {
                if (e.GetType() == typeof(IOException))
                {
                    return true;
                }
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Genera un file di gant
        /// </summary>
        private void EsportaGantt()
        {
            try
            {                
                // Opens a blank project whose start is the application date. The path is only
                // stored here and is used when saving.
                ganttInterop.CreateNewGantt(Entity.PercorsoNomeFile, UserContext.Current.DataApplicazione);
                GeneraGantt();
                // Any file already at the target path is deleted before SaveProject writes the new
                // project there.
                if (File.Exists(Entity.PercorsoNomeFile))
                {
                    File.Delete(Entity.PercorsoNomeFile);
                }
                ganttInterop.SaveProject();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs even when building or saving throws, so Project is quit without saving and
                // its COM references are released.
                ganttInterop.CloseInterop();
            }            
        }

        private void GeneraGantt()
        {
            foreach(TestaOrdiniProduzione ordineProduzione in Entity.TesteOrdiniProduzione)
            {
                AggiungiTask(ordineProduzione);
            }
        }

        private void AggiungiTask(TestaOrdiniProduzione ordineProduzione)
        {            
            Task t = ganttInterop.Project.Tasks.Add(ordineProduzione.NumeroDocumento + "-" + ordineProduzione.ProdottoFinito, Type.Missing);
            try
            {
                t.Manual = false;                
                DateTime dataInizio = ordineProduzione.DataRegistrazione;
                DateTime dataFine = ordineProduzione.DataRegistrazione;
                // Start falls back from the actual production start, to the expected start, to the
                // registration date. The finish falls back in the same way from the actual end, to
                // the expected delivery, to the registration date. An order with no dates
                // therefore becomes a task that starts and ends on its registration date.
                if (!DBHelper.IsNullDate(ordineProduzione.DataInizioProduzione))
                    dataInizio = ordineProduzione.DataInizioProduzione;
                else
                    if (!DBHelper.IsNullDate(ordineProduzione.DataPresuntaInizioProduzione))
                    dataInizio = ordineProduzione.DataPresuntaInizioProduzione;

                t.Start = dataInizio;

                if (!DBHelper.IsNullDate(ordineProduzione.DataFineProduzione))
                    dataFine = ordineProduzione.DataFineProduzione;
                else
                    if (!DBHelper.IsNullDate(ordineProduzione.DataPresuntaConsegna))
                    dataFine = ordineProduzione.DataPresuntaConsegna;

                t.Finish = dataFine;
                t.ConstraintType = 2;
                // For example, 45 produced out of 60 to produce gives 45 * 100 / 60 = 75 percent
                // complete.
                decimal percentuale = (ordineProduzione.QuantitaProdotta * 100 / ordineProduzione.QuantitaDaProdurre);
                t.PercentComplete = percentuale;
                t.Estimated = false;
            }
            finally
            {
                // The task's COM reference is released even when setting one of its fields throws.
                ganttInterop.Release(t);
            }
        }

    }
}
