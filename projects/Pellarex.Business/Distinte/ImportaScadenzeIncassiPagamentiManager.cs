/*
 * Runs a grid of due instalments that users select and adjust before adding them to a slip, and
 * keeps running totals and counts in step with each row edit. OnInit wires the grid and lookups,
 * and OnDataLoaded sets the effects flag and which base-currency columns show. OnAction sends
 * Refresh, Ok and ChiusuraAutomatica to the server through mModalCommand and reloads RigheNuove
 * from the returned "Righe" table. Row edits arrive in OnDataSlaveChanged, which checks
 * selections, balances closing, paid and rounding amounts, and calls the RicalcolaValoriVBRiga
 * overloads. TotaleSelezione and NrScadenzeSelezionate describe the current selection, and their
 * ...Distinta counterparts add it to what the slip already holds.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Scadenziario;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Every action, grid edit and lookup here reads and writes the same Entity, so the handlers
    /// depend on its totals and counters matching the row selection flags.
    /// </summary>
    public class ImportaScadenzeIncassiPagamentiManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; it carries the Refresh, Ok and ChiusuraAutomatica server calls and
        /// supplies the AlbeTor context for payment-type and exchange-rate lookups.
        /// </summary>
        protected ModalCommand mModalCommand;
        /// <summary>
        /// True only when the loaded TipoDistinta is Bonifici; copied into Entity.IncludiEffetti on
        /// each data load.
        /// </summary>
        private Boolean mIncludiEffetti;

        #region descriptors
        /// <summary>
        /// Bank lookup on grid rows; BrowserStart switches its view between supplier and customer
        /// banks for each row.
        /// </summary>
        public CodeControlDescriptor RigheDescriptor_DescrizioneBancaCliFor { get; protected set; }
        public GridControlDescriptor RigheDescriptor { get; protected set; }
        /// <summary>
        /// Toggle handled by the IncludiEffetti action; it is flipped back when the user declines
        /// the confirmation.
        /// </summary>
        public ToggleButtonControlDescriptor IncludiEffetti { get; protected set; }

        /// <summary>
        /// Currency lookup, editable only when Entity.DivisaSuRighe is set.
        /// </summary>
        public CodeControlDescriptor Divise { get; protected set; }
        #endregion

        public ImportaScadenzeIncassiPagamentiManager()
        {
        }

        /// <summary>
        /// Hides the base Entity with the concrete type; the as-cast yields null if mEntity holds
        /// anything else.
        /// </summary>
        public new ImportaScadenzeIncassiPagamentiEntity Entity
        {
            get { return this.mEntity as ImportaScadenzeIncassiPagamentiEntity; }
        }

        /// <summary>
        /// Must run before any action, because every server call below goes through mModalCommand.
        /// </summary>
        public override void OnInit()
        {
            mModalCommand = CreateCommand<ModalCommand>();

            this.RigheDescriptor_DescrizioneBancaCliFor.ViewName = "BancheFornitoriLinked";
            // Filter and start handlers both read the grid's current row, so the lookup adapts to
            // the row being edited.
            this.RigheDescriptor_DescrizioneBancaCliFor.BrowserFilter = this.RigheDescriptor_DescrizioneBancaCliFor_BrowserFilter;
            this.RigheDescriptor_DescrizioneBancaCliFor.BrowserStart = this.RigheDescriptor_DescrizioneBancaCliFor_BrowserStart;
            // Rows come only from the server query; users may select and edit them but not add or
            // remove them.
            this.RigheDescriptor.AllowAddNew = false;
            this.RigheDescriptor.AllowDelete = false;
            // Gate on amount edits; see RigheDescriptor_BeforeDataEdit.
            this.RigheDescriptor.BeforeDataEdit = this.RigheDescriptor_BeforeDataEdit;

            this.Divise.ViewName = "Divise";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // IncludiEffetti starts true only for Bonifici slips and false for every other type.
            mIncludiEffetti = (Entity.TipoDistinta == TipologiaDocumento.Bonifici);
            Entity.IncludiEffetti = mIncludiEffetti;
            // Column visibility and number formats depend on Divisa and DivisaSuRighe, so this
            // runs after the base has loaded the entity.
            this.GestisciGrigliaScadenze();

            Divise.IsReadOnly = !Entity.DivisaSuRighe;
        }

        private void GestisciGrigliaScadenze()
        {
            // Starting from an empty list makes the hidden set depend only on the current entity,
            // not on an earlier call.
            RigheDescriptor.HiddenColumns.Clear();

            // The ...VB columns are hidden only when the slip is in the user's base currency and
            // rows carry no currency of their own; amounts are then formatted with the base
            // currency.
            if ((Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current)) && !Entity.DivisaSuRighe)
            {
                RigheDescriptor.HiddenColumns.Add("ImportoDareVB");
                RigheDescriptor.HiddenColumns.Add("ImportoAvereVB");
                RigheDescriptor.HiddenColumns.Add("ArrotondamentoVB");
                RigheDescriptor.HiddenColumns.Add("ImportoIrpefVB");
                RigheDescriptor.HiddenColumns.Add("ImportoEnasarcoVB");
                RigheDescriptor.HiddenColumns.Add("EnasarcoPercipientiVB");
                RigheDescriptor.HiddenColumns.Add("EnasarcoAziendaVB");
                RigheDescriptor.HiddenColumns.Add("ImportoInpsVB");
                RigheDescriptor.HiddenColumns.Add("ImportoInailVB");
                RigheDescriptor.HiddenColumns.Add("SaldoNettoVB");


                this.FormatInfoList["Valuta"] = Entity.Cambio.ValutaBase.FormatInfoValuta;
            }
            else
            {
                RigheDescriptor.HiddenColumns.Remove("ImportoDareVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoAvereVB");
                RigheDescriptor.HiddenColumns.Remove("ArrotondamentoVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoIrpefVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoEnasarcoVB");
                RigheDescriptor.HiddenColumns.Remove("EnasarcoPercipientiVB");
                RigheDescriptor.HiddenColumns.Remove("EnasarcoAziendaVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoInpsVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoInailVB");
                RigheDescriptor.HiddenColumns.Remove("SaldoNettoVB");

                // With per-row currencies there is no single currency format, so a plain
                // two-decimal format without a symbol is used.
                if (Entity.DivisaSuRighe)
                {
                    // così se non la valorizzo la uso di default anche sulla griglia
                    this.FormatInfoList["Valuta"] = new FormatInfo() { DecimalNumber = 2, Symbol = "" };
                }
                else
                {
                    // Single slip currency other than the base one: amounts use the document
                    // currency's format.
                    this.FormatInfoList["Valuta"] = Entity.Cambio.ValutaDocumento.FormatInfoValuta;
                }
            }

            // The intercompany column shows only when the Infragruppo module is licensed and the
            // entity manages intercompany entries.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) || !Entity.GestisciPrimeNoteInfragruppo)
            {
                RigheDescriptor.HiddenColumns.Add("SoggettoInfragruppo");
            }
        }

        /// <summary>
        /// Returning this method's own list skips the base check; a non-empty list carries the
        /// reason the action should not go ahead.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messages = new MessageList();

            switch (action)
            {
                case "Refresh":
                    // Refresh needs at least one bound of the due-date range; a range open on one
                    // side is accepted.
                    if (DBHelper.IsNullDate(Entity.DallaDataScadenza) && DBHelper.IsNullDate(Entity.AllaDataScadenza))
                    {
                        messages.Add(new MessageItem("Impostare le date di scadenza", -1));
                        return messages;
                    }
                    break;
                case "Ok":
                    // A limit of zero means no limit. Example: limit 50 with 45 rows already on
                    // the slip and 6 selected gives 51 > 50 and Ok is refused; 5 selected gives
                    // exactly 50 and passes.
                    if ((Entity.MaxNrScadenzeDistinta != 0) && (Entity.NrScadenzeSelezionate + Entity.NrScadenzeDistinta > Entity.MaxNrScadenzeDistinta))
                    {
                        // il parametro è stato impostato diverso da 0
                        messages.Add(new MessageItem("Si è superato il numero massimo di scadenze che è possibile inserire in una distinta", -1));
                        return messages;
                    }
                    break;
            }

            return base.OnBeforeAction(action);
        }

        protected override Boolean OnAllowAction(string action)
        {
            if (action == "ChiusuraAutomatica")
            {
                // prima di mostrare la maschera devono già esserci dati da visualizzare e una divisa impostata
                return (Entity.RigheNuove != null && !Entity.RigheNuove.IsEmpty && !string.IsNullOrWhiteSpace(Entity.Divisa));
            }
            else
                return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    this.Refresh();
                    break;
                case "IncludiEffetti":
                    this.Action_IncludiEffetti();
                    break;
                case "Ok":
                    // The server applies the selection to the slip; the result is stored only when
                    // it carries no messages, so a failed update leaves Entity.Result untouched.
                    AggiornaDistintaResult result = mModalCommand.ExecuteAction(action, Entity) as AggiornaDistintaResult;
                    if (result.MessageList.IsEmpty)
                        this.Entity.Result = result;
                    break;
                case "ChiusuraAutomatica":
                    // Automatic closing replaces the current selection, so the user confirms
                    // first.
                    UserMessageResult dialogResult = ClientCommand.ShowUserMessage(new MessageItem("Attenzione. Tutte le selezioni di scadenze verranno annullate. Vuoi continuare?", -1), UserMessageButton.YesNo);
                    if (dialogResult == UserMessageResult.Yes)
                    {
                        ChiusuraAutomaticaParamEntity paramEntity = new ChiusuraAutomaticaParamEntity();
                        paramEntity.CambioEDI = Entity.Cambio;

                        ChiusuraAutomaticaEntity chiusuraAutomatica = ClientCommand.ShowModal<ChiusuraAutomaticaEntity>("ChiusuraAutomaticaScadenze", null, null, paramEntity, false);
                        // A cancelled dialog (null) or a zero amount leaves the grid as it was.
                        if (chiusuraAutomatica != null && chiusuraAutomatica.ImportoDaChiudere != 0.00M)
                        {
                            EffettuaChiusuraAutomatica(chiusuraAutomatica.ImportoDaChiudere);
                        }
                    }
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Switches whether effects are listed; the rows are reloaded from the server and the
        /// current selection is discarded.
        /// </summary>
        private void Action_IncludiEffetti()
        {
            UserMessageResult dialogResult = ClientCommand.ShowUserMessage(new TextItem("Cambiando la modalità di visualizzazione delle scadenze verranno cancellate le scadenze di chiusura già selezionate. \nSi desidera continuare?", -1), UserMessageButton.YesNo);
            // On refusal the toggle is put back, because the control has already changed state
            // when this action runs.
            if (dialogResult != UserMessageResult.Yes)
            {
                IncludiEffetti.IsChecked = !IncludiEffetti.IsChecked;
                return;
            }
            // The flag must be on the entity before Refresh so the server query sees the new mode.
            Entity.IncludiEffetti = IncludiEffetti.IsChecked;
            ResultEntity result = mModalCommand.ExecuteAction("Refresh", Entity);

            this.Entity.RigheNuove = result.Data.Get<TempTable>("Righe");
            this.Entity.NrScadenzeSelezionate = 0;
            // Removes the discarded selection from the slip-wide total before TotaleSelezione is
            // cleared; swapping these two lines would subtract zero. Example: slip 1000 plus
            // selection 200 gives 1200, which returns to 1000.
            this.Entity.TotaleSelezioneDistinta -= this.Entity.TotaleSelezione;
            this.Entity.TotaleSelezione = 0.00M;
            // With nothing selected, the slip-wide count falls back to the rows already on the
            // slip.
            this.Entity.NrScadenzeSelezioneDistinta = this.Entity.NrScadenzeDistinta;
        }

        /// <summary>
        /// Same reset as Action_IncludiEffetti but keeps the current effects mode; the reloaded
        /// table replaces RigheNuove, so earlier selections leave the totals.
        /// </summary>
        private void Refresh()
        {
            ResultEntity result = mModalCommand.ExecuteAction("Refresh", Entity);

            this.Entity.RigheNuove = result.Data.Get<TempTable>("Righe");

            // Order matters here too: the old selection total is subtracted before it is zeroed.
            this.Entity.TotaleSelezioneDistinta -= Entity.TotaleSelezione;
            this.Entity.TotaleSelezione = 0.00M;
            this.Entity.NrScadenzeSelezionate = 0;
            this.Entity.NrScadenzeSelezioneDistinta = this.Entity.NrScadenzeDistinta;
        }

        /// <summary>
        /// Lets the server pick rows up to importoDaChiudere, then takes totals and counts from its
        /// answer rather than from row events.
        /// </summary>
        private void EffettuaChiusuraAutomatica(decimal importoDaChiudere)
        {
            Entity.TotaleDaChiudere = importoDaChiudere;
            ResultEntity result = mModalCommand.ExecuteAction("ChiusuraAutomatica", Entity);

            this.Entity.RigheNuove = result.Data.Get<TempTable>("Righe");
            this.Entity.TotaleSelezione = result.Data.Get<decimal>("ImportoChiusura");
            // Example: TotaleDistinta 1000 and ImportoChiusura 300 give 1300; NrScadenzeDistinta
            // 10 and RigheSelezionate 4 give 14.
            this.Entity.TotaleSelezioneDistinta = Entity.TotaleDistinta + Entity.TotaleSelezione;

            this.Entity.NrScadenzeSelezionate = result.Data.Get<int>("RigheSelezionate");
            this.Entity.NrScadenzeSelezioneDistinta = this.Entity.NrScadenzeDistinta + result.Data.Get<int>("RigheSelezionate");
        }

        /// <summary>
        /// Keeps the slip-wide figures derived: whenever TotaleSelezione or NrScadenzeSelezionate
        /// changes, its ...Distinta counterpart is recomputed from the slip's own total or count.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "TotaleSelezione":
                    this.Entity.TotaleSelezioneDistinta = Entity.TotaleDistinta + Entity.TotaleSelezione;
                    break;
                case "NrScadenzeSelezionate":
                    this.Entity.NrScadenzeSelezioneDistinta = this.Entity.NrScadenzeDistinta + this.Entity.NrScadenzeSelezionate;
                    break;
            }
        }

        /// <summary>
        /// Handles edits on one grid row. Amount edits rebalance the row and return at once; a
        /// deselection returns after undoing its share; only a new selection falls out of the
        /// switch to the checks and totals below.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {

            // The cast assumes every grid item is a RigaScadenzaDistinteDettagliata.
            RigaScadenzaDistinteDettagliata rigaSelezionata = (RigaScadenzaDistinteDettagliata)e.CurrentItem;
            switch (e.Property)
            {
                case "IsSelected":
                    // Old value 0 means the row was unselected, so this is a new selection; any
                    // other value is a deselection.
                    if ((Int32)e.OldValue == 0)
                    {
                        Entity.NrScadenzeSelezionate++;
                        Entity.NrScadenzeSelezioneDistinta++;

                        MessageList messageList = new MessageList();
                        if (Entity.TipoDistinta == TipologiaDocumento.Bonifici)
                        {
                            // On Bonifici slips, an IsParcella row in a currency other than the
                            // user's base currency cannot be selected: a warning is shown and the
                            // row is unselected again.
                            if (rigaSelezionata.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) && rigaSelezionata.IsParcella())
                            {
                                messageList.Add(new MessageItem("Non è possibile chiudere nelle distinte pagamenti scadenze relative a percipienti esteri", -1, MessageType.Warning));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                                rigaSelezionata.IsSelected = TempTableColumnIsSelected.Unselected;
                                return; // perchè l'evento loop all'infinito
                            }
                        }
                    }
                    else
                    {
                        // Deselection takes the row's closing amount out of both totals and clears
                        // its rounding, returning before the warnings and additions below.
                        Entity.NrScadenzeSelezionate--;
                        Entity.NrScadenzeSelezioneDistinta--;
                        rigaSelezionata.Arrotondamento = 0.00M;
                        Entity.TotaleSelezione -= rigaSelezionata.ImportoChiusura;
                        Entity.TotaleSelezioneDistinta -= rigaSelezionata.ImportoChiusura;
                        return; // perchè l'evento loop all'infinito
                    }
                    break;
                case "ImportoChiusura":
                    // Validation, rebalancing and totals for a closing amount are all in
                    // OnDataChanged_ImportoChiusura.
                    this.OnDataChanged_ImportoChiusura(rigaSelezionata, (Decimal)e.OldValue);
                    return; // perchè l'evento loop all'infinito

                case "ImportoIncassatoPagato":
                    // Rounding is the gap between paid and closing amounts, signed by slip type.
                    // Example: closing 100 and paid 99.50 give -0.50 on RicevutaBancaria and 0.50
                    // otherwise.
                    if (Entity.TipoDistinta == TipologiaDocumento.RicevutaBancaria)
                        rigaSelezionata.Arrotondamento = rigaSelezionata.ImportoIncassatoPagato - rigaSelezionata.ImportoChiusura;
                    else
                        rigaSelezionata.Arrotondamento = rigaSelezionata.ImportoChiusura - rigaSelezionata.ImportoIncassatoPagato;
                    // Net and base-currency values are recomputed before the row is marked
                    // selected.
                    RicalcolaValoriVBRiga(rigaSelezionata, (Decimal)e.OldValue);
                    rigaSelezionata.IsSelected = TempTableColumnIsSelected.Selected;
                    rigaSelezionata.InsolutoNoSospensione = false;
                    return;
                case "Arrotondamento":
                    // Inverse of the ImportoIncassatoPagato case, so the two stay consistent:
                    // closing 100 with rounding -0.50 on RicevutaBancaria, or 0.50 otherwise, both
                    // give paid 99.50.
                    if (Entity.TipoDistinta == TipologiaDocumento.RicevutaBancaria)
                        rigaSelezionata.ImportoIncassatoPagato = rigaSelezionata.ImportoChiusura + rigaSelezionata.Arrotondamento;
                    else
                        rigaSelezionata.ImportoIncassatoPagato = rigaSelezionata.ImportoChiusura - rigaSelezionata.Arrotondamento;
                    RicalcolaValoriVBRiga(rigaSelezionata, (Decimal)e.OldValue);
                    rigaSelezionata.IsSelected = TempTableColumnIsSelected.Selected;
                    rigaSelezionata.InsolutoNoSospensione = false;
                    return;
                default:
                    base.OnDataSlaveChanged(e);
                    return;
            }

            // Shared by the checks below, so each later dialog also lists the messages added
            // before it.
            MessageList messages = new MessageList();

            // A missing supplier bank only warns and the selection continues; when UsaContoCassa
            // is set the warning is skipped.
            if (Entity.TipoDistinta == TipologiaDocumento.Bonifici && rigaSelezionata.BancaCliFor == 0 && !Entity.UsaContoCassa)
            {
                // se sto tentando di chiudere una scadenza senza banca del fornitore si manda un messaggio di attenzione all'utente ma si lascia possibilità di continuare
                messages.Add(new MessageItem("E' stata selezionata una scadenza senza la banca del fornitore", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);
            }

            // The payment type is looked up by the row's TipologiaPagamento code through the
            // server context.
            TipologiaPagamento tp = AlbeTorCommon.GetTipologiaPagamento(mModalCommand.AlbeTor, (Int16)rigaSelezionata.TipologiaPagamento);
            // Warns that closing an effect on a RicevutaBancaria slip changes its payment type;
            // the selection still goes ahead.
            if (Entity.TipoDistinta == TipologiaDocumento.RicevutaBancaria && tp.Effetto)
            {
                messages.Add(new MessageItem("Chiudendo questa scadenza verrà modificata la tipologia di pagamento e non sarà più considerata di tipo Effetto, se è abilitato il flag Splitta Rate sui parametri e si chiude parzialmente la scadenza verrà creata una nuova scadenza con la rimanenza di  tipo effetto", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);
            }

            rigaSelezionata.InsolutoNoSospensione = false;

            // Error-level message for a row already on an advance slip at a bank other than
            // Entity.BancaIncasso; the row still stays selected and is counted.
            if (Entity.TipoDistinta == TipologiaDocumento.RicevutaBancaria && rigaSelezionata.IdDistintaAnticipi != 0 && rigaSelezionata.BancaDitta != Entity.BancaIncasso)
            {
                messages.Add(new MessageItem("La scadenza del " + rigaSelezionata.DataScadenza.ToShortDateString() + " relativa a " + rigaSelezionata.RagioneSociale + " è presente su una distinta anticipi su una banca diversa da quella della distinta incassi.", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);
            }

            // The one-argument overload skips the fee recalculation and only refreshes
            // base-currency values.
            RicalcolaValoriVBRiga(rigaSelezionata);

            // Only new selections reach here, so the row's closing amount is added once to each
            // total.
            Entity.TotaleSelezione += rigaSelezionata.ImportoChiusura;
            Entity.TotaleSelezioneDistinta += rigaSelezionata.ImportoChiusura;
        }

        /// <summary>
        /// Validates a new closing amount and rebalances the row and totals by its difference from
        /// oldValue.
        /// </summary>
        private void OnDataChanged_ImportoChiusura(RigaScadenzaDistinteDettagliata rigaSelezionata, decimal oldValue)
        {
            // Zero is treated as deselection: the old amount is restored so the row keeps a
            // closing value, and the row is unselected.
            if (rigaSelezionata.ImportoChiusura == 0)
            {
                rigaSelezionata.ImportoChiusura = oldValue;
                rigaSelezionata.IsSelected = TempTableColumnIsSelected.Unselected;
            }
            else if (ControlloSovracchiusura(rigaSelezionata, oldValue))
            {
                // Overclosing restores the old amount and stops, leaving row and totals unchanged.
                rigaSelezionata.ImportoChiusura = oldValue;

                ClientCommand.ShowUserMessage(new MessageItem("Non è possibile sovracchiudere una scadenza. E' stato reimpostato l'importo precedente", -1));
                return;
            }
            else
            {
                // The paid amount follows the closing amount.
                rigaSelezionata.ImportoIncassatoPagato = rigaSelezionata.ImportoChiusura;

                RicalcolaValoriVBRiga(rigaSelezionata, oldValue);

                rigaSelezionata.IsSelected = TempTableColumnIsSelected.Selected;
                rigaSelezionata.InsolutoNoSospensione = false;
                // Totals move by the difference. Example: old 100, new 80 and TotaleSelezione 500
                // give 480. If ControlloSovracchiusura reverted the amount, the difference is
                // zero.
                Entity.TotaleSelezione = Entity.TotaleSelezione - oldValue + rigaSelezionata.ImportoChiusura;
                Entity.TotaleSelezioneDistinta = Entity.TotaleSelezioneDistinta - oldValue + rigaSelezionata.ImportoChiusura;
            }
        }

        /// <summary>
        /// Returns true when the absolute new closing amount exceeds what remains open on the row,
        /// using base-currency Dare and Avere. On RicevutaBancaria a positive amount is measured
        /// against Dare minus Avere and a negative one against Avere minus Dare. Example: Dare 1000
        /// and Avere 200 leave 800, so 900 overcloses and 700 does not.
        /// </summary>
        private bool ControlloSovracchiusura(RigaScadenzaDistinteDettagliata rigaSelezionata, decimal oldValue)
        {
            bool sovracchiusura;
            if (Entity.TipoDistinta == TipologiaDocumento.RicevutaBancaria)
            {
                if (rigaSelezionata.ImportoChiusura > 0.00M)
                {
                    if (oldValue > 0.00M)
                        sovracchiusura = Math.Abs(rigaSelezionata.ImportoChiusura) > (rigaSelezionata.ImportoDareVB - rigaSelezionata.ImportoAvereVB);
                    else
                    {
                        // A sign change from the old value, including an old value of zero, is
                        // reverted to oldValue and reported as false, so the caller proceeds with
                        // an unchanged amount.
                        sovracchiusura = false;
                        rigaSelezionata.ImportoChiusura = oldValue;
                    }
                }
                else if (oldValue < 0.00M)
                    sovracchiusura = Math.Abs(rigaSelezionata.ImportoChiusura) > (rigaSelezionata.ImportoAvereVB - rigaSelezionata.ImportoDareVB);
                else
                {
                    sovracchiusura = false;
                    rigaSelezionata.ImportoChiusura = oldValue;
                }
            }
            else
            {
                // Other slip types mirror the checks above with Dare and Avere swapped.
                if (rigaSelezionata.ImportoChiusura > 0.00M)
                {
                    if (oldValue > 0.00M)
                        sovracchiusura = Math.Abs(rigaSelezionata.ImportoChiusura) > (rigaSelezionata.ImportoAvereVB - rigaSelezionata.ImportoDareVB);
                    else
                    {
                        sovracchiusura = false;
                        rigaSelezionata.ImportoChiusura = oldValue;
                    }
                }
                else if (oldValue < 0.00M)
                    sovracchiusura = Math.Abs(rigaSelezionata.ImportoChiusura) > (rigaSelezionata.ImportoDareVB - rigaSelezionata.ImportoAvereVB);
                else
                {
                    sovracchiusura = false;
                    rigaSelezionata.ImportoChiusura = oldValue;
                }
            }
            return sovracchiusura;
        }

        /// <summary>
        /// Refreshes base-currency values only; with per-row currencies, each call fetches the rate
        /// for the row's Divisa at Entity.DataFixing.
        /// </summary>
        private void RicalcolaValoriVBRiga(RigaScadenzaDistinteDettagliata rigaSelezionata)
        {
            if (Entity.DivisaSuRighe)
            {
                // il valore in Evacchemi è già valorizzato nella tempTable perchè lo vado a prendere tramite join
                Cambio cambioRiga = AlbeTorCommon.GetCambio(mModalCommand.AlbeTor, rigaSelezionata.Divisa, Entity.DataFixing);
                Entity.RicalcolaValoriVB(rigaSelezionata, cambioRiga);
            }
            else
                Entity.RicalcolaValoriVB(rigaSelezionata);
        }

        /// <summary>
        /// Recomputes net amounts first, then base-currency values: IsParcella rows go through
        /// RicalcolaValoriPercipienti with the new closing amount and oldValue, while other rows
        /// take the paid amount as SaldoNetto.
        /// </summary>
        private void RicalcolaValoriVBRiga(RigaScadenzaDistinteDettagliata rigaSelezionata, decimal oldValue)
        {
            if (rigaSelezionata.IsParcella())
                Entity.RicalcolaValoriPercipienti(rigaSelezionata, rigaSelezionata.ImportoChiusura, oldValue);
            else
            {
                rigaSelezionata.SaldoNetto = rigaSelezionata.ImportoIncassatoPagato;
            }

            if (Entity.DivisaSuRighe)
            {
                // il valore in Evacchemi è già valorizzato nella tempTable perchè lo vado a prendere tramite join
                Cambio cambioRiga = AlbeTorCommon.GetCambio(mModalCommand.AlbeTor, rigaSelezionata.Divisa, Entity.DataFixing);
                Entity.RicalcolaValoriVB(rigaSelezionata, cambioRiga);
            }
            else
                Entity.RicalcolaValoriVB(rigaSelezionata);
        }

        /// <summary>
        /// Restricts the bank lookup to banks of the current row's IdAnagrafica.
        /// </summary>
        private void RigheDescriptor_DescrizioneBancaCliFor_BrowserFilter(BrowserFilterArg arg)
        {
            // il filtro per utente e filiale me lo fa direttamente padre perchè come richiesta di filtro arriva il descrittore client del browser che ha i filtri
            // nella propria istanza che però non è la stessa della mia e quindi ho le stesse info (pk utente e filiale)
            RigaScadenzaDistinteDettagliata riga = ((ListControlDescriptorBase)RigheDescriptor).CurrentItem as RigaScadenzaDistinteDettagliata;
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Double, Operator.Equal, riga.IdAnagrafica));
        }

        /// <summary>
        /// Picks the bank view per row: supplier banks for Fornitore rows, customer banks for every
        /// other party type.
        /// </summary>
        private void RigheDescriptor_DescrizioneBancaCliFor_BrowserStart(BrowserStartArg arg)
        {
            RigaScadenzaDistinteDettagliata riga = ((ListControlDescriptorBase)RigheDescriptor).CurrentItem as RigaScadenzaDistinteDettagliata;
            if (riga.TipoAnagrafica == TipoAnagrafica.Fornitore)
                this.RigheDescriptor_DescrizioneBancaCliFor.ViewName = "BancheFornitoriLinked";
            else
                this.RigheDescriptor_DescrizioneBancaCliFor.ViewName = "BancheClientiLinked";
        }

        /// <summary>
        /// Blocks amount edits by setting CancelMessage.
        /// </summary>
        private void RigheDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaScadenzaDistinteDettagliata riga = (arg.CurrentItem as RigaScadenzaDistinteDettagliata);
            switch (arg.Property)
            {
                case "ImportoChiusura":
                case "ImportoIncassatoPagato":
                case "Arrotondamento":
                    // The row's party must match the slip: customers on RicevutaBancaria,
                    // suppliers on Bonifici; other slip types skip this check.
                    if ((Entity.TipoDistinta == TipologiaDocumento.RicevutaBancaria && riga.TipoAnagrafica != TipoAnagrafica.Cliente) ||
                        (Entity.TipoDistinta == TipologiaDocumento.Bonifici && riga.TipoAnagrafica != TipoAnagrafica.Fornitore))
                        arg.CancelMessage = new TextItem("Impossibile modificare l'importo di chiusura per questa riga", -1);

                    // Rows from customer orders are always locked; when both checks apply, this
                    // message replaces the first.
                    if (riga.TipoDocumentoOriginale == TipologiaDocumento.OrdineDaCliente)
                        arg.CancelMessage = new TextItem("Impossibile effettuare chiusure parziali su scadenze relative a Ordini da Cliente", -1);
                    break;
            }
        }
    }
}
