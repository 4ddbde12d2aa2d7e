/*
 * Exports a requirements analysis to a Microsoft Project Gantt file. CreaGantt opens a new project
 * at the start date, adds the factory calendar exceptions and inclusions, and builds the tasks. It
 * then deletes any file at the target path, saves, and closes the interop in a finally block.
 * GeneraGantt walks each level-0 finished-product bill, and AggiungiTask descends level by level,
 * adding one task per selected proposal of the enabled order types. Descendant tasks become
 * predecessors of their parent. Tasks are reused per proposal through ExistTask, and the shared
 * mCustomColumns list is refilled before each task's column values are written.
 */
using Pellarex.Produzione;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.MSProject;
using Pellarex.Enum;
using System.IO;

namespace Pellarex.ProduzioneAvanzata
{
    public class EsportaGantt
    {
        /// <summary>
        /// Colour passed to SetTaskType for production-order tasks. COLOR_OL is used for
        /// OrdineTerzista and COLOR_OF for OrdineAFornitore.
        /// </summary>
        private const int COLOR_OP = 11892014;
        private const int COLOR_OL = 6674943;
        private const int COLOR_OF = 9293992;

        /// <summary>
        /// Assigned in CreaGantt. Every other method uses it, so they only work inside a CreaGantt
        /// call.
        /// </summary>
        GanttInteropt ganttInterop;
        string mPercorsoNomeFile;
        DateTime mDataInizioProgetto;
        List<RigaEccezioni> mCalendarioFabbricaRigheEccezioni;
        List<RigaInclusioni> mCalendarioFabbricaRigheInclusioni;
        List<RigaFabbisognoAnalisiFabbisogni> mRigheFabbisogni;
        List<RigaStruttureDistinteBaseAnalisiFabbisogni> mRigheStruttureDistinteBase;
        List<RigaPropostaAnalisiFabbisogni> mRigheProposte;
        /// <summary>
        /// Built once by AggiungiColonneCustom, then reused as a holder whose ColumnValue entries
        /// are overwritten for each new task.
        /// </summary>
        List<TypeNewColumn> mCustomColumns;

        /// <summary>
        /// When true, only TipoOutput is filled and the task notes list every requirement row
        /// merged into the proposal.
        /// </summary>
        bool mAccorpaPropostePFSL;

        /// <summary>
        /// This flag and the next two select which provenances (production, subcontractor,
        /// supplier) produce tasks.
        /// </summary>
        bool mOrdiniProduzione;
        bool mOrdiniTerzista;
        bool mOrdiniFornitore;
        bool mCollegaTask;
        /// <summary>
        /// Both constructors overwrite this default.
        /// </summary>
        TipoTaskMode mTaskMode = TipoTaskMode.AutoSchedule;

        /// <summary>
        /// Copies settings from the parameter entity. The lists are stored as references, not
        /// copied.
        /// </summary>
        public EsportaGantt(
            EsportaGanttParamEntity esportaGanttParamEntity,
            List<RigaEccezioni> calendarioFabbricaRigheEccezioni,
            List<RigaInclusioni> calendarioFabbricaRigheInclusioni)
        {
            mPercorsoNomeFile = esportaGanttParamEntity.PercorsoNomeFile;
            mDataInizioProgetto = esportaGanttParamEntity.DataInizioProgetto;
            mRigheFabbisogni = esportaGanttParamEntity.RigheFabbisongni;
            mCalendarioFabbricaRigheEccezioni = calendarioFabbricaRigheEccezioni;
            mCalendarioFabbricaRigheInclusioni = calendarioFabbricaRigheInclusioni;
            mRigheStruttureDistinteBase = esportaGanttParamEntity.RigheStruttureDistinteBase;
            mRigheProposte = esportaGanttParamEntity.RigheProposte;
            mOrdiniProduzione = esportaGanttParamEntity.OrdiniProduzione;
            mOrdiniTerzista = esportaGanttParamEntity.OrdiniTerzista;
            mOrdiniFornitore = esportaGanttParamEntity.OrdiniFornitore;
            mAccorpaPropostePFSL = esportaGanttParamEntity.AccorpaPropostePFSL;
            mCollegaTask = esportaGanttParamEntity.CollegaTask;
            mTaskMode = esportaGanttParamEntity.TaskMode;
        }

