/*
 * Keeps a sales document consistent while it is edited. It reacts to changes in the rows, in the
 * footer and in the public-administration section, and to changes of the customer or the payment
 * code. OnDataSlaveChanged routes each change first by the name of the sub-collection and then by
 * the property name. The handlers recompute the withholding tax, fill or clear the transport-sheet
 * text, reload shipping services and check transitions of the PA document state. The handlers
 * share two pieces of state. The first is AgentiinTesta.IsReadOnly: it is locked once the document
 * has rows and unlocked when the last row is deleted or a new document is started. The second is
 * mControparteResult, the counterpart lookup made when the customer changes, which is reset to
 * null when the customer is cleared or rejected. RigheDocumento_BeforeDataEdit decides which row
 * cells may be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Fido;
using Pellarex.Agenti;
using Pellarex.DistintaBase;
using Pellarex.Produzione;

namespace Pellarex.Vendite {
    public partial class DocumentoVenditaManager : DocumentoOperativoManager {

        /// <summary>
        /// Entry point for every change in a sub-collection of the document. It dispatches on
        /// e.DataSlave ("RigheDocumento", "CodaDocumento", "CodaPA") and then on e.Property. Slave
        /// names or properties that are not listed fall through and only the base handling runs.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e) {
            // While articles are being imported the whole handler is skipped, including the base
            // call, so rows added in bulk trigger no recalculation, agent lock or transport
            // update.
            if (mImportaArticoli) {
                return;
            }
            // The base handling runs first, so the sales-specific rules below act on state the
            // base class has already updated.
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave) {
                case "RigheDocumento":
                    // lRiga is null when the current item is not a RigaDocumentoVendita, and it is
                    // passed on as it is to the CONAI, purchase price-list and configuration
                    // helpers.
                    var lRiga = e.CurrentItem as RigaDocumentoVendita;
                    // Editing any row while the document has at least one row locks the header
                    // agents. The only places that unlock them are RigheDocumento_AfterDelete,
                    // when the row count drops to zero, and ImpostaNuovoDocumento.
                    if (AgentiinTesta.IsReadOnly == false && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0) {
                        AgentiinTesta.IsReadOnly = true;
                    }
                    switch (e.Property) {
                        case "ImportoConai":
                        case "PercentualeEsenzioneConai":
                            OnDataSalveChanged_Conai(lRiga);
                            break;
                        case "IdListinoAcquisto":
                            OnDataSlaveChanged_ListinoAcquisto(lRiga);
                            break;
                        // A change to either the row's withholding flag or its taxable amount
                        // recomputes the document-level active withholding.
                        case "SoggettoARitenutaAccontoAttiva":
                            Entity.CalcolaRitenutaAccontoAttiva();
                            break;
                        case "Imponibile":
                            Entity.CalcolaRitenutaAccontoAttiva();
                            break;
                        case "IdConfigurazione":
                            OnDataSlaveChanged_IdConfigurazione(lRiga);
                            break;
                    }
                    break;
                case "CodaDocumento":
                    switch (e.Property) {
                        case "AbilitaSchedaDiTrasporto":
                            // The negated flag is passed, so AbilitaControlliSchedaDiTrasporto
                            // receives true when the transport sheet has just been switched off.
                            AbilitaControlliSchedaDiTrasporto(!Entity.CodaDocumento.AbilitaSchedaDiTrasporto);
                            break;
                        case "TipoCommittente":
                            ImpostaCommittente();
                            break;
                        case "TipoProprietarioMerce":
                            ImpostaProprietarioMerce();
                            break;
                        // The owner, loader, client and carrier cases follow one pattern. A
                        // positive id loads the descriptive data through
                        // ImpostaDatiSchedaTrasporto, while zero or a negative id empties the
                        // matching text field. For example, ProprietarioMerce = 0 leaves
                        // DatiProprietarioMerce as "".
                        case "ProprietarioMerce":
                            if (Entity.CodaDocumento.ProprietarioMerce > 0) {
                                ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Proprietario);
                            } else {
                                Entity.CodaDocumento.DatiProprietarioMerce = string.Empty;
                            }
                            break;
                        case "Caricatore":
                            if (Entity.CodaDocumento.Caricatore > 0) {
                                ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Caricatore);
                            } else {
                                Entity.CodaDocumento.DatiCaricatore = string.Empty;
                            }
                            break;
                        case "Committente":
                            if (Entity.CodaDocumento.Committente > 0) {
                                ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Committente);
                            } else {
                                Entity.CodaDocumento.DatiCommittente = string.Empty;
                            }
                            break;
                        // A positive goods address copies the unloading place only when the EDI
                        // properties ask for it. With the Trasporti module licensed, the address
                        // also triggers a lookup of shipping services by customer, address,
                        // document date and payment terms.
                        case "IndirizzoMerce":
                            if (Entity.CodaDocumento.IndirizzoMerce > 0) {
                                if (Entity.ProprietaVenditaEDI.CopiaLuogoScarico) {
                                    ImpostaLuogoScaricoSchedaTrasporto();
                                }
                                if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti)) {
                                    List<ServizioSpedizioneAnagraficaCliente> lServizi = AlbeTorCommon.GetServiziSpedizioneAnagraficaClienteArray(
                                        mServerCommand.AlbeTor, Entity.IdAnagrafica, (int)Entity.CodaDocumento.IndirizzoMerce, Entity.DataDocumento,
                                        Entity.CondizionePagamento);

                                    // The document's shipping services are replaced only when the
                                    // lookup returns at least one entry. A null or empty result
                                    // leaves the services already on the document untouched.
                                    if (lServizi != null && lServizi.Count > 0) {
                                        Entity.SetServiziTrasporto(lServizi);
                                    }
                                }
                            } else {
                                // The unloading place is cleared only when it is being copied from
                                // the address, so text typed by hand survives when copying is
                                // disabled.
                                if (Entity.ProprietaVenditaEDI.CopiaLuogoScarico) {
                                    Entity.CodaDocumento.LuogoScarico = string.Empty;
                                }
                            }
                            break;
                        case "VettoreSchedaTrasporto":
                            if (Entity.CodaDocumento.VettoreSchedaTrasporto > 0) {
                                ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Vettore);
                            } else {
                                Entity.CodaDocumento.DatiVettore = string.Empty;
                            }
                            break;
                        case "Vettore1":
                            // The main carrier is copied into the transport-sheet carrier only
                            // when the sheet is enabled and the EDI properties request it. Its
                            // data is then loaded with the extra true argument.
                            if (Entity.CodaDocumento.AbilitaSchedaDiTrasporto && Entity.ProprietaVenditaEDI.CopiaVettore1) {
                                Entity.CodaDocumento.VettoreSchedaTrasporto = Entity.CodaDocumento.Vettore1;
                                ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Vettore, true);
                            }
                            break;
                        case "PercentualeRitenutaAccontoAttiva":
                        case "SoggettoARitenutaAccontoAttiva":
                            AbilitaControlliRitenutaAcconto();
                            // Switching withholding off zeroes the IRPEF taxable amount and the
                            // withholding, both in document currency and in the VB counterparts.
                            // Switching it on recomputes them. Totals are recalculated in both
                            // branches.
                            if (Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva == false) {
                                Entity.CodaDocumento.ImponibileIrpef = 0;
                                Entity.CodaDocumento.Ritenuta = 0;
                                Entity.CodaDocumento.ImponibileIrpefVB = 0;
                                Entity.CodaDocumento.RitenutaVB = 0;
                                CalcolaTotali(false);
                            } else {
                                Entity.CalcolaRitenutaAccontoAttiva();
                                CalcolaTotali(false);
                            }
                            break;
                        case "ImponibileIrpef":
                        case "RitenutaAccontoManuale":
                            AbilitaControlliRitenutaAcconto();
                            // When withholding is marked manual, nothing is recomputed and the
                            // typed amounts are kept. Only the enabling of the controls is
                            // refreshed.
                            if (Entity.CodaDocumento.RitenutaAccontoManuale == false) {
                                Entity.CalcolaRitenutaAccontoAttiva();
                                CalcolaTotali(false);
                            }
                            break;
                        case "Ritenuta":
                            // A withholding typed directly has its VB counterpart derived through
                            // the document's exchange rate before the totals are refreshed.
                            Entity.CodaDocumento.RitenutaVB = Entity.CambioDocumentoEDI.ControvaloreVB(Entity.CodaDocumento.Ritenuta);
                            CalcolaTotali(false);
                            break;
                        case "IdAnagraficaRiferimento":
                            AbilitaControlliFatturazioneDestini();
                            ImpostaAbilitazioneCondizionePagamento();
                            // With destination management enabled, the declaration of intent is
                            // re-evaluated for the reference customer. If none is found
                            // (IdDichiarazione stays 0), the intent flag and the VAT exemption are
                            // both cleared.
                            if (Entity.Impostazioni.AbilitaGestioneDestini) {
                                OnDataChanged_SoggettoDichiarazioneIntento(Entity.CodaDocumento.IdAnagraficaRiferimento);
                                if (Entity.IdDichiarazione == 0) {
                                    Entity.SoggettoDichiarazioneIntento = false;
                                    Entity.Impostazioni.SetEsenzione(false, string.Empty);
                                }
                            }
                            break;
                    }
                    break;
                case "CodaPA":
                    switch (e.Property) {
                        // The four PA reference slots are handled identically. Controls are
                        // re-enabled, and choosing Nessuno clears that slot's date (to
                        // DBHelper.NullDateValue), number and contract or agreement reference.
                        case "RiferimentoTipoDocumento":
                            AbilitaRiferimentiPA();
                            if (Entity.CodaPA.RiferimentoTipoDocumento == TipoDocumentoPARiferimentoNormativo.Nessuno) {
                                Entity.CodaPA.RiferimentoDataDocumento = DBHelper.NullDateValue;
                                Entity.CodaPA.RiferimentoNumeroDocumento = string.Empty;
                                Entity.CodaPA.RiferimentoCommessaConvenzione = string.Empty;
                            }
                            break;
                        case "RiferimentoTipoDocumento2":
                            AbilitaRiferimentiPA();
                            if (Entity.CodaPA.RiferimentoTipoDocumento2 == TipoDocumentoPARiferimentoNormativo.Nessuno) {
                                Entity.CodaPA.RiferimentoDataDocumento2 = DBHelper.NullDateValue;
                                Entity.CodaPA.RiferimentoNumeroDocumento2 = string.Empty;
                                Entity.CodaPA.RiferimentoCommessaConvenzione2 = string.Empty;
                            }
                            break;
                        case "RiferimentoTipoDocumento3":
                            AbilitaRiferimentiPA();
                            if (Entity.CodaPA.RiferimentoTipoDocumento3 == TipoDocumentoPARiferimentoNormativo.Nessuno) {
                                Entity.CodaPA.RiferimentoDataDocumento3 = DBHelper.NullDateValue;
                                Entity.CodaPA.RiferimentoNumeroDocumento3 = string.Empty;
                                Entity.CodaPA.RiferimentoCommessaConvenzione3 = string.Empty;
                            }
                            break;
                        case "RiferimentoTipoDocumento4":
                            AbilitaRiferimentiPA();
                            if (Entity.CodaPA.RiferimentoTipoDocumento4 == TipoDocumentoPARiferimentoNormativo.Nessuno) {
                                Entity.CodaPA.RiferimentoDataDocumento4 = DBHelper.NullDateValue;
                                Entity.CodaPA.RiferimentoNumeroDocumento4 = string.Empty;
                                Entity.CodaPA.RiferimentoCommessaConvenzione4 = string.Empty;
                            }
                            break;
                        case "StatoDocumentoPA":
                            // A fresh message list is created for each state change, so messages
                            // never accumulate across edits.
                            MessageList messageList = new MessageList();
                            OnDataSlaveChanged_StatoDocumentoPA(messageList);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Validates a manual change of the PA document state by comparing OldStatoDocumentoPA with
        /// the new value. A disallowed transition shows a warning and restores the old state.
        /// Documents still in the Added state skip every check, and old states not listed here
        /// allow any change.
        /// </summary>
        private void OnDataSlaveChanged_StatoDocumentoPA(MessageList messageList) {
            if (Entity.EntityState != CardEntityState.Added) {
                switch (Entity.CodaPA.OldStatoDocumentoPA) {
                    // From DaGenerare or DaRigenerare only Escluso is accepted. For example,
                    // DaGenerare to Generato is reverted to DaGenerare.
                    case Pellarex.Enum.StatoDocumentoPA.DaGenerare:
                    case Pellarex.Enum.StatoDocumentoPA.DaRigenerare:
                        if (Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.Escluso) {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile è Escluso", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Generato:
                        // From Generato, only a move back to DaGenerare or DaRigenerare is
                        // refused. Every other target is kept.
                        if (Entity.CodaPA.StatoDocumentoPA == Pellarex.Enum.StatoDocumentoPA.DaGenerare || Entity.CodaPA.StatoDocumentoPA == Pellarex.Enum.StatoDocumentoPA.DaRigenerare) {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Escluso, Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Scartato:
                        // From Scartato, the generation states, Generato and Escluso are refused,
                        // so only the delivery outcomes remain selectable.
                        if (Entity.CodaPA.StatoDocumentoPA == Pellarex.Enum.StatoDocumentoPA.DaGenerare || Entity.CodaPA.StatoDocumentoPA == Pellarex.Enum.StatoDocumentoPA.DaRigenerare || Entity.CodaPA.StatoDocumentoPA == Pellarex.Enum.StatoDocumentoPA.Generato || Entity.CodaPA.StatoDocumentoPA == Pellarex.Enum.StatoDocumentoPA.Escluso) {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        }
                        break;
                    // Consegnato cannot be changed by hand at all. Any new value is reverted
                    // unconditionally.
                    case Pellarex.Enum.StatoDocumentoPA.Consegnato:
                        messageList.Add(new MessageItem("Attenzione, non è possibile modificare manualmente lo stato del documento", -1, "StatoDocumentoPA"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                        Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.MancataConsegna:
                        // For a B2B customer, leaving MancataConsegna is not restricted. Otherwise
                        // only Consegnato or Rifiutato is kept.
                        if (Entity.Impostazioni.IsClienteB2B == false) {
                            if (Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.Consegnato && Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.Rifiutato) {
                                messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Rifiutato", -1, "StatoDocumentoPA"));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                                Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                            }
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Inviato:
                        // From Inviato, only Consegnato or MancataConsegna is kept. For example,
                        // Inviato to Escluso shows the warning and restores Inviato.
                        if (Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.Consegnato && Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.MancataConsegna) {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Mancata Consegna", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Rifiutato:
                        if (Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.Consegnato) {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Consegnato", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        }
                        break;
                    case Pellarex.Enum.StatoDocumentoPA.Escluso:
                        // Escluso can only go back to DaGenerare, which puts the document back in
                        // line for generation.
                        if (Entity.CodaPA.StatoDocumentoPA != Pellarex.Enum.StatoDocumentoPA.DaGenerare) {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Da Generare", -1, "StatoDocumentoPA"));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
                            Entity.CodaPA.StatoDocumentoPA = Entity.CodaPA.OldStatoDocumentoPA;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// After a row is deleted, its agent detail is removed by row id and row number. This step
        /// is skipped when the deleted item is not a sales row.
        /// </summary>
        protected override void RigheDocumento_AfterDelete(AfterDeleteArg arg) {
            base.RigheDocumento_AfterDelete(arg);
            var lRiga = arg.CurrentItem as RigaDocumentoVendita;
            if (lRiga != null) {
                Entity.RimuoviDettaglioAgentiRiga(lRiga.IdRiga, lRiga.NumeroRiga);
            }
            // The withholding is recomputed even when the deleted item was not a sales row,
            // because the remaining rows may change the total.
            Entity.CalcolaRitenutaAccontoAttiva();
            // The header agents become editable again once the document has no rows left. This
            // mirrors the lock set in OnDataSlaveChanged.
            if (AgentiinTesta.IsReadOnly && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0) {
                AgentiinTesta.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Decides, cell by cell, whether a sales row may be edited. Setting CancelMessage blocks
        /// the edit with "Campo non editabile". This runs after the base check, so a message set by
        /// the base may be replaced here. Items that are not sales rows are left to the base rules.
        /// </summary>
        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args) {
            base.RigheDocumento_BeforeDataEdit(args);
            var lRigaDocumento = args.CurrentItem as RigaDocumentoVendita;

            if (lRigaDocumento != null) {
                TextItem lTextItem = new TextItem("Campo non editabile");
                if (args.Property == "ServizioPrepagato") {
                    // The prepaid-service flag is editable only for prepaid types Vendita or
                    // PrepagatiEVendita, and never on a ClienteFatturazioneDifferita document.
                    if ((Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Vendita &&
                         Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.PrepagatiEVendita) || Entity.TipoDocumento == TipologiaDocumento.ClienteFatturazioneDifferita) {
                        args.CancelMessage = lTextItem;
                    }
                } else if (args.Property == "QuantitaPrenotata") {
                    args.CancelMessage = lTextItem;
                } else if (args.Property == "ImportoConaiVB") {
                    args.CancelMessage = lTextItem;
                } else if (args.Property == "DescrizioneListinoAcquisto" && (lRigaDocumento.TipoPrezzoListino != TipoPrezzoListino.CRM &&
                                                                              lRigaDocumento.TipoPrezzoListino != TipoPrezzoListino.Cliente)) {
                    args.CancelMessage = lTextItem;
                } else if (args.Property == "RagioneSociale" && (lRigaDocumento.TipoPrezzoListino != TipoPrezzoListino.CRM && lRigaDocumento.TipoPrezzoListino != TipoPrezzoListino.Cliente &&
                    Entity.TipoDocumento != TipologiaDocumento.FornitoreFatturazioneDifferita)) {
                    args.CancelMessage = lTextItem;
                } else if (args.Property == "SoggettoARitenutaAccontoAttiva" && lRigaDocumento.TipoRiga != TipoRigaDocumento.Nessuno && lRigaDocumento.TipoRiga != TipoRigaDocumento.Imposta) {
                    args.CancelMessage = lTextItem;
                } else if (args.Property == "IdConfigurazione" && !IsGeneratoDaBaseVariante(lRigaDocumento)) {
                    args.CancelMessage = lTextItem;
                }
            }
        }

        #region ClientAction

        /// <summary>
        /// Opens the "AllegaDocumentoPDFVendite" modal for this document, identified by id, type,
        /// number and date. A null result shows nothing at all. A result carrying messages shows
        /// those messages. Otherwise a success message is shown.
        /// </summary>
        protected void ApriAllegaPDF() {
            var messageList = new MessageList();
            var entity = new AllegatoPDFParamEntity();
            entity.IdDocumento = Entity.IdDocumento;
            entity.TipoDocumento = Entity.TipoDocumento;
            entity.NumeroDocumento = Entity.NumeroDocumento;
            entity.DataDocumento = Entity.DataDocumento;
            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("AllegaDocumentoPDFVendite", null, null, entity);
            if (result == null) {
                return;
            }
            if (result.HasMessages) {
                messageList = result.MessageList;
            } else {
                messageList.Add(new MessageItem("Allegato PDF con successo", -1, MessageType.Info));
            }
            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
        }

        #endregion ClientAction

        /// <summary>
        /// A new document starts with no rows, so the header agents are unlocked after the base
        /// setup.
        /// </summary>
        protected override void ImpostaNuovoDocumento() {
            base.ImpostaNuovoDocumento();
            AgentiinTesta.IsReadOnly = false;

        }

        /// <summary>
        /// Reloads the counterpart when the customer changes. The lookup passes the customer's
        /// credit explicitly only when credit control is enabled and the document is a deferred
        /// invoice, a loading statement or a receipts invoice.
        /// </summary>
        protected override void OnDataChanged_IdAnagrafica(DataChangedEventArgs e) {
            base.OnDataChanged_IdAnagrafica(e);
            if (Entity.IdAnagrafica > 0) {
                if (Entity.Impostazioni.FidoAbilitato) {
                    if (Entity.TipoDocumento == TipologiaDocumento.ClienteFatturazioneDifferita
                        || Entity.TipoDocumento == TipologiaDocumento.ClienteProspettoDiCarico
                        || Entity.TipoDocumento == TipologiaDocumento.ClienteFatturaDiCorrispettivi) {
                        mControparteResult = mServerCommand.AlbeTor.GetControparteResult(Entity, false, AlbeTorFido.GetFido(mServerCommand.AlbeTor, Entity.IdAnagrafica));
                    } else {
                        mControparteResult = mServerCommand.AlbeTor.GetControparteResult(Entity);
                    }
                } else {
                    mControparteResult = mServerCommand.AlbeTor.GetControparteResult(Entity);
                }

                // The rest runs only when ControlloMessaggiFido, given the previous customer id,
                // returns false. When it returns true, nothing is applied and the deferred-VAT
                // settings are not refreshed either.
                if (ControlloMessaggiFido((int) e.OldValue) == false) {
                    bool lIsModifica;
                    bool lIsOk;
                    IdAnagraficaModificabile(e, out lIsModifica, out lIsOk);

                    if (lIsOk) {
                        // When the change counts as a modification of an existing customer, the
                        // counterpart is fetched again with that flag before it is applied.
                        if (lIsModifica) {
                            mControparteResult = mServerCommand.AlbeTor.GetControparteResult(Entity, lIsModifica);
                        }

                        // A blocking message stops the counterpart from being applied to the
                        // document. The deferred-VAT refresh further down still runs.
                        if (mControparteResult.MessaggioBlocco == null) {
                            ControlloDSezionaleDocumentoRegistrato();


                            Entity.SetControparte(mControparteResult, true);


                            // An area manager is filled in only for a non-zero agent whose lookup
                            // is valid. Otherwise the value already on the document stays.
                            if (Entity.GestioneAgentiinTesta) {
                                if (Entity.Agente != 0) {
                                    CapoAreaAgente capoArea1 = AlbeTorAgenti.CapoArea(mServerCommand.AlbeTor, Entity.Agente);
                                    if (capoArea1.IsValid) {
                                        Entity.CapoArea1 = capoArea1.CapoArea;
                                    }
                                }
                                if (Entity.Agente2 != 0) {
                                    CapoAreaAgente capoArea2 = AlbeTorAgenti.CapoArea(mServerCommand.AlbeTor, Entity.Agente2);
                                    if (capoArea2.IsValid) {
                                        Entity.CapoArea2 = capoArea2.CapoArea;
                                    }
                                }
                            }

                            DichiarazioneIntento lDichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(mServerCommand.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                            if (lDichiarazioneIntento.IsValid) {
                                Entity.TipoDichiarazionePrincipale = lDichiarazioneIntento.TipoDichiarazione;
                                Entity.IvaDichiarazionePrincipale = lDichiarazioneIntento.Iva;
                            }

                            // The second declaration field is read-only when there is no main
                            // declaration, or when the main declaration is not of type Importo.
                            // For example, IdDichiarazione 5 of type Importo leaves the field
                            // editable.
                            DichiarazioneIntenti2.IsReadOnly = Entity.IdDichiarazione == 0 || (Entity.IdDichiarazione != 0 && Entity.TipoDichiarazionePrincipale != TipoDichiarazioneIntento.Importo);
                            if (string.IsNullOrWhiteSpace(Entity.SezionaleIva) == false) {
                                // The VAT section is looked up by register type, registration year
                                // (cast to short) and section code, and only when a section code
                                // is present.
                                SezionaliIVA sezionaleIva = AlbeTorCommon.GetSezionaleIva(mServerCommand.AlbeTor, Entity.TipoRegistro, (short) Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                                Entity.SetSezionaleIva(sezionaleIva);
                            }
                            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine)) {
                                // With the margin-VAT module licensed, the customer's exclusion
                                // from the margin register is copied before the global margin VAT
                                // is set.
                                AnagraficaOperativa anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.IdAnagrafica);
                                Entity.EscludiRegistroIvaMargineAnagrafica = anagraficaCliente.EscludiRegistroIvaAlMargine;
                                SettaIvaMargineGlobale();
                            }
                            // After the counterpart is applied, the dependent controls and values
                            // are refreshed in turn. The sequence ends by updating the due dates,
                            // using the previous customer id.
                            AbilitaIntrastat();
                            AbilitaControlliPA();
                            AbilitaControlliRitenutaAcconto();
                            TipoDocumentoPA.IsReadOnly = false;
                            OnDataChanged_Intrastat();
                            OnDataChanged_CausaleIntrastat();
                            ImpostaVisibilitaColonneConai();
                            ImpostaVisibilitaColonnaSoggettoRitenutaAcconto();
                            ImpostaCambio();
                            VerificaCondizionePagamento();
                            AggiornaAnagraficaScadenze((int) e.OldValue);
                        }
                    } else {
                        // A rejected customer change discards the counterpart lookup.
                        mControparteResult = null;
                    }
                    // Deferred-VAT settings are refreshed whenever the credit check passes, even
                    // if the change was then rejected or blocked.
                    Entity.ImpostaIvaEsigibilitaDifferita();
                    AbilitaIvaEsigibiltaDifferita();
                }
            } else {
                mControparteResult = null;
            }
        }

        /// <summary>
        /// Changing the payment code reloads shipping services with the same lookup used for the
        /// goods address. Unlike that case, it runs even when no goods address is set, passing the
        /// address id cast to int.
        /// </summary>
        protected override void OnDataChanged_CodPagamento(DataChangedEventArgs e) {
            base.OnDataChanged_CodPagamento(e);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti)) {
                List<ServizioSpedizioneAnagraficaCliente> lServizi = AlbeTorCommon.GetServiziSpedizioneAnagraficaClienteArray(mServerCommand.AlbeTor, Entity.IdAnagrafica, 
                    (int)Entity.CodaDocumento.IndirizzoMerce, Entity.DataDocumento, Entity.CondizionePagamento);

                // As with the goods address, existing services are replaced only when at least one
                // service is returned.
                if (lServizi != null && lServizi.Count > 0) {
                    Entity.SetServiziTrasporto(lServizi);
                }
            }
        }

    }
}
