/*
 * Validates an operational document before it is saved, but only when the entity is new or
 * modified, and appends one error message per problem to the given MessageList instead of
 * throwing. Header checks run first and add messages straight away. Per-row checks are gathered as
 * predicates in a RowValidations set, where each predicate returns true for a row that is in
 * error. Which predicates join the set depends on company settings, licensed modules, the document
 * type and the warehouse reason. The set is evaluated over the rows in one pass, followed by the
 * base class checks, detail-row checks and a duplicate check on transport services. Validation
 * also changes state: it may clear NumeroDocumento and it rebuilds CastellettoIvaCheckEDI when the
 * VAT summary is manual.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        /// <summary>
        /// Adds messages and never returns a result, so a caller learns whether the document is
        /// valid only by inspecting messageList afterwards.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // For any other state, such as an unchanged entity, the method returns before any
            // check, so base.OnIsValid and the detail checks are skipped too.
            if (EntityState != CardEntityState.Added && EntityState != CardEntityState.Modified)
            {
                return;
            }

            //Testate
            if (DBHelper.IsNullDate(this.DataRegistrazione) && !this.Provvisoria)
            {
                // A provisional document (Provvisoria) may be saved without a registration date;
                // every other document needs one.
                messageList.Add(new MessageItem("La data di registrazione è un dato obbligatorio", -1, "DataRegistrazione", MessageType.Error));
            }

            // Runs even when the registration date is empty, comparing the document date against
            // whatever value DataRegistrazione holds.
            if (this.DataDocumento > DataRegistrazione)
            {
                messageList.Add(new MessageItem("La data del documento non è compatibile con la data di registrazione", -1, "DataDocumento", MessageType.Error));
            }

            // IdAnagrafica 0 means no party is set; documents of type LettoreOttico are exempt
            // from this check.
            if (IdAnagrafica == 0 && TipoDocumento != TipologiaDocumento.LettoreOttico)
            {
                // Tax office, other address and third-party liquidator parties may be left empty,
                // and any TipologiaAnagrafica not listed in the switch adds no message either;
                // only customer, supplier and lead need a party.
                switch (this.TipologiaAnagrafica)
                {
                    case TipoAnagrafica.UfficioIVA:
                    case TipoAnagrafica.AltroIndirizzo:
                    case TipoAnagrafica.TerziLiquidatori:
                        break;
                    case TipoAnagrafica.Cliente:
                        messageList.Add(new MessageItem("Il cliente è un dato obbligatorio", -1, "IdAnagrafica", MessageType.Error));
                        break;
                    case TipoAnagrafica.Fornitore:
                        messageList.Add(new MessageItem("Il fornitore è un dato obbligatorio", -1, "IdAnagrafica", MessageType.Error));
                        break;
                    case TipoAnagrafica.Lead:
                        messageList.Add(new MessageItem("Il leads è un dato obbligatorio", -1, "IdAnagrafica", MessageType.Error));
                        break;
                }
            }

            // A non-zero stamp expense needs the VAT rate for stamps in the company settings; the
            // message has no field name because the fix is made in the settings, not on the
            // document.
            if (CodaDocumento.SpeseBolli != 0 &&
                string.IsNullOrEmpty(Impostazioni.AliquotaIvaSpeseBolli))
            {
                messageList.Add(new MessageItem("Impostare l'aliquota iva per le spese bolli nei parametri azienda", -1, MessageType.Error));
            }

            if (string.IsNullOrWhiteSpace(Divisa))
            {
                messageList.Add(new MessageItem("Impostare la divisa del documento", -1, "CodDivisa", MessageType.Error));
            }

            // The payment condition is required only when due dates are generated automatically,
            // so it is skipped when GeneraScadenze is off or ScadenzeManuali is on.
            if (GeneraScadenze && !ScadenzeManuali && string.IsNullOrWhiteSpace(CondizionePagamento))
            {
                messageList.Add(new MessageItem("Impostare la condizione di pagamento", -1, "CondizionePagamento", MessageType.Error));
            }

            if (TipoScadenzaCollegata == TipoRata.ScadenzeEntryBuilder)
            {
                // Discounts and down payments are checked in both amount forms (plain and VB); any
                // non-zero one blocks the save, and the message is attached to the Acconto field.
                if (Abbuono != 0 ||
                    AbbuonoVB != 0 ||
                    Acconto != 0 ||
                    AccontoVB != 0)
                {
                    messageList.Add(new MessageItem("Non è possibile inserire un abbuono o un acconto in un documento con scadenze manuali", -1, "Acconto", MessageType.Error));
                }
            }

            // Only these four invoice types are checked here; an accompanying invoice also moves
            // goods, so it needs a warehouse reason and a depot.
            if (TipoDocumento == TipologiaDocumento.Fattura ||
                TipoDocumento == TipologiaDocumento.Fattura_Reso ||
                TipoDocumento == TipologiaDocumento.FatturaEmessa ||
                TipoDocumento == TipologiaDocumento.Fattura_Vendita_Reso)
            {
                if (Accompagnatoria)
                {
                    if (string.IsNullOrWhiteSpace(CausaleMagazzino))
                    {
                        messageList.Add(new MessageItem("E' stato selezionato il flag accompagnatoria ma non è stata indicata la causale di magazzino", -1, "Causale", MessageType.Error));
                    }

                    if (string.IsNullOrWhiteSpace(Deposito))
                    {
                        messageList.Add(new MessageItem("E' stato selezionato il flag accompagnatoria ma non è stato indicato il deposito", -1, "Deposito", MessageType.Error));
                    }
                }
            }

            // The exchange rate matters only when the document is posted, moves stock or is
            // numbered; a draft saved with none of these options may keep Fixing at 0.
            if (OpzioniDocumento.RegistraDocumento ||
                OpzioniDocumento.RegistraMagazzino ||
                OpzioniDocumento.NumeraDocumento)
            {
                // Example: a document in the base currency with Fixing 0 passes, while the same
                // document in another currency with Fixing 0 gets the error.
                if (Fixing == 0 && Divisa != ValutaBase.Divisa)
                {
                    messageList.Add(new MessageItem("Il cambio inserito non può essere uguale a 0", -1,
                        "Fixing", MessageType.Error));
                }
            }

            // Requires the warehouse module licence as well as the option. An accompanying invoice
            // with no reason or depot can also fail the earlier check, giving two messages for the
            // same empty value under different field names.
            if (OpzioniDocumento.RegistraMagazzino && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                if (string.IsNullOrWhiteSpace(CausaleMagazzino))
                {
                    messageList.Add(new MessageItem("Impostare la causale di magazzino", -1, "CausaleMagazzino1", MessageType.Error));
                }
                if (string.IsNullOrWhiteSpace(Deposito))
                {
                    messageList.Add(new MessageItem("Impostare il deposito", -1, "Desposito1", MessageType.Error));
                }
            }

            if (OpzioniDocumento.RegistraDocumento || this.OpzioniDocumento.NumeraDocumento)
            {
                // Note rows and rows of type Nessuno do not count; example: a document with two
                // note rows has Count 2 for all rows but 0 for the filtered ones, so it cannot be
                // numbered or posted.
                if (GetRigheDocumento().Count == 0 || this.GetRigheDocumento<RigaDocumentoOperativo>().Count(a => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Nessuno) == 0)
                {
                    messageList.Add(new MessageItem("Non è possibile numerare il documento in quanto non sono presenti righe. Salvare il documento senza numerarlo o aggiungere almeno una riga che non sia una nota.", -1, MessageType.Error));
                }
            }


            //Geestione numerazione documento
            //NumerazioneEDI non dovrebbe essere null
            if (NumerazioneDocumentoEDI == null)
            {
                // A missing numbering object is reported once, and none of the numbering checks in
                // the else branch run.
                messageList.Add(new MessageItem("Impostare le informazioni riguardanti la Numerazione del Documento", -1, MessageType.Error));
            }
            else
            {
                // With manual numbering the user must type the number, unless the document is
                // provisional.
                if (OpzioniDocumento.NumeraDocumento && NumerazioneDocumentoEDI.NumerazioneManuale && string.IsNullOrWhiteSpace(this.NumeroDocumento) && !Provvisoria)
                {
                    messageList.Add(new MessageItem("Impostare il numero documento", -1, "NumeroDocumento", MessageType.Error));
                }
                // When a number is to be assigned or already is, the numbering object checks it
                // and adds its own messages to the same list.
                if (NumerazioneDaAssegnare || NumerazioneGiaAssegnata)
                {
                    //Controllo NumerazioneDocumentoEDI
                    NumerazioneDocumentoEDI.CheckNumeroDocumento(messageList);
                }
                else if (!NumeroDocumentoModificato && !NumerazioneDocumentoEDI.NumerazioneManuale)
                {
                    // A number neither assigned, edited by hand nor set by manual numbering is
                    // cleared, so validation changes the entity as well as checking it.
                    this.NumeroDocumento = string.Empty;
                }
            }

            // The Intrastat reason is required only with the Intrastat licence, the Intrastat flag
            // on, NoIntraBis off, and one of the same four invoice types checked above.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
            {
                if (Intrastat && !NoIntraBis)
                {
                    if (TipoDocumento == TipologiaDocumento.Fattura ||
                    TipoDocumento == TipologiaDocumento.Fattura_Reso ||
                    TipoDocumento == TipologiaDocumento.FatturaEmessa ||
                    TipoDocumento == TipologiaDocumento.Fattura_Vendita_Reso)
                    {
                        if (string.IsNullOrWhiteSpace(CausaleIntrastat))
                        {
                            messageList.Add(new MessageItem("Impostare la causale Intrastat", -1, "CausaleIntrastat", MessageType.Error));
                        }
                    }
                }
            }

            // Only a manual VAT summary is cross-checked; an automatic one is not compared here.
            if (CastellettoIvaEDI.CastellettoManuale)
            {
                // The check copy is rebuilt on each validation from the manual summary, and its
                // two calculation flags are then set to match, so the totals are recalculated
                // under the same modes as the manual one.
                CastellettoIvaCheckEDI = CastellettoIvaEDI.Clone();
                CastellettoIvaCheckEDI.CalcoliSuImponibile = CastellettoIvaEDI.CalcoliSuImponibile;
                CastellettoIvaCheckEDI.QuadraImpostaInValuta = CastellettoIvaEDI.QuadraImpostaInValuta;
                this.CalcolaTotali(true);

                // Taxable and non-taxable totals are summed on each side before comparing.
                // Example: manual 1000 + 200 against recalculated 1000 + 150 gives 1200 against
                // 1150, so the error is added. A different split with the same sum passes.
                if ((CastellettoIvaCheckEDI.TotaleImponibile + CastellettoIvaCheckEDI.TotaleNonImponibile) != (CastellettoIvaEDI.TotaleImponibile + CastellettoIvaEDI.TotaleNonImponibile))
                {
                    messageList.Add(new MessageItem("Il totale imponibile del castelletto è diverso da quello del documento", -1, MessageType.Error));
                }
            }

            //Righe
            RowValidations rule = new RowValidations();
            // Flags any row whose type lies outside the numeric range from Articolo to
            // RigaNoRelazioneArticolo, so the check depends on the numeric order of the enum
            // members.
            rule.Add(
                new RowValidation<RigaDocumentoOperativo>()
                {
                    Predicate = a => a.TipoRiga < TipoRigaDocumento.Articolo || a.TipoRiga > TipoRigaDocumento.RigaNoRelazioneArticolo,
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il tipo riga", -1, MessageType.Error, pos)
                }
            );
            // Item, free-gift and withholding rows need an item code; a description alone is not
            // enough for them.
            rule.Add(
                new RowValidation<RigaDocumentoOperativo>()
                {
                    Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.RigaRitenutaAcconto) && string.IsNullOrWhiteSpace(a.Articolo),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare codice articolo.", -1, MessageType.Error, pos)
                }
            );
            // Unlike item rows, a service row passes with either a code or a description.
            rule.Add(
                new RowValidation<RigaDocumentoOperativo>()
                {
                    Predicate = a => a.TipoRiga == TipoRigaDocumento.Servizio && string.IsNullOrWhiteSpace(a.Articolo) && string.IsNullOrWhiteSpace(a.Descrizione),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice o la descrizione del servizio.", -1, MessageType.Error, pos)
                }
            );
            rule.Add(
                new RowValidation<RigaDocumentoOperativo>()
                {
                    Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio) && string.IsNullOrWhiteSpace(a.UnitaMisura),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare l'unità di misura", -1, MessageType.Error, pos)
                }
            );
            // Zero counts as an error here as well as negative values; rows of other types, such
            // as notes, are not checked for quantity.
            rule.Add(
                new RowValidation<RigaDocumentoOperativo>()
                {
                    Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.Servizio || a.TipoRiga == TipoRigaDocumento.RigaRitenutaAcconto || a.TipoRiga == TipoRigaDocumento.Bollo) && a.Quantita <= 0,
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare una quantità maggiore di zero.", -1, MessageType.Error, pos)
                }
            );
            // Negative unit values on item and gift rows are rejected only when the company
            // setting enables this check; otherwise they are allowed.
            if (Impostazioni.ControlliValoreUnitarioRigaMinoreZero)
            {
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio) && a.ValoreUnitario < 0,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Il valore unitario è minore di zero, impostare un valore valido.", -1, MessageType.Error, pos)
                    }
                );
            }
            // Both row checks below depend on the CheckCodiceIvaConto property; the account check
            // also needs the accounting module licence.
            if (ProprietaEDI.CheckCodiceIvaConto)
            {
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && string.IsNullOrWhiteSpace(a.Iva),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il codice iva.", -1, MessageType.Error, pos)
                    }
                );
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    rule.Add(
                        new RowValidation<RigaDocumentoOperativo>()
                        {
                            Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && string.IsNullOrWhiteSpace(a.ContoContabile),
                            Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la contropartita", -1, MessageType.Error, pos)
                        }
                    );
                }
            }

            // All warehouse row rules are added only when the document header has a warehouse
            // reason; without one, rows are not checked for reasons or depots at all.
            if (!string.IsNullOrWhiteSpace(CausaleMagazzino))
            {
                // Order documents skip the main reason and source depot checks on rows, but the
                // transfer-related rules after this block still apply to them.
                if (TipoDocumento != TipologiaDocumento.OrdineDaCliente && TipoDocumento != TipologiaDocumento.OrdineAFornitore &&
                    TipoDocumento != TipologiaDocumento.OrdinePublicoCliente && TipoDocumento != TipologiaDocumento.OrdinePublicoFornitore && 
                    TipoDocumento != TipologiaDocumento.OrdineAvanzato)
                {
                    // Only rows that are warehouse rows (IsRigaDiMagazzino) and are not notes,
                    // services, withholding or stamp rows need a main reason.
                    rule.Add(
                        new RowValidation<RigaDocumentoOperativo>()
                        {
                            Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Servizio && a.TipoRiga != TipoRigaDocumento.RigaRitenutaAcconto && a.TipoRiga != TipoRigaDocumento.Bollo &&
                                string.IsNullOrWhiteSpace(a.Causale1) && a.IsRigaDiMagazzino,
                            Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la causale principale", -1, MessageType.Error, pos)
                        }
                    );
                    rule.Add(
                        new RowValidation<RigaDocumentoOperativo>()
                        {
                            Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Servizio && a.TipoRiga != TipoRigaDocumento.RigaRitenutaAcconto && a.TipoRiga != TipoRigaDocumento.Bollo &&
                                string.IsNullOrWhiteSpace(a.Deposito1) && a.IsRigaDiMagazzino,
                            Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il deposito di partenza", -1, MessageType.Error, pos)
                        }
                    );
                }
                // For item, gift and linked rows whose first reason moves stock from one depot to
                // another, the second reason must be set; all other rows return false and pass.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a =>
                            {
                                if (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.Collegato)
                                {
                                    if (a.Causale1_MovimentoDaDepositoADeposito)
                                    {
                                        return string.IsNullOrWhiteSpace(a.Causale2);
                                    }
                                }
                                return false;
                            },
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Seconda Causale di Magazzino", -1, MessageType.Error, pos)
                    }
                );
                // Same condition as the previous rule, applied to the destination depot
                // (Deposito2).
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a =>
                            {
                                if (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.Collegato)
                                {
                                    if (a.Causale1_MovimentoDaDepositoADeposito)
                                    {
                                        return string.IsNullOrWhiteSpace(a.Deposito2);
                                    }
                                }
                                return false;
                            },
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Secondo Deposito", -1, MessageType.Error, pos)
                    }
                );
                // A second reason that is itself a depot-to-depot move is rejected, so a transfer
                // cannot be chained through a second transfer.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a =>
                        {
                            if (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.Collegato)
                            {
                                if (a.Causale2_MovimentoDaDepositoADeposito)
                                {
                                    return !string.IsNullOrWhiteSpace(a.Causale2);
                                }
                            }
                            return false;
                        },
                        Message = (row, pos) => new MessageItem("Riga: {0} - La Seconda Causale di Magazzino non può essere di Movimento da Deposito a Deposito", -1, MessageType.Error, pos)
                    }
                );
                // In a transfer the two reasons must act on available stock in different ways;
                // equal signs, including both Nessuno, are flagged.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a =>
                        {
                            if (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.Collegato)
                            {
                                if (a.Causale1_MovimentoDaDepositoADeposito)
                                {
                                    return a.Causale1_FlagQtaDisponibile == a.Causale2_FlagQtaDisponibile;
                                }
                            }
                            return false;
                        },
                        Message = (row, pos) => new MessageItem("Riga: {0} - L'azione sul Disponibile delle Causali di Magazzino non può essere uguali", -1, MessageType.Error, pos)
                    }
                );
                // Skips value-only movements. For a non-transfer, the first reason's sign must not
                // be Nessuno. For a transfer it is flagged only when the signs differ and the
                // first is Nessuno; if both are Nessuno the previous rule reports it instead.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => !string.IsNullOrWhiteSpace(a.Causale1) && !a.Causale1_MovimentoAValore && (!a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_FlagQtaDisponibile == Segno.Nessuno || a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_FlagQtaDisponibile != a.Causale2_FlagQtaDisponibile && a.Causale1_FlagQtaDisponibile == Segno.Nessuno),
                        Message = (row, pos) => new MessageItem("Riga: {0} - L'azione sul Disponibile della Prima Causale di Magazzino deve sommare o sottrarre", -1, MessageType.Error, pos)
                    }
                );
                // Mirror of the previous rule for the second reason: a transfer whose signs differ
                // with the second sign Nessuno is flagged.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => !string.IsNullOrWhiteSpace(a.Causale2) && (a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_FlagQtaDisponibile != a.Causale2_FlagQtaDisponibile && a.Causale2_FlagQtaDisponibile == Segno.Nessuno),
                        Message = (row, pos) => new MessageItem("Riga: {0} - L'azione sul Disponibile della Seconda Causale di Magazzino deve sommare o sottrarre", -1, MessageType.Error, pos)
                    }
                );
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                // Accrual and deferral rows need both competence dates or neither; this rule
                // catches a start date with no end date and the next one the reverse.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => a.TipoRigaRateiRisconti && !DBHelper.IsNullDate(a.DataInizioRateiRisconti) && DBHelper.IsNullDate(a.DataFineRateiRisconti),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Non è stata definita la data di fine competenza ratei/risconti", -1, MessageType.Error, pos)
                    }
                );
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => a.TipoRigaRateiRisconti && DBHelper.IsNullDate(a.DataInizioRateiRisconti) && !DBHelper.IsNullDate(a.DataFineRateiRisconti),
                        Message = (row, pos) => new MessageItem("Riga: {0} - Non è stata definita la data di inizio competenza ratei/risconti", -1, MessageType.Error, pos)
                    }
                );
            }
            // Same condition as the discount and down payment check above; here it forbids
            // free-gift rows.
            if (TipoScadenzaCollegata == TipoRata.ScadenzeEntryBuilder)
            {
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => a.TipoRiga == TipoRigaDocumento.Omaggio,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Non è possibile inserire delle righe omaggio in un documento con scadenze manuali o chiusure", -1, MessageType.Error, pos)
                    }
                );
            }
            if (Impostazioni.AbilitaFattoreConversioneVariabile)
            {
                // With a variable conversion factor, every row except notes and stamp rows needs a
                // factor greater than zero.
                rule.Add(
                    new RowValidation<RigaDocumentoOperativo>()
                    {
                        Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && a.TipoRiga != TipoRigaDocumento.Bollo && a.FattoreConversione <= 0,
                        Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il fattore di conversione", -1, MessageType.Error, pos)
                    }
                );
            }

            if (!string.IsNullOrWhiteSpace(CodaDocumento.OraTrasporto))
            {
                string[] orario = new string[2];
                // Splits on ':' only. Example: "08:30" gives ore 8 and minuti 30 and passes,
                // "8.30" yields one part and fails, "12:75" fails on minutes, and "10:30:15"
                // passes because only the first two parts are read.
                orario = CodaDocumento.OraTrasporto.Split(':');
                if (orario.Length > 1)
                {
                    int ore, minuti;
                    if (!int.TryParse(orario[0], out ore) || !int.TryParse(orario[1], out minuti) ||
                    ore > 24 || minuti > 59 || minuti < 0 || ore < 0)
                    {
                        // This message uses a different constructor from the other messages: it
                        // passes the transport time text as its third argument and sets no
                        // MessageType.
                        messageList.Add(new MessageItem("Il formato dell'Ora Trasporto risulta errato", -1, CodaDocumento.OraTrasporto));
                    }
                }
                else
                    messageList.Add(new MessageItem("Il formato dell'Ora Trasporto risulta errato", -1, CodaDocumento.OraTrasporto));
            }

            // This receives the rule set before the rows are checked by CheckValidationRules, so anything it adds
            // is evaluated in the same pass as the rules above.
            CheckImportoSconto(rule);

            // Rows are read as RigaDocumentoOperativo and every rule added above, including those
            // added by CheckImportoSconto, is applied to them with messages going to the same
            // list.
            this.GetRigheDocumento<RigaDocumentoOperativo>().CheckValidationRules(rule, messageList);

            // The base class checks run after the row checks, so their messages come after the row
            // messages in the list.
            base.OnIsValid(messageList);

            //Controllo sui dettagli
            if (Impostazioni.DettagliMovimentazioneObbligatori)
            {
                // Because && binds tighter than ||, details are checked for any document that is
                // not one of these nine invoice types, or for any accompanying one. Example: a
                // plain Fattura is skipped, while an accompanying Fattura or an order is checked.
                if (TipoDocumento != TipologiaDocumento.Fattura &&
                    TipoDocumento != TipologiaDocumento.Fattura_Import &&
                    TipoDocumento != TipologiaDocumento.Fattura_Reso &&
                    TipoDocumento != TipologiaDocumento.Fattura_Reso_Import &&
                    TipoDocumento != TipologiaDocumento.FatturaDifferita &&
                    TipoDocumento != TipologiaDocumento.FatturaEmessa &&
                    TipoDocumento != TipologiaDocumento.Fattura_Vendita_Import &&
                    TipoDocumento != TipologiaDocumento.Fattura_Vendita_Reso &&
                    TipoDocumento != TipologiaDocumento.Fattura_Vendita_Reso_Import ||
                    Accompagnatoria)
                {
                    var ruleDetails = new RowValidationsDettagli();
                    // Rows tracked by serial numbers or lots need a first reason, and when that
                    // reason is a depot transfer they also need the second one. The message takes
                    // the item code and row number, not a position.
                    ruleDetails.Add(
                        new RowValidationDettagli<RigaDocumentoDettagliata>()
                        {
                            Predicate = a => (a.GestitoMatricole || a.GestitoLotti) && (string.IsNullOrWhiteSpace(a.Causale1) || (a.Causale1_MovimentoDaDepositoADeposito && string.IsNullOrWhiteSpace(a.Causale2))),
                            Message = (row) => new MessageItem("L'articolo {0} è gestito a dettagli: impostare causale e deposito sulla riga {1}", -1, MessageType.Error, row.Articolo, row.NumeroRiga.ToString())
                        }
                    );
                    // Detail rules use a separate overload that receives the detailed rows
                    // (righeDettagliate) explicitly, instead of the extension used for the main
                    // rows.
                    this.CheckValidationRules(ruleDetails, messageList, this.righeDettagliate);
                }
            }

            // When there is no list of transport services the duplicate check is skipped;
            // otherwise a repeated value in the Servizio column adds one message.
            if (RigheServiziTrasporto != null)
                RigheServiziTrasporto.CheckDuplicatedValueRule("Servizio", new MessageItem("Servizio Trasporto specificato più volte", -1), messageList);
        }
    }
}
