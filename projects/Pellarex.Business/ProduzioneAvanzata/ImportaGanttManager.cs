/*
 * Imports a Microsoft Project (.mpp) Gantt file chosen by the user and copies each task's start
 * and finish dates back onto matching rows of the entity. OnInit builds the interop helper, which
 * reports through a message list whether Project can be used. If any message comes back, the first
 * one is shown and the file selector is made read-only, which then blocks "Ok" in OnAllowAction.
 * On "Ok", OnAction opens the file, updates either the production-plan rows or the proposal rows
 * depending on FromPianoProduzione, and sets Result to the entity. Rows are matched to tasks by
 * IdProposta against the task's Number1 field.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using Microsoft.Office.Interop.MSProject;

namespace Pellarex.ProduzioneAvanzata
{
    public class ImportaGanttManager:UIManagerBase
    {

        protected ModalCommand mServerCommand;
        public SelectFileControlDescriptor SelezioneFile { get; protected set; }
        public ImportaGanttEntity Entity
        {
            get
            {
                return this.mEntity as ImportaGanttEntity;
            }
        }

        /// <summary>
        /// Created in OnInit and reused by OnAction; its Project is read only after OpenGantt has
        /// run.
        /// </summary>
        GanttInteropt ganttInterop;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();

            //Controllo la presenza dell'exe MS Project e procedo con la creazione di un controllo di selezione file oppure imposto la proprietà ReadOnly e visualizzo un errore
            MessageList messaggiDiErroreOInfo = new MessageList();
            ganttInterop = new GanttInteropt(ref messaggiDiErroreOInfo); //Crea istanza GanttInteropt

            // Only the first message is shown, and making the selector read-only is what makes
            // OnAllowAction refuse "Ok".
            if (messaggiDiErroreOInfo.Count > 0)
            {
                this.ClientCommand.ShowUserMessage(messaggiDiErroreOInfo[0]);
                SelezioneFile.IsReadOnly = true;
            }

            //Setto filtro e tipo di dialogo (apertura) del controllo di selezione file
            SelezioneFile.Filter = "File Project (*.mpp)|*.mpp";
            SelezioneFile.DialogType = DialogType.OpenFile;
        }

        protected override void OnAction(string action)
        {
            // The comparison is case-sensitive, so any other action string is treated as a cancel
            // and clears Result.
            if ("Ok".Equals(action))
            {

                ///Controllo validità SelezioneFile
                if(string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Introdurre un nome file valido", -1));
                    return;
                }
                else
                {
                    // The file must be opened first, because both update methods read the tasks
                    // from the opened project.
                    ApriGantt();
                    if (Entity.FromPianoProduzione)
                        AggiornaOrdini();
                    else
                        AggiornaProposte();
                    Entity.Result = Entity;
                }
            }
            else
            {
                Entity.Result = null;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if ("Ok".Equals(action))
            {
                if (this.SelezioneFile.IsReadOnly || string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                {
                    return false;
                }
            }

            return true;
        }


        private void ApriGantt()
        {
            try
            {
                ganttInterop.OpenGantt(Entity.PercorsoNomeFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void AggiornaOrdini()
        {
            foreach (Microsoft.Office.Interop.MSProject.Task task in ganttInterop.Project.Tasks)
            {
                // Number1 is converted to int before comparing, so a value of 42.0 matches
                // IdProposta 42. Only the first matching row is updated, and tasks with no
                // matching row are skipped.
                var riga = Entity.RigheOutputPianoProduzione.Where(a => a.IdProposta == Convert.ToInt32(task.Number1)).FirstOrDefault();
                if (riga != null)
                {
                    // Each date is assigned only when it differs from the task's date.
                    if (task.Start != riga.DataPresuntoInizio)
                    {
                        riga.DataPresuntoInizio = task.Start;
                    }
                    if (task.Finish != riga.DataPresuntaConsegna)
                    {
                        riga.DataPresuntaConsegna = task.Finish;
                    }
                }
            }
        }

        private void AggiornaProposte()
        {
            foreach (Microsoft.Office.Interop.MSProject.Task task in ganttInterop.Project.Tasks)
            {
                // Number1 is compared to IdProposta directly here, and both dates are overwritten
                // whenever a row matches.
                var riga = Entity.RigheProposte.Where(a => a.IdProposta == task.Number1).FirstOrDefault();
                if (riga != null)
                {
                    riga.DataInizioApprovvigionamento = task.Start;
                    riga.DataPresuntaConsegna = task.Finish;
                }
            }
        }
    }
}
