/*
 * Turns one day's cash-register receipts into warehouse movements and accounting entries. Read
 * sets the registration date to the application date and loads the receipt parameters.
 * Action("Execute") then runs the warehouse step, the accounting step or both, according to two
 * flags on the entity. Each step reads receipt rows for that date with SQL, builds documents
 * through a MovimentiMagazzinoEngine or PrimaNotaEngine, validates them and saves each one in its
 * own transaction. In each pass, the save of the last document also flags the source receipt heads
 * as processed, so later runs for the same date skip them. All outcome and validation messages go
 * into the ResultEntity created by Action.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine per la gestione dei rapporti cassa
    /// </summary>
    public class RapportiCassaEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Inizializza l'engine
        /// </summary>
        /// <param name="itemName">Nome della voce di menù</param>
        protected RapportiCassaEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Restituisce l'entity
        /// </summary>
        private RapportiCassaEntity Entity => mEntity as RapportiCassaEntity;

        ///<inheritdoc />
        protected override void CheckEntity(MessageList messageList, string action)
        {
            // No checks are added beyond those of the base class.
            base.CheckEntity(messageList, action);
        }

        /// <summary>
        /// Legge i dati dal database grezzo
        /// /// </summary>
        /// <param name="param">Parametri aggiuntivi</param>
        /// <returns></returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read creates the entity, and the Entity property casts it from mEntity.
            // Every later step reads DataRegistrazione and ParametriScontrini from it, so Read
            // must run before Action.
            this.mEntity = base.Read(param);
            // Only the date part is kept, so the Date-typed @DataRegistrazione parameters used by
            // every query carry no time of day.
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione.Date;
            // The causali, depositi, cassa ids, default sezionale and rounding flag used
            // throughout this class come from this object, which is loaded once per Read.
            Entity.ParametriScontrini = AlbeTorCommon.GetParametriScontrini(AlbeTor);
            return Entity;
        }

        ///<inheritdoc />
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // Only the "Execute" action does any work; any other name returns an empty
            // ResultEntity. Both steps write into the same result, so the caller gets the messages
            // of both.
            if (actionName == "Execute")
            {
                // The steps are independent. A validation failure in the warehouse step only adds
                // messages, and the accounting step still runs. An exception thrown by the
                // warehouse step does stop it.
                if (Entity.GeneraMovimentiMagazzino)
                    GeneraMovimentiMagazzino(result);

                if (Entity.GeneraCorrispettiviContabili)
                    GeneraCorrispettiviContabili(result);
            }
            return result;
        }

        /// <summary>
        /// Genera i movimenti di magazzino
        /// </summary>
        /// <param name="result">Risultato</param>
        protected virtual void GeneraMovimentiMagazzino(ResultEntity result)
        {
            // Counter receipts (no customer) go first into a single document. Customer receipts
            // then get one document per customer. Each call adds its own outcome message.
            RegistraMovimentoMagazzinoGiornalieroCorrispettivo(result);

            RegistraMovimentiMagazzinoGiornalieriClienti(result);
        }

        /// <summary>
        /// Genera i movimenti di magazzino per i corrispettivi
        /// </summary>
        /// <param name="result">Risultato</param>
        protected virtual void RegistraMovimentoMagazzinoGiornalieroCorrispettivo(ResultEntity result)
        {
            // true selects heads with IdAnagrafica = 0. Rows come ordered by causale, deposito,
            // customer and article, and that order decides which rows the loop below merges into
            // one line.
            List<ScontrinoMagazzino> scontriniDaRegistrare = LeggiScontriniDaRegistrareAMagazzino(true);

            // With no rows, nothing is created or saved and only an informational message is
            // added.
            if (scontriniDaRegistrare.Count > 0)
            {
                // The connection object is created here but is opened only inside the save
                // transaction further down.
                DataDB db = DataDBFactory.DBCreate();

                MovimentiMagazzinoEngine engine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                // One movement document collects all counter receipts. Its head (date, causale,
                // deposito, numbering) is prepared from the first row, since all rows share
                // IdAnagrafica 0.
                MovimentiMagazzinoEntity magazzinoEntity = engine.ExecuteRead<MovimentiMagazzinoEntity>();
                PreparaTestaMovimentoMagazzino(magazzinoEntity, scontriniDaRegistrare[0]);

                // These locals hold the grouping keys of the previous row and are overwritten at
                // the end of each iteration.
                string articolo = String.Empty;
                string causale = String.Empty;
                string deposito = String.Empty;
                string unitaMisura = String.Empty;
                decimal valoreUnitario = 0;
                decimal sconto1 = 0;
                decimal sconto2 = 0;
                decimal sconto3 = 0;
                decimal sconto4 = 0;
                decimal scontoAValore = 0;
                int nrDettaglioMovimentazione = 0;
                RigaDocumento rigaMovimento = null;
                foreach (ScontrinoMagazzino rigaScontrino in scontriniDaRegistrare)
                {
                    // A row starts a new document line when any of these ten keys differs from the
                    // previous row; otherwise it only adds a movement detail to the current line.
                    // Only consecutive rows are compared. Example: rows A/10 qty 2 lot L1, A/10
                    // qty 1 lot L2 and B/5 qty 4 give one line for A with details 1 and 2 and
                    // quantity 3, then one line for B with detail 1.
                    if (articolo != rigaScontrino.Articolo ||
                        causale != rigaScontrino.Causale ||
                        deposito != rigaScontrino.Deposito ||
                        unitaMisura != rigaScontrino.UnitaMisura ||
                        valoreUnitario != rigaScontrino.ValoreUnitario ||
                        sconto1 != rigaScontrino.Sconto1 ||
                        sconto2 != rigaScontrino.Sconto2 ||
                        sconto3 != rigaScontrino.Sconto3 ||
                        sconto4 != rigaScontrino.Sconto4 ||
                        scontoAValore != rigaScontrino.ScontoAValore)
                    {
                        // Each new line restarts the detail counter at 1.
                        // PreparaRigaMovimentoMagazzino gives this number to the first detail it
                        // creates.
                        nrDettaglioMovimentazione = 1;
                        rigaMovimento = PreparaRigaMovimentoMagazzino(magazzinoEntity, nrDettaglioMovimentazione, rigaScontrino);
                    }
                    else
                    {
                        // Further details under the same line are numbered upward. rigaMovimento
                        // is the line returned by the last PreparaRigaMovimentoMagazzino call.
                        nrDettaglioMovimentazione++;
                        AggiungiRigaDettaglioMovimentazione(magazzinoEntity, nrDettaglioMovimentazione, rigaScontrino, rigaMovimento);
                    }
                    articolo = rigaScontrino.Articolo;
                    causale = rigaScontrino.Causale;
                    deposito = rigaScontrino.Deposito;
                    unitaMisura = rigaScontrino.UnitaMisura;
                    valoreUnitario = rigaScontrino.ValoreUnitario;
                    sconto1 = rigaScontrino.Sconto1;
                    sconto2 = rigaScontrino.Sconto2;
                    sconto3 = rigaScontrino.Sconto3;
                    sconto4 = rigaScontrino.Sconto4;
                    scontoAValore = rigaScontrino.ScontoAValore;
                }

                // Document totals are recomputed once, after all lines and details exist and
                // before the engine check decides IsValidated.
                magazzinoEntity.CalcolaTotali();
                magazzinoEntity.WarningOff = true;
                // The check runs through the engine, and its outcome is read from
                // magazzinoEntity.IsValidated. The returned messages are only reported when
                // validation fails.
                MessageList messages = engine.ExecuteCheckEntity();

                // A failed validation leaves the database untouched and adds the engine messages
                // instead of the success message. The receipt heads stay unflagged, so a later run
                // picks them up again.
                if (magazzinoEntity.IsValidated)
                {
                    try
                    {
                        // The save and the flagging share one transaction, so the movement and the
                        // MagazzinoAggiornato flags on the receipt heads are committed together or
                        // rolled back together.
                        db.Open();
                        db.BeginTransaction();

                        // ExecuteUpdate writes the document through the db whose transaction was
                        // just begun.
                        engine.ExecuteUpdate(db);

                        AggiornaChiusuraScontriniMagazzino(true, db);

                        db.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        // An exception rolls back both the document and the flag update and is
                        // then rethrown to the caller. The connection is closed in every case by
                        // the finally block.
                        db.RollbackTransaction();
                        throw ex;
                    }
                    finally
                    {
                        db.Close();
                    }

                    result.MessageList.Add(new MessageItem("Registrazione movimento di magazzino corrispettivi avvenuta con successo", -1, MessageType.Info));
                }
                else
                    result.MessageList.AddRange(messages);
            }
            else
                result.MessageList.Add(new MessageItem("Non ci sono scontrini da corrispettivo da registrare a magazzino nella data indicata", -1, MessageType.Info));
        }

        /// <summary>
        /// Aggiunge una riga al dettaglio movimentazione
        /// </summary>
        /// <param name="magazzinoEntity">Movimenot di magazzino</param>
        /// <param name="nrDettaglioMovimentazione">Nr del dettaglio di movimentazione</param>
        /// <param name="rigaScontrino">Riga dello scontrino</param>
        /// <param name="rigaMovimento">Riga di magazzino</param>
        protected virtual void AggiungiRigaDettaglioMovimentazione(MovimentiMagazzinoEntity magazzinoEntity, int nrDettaglioMovimentazione, ScontrinoMagazzino rigaScontrino, RigaDocumento rigaMovimento)
        {
            // Adds one more movement detail to an existing line when a receipt row shares every
            // grouping key with the previous row. NrDettaglio stays 1, while
            // NrDettaglioMovimentazione carries the running number from the caller. Lot, serial,
            // coordinates, variants, attribute and job come from the receipt row, so rows that
            // differ only in these values become details of one line.
            RigaDettaglioMovimentazioneBase newRow = new RigaDettaglioMovimentazioneBase();
            newRow.State = Pellarex.EstroAF.EntityState.Added;
            newRow.IdDocumento = magazzinoEntity.IdDocumento;
            newRow.IdRiga = rigaMovimento.IdRiga;
            newRow.NrDettaglio = 1;
            newRow.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
            newRow.QtaDettaglio = rigaScontrino.QtaDettaglio;
            newRow.QtaDettaglioBase = rigaScontrino.QtaDettaglioBase;
            newRow.IdLotto = rigaScontrino.IdLotto;
            newRow.IdMatricola = rigaScontrino.IdMatricola;
            newRow.IdCoordinataX = rigaScontrino.IdCoordinataX;
            newRow.IdCoordinataY = rigaScontrino.IdCoordinataY;
            newRow.IdCoordinataZ = rigaScontrino.IdCoordinataZ;
            newRow.IdCoordinataW = rigaScontrino.IdCoordinataW;
            newRow.IdVariante1 = rigaScontrino.IdVariante1;
            newRow.IdVariante2 = rigaScontrino.IdVariante2;
            newRow.IdVariante3 = rigaScontrino.IdVariante3;
            newRow.IdVariante4 = rigaScontrino.IdVariante4;
            newRow.IdVariante5 = rigaScontrino.IdVariante5;
            newRow.Attributo = rigaScontrino.Attributo;
            newRow.Commessa = rigaScontrino.Commessa;
            newRow.SottoCommessa = rigaScontrino.SottoCommessa;

            // The receipt quantities are added to the line and its totals are recalculated, so the
            // line quantity equals the sum of its details. Example: a line at 2 plus a row of 1
            // becomes 3.
            rigaMovimento.Quantita += rigaScontrino.Qta;
            rigaMovimento.QuantitaBase += rigaScontrino.QtaBase;
            magazzinoEntity.CalcolaTotaliRiga(rigaMovimento);

            magazzinoEntity.DettagliMovimentazione.Add(newRow);
        }

        /// <summary>
        /// Prepara una riga di movimento magazzino
        /// </summary>
        /// <param name="rigaScontrino">Scontrino</param>
        protected RigaDocumento PreparaRigaMovimentoMagazzino(MovimentiMagazzinoEntity magazzinoEntity, int nrDettaglioMovimentazione, ScontrinoMagazzino rigaScontrino)
        {
            // Creates a document line from the first receipt row of a group and attaches that
            // row's movement detail. It returns the line so that later rows can add details to it.
            // The row is added to the collection before its fields are set.
            RigaDocumento row = (RigaDocumento)magazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
            magazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(row);

            row.IdDocumento = magazzinoEntity.IdDocumento;
            row.Articolo = rigaScontrino.Articolo;
            row.Descrizione = rigaScontrino.Descrizione;

            // CAUSALI
            row.Causale1 = rigaScontrino.Causale;
            // Settings of the causale and the deposito are looked up by code and copied to the
            // line's Causale1_ and Deposito1_ fields.
            CausaliMagazzino causale1EDI = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, row.Causale1);
            row.Causale1_FlagQtaDisponibile = causale1EDI.FlagQtaDisponibile;
            row.Causale1_MovimentoAValore = causale1EDI.MovimentoAValore;
            row.Causale1_MovimentoDaDepositoADeposito = causale1EDI.MovimentoDaDepositoADeposito;

            // DEPOSITI
            row.Deposito1 = rigaScontrino.Deposito;
            Deposito depositoEDI = AlbeTorCommon.GetDeposito(AlbeTor, row.Deposito1);
            row.Deposito1_GestisceUbicazioni = depositoEDI.GestisceUbicazioni;
            row.Deposito1_NumeroCoordinate = depositoEDI.NumeroCoordinate;
            row.Deposito1_UbicazioniFacoltative = depositoEDI.UbicazioniFacoltative;

            row.UnitaMisura = rigaScontrino.UnitaMisura;
            // Quantities and the conversion factor come straight from the aggregated query row,
            // where Qta and QtaBase are sums of detail quantities across receipts.
            row.FattoreConversione = rigaScontrino.FattoreConversione;
            row.Quantita = rigaScontrino.Qta;
            row.QuantitaBase = rigaScontrino.QtaBase;

            // The article's lot, serial and variant management flags are copied so the line
            // follows the article's setup.
            row.GestitoLotti = rigaScontrino.GestitoLotti;
            row.LottiAutomatici = rigaScontrino.LottiAutomatici;
            row.GeneraCodiceLottoPreSalvataggio = rigaScontrino.GeneraCodiceLottoPreSalvataggio;
            row.LottiCaricoAutomatico = rigaScontrino.LottiCaricoAutomatico;
            row.LottiScaricoAutomatico = rigaScontrino.LottiScaricoAutomatico;
            row.ClasseNumerazioneLotti = rigaScontrino.CodClasseNumerazioneLotti;
            row.GestitoMatricole = rigaScontrino.GestitoMatricole;
            row.MatricoleAutomatiche = rigaScontrino.MatricoleAutomatiche;
            row.GeneraCodiceMatricolaPreSalvataggio = rigaScontrino.GeneraCodiceMatricolaPreSalvataggio;
            row.MatricoleCaricoAutomatico = rigaScontrino.MatricoleCaricoAutomatico;
            row.MatricoleScaricoAutomatico = rigaScontrino.MatricoleScaricoAutomatico;
            row.MatricolaEsterna = rigaScontrino.MatricolaEsterna;
            row.MatricolaEsternaObbligatoria = rigaScontrino.MatricolaEsternaObbligatoria;
            row.ClasseNumerazioneMatricole = rigaScontrino.CodClasseNumerazioneMatricole;
            row.GestitoVarianti = rigaScontrino.GestitoVarianti;
            row.NumeroVarianti = rigaScontrino.NrVarianti;
            

            // The unit value is converted to the base currency. If the VAT code is not valid,
            // ValoreUnitario is left as CreateRow set it.
            Valuta valutaBase = magazzinoEntity.CambioDocumentoEDI.ValutaBase;
            AliquotaIva aliquotaIvaEDI = AlbeTorCommon.GetAliquotaIva(AlbeTor, rigaScontrino.Iva);
            if (aliquotaIvaEDI.IsValid)
            {
                // When receipt prices include VAT, the contained tax is removed, except for its
                // non-deductible and cost parts, which stay in the stock value. Example: if
                // ScorporaImposta gives 22 on a converted price of 122 and CalcolaImposta gives a
                // non-deductible share of 11, imposta becomes 11 and the unit value 111.
                if (rigaScontrino.ValoreUnitarioIvato)
                {
                    decimal imposta = valutaBase.ScorporaImposta(magazzinoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(rigaScontrino.ValoreUnitario), aliquotaIvaEDI.Aliquota);
                    decimal impostaIndetraibile = 0;
                    decimal impostaACosto = 0;
                    if (aliquotaIvaEDI.AliquotaIndetraibile != 0)
                        impostaIndetraibile = magazzinoEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(imposta, aliquotaIvaEDI.AliquotaIndetraibile);
                    if (aliquotaIvaEDI.AliquotaACosto != 0)
                        impostaACosto = magazzinoEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(imposta, aliquotaIvaEDI.AliquotaACosto);
                    imposta = imposta - impostaIndetraibile - impostaACosto;
                    row.ValoreUnitario = magazzinoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(rigaScontrino.ValoreUnitario) - imposta;
                }
                else
                    row.ValoreUnitario = magazzinoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(rigaScontrino.ValoreUnitario);
            }
            // Discounts are copied unchanged. CalcolaTotaliRiga then derives the line amounts from
            // quantity, value and discounts.
            row.Sconto1 = rigaScontrino.Sconto1;
            row.Sconto2 = rigaScontrino.Sconto2;
            row.Sconto3 = rigaScontrino.Sconto3;
            row.Sconto4 = rigaScontrino.Sconto4;
            row.ScontoAValore = rigaScontrino.ScontoAValore;

            magazzinoEntity.CalcolaTotaliRiga(row);

            // This is the first movement detail of the line. It also carries the Lotto and
            // Matricola codes and is marked Precompilato.
            RigaDettaglioMovimentazioneBase rigaDettaglioMov = new RigaDettaglioMovimentazioneBase();
            rigaDettaglioMov.State = Pellarex.EstroAF.EntityState.Added;
            rigaDettaglioMov.IdDocumento = magazzinoEntity.IdDocumento;
            rigaDettaglioMov.IdRiga = row.IdRiga;
            rigaDettaglioMov.NrDettaglio = 1;
            rigaDettaglioMov.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
            rigaDettaglioMov.QtaDettaglio = rigaScontrino.QtaDettaglio;
            rigaDettaglioMov.QtaDettaglioBase = rigaScontrino.QtaDettaglioBase;
            rigaDettaglioMov.IdLotto = rigaScontrino.IdLotto;
            rigaDettaglioMov.IdMatricola = rigaScontrino.IdMatricola;
            rigaDettaglioMov.Lotto = rigaScontrino.Lotto;
            rigaDettaglioMov.Matricola = rigaScontrino.Matricola;
            rigaDettaglioMov.IdCoordinataX = rigaScontrino.IdCoordinataX;
            rigaDettaglioMov.IdCoordinataY = rigaScontrino.IdCoordinataY;
            rigaDettaglioMov.IdCoordinataZ = rigaScontrino.IdCoordinataZ;
            rigaDettaglioMov.IdCoordinataW = rigaScontrino.IdCoordinataW;
            rigaDettaglioMov.IdVariante1 = rigaScontrino.IdVariante1;
            rigaDettaglioMov.IdVariante2 = rigaScontrino.IdVariante2;
            rigaDettaglioMov.IdVariante3 = rigaScontrino.IdVariante3;
            rigaDettaglioMov.IdVariante4 = rigaScontrino.IdVariante4;
            rigaDettaglioMov.IdVariante5 = rigaScontrino.IdVariante5;
            rigaDettaglioMov.Attributo = rigaScontrino.Attributo;
            rigaDettaglioMov.Commessa = rigaScontrino.Commessa;
            rigaDettaglioMov.SottoCommessa = rigaScontrino.SottoCommessa;
            rigaDettaglioMov.Precompilato = true;

            magazzinoEntity.DettagliMovimentazione.Add(rigaDettaglioMov);
            return row;
        }

        /// <summary>
        /// Aggiorna il totale di una riga
        /// </summary>
        /// <param name="magazzinoEntity">Movimento di magazzino</param>
        /// <param name="imponibile">Imponibile della riga</param>
        /// <param name="rigaMovimento">Riga di magazzino</param>
        protected virtual void AggiornaTotaleRiga(MovimentiMagazzinoEntity magazzinoEntity, decimal imponibile, RigaDocumento rigaMovimento)
        {
            // Replaces the line pricing with one net unit value: imponibile divided by quantity,
            // rounded by the document currency. All discounts are zeroed and ImportoRiga is set to
            // exactly imponibile. Example: 100 over quantity 3 gives 33.333…, which Arrotonda
            // rounds, while ImportoRiga stays 100. Quantita must be non-zero, because decimal
            // division by zero throws.
            decimal nuovoPrezzo = imponibile / rigaMovimento.Quantita;
            rigaMovimento.ValoreUnitario = magazzinoEntity.CambioDocumentoEDI.ValutaDocumento.Arrotonda(nuovoPrezzo);
            rigaMovimento.Sconto1 = 0;
            rigaMovimento.Sconto2 = 0;
            rigaMovimento.Sconto3 = 0;
            rigaMovimento.Sconto4 = 0;
            rigaMovimento.ScontoAValore = 0;
            rigaMovimento.ImportoSconto = 0;
            rigaMovimento.ImportoRiga = imponibile;
        }

        /// <summary>
        /// Prepara la testata del magazzino
        /// </summary>
        /// <param name="magazzinoEntity">Movimento di magazzino</param>
        /// <param name="rigaScontrino">Riga dello scontrino</param>
        protected virtual void PreparaTestaMovimentoMagazzino(MovimentiMagazzinoEntity magazzinoEntity, ScontrinoMagazzino rigaScontrino)
        {
            // Fills a movement head from one receipt row. The registration date always comes from
            // this engine's entity.
            magazzinoEntity.DataRegistrazione = Entity.DataRegistrazione;

            string causale = string.Empty;
            string deposito = string.Empty;
            // IdAnagrafica 0 marks a counter receipt, which takes the counter causale and
            // deposito. Any other value takes the customer ones and also sets the document date.
            if (rigaScontrino.IdAnagrafica == 0)
            {
                causale = Entity.ParametriScontrini.Causale;
                deposito = Entity.ParametriScontrini.Deposito;
            }
            else
            {
                causale = Entity.ParametriScontrini.CausaleCliente;
                deposito = Entity.ParametriScontrini.DepositoCliente;
                magazzinoEntity.DataDocumento = Entity.DataRegistrazione;
            }

            magazzinoEntity.CausaleMagazzino = causale;
            // The causale is resolved for the registration date. Its head settings are applied
            // only when the result is valid; otherwise only the code stays on the head.
            CausaleMagazzinoResult causaleResult = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(
                                                                                            AlbeTor,
                                                                                            causale,
                                                                                            Entity.DataRegistrazione,
                                                                                            false);
            if (causaleResult.IsValid)
                magazzinoEntity.SetCausaleMagazzinoTesta(causaleResult, false);

            magazzinoEntity.IdAnagrafica = rigaScontrino.IdAnagrafica;

            if (magazzinoEntity.IdAnagrafica != 0)
            {
                // For a customer, the counterparty is resolved by the head's TipologiaControparte
                // and id and is then applied to the head.
                ControparteMagazzinoResult result = Pellarex.Common.AlbeTorCommon.GetControparteMagazzinoResult(
                                                                                            AlbeTor,
                                                                                            magazzinoEntity.TipologiaControparte,
                                                                                            magazzinoEntity.IdAnagrafica);
                magazzinoEntity.SetControparte(result, false);

                // The comment is cut to at most 50 characters; a 60-character text keeps only its
                // first 50.
                string commento = "Riepilogo Scontrini Cliente " + rigaScontrino.RagioneSociale;
                magazzinoEntity.Commento = commento.Length > 50 ? commento.Substring(0, 50) : commento;
            }
            else
            {
                // Counter documents get a fixed comment.
                magazzinoEntity.Commento = "Riepilogo Scontrini";
            }

            magazzinoEntity.Deposito = deposito;

            // Numbering is assigned only when the causale supplies a non-blank bollettario whose
            // increment type is Documento. Any other case leaves the head numbering as it is here.
            if (magazzinoEntity.CausaleMagazzinoEDI != null)
            {
                magazzinoEntity.Bollettario = magazzinoEntity.CausaleMagazzinoEDI.Bollettario;

                if (!String.IsNullOrWhiteSpace(magazzinoEntity.Bollettario) &&
                    magazzinoEntity.CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno)
                {
                    NumerazioneDocumento numerazione = null;

                    if (magazzinoEntity.CausaleMagazzinoEDI.IncrementaBollettario == TipoIncrementoBollettario.Documento)
                    {
                        // Requests the bollettario numbering at the registration date, passing the
                        // head's current number and protocol. A null result leaves the numbering
                        // unchanged.
                        numerazione = AlbeTorCommon.GetNumerazioneDocumento(
                                                                        AlbeTor,
                                                                        TipologiaDocumento.Magazzino,
                                                                        Entity.DataRegistrazione,
                                                                        TipoFamigliaDocumento.CicloAttivo,
                                                                        TipoRegistro.Fatture,
                                                                        magazzinoEntity.Bollettario,
                                                                        magazzinoEntity.NumeroDocumento,
                                                                        magazzinoEntity.Protocollo,
                                                                        !magazzinoEntity.NumerazioneDaAssegnare);

                        //Sovrascriviamo le informazioni di numerazione della prima nota di testa
                        if (numerazione != null)
                        {
                            magazzinoEntity.SetNumerazioneDocumento(numerazione, true, true);

                            if (magazzinoEntity.NumerazioneDocumentoEDI.NumerazioneManuale)
                                magazzinoEntity.NumeroDocumento = magazzinoEntity.NumeroDocumento;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Genera i movimenti di magazzino per i clienti
        /// </summary>
        /// <param name="result">Risultato</param>
        protected virtual void RegistraMovimentiMagazzinoGiornalieriClienti(ResultEntity result)
        {
            // false selects heads with IdAnagrafica > 0, so every row has a non-zero customer id.
            // That is what lets idAnagrafica == 0 below mean "first row".
            List<ScontrinoMagazzino> scontriniDaRegistrare = LeggiScontriniDaRegistrareAMagazzino(false);

            if (scontriniDaRegistrare.Count > 0)
            {
                DataDB db = DataDBFactory.DBCreate();

                MovimentiMagazzinoEngine engine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                // One movement document is built per customer. It is created on the first row and
                // replaced each time the customer changes.
                MovimentiMagazzinoEntity magazzinoEntity = null;
                string articolo = String.Empty;
                string causale = String.Empty;
                string deposito = String.Empty;
                string unitaMisura = String.Empty;
                decimal valoreUnitario = 0;
                decimal sconto1 = 0;
                decimal sconto2 = 0;
                decimal sconto3 = 0;
                decimal sconto4 = 0;
                decimal scontoAValore = 0;
                int idAnagrafica = 0;
                int nrDettaglioMovimentazione = 0;
                RigaDocumento rigaMovimento = null;
                foreach (ScontrinoMagazzino rigaScontrino in scontriniDaRegistrare)
                {
                    // First iteration: no document exists yet, so one is read and its head is
                    // prepared from this row's customer.
                    if (idAnagrafica == 0)
                    {
                        magazzinoEntity = engine.ExecuteRead<MovimentiMagazzinoEntity>();
                        PreparaTestaMovimentoMagazzino(magazzinoEntity, rigaScontrino);
                    }
                    else if (idAnagrafica != rigaScontrino.IdAnagrafica)
                    {
                        // A change of customer closes the current document with totals, a check
                        // and a save in its own transaction. Customer boundaries are detected only
                        // between consecutive rows, so one customer spread over non-adjacent rows
                        // gets more than one document.
                        magazzinoEntity.CalcolaTotali();
                        magazzinoEntity.WarningOff = true;
                        MessageList messages = engine.ExecuteCheckEntity();

                        if (magazzinoEntity.IsValidated)
                        {
                            try
                            {
                                db.Open();
                                db.BeginTransaction();

                                // These intermediate saves flag no receipt head. The
                                // MagazzinoAggiornato update runs only with the save of the last
                                // document after the loop.
                                engine.ExecuteUpdate(db);

                                db.CommitTransaction();
                            }
                            catch (Exception)
                            {
                                db.RollbackTransaction();
                                throw;
                            }
                            finally
                            {
                                db.Close();
                            }
                        }
                        else
                        {
                            // A failed check stops the whole pass. Documents of earlier customers
                            // stay committed, later customers are skipped and no customer receipt
                            // head is flagged.
                            result.MessageList.AddRange(messages);
                            return;
                        }


                        // After the save, a fresh document is read from the same engine for the
                        // new customer. The previous-row keys are cleared so the first row of this
                        // customer starts a new line.
                        magazzinoEntity = engine.ExecuteRead<MovimentiMagazzinoEntity>();
                        PreparaTestaMovimentoMagazzino(magazzinoEntity, rigaScontrino);
                        articolo = String.Empty;
                        causale = String.Empty;
                        deposito = String.Empty;
                        unitaMisura = String.Empty;
                        valoreUnitario = 0;
                        sconto1 = 0;
                        sconto2 = 0;
                        sconto3 = 0;
                        sconto4 = 0;
                        scontoAValore = 0;
                    }

                    if (articolo != rigaScontrino.Articolo ||
                        causale != rigaScontrino.Causale ||
                        deposito != rigaScontrino.Deposito ||
                        unitaMisura != rigaScontrino.UnitaMisura ||
                        valoreUnitario != rigaScontrino.ValoreUnitario ||
                        sconto1 != rigaScontrino.Sconto1 ||
                        sconto2 != rigaScontrino.Sconto2 ||
                        sconto3 != rigaScontrino.Sconto3 ||
                        sconto4 != rigaScontrino.Sconto4 ||
                        scontoAValore != rigaScontrino.ScontoAValore)
                    {
                        nrDettaglioMovimentazione = 1;
                        rigaMovimento = PreparaRigaMovimentoMagazzino(magazzinoEntity, nrDettaglioMovimentazione, rigaScontrino);
                    }
                    else
                    {
                        nrDettaglioMovimentazione++;
                        AggiungiRigaDettaglioMovimentazione(magazzinoEntity, nrDettaglioMovimentazione, rigaScontrino, rigaMovimento);
                    }
                    articolo = rigaScontrino.Articolo;
                    causale = rigaScontrino.Causale;
                    deposito = rigaScontrino.Deposito;
                    unitaMisura = rigaScontrino.UnitaMisura;
                    valoreUnitario = rigaScontrino.ValoreUnitario;
                    sconto1 = rigaScontrino.Sconto1;
                    sconto2 = rigaScontrino.Sconto2;
                    sconto3 = rigaScontrino.Sconto3;
                    sconto4 = rigaScontrino.Sconto4;
                    scontoAValore = rigaScontrino.ScontoAValore;

                    idAnagrafica = rigaScontrino.IdAnagrafica;
                }

                // The last customer's document is saved after the loop. This is the only save that
                // also marks the customer receipt heads, in the same transaction.
                magazzinoEntity.CalcolaTotali();
                magazzinoEntity.WarningOff = true;
                MessageList messages2 = engine.ExecuteCheckEntity();

                if (magazzinoEntity.IsValidated)
                {
                    try
                    {
                        db.Open();
                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);

                        AggiornaChiusuraScontriniMagazzino(false, db);

                        db.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        db.RollbackTransaction();
                        throw;
                    }
                    finally
                    {
                        db.Close();
                    }

                    result.MessageList.Add(new MessageItem("Registrazione movimento di magazzino clienti avvenuta con successo", -1, MessageType.Info));

                }
                else
                    result.MessageList.AddRange(messages2);
            }
            else
                result.MessageList.Add(new MessageItem("Non ci sono scontrini da cliente da registrare a magazzino nella data indicata", -1, MessageType.Info));
        }

        /// <summary>
        /// Genera i corrispettivi contabili
        /// </summary>
        /// <param name="result">Risultato</param>
        protected virtual void GeneraCorrispettiviContabili(ResultEntity result)
        {
            // The receipt heads carry no reso flag, so sales and returns are read in two passes by
            // the row-level Reso value: sales first, then returns. Each pass produces its own
            // prima note and flags.
            RegistraCorrispettivoGiornaliero(false, result);
            RegistraCorrispettivoGiornaliero(true, result); //POICHE' NON HO IL FLAG RESO A LIVELLO DI TESTA DEVO PASSARE 2 VOLTE (PRIMA FALSE POI TRUE)
        }

        /// <summary>
        /// Registra un corrispettivo giornaliero
        /// </summary>
        /// <param name="reso">Indica se è un reso</param>
        /// <param name="result">Risultato</param>
        protected virtual void RegistraCorrispettivoGiornaliero(bool reso, ResultEntity result)
        {
            // Rows are VAT totals grouped by sezionale and VAT code and ordered by sezionale. Each
            // sezionale therefore forms a contiguous block and becomes one prima nota.
            List<ScontrinoDaContabilizzare> righeDaContabilizzare = LeggiScontriniDaContabilizzare(reso);

            if (righeDaContabilizzare.Count > 0)
            {
                PrimaNotaEngine engine = CreateEngine<PrimaNotaEngine>("PrimeNoteDocumenti");
                PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity = null;
                string sezionaleIva = String.Empty;

                string codConto = String.Empty;
                string codContropartita = String.Empty;

                // The default corrispettivi register supplies the account for the first line and
                // the counter-account for the third. If the register is not valid, both codes stay
                // empty strings.
                int idCassaCorrispettivoDefault = Entity.ParametriScontrini.IdCassaCorrispettiviDefault;
                AnagraficaCorrispettivi cassaCorrispettiviEDI = AlbeTorCommon.GetAnagraficaCorrispettivi(AlbeTor, idCassaCorrispettivoDefault);
                if (cassaCorrispettiviEDI.IsValid)
                {
                    codConto = cassaCorrispettiviEDI.Conto;
                    codContropartita = cassaCorrispettiviEDI.Contropartita;
                }

                decimal totaleImponibile = 0;
                decimal totaleImposta = 0;
                decimal totaleImporto = 0;

                // The company accounting parameters supply ContoIvaCorrispettivi, the VAT account
                // used for the second line.
                ParametriAziendaContabili paramAziendaContabiliEDI = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

                // One connection object serves every save of this pass; each save opens and closes
                // it.
                DataDB db = DataDBFactory.DBCreate();
                foreach (ScontrinoDaContabilizzare rigaCorrispettivoGiornaliero in righeDaContabilizzare)
                {
                    // A row without a sezionale is not posted. If its POS bank is valid, a warning
                    // naming the bank is added instead.
                    if (!String.IsNullOrWhiteSpace(rigaCorrispettivoGiornaliero.SezionaleIva))
                    {
                        //SE CAMBIA IL SEZIONALE CREO UNA NUOVA PRIMA NOTA
                        if (sezionaleIva != rigaCorrispettivoGiornaliero.SezionaleIva)
                        {
                            //SE NON E' IL PRIMO
                            if (!string.IsNullOrWhiteSpace(sezionaleIva))
                            {
                                //QUESTE HANNO LO STESSO STATO E LO STESSO ID DOCUMENTO (unico x tutto l'applicativo)
                                primaNotaDocumentoDefEntity.WarningOff = true;
                                // Closes the previous sezionale with three lines: the cash line
                                // for the gross total, the VAT line for the tax and the
                                // counter-account line for the taxable amount. Example for sales
                                // of 122 gross with 22 tax: Dare 122, then Avere 22, then Avere
                                // 100. For returns, each side is swapped.
                                AggiungiRigaContabile(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.PrimaRigaContabile, TipoAnagraficaOperativa.CassaCorrispettivi, idCassaCorrispettivoDefault, reso, totaleImporto, codConto);
                                AggiungiRigaContabile(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.SecondaRigaContabile, TipoAnagraficaOperativa.Nessuna, 0, reso, totaleImposta, paramAziendaContabiliEDI.ContoIvaCorrispettivi);
                                AggiungiRigaContabile(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.TerzaRigaContabile, TipoAnagraficaOperativa.Nessuna, 0, reso, totaleImponibile, codContropartita);

                                // GESTIONE POS
                                List<ScontrinoContropartitePagamenti> contropartitePagamenti = LeggiRigheContropartitaPagamentiScontrini(reso, sezionaleIva, Entity.DataRegistrazione);
                                if (contropartitePagamenti.Count > 0)
                                {
                                    foreach (ScontrinoContropartitePagamenti contropartita in contropartitePagamenti)
                                    {
                                        // riga SE LA CASSA AVEVA UN CONTO CORRISPETTIVI DIVERSO DA QUELLO INDICATO NEI PARAMETRI LA GESTISCO
                                        AnagraficaCorrispettivi cassaCorrispettiviGCEDI = AlbeTorCommon.GetAnagraficaCorrispettivi(AlbeTor, contropartita.IdCassaCorrispettivo);
                                        // For each register that received payments, two lines move
                                        // that amount from the default register's account to the
                                        // register's own account. Example: 30 paid to register 7
                                        // gives Dare 30 on register 7's account and Avere 30 on
                                        // the default account, with sides swapped for returns.
                                        // Registers whose lookup is not valid get no lines.
                                        if (cassaCorrispettiviGCEDI.IsValid)
                                        {
                                            AggiungiRigaContabileGC(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.QuartaRigaContabile, TipoAnagraficaOperativa.CassaCorrispettivi, contropartita.IdCassaCorrispettivo, reso, contropartita.Totale, 0, cassaCorrispettiviGCEDI.Conto);

                                            AggiungiRigaContabileGC(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.QuartaRigaContabile, TipoAnagraficaOperativa.CassaCorrispettivi, idCassaCorrispettivoDefault, reso, 0, contropartita.Totale, codConto);
                                        }
                                    }
                                }

                                // The document-currency and base-currency head totals both receive
                                // the same accumulated sums.
                                primaNotaDocumentoDefEntity.TotaleImponibile = totaleImponibile;
                                primaNotaDocumentoDefEntity.TotaleImponibileVB = totaleImponibile;
                                primaNotaDocumentoDefEntity.TotaleImposta = totaleImposta;
                                primaNotaDocumentoDefEntity.TotaleImpostaVB = totaleImposta;
                                primaNotaDocumentoDefEntity.TotaleDocumento = totaleImporto;
                                primaNotaDocumentoDefEntity.TotaleDocumentoVB = totaleImporto;
                                primaNotaDocumentoDefEntity.Commento = "Corrispettivi Cassa";
                                // Intermediate prima note are saved without flagging receipt
                                // heads; only the final save after the loop runs
                                // AggiornaChiusuraScontrini. If validation fails, the pass returns
                                // at once, and the prima note already committed stay in place.
                                MessageList messages = engine.ExecuteCheckEntity();
                                if (primaNotaDocumentoDefEntity.IsValidated)
                                {
                                    try
                                    {
                                        db.Open();
                                        db.BeginTransaction();

                                        engine.ExecuteUpdate(db);

                                        db.CommitTransaction();
                                    }
                                    catch (Exception)
                                    {
                                        db.RollbackTransaction();
                                        throw;
                                    }
                                    finally
                                    {
                                        db.Close();
                                    }
                                }
                                else
                                {
                                    result.MessageList.AddRange(messages);
                                    return;
                                }
                            }

                            // A new prima nota starts for the new sezionale, and the three running
                            // totals are reset so each document sums only its own VAT lines.
                            primaNotaDocumentoDefEntity = engine.ExecuteRead<PrimaNotaDocumentoDefEntity>();
                            sezionaleIva = rigaCorrispettivoGiornaliero.SezionaleIva;
                            PreparaTestaPrimaNota(reso, primaNotaDocumentoDefEntity, idCassaCorrispettivoDefault, sezionaleIva);

                            totaleImponibile = 0;
                            totaleImposta = 0;
                            totaleImporto = 0;
                        }

                        // Each row adds one VAT line and increases the running totals through the
                        // ref parameters.
                        decimal totaleDaDistribuire = rigaCorrispettivoGiornaliero.TotaleNetto;
                        AggiungiRigaIva(primaNotaDocumentoDefEntity, totaleDaDistribuire, ref totaleImponibile, ref totaleImposta, ref totaleImporto, rigaCorrispettivoGiornaliero.Iva);
                    }
                    else
                    {
                        // Only rows without a sezionale reach this branch. They produce no
                        // accounting line.
                        BancaDitta bancaDittaEDI = AlbeTorCommon.GetBancheDitta(AlbeTor, rigaCorrispettivoGiornaliero.IdBancaPOS);
                        if (bancaDittaEDI.IsValid)
                            result.MessageList.Add(new MessageItem("Non è stata indicata la cassa corrispettivi da utilizzare per le registrazioni POS relative alla banca {0}", -1, MessageType.Warning, bancaDittaEDI.Descrizione));
                    }
                }

                // After the loop, the last open prima nota, if any row had a sezionale, is closed
                // the same way. It is then saved together with the receipt-head flags in one
                // transaction.
                if (!string.IsNullOrWhiteSpace(sezionaleIva))
                {
                    //QUESTE HANNO LO STESSO STATO E LO STESSO ID DOCUMENTO (unico x tutto l'applicativo)
                    AggiungiRigaContabile(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.PrimaRigaContabile, TipoAnagraficaOperativa.CassaCorrispettivi, idCassaCorrispettivoDefault, reso, totaleImporto, codConto);
                    AggiungiRigaContabile(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.SecondaRigaContabile, TipoAnagraficaOperativa.Nessuna, 0, reso, totaleImposta, paramAziendaContabiliEDI.ContoIvaCorrispettivi);
                    AggiungiRigaContabile(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.TerzaRigaContabile, TipoAnagraficaOperativa.Nessuna, 0, reso, totaleImponibile, codContropartita);

                    // GESTIONE POS
                    List<ScontrinoContropartitePagamenti> contropartitePagamenti = LeggiRigheContropartitaPagamentiScontrini(reso, sezionaleIva, Entity.DataRegistrazione);
                    if (contropartitePagamenti.Count > 0)
                    {
                        foreach (ScontrinoContropartitePagamenti contropartita in contropartitePagamenti)
                        {
                            // riga SE LA CASSA AVEVA UN CONTO CORRISPETTIVI DIVERSO DA QUELLO INDICATO NEI PARAMETRI LA GESTISCO
                            AnagraficaCorrispettivi cassaCorrispettiviGCEDI = AlbeTorCommon.GetAnagraficaCorrispettivi(AlbeTor, contropartita.IdCassaCorrispettivo);
                            if (cassaCorrispettiviGCEDI.IsValid)
                            {
                                AggiungiRigaContabileGC(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.QuartaRigaContabile, TipoAnagraficaOperativa.CassaCorrispettivi, contropartita.IdCassaCorrispettivo, reso, contropartita.Totale, 0, cassaCorrispettiviGCEDI.Conto);

                                AggiungiRigaContabileGC(primaNotaDocumentoDefEntity, TipoRigaPrimaNota.QuartaRigaContabile, TipoAnagraficaOperativa.CassaCorrispettivi, idCassaCorrispettivoDefault, reso, 0, contropartita.Totale, codConto);
                            }
                        }
                    }

                    primaNotaDocumentoDefEntity.TotaleImponibile = totaleImponibile;
                    primaNotaDocumentoDefEntity.TotaleImponibileVB = totaleImponibile;
                    primaNotaDocumentoDefEntity.TotaleImposta = totaleImposta;
                    primaNotaDocumentoDefEntity.TotaleImpostaVB = totaleImposta;
                    primaNotaDocumentoDefEntity.TotaleDocumento = totaleImporto;
                    primaNotaDocumentoDefEntity.TotaleDocumentoVB = totaleImporto;
                    primaNotaDocumentoDefEntity.Commento = "Corrispettivi Cassa";
                    primaNotaDocumentoDefEntity.WarningOff = true;
                    MessageList messages = engine.ExecuteCheckEntity();
                    if (primaNotaDocumentoDefEntity.IsValidated)
                    {
                        try
                        {
                            db.Open();
                            db.BeginTransaction();

                            engine.ExecuteUpdate(db);

                            // The receipts for the date are flagged inside the same transaction,
                            // so the posting and the flags commit or roll back together.
                            AggiornaChiusuraScontrini(reso, db);

                            db.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            db.RollbackTransaction();
                            throw;
                        }
                        finally
                        {
                            db.Close();
                        }

                        if (reso)
                            result.MessageList.Add(new MessageItem("Corrispettivi di reso contabilizzati con successo", -1, MessageType.Info));
                        else
                            result.MessageList.Add(new MessageItem("Corrispettivi contabilizzati con successo", -1, MessageType.Info));
                    }
                    else
                        result.MessageList.AddRange(messages);
                }

            }
            else
            {
                if (reso)
                    result.MessageList.Add(new MessageItem("Non ci sono corrispettivi di reso da contabilizzare nella data indicata", -1, MessageType.Info));
                else
                    result.MessageList.Add(new MessageItem("Non ci sono corrispettivi da contabilizzare nella data indicata", -1, MessageType.Info));
            }
        }

        /// <summary>
        /// Aggiorna la chiusura della prima nota
        /// </summary>
        /// <param name="reso">Indica se è un reso</param>
        /// <param name="db">Connessione al database</param>
        protected virtual void AggiornaChiusuraScontrini(bool reso, DataDB db)
        {
            // Marks the receipt heads of the registration date as non-modifiable and posted for
            // the chosen pass. Returns set ResiContabilizzati on heads not yet flagged. Sales set
            // ContabilitaAggiornata, skipping invoiced and warehouse-only heads. The update runs
            // on the caller's open db, inside its transaction.
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));

            sb.Append("UPDATE MAGScontriniTeste ");
            sb.Append("SET NonModificabile = 1, ");
            if (reso)
                sb.Append("ResiContabilizzati = 1 ");
            else
                sb.Append("ContabilitaAggiornata = 1 ");
            sb.Append("WHERE MAGScontriniTeste.DataRegistrazione = @DataRegistrazione ");
            if (reso)
                sb.Append("AND ResiContabilizzati = 0 ");
            else
            {
                sb.Append("AND ContabilitaAggiornata = 0 AND FatturaGenerata = 0 ");
                sb.Append("AND SoloMagazzino = 0 ");
            }

            db.ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Aggiorna la chiusura del magazzino
        /// </summary>
        /// <param name="corrispettivi">Indica se sono corrispettivi</param>
        /// <param name="db">Connessione al database</param>
        protected virtual void AggiornaChiusuraScontriniMagazzino(bool corrispettivi, DataDB db)
        {
            // Marks as non-modifiable and warehouse-updated the still-unflagged heads of the date.
            // It is limited to counter receipts (IdAnagrafica = 0) or customer receipts (> 0), the
            // same split that LeggiScontriniDaRegistrareAMagazzino uses.
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));

            sb.Append("UPDATE MAGScontriniTeste ");
            sb.Append("SET NonModificabile = 1, ");
            sb.Append("MagazzinoAggiornato = 1 ");
            sb.Append("WHERE MAGScontriniTeste.DataRegistrazione = @DataRegistrazione ");
            sb.Append("AND MagazzinoAggiornato = 0 ");
            if (corrispettivi)
                sb.Append("AND IdAnagrafica = 0 ");
            else
                sb.Append("AND IdAnagrafica > 0 ");

            db.ExecuteCommand(sb.ToString(), par);
        }

        /// <summary>
        /// Prepara la testa della prima nota
        /// </summary>
        /// <param name="reso">Indica se è un reso</param>
        /// <param name="primaNotaDocumentoDefEntity">Entity</param>
        /// <param name="idCassaCorrispettivoDefault">Id della cassa corrispettivi di default</param>
        /// <param name="sezionaleIva">Sezionale iva</param>
        protected virtual void PreparaTestaPrimaNota(bool reso, PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity, int idCassaCorrispettivoDefault, string sezionaleIva)
        {
            // Returns use the storni causale and sales use the corrispettivi causale, both taken
            // from the receipt parameters.
            if (reso)
                primaNotaDocumentoDefEntity.CausaleContabile = Entity.ParametriScontrini.CodCausaleStorni;
            else
                primaNotaDocumentoDefEntity.CausaleContabile = Entity.ParametriScontrini.CodCausaleCorrispettivi;

            CausaliContabili causaleEDI = AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNotaDocumentoDefEntity.CausaleContabile);
            // The fiscal year is set again only when the date actually changes; otherwise the one
            // from the engine read is kept.
            if (Entity.DataRegistrazione != primaNotaDocumentoDefEntity.DataRegistrazione)
            {
                primaNotaDocumentoDefEntity.DataRegistrazione = Entity.DataRegistrazione;
                primaNotaDocumentoDefEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaDocumentoDefEntity.DataRegistrazione));
            }

            // The document, VAT and accounting competence dates are all set to the registration
            // date.
            primaNotaDocumentoDefEntity.DataDocumento = Entity.DataRegistrazione;
            primaNotaDocumentoDefEntity.DataCompetenzaIva = Entity.DataRegistrazione;
            primaNotaDocumentoDefEntity.DataCompetenzaContabile = Entity.DataRegistrazione;
            // The counterparty of the prima nota is the default cash register, resolved together
            // with the causale and the document date.
            primaNotaDocumentoDefEntity.IdAnagrafica = idCassaCorrispettivoDefault;
            primaNotaDocumentoDefEntity.TipoControparte = TipoAnagraficaOperativa.CassaCorrispettivi;

            ContropartePrimaNotaResult result = AlbeTorContabilita.GetContropartePrimaNotaResult(
                                                                                        AlbeTor,
                                                                                        primaNotaDocumentoDefEntity.TipoControparte,
                                                                                        primaNotaDocumentoDefEntity.IdAnagrafica,
                                                                                        primaNotaDocumentoDefEntity.CausaleContabile,
                                                                                        primaNotaDocumentoDefEntity.DataDocumento,
                                                                                        primaNotaDocumentoDefEntity.ContoClienteFornitore);
            primaNotaDocumentoDefEntity.SetControparte(result, false);

            // The VAT code list is loaded only when the entity has none. AggiungiRigaIva looks
            // codes up in this list.
            if (primaNotaDocumentoDefEntity.AliquoteIvaEDI == null
                || primaNotaDocumentoDefEntity.AliquoteIvaEDI.Count() == 0)
                primaNotaDocumentoDefEntity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(AlbeTor));

            primaNotaDocumentoDefEntity.SetCausale(causaleEDI, true);

            // A blank sezionale falls back to the default from the receipt parameters. The
            // sezionale is then resolved for the causale's register type and the registration
            // year.
            if (String.IsNullOrWhiteSpace(sezionaleIva))
                primaNotaDocumentoDefEntity.SezionaleIva = Entity.ParametriScontrini.SezionaleIvaDefault;
            else
                primaNotaDocumentoDefEntity.SezionaleIva = sezionaleIva;

            SezionaliIVA sezionaliIvaEDI = AlbeTorCommon.GetSezionaleIva(
                                                                AlbeTor,
                                                                causaleEDI.TipoRegistro,
                                                                (short)primaNotaDocumentoDefEntity.DataRegistrazione.Year,
                                                                primaNotaDocumentoDefEntity.SezionaleIva);
            primaNotaDocumentoDefEntity.GestisciSezionaleIva(sezionaliIvaEDI);
            // Numbering is requested for the document type, date, register and sezionale set
            // above, so this call must follow them.
            primaNotaDocumentoDefEntity.AssegnaInformazioniNumerazione(
                                                            AlbeTorCommon.GetNumerazioneDocumento(
                                                                                        AlbeTor,
                                                                                        primaNotaDocumentoDefEntity.TipoDocumento,
                                                                                        primaNotaDocumentoDefEntity.DataRegistrazione,
                                                                                        TipoFamigliaDocumento.CicloPassivo,
                                                                                        primaNotaDocumentoDefEntity.TipoRegistro,
                                                                                        primaNotaDocumentoDefEntity.SezionaleIva),
                                                            false);
        }

        /// <summary>
        /// Aggiunge i iva la riga di corrispettivo giornaliero
        /// </summary>
        /// <param name="primaNotaDocumentoDefEntity">Prima nota documento</param>
        /// <param name="totaleNetto">Totale netto della riga di corrispettivo giornaliero</param>
        /// <param name="totaleImponibile">Totale imponibile</param>
        /// <param name="totaleImposta">Totale imposta</param>
        /// <param name="totaleImporto">Totale importo</param>
        /// <param name="iva">Codice iva</param>
        protected virtual void AggiungiRigaIva(PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity, decimal totaleNetto, ref decimal totaleImponibile, ref decimal totaleImposta, ref decimal totaleImporto, string iva)
        {
            AliquotaIva aliquotaIvaEDI = null;

            PrimaNotaRigaIva rigaIva = (PrimaNotaRigaIva)primaNotaDocumentoDefEntity.RigheIva.CreateRow();

            // Looks the VAT code up in the list loaded by PreparaTestaPrimaNota. The code must be
            // present there for its Aliquota to be read.
            aliquotaIvaEDI = primaNotaDocumentoDefEntity.AliquoteIvaEDI.Where(a => a.Iva == iva).FirstOrDefault();
            // Example: a totaleNetto of 122, with ScorporaImposta returning 22, gives imponibile
            // 100, imposta 22 and totale 122, and each running total grows by those amounts.
            decimal imposta = primaNotaDocumentoDefEntity.CambioEDI.ValutaDocumento.ScorporaImposta(totaleNetto, aliquotaIvaEDI.Aliquota);
            decimal importo = totaleNetto;
            decimal imponibile = importo - imposta;

            totaleImponibile = totaleImponibile + imponibile;
            totaleImporto = totaleImporto + importo;
            totaleImposta = totaleImposta + imposta;

            rigaIva.IdPrimaNota = primaNotaDocumentoDefEntity.IdDocumento;
            rigaIva.CodiceIva = iva;
            rigaIva.Imponibile = imponibile;
            rigaIva.Imposta = imposta;
            // Non-deductible and cost VAT are always zero on these lines, and the base-currency
            // values equal the document-currency values.
            rigaIva.Indetraibile = 0;
            rigaIva.IvaACosto = 0;
            rigaIva.Totale = importo;
            rigaIva.ImponibileVB = imponibile;
            rigaIva.ImpostaVB = imposta;
            rigaIva.IndetraibileVB = 0;
            rigaIva.IvaACostoVB = 0;
            rigaIva.TotaleVB = importo;
            primaNotaDocumentoDefEntity.RigheIva.Add(rigaIva);
        }

        /// <summary>
        /// Rriga di contabilità
        /// </summary>
        /// <param name="primaNotaDocumentoDefEntity">Prima nota</param>
        /// <param name="tipoRiga">Tipo della riga</param>
        /// <param name="tipoAnagrafica">Tipo di anagrafica</param>
        /// <param name="idCassaCorrispettvo">Id registratore</param>
        /// <param name="reso">Indica se è un reso</param>
        /// <param name="importo">Importo</param>
        /// <param name="codConto">Codice del conto</param>
        private void AggiungiRigaContabile(PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity, TipoRigaPrimaNota tipoRiga, TipoAnagraficaOperativa tipoAnagrafica, int idCassaCorrispettvo, bool reso, decimal importo, string codConto)
        {
            // Adds one accounting line with the amount on a single side. The currency is the
            // user's base currency with fixing 1, and the partita is copied from the head.
            PrimaNotaRigaContabileBase rigaContabile = (PrimaNotaRigaContabileBase)primaNotaDocumentoDefEntity.GetRigheContabili().CreateRow();
            primaNotaDocumentoDefEntity.GetRigheContabili().Add(rigaContabile);

            rigaContabile.IdPrimaNota = primaNotaDocumentoDefEntity.IdDocumento;
            rigaContabile.TipoRiga = tipoRiga;
            rigaContabile.CodiceConto = codConto;
            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            rigaContabile.Partita = primaNotaDocumentoDefEntity.Partita;

            rigaContabile.TipoAnagrafica = tipoAnagrafica;
            rigaContabile.IdAnagrafica = idCassaCorrispettvo;

            // Side rule: for sales the first line is Dare and every other line Avere; for returns
            // it is the reverse. Since AggiungiRigaIva sets imponibile to importo minus imposta,
            // the caller's three lines balance: 122 = 22 + 100.
            if (reso)
            {
                if (tipoRiga == TipoRigaPrimaNota.PrimaRigaContabile)
                {
                    rigaContabile.ImportoAvere = importo;
                    rigaContabile.ImportoAvereVB = importo;
                    rigaContabile.ImportoDare = 0;
                    rigaContabile.ImportoDareVB = 0;
                }
                else
                {
                    rigaContabile.ImportoAvere = 0;
                    rigaContabile.ImportoAvereVB = 0;
                    rigaContabile.ImportoDare = importo;
                    rigaContabile.ImportoDareVB = importo;
                }
            }
            else
            {
                if (tipoRiga == TipoRigaPrimaNota.PrimaRigaContabile)
                {
                    rigaContabile.ImportoAvere = 0;
                    rigaContabile.ImportoAvereVB = 0;
                    rigaContabile.ImportoDare = importo;
                    rigaContabile.ImportoDareVB = importo;
                }
                else
                {
                    rigaContabile.ImportoAvere = importo;
                    rigaContabile.ImportoAvereVB = importo;
                    rigaContabile.ImportoDare = 0;
                    rigaContabile.ImportoDareVB = 0;
                }
            }
        }

        /// <summary>
        /// Riga di contabilità differente da quella del registratore
        /// </summary>
        /// <param name="primaNotaDocumentoDefEntity">Prima nota</param>
        /// <param name="tipoRiga">Tipo riga</param>
        /// <param name="tipoAnagrafica">Tipo anagrafica</param>
        /// <param name="idCassaCorrispettvo">Idi cassa corrispettivo</param>
        /// <param name="reso">Indica se è un reso</param>
        /// <param name="importoDare">Importo dare</param>
        /// <param name="importoAvere">Importo avere</param>
        /// <param name="codConto">Codice contoi</param>
        private void AggiungiRigaContabileGC(PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity, TipoRigaPrimaNota tipoRiga, TipoAnagraficaOperativa tipoAnagrafica, int idCassaCorrispettvo, bool reso, decimal importoDare, decimal importoAvere, string codConto)
        {
            // Works like AggiungiRigaContabile, but the caller gives both sides. For returns they
            // are swapped, so the pair of transfer lines still balances.
            PrimaNotaRigaContabileBase rigaContabile = (PrimaNotaRigaContabileBase)primaNotaDocumentoDefEntity.GetRigheContabili().CreateRow();
            primaNotaDocumentoDefEntity.GetRigheContabili().Add(rigaContabile);

            rigaContabile.IdPrimaNota = primaNotaDocumentoDefEntity.IdDocumento;
            rigaContabile.TipoRiga = tipoRiga;
            rigaContabile.CodiceConto = codConto;
            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            rigaContabile.Partita = primaNotaDocumentoDefEntity.Partita;

            rigaContabile.TipoAnagrafica = tipoAnagrafica;
            rigaContabile.IdAnagrafica = idCassaCorrispettvo;

            if (reso)
            {
                rigaContabile.ImportoAvere = importoDare;
                rigaContabile.ImportoAvereVB = importoDare;
                rigaContabile.ImportoDare = importoAvere;
                rigaContabile.ImportoDareVB = importoAvere;
            }
            else
            {
                rigaContabile.ImportoAvere = importoAvere;
                rigaContabile.ImportoAvereVB = importoAvere;
                rigaContabile.ImportoDare = importoDare;
                rigaContabile.ImportoDareVB = importoDare;
            }
        }

        /// <summary>
        /// Legge i dati da registrare a magazzino
        /// </summary>
        /// <param name="corrispettivi">Indica se sono corrispettivi</param>
        protected virtual List<ScontrinoMagazzino> LeggiScontriniDaRegistrareAMagazzino(bool corrispettivi)
        {
            // Reads receipt detail rows of the registration date not yet posted to the warehouse.
            // Only article lines (TipoRiga 1) of articles with NoMagazzino = 0 are read. There is
            // one result row per causale, deposito, customer, article, price, discounts, VAT, lot,
            // serial, variant, coordinates, attribute and job, with quantities summed across
            // receipts.
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));

            sb.Append("SELECT D.CodCausale, D.CodDep, T.IdAnagrafica, A.RagioneSociale, ART.CodArt, Descrizione = MAX(R.Descrizione), R.CodUnMis, Qta = SUM(DM.QtaDettaglio), QtaBase = SUM(DM.QtaDettaglioBase), Imponibile = SUM(R.Imponibile), ");
            sb.Append("QtaDettaglio = SUM(DM.QtaDettaglio), QtaDettaglioBase = SUM(DM.QtaDettaglioBase), R.FattoreConversione, ");
            sb.Append("R.ValoreUnitario, R.PercSconto1, R.PercSconto2, R.PercSconto3, R.PercSconto4, R.ScontoAValore, R.CodIva, ");
            sb.Append("DM.IdLotto, Lotto = AL.CodLotto, DM.IdMatricola, Matricola = AM.CodMatricola, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sb.Append("IdCoordinataW, IdCoordinataX, IdCoordinataY, IdCoordinataZ, ");
            sb.Append("Attributo = ISNULL(DM.Attributo, ''), CodCommessa = ISNULL(DM.CodCommessa, ''), CodSottoCommessa = ISNULL(DM.CodSottoCommessa, ''), ");
            sb.Append("ART.GestitoLotti, ART.LottiAutomatici,  ART.GeneraCodiceLottoPreSalvataggio, ART.CodClasseNumerazioneLotti, ");
            sb.Append("ART.GestitoMatricole, ART.MatricoleAutomatiche, ART.GeneraCodiceMatricolaPreSalvataggio, ART.CodClasseNumerazioneMatricole, ");
            sb.Append("ISNULL(ART.MatricolaEsterna, 0) as MatricolaEsterna, ISNULL(ART.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sb.Append("ISNULL(ART.GestitoVarianti, 0) as GestitoVarianti, ISNULL(ART.NrVarianti, 0) as NrVarianti, ");
            sb.Append("PL.CaricoAutomatico As LottiCaricoAutomatico, PL.ScaricoAutomatico As LottiScaricoAutomatico, PM.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            sb.Append("PM.ScaricoAutomatico As MatricoleScaricoAutomatico, T.ValoreUnitarioIvato ");

            sb.Append("FROM MAGScontriniTeste T ");
            sb.Append("INNER JOIN MAGScontriniRighe R ON T.IDDoc = R.IdDoc ");
            sb.Append("INNER JOIN MAGScontriniDettaglioRighe D ON T.IDDoc = D.IdDoc AND R.IdRiga = D.IDRiga ");
            sb.Append("INNER JOIN MAGScontriniDettaglioMovimentazione DM ON T.IDDoc = DM.IdDoc AND R.IdRiga = DM.IDRiga AND D.NrDettaglio = DM.NrDettaglio ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli ART ON R.CodArt = ART.CodArt ");
            sb.Append("LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
            sb.Append("LEFT JOIN MAGParametriLotti PL ON ART.CodClasseNumerazioneLotti = PL.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole PM  ON ART.CodClasseNumerazioneMatricole = PM.CodClasse ");
            sb.Append("LEFT JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sb.Append("LEFT JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");

            // Only the first detail row (NrDettaglio = 1) of each receipt line supplies causale,
            // deposito and movement details.
            sb.Append("WHERE D.NrDettaglio = 1 AND R.TipoRiga = 1 ");
            if (corrispettivi)
                sb.Append("AND T.IdAnagrafica = 0 ");
            else
                sb.Append("AND T.IdAnagrafica > 0 ");

            sb.Append("AND T.DataRegistrazione = @DataRegistrazione ");
            sb.Append("AND T.MagazzinoAggiornato = 0 ");
            sb.Append("AND ART.NoMagazzino = 0 ");
            sb.Append("GROUP BY D.CodCausale, D.CodDep, T.IdAnagrafica, A.RagioneSociale, ART.CodArt, R.FattoreConversione, CodUnMis, ");
            sb.Append("R.ValoreUnitario, R.PercSconto1, R.PercSconto2, R.PercSconto3, R.PercSconto4, R.ScontoAValore, R.CodIva, ");
            sb.Append("DM.IdLotto, AL.CodLotto, DM.IdMatricola, AM.CodMatricola, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sb.Append("IdCoordinataW, IdCoordinataX, IdCoordinataY, IdCoordinataZ,ISNULL(DM.Attributo, ''), ISNULL(DM.CodCommessa, ''), ISNULL(DM.CodSottoCommessa, ''), ");
            sb.Append("ART.GestitoLotti, ART.LottiAutomatici,  ART.GeneraCodiceLottoPreSalvataggio, ART.CodClasseNumerazioneLotti, ");
            sb.Append("ART.GestitoMatricole, ART.MatricoleAutomatiche, ART.GeneraCodiceMatricolaPreSalvataggio, ART.CodClasseNumerazioneMatricole, ");
            sb.Append("ISNULL(ART.MatricolaEsterna, 0), ISNULL(ART.MatricolaEsternaObbligatoria, 0), ISNULL(ART.GestitoVarianti, 0), ISNULL(ART.NrVarianti, 0), ");
            sb.Append("PL.CaricoAutomatico, PL.ScaricoAutomatico, PM.CaricoAutomatico, PM.ScaricoAutomatico, T.ValoreUnitarioIvato ");
            // The grouping loops compare consecutive rows in this order, so lines are merged only
            // when their keys follow each other here.
            sb.Append("ORDER BY D.CodCausale, D.CodDep, IdAnagrafica, CodArt ");

            // The read uses a separate connection outside any transaction.
            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<ScontrinoMagazzino>>(sb.ToString(), par);
        }

        /// <summary>
        /// Legge le contropartite di pagamento di scontrini
        /// </summary>
        /// <param name="reso">Indica se è un reso</param>
        /// <param name="sezionaleIva">Sezionale iva</param>
        /// <param name="dataRegistrazione">Data registrazione</param>
        protected virtual List<ScontrinoContropartitePagamenti> LeggiRigheContropartitaPagamentiScontrini(bool reso, string sezionaleIva, DateTime dataRegistrazione)
        {
            // Returns, for each cash register, the total paid into it by receipts of the date and
            // sezionale. For each payment type, the SQL picks the register stored on the head, or
            // the default register from the parameters when that value is 0 or null. Each head has
            // two payment slots, read as IdCassaCorrispettivo/TotaleImportoTipoPagamento and
            // IdCassaCorrispettivo2/TotaleImportoTipoPagamento2.
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdCassaContanti", DataType.Int, Entity.ParametriScontrini.IdCassaContantiDefault));
            par.Add(new DataParameter("@IdCassaCartaCredito", DataType.Int, Entity.ParametriScontrini.IdCassaCartaCreditoDefault));
            par.Add(new DataParameter("@IdCassaAssegno", DataType.Int, Entity.ParametriScontrini.IdCassaAssegnoDefault));
            par.Add(new DataParameter("@IdCassaPOS", DataType.Int, Entity.ParametriScontrini.IdCassaPOSDefault));
            par.Add(new DataParameter("@IdCassaBuonoPasto", DataType.Int, Entity.ParametriScontrini.IdCassaBuonoPastoDefault));
            par.Add(new DataParameter("@IdCassaNonRiscosso", DataType.Int, Entity.ParametriScontrini.IdCassaNonRiscossoDefault));
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            par.Add(new DataParameter("@Reso", DataType.Boolean, reso));
            par.Add(new DataParameter("@SezionaleIva", DataType.String, sezionaleIva));

            // For cash (type 0), the change given back is subtracted. With ImportoTipoPagamento
            // 50, ContanteVersatoVB 50 and TotDaPagareVB 42, the total is 50 − (50 − 42) = 42.
            // Other types use the paid amount as is.
            string sqlTestaScontrini = @"SELECT CASE WHEN TipoPagamento = 0 THEN 
                                SUM(ImportoTipoPagamento) - (SUM(ContanteVersatoVB) - SUM(TotDaPagareVB)) 
                           ELSE 
                                SUM(ImportoTipoPagamento) 
                           END AS TotaleImportoTipoPagamento, 

				            IdCassaCorrispettivo = CASE  
				                WHEN TipoPagamento = 0 THEN 
                                    CASE WHEN ISNULL(IdCassaContantiRegistratore, 0) <> 0 THEN
                                        IdCassaContantiRegistratore
                                    ELSE
                                        @IdCassaContanti  
                                    END
				                WHEN TipoPagamento = 1 THEN 
                                    CASE WHEN ISNULL(IdCassaCartaCreditoRegistratore, 0) <> 0 THEN
                                        IdCassaCartaCreditoRegistratore
                                    ELSE
                                        @IdCassaCartaCredito  
                                    END 
				            WHEN TipoPagamento = 2 THEN 
                                    CASE WHEN ISNULL(IdCassaAssegnoRegistratore, 0) <> 0 THEN
                                        IdCassaAssegnoRegistratore
                                    ELSE
                                        @IdCassaAssegno  
                                    END    
				            WHEN TipoPagamento = 3 THEN 
                                    CASE WHEN ISNULL(IdCassaPOSRegistratore, 0) <> 0 THEN
                                        IdCassaPOSRegistratore
                                    ELSE
                                        @IdCassaPOS  
                                    END    
                            WHEN TipoPagamento = 4 THEN 
                                    CASE WHEN ISNULL(IdCassaNonRiscossoRegistratore, 0) <> 0 THEN
                                        IdCassaNonRiscossoRegistratore
                                    ELSE
                                        @IdCassaNonRiscosso  
                                    END          
				            WHEN TipoPagamento = 5 THEN 
                                    CASE WHEN ISNULL(IdCassaBuonoPastoRegistratore, 0) <> 0 THEN
                                        IdCassaBuonoPastoRegistratore
                                    ELSE
                                        @IdCassaBuonoPasto  
                                    END    
		                   END,
		                   CASE WHEN TipoPagamento2 = 0 THEN SUM(ImportoTipoPagamento2) - (SUM(ContanteVersatoVB) - SUM(TotDaPagareVB)) 
                           ELSE SUM(ImportoTipoPagamento2) 
                           END AS TotaleImportoTipoPagamento2,

				           IdCassaCorrispettivo2 = CASE  
				                WHEN TipoPagamento2 = 0 THEN 
                                    CASE WHEN ISNULL(IdCassaContantiRegistratore, 0) <> 0 THEN
                                        IdCassaContantiRegistratore
                                    ELSE
                                        @IdCassaContanti  
                                    END
				                WHEN TipoPagamento2 = 1 THEN 
                                    CASE WHEN ISNULL(IdCassaCartaCreditoRegistratore, 0) <> 0 THEN
                                        IdCassaCartaCreditoRegistratore
                                    ELSE
                                        @IdCassaCartaCredito  
                                    END 
				                WHEN TipoPagamento2 = 2 THEN 
                                    CASE WHEN ISNULL(IdCassaAssegnoRegistratore, 0) <> 0 THEN
                                        IdCassaAssegnoRegistratore
                                    ELSE
                                        @IdCassaAssegno  
                                    END    
				                WHEN TipoPagamento2 = 3 THEN 
                                    CASE WHEN ISNULL(IdCassaPOSRegistratore, 0) <> 0 THEN
                                        IdCassaPOSRegistratore
                                    ELSE
                                        @IdCassaPOS  
                                    END       
                                WHEN TipoPagamento2 = 4 THEN 
                                    CASE WHEN ISNULL(IdCassaNonRiscossoRegistratore, 0) <> 0 THEN
                                        IdCassaNonRiscossoRegistratore
                                    ELSE
                                        @IdCassaNonRiscosso  
                                    END     
				                WHEN TipoPagamento2 = 5 THEN 
                                    CASE WHEN ISNULL(IdCassaBuonoPastoRegistratore, 0) <> 0 THEN
                                        IdCassaBuonoPastoRegistratore
                                    ELSE
                                        @IdCassaBuonoPasto  
                                    END  
		                            END, 
                                SezionaleIva
                            FROM ( ";

            // ROUND with a non-zero third argument truncates to two decimals in SQL Server. When
            // NonArrotondareImponibile is set, amounts are cut rather than rounded, so 1.239
            // becomes 1.23.
            if (Entity.ParametriScontrini.NonArrotondareImponibile)
            {
                sqlTestaScontrini += @"SELECT ROUND(SUM(ImportoTipoPagamento), 2, 1) As ImportoTipoPagamento, TipoPagamento, 
								                    ROUND(SUM(ImportoTipoPagamento2), 2, 1) As ImportoTipoPagamento2, TipoPagamento2, SezionaleIva, 
                                                    ROUND(SUM(ContanteVersatoVB), 2, 1) As ContanteVersatoVB, 
								                    ROUND(SUM(TotDaPagareVB), 2, 1) As TotDaPagareVB, ";
            }
            else
            {
                sqlTestaScontrini += @"SELECT SUM(ImportoTipoPagamento) As ImportoTipoPagamento, TipoPagamento, 
								                    SUM(ImportoTipoPagamento2) As ImportoTipoPagamento2, TipoPagamento2, SezionaleIva, 
                                                    SUM(ContanteVersatoVB) As ContanteVersatoVB, 
								                    SUM(TotDaPagareVB) As TotDaPagareVB, ";
            }

            sqlTestaScontrini += @" T.IdCassaContantiRegistratore, T.IdCassaCartaCreditoRegistratore, T.IdCassaAssegnoRegistratore, T.IdCassaPOSRegistratore, T.IdCassaBuonoPastoRegistratore, T.IdCassaNonRiscossoRegistratore

		                            FROM MAGScontriniTeste T
		                            WHERE T.DataRegistrazione = @DataRegistrazione AND SezionaleIva = @SezionaleIva AND T.SoloMagazzino = 0 ";

            // Sales and returns are split by the sign of the head payment amount, together with
            // the matching not-yet-posted flag.
            if (reso)
                sqlTestaScontrini += " AND T.ResiContabilizzati = 0 AND T.ImportoTipoPagamento < 0";
            else
                sqlTestaScontrini += " AND T.ContabilitaAggiornata = 0 AND T.FatturaGenerata = 0 AND T.ImportoTipoPagamento >= 0";

            sqlTestaScontrini += "GROUP BY SezionaleIva, TipoPagamento, TipoPagamento2, T.IdCassaContantiRegistratore, T.IdCassaCartaCreditoRegistratore, " +
                                    "               T.IdCassaAssegnoRegistratore, T.IdCassaPOSRegistratore, T.IdCassaBuonoPastoRegistratore, T.IdCassaNonRiscossoRegistratore) V " +
                                "               GROUP BY TipoPagamento, TipoPagamento2, SezionaleIva, IdCassaContantiRegistratore," +
                                "                IdCassaCartaCreditoRegistratore, IdCassaAssegnoRegistratore, IdCassaPOSRegistratore, IdCassaBuonoPastoRegistratore, IdCassaNonRiscossoRegistratore ";

            DataDB db = DataDBFactory.DBCreate();

            // The results go into a DataTable and are accumulated in C#, because the same register
            // can appear in either slot and on several grouped rows.
            DataTable dati = new DataTable();
            db.ExecuteRead(dati, sqlTestaScontrini, par);
            List<ScontrinoContropartitePagamenti> contropartitePagamenti = new  List<ScontrinoContropartitePagamenti>();

            if (dati.Rows.Count > 0)
            {
                // Rows are merged by register id. The first slot always counts; the second counts
                // only when its register id is non-zero. Example: rows (5: 30, 7: 10) and (5: 20,
                // 0) yield register 5 with 50 and register 7 with 10.
                foreach (DataRow dr in dati.Rows)
                {
                    if (contropartitePagamenti.Where(a => a.IdCassaCorrispettivo == dr.GetField<int>("IdCassaCorrispettivo")).Count() == 0)
                    {
                        ScontrinoContropartitePagamenti riga = new ScontrinoContropartitePagamenti();
                        riga.IdCassaCorrispettivo = dr.GetField<int>("IdCassaCorrispettivo");
                        riga.Totale = dr.GetField<decimal>("TotaleImportoTipoPagamento");
                        contropartitePagamenti.Add(riga);
                    }
                    else
                    {
                        // riga is found here because the Count check above matched the same id.
                        ScontrinoContropartitePagamenti riga = contropartitePagamenti.Where(a => a.IdCassaCorrispettivo == dr.GetField<int>("IdCassaCorrispettivo")).FirstOrDefault();
                        if (riga != null)
                        {
                            riga.Totale += dr.GetField<decimal>("TotaleImportoTipoPagamento");
                        }
                    }

                    if (dr.GetField<int>("IdCassaCorrispettivo2") != 0)
                    {
                        if (contropartitePagamenti.Where(a => a.IdCassaCorrispettivo == dr.GetField<int>("IdCassaCorrispettivo2")).Count() == 0)
                        {
                            ScontrinoContropartitePagamenti riga = new ScontrinoContropartitePagamenti();
                            riga.IdCassaCorrispettivo = dr.GetField<int>("IdCassaCorrispettivo2");
                            riga.Totale = dr.GetField<decimal>("TotaleImportoTipoPagamento2");
                            contropartitePagamenti.Add(riga);
                        }
                        else
                        {
                            ScontrinoContropartitePagamenti riga = contropartitePagamenti.Where(a => a.IdCassaCorrispettivo == dr.GetField<int>("IdCassaCorrispettivo2")).FirstOrDefault();
                            if (riga != null)
                            {
                                riga.Totale += dr.GetField<decimal>("TotaleImportoTipoPagamento2");
                            }
                        }
                    }
                }
            }

            return contropartitePagamenti;
        }

        /// <summary>
        /// Legge lo scontrini da contabilizzare
        /// </summary>
        /// <param name="reso">Indica se è un reso</param>
        protected virtual List<ScontrinoDaContabilizzare> LeggiScontriniDaContabilizzare(bool reso)
        {
            // Reads VAT totals per sezionale and VAT code for the date. Rows must match the pass's
            // Reso value and have a type other than 3, on heads not yet posted and not
            // warehouse-only. Storno rows count negatively, so a 100 sale plus a 20 storno gives
            // TotaleNetto 80.
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            par.Add(new DataParameter("@Reso", DataType.Boolean, reso));

            string sqlTestaScontrini = String.Empty;
            // The same truncation to two decimals applies here when NonArrotondareImponibile is
            // set.
            if (Entity.ParametriScontrini.NonArrotondareImponibile)
            {
                sqlTestaScontrini = @"SELECT CodIva, ROUND(SUM(CASE WHEN Storno = 0 THEN TotaleNetto ELSE TotaleNetto * -1 END), 2, 1) AS TotaleNetto, 
                                ROUND(SUM(CASE WHEN Storno = 0 THEN Totale ELSE Totale * -1 END), 2, 1) AS Totale,  T.SezionaleIva, R.Reso ";
            }
            else
            {
                sqlTestaScontrini = @"SELECT CodIva, SUM(CASE WHEN Storno = 0 THEN TotaleNetto ELSE TotaleNetto * -1 END) AS TotaleNetto, 
                                SUM(CASE WHEN Storno = 0 THEN Totale ELSE Totale * -1 END) AS Totale,  T.SezionaleIva, R.Reso ";
            }

            sqlTestaScontrini += @" FROM MAGScontriniTeste T
                            INNER JOIN MAGScontriniRighe R ON T.IDDoc = R.IdDoc
                            WHERE T.DataRegistrazione = @DataRegistrazione AND R.Reso = @Reso AND T.SoloMagazzino = 0 
                            AND R.TipoRiga <> 3";
            // Sales also exclude heads for which an invoice was generated.
            if (reso)
                sqlTestaScontrini += " AND T.ResiContabilizzati = 0 ";
            else
                sqlTestaScontrini += " AND T.ContabilitaAggiornata = 0 AND T.FatturaGenerata = 0  ";

            // Ordering by sezionale keeps each sezionale contiguous for the document split in
            // RegistraCorrispettivoGiornaliero.
            sqlTestaScontrini += " GROUP BY T.SezionaleIva, CodIva, R.Reso " +
                            " ORDER BY T.SezionaleIva, CodIva ";

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<ScontrinoDaContabilizzare>>(sqlTestaScontrini, par);

        }
    }
}
