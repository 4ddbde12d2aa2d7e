/*
 * Reconciles the placeholder movement details of one input document row in the MRP production
 * procedure with the details that production actually used. GestioneDettagliFittiziDocumentiInput
 * does the work: it reads the row through GetRigaDocumentoInput and its details through
 * GetDettagliDocumentoInput. It clones used details to take over the placeholder quantity and
 * turns any quantity left over into new details. SetDettaglioEvasioneDocCollegato builds a
 * fulfilment row for each new detail, and GetEvasioneDocumento supplies the existing fulfilment
 * rows whose quantities are refreshed. The placeholder rows are deleted before the new details and
 * fulfilment rows are written, and the caller's list then receives the resulting details of the
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Engine della procedura Mrp
    /// </summary>
    public partial class MRPEngine: AnalisiFabbisogniBaseEngine
    {
        #region Metodi privati di istanza
        /// <summary>
        /// Metodo privato che legge la dettaglio movimentazioni di un documento
        /// </summary>
        /// <param name="db">database</param>
        /// <param name="idDoc">id del documento</param>
        /// <param name="idRiga">id della riga</param>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <returns>elenco delle righe di dettaglio movimentazioni del documento</returns>
        private List<RigaDettaglioMovimentazioneBase> GetDettagliDocumentoInput(DataDB db, int idDoc, int idRiga, TipologiaDocumento tipoDocumento)
        {
            // Builds a SELECT * on the movement-detail table of the given document type and
            // filters it by document and, optionally, by row.
            StringBuilder sbWhere = new StringBuilder();
            string tabella = "";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDocumento", DataType.Int, idDoc));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, (short)tipoDocumento));

            // The table name comes from the document type and is formatted into the query text,
            // while the ids go in as parameters.
            tabella = GetTabellaMovimentazione(tipoDocumento);

            sbWhere.AppendFormat("SELECT * FROM {0} ", tabella);
            sbWhere.Append("WHERE IdDoc = @IdDocumento ");
            // With idRiga of zero or less no row filter is added, so the details of every row of
            // the document are returned.
            if (idRiga > 0)
                sbWhere.Append("AND IdRiga = @IdRiga ");

            // ExecuteRead maps each result row to a RigaDettaglioMovimentazioneBase in the
            // returned list.
            return db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sbWhere.ToString(), parameters);
        }

        /// <summary>
        /// Metodo privato che legge la dettaglio evasione di un documento
        /// </summary>
        /// <param name="db">database</param>
        /// <param name="idDoc">id del documento</param>
        /// <param name="idRiga">id della riga</param>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <param name="input">se il documento è in input nella produzione</param>
        /// <returns>elenco delle righe di dettaglio evasione del documento</returns>
        private List<RigaDettaglioEvasioneCommon> GetEvasioneDocumento(DataDB db, int idDoc, int idRiga, TipologiaDocumento tipoDocumento, bool input)
        {
            // Same query shape as GetDettagliDocumentoInput, but it reads fulfilment rows instead
            // of movement details.
            StringBuilder sbWhere = new StringBuilder();
            string tabella = "";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDocumento", DataType.Int, idDoc));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            parameters.Add(new DataParameter("TipoDocumento", DataType.Int, (short)tipoDocumento));

            // The input flag goes to GetTabellaEvasione together with the type, so one document
            // type can map to different fulfilment tables depending on whether it is production
            // input or output.
            tabella = GetTabellaEvasione(tipoDocumento, input);

            sbWhere.AppendFormat("SELECT * FROM {0} ", tabella);
            sbWhere.Append("WHERE IdDoc = @IdDocumento ");
            // As with the movement details, idRiga of zero or less reads the fulfilment rows of
            // every row of the document.
            if (idRiga > 0)
                sbWhere.Append("AND IdRiga = @IdRiga");

            return db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sbWhere.ToString(), parameters);
        }

        /// <summary>
        /// Metodo privato che legge il dettaglio di un una riga documento
        /// </summary>
        /// <param name="db">database</param>
        /// <param name="idDoc">id del documento</param>
        /// <param name="idRiga">id della riga</param>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <returns>LA riga documento</returns>
        private RigaDocumentoBase GetRigaDocumentoInput(DataDB db, int idDoc, int idRiga, TipologiaDocumento tipoDocumento)
        {
            // Reads a single document row joined with its article, for the row that
            // GestioneDettagliFittiziDocumentiInput reconciles.
            StringBuilder sbWhere = new StringBuilder();
            string tabella = "";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDocumento", DataType.Int, idDoc));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
        

            // Unlike the other readers, this one always applies the row filter, so idRiga has to
            // name an existing row of the document.
            tabella = GetTabellaRighe(tipoDocumento);

            sbWhere.AppendFormat("SELECT * FROM {0} R ", tabella);
            // The join on CodArt with the article master puts the article columns on the same
            // result as the row columns.
            sbWhere.Append("INNER JOIN MAGAnagraficaArticoli A ON R.CodArt = A.CodArt ");
            // Production documents link their rows through IdMPS rather than IdDoc, so for that
            // type idDoc is matched against IdMPS.
            if (tipoDocumento == TipologiaDocumento.DocumentoProduzione)
                sbWhere.Append("WHERE R.IdMPS = @IdDocumento ");
            else
                sbWhere.Append("WHERE R.IdDoc = @IdDocumento ");

            sbWhere.Append("AND IdRiga = @IdRiga");
            
            return db.ExecuteRead<RigaDocumentoBase>(sbWhere.ToString(), parameters);
        }

        /// <summary>
        /// Metodo privato che popola i dati della dettaglio evasione total per il documento collegato corrispondente ai dettagli utilizzati
        /// </summary>
        /// <param name="rigaDettaglioMovimentazione">riga dettaglio movimentazione utilizzata</param>
        /// <returns>la dettaglio evasione total con i dati del documento collegato</returns>
        private RigaDettaglioEvasioneCommon SetDettaglioEvasioneDocCollegato(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
        {
            // Creates a fulfilment row in state Added for a movement detail the caller has just
            // created. It copies the document, row, detail numbers and ordered quantities, starts
            // NrDettaglioEvasione at 1, sets every linked-document field to zero or Nessuno and
            // every fulfilled quantity to zero, and leaves the row open.
            RigaDettaglioEvasioneCommon rigaDettaglioEvasioneTotal = new RigaDettaglioEvasioneCommon();
            rigaDettaglioEvasioneTotal.State = EntityState.Added;
            rigaDettaglioEvasioneTotal.IdDocumento = rigaDettaglioMovimentazione.IdDocumento;
            rigaDettaglioEvasioneTotal.IdRiga = rigaDettaglioMovimentazione.IdRiga;
            rigaDettaglioEvasioneTotal.NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio;
            rigaDettaglioEvasioneTotal.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
            rigaDettaglioEvasioneTotal.NrDettaglioEvasione = 1;
            rigaDettaglioEvasioneTotal.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
            rigaDettaglioEvasioneTotal.IdDocumentoCollegato = 0;
            rigaDettaglioEvasioneTotal.IdRigaDocumentoCollegato = 0;
            rigaDettaglioEvasioneTotal.NrDettaglioDocumentoCollegato = 0;
            rigaDettaglioEvasioneTotal.NrDettaglioMovimentazioneDocumentoCollegato = 0;
            rigaDettaglioEvasioneTotal.NrDettaglioEvasioneDocumentoCollegato = 0;
            rigaDettaglioEvasioneTotal.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
            rigaDettaglioEvasioneTotal.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
            rigaDettaglioEvasioneTotal.QtaEvasa = 0;
            rigaDettaglioEvasioneTotal.QtaEvasaBase = 0;
            rigaDettaglioEvasioneTotal.QtaCrossAreaEvasa = 0;
            rigaDettaglioEvasioneTotal.QtaCrossAreaEvasaBase = 0;
            rigaDettaglioEvasioneTotal.Chiusa = false;
            return rigaDettaglioEvasioneTotal;
        }

        /// <summary>
        /// Metodo privato che gestisce i dettagli fittizi dei documenti INPUT di una produzione (procedura Mrp)
        /// </summary>
        /// <param name="db">database</param>
        /// <param name="idDoc">id del documento</param>
        /// <param name="idRiga">id della riga</param>
        /// <param name="tipoDocumentoInput">tipo documento di input</param>
        /// <param name="tipoDocumentoOutput">tipo documento di output</param>
        /// <param name="dettagliUtilizzatiInDocumentoInput">elenco dei dettagli movimentazione utilizzati per la produzione</param>
        /// <param name="dettagliModificatiInDocumentoInput">elenco dei dettagli movimentazione aggiornati se fittizi (teste per la produzione analizzata)</param>
        /// <param name="dettagliTestaOutput">elenco dei dettagli movimentazione della testa dei documenti in produzione (MPS)</param>
        /// <param name="evasioneTestaOutput">elenco dei dettagli di evasione della testa dei documenti (da evadere)</param>
        private void GestioneDettagliFittiziDocumentiInput(DataDB db, int idDoc, int idRiga, TipologiaDocumento tipoDocumentoInput, 
            TipologiaDocumento tipoDocumentoOutput, List<RigaDettaglioMovimentazioneBase> dettagliUtilizzatiInDocumentoInput,
            List<RigaDettaglioMovimentazioneBase> dettagliModificatiInDocumentoInput, 
            IEnumerable<RigaDettaglioMovimentazioneBase> dettagliTestaOutput, IEnumerable<RigaDettaglioEvasioneCommon> evasioneTestaOutput)
        {
            // The document row is read first because its IdRiga, not the idRiga argument, is the
            // row key used in every query, delete and new detail below.
            StringBuilder sbSql = new StringBuilder();
            RigaDocumentoBase rigaDocumento = GetRigaDocumentoInput( db,  idDoc,  idRiga,  tipoDocumentoInput);
            List<RigaDettaglioMovimentazioneBase> listaDettagliMovimentazioni = GetDettagliDocumentoInput(db, idDoc, idRiga, tipoDocumentoInput);
            // fattoreConversione ends up holding the factor of the last clone, or of the first
            // used detail in the remaining-quantity branch. nrDettaglioMovMax numbers the clones
            // and then seeds the numbering of any remaining-quantity details.
            decimal fattoreConversione = 0;
            int nrDettaglioMovMax = 0;
            decimal qtaDettaglioFittizio = 0;
            decimal qtaDettaglioBaseFittizio = 0;
            // Collects the details to write back: real details used by production, clones that
            // take over placeholder quantity, and new details for what remains. At the end the
            // entries of this row are appended to dettagliModificatiInDocumentoInput; when the
            // list is empty, the details read at the start are appended unchanged instead.
            List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioniModificati = new List<RigaDettaglioMovimentazioneBase>();
            List<RigaDettaglioEvasioneCommon> listaEvasione = new List<RigaDettaglioEvasioneCommon>();
            string tabellaMovimentazioni = GetTabellaMovimentazione(tipoDocumentoInput);
            string tabellaEvasioneInput = GetTabellaEvasione(tipoDocumentoInput, true);
            string tabellaEvasioneOutput = GetTabellaEvasione(tipoDocumentoOutput, false);

            DataParameters parameters = new DataParameters();
            // These two parameters serve every query and delete of this method.
            parameters.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDoc));
            parameters.Add(new DataParameter("@IdRigaCollegata", DataType.Int, rigaDocumento.IdRiga));
            //Where dove sono tutti 0 e gli attributi/commesse sono tutti vuoti, singifica che il dettaglio è fittizio
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
            sbWhere.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
            sbWhere.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
            sbWhere.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
            // The sum covers only placeholder details with NrDettaglio 1, while the deletes
            // further down match placeholders whatever their NrDettaglio.
            sbWhere.AppendFormat("AND NrDettaglio = {0} ", 1);

            sbSql.Clear();
            // SUM over no matching rows still returns one row, with a null QtaDettaglio. The check
            // below therefore runs the reconciliation only when the row has at least one
            // placeholder detail; otherwise the method just hands back the details it read.
            sbSql.AppendFormat("SELECT SUM(QtaDettaglio) As QtaDettaglio, SUM(QtaDettaglioBase) As QtaDettaglioBase FROM {0} ", tabellaMovimentazioni);
            sbSql.Append(sbWhere.ToString());

            DataTable dtQta = new DataTable();
            db.ExecuteRead(dtQta, sbSql.ToString(), parameters);
            if (dtQta.Rows.Count > 0 && dtQta.Rows[0]["QtaDettaglio"] != System.DBNull.Value)
            {
                sbSql.Clear();
                // Finds the highest movement-detail number among the row's real details, meaning
                // those with at least one nonzero lot, serial, coordinate or variant id; clones
                // are numbered upward from it.
                sbSql.AppendFormat("SELECT MAX(NrDettaglioMov) As NrDettaglioMov FROM {0} ", tabellaMovimentazioni);
                sbSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                sbSql.Append("(IdLotto != 0 OR IdMatricola != 0 OR IdCoordinataW != 0 OR IdCoordinataX != 0 OR IdCoordinataY != 0 OR IdCoordinataZ != 0 OR ");
                sbSql.Append("IdVariante1 != 0 OR IdVariante2 != 0 OR IdVariante3 != 0 OR IdVariante4 != 0 OR IdVariante5 != 0) ");
                sbSql.AppendFormat("AND NrDettaglio = {0} ", 1);

                DataTable dtNrDettaglio = new DataTable();
                db.ExecuteRead(dtNrDettaglio, sbSql.ToString(), parameters);
                if (dtNrDettaglio.Rows.Count > 0)
                {
                    nrDettaglioMovMax = dtNrDettaglio.Rows[0].GetField<int>("NrDettaglioMov");
                }
                else
                {
                    nrDettaglioMovMax = 0;
                }
                // The placeholder quantity still to be covered, in document units and in base
                // units; it shrinks as used details are cloned.
                qtaDettaglioFittizio = dtQta.Rows[0].GetField<decimal>("QtaDettaglio");
                qtaDettaglioBaseFittizio = dtQta.Rows[0].GetField<decimal>("QtaDettaglioBase");

                List<RigaDettaglioMovimentazioneBase> listDettaglioMovimentazioneAggiornato = new List<RigaDettaglioMovimentazioneBase>();
                // Walks the used details in list order and matches each one to a detail of this
                // row by movement-detail number; used details with no match are ignored.
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioUtilizzato in dettagliUtilizzatiInDocumentoInput)
                {
                    RigaDettaglioMovimentazioneBase dettaglioTrovato = listaDettagliMovimentazioni.Where(d => d.NrDettaglioMovimentazione == rigaDettaglioUtilizzato.NrDettaglioMovimentazione).FirstOrDefault();
                    if (dettaglioTrovato != null)
                    {
                        // A used real detail is kept as it is, queued for writing, and has its
                        // quantity recomputed below.
                        if (!dettaglioTrovato.IsDettaglioFittizio)
                        {
                            listDettaglioMovimentazioneAggiornato.Add(dettaglioTrovato);
                            dettagliMovimentazioniModificati.Add(dettaglioTrovato);
                            continue;
                        }

                        // If the modified list already holds a detail with this number that was
                        // not cloned here, the used quantity is only subtracted from the
                        // placeholder total and no further clone is added.
                        RigaDettaglioMovimentazioneBase dettaglioMovimentazioneAggiornato = dettagliMovimentazioniModificati.Where(d => d.NrDettaglioMovimentazione == rigaDettaglioUtilizzato.NrDettaglioMovimentazione && d.State != EntityState.Added).FirstOrDefault();
                        if (dettaglioMovimentazioneAggiornato != null)
                        {
                            qtaDettaglioFittizio -= rigaDettaglioUtilizzato.QtaDettaglio;
                            qtaDettaglioBaseFittizio -= rigaDettaglioUtilizzato.QtaDettaglioBase;
                            rigaDettaglioUtilizzato.NrDettaglioMovimentazione = dettaglioMovimentazioneAggiornato.NrDettaglioMovimentazione;
                            continue;
                        }

                        // The used detail is cloned into a new detail of this row with NrDettaglio
                        // 1 and the next free number. The used detail is then repointed to the
                        // clone, so the summing below and the caller both see the new number.
                        RigaDettaglioMovimentazioneBase dettaglioMovimentazioneClone = (RigaDettaglioMovimentazioneBase)rigaDettaglioUtilizzato.Clone();
                        dettaglioMovimentazioneClone.IdDocumento = idDoc;
                        dettaglioMovimentazioneClone.IdRiga = rigaDocumento.IdRiga;
                        dettaglioMovimentazioneClone.NrDettaglio = 1;
                        dettaglioMovimentazioneClone.NrDettaglioMovimentazione = ++nrDettaglioMovMax;
                        rigaDettaglioUtilizzato.NrDettaglioMovimentazione = dettaglioMovimentazioneClone.NrDettaglioMovimentazione;
                        fattoreConversione = dettaglioMovimentazioneClone.FattoreConversione;
                        // The clone is capped to the remaining quantity when that is positive and
                        // no larger than the clone. Example: with 10 remaining and used details of
                        // 4 and 8, the first clone keeps 4 and leaves 6; the second is cut to 6,
                        // leaving 0, and the loop stops. When the placeholder total is zero or
                        // less, the clone keeps its full quantity and the total goes negative.
                        if (qtaDettaglioFittizio <= dettaglioMovimentazioneClone.QtaDettaglio && qtaDettaglioFittizio > 0)
                        {
                            dettaglioMovimentazioneClone.QtaDettaglio = qtaDettaglioFittizio;
                            dettaglioMovimentazioneClone.QtaDettaglioBase = qtaDettaglioBaseFittizio;
                        }

                        // When the clone was capped, its base quantity was set to the remaining
                        // base quantity, so both totals reach zero together.
                        qtaDettaglioFittizio -= dettaglioMovimentazioneClone.QtaDettaglio;
                        qtaDettaglioBaseFittizio -= dettaglioMovimentazioneClone.QtaDettaglioBase;
                        dettaglioMovimentazioneClone.State = EntityState.Added;
                        dettagliMovimentazioniModificati.Add(dettaglioMovimentazioneClone);
                        // Each clone gets its own fulfilment row, with no linked document and
                        // nothing fulfilled yet.
                        listaEvasione.Add(SetDettaglioEvasioneDocCollegato(dettaglioMovimentazioneClone));

                        // Once the placeholder quantity is used up, the rest of the used details
                        // are not examined, so any that still point at a placeholder keep their
                        // old number.
                        if (qtaDettaglioFittizio <= 0)
                            break;
                    }
                }

                //Popolo dati della dettaglio evasione del documento di input
                List<RigaDettaglioEvasioneCommon> dettaglioEvasioneTotal = GetEvasioneDocumento(db, idDoc, idRiga, tipoDocumentoInput, true);
                // Each real detail used by production gets its quantity rebuilt as the sum of the
                // used details that carry its number. The input fulfilment rows of that detail
                // take the same quantities and are queued for writing with the clones' fulfilment
                // rows.
                foreach (RigaDettaglioMovimentazioneBase dettaglioDaIncrementare in listDettaglioMovimentazioneAggiornato)
                {
                    // The quantity is zeroed first so it equals only what production used: used
                    // details of 3 and 2 with its number give 5, whatever it held before.
                    dettaglioDaIncrementare.QtaDettaglio = 0;
                    dettaglioDaIncrementare.QtaDettaglioBase = 0;

                    foreach (RigaDettaglioMovimentazioneBase rigaDettaglioUtilizzato in dettagliUtilizzatiInDocumentoInput)
                    {
                        if (dettaglioDaIncrementare.NrDettaglioMovimentazione == rigaDettaglioUtilizzato.NrDettaglioMovimentazione)
                        {
                            dettaglioDaIncrementare.QtaDettaglio += rigaDettaglioUtilizzato.QtaDettaglio;
                            dettaglioDaIncrementare.QtaDettaglioBase += rigaDettaglioUtilizzato.QtaDettaglioBase;
                        }
                    }

                    foreach (RigaDettaglioEvasioneCommon rigaEvasioneTotal in dettaglioEvasioneTotal.Where(d => d.NrDettaglioMovimentazione == dettaglioDaIncrementare.NrDettaglioMovimentazione))
                    {
                        rigaEvasioneTotal.QtaDettaglio = dettaglioDaIncrementare.QtaDettaglio;
                        rigaEvasioneTotal.QtaDettaglioBase = dettaglioDaIncrementare.QtaDettaglioBase;
                        listaEvasione.Add(rigaEvasioneTotal);
                    }
                }

                sbSql.Clear();
                // nrDettMov continues after the last clone, so details created for the remaining
                // quantity never reuse a clone's number.
                int nrDettMov = nrDettaglioMovMax;
                // Placeholder quantity fully covered: the placeholder rows are removed and only
                // clones and real details remain.
                if (qtaDettaglioFittizio <= 0)
                {
                    sbSql.Clear();
                    // The placeholders are deleted before anything is written. Clone numbers count
                    // up from the highest real-detail number, so they can equal numbers still held
                    // by placeholder rows.
                    sbSql.AppendFormat("DELETE {0} ", tabellaMovimentazioni);
                    sbSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                    sbSql.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                    sbSql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                    sbSql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");

                    db.ExecuteCommand(sbSql.ToString(), parameters);
                    // Movement details are written to the input movement table and then their
                    // fulfilment rows to the input fulfilment table.
                    db.ExecuteUpdate(dettagliMovimentazioniModificati, "SELECT * FROM " + tabellaMovimentazioni);
                    db.ExecuteUpdate(listaEvasione, "SELECT * FROM " + tabellaEvasioneInput);
                }
                else
                {
                    RigaDettaglioMovimentazioneBase movimentazione;
                    // For the details created below, the conversion factor of the first used
                    // detail, if there is one, replaces the one kept from the last clone.
                    RigaDettaglioMovimentazioneBase dettaglioUtilizzato = dettagliUtilizzatiInDocumentoInput.FirstOrDefault();
                    if (dettaglioUtilizzato != null)
                        fattoreConversione = dettaglioUtilizzato.FattoreConversione;
                    // For serial-tracked rows the remainder becomes one detail per unit, each with
                    // quantity and base quantity 1. The loop runs while idx is below the decimal
                    // remainder, so 2.5 remaining creates three details.
                    if (rigaDocumento.GestitoMatricole)
                    {
                        for (int idx = 0; idx < qtaDettaglioFittizio; idx++)
                        {
                            movimentazione = new RigaDettaglioMovimentazioneBase();
                            movimentazione.IdDocumento = idDoc;
                            movimentazione.IdRiga = rigaDocumento.IdRiga;
                            movimentazione.NrDettaglio = 1;
                            movimentazione.QtaDettaglio = 1;
                            movimentazione.QtaDettaglioBase = 1;
                            movimentazione.NrDettaglioMovimentazione = ++nrDettMov;
                            movimentazione.FattoreConversione = fattoreConversione;
                            movimentazione.State = EntityState.Added;
                            dettagliMovimentazioniModificati.Add(movimentazione);
                            listaEvasione.Add(SetDettaglioEvasioneDocCollegato(movimentazione));
                        }
                    }
                    else
                    {
                        // Otherwise one new detail carries the whole remaining quantity and base
                        // quantity, with only its keys, quantities and conversion factor set.
                        movimentazione = new RigaDettaglioMovimentazioneBase();
                        movimentazione.IdDocumento = idDoc;
                        movimentazione.IdRiga = rigaDocumento.IdRiga;
                        movimentazione.NrDettaglio = 1;
                        movimentazione.QtaDettaglio = (qtaDettaglioFittizio);
                        movimentazione.QtaDettaglioBase = (qtaDettaglioBaseFittizio);
                        movimentazione.NrDettaglioMovimentazione = ++nrDettMov;
                        movimentazione.FattoreConversione = fattoreConversione;
                        movimentazione.State = EntityState.Added;
                        dettagliMovimentazioniModificati.Add(movimentazione);
                        listaEvasione.Add(SetDettaglioEvasioneDocCollegato(movimentazione));

                        #region Verifico se nel documento di output mi sono stati riportati i dettagli fittizi e li aggiorno
                        //Questo avviene quando nelle regole di riporto ho il riporto su riga anziche su testa se non sonvo presenti in output
                        if (tipoDocumentoOutput != TipologiaDocumento.Nessuno)
                        {
                            //Cerco l'eventuale dettaglio del documento di Output da aggiornare e lo aggiorno
                            RigaDettaglioEvasioneCommon rigaDettaglioEvasioneOutput = (from dmod in dettagliTestaOutput
                                                                                       where dmod.IdDocumento == idDoc && dmod.IdRiga == rigaDocumento.IdRiga && dmod.NrDettaglioMovimentazione == 0
                                                                                       join devas in evasioneTestaOutput on new { a = dmod.IdDocumento, b = dmod.IdRiga, c = dmod.NrDettaglioMovimentazione }
                                                                                       equals new { a = devas.IdDocumentoCollegato, b = devas.IdRigaDocumentoCollegato, c = devas.NrDettaglioMovimentazioneDocumentoCollegato }
                                                                                       select devas).FirstOrDefault();
                            // The output fulfilment row found above is linked to this row with
                            // movement-detail number 0. It is repointed to the new detail and
                            // written at once to the output fulfilment table, ahead of the delete.
                            // This happens only in the single-detail branch.
                            if (rigaDettaglioEvasioneOutput != null)
                            {
                                rigaDettaglioEvasioneOutput.NrDettaglioMovimentazioneDocumentoCollegato = movimentazione.NrDettaglioMovimentazione;
                                rigaDettaglioEvasioneOutput.State = EntityState.Modified;
                                db.ExecuteUpdate(rigaDettaglioEvasioneOutput, "SELECT * FROM " + tabellaEvasioneOutput);
                            }
                        }
                        #endregion
                    }

                    sbSql.Clear();
                    // Same delete-then-write order as the fully covered branch, now also writing
                    // the new details that hold the remaining quantity and their fulfilment rows.
                    sbSql.AppendFormat("DELETE {0} ", tabellaMovimentazioni);
                    sbSql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                    sbSql.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                    sbSql.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                    sbSql.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");

                    db.ExecuteCommand(sbSql.ToString(), parameters);
                    db.ExecuteUpdate(dettagliMovimentazioniModificati, "SELECT * FROM " + tabellaMovimentazioni);
                    db.ExecuteUpdate(listaEvasione, "SELECT * FROM " + tabellaEvasioneInput);

                }
            }

            //Ritorno tutti i nuovi dettagli inseriti di questa riga documento 
            if (dettagliMovimentazioniModificati.Count > 0)
                dettagliModificatiInDocumentoInput.AddRange(dettagliMovimentazioniModificati.Where(d => d.IdDocumento == idDoc && d.IdRiga == rigaDocumento.IdRiga));
            else
                dettagliModificatiInDocumentoInput.AddRange(listaDettagliMovimentazioni);
        }
        #endregion

        #region MRP
        /// <summary>
        /// Genera gli ordini di lavorazione terzista con i parametri predefiniti
        /// </summary>
        protected virtual void GeneraOrdiniLavorazioneTerzista()
        {
            // Delegates to the two-argument overload with both values set to zero.
            GeneraOrdiniLavorazioneTerzista(0, 0);
        }
        #endregion
    }
}
