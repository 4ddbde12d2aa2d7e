/*
 * Builds one purchase request from the selected proposals whose origin is requirement analysis,
 * links it to their demand rows, checks it and, unless running as a check list, saves it and
 * stamps the new document id back onto the proposal and detail rows in one transaction. The other
 * methods read proposal rows, their detail rows and the rows used in netting, each on its own
 * connection. They also write generated document ids onto proposal, demand and production rows,
 * and create or empty the temp tables that hold positive and negative outcomes. They share the
 * analysis entity (table names, in-memory demand lists, flags) and the richiestaDiAcquistoPrepare
 * field, which CreateRichiestaDiAcquistoPrepare must set before FillDocumentoEntity runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Acquisti;
using Pellarex.Produzione;
using System.Linq.Expressions;
using Pellarex.EstroAF.Engines;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : AnalisiFabbisogniBaseEngine
    {
        #region FUNZIONI E PROCEDURE PROTECTED E PRIVATE DEL MODULO INFERENZIALE

        /// <summary>
        /// Genera la richiesta di acquisto.
        /// </summary>
        protected virtual void GeneraRichiestaDiAcquisto()
        {
            // Created here but opened only on the save path; the finally block closes it whether
            // or not it was opened.
            DataDB dataDB = DataDBFactory.DBCreate();
            MessageList msg = new MessageList();
            // Selected proposals of this origin with a positive proposed quantity; when
            // GeneraOrdiniFornitore is set, only rows with a supplier are read.
            List<RigaPropostaAnalisiFabbisogni> righeRda = GetRigheProposte(TipoProvenienza.AnalisiFabbisogni);
            // Detail rows joined to the selected proposals of the same origin; unlike the proposal
            // query, this one does not filter on quantity.
            List<RigaPropostaAnalisiFabbisogniDettaglio> righeDettagliRda =
            GetRigheProposteDettagliGenerazioneOrdini(TipoProvenienza.AnalisiFabbisogni);
            // Comes back empty when the entity has no netting table, so later filtering never sees
            // null.
            List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica = GetRigheDettagliUtilizzatiInNettifica();
            
            // With no selected proposals the method returns without creating a document or writing
            // any outcome row.
            if (righeRda.Count > 0)
            {
                DocumentoAcquistoEngine acquistoEngine = CreateEngine<DocumentoAcquistoEngine>(ItemName.GetItemName(TipologiaDocumento.RichiestaDiAcquisto));
                var richiestaDiAcquistoEntity = acquistoEngine.ExecuteRead<RichiestaDiAcquistoEntity>();
                // The note on the new document carries the end of the planning period, formatted
                // as a date for the current user.
                richiestaDiAcquistoEntity.Commento = "Elaborazione MRP del " + Entity.DataPianificazioneAl.ToString(CurrentUserContext.Data(UserContext.Current));
                
                // These two lists feed AggiornaDettagliDocumentoInputCollegato only and are filled
                // only when changes are saved.
                List<RigaFabbisognoAnalisiFabbisogni> righeGenerazione = new List<RigaFabbisognoAnalisiFabbisogni>();
                List<RigaDettaglioUtilizzatiInNettifica> righeDettaglioUtilizziNettificaGenerazione = new List<RigaDettaglioUtilizzatiInNettifica>();

                foreach (RigaPropostaAnalisiFabbisogni rigaMateriale in righeRda)
                {
                    // Demand rows are taken from the in-memory list, not from the database,
                    // matched on the proposal id.
                    var righeFabbisogno = Entity.RigheFabbisogniList.Where(a => a.IdProposta == rigaMateriale.IdProposta).ToList();

                    // In check-list mode nothing is saved, so there is no point collecting rows
                    // for the post-save updates.
                    if (!Entity.ListaControllo)
                    {
                        righeGenerazione.AddRange(righeFabbisogno);
                        // Only the netting rows of the current proposal are kept for the update,
                        // while FillDocumentoEntity below receives the full netting list.
                        righeDettaglioUtilizziNettificaGenerazione.AddRange(righeDettagliUtilizzatiInNettifica.Where(a => a.IdProposta == rigaMateriale.IdProposta).ToList());
                    }

                    foreach (RigaFabbisognoAnalisiFabbisogni rigaFabbisogno in righeFabbisogno)
                    {
                        // A link is added only when no link with the same document id, row id and
                        // document type exists. Example: two demand rows that point to the same
                        // order row under different proposals yield one link, not two.
                        if (richiestaDiAcquistoEntity.DocumentiLink.Where(a => a.IdDocumentoLink == rigaFabbisogno.IdDocumento &&
                                                                               a.IdRigaLink == rigaFabbisogno.IdRiga &&
                                                                               a.TipoDocumentoLink == rigaFabbisogno.TipoDocumento).ToList().Count == 0)
                        {
                            DocumentoAcquistoDocumentiLink rigaDocumentoLink = new DocumentoAcquistoDocumentiLink();
                            rigaDocumentoLink.IdDocumentoLink = rigaFabbisogno.IdDocumento;
                            rigaDocumentoLink.IdRigaLink = rigaFabbisogno.IdRiga;
                            rigaDocumentoLink.TipoDocumentoLink = rigaFabbisogno.TipoDocumento;

                            richiestaDiAcquistoEntity.DocumentiLink.Add(rigaDocumentoLink);
                        }

                    }
                }

                // Must run before FillDocumentoEntity, since it assigns the
                // richiestaDiAcquistoPrepare field used on the next lines.
                CreateRichiestaDiAcquistoPrepare();
                // Hook for subclasses; it does nothing here and runs after the links are added but
                // before the entity is filled.
                PreFillRichiestaDiAcquistoEntity(richiestaDiAcquistoEntity);
                // Fills the request from all selected proposals and all their detail rows at once,
                // so one document covers every proposal, using the numbering, registration and
                // ownership settings stored on the analysis entity.
                richiestaDiAcquistoPrepare.FillDocumentoEntity(righeDettagliRda,
                                         0,
                                         righeRda,
                                         richiestaDiAcquistoEntity,
                                         righeDettagliUtilizzatiInNettifica,
                                         Entity.CodiceProprieta_RDA,
                                         Entity.NumeraDocumento_RDA,
                                         Entity.RegistraDocumento_RDA,
                                         Entity.RigheProposte.TableName,
                                         Entity.GeneraNoteRiferimentoDocumenti,
                                         true,
                                         false);                
                // Set after the fill and before the check, so the check runs with warnings turned
                // off whenever WarningBloccanti is false.
                richiestaDiAcquistoEntity.WarningOff = !Entity.WarningBloccanti;
                // Runs before ExecuteCheckEntity, so anything a subclass changes here is also
                // validated.
                PostFillRichiestaDiAcquistoEntity(richiestaDiAcquistoEntity);
                // The check result replaces the empty list made above; these messages are what a
                // negative outcome reports.
                msg = acquistoEngine.ExecuteCheckEntity();               

                if (richiestaDiAcquistoEntity.IsValidated)
                {
                    if (!Entity.ListaControllo)
                    {
                        try
                        {
                            // Saving the document and stamping its id on the proposal rows share
                            // one transaction, so a failure in either leaves neither in place.
                            dataDB.Open();
                            dataDB.BeginTransaction();

                            // The update gets the open connection so the document is written
                            // inside the transaction begun above.
                            acquistoEngine.ExecuteUpdate(dataDB);

                            // Read after the update, so both lists hold the detail rows as saved
                            // with the new document.
                            var listaDettContabili = richiestaDiAcquistoEntity.DettagliMovimentazione;
                            var listaDettEvasione = richiestaDiAcquistoEntity.DettaglioEvasione;


                            // Updates the input documents linked to the demand rows collected
                            // above, using the saved movement and fulfilment details.
                            AggiornaDettagliDocumentoInputCollegato(dataDB, 
                                                                    righeGenerazione, 
                                                                    righeDettaglioUtilizziNettificaGenerazione, 
                                                                    listaDettContabili, 
                                                                    listaDettEvasione,
                                                                    TipologiaDocumento.OrdineProduzione);

                            // The three-argument overload passes proposal id and supplier as 0;
                            // the purchase request branch updates every proposal row of this
                            // origin, with no test on IsSelected.
                            AggiornaIdDocLinkProposte(dataDB, TipologiaDocumento.RichiestaDiAcquisto, richiestaDiAcquistoEntity.IdDocumento);                            
       
                            // Committed before the outcome is written, so the outcome table
                            // reflects only a completed save.
                            dataDB.CommitTransaction();

                            // The first proposal row stands for the whole document in the outcome;
                            // the count test above guarantees it exists.
                            RiempiTabellaEsitoPositivo(richiestaDiAcquistoEntity, righeRda[0]);
                        }
                        catch (Exception ex)
                        {
                            // The test covers failures raised before BeginTransaction, such as a
                            // failed Open, when there is nothing to roll back.
                            if (dataDB.IsTranctionActive) dataDB.RollbackTransaction();

                            // The exception text becomes the single argument of a "{0}" error
                            // message with code -1, added after the check messages.
                            MessageItem item = new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() });
                            msg.Add(item);

                            RiempiTabelleEsitoNegativo(richiestaDiAcquistoEntity, righeRda[0], msg);
                        }
                        finally
                        {
                            // Runs on both paths, so the connection is released even after a
                            // rollback.
                            dataDB.Close();
                        }
                    }
                    else
                        RiempiTabellaEsitoPositivo(richiestaDiAcquistoEntity, righeRda[0]);
                }
                else
                    RiempiTabelleEsitoNegativo(richiestaDiAcquistoEntity, righeRda[0], msg);
            }
        }

        /// <summary>
        /// Sets the shared field that GeneraRichiestaDiAcquisto then uses to fill the document.
        /// </summary>
        private void CreateRichiestaDiAcquistoPrepare()
        {
            richiestaDiAcquistoPrepare = CreateDataLayer<RichiestaDiAcquistoPrepare>("RichiestaDiAcquistoPrepare");
        }

        /// <summary>
        /// Il metodo svolge parte dei codici prima della fillDocumentoEntity della RdA
        /// </summary>
        protected virtual void PreFillRichiestaDiAcquistoEntity(RichiestaDiAcquistoEntity richiestaDiAcquistoEntity)
        {
        }

        /// <summary>
        /// Il metodo svolge parte dei codici dopo la fillDocumentoEntity della RdA
        /// </summary>
        protected virtual void PostFillRichiestaDiAcquistoEntity(RichiestaDiAcquistoEntity richiestaDiAcquistoEntity)
        {
        }

        /// <summary>
        /// Viene valorizzato il campo IdDocLink sulla proposta di analisi fabbisogni da cui scaturisce un documento
        /// </summary>
        private void AggiornaIdDocLinkProposte(DataDB db, TipologiaDocumento tipoDocumento, int idProposta, int idDocumento)
        {
            // Passes 0 as supplier, so only the branches that read the proposal id behave as
            // expected with this overload.
            AggiornaIdDocLinkProposte(db, tipoDocumento, idProposta, 0, idDocumento);
        }

        /// <summary>
        /// Viene valorizzato il campo IdDocLink sulla proposta di analisi fabbisogni da cui scaturisce un documento senza 
        /// specificare il valore di IdProposta. (viene utilizzato per gestire il caso Master-Detail della AF).
        /// </summary>
        private void AggiornaIdDocLinkProposte(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // Both proposal id and supplier are 0, which suits the purchase request branch since
            // it reads neither.
            AggiornaIdDocLinkProposte(db, tipoDocumento, 0, 0, idDocumento);
        }

        /// <summary>        
        /// Viene valorizzato il campo IdDocLink sulla proposta di analisi fabbisogni da cui scaturisce un documento
        /// </summary>
        protected virtual void AggiornaIdDocLinkProposte(DataDB db, TipologiaDocumento tipoDocumento, int idProposta, int idAnagraficaFornitore, int idDocumento)
        {
            // Builds a single UPDATE on the proposal table whose WHERE clause depends on the
            // document type.
            StringBuilder queryString = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@IdDocLink", DataType.Int, idDocumento));
            queryString.AppendFormat("UPDATE {0} SET IdDocLink = @IdDocLink ", Entity.RigheProposte.TableName);

            // Each case adds its own parameter; a type not listed adds no WHERE clause, so every
            // proposal row gets the id.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineLavorazione:
                    // Matches a fixed origin value together with the given supplier.
                    parameters.Add(new DataParameter("@IdAnagraficaFornitore", DataType.Int, idAnagraficaFornitore));
                    queryString.Append("WHERE TipoProvenienza = 2 AND IdAnagraficaFornitore = @IdAnagraficaFornitore ");
                    break;
                case TipologiaDocumento.RichiestaDiAcquisto:
                    // Filters on origin alone, so every proposal row of that origin is updated,
                    // whatever its supplier or selection.
                    parameters.Add(new DataParameter("@TipoProvenienza", DataType.Int, TipoProvenienza.AnalisiFabbisogni));
                    queryString.Append("WHERE TipoProvenienza = @TipoProvenienza ");
                    break;
                case TipologiaDocumento.OrdineProduzione:
                    // Same pattern as the work order case, with a different fixed origin value.
                    parameters.Add(new DataParameter("@IdAnagraficaFornitore", DataType.Int, idAnagraficaFornitore));
                    queryString.Append("WHERE TipoProvenienza = 5 AND IdAnagraficaFornitore = @IdAnagraficaFornitore ");
                    break;
                case TipologiaDocumento.PropostaAnalisiFabbisogni:
                    // The only case that reads idProposta, updating a single proposal row.
                    parameters.Add(new DataParameter("@IdProposta", DataType.Int, idProposta));
                    queryString.Append("WHERE IdProposta = @IdProposta ");
                    break;
                default:
                    break;
            }

            db.ExecuteCommand(queryString.ToString(), parameters);
        }

        /// <summary>
        /// Stamps a generated document id on every demand row of a proposal, both in the database
        /// and in memory.
        /// </summary>
        private void AggiornaIdOrdineProduzioneSuFabbisogni(DataDB db, RigaPropostaAnalisiFabbisogni rigaProdottoFinito,
            int idDocumento)
        {
            StringBuilder queryString = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("IdProposta", DataType.Int, rigaProdottoFinito.IdProposta));

            queryString.Clear();
            // UPDATE with alias and FROM is the form used so the table name can come from the
            // entity at run time.
            queryString.Append("UPDATE F ");
            queryString.Append("SET IdDocGenerato = @IdDocumento ");
            queryString.AppendFormat("FROM {0} F ", Entity.RigheFabbisogni.TableName);
            queryString.Append("WHERE F.IdProposta = @IdProposta ");

            db.ExecuteCommand(queryString.ToString(), parameters);

            // Mirrors the database change on the in-memory list so later steps, such as
            // AggiornaIdDocFiglioSuOrdiniProduzioneGenerati, see the new ids without rereading.
            Entity.RigheFabbisogniList.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta).ToList().ForEach(a => a.IdDocGenerato = idDocumento);
        }

        /// <summary>
        /// For each demand row that already has a generated document and is a raw material or
        /// component, finds its descendants and writes their generated document ids as the child
        /// document on the matching production document rows.
        /// </summary>
        private void AggiornaIdDocFiglioSuOrdiniProduzioneGenerati(DataDB db)
        {
            // In check-list mode no documents exist, so nothing is written.
            if (!Entity.ListaControllo)
            {
                 StringBuilder queryString = new StringBuilder();
            
                 // ToList takes a snapshot, so the loop works on a fixed set of rows.
                 foreach (RigaFabbisognoAnalisiFabbisogni rigaFabbisogno in Entity.RigheFabbisogniList.Where(a => a.IdDocGenerato != 0 &&
                                                                                                                 (a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima ||
                                                                                                                  a.TipoFiglio == TipoRigaLegameDistintaBase.Componente)).ToList())
                 {
                     // Descendants are searched by the row's node path and by the same path with
                     // "0/" appended, over the bill of materials rows and a copy of the demand
                     // list.
                     foreach (RigaFabbisognoAnalisiFabbisogni righeFabbisogna in AnalisiFabbisogniBaseEntity.GetAllDescendant<RigaFabbisognoAnalisiFabbisogni>
                                                                                        (rigaFabbisogno.OrdNode,
                                                                                         rigaFabbisogno.OrdNode + "0/",
                                                                                         Entity.RigheStruttureDistinteBaseList,
                                                                                         Entity.RigheFabbisogniList.ToList(),
                                                                                         new List<RigaFabbisognoAnalisiFabbisogni>()))
                     {
                         // Parameters are rebuilt for each descendant because every value changes
                         // from one row to the next.
                         DataParameters parameters = new DataParameters();
                         parameters.Add(new DataParameter("IdDoc", DataType.Int, rigaFabbisogno.IdDocGenerato));
                         parameters.Add(new DataParameter("IdDocGenerato", DataType.Int, righeFabbisogna.IdDocGenerato));
                         parameters.Add(new DataParameter("Sequenza", DataType.Int, righeFabbisogna.Sequenza));
                         parameters.Add(new DataParameter("CodArt", DataType.String, righeFabbisogna.CodiceFiglio));
                
                         queryString.Clear();
                         queryString.Append("UPDATE PRDDocRighe ");
                         queryString.Append("SET IdDocFiglio = @IdDocGenerato ");
                         // A production row is identified by its document, sequence and article
                         // code; every row matching all three is updated.
                         queryString.Append("WHERE IdDoc = @IdDoc AND Sequenza = @Sequenza AND CodArt = @CodArt ");

                         db.ExecuteCommand(queryString.ToString(), parameters);                    
                     }
                 }
              }
              
        }

        /// <summary>
        /// Reads detail rows of one proposal, or of all proposals when the id is 0, on its own
        /// connection.
        /// </summary>
        private List<RigaDettaglioEvasioneProduzione> CompilaDettaglioEvasioneTesta(int idProposta)
        {
            StringBuilder queryString = new StringBuilder();
            DataDB Data = DataDBFactory.DBCreate();
            

            queryString.Clear();
            queryString.Append("SELECT D.* ");
            queryString.AppendFormat("FROM {0} D ", Entity.RigheProposteDettagli.TableName);

            // With id 0 the WHERE clause is left out, so every detail row is returned.
            if (idProposta != 0)
                queryString.Append("WHERE IdFabbisognoProposta = @idProposta ");

            return Data.ExecuteRead<List<RigaDettaglioEvasioneProduzione>>(queryString.ToString(), new DataParameter("IdProposta", DataType.Int, idProposta));
        }

        private List<RigaPropostaAnalisiFabbisogni> GetRigheProposte(TipoProvenienza tipoProvenienza)
        {
            // Passing 0 means, for the production order origin, that only root proposals, those
            // linked to themselves, are read.
            return GetRigheProposte(tipoProvenienza, 0);
        }
        
        private List<RigaPropostaAnalisiFabbisogni> GetRigheProposte(TipoProvenienza tipoProvenienza, int idProposta)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder queryString = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("TipoProvenienza", DataType.Int, tipoProvenienza));
            parameters.Add(new DataParameter("IdProposta", DataType.Int, idProposta));


            queryString.Clear();
            queryString.AppendFormat("SELECT P.* FROM {0} P ", Entity.RigheProposte.TableName);                  
            // Only selected rows with a positive proposed quantity of the requested origin are
            // read.
            queryString.Append("WHERE P.IsSelected <> 0 AND P.QuantitaProposta > 0 AND P.TipoProvenienza = @TipoProvenienza ");

            // Production origins are limited to three child types.
            if (tipoProvenienza == TipoProvenienza.ProduzioneInterna || tipoProvenienza == TipoProvenienza.OrdineProduzione)
            {
                queryString.Append(" AND (P.TipoFiglio = 0 OR P.TipoFiglio = 1 OR P.TipoFiglio = 2) ");
            }

            // Since && binds tighter than ||, the supplier filter applies to requirement analysis
            // only when GeneraOrdiniFornitore is set, and always to production orders.
            if (tipoProvenienza == TipoProvenienza.AnalisiFabbisogni && Entity.GeneraOrdiniFornitore || tipoProvenienza == TipoProvenienza.OrdineProduzione)
            {
                queryString.Append(" AND P.IdAnagraficaFornitore <> 0 ");
            }

            // With a proposal id, reads its linked rows other than itself; with 0, reads root rows
            // whose link points to themselves.
            if (tipoProvenienza == TipoProvenienza.OrdineProduzione)
            {
                if (idProposta != 0)
                    queryString.AppendFormat(" AND P.IdPropostaLink = @IdProposta AND P.IdPropostaLink <> P.IdProposta ");
                else
                    queryString.AppendFormat(" AND P.IdPropostaLink = P.IdProposta ");
            }

            // Executes on a connection of its own, outside any transaction opened by the caller.
            return dataDB.ExecuteRead<List<RigaPropostaAnalisiFabbisogni>>(queryString.ToString(), parameters);
        }

        /// <summary>
        ///     Il metodo recupera le righe dei dettagli contabili da cui devono essere generati i ordini di produzione
        /// </summary>
        protected virtual List<RigaPropostaAnalisiFabbisogniDettaglio> GetRigheProposteDettagliGenerazioneOrdini(TipoProvenienza tipoProvenienza)
        {
            StringBuilder queryString = new StringBuilder();
            DataParameters parametri = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            parametri.Add(new DataParameter("TipoProvenienza", DataType.Int, tipoProvenienza));

            queryString.Clear();
            queryString.AppendFormat("SELECT PD.* FROM {0} PD ", Entity.RigheProposteDettagli.TableName);
            queryString.AppendFormat("INNER JOIN {0} P ", Entity.RigheProposte.TableName);
            queryString.Append("ON PD.IdFabbisognoProposta = P.IdProposta ");
            // Unlike GetRigheProposte this join has no quantity filter, so details of selected
            // rows with zero quantity are included too.
            queryString.Append("WHERE P.IsSelected <> 0 AND P.TipoProvenienza = @TipoProvenienza ");

            if (tipoProvenienza == TipoProvenienza.ProduzioneInterna || tipoProvenienza == TipoProvenienza.OrdineProduzione)
            {
                queryString.Append("AND (P.TipoFiglio = 0 OR P.TipoFiglio = 1 OR P.TipoFiglio = 2) ");
            }

            List<RigaPropostaAnalisiFabbisogniDettaglio> righeDettaglio = dataDB.ExecuteRead<List<RigaPropostaAnalisiFabbisogniDettaglio>>(queryString.ToString(), parametri);

            // For production orders with external phases, the details of each linked parent
            // proposal are also read and listed under the child proposal's id.
            if (tipoProvenienza == TipoProvenienza.OrdineProduzione && Entity.GeneraOrdiniLavorazionePerFasiEsterne)
            {
                queryString.Clear();
                // The parent's detail columns are listed one by one so that IdFabbisognoProposta
                // can be replaced by the child proposal id; DISTINCT removes repeated rows from
                // the join.
                queryString.Append("SELECT DISTINCT IdFabbisognoProposta = P.IdProposta, PD.NrDistinta, PD.Livello, PD.Sequenza, PD.TipoDocumento, ");
                queryString.Append("PD.IdDoc, PD.IdRiga, PD.NrDettaglio, PD.NrDettaglioMov, PD.QtaDettaglio, PD.QtaDettaglioBase, PD.FattoreConversione, ");
                queryString.Append("PD.IdMatricola, PD.IdLotto, PD.IdCoordinataX, PD.IdCoordinataY, PD.IdCoordinataZ, PD.IdCoordinataW, ");
                queryString.Append("PD.NrDettaglioMovLink, PD.NrRigaDettaglioFiltrato, ");
                queryString.Append("PD.IdVariante1, PD.IdVariante2, PD.IdVariante3, PD.IdVariante4, PD.IdVariante5, ");
                queryString.Append("PD.RigaSostituita, PD.Importato, PD.Precompilato, PD.Attributo, PD.CodCommessa, PD.CodSottoCommessa, ");
                queryString.Append("PD.DettaglioSostituzione, PD.Lotto, PD.Matricola, PD.CodMatricolaEsterna, PD.Anno, ");
                queryString.Append("PD.Variante1, PD.Variante2, PD.Variante3, PD.Variante4, PD.Variante5, ");
                queryString.Append("PD.CoordinataX, PD.CoordinataY, PD.CoordinataZ, PD.CoordinataW, ");
                queryString.Append("PD.DettaglioFittizioDaImportazione, PD.TipoDocumentoCollegato, PD.IdDocumentoCollegato, PD.IdRigaDocumentoCollegata, ");
                queryString.Append("PD.NrDettaglioCollegato, PD.NrDettaglioMovCollegato, ");
                queryString.Append("PD.NumeroDocumentoCollegato, PD.DataDocumentoCollegato, PD.ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna ");
                queryString.AppendFormat("FROM {0} PD ", Entity.RigheProposteDettagli.TableName);
                queryString.AppendFormat("INNER JOIN {0} P ", Entity.RigheProposte.TableName);
                queryString.Append("ON PD.IdFabbisognoProposta = P.IdPropostaLink ");
                // Only child rows, whose link points to another proposal, take part in this second
                // read.
                queryString.Append("WHERE P.IsSelected <> 0 AND P.TipoProvenienza = @TipoProvenienza AND P.IdProposta <> P.IdPropostaLink ");
                queryString.Append("AND (P.TipoFiglio = 0 OR P.TipoFiglio = 1 OR P.TipoFiglio = 2) ");

                // The result therefore can hold, for one child proposal, both its own details and
                // copies of its parent's details.
                righeDettaglio.AddRange(dataDB.ExecuteRead<List<RigaPropostaAnalisiFabbisogniDettaglio>>(queryString.ToString(), parametri));
            }

            return righeDettaglio;
        }

        /// <summary>
        /// Il metodo recupera le righe dei dettagli utilizzati nelle nettifiche.
        /// </summary>
        protected virtual List<RigaDettaglioUtilizzatiInNettifica> GetRigheDettagliUtilizzatiInNettifica()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder queryString = new StringBuilder();
            List<RigaDettaglioUtilizzatiInNettifica> righeDettaglio = new List<RigaDettaglioUtilizzatiInNettifica>();

            // When the entity has no netting table the empty list is returned and no query runs.
            if (Entity.RigheDettagliUtilizzatiInNettifica != null)
            {
                queryString.Clear();
                queryString.AppendFormat("SELECT PD.* FROM {0} PD ", Entity.RigheDettagliUtilizzatiInNettifica.TableName);

                righeDettaglio = dataDB.ExecuteRead<List<RigaDettaglioUtilizzatiInNettifica>>(queryString.ToString());
            }

            return righeDettaglio;
        }

        /// <summary>
        /// Questo metodo crea la struttura di campi per l'esito della generazione ordini di produzione
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder queryString = new StringBuilder();            

            queryString.Clear();
            // Each column is cast so the temp table gets fixed types and lengths.
            queryString.Append("SELECT CAST(0 AS int) AS TipoDocumento, CAST(0 As int) AS IdDoc, CAST('' AS  Varchar(16)) AS NumeroDocumento, ");
            queryString.Append("CAST('' AS DateTime) As DataDocumento, CAST('' AS DateTime) As DataPresuntaConsegna, CAST('' As Varchar(50)) As CodArt, CAST('' As Varchar(1024)) As Descrizione,  ");
            queryString.Append("CAST(0 As Decimal(19,8)) As QtaDaProdurre, CAST('' As Varchar(80)) As RagioneSociale, CAST(0 AS int) AS IdProposta ");
            // SELECT INTO with WHERE 0 = 1 creates the table with these columns and no rows.
            queryString.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            return CreateTempTable<RigaEsitoPositivoMRP>("EsitoPositivo",
                                           queryString.ToString(),
                                           null, true);
        }


        /// <summary>
        /// Questo metodo crea la struttura di campi per l'esito negativo di generazione ordini di produzione
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder queryMaster = new StringBuilder();

            queryMaster.Clear();
            // The master holds one row per failed item; RelationInfoErrori is the key that ties it
            // to its error rows.
            queryMaster.Append("SELECT CAST('' As Varchar(255)) AS RelationInfoErrori, CAST(0 AS INT) AS TipoProvenienza, CAST('' As Varchar(50)) As CodArt, CAST(0 As Decimal(19,8)) As QtaDaProdurre, REPLICATE(30, '') AS Descrizione, CAST('' As Varchar(60)) As RagioneSociale ");
            queryMaster.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);            

            StringBuilder queryDettaglio = new StringBuilder();

            // The detail table holds the individual errors, with their id and type, for each
            // master row.
            queryDettaglio.AppendFormat("SELECT CAST('' As Varchar(255)) AS RelationInfoErrori, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore ");
            queryDettaglio.AppendFormat("INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);

            // Master and detail are joined on RelationInfoErrori, a string column on both sides.
            PropertyRelation rel = new PropertyRelation("RelationInfoErrori", "RelationInfoErrori", DataType.String);

            return CreateTempTable1N<TestaEsitoNegativoMRP, RigaEsitoNegativoMRP>("EsitoNegativo",
                queryMaster.ToString(), null,
                queryDettaglio.ToString(), null,
                rel, false);
        }

        /// <summary>
        /// Deletes every row of the positive outcome table on a new connection, outside any
        /// transaction.
        /// </summary>
        private void SvuotaEsitoPositivo()
        {
            StringBuilder queryString = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            queryString.Clear();
            queryString.AppendFormat("DELETE FROM {0} ", Entity.EsitoPositivo.TableName);
            dataDB.ExecuteCommand(queryString.ToString());
        }

        /// <summary>
        /// Empties the master table first and then the detail table, each with its own DELETE on
        /// the same connection.
        /// </summary>
        private void SvuotaEsitoNegativo()
        {
            StringBuilder queryString = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            queryString.Clear();
            queryString.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Master.TableName);
            dataDB.ExecuteCommand(queryString.ToString());

            queryString.Clear();
            queryString.AppendFormat("DELETE FROM {0} ", Entity.EsitoNegativo.Slave.TableName);
            dataDB.ExecuteCommand(queryString.ToString());
        }

        #endregion
    }
}
