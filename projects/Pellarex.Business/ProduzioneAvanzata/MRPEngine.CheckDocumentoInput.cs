/*
 * Checks the user's selections before proposals are processed, and writes evaded quantities back
 * to the detail rows of the input documents behind finished-product requirements. The checks add
 * Warning messages to mResultEntity.MessageList and never stop on the first problem, so the user
 * sees every issue at once. CheckRigheSelezionate loads the selected under-stock rows.
 * CheckRigheProposteSelezionate validates each selected proposal and calls CheckCongruenzaQuantita
 * for its details. The update path runs from AggiornaDettagliDocumentoInputCollegato through
 * RinumeraDettagliUtilizzatiInNettifica and a keyed join into
 * AggiornaEvasioneDettagliDocumentoInput, which picks the target table and column with
 * SetTabellaColonnaEvasione.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Produzione;
using Pellarex.Common;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : AnalisiFabbisogniBaseEngine
    {
        /// <summary>
        /// Replaces mRigheSelezionateSottoScorta with the rows of the under-stock selection table
        /// whose IsSelected flag is non-zero, read through a fresh DataDB connection.
        /// </summary>
        private void CreaRigheSelezionateAnalisiFabbisogni()
        {
            DataDB db;

            db = DataDBFactory.DBCreate();

            StringBuilder cmd = null;

            cmd = new StringBuilder();

            // The table name comes from the entity, so the query always reads the table currently
            // bound to RigheSelezioneSottoScorta.
            cmd.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0 ", this.Entity.RigheSelezioneSottoScorta.TableName);

            this.mRigheSelezionateSottoScorta = db.ExecuteRead<List<RigaSelezioneSottoScorta>>(cmd.ToString());

        }

        /// <summary>
        /// Reloads the under-stock selection first, so the emptiness test below sees the current
        /// flags and not a list left over from an earlier run.
        /// </summary>
        protected override void CheckRigheSelezionate()
        {
            CreaRigheSelezionateAnalisiFabbisogni();

            // A warning is raised only when both lists are empty. One selected row in either list
            // is enough to pass.
            if (this.mRigheSelezionateAnalisiFabbisogni.Count == 0 && this.mRigheSelezionateSottoScorta.Count == 0)
            {
                this.mResultEntity.MessageList.Add(new MessageItem("Non è stato selezionato alcun elemento", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Validates every selected proposal and reports one warning per failed rule, so a single
        /// proposal can produce several messages. A proposal counts as selected when IsSelected,
        /// cast to int, is non-zero.
        /// </summary>
        protected virtual void CheckRigheProposteSelezionate()
        {
            var righeProposteSelezionate = Entity.RigheProposteList.Where(a => (int)a.IsSelected != 0).ToList();

            if (righeProposteSelezionate.Count == 0)
            {
                this.mResultEntity.MessageList.Add(new MessageItem("Non è stata selezionata alcuna proposta", -1, MessageType.Warning));
                return;//non ha senso eseguire altri controlli se non ci sono righe proposte selezionate
            }

            DataDB db;

            db = DataDBFactory.DBCreate();

            StringBuilder cmd = null;

            cmd = new StringBuilder();

            // Reads the whole details table with no WHERE clause. Each proposal's own details are
            // filtered later by IdProposta in CheckCongruenzaQuantita.
            cmd.AppendFormat("SELECT * FROM {0} ", Entity.RigheProposteDettagli.TableName);

            List<RigaPropostaAnalisiFabbisogniDettaglio> righeDettagliProposteSelezionate = db.ExecuteRead<List<RigaPropostaAnalisiFabbisogniDettaglio>>(cmd.ToString());

            foreach (RigaPropostaAnalisiFabbisogni riga in righeProposteSelezionate)
            {
                // With no provenance set and no supplier, the proposal cannot be turned into any
                // document.
                if (riga.TipoProvenienza == TipoProvenienza.Nessuno && riga.IdAnagraficaFornitore == 0)
                {
                    this.mResultEntity.MessageList.Add(new MessageItem("Impostare la provenienza dell'articolo {0} per la proposta {1} ", -1, MessageType.Warning,
                        new string[] { riga.CodiceFiglio, riga.IdProposta.ToString() }));
                }

                // Internal production needs a supplier only when the run also generates supplier
                // orders. With GeneraOrdiniFornitore off, a zero supplier passes.
                if (riga.TipoProvenienza == TipoProvenienza.ProduzioneInterna && riga.IdAnagraficaFornitore == 0 && Entity.GeneraOrdiniFornitore)
                {
                    this.mResultEntity.MessageList.Add(new MessageItem("Impostare il fornitore dell'articolo {0} per la proposta {1} ", -1, MessageType.Warning,
                         new string[] { riga.CodiceFiglio, riga.IdProposta.ToString() }));
                }

                // A subcontracted article with no supplier at all gets this message. The next
                // check covers the case where a supplier is set but is not a subcontractor.
                if (riga.TipoProvenienza == TipoProvenienza.ProdottoDaTerzista && riga.IdAnagraficaFornitore == 0)
                {
                    this.mResultEntity.MessageList.Add(new MessageItem("Impostare il terzista dell'articolo {0} per la proposta {1} ", -1, MessageType.Warning,
                        new string[] { riga.CodiceFiglio, riga.IdProposta.ToString() }));
                }

                // Short-circuit evaluation means GetAnagraficaFornitore is called only for a
                // non-zero supplier id. The message appears when that supplier's Terzista flag is
                // false.
                if (riga.TipoProvenienza == TipoProvenienza.ProdottoDaTerzista
                    && riga.IdAnagraficaFornitore != 0
                    && !AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, riga.IdAnagraficaFornitore).Terzista)
                {
                    this.mResultEntity.MessageList.Add(new MessageItem("Impostare un terzista all'articolo {0} per la proposta {1} ", -1, MessageType.Warning,
                     new string[] { riga.CodiceFiglio, riga.IdProposta.ToString() }));
                }

                // Runs for every selected proposal, even one that already failed the provenance
                // checks above.
                CheckCongruenzaQuantita(this.mResultEntity.MessageList, riga, righeDettagliProposteSelezionate);
            }
        }

        /// <summary>
        /// Checks that a proposal's details add up to its proposed quantity, but only for rows
        /// where details are relevant. Example: QuantitaProposta 10 with details of
        /// QtaDettaglioBase 4 and 5 gives a sum of 9, so a warning quoting 10 and 9 is added.
        /// </summary>
        protected virtual void CheckCongruenzaQuantita(MessageList messageList, RigaPropostaAnalisiFabbisogni riga, List<RigaPropostaAnalisiFabbisogniDettaglio> righeDettagliProposteSelezionate)
        {
            FormatInfo formatoNumerico;

            // The numeric format is read before the applicability test, so the "Numerico" entry is
            // looked up even for rows that are not checked.
            formatoNumerico = UserContext.Current.FormatInfoList["Numerico"];

            // A row is checked in three cases. The first: it has a deposit, was not generated by
            // external processing, uses details or locations, and either stock replenishment is on
            // or the under-stock option for its type (PF, coded SL, MP) is on. The second: PF/SL
            // grouping is on and the row is a finished product or a semifinished one. The third:
            // MP grouping is on and the row is a raw material.
            if ((!string.IsNullOrWhiteSpace(riga.Deposito)
             && !riga.IsPropostaGenerataDaLavorazioneEsterna
             && riga.GestitoDettagliOrUbicazioni
             && ((Entity.ApprovvigionamentoScorte)
                || (Entity.ConsideraSottoscortaNelFabbisognoPF && riga.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito)
                || (Entity.ConsideraSottoscortaNelFabbisognoSL && riga.TipoFiglio == TipoRigaLegameDistintaBase.SemilavoratoCodificato)
                || (Entity.ConsideraSottoscortaNelFabbisognoMP && riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima)))
                || (Entity.AccorpaPropostePFSL
                   && (riga.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito || riga.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato))
                || (Entity.AccorpaProposteMP && riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima))
            {
                // Details are linked to the proposal only by IdProposta.
                var righeDettagliPropostaCorrente = righeDettagliProposteSelezionate.Where(a => a.IdProposta == riga.IdProposta).ToList();

                // With no details at all, the sum check is skipped and only the "missing details"
                // warning is reported.
                if (righeDettagliPropostaCorrente.Count == 0)
                {
                    messageList.Add(new MessageItem("Impostare i dettagli dell'articolo {0} per la proposta {1} ", -1, MessageType.Warning,
                            new string[] { riga.CodiceFiglio, riga.IdProposta.ToString() }));
                    return;
                }

                decimal sommaQuantita;

                // The sum uses the base-unit quantity of each detail and is compared with
                // QuantitaProposta. The message prints both values with the row's UnitaMisura.
                sommaQuantita = righeDettagliPropostaCorrente.Sum(a => a.QtaDettaglioBase);

                // Decimal equality ignores trailing zeros, so 10.0 and 10.00 count as equal. Any
                // other difference, however small, produces the warning.
                if (sommaQuantita != riga.QuantitaProposta)
                {
                    // The placeholders are filled by position from the array: 0 article, 1 row
                    // quantity, 2 detail sum, 3 unit, 4 proposal id.
                    messageList.Add(new MessageItem("La quantità dell'articolo {0} per la proposta {4} è diversa dalla quantità dei dettagli: "
                    + "la quantità di riga è {1} {3} mentre quella dei dettagli è {2} {3}",
                            -1,
                            MessageType.Warning,
                            new string[] { 
                                        riga.CodiceFiglio,
                                        riga.QuantitaProposta.ToString(formatoNumerico),
                                        sommaQuantita.ToString(formatoNumerico),
                                        riga.UnitaMisura,
                                        riga.IdProposta.ToString()
                            }));

                }

            }

        }

        /// <summary>
        /// Convenience overload: opens a new DataDB and delegates to the protected overload, so
        /// every update in one call shares that connection.
        /// </summary>
        private void AggiornaDettagliDocumentoInputCollegato(IEnumerable<RigaFabbisognoAnalisiFabbisogni> righeFabbisogni, List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, IEnumerable<RigaDettaglioMovimentazioneBase> dettagliTestaOutput, IEnumerable<RigaDettaglioEvasioneCommon> evasioneTestaOutput, TipologiaDocumento tipoDocumentoOutput)
        {
            DataDB db;

            db = DataDBFactory.DBCreate();

            AggiornaDettagliDocumentoInputCollegato(db, righeFabbisogni, righeDettagliUtilizzatiInNettifica, dettagliTestaOutput, evasioneTestaOutput, tipoDocumentoOutput);
        }

        /// <summary>
        /// For each finished-product requirement that came from a real input document, works out
        /// which of that document's details were used in netting and updates their evaded quantity.
        /// Requirements without a document type, and under-stock withdrawals, are skipped.
        /// </summary>
        protected virtual void AggiornaDettagliDocumentoInputCollegato(DataDB db, IEnumerable<RigaFabbisognoAnalisiFabbisogni> righeFabbisogni, List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, IEnumerable<RigaDettaglioMovimentazioneBase> dettagliTestaOutput, IEnumerable<RigaDettaglioEvasioneCommon> evasioneTestaOutput, TipologiaDocumento tipoDocumentoOutput)
        {
            // The join below matches netting rows of the same document type with the input
            // document's details on IdDoc, IdRiga, NrDettaglio and NrDettaglioMov. The parts are
            // joined with a '\0' separator so that, for example, 1 and 23 cannot collide with 12
            // and 3. The resulting rows copy lot, serial, coordinates, variants, order and
            // quantities from the netting row.
            foreach (RigaFabbisognoAnalisiFabbisogni rigaFabbisogno in righeFabbisogni.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && a.TipoDocumento != TipologiaDocumento.Nessuno && a.TipoDocumento != TipologiaDocumento.PrelieviSottoScortaMpPf))
            {

                //leggo i dettagli del documento collegato che ha generato questa proposta
                var dettagliDocumentoInput = GetDettagliDocumentoInput(db, rigaFabbisogno.IdDocumento, rigaFabbisogno.IdRiga, rigaFabbisogno.TipoDocumento);

                //rinumero i dettagli utilizzati, questo per gestire il caso di dettagli che sono stati fittizzati
                //che possono avere ubicazione impostata a 0
                RinumeraDettagliUtilizzatiInNettifica(dettagliDocumentoInput, righeDettagliUtilizzatiInNettifica);


                //associo i dettagli del doc input con quelli di output

                List<RigaDettaglioMovimentazioneBase> documentoOutputDaGenerare = righeDettagliUtilizzatiInNettifica.Where(a => a.TipoDocumento == rigaFabbisogno.TipoDocumento)
                                                      .Join(dettagliDocumentoInput,
                                                            a => a.IdDoc.ToString() + '\0' + a.IdRiga.ToString() + '\0' + a.NrDettaglio.ToString() + '\0' + a.NrDettaglioMov.ToString(),
                                                            b => b.IdDocumento.ToString() + '\0' + b.IdRiga.ToString() + '\0' + b.NrDettaglio.ToString() + '\0' + b.NrDettaglioMovimentazione.ToString(),
                                                            (c, d) => new RigaDettaglioMovimentazioneBase()
                                                            {
                                                                TipoDocumento = c.TipoDocumento,
                                                                IdDocumento = c.IdDoc,
                                                                IdRiga = c.IdRiga,
                                                                NrDettaglio = c.NrDettaglio,
                                                                NrDettaglioMovimentazione = c.NrDettaglioMov,
                                                                IdLotto = c.IdLotto,
                                                                IdMatricola = c.IdMatricola,
                                                                IdCoordinataX = c.IdCoordinataX,
                                                                IdCoordinataY = c.IdCoordinataY,
                                                                IdCoordinataZ = c.IdCoordinataZ,
                                                                IdCoordinataW = c.IdCoordinataW,
                                                                IdVariante1 = c.IdVariante1,
                                                                IdVariante2 = c.IdVariante2,
                                                                IdVariante3 = c.IdVariante3,
                                                                IdVariante4 = c.IdVariante4,
                                                                IdVariante5 = c.IdVariante5,
                                                                Attributo = c.Attributo,
                                                                Commessa = c.Commessa,
                                                                SottoCommessa = c.SottoCommessa,
                                                                FattoreConversione = c.FattoreConversione,
                                                                QtaDettaglio = c.QtaDettaglio,
                                                                QtaDettaglioBase = c.QtaDettaglioBase
                                                            }).ToList();

                // This list starts empty and is passed to the fictitious-detail handling. It is
                // then given to AggiornaEvasioneDettagliDocumentoInput as its input-detail list.
                // If it is still empty there, that method re-reads the input details from the
                // database.
                List<RigaDettaglioMovimentazioneBase> dettagliCopiatiDaInserire = new List<RigaDettaglioMovimentazioneBase>();

                // Fictitious-detail handling runs only when the option is on, the article uses
                // details or locations, and the join found at least one match.
                if (Entity.AggiornaDettagliFittiziImpegniCliente)
                {
                    if (rigaFabbisogno.GestitoDettagliOrUbicazioni && documentoOutputDaGenerare.Count() > 0)
                    {
                        GestioneDettagliFittiziDocumentiInput(db, rigaFabbisogno.IdDocumento, rigaFabbisogno.IdRiga, rigaFabbisogno.TipoDocumento, tipoDocumentoOutput, documentoOutputDaGenerare, dettagliCopiatiDaInserire, dettagliTestaOutput, evasioneTestaOutput);
                    }
                }

                // Nothing is written for a requirement whose netting rows matched no detail of its
                // input document.
                if (documentoOutputDaGenerare.Count() > 0)
                {
                    // aggiorno quantità fabbricato
                    AggiornaEvasioneDettagliDocumentoInput(db, evasioneTestaOutput, documentoOutputDaGenerare, dettagliCopiatiDaInserire);
                }
            }
        }

        /// <summary>
        /// Netting rows flagged CollegatoFittizio for the same document and row as the input
        /// details are renumbered to the first fictitious input detail's NrDettaglioMov. This must
        /// happen before the join, or their key would not match any input detail. Every such row
        /// gets the same number.
        /// </summary>
        private void RinumeraDettagliUtilizzatiInNettifica(List<RigaDettaglioMovimentazioneBase> dettagliDocumentoInput, List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica)
        {
            // With no input details, both ids stay 0, so only netting rows with IdDoc 0 and IdRiga
            // 0 are considered.
            int idDoc = 0;
            int idRiga = 0;

            if (dettagliDocumentoInput != null && dettagliDocumentoInput.Count() > 0)
            {
                idDoc = dettagliDocumentoInput.FirstOrDefault().IdDocumento;
                idRiga = dettagliDocumentoInput.FirstOrDefault().IdRiga;
            }

            // The document and row are taken from the first input detail, on the basis that all
            // details passed in belong to one document row.
            foreach (RigaDettaglioUtilizzatiInNettifica rigaDettaglio in righeDettagliUtilizzatiInNettifica.Where(a => a.IdDoc == idDoc && a.IdRiga == idRiga && a.CollegatoFittizio))
            {
                // Netting rows keep their original NrDettaglioMov when the input has no fictitious
                // detail.
                RigaDettaglioMovimentazioneBase dettaglioFittizio = dettagliDocumentoInput.Where(a => a.IsDettaglioFittizio).FirstOrDefault();

                if (dettaglioFittizio != null)
                {
                    rigaDettaglio.NrDettaglioMov = dettaglioFittizio.NrDettaglioMovimentazione;
                }
            }
        }

        /// <summary>
        /// Works in two phases. First, for each evasion row of the output, it sets the linked input
        /// detail's evaded column to a capped quantity. Then, for each remaining netting row, it
        /// adds that row's quantity to the same column. Both phases use parameterised UPDATEs keyed
        /// on document, row, detail and movement detail.
        /// </summary>
        private void AggiornaEvasioneDettagliDocumentoInput(DataDB db, IEnumerable<RigaDettaglioEvasioneCommon> evasioneDocumentoOutput, List<RigaDettaglioMovimentazioneBase> righeDettagliUtilizzatiInNettifica, IEnumerable<RigaDettaglioMovimentazioneBase> righeDettagliInput)
        {
            StringBuilder cmd = new StringBuilder();

            string tabellaEvasione = "";
            string colonnaEvasione = "";

            DataParameters prms = new DataParameters();

            // The first phase runs only when the output has evasion rows and the first one links
            // to a document. That first row decides the document type, and, if needed, which
            // document's details are read.
            if (evasioneDocumentoOutput != null && evasioneDocumentoOutput.Count() > 0
                && evasioneDocumentoOutput.FirstOrDefault().TipoDocumentoCollegato != TipologiaDocumento.Nessuno)
            {
                bool usatoDoc = false;

                // Input details are re-read from the database only when the caller passed none.
                // The usatoDoc flag records this so that rows handled here can be dropped from the
                // second phase.
                if (righeDettagliInput == null || righeDettagliInput.Count() == 0)
                {
                    usatoDoc = true;

                    righeDettagliInput = GetDettagliDocumentoInput(db, evasioneDocumentoOutput.FirstOrDefault().IdDocumentoCollegato,
                                                                       evasioneDocumentoOutput.FirstOrDefault().IdRigaDocumentoCollegato,
                                                                       evasioneDocumentoOutput.FirstOrDefault().TipoDocumentoCollegato);
                }

                // Under-stock withdrawals are never written back. The same exclusion applies per
                // row in the second phase.
                if (evasioneDocumentoOutput.FirstOrDefault().TipoDocumentoCollegato != TipologiaDocumento.PrelieviSottoScortaMpPf)
                {
                    // Table and column are chosen once, from the first evasion row, and used for
                    // every evasion row in this loop.
                    SetTabellaColonnaEvasione(evasioneDocumentoOutput.FirstOrDefault().TipoDocumentoCollegato, ref tabellaEvasione, ref colonnaEvasione);

                    foreach (RigaDettaglioEvasioneCommon rigaEvasioneDocumentoOutput in evasioneDocumentoOutput)
                    {

                        // The input detail is found by the same four-part key. Evasion rows with
                        // no matching detail are skipped.
                        RigaDettaglioMovimentazioneBase rigaDettaglioDocOutput = righeDettagliInput.Where(
                            a => a.IdDocumento == rigaEvasioneDocumentoOutput.IdDocumentoCollegato
                            && a.IdRiga == rigaEvasioneDocumentoOutput.IdRigaDocumentoCollegato
                            && a.NrDettaglio == rigaEvasioneDocumentoOutput.NrDettaglioDocumentoCollegato
                            && a.NrDettaglioMovimentazione == rigaEvasioneDocumentoOutput.NrDettaglioMovimentazioneDocumentoCollegato).FirstOrDefault();

                        if (rigaDettaglioDocOutput != null)
                        {

                            // Removing the matching netting rows prevents the second phase from
                            // adding their quantity on top of the value just set. When details
                            // were passed in by the caller, the rows stay and are incremented as
                            // well.
                            if (usatoDoc)
                            {
                                righeDettagliUtilizzatiInNettifica.RemoveAll(a => a.IdDocumento == rigaEvasioneDocumentoOutput.IdDocumentoCollegato
                                && a.IdRiga == rigaEvasioneDocumentoOutput.IdRigaDocumentoCollegato
                                && a.NrDettaglio == rigaEvasioneDocumentoOutput.NrDettaglioDocumentoCollegato
                                && a.NrDettaglioMovimentazione == rigaEvasioneDocumentoOutput.NrDettaglioMovimentazioneDocumentoCollegato);
                            }

                            decimal qtaDettaglio = 0;
                            decimal qtaDettaglioBase = 0;

                            // The written quantity is the smaller of the detail's and the
                            // evasion's QtaDettaglio, with the base quantity taken from the same
                            // side. Example: detail 8 and evasion 5 write 5; detail 3 and evasion
                            // 5 write 3.
                            if (rigaDettaglioDocOutput.QtaDettaglio > rigaEvasioneDocumentoOutput.QtaDettaglio)
                            {
                                qtaDettaglio = rigaEvasioneDocumentoOutput.QtaDettaglio;
                                qtaDettaglioBase = rigaEvasioneDocumentoOutput.QtaDettaglioBase;
                            }
                            else
                            {
                                qtaDettaglio = rigaDettaglioDocOutput.QtaDettaglio;
                                qtaDettaglioBase = rigaDettaglioDocOutput.QtaDettaglioBase;
                            }

                            prms = new DataParameters();

                            prms.Add(new DataParameter("QtaProdotta", DataType.Decimal, qtaDettaglio));
                            prms.Add(new DataParameter("QtaProdottaBase", DataType.Decimal, qtaDettaglioBase));
                            prms.Add(new DataParameter("IdDocumento", DataType.Int, rigaEvasioneDocumentoOutput.IdDocumentoCollegato));
                            prms.Add(new DataParameter("IdRiga", DataType.Int, rigaEvasioneDocumentoOutput.IdRigaDocumentoCollegato));
                            prms.Add(new DataParameter("NrDettaglio", DataType.Int, rigaEvasioneDocumentoOutput.NrDettaglioDocumentoCollegato));
                            prms.Add(new DataParameter("NrDettaglioMovimentazione", DataType.Int, rigaEvasioneDocumentoOutput.NrDettaglioMovimentazioneDocumentoCollegato));

                            cmd.Clear();

                            // This UPDATE overwrites the evaded column and its "Base" twin rather
                            // than adding to them.
                            cmd.AppendFormat("UPDATE {0} ", tabellaEvasione);
                            cmd.AppendFormat("SET {0} =  @QtaProdotta, {0}Base = @QtaProdottaBase ", colonnaEvasione);
                            cmd.Append("WHERE IdDoc = @IdDocumento AND IdRiga = @IdRiga AND ");
                            cmd.Append("NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMovimentazione");

                            db.ExecuteCommand(cmd.ToString(), prms);
                        }
                    }
                }
            }

            // This loop runs even when the first phase was skipped, so netting rows are always
            // accumulated into their own document type's table.
            foreach (RigaDettaglioMovimentazioneBase rigaUbicazione in righeDettagliUtilizzatiInNettifica)
            {
                if (rigaUbicazione.TipoDocumento != TipologiaDocumento.PrelieviSottoScortaMpPf)
                {
                    // The table and column are chosen again per row, because netting rows may
                    // belong to different document types.
                    SetTabellaColonnaEvasione(rigaUbicazione.TipoDocumento, ref tabellaEvasione, ref colonnaEvasione);

                    prms = new DataParameters();

                    prms.Add(new DataParameter("QtaProdotta", DataType.Decimal, rigaUbicazione.QtaDettaglio));
                    prms.Add(new DataParameter("QtaProdottaBase", DataType.Decimal, rigaUbicazione.QtaDettaglioBase));
                    prms.Add(new DataParameter("IdDocumento", DataType.Int, rigaUbicazione.IdDocumento));
                    prms.Add(new DataParameter("IdRiga", DataType.Int, rigaUbicazione.IdRiga));
                    prms.Add(new DataParameter("NrDettaglio", DataType.Int, rigaUbicazione.NrDettaglio));
                    prms.Add(new DataParameter("NrDettaglioMovimentazione", DataType.Int, rigaUbicazione.NrDettaglioMovimentazione));

                    cmd.Clear();

                    cmd.AppendFormat("UPDATE {0} ", tabellaEvasione);
                    // This UPDATE adds to the current values, so repeated runs over the same
                    // netting rows keep increasing the evaded quantity.
                    cmd.AppendFormat("SET {0} = {0} + @QtaProdotta, {0}Base = {0}Base + @QtaProdottaBase ", colonnaEvasione);
                    cmd.Append("WHERE IdDoc = @IdDocumento AND IdRiga = @IdRiga AND ");
                    cmd.Append("NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMovimentazione");

                    db.ExecuteCommand(cmd.ToString(), prms);
                }
            }
        }

        /// <summary>
        /// Maps a document type to the evasion table and quantity column used by the UPDATEs. The
        /// base column name is formed by appending "Base" to the quantity column.
        /// </summary>
        private void SetTabellaColonnaEvasione(TipologiaDocumento tipoDocumento, ref string tabellaEvasione, ref string colonnaEvasione)
        {
            // Only supplier orders and work orders are mapped. Any other type leaves both strings
            // holding whatever they held before the call.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineAFornitore:
                    tabellaEvasione = "ATTDocDettaglioEvasione";
                    colonnaEvasione = "QtaProdotta";
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    tabellaEvasione = "PRDMPSDettaglioEvasione";
                    colonnaEvasione = "Qta";
                    break;
            }
        }
    }
}
