/*
 * Builds the movement details and fulfilment details of a sales document row from the packing-list
 * rows tied to one processing row. AggiornaDettaglioMovimentazione reads the matching packing
 * movement details in order and merges consecutive ones that share lot, serial, coordinates,
 * variants, attribute, job and sub-job. Each merged group becomes one new movement detail holding
 * the summed quantities. For every source detail in a group it calls AggiornaDettagliEvasione,
 * which creates fulfilment details linked back to the packing rows and numbers them with a counter
 * shared across the group. AssegnaDatiSimulazione copies simulated quantity, weights, volume and
 * document data onto a packing-list row.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Trasporti;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        #region MetodiProtetti
        /// <summary>
        /// Appends new movement details for rigaDest to entityDestinazione, and through
        /// AggiornaDettagliEvasione their fulfilment details. Only packing rows joined to
        /// idRigaElaborazione in mEvasioneDocumenti are used. New records get IdDocumento 0 and
        /// State Added.
        /// </summary>
        protected void AggiornaDettaglioMovimentazione(DocumentoVenditaEntity entityDestinazione, RigaDocumentoVendita rigaDest, int idRigaElaborazione)
        {
            // Deferred query: each ToList re-runs the join and builds new objects. The ordering by
            // NrDettaglioMovimentazione and then NrDettaglio makes rows that may merge arrive next
            // to each other, since the loop below compares each row only with the one before it.
            var movimenti = from righe in mDettaglioMovimentazione.Cast<RigaDettaglioMovimentazioneBase>()
                            join evasione in mEvasioneDocumenti.Cast<RigaEvasioneDocumentiDaPacking>() on righe.IdDocumento equals evasione.IdDocPacking
                            where evasione.IdRigaElaborazione == idRigaElaborazione
                                  && righe.IdRiga == evasione.IdRigaPacking
                            orderby righe.NrDettaglioMovimentazione, righe.NrDettaglio
                            select new RigaDettaglioMovimentazioneBase
                            {
                                IdDocumento = righe.IdDocumento,
                                IdRiga = righe.IdRiga,
                                NrDettaglio = righe.NrDettaglio,
                                NrDettaglioMovimentazione = righe.NrDettaglioMovimentazione,
                                NrDettaglioMovimentazioneLink = righe.NrDettaglioMovimentazioneLink,
                                NrRigaDettaglioFiltrato = righe.NrRigaDettaglioFiltrato,
                                Articolo = righe.Articolo,
                                QtaGiacenza = righe.QtaGiacenza,
                                QtaGiacenzaBase = righe.QtaGiacenzaBase,
                                QtaPresuntoDisponibile = righe.QtaPresuntoDisponibile,
                                QtaPresuntoDisponibileBase = righe.QtaPresuntoDisponibileBase,
                                QtaDettaglio = righe.QtaDettaglio,
                                QtaDettaglioBase = righe.QtaDettaglioBase,
                                QtaNonFatturata = righe.QtaNonFatturata,
                                QtaNonFatturataBase = righe.QtaNonFatturataBase,
                                FattoreConversione = righe.FattoreConversione,
                                IdMatricola = righe.IdMatricola,
                                Matricola = righe.Matricola,
                                MatricolaEsterna = righe.MatricolaEsterna,
                                Anno = righe.Anno,
                                IdLotto = righe.IdLotto,
                                Lotto = righe.Lotto,
                                IdCoordinataX = righe.IdCoordinataX,
                                CoordinataX = righe.CoordinataX,
                                IdCoordinataY = righe.IdCoordinataY,
                                CoordinataY = righe.CoordinataY,
                                IdCoordinataZ = righe.IdCoordinataZ,
                                CoordinataZ = righe.CoordinataZ,
                                IdCoordinataW = righe.IdCoordinataW,
                                CoordinataW = righe.CoordinataW,
                                IdVariante1 = righe.IdVariante1,
                                Variante1 = righe.Variante1,
                                IdVariante2 = righe.IdVariante2,
                                Variante2 = righe.Variante2,
                                IdVariante3 = righe.IdVariante3,
                                Variante3 = righe.Variante3,
                                IdVariante4 = righe.IdVariante4,
                                Variante4 = righe.Variante4,
                                IdVariante5 = righe.IdVariante5,
                                Variante5 = righe.Variante5,
                                Attributo = righe.Attributo,
                                AttributoText1 = righe.AttributoText1,
                                AttributoText2 = righe.AttributoText2,
                                AttributoText3 = righe.AttributoText3,
                                AttributoText4 = righe.AttributoText4,
                                AttributoText5 = righe.AttributoText5,
                                AttributoText6 = righe.AttributoText6,
                                AttributoText7 = righe.AttributoText7,
                                AttributoText8 = righe.AttributoText8,
                                AttributoText9 = righe.AttributoText9,
                                AttributoText10 = righe.AttributoText10,
                                AttributoNum1 = righe.AttributoNum1,
                                AttributoNum2 = righe.AttributoNum2,
                                AttributoNum3 = righe.AttributoNum3,
                                AttributoNum4 = righe.AttributoNum4,
                                AttributoNum5 = righe.AttributoNum5,
                                AttributoDate1 = righe.AttributoDate1,
                                AttributoDate2 = righe.AttributoDate2,
                                AttributoDate3 = righe.AttributoDate3,
                                AttributoDate4 = righe.AttributoDate4,
                                AttributoDate5 = righe.AttributoDate5,
                                AttributoBool1 = righe.AttributoBool1,
                                AttributoBool2 = righe.AttributoBool2,
                                AttributoBool3 = righe.AttributoBool3,
                                AttributoBool4 = righe.AttributoBool4,
                                AttributoBool5 = righe.AttributoBool5,
                                AttributoBool6 = righe.AttributoBool6,
                                AttributoBool7 = righe.AttributoBool7,
                                AttributoBool8 = righe.AttributoBool8,
                                AttributoBool9 = righe.AttributoBool9,
                                AttributoBool10 = righe.AttributoBool10,
                                Commessa = righe.Commessa,
                                SottoCommessa = righe.SottoCommessa,
                                FlagQtaDisponibile = righe.FlagQtaDisponibile,
                                CriterioScarico = righe.CriterioScarico,
                                DescrizioneLottoMatricola = righe.DescrizioneLottoMatricola,
                                IdFornitoreLottoMatricola = righe.IdFornitoreLottoMatricola,
                                DataProduzione = righe.DataProduzione,
                                DataCarico = righe.DataCarico,
                                DataScadenza = righe.DataScadenza,
                                Riferimento = righe.Riferimento,
                                StatoQualita = righe.StatoQualita,
                                DettaglioSostituzione = righe.DettaglioSostituzione,
                                DettaglioFittizioDaImportazione = righe.DettaglioFittizioDaImportazione,
                                RigaSostituita = righe.RigaSostituita,
                                IdDocumentoCollegato = righe.IdDocumentoCollegato,
                                IdRigaDocumentoCollegata = righe.IdRigaDocumentoCollegata,
                                TipoDocumentoCollegato = righe.TipoDocumentoCollegato
                            };

            // Finished destination movement details, added to the entity in one AddRange at the
            // end.
            var detMovimentazione = new List<RigaDettaglioMovimentazioneBase>();

            // Source rows of the group still open; they are passed to AggiornaDettagliEvasione
            // when the group is closed.
            var groupedDetails = new List<RigaDettaglioMovimentazioneBase>();

            RigaDettaglioMovimentazioneBase groupedDetail = null;
            // The detail built from the latest row of the open group; because its quantity
            // includes the earlier rows of the group, this is the one stored when the group
            // closes.
            RigaDettaglioMovimentazioneBase destinationDetail = null;

            // Movement-detail number for the destination row, starting at 1 and advanced each time
            // the first test below closes a group.
            var nrDettaglioMovimentazione = 1;
            // Trackers holding the previous row's keys, compared against each new row to decide
            // whether it joins the open group.
            var idDocOrigine = 0;
            var idRigaOrigine = 0;
            var idLotto = 0;
            var idMatricola = 0;
            var idCoordinataX = 0;
            var idCoordinataY = 0;
            var idCoordinataZ = 0;
            var idCoordinataW = 0;
            var idVariante1 = 0;
            var idVariante2 = 0;
            var idVariante3 = 0;
            var idVariante4 = 0;
            var idVariante5 = 0;
            // Running totals of the open group, excluding the current row until it is added at the
            // bottom of the loop.
            decimal qtaDettaglio = 0;
            decimal qtaDettaglioBase = 0;
            var nrDettaglio = 0;
            var commessa = "";
            var sAttributo = "";
            var sottoCommessa = "";
            // Stays true until a first row has been processed, so the tests below cannot close a
            // group before any detail exists.
            var isNewDetail = true;
            foreach (var riga in movimenti.ToList())
            {
                // Closes the open group if any key differs from the previous row, if the
                // destination row is serial-managed (every row then stands alone), or if the row
                // comes from the same packing document and row as the previous one. Example: rows
                // from doc 10 row 1 (lot 5, qty 3) and doc 11 row 1 (lot 5, qty 2) merge into one
                // detail of qty 5; a second row from doc 10 row 1 would start a new detail. On the
                // first row the trackers still hold their initial values, so the test may hold,
                // but isNewDetail blocks a close.
                if (idLotto != riga.IdLotto || idMatricola != riga.IdMatricola ||
                    idCoordinataX != riga.IdCoordinataX || idCoordinataY != riga.IdCoordinataY || idCoordinataZ != riga.IdCoordinataZ ||
                    idCoordinataW != riga.IdCoordinataW || idVariante1 != riga.IdVariante1 || idVariante2 != riga.IdVariante2 ||
                    idVariante3 != riga.IdVariante3 || idVariante4 != riga.IdVariante4 || idVariante5 != riga.IdVariante5 ||
                    nrDettaglio != riga.NrDettaglio || rigaDest.GestitoMatricole ||
                    sAttributo != riga.Attributo || commessa != riga.Commessa || sottoCommessa != riga.SottoCommessa ||
                    (idDocOrigine == riga.IdDocumento && idRigaOrigine == riga.IdRiga))
                {
                    if (!isNewDetail)
                    {
                        // Stores the detail carrying the group total before the trackers and
                        // totals are reset.
                        detMovimentazione.Add(destinationDetail);

                        // One counter per group, so the fulfilment details of all source rows in
                        // the group get consecutive numbers starting at 1.
                        var nrDettaglioEvasione = 1;
                        foreach (var dettaglioRaggruppato in groupedDetails)
                        {
                            AggiornaDettagliEvasione(entityDestinazione, rigaDest, idRigaElaborazione, dettaglioRaggruppato, destinationDetail, ref nrDettaglioEvasione);
                        }

                        groupedDetail = null;
                        groupedDetails.Clear();
                        qtaDettaglio = 0;
                        qtaDettaglioBase = 0;

                        // Only this branch advances the movement number and resets isNewDetail.
                        nrDettaglioMovimentazione++;
                        isNewDetail = true;
                    }
                }

                //se riga dettaglio maggiore di 1 aggiungo su un'altra riga se i dettagli non matricola
                if (riga.NrDettaglio > 1 && nrDettaglio > 1)
                {
                    // Applies only when both this row and the previous one have NrDettaglio above
                    // 1. It uses the same keys as the test above, minus NrDettaglio. When it
                    // closes a group, it neither advances nrDettaglioMovimentazione nor sets
                    // isNewDetail.
                    if (idLotto != riga.IdLotto || idMatricola != riga.IdMatricola ||
                        idCoordinataX != riga.IdCoordinataX || idCoordinataY != riga.IdCoordinataY || idCoordinataZ != riga.IdCoordinataZ ||
                        idCoordinataW != riga.IdCoordinataW || idVariante1 != riga.IdVariante1 || idVariante2 != riga.IdVariante2 ||
                        idVariante3 != riga.IdVariante3 || idVariante4 != riga.IdVariante4 || idVariante5 != riga.IdVariante5 ||
                        rigaDest.GestitoMatricole || sAttributo != riga.Attributo || commessa != riga.Commessa || sottoCommessa != riga.SottoCommessa ||
                        (idDocOrigine == riga.IdDocumento && idRigaOrigine == riga.IdRiga))
                    {
                        if (!isNewDetail)
                        {
                            detMovimentazione.Add(destinationDetail);

                            var nrDettaglioEvasione = 1;
                            foreach (var dettaglioRaggruppato in groupedDetails)
                            {
                                AggiornaDettagliEvasione(entityDestinazione, rigaDest, idRigaElaborazione, dettaglioRaggruppato, destinationDetail, ref nrDettaglioEvasione);
                            }

                            groupedDetail = null;
                            groupedDetails.Clear();
                            qtaDettaglio = 0;
                            qtaDettaglioBase = 0;
                        }
                    }
                }

                // A fresh destination detail is built for every row; details built for earlier
                // rows of the group are simply replaced.
                destinationDetail = new RigaDettaglioMovimentazioneBase();
                var lista = new List<String>()
                {
                    "IdDocumento",
                    "IdRiga"
                };
                // Copies the remaining values from the projected source row; the document and row
                // identifiers are set explicitly just below.
                EntityMapper.Copy(riga, destinationDetail, lista);
                // Zero document id and the destination row id attach the detail to the new
                // document row rather than to the packing source.
                destinationDetail.IdDocumento = 0;
                destinationDetail.IdRiga = rigaDest.IdRiga;
                // For deposit-to-deposit movements the group number is not assigned here, so the
                // detail keeps the value left by the copy.
                if (!rigaDest.Causale1_MovimentoDaDepositoADeposito && !rigaDest.Causale2_MovimentoDaDepositoADeposito)
                {
                    destinationDetail.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                }
                // Adds the totals of earlier rows in the group. Example: quantities 3 then 2 give
                // 3 on the first detail and 2 + 3 = 5 on the second, which is the one stored.
                destinationDetail.QtaDettaglio = riga.QtaDettaglio + qtaDettaglio;
                destinationDetail.QtaDettaglioBase = riga.QtaDettaglioBase + qtaDettaglioBase;
                destinationDetail.State = EntityState.Added;
                // Placeholder source details are marked as not prefilled and are flagged as
                // placeholders from import.
                destinationDetail.Precompilato = !riga.IsDettaglioFittizio;
                if (riga.IsDettaglioFittizio)
                {
                    destinationDetail.DettaglioFittizioDaImportazione = true;
                }

                // Records this row's keys for the comparison with the next row.
                idDocOrigine = riga.IdDocumento;
                idRigaOrigine = riga.IdRiga;
                idLotto = riga.IdLotto;
                idMatricola = riga.IdMatricola;
                idCoordinataX = riga.IdCoordinataX;
                idCoordinataY = riga.IdCoordinataY;
                idCoordinataZ = riga.IdCoordinataZ;
                idCoordinataW = riga.IdCoordinataW;
                idVariante1 = riga.IdVariante1;
                idVariante2 = riga.IdVariante2;
                idVariante3 = riga.IdVariante3;
                idVariante4 = riga.IdVariante4;
                idVariante5 = riga.IdVariante5;
                sAttributo = riga.Attributo;
                commessa = riga.Commessa;
                sottoCommessa = riga.SottoCommessa;
                // Accumulates after the quantity assignment above, so the next row in the group
                // adds to the running total.
                qtaDettaglio += riga.QtaDettaglio;
                qtaDettaglioBase += riga.QtaDettaglioBase;
                nrDettaglio = riga.NrDettaglio;

                // The source row, not the destination detail, goes into the group, because
                // AggiornaDettagliEvasione looks up fulfilment details by the source identifiers.
                groupedDetail = riga;
                groupedDetails.Add(groupedDetail);

                // isNewDetail is false while a group is open, so flushing only ever happens
                // once a detail exists.
                isNewDetail = false;
            }

            // Closes the last open group. Every loop pass leaves its row in groupedDetails, so
            // this holds whenever at least one row was read. With no matching rows nothing is
            // added, and the AddRange below receives an empty list.
            if (movimenti.ToList().Count() == 1 || groupedDetails.Count > 0)
            {
                detMovimentazione.Add(destinationDetail);

                var nrDettaglioEvasione = 1;
                foreach (var dettaglioRaggruppato in groupedDetails)
                {
                    AggiornaDettagliEvasione(entityDestinazione, rigaDest, idRigaElaborazione, dettaglioRaggruppato, destinationDetail, ref nrDettaglioEvasione);
                }
            }
            ((DocumentoCommonEntity)entityDestinazione).DettagliMovimentazione.AddRange(detMovimentazione);
        }
        /// <summary>
        /// Builds destination fulfilment details for one source movement detail (old) under the
        /// destination movement detail it was merged into (new). It advances the caller's
        /// nrDettaglioEvasione by one per detail created, so numbering continues across calls for
        /// the same group.
        /// </summary>
        protected void AggiornaDettagliEvasione(DocumentoVenditaEntity entityDestinazione, RigaDocumentoVendita rigaDest, int idRigaElaborazione,
            RigaDettaglioMovimentazioneBase oldRigaDettaglioMovimentazione, RigaDettaglioMovimentazioneBase newRigaDettaglioMovimentazione, ref int nrDettaglioEvasione)
        {
            // Selects the packing fulfilment details of the given processing row that belong to
            // exactly the old detail: same movement number, document, row and detail number.
            var dettEvasione = from righe in mDettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                               join evasione in mEvasioneDocumenti.Cast<RigaEvasioneDocumentiDaPacking>() on righe.IdDocumento equals evasione.IdDocPacking
                               where evasione.IdRigaElaborazione == idRigaElaborazione
                                     && righe.IdRiga == evasione.IdRigaPacking
                                     && righe.NrDettaglioMovimentazione == oldRigaDettaglioMovimentazione.NrDettaglioMovimentazione
                                     && righe.IdDocumento == oldRigaDettaglioMovimentazione.IdDocumento
                                     && righe.IdRiga == oldRigaDettaglioMovimentazione.IdRiga
                                     && righe.NrDettaglio == oldRigaDettaglioMovimentazione.NrDettaglio
                               select new RigaDettaglioEvasioneCommon
                               {
                                   IdDocumento = righe.IdDocumento,
                                   IdRiga = righe.IdRiga,
                                   NrDettaglio = righe.NrDettaglio,
                                   NrDettaglioMovimentazione = righe.NrDettaglioMovimentazione,
                                   NrDettaglioEvasione = righe.NrDettaglioEvasione,
                                   TipoDocumentoCollegato = righe.TipoDocumentoCollegato,
                                   IdDocumentoCollegato = righe.IdDocumentoCollegato,
                                   IdRigaDocumentoCollegato = righe.IdRigaDocumentoCollegato,
                                   NrDettaglioDocumentoCollegato = righe.NrDettaglioDocumentoCollegato,
                                   NrDettaglioMovimentazioneDocumentoCollegato = righe.NrDettaglioMovimentazioneDocumentoCollegato,
                                   NrDettaglioEvasioneDocumentoCollegato = righe.NrDettaglioEvasioneDocumentoCollegato,
                                   QtaDettaglio = righe.QtaDettaglio,
                                   QtaDettaglioBase = righe.QtaDettaglioBase,
                                   QtaEvasa = righe.QtaEvasa,
                                   QtaEvasaBase = righe.QtaEvasaBase,
                                   QtaCrossAreaEvasa = righe.QtaCrossAreaEvasa,
                                   QtaCrossAreaEvasaBase = righe.QtaCrossAreaEvasaBase,
                                   Chiusa = righe.Chiusa
                               };

            // Collected here and appended to the entity's DettaglioEvasione in one AddRange after
            // the loop.
            var detEvasione = new List<RigaDettaglioEvasioneCommon>();

            RigaDettaglioEvasioneCommon rigaEvasione = null;

            foreach (var riga in dettEvasione.ToList())
            {
                rigaEvasione = new RigaDettaglioEvasioneCommon();
                rigaEvasione.State = EntityState.Added;
                // As with movement details, zero document id and the destination row id bind the
                // record to the new document row.
                rigaEvasione.IdDocumento = 0;
                rigaEvasione.IdRiga = rigaDest.IdRiga;
                rigaEvasione.NrDettaglio = riga.NrDettaglio;
                // Takes the merged destination movement number, not the source one, so the
                // fulfilment detail points to the detail that actually holds its quantity.
                rigaEvasione.NrDettaglioMovimentazione = newRigaDettaglioMovimentazione.NrDettaglioMovimentazione;
                // Example: a group whose two source details have 2 and 1 fulfilment details yields
                // numbers 1, 2 and 3.
                rigaEvasione.NrDettaglioEvasione = nrDettaglioEvasione;

                // The linked-document fields point back to the packing-list document, row, detail,
                // movement detail and fulfilment detail the record came from.
                rigaEvasione.TipoDocumentoCollegato = Entity.TipoDocumentoOrigine;
                rigaEvasione.IdDocumentoCollegato = riga.IdDocumento;
                rigaEvasione.IdRigaDocumentoCollegato = riga.IdRiga;
                rigaEvasione.NrDettaglioDocumentoCollegato = riga.NrDettaglio;
                rigaEvasione.NrDettaglioMovimentazioneDocumentoCollegato = riga.NrDettaglioMovimentazione;
                rigaEvasione.NrDettaglioEvasioneDocumentoCollegato = riga.NrDettaglioEvasione;

                rigaEvasione.QtaDettaglio = riga.QtaDettaglio;
                rigaEvasione.QtaDettaglioBase = riga.QtaDettaglioBase;
                // The new record starts with nothing fulfilled and open, whatever the fulfilled
                // quantities and closed flag of the source were; only the detail quantities carry
                // over.
                rigaEvasione.QtaEvasa = 0;
                rigaEvasione.QtaEvasaBase = 0;
                rigaEvasione.QtaCrossAreaEvasa = 0;
                rigaEvasione.QtaCrossAreaEvasaBase = 0;
                rigaEvasione.Chiusa = false;

                // Incremented through ref, so the caller sees the next free number after this
                // call.
                nrDettaglioEvasione += 1;

                detEvasione.Add(rigaEvasione);
            }

            ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione.AddRange(detEvasione);
        }
        /// <summary>
        /// Overridable. Copies the simulated results of a generation row onto a packing-list row:
        /// used quantity, net and gross weight, volume, document number and date.
        /// </summary>
        protected virtual void AssegnaDatiSimulazione(RigaDocumentoOperativo rigaSimulazione, RigaDocumentoPackingList rigaDestinazione)
        {
            // Direct cast: any other RigaDocumentoOperativo type throws InvalidCastException here.
            var rigaDocumentoGenerazione = (RigaDocumentoGenerazionePackingList)rigaSimulazione;

            // Quantity takes the used quantity, not an ordered or available one.
            rigaDestinazione.Quantita = rigaDocumentoGenerazione.QtaUtilizzata;
            rigaDestinazione.PesoNetto = rigaDocumentoGenerazione.PesoNettoSimulazione;
            rigaDestinazione.PesoLordo = rigaDocumentoGenerazione.PesoLordoSimulazione;
            rigaDestinazione.Volume = rigaDocumentoGenerazione.VolumeSimulazione;
            rigaDestinazione.NumeroDocumento = rigaDocumentoGenerazione.NumeroDocumentoSimulazione;
            rigaDestinazione.DataDocumento = rigaDocumentoGenerazione.DataDocumentoSimulazione;
        }
        #endregion

    }
}