        /// <summary>
        /// Same setup as the entity constructor, with every setting passed explicitly.
        /// </summary>
        public EsportaGantt(string percorsoNomeFile, DateTime dataInizioProgetto,
                            List<RigaEccezioni> calendarioFabbricaRigheEccezioni,
                            List<RigaInclusioni> calendarioFabbricaRigheInclusioni,
                            List<RigaFabbisognoAnalisiFabbisogni> righeFabbisogni,
                            List<RigaStruttureDistinteBaseAnalisiFabbisogni> righeStruttureDistinteBase,
                            List<RigaPropostaAnalisiFabbisogni> righeProposte
            , bool esportaOrdiniProduzione
            , bool esportaOrdiniTerzista
            , bool esportaOrdiniFornitore
            , bool accorpaPropostePFSL
            , bool collegaTask
            , TipoTaskMode taskMode)
        {
            this.mPercorsoNomeFile = percorsoNomeFile;
            this.mDataInizioProgetto = dataInizioProgetto;
            this.mRigheFabbisogni = righeFabbisogni;
            this.mCalendarioFabbricaRigheEccezioni = calendarioFabbricaRigheEccezioni;
            this.mCalendarioFabbricaRigheInclusioni = calendarioFabbricaRigheInclusioni;
            this.mRigheStruttureDistinteBase = righeStruttureDistinteBase;
            this.mRigheProposte = righeProposte;
            this.mOrdiniProduzione = esportaOrdiniProduzione;
            this.mOrdiniTerzista = esportaOrdiniTerzista;
            this.mOrdiniFornitore = esportaOrdiniFornitore;
            this.mAccorpaPropostePFSL = accorpaPropostePFSL;
            this.mCollegaTask = collegaTask;
            mTaskMode = taskMode;
        }

        public void CreaGantt()
        {
            try
            {
                MessageList messageList = new MessageList();
                ganttInterop = new GanttInteropt(ref messageList);

                ganttInterop.CreateNewGantt(mPercorsoNomeFile, mDataInizioProgetto);

                ganttInterop.AddCalendar(mCalendarioFabbricaRigheEccezioni, mCalendarioFabbricaRigheInclusioni);

                GeneraGantt();

                // Any existing file at the target path is removed before SaveProject writes the
                // new project.
                if (File.Exists(mPercorsoNomeFile))
                    File.Delete(mPercorsoNomeFile);

                ganttInterop.SaveProject();
            }
            catch (Exception ex)
            {
                // Rethrows to the caller. The finally block still closes the interop.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the interop is always closed.
                ganttInterop.CloseInterop();
            }
        }

        private void GeneraGantt()
        {
            AggiungiColonneCustom();

            // Only level-0 finished-product rows start a bill. Each bill is processed
            // independently by its NumeroDistinta.
            foreach (var rigaFabbisognoProdottoFinito in mRigheFabbisogni.Where(a => a.Livello == 0 && a.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito))
            {
                // The walk starts one level above the bill's deepest. Example: levels 0 to 3 give
                // 2, so AggiungiTask visits 2, 1, 0. Level-3 rows are reached only as descendants.
                int numeroMassimoLivelli = mRigheFabbisogni.Where(a => a.NumeroDistinta == rigaFabbisognoProdottoFinito.NumeroDistinta).ToList().Max(a => a.Livello) - 1;

                AggiungiTask(rigaFabbisognoProdottoFinito.NumeroDistinta, numeroMassimoLivelli);
            }

            // Column widths are fitted once, after every task exists.
            ganttInterop.SetBestFit();
        }

        /// <summary>
        /// InsertTask looks these columns up by ColumnName, so the first argument of each
        /// TypeNewColumn must match those lookups.
        /// </summary>
        private void AggiungiColonneCustom()
        {
            mCustomColumns = new List<TypeNewColumn>();
            mCustomColumns.Add(new TypeNewColumn("TipoOutput", "Tipo Documento", DataType.String));
            mCustomColumns.Add(new TypeNewColumn("TipoInput", "Tipo Input", DataType.String));
            mCustomColumns.Add(new TypeNewColumn("DataDocumento", "Data Doc. Input", DataType.Date));
            mCustomColumns.Add(new TypeNewColumn("NumeroDocumento", "Num. Doc. Input", DataType.String));
            mCustomColumns.Add(new TypeNewColumn("RagioneSocialeOrigine", "Ragione Sociale", DataType.String));

            ganttInterop.AddNewColumns(mCustomColumns);
        }

