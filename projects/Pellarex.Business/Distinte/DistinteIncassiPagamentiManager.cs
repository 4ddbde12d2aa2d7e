/*
 * Drives the editing card for a collections or payments batch ("distinta"), choosing behaviour by
 * whether TipoDocumento is DistintaIncassi or DistintaPagamenti. Header field changes, such as the
 * bank, the cash account, the currency, the date, the number and the property, are checked and may
 * be reverted, and they refresh the exchange rate, the visible columns and the read-only state.
 * Edits to detail rows update the selected grouped row and the entity totals by adding the
 * difference between the new and old values, so every handler needs the event's OldValue. OnInit
 * must run first, because it creates mServerCommand, which every AlbeTor lookup uses, and it wires
 * the grid callbacks. Actions open modals for importing scadenze, setting currency details and
 * posting, which is gated by OnAllowAction.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Any action, header property or slave property that this class does not handle is passed on
    /// to the base manager's handlers.
    /// </summary>
    public class DistinteIncassiPagamentiManager : DistinteIncassiPagamentiEffettiManager
    {
        public DistinteIncassiPagamentiManager()
        {
        }

        #region ActiveCard Properties

        /// <summary>
        /// Casts the base class's mEntity on every read, so an entity of any other type throws
        /// InvalidCastException here.
        /// </summary>
        public DistinteIncassiPagamentiEntity Entity
        {
            get
            {
                return (DistinteIncassiPagamentiEntity)mEntity;
            }
        }

        /// <summary>
        /// OnInit dereferences these descriptors without a null check, so they must already be
        /// assigned when it runs.
        /// </summary>
        public CodeControlDescriptor IdBancaDitta { get; protected set; }

        public CodeControlDescriptor CodContoCassa { get; protected set; }

        public CodeControlDescriptor Divisa { get; protected set; }

        public ControlDescriptor UsaContoCassa { get; protected set; }

        public GridControlDescriptor RigheRaggruppate { get; protected set; }

        public GridControlDescriptor RigheDettaglio { get; protected set; }

        public CodeControlDescriptor ProprietaPrimeNoteCont { get; protected set; }

        public GridControlDescriptor RighePrimeNoteContabilizzate { get; protected set; }

        public CodeControlDescriptor RigheDettaglio_DescrizioneBancaCliFor { get; protected set; }

        public CodeControlDescriptor ClasseAutorizzazione { get; protected set; }

        #endregion

        /// <summary>
        /// Calls base.OnInit first, then creates the server command and sets up the lookup views
        /// and grid callbacks that later handlers depend on.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // request the command interface 
            mServerCommand = CreateCommand<ActiveCardCommand>();

            IdBancaDitta.ViewName = "BancheDitta";
            CodContoCassa.ViewName = "PianoDeiContiSoloSottocontiP";
            Divisa.ViewName = "Divise";
            ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";

            // The cash account picker gets the user's account mask and the chart-of-accounts start
            // position, and it shows the "PianoDeiContiSoloSottocontiP" view.
            CodContoCassa.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContoCassa.BrowserStart = UIUtility.BrowserStartPDC;
            // Grouped rows are totals built from detail rows and are changed only by this code, so
            // users can't edit, add or delete them.
            RigheRaggruppate.IsReadOnly = true;
            RigheRaggruppate.AllowAddNew = false;
            RigheRaggruppate.AllowDelete = false;
            // Detail rows can't be added by hand; they arrive only through the ImportaScadenze
            // modal, but they can still be deleted (see RigheDettaglio_BeforeDelete).
            RigheDettaglio.AllowAddNew = false;
            RighePrimeNoteContabilizzate.IsReadOnly = true;
            // Hooks up the bank-browser filter, the delete guard and the edit guard for detail
            // rows, and the filter for the authorization class.
            RigheDettaglio_DescrizioneBancaCliFor.BrowserFilter = RigheDettaglio_DescrizioneBancaCliFor_BrowserFilter;
            RigheDettaglio.BeforeDelete = RigheDettaglio_BeforeDelete;
            RigheDettaglio.BeforeDataEdit = RigheDettaglio_BeforeDataEdit;
            ClasseAutorizzazione.ViewName = "ClasseAutorizzazione";
            ClasseAutorizzazione.BrowserFilter = ClasseAutorizzazione_BrowserFilter;
        }

        /// <summary>
        /// Handled properties don't call base.OnDataChanged; only the default branch reaches it.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string property = e.Property;
            switch (property)
            {
                case "BancaDitta":
                    // Loads the bank record so that its currency can be compared with, and then
                    // copied into, the batch.
                    BancaDitta banca = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, Entity.BancaDitta);

                    // With one currency for the whole batch and rows already present, the bank
                    // must use the batch currency, or the rows would be in the wrong currency.
                    if (!Entity.DivisaSuRighe)
                    {
                        if (!Entity.RigheScadenzeMS.Master.IsEmpty)
                        {
                            if (Entity.Divisa != banca.Divisa)
                            {
                                // Restores the previous bank and returns before any currency
                                // update; the cast assumes the old value is boxed as an int.
                                Entity.BancaDitta = (int)e.OldValue;

                                MessageList messages = new MessageList();
                                messages.Add(new MessageItem("Non è possibile moodificare la Banca Ditta, la divisa è errata", -1, MessageType.Error));

                                ClientCommand.ShowUserMessage(new TextItem("Errore:", -1), messages);
                                return;
                            }
                        }
                    }

                    // Adopts the bank's currency and then refreshes in order: ImpostaFixing may
                    // replace CambioDistintaEDI, and GestisciCampiDivisa reads it when it picks
                    // the amount format.
                    Entity.Divisa = banca.Divisa;
                    ImpostaFixing();
                    GestisciCampiDivisa();
                    AbilitaCassaBanca();

                    break;

                // Turning the cash account on fills in the default cash account from Impostazioni
                // when it is blank, and the base currency with fixing 1 when the currency is
                // blank. It also clears the bank, since 0 means "no bank" in the OnAllowAction
                // checks.
                case "UsaContoCassa":
                    if (Entity.UsaContoCassa)
                    {
                        if (string.IsNullOrWhiteSpace(Entity.ContoCassa))
                        {
                            Entity.ContoCassa = Entity.Impostazioni.ContoCassa;
                        }

                        if (string.IsNullOrWhiteSpace(Entity.Divisa))
                        {
                            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
                            Entity.Fixing = 1;
                        }

                        Entity.BancaDitta = 0;
                    }
                    else
                    {
                        // Turning it off only blanks the cash account and leaves the currency as
                        // it was.
                        Entity.ContoCassa = string.Empty;
                    }

                    ImpostaFixing();
                    GestisciCampiDivisa();
                    AbilitaCassaBanca();
                    break;

                case "DataDistinta":
                    // A foreign-currency batch that is already partly posted can't change its
                    // date, so the warning is shown and the old date is put back.
                    if (Entity.StatoDistinta == TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale && Entity.DistintaInDivisa == true)
                    {
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("Non è possibile cambiare la data distinta in una distinta in valuta già parzialmente contabilizzata", -1, MessageType.Warning));

                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);

                        Entity.DataDistinta = (DateTime)e.OldValue;
                        break;
                    }

                    // A null date skips both the automatic renumbering and the fixing update.
                    if (!DBHelper.IsNullDate(Entity.DataDistinta))
                    {
                        if (Entity.Impostazioni.NumerazioneAutomatica)
                        {
                            ImpostaNumerazioneAutomatica();
                        }

                        // The fixing date follows the batch date only if it still equalled the old
                        // batch date. For example, if both were the 10th and the date moves to the
                        // 15th, the fixing date becomes the 15th and the rate is reloaded; a
                        // fixing date of the 12th would stay as it is.
                        if (Entity.DataFixing == (DateTime)e.OldValue)
                        {
                            Entity.DataFixing = Entity.DataDistinta;
                            ImpostaFixing();
                        }
                    }
                    break;

                case "NumeroDistinta":
                    // A duplicate number only raises a warning; the number is kept.
                    if (AlbeTorCommon.GetDuplicatoDocumento(mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.IdDistinta, Entity.DataDistinta, TipoFamigliaDocumento.Nessuno, "0", Entity.NumeroDistinta).IsValid)
                    {
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("Il documento è già stato inserito", -1));

                        ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), message);
                    }
                    break;

                case "Divisa":
                    ImpostaFixing();
                    GestisciCampiDivisa();
                    break;

                // The property record decides whether each row has its own currency, and that
                // changes which columns and formats are shown.
                case "Proprieta":
                    ProprietaDocumentoContabile prop = AlbeTorCommon.GetProprietaDocumentoContabile(mServerCommand.AlbeTor, Entity.Proprieta);
                    Entity.DivisaSuRighe = prop.DivisaSuRighe;
                    GestisciCampiDivisa();
                    break;

                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Every slave except "RigheScadenzeMSSlave" returns here without calling the base handler,
        /// so the default branch below only handles other properties of that slave.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave != "RigheScadenzeMSSlave")
                return;

            // Ricalcoliamo i valori della riga raggruppata
            RigaScadenzaDistinteDettagliata rigaSelezionata = (RigaScadenzaDistinteDettagliata)e.CurrentItem;
            // Uses the grouped grid's current row as the parent of the edited detail row; if no
            // grouped row is current, the later updates will throw.
            RigaScadenzaDistinteRaggruppata rigaRaggruppataSelezionata = this.RigheRaggruppate.CurrentItem as RigaScadenzaDistinteRaggruppata;

            string property = e.Property;

            switch (property)
            {
                case "ImportoChiusura":
                    {
                        // ControlloSovracchiusura can also silently put ImportoChiusura back to
                        // its old value when the sign flips; a true result means the amount is
                        // larger than the open balance, and the change is undone with a message.
                        if (ControlloSovracchiusura(rigaSelezionata, e))
                        {
                            rigaSelezionata.ImportoChiusura = (decimal)e.OldValue;

                            ClientCommand.ShowUserMessage(new MessageItem("Non è possibile sovracchiudere una scadenza. E' stato reimpostato l'importo precedente"));
                            return;
                        }

                        // With a currency on each row, the rate is looked up for the row's
                        // currency at DataFixing; otherwise the batch rate is used. The other two
                        // cases choose their rate the same way.
                        Cambio cambioChiusura;
                        if (Entity.DivisaSuRighe)
                        {
                            cambioChiusura = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, rigaSelezionata.Divisa, Entity.DataFixing);
                        }
                        else
                        {
                            cambioChiusura = Entity.CambioDistintaEDI;
                        }

                        // A row in base currency has no exchange difference, so its earlier
                        // contribution is taken off the batch total and zeroed.
                        if (rigaSelezionata.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
                        {
                            Entity.DifferenzaCambioValutaBase -= rigaSelezionata.DifferenzaCambioRiga;
                            rigaSelezionata.DifferenzaCambioRiga = 0;
                        }
                        else
                        {
                            RicalcolaDifferenzaCambio(rigaSelezionata, cambioChiusura);
                        }

                        // Saved before RicalcolaValoriVB overwrites SaldoNetto with
                        // ImportoChiusura, so that CalcolaTotali can apply the true difference.
                        decimal oldSaldoNetto = rigaSelezionata.SaldoNetto;
                        decimal oldSaldoNettoVB = rigaSelezionata.SaldoNettoVB;

                        RicalcolaValoriVB(rigaSelezionata, rigaRaggruppataSelezionata, (decimal)e.OldValue, cambioChiusura);

                        // Rows that are parcelle also have their withholding amounts recalculated
                        // for the new closing amount, using the row rate only when each row has
                        // its own currency.
                        if (rigaSelezionata.IsParcella())
                        {
                            if (Entity.DivisaSuRighe)
                            {
                                Entity.RicalcolaValoriPercipienti(rigaSelezionata, (decimal)e.OldValue, cambioChiusura);
                            }
                            else
                            {
                                Entity.RicalcolaValoriPercipienti(rigaSelezionata, (decimal)e.OldValue);
                            }
                        }

                        // Net amount = closing − IRPEF − Enasarco percipienti − one third of INPS
                        // − one third of INAIL, each third rounded in the document currency. For
                        // example, 1000 − 200 − 0 − 30 − 10 = 760 with INPS 90 and INAIL 30. The
                        // next line repeats this with base-currency amounts and rounding.
                        rigaSelezionata.SaldoNetto = rigaSelezionata.ImportoChiusura - rigaSelezionata.ImportoIrpef - rigaSelezionata.EnasarcoPercipienti - cambioChiusura.ValutaDocumento.Arrotonda(rigaSelezionata.ImportoInps / 3) - cambioChiusura.ValutaDocumento.Arrotonda(rigaSelezionata.ImportoInail / 3);
                        rigaSelezionata.SaldoNettoVB = rigaSelezionata.ImportoChiusuraVB - rigaSelezionata.ImportoIrpefVB - rigaSelezionata.EnasarcoPercipientiVB - cambioChiusura.ValutaBase.Arrotonda(rigaSelezionata.ImportoInpsVB / 3) - cambioChiusura.ValutaBase.Arrotonda(rigaSelezionata.ImportoInailVB / 3);

                        CalcolaTotali(rigaRaggruppataSelezionata, rigaSelezionata.SaldoNetto, rigaSelezionata.SaldoNettoVB, oldSaldoNetto, oldSaldoNettoVB);
                    }
                    break;

                // Editing the paid amount turns the gap to the closing amount into rounding. For
                // collections it is paid − closing, and for payments closing − paid. For example,
                // a collection closing 100 and paid 99.50 gives −0.50.
                case "ImportoIncassatoPagato":
                    {
                        Cambio cambioRiga;
                        if (Entity.DivisaSuRighe)
                        {
                            cambioRiga = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, rigaSelezionata.Divisa, Entity.DataFixing);
                        }
                        else
                        {
                            cambioRiga = Entity.CambioDistintaEDI;
                        }

                        // The old paid amount is converted at the current rate, so the TotaleVB
                        // change is measured at a single rate.
                        decimal totaleVBOriginale = cambioRiga.ControvaloreVB((decimal)e.OldValue);

                        decimal arrotondamentoOriginale = rigaSelezionata.Arrotondamento;

                        if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
                        {
                            rigaSelezionata.Arrotondamento = rigaSelezionata.ImportoIncassatoPagato - rigaSelezionata.ImportoChiusura;
                        }
                        else
                        {
                            rigaSelezionata.Arrotondamento = rigaSelezionata.ImportoChiusura - rigaSelezionata.ImportoIncassatoPagato;
                        }

                        decimal diffArrotondamento = rigaSelezionata.Arrotondamento - arrotondamentoOriginale;

                        decimal arrotondamentoVBOriginale;
                        decimal diffArrotondamentoVB;

                        // In base currency the VB fields mirror the document fields with no
                        // conversion.
                        if (rigaSelezionata.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
                        {
                            rigaSelezionata.ArrotondamentoVB = rigaSelezionata.Arrotondamento;
                            diffArrotondamentoVB = diffArrotondamento;
                            rigaSelezionata.ImportoIncassatoPagatoVB = rigaSelezionata.ImportoIncassatoPagato;
                        }
                        else
                        {
                            arrotondamentoVBOriginale = rigaSelezionata.ArrotondamentoVB;

                            rigaSelezionata.ArrotondamentoVB = cambioRiga.ControvaloreVB(rigaSelezionata.Arrotondamento);
                            diffArrotondamentoVB = rigaSelezionata.ArrotondamentoVB - arrotondamentoVBOriginale;
                            rigaSelezionata.ImportoIncassatoPagatoVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoIncassatoPagato);
                        }

                        // Aggiorniamo anche i totali delle righe raggruppate
                        rigaRaggruppataSelezionata.ImportoIncassatoPagato += rigaSelezionata.ImportoIncassatoPagato - (decimal)e.OldValue;
                        // The group's VB rounding is reconverted from its whole document rounding
                        // at this row's rate, not accumulated.
                        rigaRaggruppataSelezionata.Arrotondamento += diffArrotondamento;
                        rigaRaggruppataSelezionata.ArrotondamentoVB = cambioRiga.ControvaloreVB(rigaRaggruppataSelezionata.Arrotondamento);

                        Entity.Totale += rigaSelezionata.ImportoIncassatoPagato - (decimal)e.OldValue;
                        Entity.TotaleVB += rigaSelezionata.ImportoIncassatoPagatoVB - totaleVBOriginale;

                        // Base-currency rounding is added for payments and subtracted for
                        // collections; RigheDettaglio_BeforeDelete reverses it with the same
                        // signs.
                        if (Entity.TipoDocumento == TipologiaDocumento.DistintaPagamenti)
                        {
                            Entity.ArrotondamentoValutaBase += diffArrotondamentoVB;
                        }
                        else
                        {
                            Entity.ArrotondamentoValutaBase -= diffArrotondamentoVB;
                        }
                    }
                    break;

                // The inverse of the case above: the rounding is kept and the paid amount is
                // derived from it, as closing − rounding for payments and closing + rounding for
                // collections.
                case "Arrotondamento":
                    {
                        Cambio cambioLettura;
                        if (Entity.DivisaSuRighe)
                        {
                            cambioLettura = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, rigaSelezionata.Divisa, Entity.DataFixing);
                        }
                        else
                        {
                            cambioLettura = Entity.CambioDistintaEDI;
                        }

                        // The row's old paid amount and VB values are captured before they are
                        // overwritten, so that only differences go into the group and the totals.
                        decimal oldTotaleRiga = rigaSelezionata.ImportoIncassatoPagato;
                        decimal oldTotaleRigaVB = 0;
                        decimal oldArrotondamentoVB = rigaSelezionata.ArrotondamentoVB;

                        if (rigaSelezionata.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
                        {
                            oldTotaleRigaVB = rigaSelezionata.ImportoIncassatoPagato;
                        }
                        else
                        {
                            oldTotaleRigaVB = cambioLettura.ControvaloreVB(rigaSelezionata.ImportoIncassatoPagato);
                        }

                        if (Entity.TipoDocumento == TipologiaDocumento.DistintaPagamenti)
                        {
                            rigaSelezionata.ImportoIncassatoPagato = rigaSelezionata.ImportoChiusura - rigaSelezionata.Arrotondamento;
                        }
                        else
                        {
                            rigaSelezionata.ImportoIncassatoPagato = rigaSelezionata.ImportoChiusura + rigaSelezionata.Arrotondamento;
                        }

                        decimal diffTotaleDistinta = rigaSelezionata.ImportoIncassatoPagato - oldTotaleRiga;

                        if (rigaSelezionata.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
                        {
                            rigaSelezionata.ArrotondamentoVB = rigaSelezionata.Arrotondamento;
                            rigaSelezionata.ImportoIncassatoPagatoVB = rigaSelezionata.ImportoIncassatoPagato;
                        }
                        else
                        {
                            rigaSelezionata.ArrotondamentoVB = cambioLettura.ControvaloreVB(rigaSelezionata.Arrotondamento);
                            rigaSelezionata.ImportoIncassatoPagatoVB = cambioLettura.ControvaloreVB(rigaSelezionata.ImportoIncassatoPagato);
                        }

                        decimal diffTotaleDistintaVB = rigaSelezionata.ImportoIncassatoPagatoVB - oldTotaleRigaVB;

                        // Aggiorniamo anche i totali delle righe raggruppate
                        rigaRaggruppataSelezionata.Arrotondamento += rigaSelezionata.Arrotondamento - (decimal)e.OldValue;
                        // As above, the group's VB rounding is reconverted at this row's rate from
                        // the group's full rounding.
                        rigaRaggruppataSelezionata.ArrotondamentoVB = cambioLettura.ControvaloreVB(rigaRaggruppataSelezionata.Arrotondamento);
                        rigaRaggruppataSelezionata.ImportoIncassatoPagato += diffTotaleDistinta;

                        if (Entity.TipoDocumento == TipologiaDocumento.DistintaPagamenti)
                        {
                            Entity.ArrotondamentoValutaBase += rigaSelezionata.ArrotondamentoVB - oldArrotondamentoVB;
                        }
                        else
                        {
                            Entity.ArrotondamentoValutaBase -= rigaSelezionata.ArrotondamentoVB - oldArrotondamentoVB;
                        }

                        Entity.Totale += diffTotaleDistinta;
                        Entity.TotaleVB += diffTotaleDistintaVB;
                    }
                    break;

                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Applies the change in net amount to the group's SaldoNetto and to the batch Rate and
        /// Totale in both currencies. For example, going from 760 to 800 adds 40 to each; the
        /// group's VB fields are not touched.
        /// </summary>
        private void CalcolaTotali(RigaScadenzaDistinteRaggruppata rigaGruppo, decimal saldoNetto, decimal saldoNettoVB, decimal oldSaldoNetto, decimal oldSaldoNettoVB)
        {
            decimal diffSaldo = saldoNetto - oldSaldoNetto;
            decimal diffSaldoVB = saldoNettoVB - oldSaldoNettoVB;

            rigaGruppo.SaldoNetto += diffSaldo;

            Entity.Rate += diffSaldo;
            Entity.RateVB += diffSaldoVB;

            Entity.Totale += diffSaldo;
            Entity.TotaleVB += diffSaldoVB;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // The posted-entries card can only be opened when at least one posted entry is
                // listed.
                case "CMApriPrimaNota":
                    return (!Entity.RighePrimeNoteContabilizzate.IsEmpty);
                // Currency details can be edited only while the card is being edited, a bank or
                // cash account is set, the currency is foreign, the batch isn't partly posted and
                // there is one currency for the whole batch.
                case "ImpostaInfoDivisa":
                    if (Entity.EntityState != CardEntityState.None)
                    {
                        if (Entity.BancaDitta != 0 || Entity.UsaContoCassa)
                        {
                            if (Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) && Entity.StatoDistinta != TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale)
                                return (!Entity.DivisaSuRighe);
                        }
                    }
                    return false;

                // Importing needs editing mode, a new or partly posted batch, a currency, and a
                // bank or cash account.
                case "ImportaScadenze":
                    if (Entity.EntityState != CardEntityState.None)
                    {
                        if (Entity.StatoDistinta == TipoStatoDistinteIncassiPagamenti.Nuova || Entity.StatoDistinta == TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale)
                        {
                            if (!string.IsNullOrWhiteSpace(Entity.Divisa))
                            {
                                return (Entity.BancaDitta != 0 || Entity.UsaContoCassa);
                            }
                        }
                    }
                    return false;

                // Unlike the other actions, posting requires the card not to be in edit mode
                // (EntityState None), and the batch must have rows and be new or partly posted.
                case "Contabilizza":
                    if (Entity.StatoDistinta == TipoStatoDistinteIncassiPagamenti.Nuova || Entity.StatoDistinta == TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale)
                    {
                        if (!Entity.RigheScadenzeMS.Master.IsEmpty)
                        {
                            return Entity.EntityState == CardEntityState.None;
                        }
                    }
                    return false;
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "CMApriPrimaNota":
                    {
                        // Opens the definitive entry card for definitive entries and the
                        // provisional entry card for any other type.
                        RigaPrimeNoteContabilizzate primanotaSelezionata = this.RighePrimeNoteContabilizzate.CurrentItem as RigaPrimeNoteContabilizzate;

                        ClientCommand cc = ClientCommand;

                        cc.ShowCard(ItemName.GetItemName(primanotaSelezionata.TipoDocumento == Pellarex.Enum.TipologiaDocumento.PrimaNotaDefinitiva ? Pellarex.Enum.TipologiaDocumento.PrimaNotaDefinitiva : Pellarex.Enum.TipologiaDocumento.PrimaNotaProvvisoria, TipoRegistro.Nessuno), primanotaSelezionata.IdPrimaNota);
                    }
                    break;
                case "ImpostaInfoDivisa":
                    // The modal edits the Entity instance directly, so the columns are refreshed
                    // once it closes.
                    ClientCommand.ShowModal<DistinteIncassiPagamentiEntity>("DistinteImpostaDivisa", null, Entity);
                    GestisciCampiDivisa();
                    break;
                case "ImportaScadenze":
                    string modal;
                    if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
                    {
                        modal = "DistinteIncassiImportaScadenze";
                    }
                    else
                    {
                        modal = "DistintePagamentiImportaScadenze";
                    }
                    // The modal entity is filled in by the overridable
                    // GetParametriModaleImportazioneScadenze before it is shown; a null result
                    // means nothing was imported.
                    ImportaScadenzeIncassiPagamentiEntity entityModale = mServerCommand.GetEntity<ImportaScadenzeIncassiPagamentiEntity>(modal);
                    GetParametriModaleImportazioneScadenze(entityModale);
                    AggiornaDistintaResult result = ClientCommand.ShowModal<AggiornaDistintaResult>(modal, entityModale);
                    if (result != null)
                    {
                        // The scadenze count is increased, while the rows, Rate, Totale and the
                        // rounding and exchange totals are replaced by the modal's results;
                        // amounts are stored as absolute values.
                        Entity.NrScadenzeDistinta += result.ScadenzeSelezionate;
                        Entity.RigheScadenzeMS = result.RigheScadenzeDistinta;
                        Entity.Rate = Math.Abs(result.Rate);
                        Entity.ArrotondamentoValutaBase = result.ArrotondamentoValutaBase;
                        Entity.DifferenzaCambioValutaBase = result.DifferenzaCambioValutaBase;
                        Entity.Totale = Math.Abs(result.Totale);
                        // RateVB is increased for collections and for per-row-currency payments
                        // but replaced otherwise; TotaleVB is increased only for collections.
                        if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
                        {
                            Entity.RateVB += Math.Abs(result.RateValutaBase);
                            Entity.TotaleVB += Math.Abs(result.TotaleValutaBase);
                        }
                        else
                        {
                            if (Entity.TipoDocumento == TipologiaDocumento.DistintaPagamenti && Entity.DivisaSuRighe == true)
                            {
                                Entity.RateVB += Math.Abs(result.RateValutaBase);
                                Entity.TotaleVB = Math.Abs(result.TotaleValutaBase);
                            }
                            else
                            {
                                Entity.RateVB = Math.Abs(result.RateValutaBase);
                                Entity.TotaleVB = Math.Abs(result.TotaleValutaBase);
                            }
                        }

                        // Once rows exist, the currency and property are locked so that they can't
                        // drift from the imported rows.
                        Divisa.IsReadOnly = !Entity.RigheScadenzeMS.Master.IsEmpty;
                        ProprietaPrimeNoteCont.IsReadOnly = !Entity.RigheScadenzeMS.Master.IsEmpty;
                    }
                    // Runs whether or not the import was confirmed; the bank stays locked while a
                    // cash account is in use.
                    IdBancaDitta.IsReadOnly = Entity.UsaContoCassa;
                    break;

                case "Contabilizza":
                    // Sets up the posting wizard for just this batch: the from and to number and
                    // date are the same, and the causale is "INC" for collections and "PAG" for
                    // payments.
                    ContabilizzazioneDistinteEntity contabilizzazioneEntity = mServerCommand.GetEntity<ContabilizzazioneDistinteEntity>("ContabilizzazioneDistinte");
                    contabilizzazioneEntity.BancaDitta = Entity.BancaDitta;
                    contabilizzazioneEntity.ContoCassa = Entity.ContoCassa;
                    contabilizzazioneEntity.DalNumeroDistinta = Entity.NumeroDistinta;
                    contabilizzazioneEntity.AlNumeroDistinta = Entity.NumeroDistinta;
                    contabilizzazioneEntity.DallaDataDistinta = Entity.DataDistinta;
                    contabilizzazioneEntity.AllaDataDistinta = Entity.DataDistinta;
                    // The currency is passed only for a single-currency batch, and the fixing only
                    // when it was entered by hand; otherwise the wizard keeps its own values.
                    if (!Entity.DivisaSuRighe) contabilizzazioneEntity.Divisa = Entity.Divisa;
                    if (Entity.FixingManuale)
                    {
                        contabilizzazioneEntity.FixingManuale = Entity.FixingManuale;
                        contabilizzazioneEntity.Fixing = Entity.Fixing;
                    }
                    contabilizzazioneEntity.DataFixing = Entity.DataFixing;
                    contabilizzazioneEntity.TipoDistintaContabilizzare = Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi ? TipoDistintaDaContabilizzare.DistintaIncassi : TipoDistintaDaContabilizzare.DistintaPagamenti;
                    contabilizzazioneEntity.CausaleContabile = Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi ? "INC" : "PAG";
                    ClientCommand.ShowWizard("ContabilizzazioneDistinte", contabilizzazioneEntity);
                    break;

                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Virtual, so derived managers can change the parameters; it copies the batch state the
        /// import modal needs to add rows to it.
        /// </summary>
        protected virtual void GetParametriModaleImportazioneScadenze(ImportaScadenzeIncassiPagamentiEntity entityModale)
        {
            // The scadenze date range covers the whole month that contains the batch date, from
            // its first to its last day.
            entityModale.DallaDataScadenza = DateUtility.PrimoGiornoMese(Entity.DataDistinta);
            entityModale.AllaDataScadenza = DateUtility.UltimoGiornoMese(Entity.DataDistinta);

            entityModale.DivisaSuRighe = Entity.DivisaSuRighe;

            entityModale.DataFixing = Entity.DataFixing;
            entityModale.Divisa = Entity.Divisa;
            entityModale.Cambio = Entity.CambioDistintaEDI;

            entityModale.TipoDistinta = Entity.TipoDocumento;
            entityModale.IdDistinta = Entity.IdDistinta;

            // Passes the current rows so that the modal can merge with them; the cast throws if
            // RigheScadenzeMS isn't a TempTable1N.
            entityModale.RigheDistintaEsistenti = (TempTable1N)Entity.RigheScadenzeMS;
            // The current total and scadenze count are each passed twice, as the batch value and
            // as the starting value of the selection.
            entityModale.TotaleDistinta = Entity.Totale;
            entityModale.TotaleSelezioneDistinta = Entity.Totale;
            entityModale.GestisciPrimeNoteInfragruppo = Entity.Impostazioni.GestisciPrimeNoteInfragruppo;
            entityModale.AncheProvvisorie = Entity.ConsideraProvvisorie;
            entityModale.UsaContoCassa = Entity.UsaContoCassa;
            entityModale.NrScadenzeDistinta = Entity.NrScadenzeDistinta;
            entityModale.NrScadenzeSelezioneDistinta = Entity.NrScadenzeDistinta;
            // The collecting bank is passed only for collections.
            if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
            {
                entityModale.BancaIncasso = Entity.BancaDitta;
            }
        }

        /// <summary>
        /// After Insert or Modify, the currency and property are locked when the batch already has
        /// rows, as after an import.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Insert" || action == "Modify")
            {
                Divisa.IsReadOnly = !Entity.RigheScadenzeMS.Master.IsEmpty;
                ProprietaPrimeNoteCont.IsReadOnly = !Entity.RigheScadenzeMS.Master.IsEmpty;
            }
        }

        /// <summary>
        /// The order matters: GestisciCampiDivisa clears every hidden column, so
        /// GestisciCampiInfragruppo must run after it or its column would be shown again.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            AbilitaCassaBanca();
            GestisciCampiDivisa();
            GestisciCampiInfragruppo();
            // The authorization class can be edited only when the entity allows authorization of
            // payment batches.
            ClasseAutorizzazione.IsReadOnly = !Entity.AbilitaAutorizzazioneDistintaPagamenti;
        }

        /// <summary>
        /// Returns true when the new closing amount is larger than the open balance in the expected
        /// direction: for collections, Dare − Avere when positive and Avere − Dare when negative;
        /// for payments the reverse. For example, a collection with Dare 500 and Avere 0 changed
        /// from 400 to 600 gives 600 &gt; 500, which is true.
        /// </summary>
        private bool ControlloSovracchiusura(RigaScadenzaDistinteDettagliata rigaSelezionata, DataSlaveChangedEventArgs e)
        {
            bool isSovrachiuso;
            if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
            {
                if (rigaSelezionata.ImportoChiusura > 0)
                {
                    if ((decimal)e.OldValue > 0)
                    {
                        isSovrachiuso = Math.Abs(rigaSelezionata.ImportoChiusura) > rigaSelezionata.ImportoDareApertura - rigaSelezionata.ImportoAvereApertura;
                    }
                    else
                    {
                        // A sign change from the old value isn't reported; the amount is reset to
                        // the old value instead. A new value of 0 takes the negative branch, so
                        // zeroing a positive amount is also reverted.
                        isSovrachiuso = false;
                        rigaSelezionata.ImportoChiusura = (decimal)e.OldValue;
                    }
                }
                else
                {
                    if ((decimal)e.OldValue < 0)
                    {
                        isSovrachiuso = Math.Abs(rigaSelezionata.ImportoChiusura) > rigaSelezionata.ImportoAvereApertura - rigaSelezionata.ImportoDareApertura;
                    }
                    else
                    {
                        isSovrachiuso = false;
                        rigaSelezionata.ImportoChiusura = (decimal)e.OldValue;
                    }
                }
            }
            else
            {
                if (rigaSelezionata.ImportoChiusura > 0)
                {
                    if ((decimal)e.OldValue > 0)
                    {
                        isSovrachiuso = Math.Abs(rigaSelezionata.ImportoChiusura) > rigaSelezionata.ImportoAvereApertura - rigaSelezionata.ImportoDareApertura;
                    }
                    else
                    {
                        isSovrachiuso = false;
                        rigaSelezionata.ImportoChiusura = (decimal)e.OldValue;
                    }
                }
                else
                {
                    if ((decimal)e.OldValue < 0)
                    {
                        isSovrachiuso = Math.Abs(rigaSelezionata.ImportoChiusura) > rigaSelezionata.ImportoDareApertura - rigaSelezionata.ImportoAvereApertura;
                    }
                    else
                    {
                        isSovrachiuso = false;
                        rigaSelezionata.ImportoChiusura = (decimal)e.OldValue;
                    }
                }
            }

            return isSovrachiuso;
        }

        /// <summary>
        /// Se la licenza del gestionale non prevede la possibilità di gestire la prima nota infragruppo (quindi se gestionale è Azienda) togli dalla griglia principale la colonna del soggetto infragruppo
        /// </summary>
        private void GestisciCampiInfragruppo()
        {
            // Only ever adds the hidden column and never removes it; the column comes back only
            // through the Clear in GestisciCampiDivisa.
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.Infragruppo) || !Entity.Impostazioni.GestisciPrimeNoteInfragruppo)
            {
                RigheRaggruppate.HiddenColumns.Add("SoggettoInfragruppo");
            }
        }

        /// <summary>
        /// Questo metodo di fatto serve a ricalcolare i valori VB sia del raggruppato che del dettaglio in base al tipo di documento delle scadenze che stai salvando. Lo si usa di fatto sia quando si cambia l'importo di chiusura/incassato-pagato sia all'evento onchange di chiusura tutto
        /// </summary>
        /// <param name="rigaSelezionata"></param>
        /// <param name="rigaGruppo"></param>
        /// <param name="oldValue"></param>
        /// <param name="cambioRiga"></param>
        private void RicalcolaValoriVB(RigaScadenzaDistinteDettagliata rigaSelezionata, RigaScadenzaDistinteRaggruppata rigaGruppo, decimal oldValue, Cambio cambioRiga)
        {
            // Closing always resets both the paid and the net amount to the closing amount, while
            // the Arrotondamento field itself is left unchanged.
            rigaSelezionata.ImportoIncassatoPagato = rigaSelezionata.ImportoChiusura;
            rigaSelezionata.SaldoNetto = rigaSelezionata.ImportoChiusura;

            // Both group changes are measured against the old closing amount, including the
            // group's paid amount.
            rigaGruppo.ImportoChiusura += rigaSelezionata.ImportoChiusura - oldValue;
            rigaGruppo.ImportoIncassatoPagato += rigaSelezionata.ImportoIncassatoPagato - oldValue;

            if (rigaSelezionata.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                rigaSelezionata.ImportoIncassatoPagatoVB = rigaSelezionata.ImportoIncassatoPagato;
                rigaSelezionata.ImportoChiusuraVB = rigaSelezionata.ImportoChiusura;
                rigaSelezionata.ArrotondamentoVB = rigaSelezionata.Arrotondamento;

                // The side is picked by comparing Dare with Avere: a row with more Dare gets the
                // closing amount on Dare, and any other row, including ties, gets it on Avere.
                if (rigaSelezionata.ImportoDare > rigaSelezionata.ImportoAvere)
                {
                    rigaSelezionata.ImportoDare = rigaSelezionata.ImportoChiusura;
                    rigaSelezionata.ImportoDareVB = rigaSelezionata.ImportoChiusura;

                    rigaGruppo.ImportoDare += rigaSelezionata.ImportoChiusura - oldValue;
                    rigaGruppo.ImportoDareVB += rigaSelezionata.ImportoChiusura - oldValue;
                }
                else
                {
                    rigaSelezionata.ImportoAvere = rigaSelezionata.ImportoChiusura;
                    rigaSelezionata.ImportoAvereVB = rigaSelezionata.ImportoChiusura;

                    rigaGruppo.ImportoAvere += rigaSelezionata.ImportoChiusura - oldValue;
                    rigaGruppo.ImportoAvereVB += rigaSelezionata.ImportoChiusura - oldValue;
                }
            }
            else
            {
                // Impostiamo il corretto controvalore
                rigaSelezionata.ImportoIncassatoPagatoVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoIncassatoPagato);
                rigaSelezionata.ImportoChiusuraVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoChiusura);
                rigaSelezionata.ArrotondamentoVB = cambioRiga.ControvaloreVB(rigaSelezionata.Arrotondamento);

                // For a foreign currency, the group's VB side is reconverted in full from its
                // document amount at this row's rate.
                if (rigaSelezionata.ImportoDare > rigaSelezionata.ImportoAvere)
                {
                    rigaSelezionata.ImportoDare = rigaSelezionata.ImportoChiusura;
                    rigaSelezionata.ImportoDareVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoChiusura);

                    rigaGruppo.ImportoDare += rigaSelezionata.ImportoChiusura - oldValue;
                    rigaGruppo.ImportoDareVB = cambioRiga.ControvaloreVB(rigaGruppo.ImportoDare);
                }
                else
                {
                    rigaSelezionata.ImportoAvere = rigaSelezionata.ImportoChiusura;
                    rigaSelezionata.ImportoAvereVB = cambioRiga.ControvaloreVB(rigaSelezionata.ImportoChiusura);

                    rigaGruppo.ImportoAvere += rigaSelezionata.ImportoChiusura - oldValue;
                    rigaGruppo.ImportoAvereVB = cambioRiga.ControvaloreVB(rigaGruppo.ImportoAvere);
                }
            }
        }

        /// <summary>
        /// Finds the share of the open balance that is being closed, e.g. 500 of 1000 is 50%.
        /// Applying that share to the opening VB amount (900 gives 450) and subtracting today's
        /// value of the closing (say 480) gives a difference of −30, rounded in base currency. The
        /// open balance must not be zero, or the decimal division throws DivideByZeroException.
        /// </summary>
        private void RicalcolaDifferenzaCambio(RigaScadenzaDistinteDettagliata rigaSelezionata, Cambio cambio)
        {
            decimal oldDifferenzaRiga = rigaSelezionata.DifferenzaCambioRiga;
            decimal percentuale = rigaSelezionata.ImportoChiusura * 100 / Math.Abs(rigaSelezionata.ImportoDareApertura - rigaSelezionata.ImportoAvereApertura);
            if (rigaSelezionata.ImportoDareVBApertura > rigaSelezionata.ImportoAvereVBApertura)
            {
                rigaSelezionata.DifferenzaCambioRiga = cambio.ValutaBase.Arrotonda(rigaSelezionata.ImportoDareVBApertura * percentuale / 100 - cambio.ControvaloreVB(rigaSelezionata.ImportoChiusura));
            }
            else
            {
                rigaSelezionata.DifferenzaCambioRiga = cambio.ValutaBase.Arrotonda(rigaSelezionata.ImportoAvereVBApertura * percentuale / 100 - cambio.ControvaloreVB(rigaSelezionata.ImportoChiusura));
            }

            // Swaps the row's old difference for the new one in the batch total, so repeated edits
            // don't add up.
            Entity.DifferenzaCambioValutaBase = Entity.DifferenzaCambioValutaBase - oldDifferenzaRiga + rigaSelezionata.DifferenzaCambioRiga;
        }

        private void GestisciCampiDivisa()
        {
            // Gestiamo la visibilità dei vari campi di immissione importo / aggiornamento totale
            RigheRaggruppate.HiddenColumns.Clear();
            RigheDettaglio.HiddenColumns.Clear();

            // VB columns and the row currency column are hidden only for a single-currency batch
            // in base currency; the amount format then follows the base currency.
            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current) && !Entity.DivisaSuRighe)
            {
                RigheRaggruppate.HiddenColumns.Add("ImportoDareVB");
                RigheRaggruppate.HiddenColumns.Add("ImportoAvereVB");
                RigheRaggruppate.HiddenColumns.Add("SaldoVB");
                RigheRaggruppate.HiddenColumns.Add("ArrotondamentoVB");

                RigheDettaglio.HiddenColumns.Add("ImportoDareVB");
                RigheDettaglio.HiddenColumns.Add("ImportoAvereVB");
                RigheDettaglio.HiddenColumns.Add("SaldoVB");
                RigheDettaglio.HiddenColumns.Add("ArrotondamentoVB");

                RigheDettaglio.HiddenColumns.Add("ImportoIrpefVB");
                RigheDettaglio.HiddenColumns.Add("ImportoEnasarcoVB");
                RigheDettaglio.HiddenColumns.Add("EnasarcoPercipientiVB");
                RigheDettaglio.HiddenColumns.Add("EnasarcoAziendaVB");
                RigheDettaglio.HiddenColumns.Add("ImportoInpsVB");
                RigheDettaglio.HiddenColumns.Add("ImportoInailVB");
                RigheDettaglio.HiddenColumns.Add("SaldoNettoVB");             

                RigheDettaglio.HiddenColumns.Add("Divisa");

                FormatInfoList["Valuta"] = Entity.CambioDistintaEDI.ValutaBase.FormatInfoValuta;
            }
            else
            {
                RigheRaggruppate.HiddenColumns.Remove("ImportoDareVB");
                RigheRaggruppate.HiddenColumns.Remove("ImportoAvereVB");
                RigheRaggruppate.HiddenColumns.Remove("SaldoVB");
                RigheRaggruppate.HiddenColumns.Remove("ArrotondamentoVB");

                RigheDettaglio.HiddenColumns.Remove("ImportoDareVB");
                RigheDettaglio.HiddenColumns.Remove("ImportoAvereVB");
                RigheDettaglio.HiddenColumns.Remove("SaldoVB");
                RigheDettaglio.HiddenColumns.Remove("ArrotondamentoVB");

                RigheDettaglio.HiddenColumns.Remove("ImportoIrpefVB");
                RigheDettaglio.HiddenColumns.Remove("ImportoEnasarcoVB");
                RigheDettaglio.HiddenColumns.Remove("EnasarcoPercipientiVB");
                RigheDettaglio.HiddenColumns.Remove("EnasarcoAziendaVB");
                RigheDettaglio.HiddenColumns.Remove("ImportoInpsVB");
                RigheDettaglio.HiddenColumns.Remove("ImportoInailVB");
                RigheDettaglio.HiddenColumns.Remove("SaldoNettoVB");

                RigheDettaglio.HiddenColumns.Remove("Divisa");

                // With a currency on each row, there is no single currency to format with, so a
                // generic two-decimal format with no symbol is used.
                if (Entity.DivisaSuRighe)
                {
                    FormatInfoList["Valuta"] = new FormatInfo() { DecimalNumber = 2, Symbol = "" };
                }
                else
                {
                    FormatInfoList["Valuta"] = Entity.CambioDistintaEDI.ValutaDocumento.FormatInfoValuta;
                }
            }
        }

        /// <summary>
        /// In base currency only the fixing is set to 1, and CambioDistintaEDI is left as it is.
        /// </summary>
        private void ImpostaFixing()
        {
            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                Entity.Fixing = 1;
            }
            else
            {
                // A fixing entered by hand is kept; otherwise the rate for the currency at
                // DataFixing is loaded into the entity and the amount format is updated.
                if (!Entity.FixingManuale)
                {
                    Entity.SetCambio(AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, Entity.DataFixing));
                    Entity.Fixing = Entity.CambioDistintaEDI.Fixing;
                    FormatInfoList["Valuta"] = Entity.CambioDistintaEDI.ValutaDocumento.FormatInfoValuta;
                }
            }
        }

        /// <summary>
        /// The bank and cash fields can be edited only while the batch is new, and only the one
        /// matching UsaContoCassa; the currency is locked once rows exist.
        /// </summary>
        private void AbilitaCassaBanca()
        {
            IdBancaDitta.IsReadOnly = Entity.UsaContoCassa || Entity.StatoDistinta != TipoStatoDistinteIncassiPagamenti.Nuova;
            CodContoCassa.IsReadOnly = !Entity.UsaContoCassa || Entity.StatoDistinta != TipoStatoDistinteIncassiPagamenti.Nuova;
            UsaContoCassa.IsReadOnly = Entity.StatoDistinta != TipoStatoDistinteIncassiPagamenti.Nuova;
            Divisa.IsReadOnly = !Entity.RigheScadenzeMS.Master.IsEmpty;
        }

        private void RigheDettaglio_DescrizioneBancaCliFor_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits the bank browser to the party of the current detail row.
            RigaScadenzaDistinteDettagliata dettaglio = this.RigheDettaglio.CurrentItem as RigaScadenzaDistinteDettagliata;
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, dettaglio.IdAnagrafica));
        }

        private void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Only authorization classes meant for payment batches are listed.
            arg.Filters.Add(new DataParameter("ClasseAutorizzazione", "SoloGestioneDistintePagamenti", null, DataType.Boolean, Operator.Equal, true));
        }

        private void RigheDettaglio_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaScadenzaDistinteDettagliata scadenzaDettDistp = arg.CurrentItem as RigaScadenzaDistinteDettagliata;

            // Posted rows can't be deleted; setting CancelMessage stops the delete before any
            // total changes.
            if (scadenzaDettDistp.TipoContabilizzazioneRiga != TipoStatoDistinteIncassiPagamenti.Nuova)
            {
                arg.CancelMessage = new TextItem("Non è possibile cancellare questa riga perché già contabilizzata", -1);
                return;
            }

            Entity.NrScadenzeDistinta--;

            // The row's amounts are taken off the grouped row that is current in the grouped grid.
            RigaScadenzaDistinteRaggruppata rigaTotale = this.RigheRaggruppate.CurrentItem as RigaScadenzaDistinteRaggruppata;
            rigaTotale.ImportoIncassatoPagato -= scadenzaDettDistp.ImportoIncassatoPagato;
            rigaTotale.ImportoChiusura -= scadenzaDettDistp.ImportoChiusura;
            rigaTotale.ImportoDare -= scadenzaDettDistp.ImportoDare;
            rigaTotale.ImportoDareVB -= scadenzaDettDistp.ImportoDareVB;
            rigaTotale.ImportoAvere -= scadenzaDettDistp.ImportoAvere;
            rigaTotale.ImportoAvereVB -= scadenzaDettDistp.ImportoAvereVB;
            rigaTotale.Arrotondamento -= scadenzaDettDistp.Arrotondamento;
            rigaTotale.SaldoNetto -= scadenzaDettDistp.SaldoNetto;
            // For foreign currency with a currency on each row, the rate for the group's currency
            // at DataFixing is used. The row's contribution is rebuilt by adding the company INPS
            // and INAIL shares and subtracting the withheld amounts.
            if (rigaTotale.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) && Entity.DivisaSuRighe)
            {
                Cambio cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, rigaTotale.Divisa, Entity.DataFixing);
                Entity.Rate -= (scadenzaDettDistp.ImportoChiusura + cambio.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInpsAzienda) + cambio.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInailAzienda) - scadenzaDettDistp.ImportoIrpef - scadenzaDettDistp.EnasarcoPercipienti - scadenzaDettDistp.ImportoInps - scadenzaDettDistp.ImportoInail);
                Entity.RateVB -= (cambio.ControvaloreVB(scadenzaDettDistp.ImportoChiusura) + cambio.ValutaBase.Arrotonda(scadenzaDettDistp.ImportoInpsAzienda) + cambio.ValutaBase.Arrotonda(scadenzaDettDistp.ImportoInailAzienda) - scadenzaDettDistp.ImportoIrpefVB - scadenzaDettDistp.EnasarcoPercipientiVB - scadenzaDettDistp.ImportoInpsVB - scadenzaDettDistp.ImportoInailVB);
                Entity.Totale -= (scadenzaDettDistp.ImportoIncassatoPagato + cambio.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInpsAzienda) + cambio.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInailAzienda) - scadenzaDettDistp.ImportoIrpef - scadenzaDettDistp.EnasarcoPercipienti - scadenzaDettDistp.ImportoInps - scadenzaDettDistp.ImportoInail);
                Entity.TotaleVB -= (cambio.ControvaloreVB(scadenzaDettDistp.ImportoIncassatoPagato) + cambio.ValutaBase.Arrotonda(scadenzaDettDistp.ImportoInpsAzienda) + cambio.ValutaBase.Arrotonda(scadenzaDettDistp.ImportoInailAzienda) - scadenzaDettDistp.ImportoIrpefVB - scadenzaDettDistp.EnasarcoPercipientiVB - scadenzaDettDistp.ImportoInpsVB - scadenzaDettDistp.ImportoInailVB);
            }
            else
            {
                // Otherwise the company share is taken as two thirds of INPS and INAIL. VB totals
                // fall by the same amount as the document totals when each row has its own
                // currency; otherwise they are reconverted from the new document totals at the
                // batch rate.
                decimal oldRate = Entity.Rate;
                decimal oldTotale = Entity.Totale;
                Entity.Rate -= (scadenzaDettDistp.ImportoChiusura + Entity.CambioDistintaEDI.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInps * 2 / 3) + Entity.CambioDistintaEDI.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInail * 2 / 3) - scadenzaDettDistp.ImportoIrpef - scadenzaDettDistp.EnasarcoPercipienti - scadenzaDettDistp.ImportoInps - scadenzaDettDistp.ImportoInail);
                Entity.RateVB = Entity.DivisaSuRighe ? Entity.RateVB - (oldRate - Entity.Rate) : Entity.CambioDistintaEDI.ControvaloreVB(Entity.Rate);
                Entity.Totale -= (scadenzaDettDistp.ImportoIncassatoPagato + Entity.CambioDistintaEDI.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInps * 2 / 3) + Entity.CambioDistintaEDI.ValutaDocumento.Arrotonda(scadenzaDettDistp.ImportoInail * 2 / 3) - scadenzaDettDistp.ImportoIrpef - scadenzaDettDistp.EnasarcoPercipienti - scadenzaDettDistp.ImportoInps - scadenzaDettDistp.ImportoInail);
                Entity.TotaleVB = Entity.DivisaSuRighe ? Entity.TotaleVB - (oldTotale - Entity.Totale) : Entity.CambioDistintaEDI.ControvaloreVB(Entity.Totale);
            }

            // Removes the row's base-currency rounding, using the reverse of the signs the edit
            // handlers applied.
            if (Entity.TipoDocumento == TipologiaDocumento.DistintaPagamenti)
            {
                Entity.ArrotondamentoValutaBase += -scadenzaDettDistp.ArrotondamentoVB;
            }
            else
            {
                Entity.ArrotondamentoValutaBase -= -scadenzaDettDistp.ArrotondamentoVB;
            }

            Entity.DifferenzaCambioValutaBase = Entity.DifferenzaCambioValutaBase - scadenzaDettDistp.DifferenzaCambioRiga;
        }

        private void RigheDettaglio_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaScadenzaDistinteDettagliata scadenzaDettDistp = arg.CurrentItem as RigaScadenzaDistinteDettagliata;
            string property = arg.Property;
            switch (property)
            {
                case "ImportoChiusura":
                case "ImportoIncassatoPagato":
                case "Arrotondamento":
                    // Amounts can't be edited on posted rows, on collection rows with Dare, or on
                    // payment rows with Avere.
                    if (scadenzaDettDistp.TipoContabilizzazioneRiga != TipoStatoDistinteIncassiPagamenti.Nuova
                    || (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi && scadenzaDettDistp.ImportoDare != 0)
                    || (Entity.TipoDocumento == TipologiaDocumento.DistintaPagamenti && scadenzaDettDistp.ImportoAvere != 0))
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare l'importo di chiusura per questa riga", -1);
                    }
                    // Checked separately and can replace the message above; either message cancels
                    // the edit.
                    if (scadenzaDettDistp.TipoDocumentoOriginale == TipologiaDocumento.OrdineDaCliente)
                    {
                        arg.CancelMessage = new TextItem("Impossibile effettuare chiusure parziali su scadenze relative a Ordini da Cliente", -1);
                    }
                    break;
                case "DescrizioneBancaCliFor":
                    // The bank can be changed only on rows that are not yet posted; any other
                    // property is left editable.
                    if (scadenzaDettDistp.TipoContabilizzazioneRiga != TipoStatoDistinteIncassiPagamenti.Nuova)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare la banca per questa riga", -1);
                    }
                    break;
            }
        }
    }
}
