/*
 * Reacts to edits made on an operational document and on its rows. OnDataChanged switches on the
 * changed property's name and sends each header field to its own handler; property names it does
 * not list are ignored. The handlers recompute totals, toggle read-only flags on UI fields, push
 * bank changes into due dates, and undo an edit by writing e.OldValue back. The
 * OnDataSlaveChanged_* methods handle a single row's job, account, warehouse causals and
 * warehouse, adding user warnings to a MessageList supplied by the caller. All of them read and
 * write the shared Entity and query data through mServerCommand.AlbeTor.
 */
using Pellarex.Scadenziario;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System.Linq;
using System;
using Pellarex.Analitica;
using Pellarex.Tabelle;


namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Copies the job's default sub-job onto the row and, only for customer-side documents, the
        /// job's business unit. Both assignments run inside RunWithoutNotification, and
        /// AggiornaDatiAnalitica runs afterwards, outside that wrapper, so it sees both values
        /// already set.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Commessa(RigaDocumentoOperativo riga, Commessa commessaEDI)
        {
            RunWithoutNotification(() =>
            {

                riga.Sottocommessa = commessaEDI.SottoCommessaDefault;
                if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente)
                {
                    riga.UnitaBusiness = commessaEDI.UnitaBusinessDaCliente;
                }
            });
            AggiornaDatiAnalitica(riga);
        }

        /// <summary>
        /// Looks up the row's account in the chart of accounts and passes it to the four-argument
        /// overload with true and a new empty MessageList.
        /// </summary>
        protected virtual void OnDataSlaveChanged_RigheDocumento_ContoContabile(RigaDocumentoOperativo riga)
        {
            PianoDeiConti pdc = AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, riga.ContoContabile);
            MessageList list = new MessageList();
            OnDataSlaveChanged_RigheDocumento_ContoContabile(riga, pdc, true, list);
        }

        /// <summary>
        /// Applies the row's first warehouse causal. The old sign and the warehouse-to-warehouse
        /// flag must be read before SetCausale1DepositoRiga, because that call overwrites them on
        /// the row.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Causale1(object oldValue, MessageList list, RigaDocumentoOperativo riga, CausaleMagazzinoResult causaleMagazzino)
        {
            Segno oldsegno = riga.Causale1_FlagQtaDisponibile;
            bool oldmovdadepositoadeposito = riga.Causale1_MovimentoDaDepositoADeposito;
            Entity.SetCausale1DepositoRiga(riga, causaleMagazzino);
            // An imported row receiving its first causal (oldValue null) skips every check below,
            // so its movement details and warehouse are kept.
            if ((!riga.RigaImportata) || oldValue != null)
            {
                // A change of either the available-quantity sign or the warehouse-to-warehouse
                // flag makes the existing movement details invalid, so they are deleted and the
                // user is warned with the row number.
                if (oldsegno != causaleMagazzino.CausaleMagazzino.FlagQtaDisponibile
               || oldmovdadepositoadeposito != causaleMagazzino.CausaleMagazzino.MovimentoDaDepositoADeposito)
                {
                    Entity.CancellaDettagliMovimentazione(riga);
                    list.Add(new MessageItem("I precedenti dettagli di movimentazione ed evasione della riga {0} sono stati eliminati", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                }
                // The quality checks run only when the Qualita module is licensed and the row has
                // an inspection class (IdClasseCollaudo not 0).
                if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                {
                    if (riga.IdClasseCollaudo != 0)
                    {
                        // A negative sign means the row unloads stock. Stock may not be unloaded
                        // from a quality warehouse, so the row warehouse is replaced with the
                        // causal's own Deposito1 when that one is valid.
                        if (causaleMagazzino.CausaleMagazzino.FlagQtaDisponibile == Segno.Negativo)
                        {
                            if (causaleMagazzino.Deposito1 != null && causaleMagazzino.Deposito1.IsValid)
                            {
                                Entity.SetDeposito1(riga, causaleMagazzino.Deposito1);
                                list.Add(new MessageItem("Il deposito della riga {0} è stato sostituito in quanto non è possibile scaricare l'articolo {1} da un deposito di qualità ", -1, MessageType.Warning, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                            }
                            else
                            {
                                // With no valid replacement, the code blanks the code and then
                                // applies an empty Deposito so the row's other warehouse fields
                                // are reset as well.
                                riga.Deposito1 = String.Empty;
                                Entity.SetDeposito1(riga, new Deposito());
                                list.Add(new MessageItem("Il deposito della riga {0} è stato eliminato in quanto non è possibile scaricare l'articolo {1} da un deposito di qualità ", -1, MessageType.Warning, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                            }
                        }
                        else
                        {
                            // Any other sign loads stock, which must go to the inspection class's
                            // acceptance warehouse. If the class lookup is not valid, nothing is
                            // changed and no message is added.
                            Qualita.ClasseCollaudi classecollaudo = Qualita.AlbeTorGestioneQualita.GetClasseCollaudo(mServerCommand.AlbeTor, riga.IdClasseCollaudo);
                            if (classecollaudo.IsValid)
                            {
                                if (classecollaudo.DepositoAccettazioneEDI != null && classecollaudo.DepositoAccettazioneEDI.IsValid)
                                {
                                    Entity.SetDeposito1(riga, classecollaudo.DepositoAccettazioneEDI);
                                    list.Add(new MessageItem("Il deposito della riga {0} è stato sostituito in quanto l'articolo {1} deve essere caricato su un deposito di qualità ", -1, MessageType.Warning, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                                }
                                else
                                {
                                    // Here the warehouse fields are reset one by one instead of
                                    // through SetDeposito1: no location handling, zero
                                    // coordinates, and the Operativo quality type.
                                    riga.Deposito1 = String.Empty;
                                    riga.Deposito1_GestisceUbicazioni = false;
                                    riga.Deposito1_UbicazioniFacoltative = false;
                                    riga.Deposito1_NumeroCoordinate = 0;
                                    riga.Deposito1_TipoDepositoQualita = TipoDepositoQualita.Operativo;
                                    list.Add(new MessageItem("Il deposito della riga {0} è stato eliminato in quanto l'articolo {1} deve essere caricato su un deposito di qualità o di transito ", -1, MessageType.Warning, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                                }
                            }

                        }
                    }
                }
            }

        }
        /// <summary>
        /// Applies the row's second warehouse causal. Unlike the first causal, only the sign change
        /// is checked, and the warning does not carry the row number.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Causale2(object oldValue, MessageList list, RigaDocumentoOperativo riga, CausaleMagazzinoResult causaleMagazzino)
        {
            Segno oldsegno = riga.Causale2_FlagQtaDisponibile;
            Entity.SetCausale2DepositoRiga(riga, causaleMagazzino);
            if ((!riga.RigaImportata) || oldValue != null)
            {
                if (oldsegno != causaleMagazzino.CausaleMagazzino.FlagQtaDisponibile)
                {
                    Entity.CancellaDettagliMovimentazione(riga);
                    list.Add(new MessageItem("I precedenti dettagli di movimentazione ed evasione sono stati eliminati", -1, MessageType.Warning));
                }
            }
            #region Gestione Qualità

            // This quality block is outside the imported-row check, so it also runs on an imported
            // row's first assignment.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                if (riga.IdClasseCollaudo != 0)
                {
                    // Positive sign with a first warehouse of type Collaudo: the second warehouse
                    // is cleared (code blanked, empty Deposito applied) and the user is told it
                    // must be a quality or transit warehouse.
                    if (causaleMagazzino.CausaleMagazzino.FlagQtaDisponibile == Segno.Positivo)
                    {
                        if (riga.Deposito1_TipoDepositoQualita == TipoDepositoQualita.Collaudo)
                        {
                            riga.Deposito2 = String.Empty;
                            Entity.SetDeposito2(riga, new Deposito());
                            list.Add(new MessageItem("Il deposito della riga {0} è stato eliminato in quanto l'articolo {1} deve essere caricato su un deposito di qualità o di transito", -1, MessageType.Warning, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Changes the row's first warehouse. Whether the previous warehouse handled locations is
        /// read before any change, because SetDeposito1 replaces that flag.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Deposito1(object oldValue, MessageList list, RigaDocumentoOperativo riga, Deposito deposito1)
        {
            bool oldgest = riga.Deposito1_GestisceUbicazioni;
            // For a new row, or an imported row that already had a value, location data needs
            // extra care; an imported row getting its first warehouse just takes the new one.
            if ((!riga.RigaImportata) || oldValue != null)
            {
                if (oldgest)
                {
                    // Both warehouses handle locations: the new one is applied and the coordinates
                    // are reset against the new warehouse code, so earlier locations are dropped
                    // with a warning.
                    if (deposito1.GestisceUbicazioni)
                    {
                        Entity.SetDeposito1(riga, deposito1);
                        Entity.AzzeraCoordinate(riga, deposito1.CodiceDeposito);
                        list.Add(new MessageItem("Le precedenti ubicazioni della riga {0} sono state eliminate", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                    }
                    else
                    {
                        // Moving from a location-managed warehouse to one without locations is
                        // refused while the row still has movement details. The code is set back
                        // to the old value and the user is told to delete the details first.
                        if (Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga).ToList().Count() > 0)
                        {
                            riga.Deposito1 = (string)oldValue;
                            list.Add(new MessageItem("Il deposito della riga {0} gestisce le ubicazioni non è possibile sostirlo con un deposito che non le gestisce. Cancellare i dettagli.", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                        }
                        else
                        {
                            Entity.SetDeposito1(riga, deposito1);
                        }
                    }
                }
                else
                {
                    Entity.SetDeposito1(riga, deposito1);
                }
            }
            else
            {
                Entity.SetDeposito1(riga, deposito1);
            }

        }

        /// <summary>
        /// Header-level change dispatcher. Each case reads the new value from Entity; some cases
        /// compare it with e.OldValue or write e.OldValue back to undo the edit.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // After the counterparty changes, the carrier fields are set by
                // ImpostaCampiVettore.
                case "IdAnagrafica":
                    OnDataChanged_IdAnagrafica(e);
                    ImpostaCampiVettore();
                    break;
                case "Accompagnatoria":
                    // Causal and warehouse enabling is refreshed only for accounting documents.
                    // The unbilled-quantity flag is then recomputed first, so the column's
                    // read-only state reads the new value.
                    if (Entity.DocumentoContabile)
                    {
                        AbilitaCausaliDepositi();
                    }
                    Entity.CheckAbilitazioneQuantitaNonFatturata();
                    RigheDocumento_QtaNonFatturata.IsReadOnly = !Entity.AbilitaEditingQuantitaNonFatturata;
                    break;
                case "AccontoInCassa":
                    // Turning cash down payment off locks the amount, resets it to 0 and
                    // recomputes totals.
                    Acconto.IsReadOnly = !Entity.AccontoInCassa;
                    if (!Entity.AccontoInCassa)
                    {
                        Entity.Acconto = 0;
                        CalcolaTotali(false);
                    }
                    break;
                // Down payment and discount both only change totals.
                case "Acconto":
                case "Abbuono":
                    CalcolaTotali(false);
                    break;
                case "Divisa":
                    OnDataChanged_CodDivisa(e);
                    break;
                case "CondizionePagamento":
                    OnDataChanged_CodPagamento(e);
                    break;
                case "CausaleMagazzino":
                    OnDataChanged_CodCausale();
                    break;
                case "CausaleMagazzino2":
                    OnDataChanged_CodCausale2();
                    break;
                case "DataDocumento":
                    OnDataChanged_DataDocumento();
                    break;
                case "DataRegistrazione":
                    OnDataChanged_DataRegistrazione(e);
                    // After the registration-date handler runs, the analytic movement dates are
                    // updated.
                    Entity.AggiornaDateMovimentoAnalitico();
                    break;
                case "EsenzioneSpeseCoda":
                    CalcolaTotali(false);
                    break;
                case "Fixing":
                    // The old value is unboxed as decimal, so the event must carry a boxed
                    // decimal. The fixing handler runs only on a real change.
                    if (Entity.Fixing != (decimal)e.OldValue)
                    {
                        OnDataChanged_Fixing();
                    }
                    break;
                case "BancaCliFor":
                    // On a real change the entity is flagged and every opening due date gets the
                    // new customer/supplier bank. ScadenzeApertura can be null, so it is checked
                    // first; ToList() makes a copy that ForEach walks.
                    if (Entity.BancaCliFor != (int)e.OldValue)
                    {
                        Entity.AggiornaBancaScadenzeAnagrafica = true;
                        if (Entity.ScadenzeApertura != null)
                        {
                            Entity.ScadenzeApertura.ToList().ForEach(a =>
                            {
                                a.BancaCliente = Entity.BancaCliFor;
                            });
                        }
                    }
                    break;
                case "BancaDitta":
                    // Same pattern for the company bank: flag the entity and update BancaDitta on
                    // every opening due date.
                    if (Entity.BancaDitta != (int)e.OldValue)
                    {
                        Entity.AggiornaBancaScadenzeDitta = true;
                        if (Entity.ScadenzeApertura != null)
                        {
                            Entity.ScadenzeApertura.ToList().ForEach(a =>
                            {
                                a.BancaDitta = Entity.BancaDitta;
                            });
                        }
                    }
                    break;
                case "IvaEsigibilitaDifferita":
                    // The entity applies the deferred-VAT setting first, then the UI enabling is
                    // refreshed.
                    Entity.ImpostaIvaEsigibilitaDifferita();
                    AbilitaIvaEsigibiltaDifferita();
                    break;
                case "Intrastat":
                    // Turning Intrastat on or off also re-runs the Intrastat causal handler, in
                    // that order.
                    OnDataChanged_Intrastat();
                    OnDataChanged_CausaleIntrastat();
                    break;
                case "CausaleIntrastat":
                    OnDataChanged_CausaleIntrastat();
                    break;
                case "NumeroDocumento":
                    // The number is checked only under automatic numbering and only when it is not
                    // blank. The numbering object is given the full number so CheckNumeroDocumento
                    // can validate it.
                    if (Entity.NumerazioneDocumentoEDI != null && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale)
                    {
                        if (!String.IsNullOrWhiteSpace(Entity.NumeroDocumento))
                        {
                            MessageList list = new MessageList();
                            Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                            Entity.NumerazioneDocumentoEDI.CheckNumeroDocumento(list);
                            // On failure, a generic message is added to the check's own messages
                            // and shown. The entity number and the numbering object are both set
                            // back to the old value, so they stay in step.
                            if (!list.IsEmpty)
                            {
                                list.Add(new MessageItem("Numero documento non valido", -1, "NumeroDocumento"));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), list);
                                Entity.NumeroDocumento = (string)e.OldValue;
                                Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                            }
                            else
                            {
                                // Strips the prefix and suffix to keep the bare number. For
                                // example, prefix "A/" and suffix "/X" with number "A/15/X":
                                // Substring(2, 6 - 2 - 2) gives "15".
                                var numerosolo = Entity.NumeroDocumento.Substring(Entity.NumerazioneDocumentoEDI.Prefisso.Length, Entity.NumeroDocumento.Length - Entity.NumerazioneDocumentoEDI.Prefisso.Length - Entity.NumerazioneDocumentoEDI.Suffisso.Length);
                                // Active and passive cycle documents need the bare number to parse
                                // as Int32; otherwise the old number is restored in both places. A
                                // valid number calls NumeroModificato only when there was an
                                // earlier number, while other families always call it.
                                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo || Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                                {
                                    int check = 0;
                                    if (!Int32.TryParse(numerosolo, out check))
                                    {
                                        // This list passed the earlier check, so it is empty here
                                        // and the numeric error is the only message shown.
                                        list.Add(new MessageItem("Il Numero Documento può essere solo numerico!", -1, "NumeroDocumento"));
                                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), list);
                                        Entity.NumeroDocumento = (string)e.OldValue;
                                        Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                                    }
                                    else if (!String.IsNullOrWhiteSpace((string)e.OldValue))
                                    {
                                        NumeroModificato(numerosolo);
                                    }
                                }
                                else
                                {
                                    NumeroModificato(numerosolo);
                                }
                            }
                        }
                    }
                    break;
                case "ScadenzeManuali":
                    // Switching to manual due dates clears the payment condition and marks the due
                    // dates as modified, so they are treated as user-set.
                    ImpostaAbilitazioneCondizionePagamento();
                    if (Entity.ScadenzeManuali)
                    {
                        Entity.CondizionePagamento = String.Empty;
                        Entity.ScadenzeModificate = true;
                    }
                    break;
                case "DataPresConsConfermata":
                    // The bool tells SetDatePresuntaConsegna which date changed: false for the
                    // confirmed date, true for the requested date.
                    Entity.SetDatePresuntaConsegna(Entity.DataPresConsConfermata, false);
                    break;
                case "DataPresConsRichiesta":
                    Entity.SetDatePresuntaConsegna(Entity.DataPresConsRichiesta, true);
                    break;
                case "CodiceProprieta":
                    OnDataChanged_CodProprieta(e);
                    break;
                case "SezionaleIva":
                    // The VAT section is looked up by register type, the registration year cast to
                    // short, and the section code, then applied. Totals are recomputed, and
                    // accounting documents also get a new number, since it depends on the section.
                    SezionaliIVA sezionaleiva = AlbeTorCommon.GetSezionaleIva(mServerCommand.AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                    Entity.SetSezionaleIva(sezionaleiva);
                    CalcolaTotali(false);
                    if (UtilityGestionale.DocumentoContabile(Entity.TipoDocumento))
                    {
                        GetNumeroDocumento();
                    }
                    break;
                case "CentroDiCosto":
                    OnDataChanged_CentroDiCosto();
                    break;
                case "Commessa":
                    // The sub-job stays read-only until a job is set. A blank job also clears the
                    // sub-job; otherwise the job is loaded and passed to its handler.
                    Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);
                    if (!String.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        Commessa commessaEdi = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                        OnDataChanged_Commessa(commessaEdi);
                    }
                    else
                    {
                        Entity.Sottocommessa = String.Empty;
                    }
                    break;
                case "CodCausaleCommessa":
                    OnDataChanged_CodCausaleCommessa(e);
                    break;
                case "DettagliCdc":
                    OnDataChanged_DettagliCdc();
                    break;
                case "ContoClienteFornitore":
                    MessageList messaggiScadenzeCancellate;
                    // When closing due dates exist, the user is warned and those whose IdScadenza
                    // matches the document's are removed.
                    if (Entity.ScadenzeChiusura.ToList().Count() > 0)
                    {
                        messaggiScadenzeCancellate = new MessageList();
                        messaggiScadenzeCancellate.Add(new MessageItem("Le scadenze di chiusura collegate al documento sono state cancellate", -1));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messaggiScadenzeCancellate);
                        Entity.ScadenzeChiusura.RemoveAll(a => a.IdScadenza == Entity.IdScadenza);
                    }
                    // The account change is undone by restoring the old account while closures are
                    // still linked to the document's due dates.
                    if (UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura))
                    {
                        MessageList messaggiChiusureCollegate = new MessageList();
                        messaggiChiusureCollegate.Add(new MessageItem("Non è possibile cambiare il conto perché esistono delle chiusure collegate al documento", -1));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messaggiChiusureCollegate);
                        Entity.ContoClienteFornitore = (string)e.OldValue;
                        break;
                    }
                    break;
                case "DataCompetenza":
                    // A change of competence date shifts the analytic movement dates and marks the
                    // rows as changed.
                    Entity.AggiornaDateMovimentoAnalitico();
                    Entity.RigheDocumentoModificate = true;
                    break;

                case "IdDichiarazione":
                    {
                        // A non-zero id is loaded for the document date. A valid declaration marks
                        // the document as subject to it, sets the exemption with the declaration's
                        // VAT code and stores its VAT and type as the main ones. An invalid one
                        // resets both declaration ids but still leaves the exemption on with an
                        // empty code.
                        if (Entity.IdDichiarazione != 0)
                        {
                            DichiarazioneIntento dichiarazione = AlbeTorCommon.GetDichiarazioneIntento(mServerCommand.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                            if (dichiarazione.IsValid)
                            {
                                Entity.SoggettoDichiarazioneIntento = true;
                                Entity.Impostazioni.SetEsenzione(true, dichiarazione.Iva);
                                Entity.IdDichiarazione = dichiarazione.IdDichiarazione;
                                Entity.IvaDichiarazionePrincipale = dichiarazione.Iva;
                                Entity.TipoDichiarazionePrincipale = dichiarazione.TipoDichiarazione;
                            }
                            else
                            {
                                Entity.SoggettoDichiarazioneIntento = false;
                                Entity.Impostazioni.SetEsenzione(true, string.Empty);
                                Entity.IdDichiarazione = 0;
                                Entity.IdDichiarazione2 = 0;
                            }
                        }
                        else
                        {
                            // Clearing the declaration turns the exemption off and resets both
                            // ids.
                            Entity.Impostazioni.SetEsenzione(false, string.Empty);
                            Entity.IdDichiarazione = 0;
                            Entity.IdDichiarazione2 = 0;
                        }
                        // Since && binds tighter than ||, the second declaration is editable only
                        // when a declaration is set and its main type is Importo. For example,
                        // IdDichiarazione 0 makes it read-only, whatever the type.
                        DichiarazioneIntenti2.IsReadOnly = Entity.IdDichiarazione == 0 || Entity.IdDichiarazione != 0 && !(Entity.TipoDichiarazionePrincipale == TipoDichiarazioneIntento.Importo);
                        CalcolaTotali(false);
                    }
                    break;

                case "DataManualeCalcoloScadenze":
                    // The old value is unboxed as DateTime, so the event must carry a boxed
                    // DateTime.
                    AggiornaDataManualeCalcoloScadenze((DateTime)e.OldValue);
                    break;
            }
        }

        /// <summary>
        /// Sets the intent-declaration exemption from the counterparty: the declaration is looked
        /// up by counterparty type, id and document date. It follows the same valid, invalid and
        /// off rules as the IdDichiarazione case, and always recomputes totals at the end.
        /// </summary>
        protected virtual void OnDataChanged_SoggettoDichiarazioneIntento(int idAnagrafica)
        {
            if (Entity.SoggettoDichiarazioneIntento)
            {
                DichiarazioneIntento dichiarazione = AlbeTorCommon.GetDichiarazioneIntento(mServerCommand.AlbeTor, Entity.TipologiaAnagrafica, idAnagrafica, Entity.DataDocumento);
                if (dichiarazione.IsValid)
                {
                    Entity.Impostazioni.SetEsenzione(true, dichiarazione.Iva);
                    Entity.IdDichiarazione = dichiarazione.IdDichiarazione;
                    Entity.IvaDichiarazionePrincipale = dichiarazione.Iva;
                    Entity.TipoDichiarazionePrincipale = dichiarazione.TipoDichiarazione;
                }
                else
                {
                    Entity.Impostazioni.SetEsenzione(true, string.Empty);
                    Entity.IdDichiarazione = 0;
                    Entity.IdDichiarazione2 = 0;
                }
            }
            else
            {
                Entity.Impostazioni.SetEsenzione(false, string.Empty);
                Entity.IdDichiarazione = 0;
                Entity.IdDichiarazione2 = 0;
            }
            CalcolaTotali(false);
        }

        /// <summary>
        /// Derives dependent dates from a new document date. Competence and VAT dates are copied
        /// only when they are still empty and the settings ask for it. The VAT date is also skipped
        /// under deferred VAT.
        /// </summary>
        protected virtual void OnDataChanged_DataDocumento()
        {
            if (!DBHelper.IsNullDate(Entity.DataDocumento))
            {
                InizializzaDateDaDataDocumento();

                if (DBHelper.IsNullDate(Entity.DataCompetenza))
                {
                    if (Entity.Impostazioni.CompetenzaDaDataDocumento)
                    {
                        Entity.DataCompetenza = Entity.DataDocumento;
                    }
                }
                if (DBHelper.IsNullDate(Entity.DataIva) && !Entity.IvaEsigibilitaDifferita && Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    Entity.DataIva = Entity.DataDocumento;
                }
            }

            // The exchange rate is refreshed for any non-base currency when the settings take the
            // rate date from the document date. This step runs even when the date is empty.
            if (Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) && Entity.Impostazioni.DataCambioDaDataDocumento)
                AggiornaFixing();


            // Controllo sulla dichiarazione di intento
            if (!DBHelper.IsNullDate(Entity.DataDocumento))
            {
                OnDataChanged_DataDocumento_DichiarazioneIntento();
            }

            // Due dates are cancelled on every document-date change, after all the date updates
            // above.
            AnnullaScadenze();
        }

        /// <summary>
        /// Left empty here. Because it is virtual, a derived manager can override it to add its own
        /// declaration check.
        /// </summary>
        protected virtual void OnDataChanged_DataDocumento_DichiarazioneIntento()
        {

        }

        /// <summary>
        /// Drops automatically computed opening due dates so they can be calculated again from the
        /// manual date. An empty date does nothing.
        /// </summary>
        void AggiornaDataManualeCalcoloScadenze(DateTime oldDataManualeCalcoloScadenze)
        {
            if (DBHelper.IsNullDate(Entity.DataManualeCalcoloScadenze))
                return;
            //Verifica se ci sono delle chiusure che fanno riferimento alle scadenze. In quel caso non si possono eliminare.
            if (!UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura))
            {
                //Se Impostato il flag per scadenze Manuali, non bisogna azzerare i dati. 
                //inoltre non li azzera se almeno una scdenza è stata modificata.
                if (!Entity.ScadenzeManuali && Entity.ScadenzeApertura.Count > 0 && Entity.ScadenzeApertura.Where(a => a.ImportoModificato == true || a.DataModificata == true ||
                a.AnnotazioneModificata == true || a.DataDocumentoModificata == true || a.NumeroDocumentoModificato == true).Count() == 0)
                {
                    // Runs only with no linked closures, manual due dates off, and at least one
                    // due date with none of its five modified flags set. For example, if one of
                    // three due dates has DataModificata, all three are kept.
                    Entity.ScadenzeApertura.Clear();
                }
            }
        }
    }
}