        private void AggiungiTask(int numeroDistinta, int livello)
        {
            // Rows at this level must have an enabled provenance and be a finished product or a
            // semi-finished item. Other child types get no parent task of their own.
            foreach (var rigaFabbisogniSemilavoratoAssociatoAdArticoloCliente in mRigheFabbisogni.Where(a => a.NumeroDistinta == numeroDistinta && a.Livello == livello)
                .Where(a => (a.TipoProvenienza == TipoProvenienza.OrdineProduzione && mOrdiniProduzione ||
                                    a.TipoProvenienza == TipoProvenienza.OrdineTerzista && mOrdiniTerzista ||
                                    a.TipoProvenienza == TipoProvenienza.OrdineAFornitore && mOrdiniFornitore) && (a.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito || a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)))
            {
                var listaIdTaskPredecessori = new List<int>();

                // The row's OrdNode and that path with "0/" appended are passed to the descendant
                // lookup, for example "1/2/" and "1/2/0/".
                foreach (var child in AnalisiFabbisogniBaseEntity.GetAllDescendant<RigaFabbisognoAnalisiFabbisogni>(rigaFabbisogniSemilavoratoAssociatoAdArticoloCliente.OrdNode, rigaFabbisogniSemilavoratoAssociatoAdArticoloCliente.OrdNode + "0/", mRigheStruttureDistinteBase, mRigheFabbisogni, new List<RigaFabbisognoAnalisiFabbisogni>().Where(a => (a.TipoProvenienza == TipoProvenienza.OrdineProduzione && mOrdiniProduzione ||
                                    a.TipoProvenienza == TipoProvenienza.OrdineTerzista && mOrdiniTerzista ||
                                    a.TipoProvenienza == TipoProvenienza.OrdineAFornitore && mOrdiniFornitore)).ToList()))
                {
                    int idTask = 0;
                    idTask = InsertTask(child);
                    // A 0 id means the child had no selected proposal, so it adds no predecessor.
                    if (idTask != 0)
                    {
                        listaIdTaskPredecessori.Add(idTask);
                    }
                }

                // The parent is inserted after its children so their task ids exist to link as
                // predecessors.
                InsertTask(rigaFabbisogniSemilavoratoAssociatoAdArticoloCliente, listaIdTaskPredecessori);
            }

            // Recurses one level up until level 0 has been processed.
            if (livello > 0)
            {
                AggiungiTask(numeroDistinta, livello - 1);
            }
        }

        /// <summary>
        /// Returns the existing task id when ExistTask reports one for this proposal. Otherwise it
        /// creates a task and returns its UniqueID. It returns 0 when the proposal is missing or
        /// not selected.
        /// </summary>
        private int InsertTask(RigaFabbisognoAnalisiFabbisogni rigaFabbisognoSemilavorato, List<int> predecessorID)
        {
            int newTaskID = ganttInterop.ExistTask(rigaFabbisognoSemilavorato.IdProposta);
            if (newTaskID == 0)
            {
                // Only a proposal marked Selected becomes a task. Any other proposal leaves
                // newTaskID at 0.
                var proposta = mRigheProposte.Where(a => a.IdProposta == rigaFabbisognoSemilavorato.IdProposta && a.IsSelected == TempTableColumnIsSelected.Selected).FirstOrDefault();
                if (proposta != null)
                {
                    Task newTask = null;
                    try
                    {
                        newTask = CreaTaskProject(proposta);

                        // The first requirement row with this proposal supplies the column values
                        // and provenance.
                        var rigaFabbisogni = mRigheFabbisogni.Where(a => a.IdProposta == proposta.IdProposta).FirstOrDefault();

                        // This writes into the shared column list. In merged mode the input
                        // columns are never assigned here, so they keep whatever value they
                        // already hold.
                        mCustomColumns.Where(a => a.ColumnName == "TipoOutput").FirstOrDefault().ColumnValue = rigaFabbisogni.TipoProvenienza;
                        if (!mAccorpaPropostePFSL)
                        {
                            mCustomColumns.Where(a => a.ColumnName == "TipoInput").FirstOrDefault().ColumnValue = rigaFabbisogni.TipoDocumento;
                            mCustomColumns.Where(a => a.ColumnName == "DataDocumento").FirstOrDefault().ColumnValue = rigaFabbisogni.DataDocumentoOrigine;
                            mCustomColumns.Where(a => a.ColumnName == "NumeroDocumento").FirstOrDefault().ColumnValue = rigaFabbisogni.NumeroDocumentoOrigine;
                            mCustomColumns.Where(a => a.ColumnName == "RagioneSocialeOrigine").FirstOrDefault().ColumnValue = rigaFabbisogni.RagioneSocialeOrigine;
                            // The late marker is applied only in non-merged mode.
                            if (proposta.InRitardo)
                                ganttInterop.SetTaskLate(newTask.UniqueID);
                        }
                        else
                        {
                            string noteInput = string.Empty;
                            // Builds one note line per requirement row of the proposal,
                            // concatenated in list order.
                            foreach (var rigaPropostaItemAccorpato in mRigheFabbisogni.Where(a => a.IdProposta == proposta.IdProposta))
                            {
                                noteInput += CreaNotaItemAccorpato(rigaPropostaItemAccorpato);
                            }

                            newTask.Notes = noteInput;
                        }

                        ganttInterop.SetValueCustomColumn(newTask.UniqueID, mCustomColumns);
                        newTaskID = newTask.UniqueID;


                        // Ids are joined with semicolons. Example: [12, 15] gives "12;15". Links
                        // are set only when linking is on and there are predecessors; the
                        // one-argument overload passes null.
                        if (mCollegaTask && predecessorID != null && predecessorID.Count > 0)
                        {
                            string predecessorIDs = string.Empty;
                            foreach (var id in predecessorID)
                            {
                                if (!string.IsNullOrWhiteSpace(predecessorIDs))
                                    predecessorIDs += ";";
                                predecessorIDs += id.ToString();
                            }
                            newTask.Predecessors = predecessorIDs;
                        }
                    }
                    finally
                    {
                        // Releases the task handle even when creation or column writing throws.
                        // newTask can still be null at this point.
                        ganttInterop.Release(newTask);
                    }
                }
            }

            return newTaskID;
        }

