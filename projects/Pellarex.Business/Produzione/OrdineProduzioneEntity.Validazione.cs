/*
 * Validates a production order before it is saved, adding error messages to a shared MessageList
 * instead of throwing. For added or modified orders it checks the header fields, the WIP picking
 * settings, the document numbering and the analytic valuation setup. It then checks the component
 * link rows and the phase rows through rule sets that CheckValidationRules runs against each
 * collection. For every entity state it then rebuilds the header detail rows, applies the detail
 * rules, checks that the details agree, and reports serial numbers used more than once. The
 * stricter detail rules run only when no message has been collected up to that point.
 */
using System;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    public partial class OrdineProduzioneEntity : DocumentoCommonEntity
    {
        #region Validation -----------------------------------------------
        /// <summary>
        /// Errors are only added to messageList and never thrown. The caller decides from the
        /// list's contents whether the order is valid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so messageList may already hold entries. Those entries count
            // in the later IsEmpty test and can suppress the stricter detail rules.
            base.OnIsValid(messageList);

            // Only Added and Modified orders get the header and row checks. The detail checks
            // after the switch run for every state, including Deleted.
            switch (this.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    {

                        #region Proprietà principali del documento ---
                        if (string.IsNullOrWhiteSpace(ClasseOrdine))
                            messageList.Add(new MessageItem("Impostare la Classe Ordine", -1, "ClasseOrdine", MessageType.Error));

                        // Zero and negative quantities both fail, so the quantity to produce must
                        // be strictly positive.
                        if (QuantitaDaProdurre <= Decimal.Zero)
                            messageList.Add(new MessageItem("Impostare la Quantità da Produrre", -1, "QuantitaDaProdurre", MessageType.Error));

                        // The check runs only when header details exist and the product is tracked
                        // by lot, serial, variant or location. Example: QuantitaDaProdurre 10 with
                        // details of 4 and 5 gives a sum of 9, so the error is added. With no
                        // details the totals are not compared.
                        if ((DettagliMovimentazioneTesta.Count() > default(int)) && (GestitoLotti || GestitoMatricole || GestitoVarianti || Deposito_GestisceUbicazioni) &&
                             QuantitaDaProdurre != DettagliMovimentazioneTesta.Sum(a => a.QtaDettaglio))
                            messageList.Add(new MessageItem("La quantità da produrre del prodotto finito {0} è diversa dalla quantità dei dettagli", -1, MessageType.Error, ProdottoFinito));

                        // On an edit the blocking flag is compared with its loaded value, so it
                        // can never be changed through this entity.
                        if (this.EntityState == CardEntityState.Modified && BloccataDaChiusuraProduzioneOrigine != OldBloccataDaChiusuraProduzioneOrigine)
                            messageList.Add(new MessageItem("La proprietà BloccataDaChiusuraProduzioneOrigine del prodotto finito {0} non può essere modificata", -1, MessageType.Error, ProdottoFinito));

                        // While the order is blocked by the closure of its source, the quantity to
                        // produce must keep its loaded value.
                        if (this.EntityState == CardEntityState.Modified && BloccataDaChiusuraProduzioneOrigine && QuantitaDaProdurre != OldQuantitaDaProdurre)
                            messageList.Add(new MessageItem("La quantità da produrre del prodotto finito {0} non può essere modificata perché al documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, ProdottoFinito));

                        //Prelievo WIP
                        if (PrelievoWIP)
                        {
                            // When WIP picking is on, all four header settings are required. Each
                            // missing one adds its own error tied to its property name.
                            if (string.IsNullOrWhiteSpace(CausaleCaricoMPWIP))
                                messageList.Add(new MessageItem("Impostare la Causale di Carico Materiali per il Prelievo Materiali", -1, "CausaleCaricoMPWIP", MessageType.Error));

                            if (string.IsNullOrWhiteSpace(DepositoWIP))
                                messageList.Add(new MessageItem("Impostare il Deposito di Carico Materiali per il Prelievo Materiali", -1, "DepositoWIP", MessageType.Error));

                            if (string.IsNullOrWhiteSpace(CausaleScaricoVersamento))
                                messageList.Add(new MessageItem("Impostare la Causale di Scarico Materiali per il Versamento Materiali", -1, "CausaleScaricoVersamento", MessageType.Error));

                            if (string.IsNullOrWhiteSpace(CausaleScaricoPrelievoWIP))
                                messageList.Add(new MessageItem("Impostare la Causale di Scarico Materiali per il Prelievo Materiali", -1, "CausaleScaricoPrelievoWIP", MessageType.Error));

                        }
                        #endregion --------------------------------------

                        #region NumerazioneDocumentoEDI ----------------

                        // Without numbering information one error is added and no number check is
                        // attempted.
                        if (NumerazioneDocumentoEDI == null)
                            messageList.Add(new MessageItem("Impostare le informazioni riguardanti la Numerazione del Documento", -1, MessageType.Error));
                        else
                        {
                            // When the number is to be assigned or is already assigned, the
                            // numbering object validates it. Otherwise the number is cleared,
                            // unless the user changed it or numbering is manual. Validation
                            // therefore also modifies NumeroDocumento.
                            if (NumerazioneDaAssegnare || NumerazioneGiaAssegnata)
                                NumerazioneDocumentoEDI.CheckNumeroDocumento(messageList);
                            else
                                if (!base.NumeroDocumentoModificato && !NumerazioneDocumentoEDI.NumerazioneManuale)
                                NumeroDocumento = String.Empty;
                        }
                        #endregion --------------------------------------

                        #region Analitica ------------------------------
                        if (GeneraAnaliticaComPrelVers)
                        {

                            // An analytic movement cannot be generated without a valuation
                            // criterion.
                            if (TipoValorizzazioneAnalitica == TipoValorizzazioneAnalitica.Nessuno)
                                messageList.Add(new MessageItem("Impostare un criterio di valorizzazione per il movimento analitico", -1, MessageType.Error));

                            if (TipoValorizzazioneAnalitica == TipoValorizzazioneAnalitica.ValoreDistinta)
                            {
                                // With bill-of-materials valuation, at least one own or
                                // subcontract phase row must come from somewhere other than
                                // Magazzino. Other row types are ignored. If there are no such
                                // phase rows at all, the error is also added.
                                if (!RigheDocumento.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.FaseControLavoro || a.TipoFiglio == TipoRigaLegameDistintaBase.FasePropria).Any(a => a.TipoProvenienza != TipoProvenienza.Magazzino))
                                    messageList.Add(new MessageItem("Per generare il movimento analitico, almeno un legame deve avere provenienza diversa da Magazzino", -1, MessageType.Error));
                            }
                        }
                        #endregion --------------------------------------

                        // An empty link-row collection gives one error that cites IdDocumento, and
                        // none of the per-row rules run.
                        if (RigheDocumento.Count == default(int))
                        {
                            messageList.Add(new MessageItem("Mancano le righe dei Legami (IdDoc = {0})", -1, MessageType.Error, IdDocumento.ToString()));
                        }
                        else
                        {
                            // The rules are collected first and evaluated together by
                            // CheckValidationRules. Each Message receives the row and a position
                            // value, and the position fills the {0} placeholder.
                            RowValidations rowValidation = new RowValidations();

                            rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                            {
                                Predicate = a => a.TipoFiglio == TipoRigaLegameDistintaBase.NonValorizzato,
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Tipo Figlio", -1, MessageType.Error, pos)
                            });

                            // A Sequenza of zero counts as not set.
                            rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                            {
                                Predicate = a => a.Sequenza == default(int),
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Sequenza", -1, MessageType.Error, pos)
                            });


                            // CoefficenteSfrido rows are the only link rows that need no article
                            // code.
                            rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                            {
                                Predicate = a => string.IsNullOrWhiteSpace(a.Articolo) && a.TipoFiglio != TipoRigaLegameDistintaBase.CoefficenteSfrido,
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice Articolo", -1, MessageType.Error, pos)
                            });

                            // Both CoefficenteSfrido and FaseEsterna rows are exempt from the
                            // unit-of-measure requirement.
                            rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                            {
                                Predicate = a => string.IsNullOrWhiteSpace(a.UnitaMisura) && (a.TipoFiglio != TipoRigaLegameDistintaBase.CoefficenteSfrido && a.TipoFiglio != TipoRigaLegameDistintaBase.FaseEsterna),
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Codice Unità di Misura", -1, MessageType.Error, pos)
                            });

                            // Every row except CoefficenteSfrido needs a strictly positive
                            // quantity.
                            rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                            {
                                Predicate = a => a.Quantita <= Decimal.Zero && a.TipoFiglio != TipoRigaLegameDistintaBase.CoefficenteSfrido,
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una Quantità maggiore di zero", -1, MessageType.Error, pos)
                            });

                            // Serial-tracked phase rows cannot carry scrap, so any nonzero
                            // percentage, positive or negative, fails.
                            rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                            {
                                Predicate = a => (a.TipoFiglio == TipoRigaLegameDistintaBase.FaseControLavoro || a.TipoFiglio == TipoRigaLegameDistintaBase.FasePropria) && a.PercentualeSfrido != Decimal.Zero && a.GestitoMatricole == true,
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Percentuale Sfrido a 0, l'elemento è gestito a matricole e non può gestire lo sfrido", -1, MessageType.Error, pos)
                            });

                            //Prelievo WIP
                            if (PrelievoWIP)
                            {
                                // These WIP rules apply only to own and subcontract phase rows.
                                // Loading cause and loading depot are required on every such row.
                                rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                                {
                                    Predicate = a => string.IsNullOrWhiteSpace(a.Causale1) && (a.TipoFiglio == TipoRigaLegameDistintaBase.FasePropria || a.TipoFiglio == TipoRigaLegameDistintaBase.FaseControLavoro),
                                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Causale di Carico Materiali per il Prelievo Materiali", -1, MessageType.Error, pos)
                                });

                                rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                                {
                                    Predicate = a => string.IsNullOrWhiteSpace(a.Deposito1) && (a.TipoFiglio == TipoRigaLegameDistintaBase.FasePropria || a.TipoFiglio == TipoRigaLegameDistintaBase.FaseControLavoro),
                                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Deposito di Carico Materiali per il Prelievo Materiali", -1, MessageType.Error, pos)
                                });

                                // The unloading cause and depot are waived for rows flagged
                                // RigaAutomaticaPicking.
                                rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                                {
                                    Predicate = a => string.IsNullOrWhiteSpace(a.Causale2) && (a.TipoFiglio == TipoRigaLegameDistintaBase.FasePropria || a.TipoFiglio == TipoRigaLegameDistintaBase.FaseControLavoro) && !a.RigaAutomaticaPicking,
                                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Causale di Scarico Materiali per il Prelievo Materiali", -1, MessageType.Error, pos)
                                });

                                rowValidation.Add(new RowValidation<RigaLegamiDocumentoOrdineProduzione>
                                {
                                    Predicate = a => string.IsNullOrWhiteSpace(a.Deposito2) && (a.TipoFiglio == TipoRigaLegameDistintaBase.FasePropria || a.TipoFiglio == TipoRigaLegameDistintaBase.FaseControLavoro) && !a.RigaAutomaticaPicking,
                                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Deposito di Scarico Materiali per il Prelievo Materiali", -1, MessageType.Error, pos)
                                });
                            }
                            // Runs every collected link-row rule, including the WIP rules when
                            // they were added.
                            RigheDocumento.CheckValidationRules(rowValidation, messageList);
                        }

                        // Phase rows are optional. When none exist, neither the phase rules nor
                        // the GeneraDettagli check runs.
                        if (RigheFasi.Count != default(int))
                        {
                            RowValidations rowValidationRigheFasi = new RowValidations();

                            rowValidationRigheFasi.Add(new RowValidation<RigaFaseOrdineProduzione>
                            {
                                Predicate = a => a.TipoRiga == TipoFaseProduzione.Nessuno,
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Tipo Fase", -1, MessageType.Error, pos)
                            });

                            // As with link rows, a Sequenza of zero means it was not set.
                            rowValidationRigheFasi.Add(new RowValidation<RigaFaseOrdineProduzione>
                            {
                                Predicate = a => a.Sequenza == default(int),
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Sequenza", -1, MessageType.Error, pos)
                            });

                            rowValidationRigheFasi.Add(new RowValidation<RigaFaseOrdineProduzione>
                            {
                                Predicate = a => string.IsNullOrWhiteSpace(a.CodiceFase),
                                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice Fase", -1, MessageType.Error, pos)
                            });
                            //Priorità alla gestione CDL Parzializzati e Interni rispetto al dettaglio sulle fasi
                            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione) && GetRigheFasi().Count > 0)
                            {
                                // At most one phase may have GeneraDettagli set. Two or more such
                                // phases add a single error for the whole order, not one per row.
                                if (GetRigheFasi<RigaFaseOrdineProduzione>().Where(a => a.GeneraDettagli == true).Count() > 1)
                                {
                                    messageList.Add(new MessageItem("E' stata inserita più di una fase interna con l'opzione Genera Dettagli di Movimentazione all'Avanzamento. Controllare la colonna Genera Dettagli", -1, MessageType.Error));
                                }
                            }
                            // The phase rules run here, after the GeneraDettagli count has been
                            // checked.
                            RigheFasi.CheckValidationRules(rowValidationRigheFasi, messageList);
                        }
                    } break;
                // A deleted order has no checks inside the switch, but it still goes through the
                // detail checks below.
                case CardEntityState.Deleted:
                    {
                    }
                    break;
            }

            // The base field is replaced with only the detail rows whose QuantitaDettaglio is
            // above zero. Rows with zero or negative quantity drop out of every check below, and
            // the field keeps this filtered list after validation.
            base.righeDettagliateTesta = (from a in GetRigheDettagliateTesta() where a.QuantitaDettaglio > 0M select a).ToList();

            // One rule set builds up across the steps below. Rules added inside the
            // mandatory-details block stay in it and are evaluated again by the final
            // CheckValidationRules call, together with the serial quantity rule.
            RowValidationsDettagli rowValidationDettagliTesta = new RowValidationsDettagli();

            if (DettagliMovimentazioneObbligatoriTestaOP)
            {
                // The cause or depot is missing on a row that is tracked by details or variants,
                // or whose depot requires locations (GestisceUbicazioni set, UbicazioniFacoltative
                // not set).
                rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                {
                    Predicate = a => (string.IsNullOrWhiteSpace(a.Causale1) || string.IsNullOrWhiteSpace(a.Deposito1) == true) && (a.GestitoDettagli || a.GestitoVarianti || ((a.Deposito1_GestisceUbicazioni && !a.Deposito1_UbicazioniFacoltative) || (a.Deposito2_GestisceUbicazioni && !a.Deposito2_UbicazioniFacoltative))),
                    Message = (row) => new MessageItem("Impostare sulla riga {0} causale e deposito", -1, MessageType.Error, row.NumeroRiga.ToString())
                });

                // The first pass checks only causes and depots, because the rules that follow
                // depend on those values.
                CheckValidationRules(rowValidationDettagliTesta, messageList, base.righeDettagliateTesta);

                // These rules are added only when no error has been collected from the base class,
                // the header, the rows or the first pass. Detail-level errors therefore appear
                // once everything else is valid.
                if (messageList.IsEmpty)
                {
                    // This fails for a depot-to-depot movement of a detail-tracked, non-invoiced
                    // row that has neither a lot nor a serial.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => a.Causale1_MovimentoDaDepositoADeposito == true && /*Artic. Gen.*/ a.GestitoDettagli == true && !a.DaFatturare && /*Artic. Gen.*/ a.IdLotto == 0 && a.IdMatricola == 0,
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito i dettagli", -1, MessageType.Error)
                    });

                    // Requires lot details on a lot-tracked row that has no movement detail number
                    // and no automatic lot loading, when its cause's available-quantity sign is
                    // Negativo.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => a.GestitoLotti == true && a.NrDettaglioMovimentazione == default(decimal) && !a.DaFatturare && !a.LottiCaricoAutomatico && a.Causale1_FlagQtaDisponibile == Segno.Negativo,
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito i dettagli", -1, MessageType.Error)
                    });

                    // This is the serial-number counterpart of the lot rule above, with automatic
                    // serial loading as the exemption.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => a.GestitoMatricole == true && a.NrDettaglioMovimentazione == default(decimal) && !a.DaFatturare && !a.MatricoleCaricoAutomatico && a.Causale1_FlagQtaDisponibile == Segno.Negativo,
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito i dettagli", -1, MessageType.Error)
                    });

                    // A detail number exists but neither a lot id nor a lot code is set. The
                    // message names Deposito1 when NrDettaglio is 0 or 1, and Deposito2 otherwise.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => a.GestitoLotti == true && a.NrDettaglioMovimentazione != default(decimal) && !a.DaFatturare && !a.LottiCaricoAutomatico && a.IdLotto == default(int) && string.IsNullOrWhiteSpace(a.Lotto) && a.Causale1_FlagQtaDisponibile == Segno.Negativo,
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito il lotto dell'articolo {0} relativo al dettaglio {1} nel deposito {2}", -1, MessageType.Error, row.Articolo, row.NrDettaglioMovimentazione == default(int) ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                    });

                    // Applies the same logic as the lot rule above, but to serials, with the
                    // serial id and serial text both empty.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => a.GestitoMatricole == true && a.NrDettaglioMovimentazione != default(decimal) && !a.DaFatturare && !a.MatricoleCaricoAutomatico && a.IdMatricola == default(int) && string.IsNullOrWhiteSpace(a.Matricola) && a.Causale1_FlagQtaDisponibile == Segno.Negativo,
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito la matricola dell'articolo {0} relativo al dettaglio {1} nel deposito {2}", -1, MessageType.Error, row.Articolo, row.NrDettaglioMovimentazione == default(int) ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                    });

                    // A row that is not detail-tracked and has no detail number still needs
                    // coordinates when Deposito1 requires locations and the cause is not
                    // value-only.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => !a.GestitoDettagli && a.NrDettaglioMovimentazione == default && !a.Causale1_MovimentoAValore && !a.DaFatturare &&
                                          a.Deposito1_GestisceUbicazioni == true && a.Deposito1_UbicazioniFacoltative == false,
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito le coordinate", -1, MessageType.Error)
                    });

                    // For NumeroVarianti n from 1 to 5, any of the first n variant ids left at
                    // zero fails. Example: NumeroVarianti 2, IdVariante1 7, IdVariante2 0 gives an
                    // error. Counts outside 1 to 5 never fail.
                    rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                    {
                        Predicate = a => a.GestitoVarianti && ((a.NumeroVarianti == 1 && a.IdVariante1 == default(int)) || /*case 2*/
                                                    (a.NumeroVarianti == 2 && (a.IdVariante1 == default(int) || a.IdVariante2 == default(int))) || /*case 3*/
                                                    (a.NumeroVarianti == 3 && (a.IdVariante1 == default(int) || a.IdVariante2 == default(int) || a.IdVariante3 == default(int))) || /*case 4*/
                                                    (a.NumeroVarianti == 4 && (a.IdVariante1 == default(int) || a.IdVariante2 == default(int) || a.IdVariante3 == default(int) || a.IdVariante4 == default(int))) || /*case 5*/
                                                    (a.NumeroVarianti == 5 && (a.IdVariante1 == default(int) || a.IdVariante2 == default(int) || a.IdVariante3 == default(int) || a.IdVariante4 == default(int) || a.IdVariante5 == default(int)))),
                        Message = (row) => new MessageItem("Impostare sul Prodotto Finito le varianti", -1, MessageType.Error)
                    });
                }
            }

            // This rule is added whether or not details are mandatory. A serial-tracked detail
            // must have a base quantity between 0 and 1 inclusive, unless the order comes from a
            // conversion. Example: 2 fails while 1 passes.
            rowValidationDettagliTesta.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
            {
                Predicate = a => a.GestitoMatricole && (a.QuantitaDettaglioBase < 0M || a.QuantitaDettaglioBase > 1M) && a.NrDettaglioMovimentazione != 0 && !base.DaConversione,
                Message = (row) => new MessageItem("La quantità base della matricola {0} al deposito {1} del Prodotto Finito {2} relative al dettaglio {3} non è unitaria", -1, MessageType.Error, row.Matricola, row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString())
            });

            // Evaluates every rule collected so far, including the serial quantity rule, against
            // the filtered detail rows.
            CheckValidationRules(rowValidationDettagliTesta, messageList, base.righeDettagliateTesta);

            // Checks the filtered rows for consistency with one another.
            CheckCongruenzaDettagliTesta(base.righeDettagliateTesta, messageList, true);

            // Rows on side 1 with a serial id and nonzero quantity are grouped by (IdRiga,
            // IdMatricola) and their quantities summed. A total above 1 with IdMatricola above -1
            // is a duplicate. Example: the same serial on two entries of one IdRiga, each with
            // quantity 1, sums to 2 and is reported.
            foreach (var a in (from a in righeDettagliateTesta where (a.NrDettaglio == 1 && a.IdMatricola != 0 && a.QuantitaDettaglio != 0M) group a by new { a.IdRiga, a.IdMatricola } into b select new RigaDocumentoDettagliata { Articolo = b.First().Articolo, IdMatricola = b.First().IdMatricola, Matricola = b.First().Matricola, QuantitaDettaglio = b.Sum(c => c.QuantitaDettaglio) }).Where(d => d.QuantitaDettaglio > 1M && d.IdMatricola > -1))
                messageList.Add(new MessageItem("La matricola {0} del Prodotto Finito {1} è duplicata", -1, MessageType.Error, a.Matricola, a.Articolo));

            // Repeats the duplicate check for side 2 rows. Side 1 and side 2 are summed
            // separately, so the same serial on both sides is not combined.
            foreach (var a in (from a in righeDettagliateTesta where (a.NrDettaglio == 2 && a.IdMatricola != 0 && a.QuantitaDettaglio != 0M) group a by new { a.IdRiga, a.IdMatricola } into b select new RigaDocumentoDettagliata { Articolo = b.First().Articolo, IdMatricola = b.First().IdMatricola, Matricola = b.First().Matricola, QuantitaDettaglio = b.Sum(c => c.QuantitaDettaglio) }).Where(d => d.QuantitaDettaglio > 1M && d.IdMatricola > -1))
                messageList.Add(new MessageItem("La matricola {0} del Prodotto Finito {1} è duplicata", -1, MessageType.Error, a.Matricola, a.Articolo));

        }

        #endregion ------------------------------------------------------
    }
}
