/*
 * Drives the editing card of a participation record. The header names a controlled company and its
 * controlling company, each with a currency and a fixing, and a grid of rows holds account,
 * causale, company, currency, fixing and ImportoDare/ImportoAvere amounts in row currency and in
 * base currency (the VB fields). OnInit wires lookup views, browser filters and grid callbacks.
 * OnDataLoaded and the two OnDataChanged_CodDivisa helpers force a fixing to 1 and lock it
 * whenever its currency equals the base currency. OnDataSlaveChanged reacts to each grid cell
 * change by filling defaults, recomputing counter-values through the entity and refreshing totals,
 * while RighePartecipazioni_BeforeDataEdit refuses edits that break the row rules.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Classe di tipo UIManager, accessibile inoltre tramite JavaScript.
    /// </summary>
    public class PartecipazioniManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; its AlbeTor member is passed to every company, currency, account and
        /// causale lookup below, so those handlers depend on OnInit having run.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// These descriptors are never assigned in this class, yet OnInit and the handlers
        /// dereference them, so they must already be set when OnInit runs.
        /// </summary>
        public CodeControlDescriptor RighePartecipazioni_CodCausale { get; protected set; }
        public CodeControlDescriptor RighePartecipazioni_CodAzienda { get; protected set; }
        public CodeControlDescriptor RighePartecipazioni_Conto { get; protected set; }
        /// <summary>
        /// A single descriptor for the whole fixing column; AbilitaFixingRiga switches its
        /// read-only flag for the row being handled.
        /// </summary>
        public ControlDescriptor RighePartecipazioni_Fixing { get; protected set; }
        public CodeControlDescriptor RighePartecipazioni_CodDivisa { get; protected set; }
        public GridControlDescriptor RighePartecipazioni { get; protected set; }
        public CodeControlDescriptor Azienda { get; protected set; }
        public CodeControlDescriptor AziendaControllante { get; protected set; }
        public CodeControlDescriptor Divisa { get; protected set; }
        public CodeControlDescriptor DivisaControllante { get; protected set; }

        public ControlDescriptor Fixing { get; protected set; }
        public ControlDescriptor FixingControllante { get; protected set; }
        public PartecipazioniManager()
        {
        }

        /// <summary>
        /// Typed view of the loaded entity; null if mEntity is of another type.
        /// </summary>
        public PartecipazioniEntity Entity { get { return mEntity as PartecipazioniEntity; } }

        public override void OnInit()
        {
            base.OnInit();
            // Registers a six-decimal, symbol-free format under the ValutaRighe key; the
            // ValutaBase and Valuta entries are filled later by OnDataLoaded and ImpostaCambio.
            FormatInfoList.Add("ValutaRighe", new FormatInfo { DecimalNumber = 6, Symbol = "" });
            mServerCommand = CreateCommand<CardCommand>();

            // After a row is deleted the totals are recomputed, and every cell edit first passes
            // the checks in RighePartecipazioni_BeforeDataEdit.
            RighePartecipazioni.AfterDelete = RighePartecipazioni_AfterDelete;
            RighePartecipazioni.BeforeDataEdit = RighePartecipazioni_BeforeDataEdit;

            RighePartecipazioni_CodCausale.ViewName = "CausaliScritture";
            RighePartecipazioni_CodAzienda.ViewName = "PerimetroConsolidamento";
            RighePartecipazioni_Conto.ViewName = "PianoDeiContiAggregato";
            // Row accounts are restricted by RighePartecipazioni_Conto_BrowserFilter and masked
            // with the current user's consolidation account mask.
            RighePartecipazioni_Conto.BrowserFilter = RighePartecipazioni_Conto_BrowserFilter;
            RighePartecipazioni_Conto.BrowserStart = UIUtility.BrowserStartPDCAggregato;
            RighePartecipazioni_Conto.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);

            RighePartecipazioni_CodDivisa.ViewName = "Divise";

            Azienda.ViewName = "PerimetroConsolidamento";
            // The header company lookup lists only companies of type Controllata;
            // AziendaControllante gets no filter.
            Azienda.BrowserFilter = Azienda_BrowserFilter;

            AziendaControllante.ViewName = "PerimetroConsolidamento";
            Divisa.ViewName = "Divise";
            DivisaControllante.ViewName = "Divise";
        }

        /// <summary>
        /// Applies the fixing lock rule to both header currencies of the record just loaded and
        /// sets the display formats.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // When the currency matches the base currency, the fixing is overwritten with 1 and
            // locked. Otherwise the control is unlocked and the loaded value is kept.
            if (Entity.ValutaControllante.Divisa == Entity.ValutaBase.Divisa)
            {
                FixingControllante.IsReadOnly = true;
                Entity.FixingControllante = 1;
            }
            else
            {
                FixingControllante.IsReadOnly = false;
            }

            if (Entity.Valuta.Divisa == Entity.ValutaBase.Divisa)
            {
                Fixing.IsReadOnly = true;
                Entity.Fixing = 1;
            }
            else
            {
                Fixing.IsReadOnly = false;
            }
            // If Valuta has a non-null unit-value symbol, the Valuta format follows the
            // controlling currency's unit-value format, as in ImpostaCambio. With a null symbol it
            // falls back to the base currency format.
            FormatInfoList["ValutaBase"] = Entity.ValutaBase.FormatInfoValuta;
            if (Entity.Valuta.FormatInfoValoreUnitario.Symbol == null)
            {
                FormatInfoList["Valuta"] = Entity.ValutaBase.FormatInfoValuta;
            }
            else
            {
                FormatInfoList["Valuta"] = Entity.ValutaControllante.FormatInfoValoreUnitario;
            }
        }

        /// <summary>
        /// Header changes: picking a company reloads its description and currency, and editing a
        /// currency code reapplies the currency and the fixing rule.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Azienda":
                    // The update runs only when the lookup left a browser result; with a null
                    // LastBrowserResult, description and currency stay as they were.
                    if (Azienda.LastBrowserResult != null)
                    {
                        // The currency code comes from the company's perimeter record;
                        // OnDataChanged_CodDivisa then applies the fixing rule for that currency.
                        var az = AlbeTorConsolidati.GetPerimetroConsolidamento(mServerCommand.AlbeTor, Entity.Azienda);
                        Entity.DescrizioneAzienda = Azienda.LastBrowserResult.Description;
                        Entity.SetValuta(AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, az.CodiceDivisa));
                        OnDataChanged_CodDivisa();
                    }
                    break;
                case "AziendaControllante":
                    if (AziendaControllante.LastBrowserResult != null)
                    {
                        // Same steps for the controlling company, ending in
                        // OnDataChanged_CodDivisaControllante, which also refreshes the formats.
                        var az = AlbeTorConsolidati.GetPerimetroConsolidamento(mServerCommand.AlbeTor, Entity.AziendaControllante);
                        Entity.DescrizioneAziendaControllante = AziendaControllante.LastBrowserResult.Description;
                        Entity.SetValutaControllante(AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, az.CodiceDivisa));
                        OnDataChanged_CodDivisaControllante();
                    }
                    break;
                case "Divisa":
                    OnDataChanged_CodDivisa();
                    break;
                case "DivisaControllante":
                    OnDataChanged_CodDivisaControllante();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles a change in a RighePartecipazioni cell: e.CurrentItem is the edited row,
        /// e.Property the changed column, and e.OldValue the previous value.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            #region RighePartecipazioni

            if (e.DataSlave == "RighePartecipazioni")
            {
                Valuta currentValuta;
                var currentItem = e.CurrentItem as RigaPartecipazioni;

                // A new row (null OldValue) without a company inherits company, description,
                // currency and fixing from the row just above, if that row has a company. The
                // first row (index 0) never inherits, and neither does a row IndexOf cannot find
                // (-1).
                if (string.IsNullOrEmpty(currentItem.Azienda) && e.OldValue == null) //Se riga nuova e azienda non presente
                {
                    var index = Entity.RighePartecipazioni.IndexOf(currentItem); //Indice della riga corrente
                    if (index > 0
                        && Entity.RighePartecipazioni[index - 1] != null
                        && !string.IsNullOrEmpty(Entity.RighePartecipazioni[index - 1].Azienda)) //Se l'indice è maggiore di 0 e la riga precedente non è nulla e  l'azienda non è vuota
                    {
                        currentItem.Azienda = Entity.RighePartecipazioni[index - 1].Azienda; //La riga corrente prende l'azienda della riga precedente
                        currentItem.DescrizioneAzienda = Entity.RighePartecipazioni[index - 1].DescrizioneAzienda;
                        currentItem.CodiceDivisa = Entity.RighePartecipazioni[index - 1].CodiceDivisa;
                        currentItem.Fixing = Entity.RighePartecipazioni[index - 1].Fixing;
                    }
                }

                //Se c'è il conto, siccome è un campo obbligatorio, significa che è l'ultima riga
                var pianoDeiContiAggregato = AlbeTorConsolidati.GetPianoDeiContiAggregato(mServerCommand.AlbeTor, currentItem.Conto);
                // The account lookup above runs for every property, but only the Conto case reads
                // its result.
                switch (e.Property)
                {
                    case "Conto":
                        var index = Entity.RighePartecipazioni.IndexOf(currentItem);
                        // For a valid account, a row that could not inherit a company (it is
                        // first, or the row above has none) takes company, currency, description
                        // and fixing from the header. AbilitaFixingRiga then locks or unlocks the
                        // fixing for that currency.
                        if (pianoDeiContiAggregato.IsValid)
                        {
                            currentItem.DescrizioneConto = pianoDeiContiAggregato.Descrizione;
                            if (index <= 0 || Entity.RighePartecipazioni[index - 1] == null || string.IsNullOrEmpty(Entity.RighePartecipazioni[index - 1].Azienda))
                            {
                                currentItem.Azienda = Entity.Azienda;
                                currentItem.CodiceDivisa = Entity.Divisa;
                                currentItem.DescrizioneAzienda = Entity.DescrizioneAzienda;
                                currentItem.Fixing = Entity.Fixing;
                            }
                            AbilitaFixingRiga(currentItem);
                        }

                        else if (!string.IsNullOrEmpty(currentItem.Conto))
                        {
                            // A non-empty code the lookup rejects is replaced by the previous
                            // value, or by null when there was none, so an invalid code does not
                            // remain on the row.
                            currentItem.Conto = e.OldValue != null ? e.OldValue.ToString() : null;
                        }
                        else
                        {
                            currentItem.DescrizioneConto = string.Empty;
                        }
                        // In all three outcomes the row's currency is reloaded and handed with the
                        // row to SetRigaPartecipazioni.
                        currentValuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, currentItem.CodiceDivisa);
                        Entity.SetRigaPartecipazioni(currentItem, currentValuta);
                        break;
                    case "Causale":
                        // A causale only fills or clears its description; amounts and totals are
                        // not touched.
                        var causaleScrittura = AlbeTorConsolidati.GetCausaleScrittura(mServerCommand.AlbeTor, currentItem.Causale);
                        if (causaleScrittura.IsValid)
                        {
                            currentItem.DescrizioneCausale = causaleScrittura.Descrizione;
                        }
                        else
                        {
                            currentItem.DescrizioneCausale = string.Empty;
                        }
                        break;
                    case "Azienda":
                        // A row company equal to the header company takes the header currency and
                        // fixing. One equal to the controlling company takes the controlling
                        // currency and fixing. Any other takes its perimeter currency and keeps
                        // its current fixing.
                        var azienda = AlbeTorConsolidati.GetPerimetroConsolidamento(mServerCommand.AlbeTor, currentItem.Azienda);
                        if (azienda.IsValid) //Se l'azienda è valida
                        {
                            currentItem.DescrizioneAzienda = azienda.Descrizione;
                            if (currentItem.Azienda == Entity.Azienda)
                            {
                                currentItem.CodiceDivisa = Entity.Divisa;
                                currentItem.Fixing = Entity.Fixing;
                            }
                            else if (currentItem.Azienda == Entity.AziendaControllante)
                            {
                                currentItem.CodiceDivisa = Entity.DivisaControllante;
                                currentItem.Fixing = Entity.FixingControllante;
                            }
                            else
                            {
                                currentItem.CodiceDivisa = azienda.CodiceDivisa;
                            }
                            // Order matters: AbilitaFixingRiga may force the fixing to 1 for the
                            // base currency before both counter-values are recomputed with it.
                            AbilitaFixingRiga(currentItem);
                            currentValuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, currentItem.CodiceDivisa);
                            Entity.ControValutaImportoDare(currentItem, false, currentValuta);
                            Entity.ControValutaImportoAvere(currentItem, false, currentValuta);
                        }
                        else
                        {
                            currentItem.DescrizioneAzienda = string.Empty;
                        }
                        break;
                    case "ImportoDareVB":
                        // Example: when the row currency code equals the base currency code,
                        // typing 100 in ImportoDareVB also sets ImportoDare to 100. For another
                        // currency ImportoDare is left as it is and only the totals change.
                        if (currentItem.CodiceDivisa == Entity.ValutaBase.Divisa)
                        {
                            currentItem.ImportoDare = currentItem.ImportoDareVB;
                        }
                        Entity.SetTotali();
                        break;
                    case "ImportoAvereVB":
                        if (currentItem.CodiceDivisa == Entity.ValutaBase.Divisa)
                        {
                            currentItem.ImportoAvere = currentItem.ImportoAvereVB;
                        }
                        Entity.SetTotali();
                        break;
                    case "ImportoDare":
                        // Editing the row-currency amount recomputes its base-currency counterpart
                        // through the entity with the row's currency, then refreshes the totals.
                        currentValuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, currentItem.CodiceDivisa);
                        Entity.ControValutaImportoDare(currentItem, false, currentValuta);
                        Entity.SetTotali();
                        break;
                    case "ImportoAvere":
                        currentValuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, currentItem.CodiceDivisa);
                        Entity.ControValutaImportoAvere(currentItem, false, currentValuta);
                        Entity.SetTotali();
                        break;
                    case "Fixing":
                        // A fixing of 0 is ignored: amounts and totals keep their previous values
                        // until a non-zero fixing is entered.
                        if (currentItem.Fixing != 0)
                        {
                            currentValuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, currentItem.CodiceDivisa);
                            Entity.ControValutaImportoAvere(currentItem, false, currentValuta);
                            Entity.ControValutaImportoDare(currentItem, false, currentValuta);
                            Entity.SetTotali();
                        }
                        break;
                    case "CodiceDivisa":
                        // The fixing is locked or unlocked first, so the recomputation uses 1 for
                        // the base currency. Then, for the base currency, both row-currency
                        // amounts are overwritten with the VB amounts, replacing the values just
                        // recomputed.
                        AbilitaFixingRiga(currentItem);
                        currentValuta = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, currentItem.CodiceDivisa);
                        Entity.ControValutaImportoAvere(currentItem, false, currentValuta);
                        Entity.ControValutaImportoDare(currentItem, false, currentValuta);
                        if (currentItem.CodiceDivisa == Entity.ValutaBase.Divisa)
                        {
                            currentItem.ImportoDare = currentItem.ImportoDareVB;
                        }
                        if (currentItem.CodiceDivisa == Entity.ValutaBase.Divisa)
                        {
                            currentItem.ImportoAvere = currentItem.ImportoAvereVB;
                        }
                        Entity.SetTotali();
                        break;
                    default:
                        break;
                }
            }

            #endregion
        }

        /// <summary>
        /// Keeps the totals in line once a row has been removed from the grid.
        /// </summary>
        private void RighePartecipazioni_AfterDelete(AfterDeleteArg arg)
        {
            Entity.SetTotali();
        }

        private void ContoPartecipazioni_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, TipologiaContoAggregato.Conto));
            arg.Filters.Add(new DataParameter("NaturaConto", "Natura", "CNSPianoDeiConti", DataType.Int, Operator.Equal, NaturaContoAggregato.Attivo));
            arg.Filters.ForceWherePattern = "NaturaConto and TipoConto";
        }

        private void Azienda_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoAzienda", "TipoAzienda", "CNSPerimetroConsolidamento", DataType.Int, Operator.Equal, TipologiaAzienda.Controllata));
        }

        /// <summary>
        /// Offers only accounts of type Conto whose nature is Patrimoniale or Economico. The
        /// pattern names the three parameters by their first constructor argument, so renaming one
        /// requires the same change in the pattern.
        /// </summary>
        private void RighePartecipazioni_Conto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, TipologiaContoAggregato.Conto));
            arg.Filters.Add(new DataParameter("NaturaContoPatrimoniale", "Natura", "CNSPianoDeiConti", DataType.Int, Operator.Equal, NaturaConto.Patrimoniale));
            arg.Filters.Add(new DataParameter("NaturaContoEconomico", "Natura", "CNSPianoDeiConti", DataType.Int, Operator.Equal, NaturaConto.Economico));
            arg.Filters.ForceWherePattern = "TipoConto and (NaturaContoPatrimoniale or NaturaContoEconomico)";
        }

        /// <summary>
        /// Runs before a grid cell is edited and reports a refusal by setting args.CancelMessage; a
        /// row that is not a RigaPartecipazioni is not checked.
        /// </summary>
        protected void RighePartecipazioni_BeforeDataEdit(BeforeDataEditArg args)
        {
            var currentItem = args.CurrentItem as RigaPartecipazioni;
            if (currentItem != null)
            {
                // A row holds an amount on one side only: entering Dare is refused while Avere, in
                // row or base currency, is non-zero, and the reverse.
                if (args.Property == "ImportoDare" || args.Property == "ImportoDareVB")
                {
                    if (currentItem.ImportoAvere != 0 || currentItem.ImportoAvereVB != 0)
                    {
                        args.CancelMessage = new TextItem("Impossibile inserire importo in Dare: eliminare prima quello in Avere");
                    }
                }
                if (args.Property == "ImportoAvere" || args.Property == "ImportoAvereVB")
                {
                    if (currentItem.ImportoDare != 0 || currentItem.ImportoDareVB != 0)
                    {
                        args.CancelMessage = new TextItem("Impossibile inserire importo in Avere: eliminare prima quello in Dare");
                    }

                }
                //Blocco se azienda intestataria non indicata
                if (string.IsNullOrEmpty(Entity.Azienda))
                {
                    // This check starts a new if chain, so when it or a later branch matches, it
                    // overwrites a Dare/Avere message set above; only the last assignment stays in
                    // CancelMessage.
                    args.CancelMessage = new TextItem("Impostare l'Azienda controllata");
                }

                //Non si può intserire più di un Importo su ogni riga
                //Blocco se conto vuoto, solo se quello corrente non è il conto
                else if (args.Property != "Conto" && string.IsNullOrEmpty(currentItem.Conto))
                {
                    // The account must be set before any other cell of the row, so editing Conto
                    // itself is exempt from this check.
                    args.CancelMessage = new TextItem("Impostare il conto sulla riga");
                }

                //Se fixing della partecipazione (Grid) = 0
                else if (Entity.Fixing == 0)
                {
                    // Refuses every row edit while the header Fixing is 0.
                    args.CancelMessage = new TextItem("Impostare il Fixing per l'azienda controllata");
                }

                else if (currentItem.CodiceDivisa == Entity.ValutaBase.Divisa && args.Property == "Fixing")
                {
                    // A base-currency row keeps the fixing of 1 set by AbilitaFixingRiga and
                    // cannot change it.
                    args.CancelMessage = new TextItem("Non si può modificare il fixing della divisa base");
                }

                //Se l'utente entra sul fixing, controlla subito se la valuta è quella di base
                else if (args.Property == "Fixing")
                {
                    // For any other currency, entering the fixing cell unlocks the grid fixing
                    // column for this row.
                    AbilitaFixingRiga(currentItem);
                }
            }
        }

        /// <summary>
        /// An empty or blank header currency defaults to the current user's base currency. The
        /// currency record is then loaded into the entity and the fixing is locked at 1 or
        /// unlocked, as in OnDataLoaded.
        /// </summary>
        protected void OnDataChanged_CodDivisa()
        {
            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            }

            var newValute = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, Entity.Divisa);
            Entity.SetValuta(newValute);
            if (Entity.Valuta.Divisa == Entity.ValutaBase.Divisa)
            {
                Fixing.IsReadOnly = true;
                Entity.Fixing = 1;
            }
            else
            {
                Fixing.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Same steps for the controlling currency, followed by ImpostaCambio, so the Valuta and
        /// ValutaBase formats follow the new controlling currency.
        /// </summary>
        protected void OnDataChanged_CodDivisaControllante()
        {
            if (string.IsNullOrWhiteSpace(Entity.DivisaControllante))
            {
                Entity.DivisaControllante = CurrentUserContext.DivisaBase(UserContext.Current);
            }

            var newValute = AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, Entity.DivisaControllante);
            Entity.SetValutaControllante(newValute);
            if (Entity.ValutaControllante.Divisa == Entity.ValutaBase.Divisa)
            {
                FixingControllante.IsReadOnly = true;
                Entity.FixingControllante = 1;
            }
            else
            {
                FixingControllante.IsReadOnly = false;
            }
            ImpostaCambio();
        }


        /// <summary>
        /// Replaces the ValutaBase and Valuta format entries; Valuta takes the controlling
        /// currency's unit-value format.
        /// </summary>
        protected void ImpostaCambio()
        {
            FormatInfoList["ValutaBase"] = Entity.ValutaBase.FormatInfoValuta;
            FormatInfoList["Valuta"] = Entity.ValutaControllante.FormatInfoValoreUnitario;
        }

        /// <summary>
        /// Imposta il fixing = 1 se la divisa è quella di base. In caso contrario lo abilita
        /// </summary>
        /// <param name="rigaPartecipazioni"></param>
        private void AbilitaFixingRiga(RigaPartecipazioni rigaPartecipazioni)
        {
            // Because one descriptor serves the whole column, its read-only state reflects the
            // last row passed here.
            if (rigaPartecipazioni.CodiceDivisa == Entity.ValutaBase.Divisa)
            {
                RighePartecipazioni_Fixing.IsReadOnly = true;
                rigaPartecipazioni.Fixing = 1;
            }
            else
            {
                RighePartecipazioni_Fixing.IsReadOnly = false;
            }
        }
    }

}