        private Task CreaTaskProject(RigaPropostaAnalisiFabbisogni proposta)
        {
            Task newTask = null;
            // The task name is the child code and the description joined by "-".
            newTask = ganttInterop.Project.Tasks.Add(proposta.CodiceFiglio + "-" + proposta.Descrizione);
            // Manual is set only for AutoSchedule. In other modes it keeps the value the new task
            // was created with.
            if (mTaskMode == TipoTaskMode.AutoSchedule)
                newTask.Manual = false;

            // Start and Finish are set only for non-null dates, written as short date strings.
            if (!DBHelper.IsNullDate(proposta.DataInizioApprovvigionamento))
                newTask.Start = proposta.DataInizioApprovvigionamento.ToShortDateString();
            if (!DBHelper.IsNullDate(proposta.DataPresuntaConsegna))
                newTask.Finish = proposta.DataPresuntaConsegna.ToShortDateString();
            // Stores the proposal id in the task's Number1 field.
            newTask.Number1 = proposta.IdProposta;

            newTask.Estimated = false;

            // Provenances outside these three get no SetTaskType call, so they keep the default
            // type and colour.
            switch (proposta.TipoProvenienza)
            {
                case TipoProvenienza.OrdineProduzione:
                    ganttInterop.SetTaskType(newTask.UniqueID, (int)TipoTaskMsPrj.ASAP, COLOR_OP);
                    break;
                case TipoProvenienza.OrdineAFornitore:
                    ganttInterop.SetTaskType(newTask.UniqueID, (int)TipoTaskMsPrj.ASAP, COLOR_OF);
                    break;
                case TipoProvenienza.OrdineTerzista:
                    ganttInterop.SetTaskType(newTask.UniqueID, (int)TipoTaskMsPrj.ASAP, COLOR_OL);
                    break;
            }

            return newTask;
        }

        /// <summary>
        /// Builds one note line for a merged requirement row. Unlisted document types leave the
        /// type text empty, and only customer orders add the "Cliente: " label.
        /// </summary>
        private string CreaNotaItemAccorpato(RigaFabbisognoAnalisiFabbisogni rigaFabbisogni)
        {
            var tipoMovimenoInput = string.Empty;
            var cliFor = string.Empty;
            switch (rigaFabbisogni.TipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    tipoMovimenoInput = "Ordine da Cliente ";
                    cliFor = "Cliente: ";
                    break;
                case TipologiaDocumento.CommessaCampi:
                    tipoMovimenoInput = "Piano di produzione ";
                    break;
                case TipologiaDocumento.OrdineProduzione:
                    tipoMovimenoInput = "Ordine di produzione ";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    tipoMovimenoInput = "Approvigionamento scorte ";
                    break;
            }

            // Example for a customer order: "Input: Ordine da Cliente  del: <date> Nr: 123
            // Cliente: <name>" followed by a newline. The type text's trailing space plus " del"
            // gives the double space.
            return "Input: " + tipoMovimenoInput + " del: " + rigaFabbisogni.DataDocumentoOrigine.ToShortDateString() + " Nr: " + rigaFabbisogni.NumeroDocumentoOrigine + " " + cliFor + rigaFabbisogni.RagioneSocialeOrigine + "\n";
        }

        /// <summary>
        /// Inserts a task with no predecessors. Used for descendant rows, so those tasks are never
        /// linked.
        /// </summary>
        private int InsertTask(RigaFabbisognoAnalisiFabbisogni rigaFabbisognoSemilavorato)
        {
            return InsertTask(rigaFabbisognoSemilavorato, null);
        }
    }
}
