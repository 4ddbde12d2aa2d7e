/*
 * Prepares and saves a document card's lot and serial movement details, and checks them.
 * CheckUpdate runs the framework check and then a series of document-level checks that all write
 * into the same message list. Update first reworks the entity's DettagliMovimentazione and
 * DettaglioEvasione lists, then calls base.Update. After that, for added or modified documents, it
 * inserts the per-line causale/deposito rows and saves the details and evasions. Most methods read
 * and rewrite those two shared entity lists in place, so the order of the calls inside Update
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
        /// <summary>
        /// Does nothing for converted documents, for linked engines and when the linked document
        /// type is OrganizzazioneAttrezzaggioDipendente. In all other cases every -1 lot or serial
        /// id becomes 0.
        /// </summary>
        private void AzzeraIdDettagli()
        {
            //Assegno a zero l'idLotto/Matricola le righe dettaglio dove sono =-1 (per le piccole quantità di UM)
            //Tranne in caso di importazione (il movimento poteva provenire da un inventario/integrazione dove era necessario utilizzare l'id per l'import)
            if (!Entity.DaConversione
                && Entity.TipoDocumentoCollegato != Pellarex.Enum.TipologiaDocumento.OrganizzazioneAttrezzaggioDipendente
                && !LinkedEngine)
            {
                // ToList is needed only so that List.ForEach can be used. Each matching detail is
                // changed in place.
                Entity.DettagliMovimentazione.Where(a => a.IdLotto == -1).ToList().ForEach(a => a.IdLotto = 0);
                Entity.DettagliMovimentazione.Where(a => a.IdMatricola == -1).ToList().ForEach(a => a.IdMatricola = 0);
            }
        }

        /// <summary>
        /// Rebuilds DettagliMovimentazione so that it keeps three kinds of detail: those with
        /// positive quantity, zero-quantity details marked RigaSostituita, and zero-quantity
        /// details whose IdRiga matches a line of type Articolo, MateriaPrima, Pl, Nota or
        /// Indentatura. Any other zero-quantity detail is dropped, and so is any negative quantity.
        /// Evasion entries left without a matching detail are then removed.
        /// </summary>
        private void RimuoviDettagliAZero()
        {
            // The join keeps only the detail side, so the result is the zero-quantity,
            // non-replaced details of the listed line types. For example, a zero-quantity detail
            // on a line of another type is not selected here and is lost in the rebuild.
            var righeDettaglioQtaZero = Entity.GetRigheDocumento<RigaDocumentoBase>()
                .Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.MateriaPrima
                            || a.TipoRiga == TipoRigaDocumento.Pl || a.TipoRiga == TipoRigaDocumento.Nota
                            || a.TipoRiga == TipoRigaDocumento.Indentatura)
                .Join(Entity.DettagliMovimentazione.Where(a => a.QtaDettaglio == 0 && !a.RigaSostituita), //non era possibile nelle unload esterne, avendo qta zero generava un errore in importazione
                      a => a.IdRiga,
                      b => b.IdRiga,
                      (c, d) => d)
                .ToList();

            var dettagliDaSalvare = Entity.DettagliMovimentazione.Where(a => a.QtaDettaglio > 0 || (a.QtaDettaglio == 0 && a.RigaSostituita)).ToList();
            dettagliDaSalvare.AddRange(righeDettaglioQtaZero);
            // Every surviving detail is marked Modified, including any that were new or unchanged
            // before.
            dettagliDaSalvare.ForEach(a => a.State = EntityState.Modified);
            Entity.DettagliMovimentazione.Clear();
            Entity.DettagliMovimentazione.AddRange(dettagliDaSalvare);
            // Iterates over a snapshot, because entries are removed from DettaglioEvasione inside
            // the loop.
            foreach (var rigaEvasione in Entity.DettaglioEvasione.ToList())
            {
                // An evasion entry survives only if some kept detail has the same IdRiga,
                // NrDettaglio and NrDettaglioMovimentazione.
                if (Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaEvasione.IdRiga && a.NrDettaglio == rigaEvasione.NrDettaglio
                                                             && a.NrDettaglioMovimentazione == rigaEvasione.NrDettaglioMovimentazione).FirstOrDefault() == null)
                    Entity.DettaglioEvasione.Remove(rigaEvasione);
            }
        }

        /// <summary>
        /// Acts only on lot- or serial-managed lines. It gives the data layer copies of the line's
        /// details and evasions to trim, then swaps the trimmed copies into the entity lists in
        /// place of that line's entries.
        /// </summary>
        private void RimuoviDettagliParzializzazione(RigaDocumentoBase riga)
        {
            if (riga.GestitoMatricole || riga.GestitoLotti)
            {
                var dettaglioMovimentazioneLayer = CreateDataLayer<DettagliMovimentazioneDataLayer>("DettagliMovimentazioneDataLayer");
                var dettagliMovimentazione = Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga).ToList();
                var dettagliEvasione = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).ToList();
                var parametriDettagli = Entity.GeneraParametriDettagli(riga);
                // FromImportazione is set on the parameters, while the serial call below passes
                // scaricoAutomatico false.
                parametriDettagli.FromImportazione = true;
                // When a line has both flags set, only the serial branch runs.
                if (riga.GestitoMatricole)
                {
                    dettaglioMovimentazioneLayer.RimuoviMatricoleNonRichieste(dettagliMovimentazione, dettagliEvasione, parametriDettagli, scaricoAutomatico: false);
                }
                else
                {
                    dettaglioMovimentazioneLayer.RimuoviLottiNonRichiesti(dettagliMovimentazione, dettagliEvasione, parametriDettagli);
                }
                // Entries already in Deleted state stay in the list. All the line's other entries
                // are replaced by the trimmed lists, and the same is done for evasions below.
                Entity.DettagliMovimentazione.RemoveAll(a => a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted);
                Entity.DettagliMovimentazione.AddRange(dettagliMovimentazione);

                Entity.DettaglioEvasione.RemoveAll(a => a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted);
                Entity.DettaglioEvasione.AddRange(dettagliEvasione);
            }
        }

        /// <summary>
        /// The framework check runs first and is timed on its own. The detailed rows are then
        /// computed once and passed to every detail-level check, and all checks add to the same
        /// messageList.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            var time = Logger.StartTime(itemName: mItemName);
            var t = Logger.StartTime(operation: "framework", itemName: mItemName);
            base.CheckUpdate(messageList);
            Logger.StopTime(t);
            var righe = Entity.GetRigheDocumento<RigaDocumentoBase>().ToList();
            CheckRigheDocumento(righe, messageList);
            var dettagli = Entity.GetRigheDettagliate();
            Entity.CheckCongruenzaDettagli(dettagli, messageList, false);
            Entity.CheckDettagliFacoltativiIncompleti(messageList);
            CheckSysCountersDettagli(dettagli, messageList);
            CheckMatricolaEsternaObbligatoria(dettagli, messageList);
            CheckEsistenzaDettagliEsterni(messageList);
            CheckMatricolaDuplicata(dettagli, messageList);
            CheckMatricolaEsternaDuplicata(dettagli, messageList);
            CkeckDettagliScaduti(dettagli, messageList);
            CheckNumeroProgressivoAnagraficaDettaglio(messageList);
            CheckDettagliResoCliente(dettagli, messageList);
            CheckAttributiObbligatori(dettagli, messageList);
            this.CheckEsistenzaRapportoCollaudo(messageList);
            CheckQtaDettagliDocumentoOrigine(messageList);
            Logger.StopTime(time);
        }

        /// <summary>
        /// The preparation steps run only when the engine is not linked, or when the linked type is
        /// Altro, and only when the document is not being deleted. base.Update runs in every case.
        /// </summary>
        protected override void Update(DataDB db)
        {
            if (!LinkedEngine
                || Entity.TipoDocumentoCollegato == Pellarex.Enum.TipologiaDocumento.Altro)
            {
                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    AggiungiAnagraficheDettagli(db);
                    // The company parameter chooses between building fictitious details from
                    // import and propagating evasion links. The replacement and origin-quantity
                    // steps that follow run either way.
                    if (!AlbeTorCommon.GetParametriAzienda(AlbeTor).DisattivaSostituzioneDettagli)
                    {
                        GestioneDettagliFittiziDaImportazione(db);
                    }
                    else
                    {
                        PropagaLinkEvasione();
                    }
                    SostituzioneDettagliDaImportazione(db);
                    AggiornaQtaDettagliDocumentoOrigine(db);
                }
            }
            base.Update(db);
            // The inserts below follow base.Update and run only for Added or Modified documents.
            // The table name and key column are formatted into the SQL text, while every value
            // goes in as a parameter.
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                // The key column depends on document type: IdMPS for MacchinaDaProdurre, IdMovMag
                // for VersamentoMaterialeOfficina, and IdDoc otherwise.
                string idName = "IdDoc";
                DataParameters dataParameters;
                StringBuilder query;
                if (Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.MacchinaDaProdurre)
                {
                    idName = "IdMPS";
                }
                else if (Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.VersamentoMaterialeOfficina)
                {
                    idName = "IdMovMag";
                }
                var time = Logger.StartTime("Inserimento Dettagli Cau-Dep", mItemName);
                // Every non-deleted line gets one row with NrDettaglio 1, holding Causale1 and
                // Deposito1.
                foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.State != EntityState.Deleted))
                {
                    dataParameters = new DataParameters();
                    query = new StringBuilder();
                    dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
                    dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, riga.IdRiga));
                    dataParameters.Add(new DataParameter("@CodCausale", DataType.String, riga.Causale1));
                    dataParameters.Add(new DataParameter("@CodDep", DataType.String, riga.Deposito1));
                    query.AppendFormat("INSERT INTO {0} ({1}, IdRiga, NrDettaglio, CodCausale, CodDep) ", Entity.TableNameDettagliRighe, idName);
                    query.Append("SELECT @IdDoc, @IdRiga, 1 As NrDettaglio, ");
                    query.Append("@CodCausale, @CodDep ");
                    db.ExecuteCommand(query.ToString(), dataParameters);
                }
                // A second row, NrDettaglio 2, is added only for depot-to-depot movements where
                // both Causale2 and Deposito2 are non-blank. For example, a transfer with
                // Deposito2 left empty gets only the first row.
                foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.Causale1_MovimentoDaDepositoADeposito
                                                                            && !string.IsNullOrWhiteSpace(a.Causale2) && !string.IsNullOrWhiteSpace(a.Deposito2)
                                                                            && a.State != EntityState.Deleted))
                {
                    dataParameters = new DataParameters();
                    query = new StringBuilder();
                    dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
                    dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, riga.IdRiga));
                    dataParameters.Add(new DataParameter("@CodCausale", DataType.String, riga.Causale2));
                    dataParameters.Add(new DataParameter("@CodDep", DataType.String, riga.Deposito2));
                    query.AppendFormat("INSERT INTO {0} ({1}, IdRiga, NrDettaglio, CodCausale, CodDep) ", Entity.TableNameDettagliRighe, idName);
                    query.Append("SELECT @IdDoc, @IdRiga, 2 as NrDettaglio, ");
                    query.Append("@CodCausale, @CodDep ");
                    db.ExecuteCommand(query.ToString(), dataParameters);
                }
                Logger.StopTime(time);
                // Details and evasions are written after the causale/deposito rows. The initial
                // depot situation is updated only when the engine is not linked.
                UpdateDettaglioMovimentazione(db);
                UpdateDettaglioEvasione(db);
                if (!LinkedEngine)
                {
                    UpdateSituazioneInizialeDepositi(db);
                }
            }
        }

        /// <summary>
        /// Nel caso in cui siano presenti dei record di appoggio nel docMov, ma non ci siano martricole/lotti,
        /// l'evasione non li rivede se non gli viene propagato il record di appoggio.
        /// Cerco quindi, di queste righe, il primo record di evasione disponibile e propago la chiave di collegamento a quelli
        /// senza, in modo da trasferire tutta l'info necessaria.
        /// </summary>
        private void PropagaLinkEvasione()
        {
            var righeConLotto = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.GestitoLotti);
            // Handles NrDettaglio 1 and 2 separately for each lot-managed line.
            for (int nrDettaglio = 1; nrDettaglio <= 2; nrDettaglio++)
            {
                foreach (var riga in righeConLotto)
                {
                    // The source is the evasion entry with the lowest NrDettaglioMovimentazione
                    // for that line and NrDettaglio.
                    var primoDettaglioEvasione = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglio).OrderBy(a => a.NrDettaglioMovimentazione).FirstOrDefault();
                    // If any entry for the same line and NrDettaglio has
                    // NrDettaglioMovimentazioneDocumentoCollegato above 1, nothing is propagated.
                    var isMovMag = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglio && a.NrDettaglioMovimentazioneDocumentoCollegato > 1).FirstOrDefault() != null;
                    // Example: entries with NrDettaglioMovimentazione 1, 2 and 3, where entry 1
                    // links to a document of a type other than Altro and no linked movement number
                    // exceeds 1. Entries 2 and 3 then receive the six link fields of entry 1.
                    if (primoDettaglioEvasione != null && primoDettaglioEvasione.TipoDocumentoCollegato != Pellarex.Enum.TipologiaDocumento.Altro && !isMovMag)
                    {
                        var altriDettagliDaCompletare = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglio && a != primoDettaglioEvasione);
                        foreach (var altroDettaglio in altriDettagliDaCompletare)
                        {
                            altroDettaglio.TipoDocumentoCollegato = primoDettaglioEvasione.TipoDocumentoCollegato;
                            altroDettaglio.IdDocumentoCollegato = primoDettaglioEvasione.IdDocumentoCollegato;
                            altroDettaglio.IdRigaDocumentoCollegato = primoDettaglioEvasione.IdRigaDocumentoCollegato;
                            altroDettaglio.NrDettaglioDocumentoCollegato = primoDettaglioEvasione.NrDettaglioDocumentoCollegato;
                            altroDettaglio.NrDettaglioMovimentazioneDocumentoCollegato = primoDettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato;
                            altroDettaglio.NrDettaglioEvasioneDocumentoCollegato = primoDettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato;
                        }
                    }
                }
            }
        }

        private void RipristinaQtaProdotta(DataDB db)
        {
            // Applies only to existing VersamentoAProduzione documents.
            if (Entity.EntityState != CardEntityState.Added
                && Entity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.VersamentoAProduzione
                )
            {
                var query = new StringBuilder();
                // For one ATTDocDettaglioEvasione row, identified by its four key columns, copies
                // QtaDettaglio and QtaDettaglioBase from the PRDDocTesteDettaglioEvasione row
                // whose link columns point back to it. Rows with no such link are left untouched.
                query.AppendFormat(@"UPDATE EVIC
                                                    SET EVIC.QtaProdotta = EVOP.QtaDettaglio,
	                                                    EVIC.QtaProdottaBase = EVOP.QtaDettaglioBase
                                                    FROM ATTDocDettaglioEvasione EVIC
                                                    INNER JOIN PRDDocTesteDettaglioEvasione EVOP
	                                                    ON EVIC.IdDoc = EVOP.IdDocumentoLink AND
	                                                       EVIC.IdRiga = EVOP.IdRigaLink AND
	                                                       EVIC.NrDettaglio = EVOP.NrDettaglioLink AND
	                                                       EVIC.NrDettaglioMov = EVOP.NrDettaglioMovLink
                                                    WHERE EVIC.IdDoc = @IdDoc AND EVIC.IdRiga = @IdRiga AND EVIC.NrDettaglio = @NrDettaglio AND EVIC.NrDettaglioMov = @NrDettaglioMov");
                // Runs the same statement once per evasion entry in memory, taking the key values
                // from that entry.
                foreach (var rigaDettaglioEvasione in Entity.DettaglioEvasione)
                {
                    var dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaDettaglioEvasione.IdDocumento));
                    dataParameters.Add(new DataParameter("@IdRiga", DataType.Int, rigaDettaglioEvasione.IdRiga));
                    dataParameters.Add(new DataParameter("@NrDettaglio", DataType.Int, rigaDettaglioEvasione.NrDettaglio));
                    dataParameters.Add(new DataParameter("@NrDettaglioMov", DataType.Int, rigaDettaglioEvasione.NrDettaglioMovimentazione));
                    db.ExecuteCommand(query.ToString(), dataParameters);
                }
            }
        }

        private void UpdateSituazioneInizialeDepositi(DataDB db)
        {
            var time = Logger.StartTime(itemName: mItemName);
            var dataParameters = new DataParameters();
            // The fiscal year code is looked up from the document's registration date and passed
            // to the stored procedure along with the family type and the document id.
            var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            dataParameters.Add(new DataParameter("@TipoFamiglia", DataType.Int, (int)Entity.TipoFamiglia));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));
            dataParameters.Add(new DataParameter("@CodEsercizio", DataType.Int, esercizio.CodiceEsercizio));
            db.ExecuteStoredProc("MAGQtaDepositiIniz_InsertSituazioneIniziale", dataParameters);
            Logger.StopTime(time);
        }

        protected void AggiungiAnagraficaDettaglio(DataDB db, RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione)
        {
            // Forwards the line's article together with its lot and serial settings (management
            // flag, automatic load flag and numbering class for each) to the general overload.
            AggiungiAnagraficaDettaglio(db, righeDettaglioMovimentazione, riga.Articolo, riga.GestitoLotti, riga.LottiCaricoAutomatico, riga.ClasseNumerazioneLotti, riga.GestitoMatricole, riga.MatricoleCaricoAutomatico, riga.ClasseNumerazioneMatricole);
        }
    }
}
