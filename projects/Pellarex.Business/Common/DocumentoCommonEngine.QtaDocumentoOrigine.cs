/*
 * Keeps the quantities of a linked origin document in line when the detail quantities of the
 * current document's lot- or variant-managed rows change. The core method gathers the distinct
 * linked rows and reads each one's origin movement details and evasion rows from the database,
 * plus the current document's stored details. For each changed detail, AggiornaQtaDettaglioReale
 * moves the difference onto the matching origin detail. AggiornaQtaDettaglioFittizio then
 * rebalances a dummy detail so the origin's detail-1 total stays the same. Both helpers edit the
 * loaded lists in place, and the core method writes those lists back.
 * CreaEvasioneRealiConAccorpamento separately splits evasion rows so they fit one movement
 * detail's quantity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
        /// <summary>
        /// Works only on the in-memory Entity and the lists it loads, so the helpers below must be
        /// called from here, after the reads, for their changes to be written. Nothing is saved
        /// when update is false.
        /// </summary>
        private void AggiornaQtaDettagliDocumentoOrigineCore(DataDB db, bool update, MessageList msgList)
        {
            // When the company parameter is set, no origin quantity is touched at all.
            if (AlbeTorCommon.GetParametriAzienda(AlbeTor).DisattivaSostituzioneDettagli)
                return;

            // Only an entity in the Detail state is reconciled; any other state leaves the origin
            // unchanged.
            if (Entity.EntityState == CardEntityState.Detail)
            {
                // Each entry is one distinct pairing of a current row with an origin row, so the
                // origin data for that pair is read and written once, even when many evasion rows
                // point to it.
                List<RigaLottoModificaQta> righeDocCollegato = new List<RigaLottoModificaQta>();
                // Evasion rows without a linked document (IdDocumentoCollegato of 0 or less) have
                // no origin to update.
                foreach (RigaDettaglioEvasioneCommon evasione in Entity.DettaglioEvasione.Where(a => a.IdDocumentoCollegato > 0))
                {
                    // First throws if the evasion row's IdRiga has no matching document row.
                    RigaDocumentoBase rigaDocumentoOrigine = Entity.GetRigheDocumento<RigaDocumentoBase>().First(a => a.IdRiga == evasione.IdRiga);
                    // Rows managed by neither lots nor variants are not collected.
                    if (rigaDocumentoOrigine.GestitoLotti || rigaDocumentoOrigine.GestitoVarianti)
                    {
                        // The key is linked document, linked row, linked type and current row, so
                        // a second evasion row with the same four values adds nothing.
                        if (!righeDocCollegato.Any(a => a.IdDocumentoCollegato == evasione.IdDocumentoCollegato && a.IdRigaDocumentoCollegato == evasione.IdRigaDocumentoCollegato && a.TipoDocumentoCollegato == evasione.TipoDocumentoCollegato
                          && a.IdRiga == evasione.IdRiga))
                        {
                            righeDocCollegato.Add(new RigaLottoModificaQta
                            {
                                IdDocumentoCollegato = evasione.IdDocumentoCollegato,
                                IdRigaDocumentoCollegato = evasione.IdRigaDocumentoCollegato,
                                TipoDocumentoCollegato = evasione.TipoDocumentoCollegato,
                                IdRiga = evasione.IdRiga,
                                Causale1_MovimentoDaDepositoADeposito = rigaDocumentoOrigine.Causale1_MovimentoDaDepositoADeposito,
                            });
                        }
                    }
                }

                // Per pair: load, adjust real details, rebalance dummy details, then write back
                // only if the detail-1 total is unchanged.
                foreach (RigaLottoModificaQta rigaDocCollegato in righeDocCollegato)
                {

                    DataParameters parametersDocOrigine = new DataParameters();
                    parametersDocOrigine.Add(new DataParameter("IdDoc", DataType.Int, rigaDocCollegato.IdDocumentoCollegato));
                    parametersDocOrigine.Add(new DataParameter("IdRiga", DataType.Int, rigaDocCollegato.IdRigaDocumentoCollegato));
                    // Both origin queries reuse the same parameters: the linked document id and
                    // the linked row id. The table names come from the linked document's type and
                    // the current row id.
                    List<RigaDettaglioMovimentazioneBase> dettagliDocOrigine = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>("SELECT * FROM " + GetTabellaMovimentazione(rigaDocCollegato.TipoDocumentoCollegato, rigaDocCollegato.IdRiga) + " WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga", parametersDocOrigine);
                    List<RigaDettaglioEvasioneCommon> evasioneDocOrigine = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>("SELECT * FROM " + GetTabellaEvasione(rigaDocCollegato.TipoDocumentoCollegato, rigaDocCollegato.IdRiga) + " WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga", parametersDocOrigine);

                    DataParameters parametersDocCorrente = new DataParameters();
                    parametersDocCorrente.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));
                    parametersDocCorrente.Add(new DataParameter("IdRiga", DataType.Int, rigaDocCollegato.IdRiga));
                    // These are the current document's details as stored before the edit.
                    // AggiornaQtaDettaglioReale compares the in-memory details against them.
                    List<RigaDettaglioMovimentazioneBase> dettagliDocCorrente = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>("SELECT * FROM " + GetTabellaMovimentazione(Entity.TipoDocumento, rigaDocCollegato.IdRiga) + " WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga", parametersDocCorrente);

                    // The origin row's total for detail 1 is fixed here, before any change, and
                    // serves both as the target for the dummy detail and as the check before
                    // saving.
                    decimal qtaRigaDocOrigine = dettagliDocOrigine.Where(a => a.NrDettaglio == 1).Sum(a => a.QtaDettaglio);
                    decimal qtaBaseRigaDocOrigine = dettagliDocOrigine.Where(a => a.NrDettaglio == 1).Sum(a => a.QtaDettaglioBase);

                    // Walks the in-memory details of the current row, i.e. the edited values.
                    foreach (RigaDettaglioMovimentazioneBase rigaDettaglioDocumentoCorrente in Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocCollegato.IdRiga))
                    {
                        // Substitution details are not propagated themselves.
                        if (rigaDettaglioDocumentoCorrente.DettaglioSostituzione > 0)
                            continue;
                        // A detail is also skipped when any substitution detail of the same row
                        // names its movement number in DettaglioSostituzione. For example, a
                        // detail with movement number 3 is skipped if some substitution detail has
                        // DettaglioSostituzione 3.
                        List<RigaDettaglioMovimentazioneBase> dettagli = Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocCollegato.IdRiga && a.DettaglioSostituzione > 0).ToList();
                        bool dettaglioSostituzioneModifica = false;
                        foreach (RigaDettaglioMovimentazioneBase dettaglio in dettagli)
                        {
                            if (rigaDettaglioDocumentoCorrente.NrDettaglioMovimentazione == dettaglio.DettaglioSostituzione)
                            {
                                dettaglioSostituzioneModifica = true;
                                break;
                            }
                        }
                        if (dettaglioSostituzioneModifica)
                            continue;

                        // Called with the detail's own number, so the origin detail with that
                        // number takes the difference.
                        AggiornaQtaDettaglioReale(rigaDettaglioDocumentoCorrente.NrDettaglio, dettagliDocOrigine, evasioneDocOrigine, dettagliDocCorrente, rigaDettaglioDocumentoCorrente);

                        // For a DDT origin that is not a deposit-to-deposit movement, with IdRiga
                        // above 1, detail 2 is updated as well, unless the current document has
                        // its own detail-2 rows, which update it above.
                        if (rigaDocCollegato.TipoDocumentoCollegato == TipologiaDocumento.DDT && !rigaDocCollegato.Causale1_MovimentoDaDepositoADeposito && rigaDocCollegato.IdRiga > 1
                            && !Entity.DettagliMovimentazione.Any(a => a.IdRiga == rigaDocCollegato.IdRiga && a.NrDettaglio == 2))
                        {
                            AggiornaQtaDettaglioReale(2, dettagliDocOrigine, evasioneDocOrigine, dettagliDocCorrente, rigaDettaglioDocumentoCorrente);
                        }
                    }

                    // Runs after every real detail has been adjusted, so the dummy detail absorbs
                    // their combined change.
                    AggiornaQtaDettaglioFittizio(1, msgList, rigaDocCollegato, dettagliDocOrigine, evasioneDocOrigine, qtaRigaDocOrigine, qtaBaseRigaDocOrigine);

                    // Detail 2 is rebalanced for deposit-to-deposit origins, and for DDT origins
                    // with IdRiga above 1.
                    if (rigaDocCollegato.Causale1_MovimentoDaDepositoADeposito || (rigaDocCollegato.TipoDocumentoCollegato == TipologiaDocumento.DDT && !rigaDocCollegato.Causale1_MovimentoDaDepositoADeposito && rigaDocCollegato.IdRiga > 1))
                    {
                        AggiornaQtaDettaglioFittizio(2, msgList, rigaDocCollegato, dettagliDocOrigine, evasioneDocOrigine, qtaRigaDocOrigine, qtaBaseRigaDocOrigine);
                    }

                    // If the detail-1 total no longer equals the value read at the start, as can
                    // happen when the rebalance raised its error, neither list is written.
                    if (qtaRigaDocOrigine != dettagliDocOrigine.Where(a => a.NrDettaglio == 1).Sum(a => a.QtaDettaglio) || !update)
                        continue;

                    // Writes the edited lists, including rows marked Added or Deleted by the
                    // helpers, to the origin's tables.
                    db.ExecuteUpdate(dettagliDocOrigine, "SELECT * FROM " + GetTabellaMovimentazione(rigaDocCollegato.TipoDocumentoCollegato, rigaDocCollegato.IdRiga));
                    db.ExecuteUpdate(evasioneDocOrigine, "SELECT * FROM " + GetTabellaEvasione(rigaDocCollegato.TipoDocumentoCollegato, rigaDocCollegato.IdRiga));
                }
            }
        }

        /// <summary>
        /// Moves the quantity change of one current detail onto the origin detail with number
        /// nrDettaglio. It changes dettagliDocOrigine and evasioneDocOrigine in place and returns
        /// nothing.
        /// </summary>
        private void AggiornaQtaDettaglioReale(int nrDettaglio, List<RigaDettaglioMovimentazioneBase> dettagliDocOrigine, List<RigaDettaglioEvasioneCommon> evasioneDocOrigine, List<RigaDettaglioMovimentazioneBase> dettagliDocCorrentePreModifica, RigaDettaglioMovimentazioneBase rigaDettaglioDocumentoCorrente)
        {
            // The stored copy is matched on nrDettaglio and on the current detail's movement
            // number, so the nrDettaglio 2 call reads the stored detail-2 row with that movement
            // number.
            RigaDettaglioMovimentazioneBase rigaDettaglioDocumentoCorrentePreModifica = dettagliDocCorrentePreModifica.FirstOrDefault(a => a.NrDettaglio == nrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioDocumentoCorrente.NrDettaglioMovimentazione);
            decimal qtaDettaglioDocumentoCorrentePreModifica = 0;
            decimal qtaBaseDettaglioDocumentoCorrentePreModifica = 0;
            if (rigaDettaglioDocumentoCorrentePreModifica != null)
            {
                qtaDettaglioDocumentoCorrentePreModifica = rigaDettaglioDocumentoCorrentePreModifica.QtaDettaglio;
                qtaBaseDettaglioDocumentoCorrentePreModifica = rigaDettaglioDocumentoCorrentePreModifica.QtaDettaglioBase;
            }
            else
            {
                // A detail with no stored copy, such as one added in this edit, changes nothing on
                // the origin.
                return;
            }

            // Only an edited quantity triggers the update. The difference itself is taken against
            // the evasion row, not against the in-memory quantity.
            if (rigaDettaglioDocumentoCorrente.QtaDettaglio != qtaDettaglioDocumentoCorrentePreModifica)
            {
                //Aggiorno il dettaglio corretto del documento origine
                RigaDettaglioEvasioneCommon evasioneDettaglioDocumentoCorrente = Entity.DettaglioEvasione.FirstOrDefault(a => a.IdDocumento == rigaDettaglioDocumentoCorrente.IdDocumento && a.IdRiga == rigaDettaglioDocumentoCorrente.IdRiga && a.NrDettaglio == rigaDettaglioDocumentoCorrente.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioDocumentoCorrente.NrDettaglioMovimentazione);

                // Without an evasion row the origin link is unknown, so nothing is changed.
                if (evasioneDettaglioDocumentoCorrente != null)
                {
                    // NrDettaglioMovimentazioneDocumentoCollegato on the current evasion row picks
                    // the origin detail. The origin detail and its evasion row must both exist.
                    RigaDettaglioMovimentazioneBase rigaDettaglioDocumentoOrigine = dettagliDocOrigine.FirstOrDefault(a => a.NrDettaglio == nrDettaglio && a.NrDettaglioMovimentazione == evasioneDettaglioDocumentoCorrente.NrDettaglioMovimentazioneDocumentoCollegato);
                    RigaDettaglioEvasioneCommon evasioneDettaglioDocumentoOrigine = evasioneDocOrigine.FirstOrDefault(a => a.NrDettaglio == nrDettaglio && a.NrDettaglioMovimentazione == evasioneDettaglioDocumentoCorrente.NrDettaglioMovimentazioneDocumentoCollegato);
                    if (rigaDettaglioDocumentoOrigine != null && evasioneDettaglioDocumentoOrigine != null)
                    {
                        //Metto la differenza tra la quantità originaria del dettaglio e quella modificata
                        decimal diffQta = qtaDettaglioDocumentoCorrentePreModifica - evasioneDettaglioDocumentoCorrente.QtaDettaglio;
                        // Example: stored 10, evasion row 7, so diffQta is 3 and an origin detail
                        // of 20 becomes 17. With an evasion row of 12, diffQta is -2 and the
                        // origin detail becomes 22.
                        decimal diffBaseQta = qtaBaseDettaglioDocumentoCorrentePreModifica - evasioneDettaglioDocumentoCorrente.QtaDettaglioBase;
                        // A zero difference leaves the origin as it is.
                        if (diffQta != 0)
                        {
                            if (diffQta > 0)
                            {
                                rigaDettaglioDocumentoOrigine.QtaDettaglio -= diffQta;
                                rigaDettaglioDocumentoOrigine.QtaDettaglioBase -= diffBaseQta;
                                evasioneDettaglioDocumentoOrigine.QtaDettaglio -= diffQta;
                                evasioneDettaglioDocumentoOrigine.QtaDettaglioBase -= diffBaseQta;
                            }
                            else
                            {
                                // The quantity and base quantity are each raised by their own
                                // absolute difference.
                                rigaDettaglioDocumentoOrigine.QtaDettaglio += Math.Abs(diffQta);
                                rigaDettaglioDocumentoOrigine.QtaDettaglioBase += Math.Abs(diffBaseQta);
                                evasioneDettaglioDocumentoOrigine.QtaDettaglio += Math.Abs(diffQta);
                                evasioneDettaglioDocumentoOrigine.QtaDettaglioBase += Math.Abs(diffBaseQta);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the origin's dummy detail for nrDettaglio so all details of that number add up to
        /// qtaRigaDocOrigine. If the real details already exceed that total, it adds an error for
        /// detail 1 instead.
        /// </summary>
        private void AggiornaQtaDettaglioFittizio(int nrDettaglio, MessageList msgList, RigaLottoModificaQta rigaDocCollegato, List<RigaDettaglioMovimentazioneBase> dettagliDocOrigine, List<RigaDettaglioEvasioneCommon> evasioneDocOrigine, decimal qtaRigaDocOrigine, decimal qtaBaseRigaDocOrigine)
        {
            // An origin with no details of this number is left alone.
            if (!dettagliDocOrigine.Any(a => a.NrDettaglio == nrDettaglio))
                return;
            // The real (non-dummy) details must not exceed the row total; the dummy takes up the
            // rest.
            if (qtaRigaDocOrigine >= dettagliDocOrigine.Where(a => !a.IsDettaglioFittizio && a.NrDettaglio == nrDettaglio).Sum(a => a.QtaDettaglio))
            {
                // Only the first dummy detail of this number is used.
                RigaDettaglioMovimentazioneBase dettaglioFittizio = dettagliDocOrigine.FirstOrDefault(a => a.IsDettaglioFittizio && a.NrDettaglio == nrDettaglio);
                if (dettaglioFittizio != null)
                {
                    // Example: row total 10 and real details 4 + 3, so the dummy and its evasion
                    // row are set to 3.
                    decimal diffQta = qtaRigaDocOrigine - dettagliDocOrigine.Where(a => !a.IsDettaglioFittizio && a.NrDettaglio == nrDettaglio).Sum(a => a.QtaDettaglio);
                    decimal diffQtaBase = qtaBaseRigaDocOrigine - dettagliDocOrigine.Where(a => !a.IsDettaglioFittizio && a.NrDettaglio == nrDettaglio).Sum(a => a.QtaDettaglioBase);

                    dettaglioFittizio.QtaDettaglio = diffQta;
                    dettaglioFittizio.QtaDettaglioBase = diffQtaBase;

                    RigaDettaglioEvasioneCommon evasioneFittizio = evasioneDocOrigine.FirstOrDefault(a => a.NrDettaglio == dettaglioFittizio.NrDettaglio && a.NrDettaglioMovimentazione == dettaglioFittizio.NrDettaglioMovimentazione);
                    if (evasioneFittizio != null)
                    {
                        evasioneFittizio.QtaDettaglio = diffQta;
                        evasioneFittizio.QtaDettaglioBase = diffQtaBase;
                    }

                    // This branch requires the total to be at least the real sum, so the quantity
                    // here is never negative; a dummy left at exactly 0 is marked Deleted,
                    // together with its evasion row.
                    if (dettaglioFittizio.QtaDettaglio <= 0)
                    {
                        dettaglioFittizio.State = EntityState.Deleted;
                        if (evasioneFittizio != null)
                            evasioneFittizio.State = EntityState.Deleted;
                    }
                }
                else
                {
                    // No dummy exists here, so this sum covers only real details.
                    decimal diffQta = qtaRigaDocOrigine - dettagliDocOrigine.Where(a => a.NrDettaglio == nrDettaglio).Sum(a => a.QtaDettaglio);
                    decimal diffQtaBase = qtaBaseRigaDocOrigine - dettagliDocOrigine.Where(a => a.NrDettaglio == nrDettaglio).Sum(a => a.QtaDettaglioBase);

                    dettaglioFittizio = new RigaDettaglioMovimentazioneBase();
                    // The new dummy copies its document, row and conversion factor from the first
                    // origin detail.
                    dettaglioFittizio.IdDocumento = dettagliDocOrigine.First().IdDocumento;
                    dettaglioFittizio.IdRiga = dettagliDocOrigine.First().IdRiga;
                    dettaglioFittizio.NrDettaglio = nrDettaglio;
                    dettaglioFittizio.State = EntityState.Added;
                    // Example: movement numbers 1 and 2 for this detail number give the dummy
                    // number 3. Its evasion row uses the same number.
                    dettaglioFittizio.NrDettaglioMovimentazione = dettagliDocOrigine.Where(a => a.NrDettaglio == nrDettaglio).Max(a => a.NrDettaglioMovimentazione) + 1;
                    // A link number is given only when the first detail of this number has one; it
                    // is then the highest link plus one.
                    if (dettagliDocOrigine.Where(a => a.NrDettaglio == nrDettaglio).First().NrDettaglioMovimentazioneLink > 0)
                        dettaglioFittizio.NrDettaglioMovimentazioneLink =
                        dettagliDocOrigine.Where(a => a.NrDettaglio == nrDettaglio).Max(a => a.NrDettaglioMovimentazioneLink) + 1;
                    // NrRigaDettaglioFiltrato is set to 1 on every new dummy.
                    dettaglioFittizio.NrRigaDettaglioFiltrato = 1;
                    dettaglioFittizio.QtaDettaglio = diffQta;
                    dettaglioFittizio.QtaDettaglioBase = diffQtaBase;
                    dettaglioFittizio.FattoreConversione = dettagliDocOrigine.First().FattoreConversione;

                    // With no gap, the new dummy is built but not added.
                    if (diffQta != 0)
                        dettagliDocOrigine.Add(dettaglioFittizio);

                    RigaDettaglioEvasioneCommon evasioneFittizia = new RigaDettaglioEvasioneCommon();
                    // First throws if the origin has no evasion rows, even when diffQta is 0.
                    evasioneFittizia.IdDocumento = evasioneDocOrigine.First().IdDocumento;
                    evasioneFittizia.IdRiga = evasioneDocOrigine.First().IdRiga;
                    evasioneFittizia.NrDettaglio = nrDettaglio;
                    evasioneFittizia.State = EntityState.Added;
                    evasioneFittizia.NrDettaglioMovimentazione = dettaglioFittizio.NrDettaglioMovimentazione;
                    evasioneFittizia.NrDettaglioEvasione = 1;
                    evasioneFittizia.QtaDettaglio = diffQta;
                    evasioneFittizia.QtaDettaglioBase = diffQtaBase;

                    if (diffQta != 0)
                        evasioneDocOrigine.Add(evasioneFittizia);
                }
            }
            else
            {
                // Only detail 1 reports the excess; for detail 2 nothing is changed and nothing is
                // reported.
                if (nrDettaglio == 1)
                {
                    int nrRiga = Entity.GetRigheDocumento<RigaDocumentoBase>().First(a => a.IdRiga == rigaDocCollegato.IdRiga).NumeroRiga;
                    msgList.Add(new MessageItem($"Le modifiche alle quantità dei dettagli della riga {nrRiga} portano a un superamento della quantità di riga del documento collegato", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Splits the evasion rows of one linked movement detail so that their quantities fit that
        /// detail's quantity. Both lists are changed in place and neither is reassigned, so the
        /// caller sees the result through its own instances.
        /// </summary>
        private void CreaEvasioneRealiConAccorpamento(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneDocCollegato, ref List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneDocCollegatoOriginale, ref List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneDocCollegatoOutput)
        {
            // The copy is a new list holding the same row objects, so quantity changes made
            // through it also reach the caller's list.
            List<RigaDettaglioEvasioneCommon> evasioneDocCollegatoCopia = righeDettaglioEvasioneDocCollegatoOriginale.ToList();
            decimal qtaMovimentazioneRigaDocCollegato = rigaDettaglioMovimentazioneDocCollegato.QtaDettaglio, qtaBaseMovimentazioneRigaDocCollegato = rigaDettaglioMovimentazioneDocCollegato.QtaDettaglioBase;
            // These are the rows for this exact document, row, detail number and movement number,
            // in list order.
            List<RigaDettaglioEvasioneCommon> evasioneRigaDocCollegato = righeDettaglioEvasioneDocCollegatoOriginale.Where(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento && a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga && a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione).ToList();

            // Evasion rows kept under this movement are renumbered from 1.
            int numEvasione = 1;
            foreach (RigaDettaglioEvasioneCommon rigaEvasione in evasioneRigaDocCollegato)
            {
                // Example: movement quantity 10 with evasion rows of 6 and 8. The first row fits,
                // gets number 1 and leaves 4. The second exceeds 4, so it is split here.
                if (qtaMovimentazioneRigaDocCollegato < rigaEvasione.QtaDettaglio)
                {
                    //Se la quantità della riga di movimento del documento collegato è minore della quantità dell'evasione; ne prendo una copia e la metto dopo evasione
                    RigaDettaglioEvasioneCommon rigaNuovaEvasione = (RigaDettaglioEvasioneCommon)rigaEvasione.Clone();
                    // The clone is taken before the original is reduced, so it still holds the
                    // full quantity. It gets the next evasion number and is placed right after the
                    // original in the copy.
                    rigaNuovaEvasione.NrDettaglioEvasione = numEvasione++;
                    int indice = evasioneDocCollegatoCopia.IndexOf(rigaEvasione);
                    evasioneDocCollegatoCopia.Insert(indice + 1, rigaNuovaEvasione);

                    //E metto a rigaEvasione la qta di movimento al posto di quella di evasione
                    rigaEvasione.QtaDettaglio = qtaMovimentazioneRigaDocCollegato;
                    // In the example, the row of 8 keeps 4 under this movement.
                    rigaEvasione.QtaDettaglioBase = qtaBaseMovimentazioneRigaDocCollegato;

                    //E levo i dettagli che aveva gia prima da rigaNuovaEvasione
                    rigaNuovaEvasione.QtaDettaglio = rigaNuovaEvasione.QtaDettaglio - qtaMovimentazioneRigaDocCollegato;
                    // The clone keeps the rest, 8 − 4 = 4.
                    rigaNuovaEvasione.QtaDettaglioBase = rigaNuovaEvasione.QtaDettaglioBase - qtaBaseMovimentazioneRigaDocCollegato;

                    // Skip starts at the clone's position, so the clone and every row after it in
                    // the copy move up one movement number. The clone leaves this movement, and
                    // the split stops here.
                    evasioneDocCollegatoCopia.Skip(indice + 1).ToList().ForEach(a => a.NrDettaglioMovimentazione++);
                    break;
                }

                // A row that fits is numbered and its quantity is taken off what is left.
                rigaEvasione.NrDettaglioEvasione = numEvasione++;
                qtaMovimentazioneRigaDocCollegato -= rigaEvasione.QtaDettaglio;
                qtaBaseMovimentazioneRigaDocCollegato -= rigaEvasione.QtaDettaglioBase;
            }

            // Only rows still under this movement number are sent to the output; the clone is not
            // among them, since its number was shifted above.
            righeDettaglioEvasioneDocCollegatoOutput.AddRange(evasioneDocCollegatoCopia.Where(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento && a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga && a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione));

            // The filter runs over the whole output list, so any earlier rows there with the same
            // key are marked Added too.
            righeDettaglioEvasioneDocCollegatoOutput.Where(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento && a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga && a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione).ToList().ForEach(a => a.State = EntityState.Added);

            // This detail's rows from the current movement number onward are removed from the
            // caller's list, then the same rows of the copy, with the shifted numbers, are appended.
            righeDettaglioEvasioneDocCollegatoOriginale.RemoveAll(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento && a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga && a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio && a.NrDettaglioMovimentazione >= rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione);
            righeDettaglioEvasioneDocCollegatoOriginale.AddRange(evasioneDocCollegatoCopia.Where(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento && a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga && a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio && a.NrDettaglioMovimentazione >= rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione));
        }
    }
}
