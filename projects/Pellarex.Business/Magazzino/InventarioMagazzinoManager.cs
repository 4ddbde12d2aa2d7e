/*
 * Drives a multi-phase warehouse inventory wizard on top of a client form, keeping an
 * InventarioMagazzinoEntity in step with an article grid and its detail grid. OnInit wires lookup
 * views, browser filters and grid callbacks onto control descriptors that must already exist once
 * base.OnInit returns. The OnBeforeAction, OnAfterAction and OnDataChanged handlers move the
 * wizard between phases and keep the entity's DaRicalcolare flag up to date. OnDataSlaveChanged
 * keeps the physical quantities and adjustment quantities of article rows and detail rows
 * consistent with each other. Availability, fiscal year, lot and serial codes come from server
 * calls made through the WizardCommand created in OnInit.
 */
namespace Pellarex.Magazzino
{
    using System;
    using Pellarex.EstroAF;
    using Pellarex.Common;
    using System.Collections.Generic;

    /// <summary>
    /// Wizard manager for the inventory form. The descriptor properties are read right after
    /// base.OnInit, and the Entity property is read in nearly every handler, so the form and the
    /// base class must have supplied both before any event fires.
    /// </summary>
    public class InventarioMagazzinoManager : CategorieArticoliWizardManager
    {
        #region fields

        /// <summary>
        /// Server-side command created in OnInit and used for every server round trip in this
        /// class: entity lookups, row refreshes, the "Refresh" action and the AlbeTor helper calls.
        /// Any handler that fires before OnInit would find it null.
        /// </summary>
        protected WizardCommand mServerCommand;

        #endregion

        #region ctor

        public InventarioMagazzinoManager() { }

        #endregion

        #region properties

        /// <summary>
        /// Typed view of the base mEntity. The as-cast returns null when the loaded entity is of
        /// another type, and every handler here dereferences it without a check.
        /// </summary>
        public InventarioMagazzinoEntity Entity
        {
            get { return this.mEntity as InventarioMagazzinoEntity; }
        }

        /// <summary>
        /// None of the descriptor properties below is assigned in this class. OnInit dereferences
        /// Deposito, Articolo, the grids, their columns and EsitoInventario right after
        /// base.OnInit, so they must be populated by then.
        /// </summary>
        public OperationResultControlDescriptor ListaControlloInventario { get; protected set; }

        public OperationResultControlDescriptor EsitoInventario { get; protected set; }

        /// <summary>
        /// Header warehouse lookup, bound to the "Depositi" view in OnInit.
        /// </summary>
        public CodeControlDescriptor Deposito { get; protected set; }

        /// <summary>
        /// Header article lookup. OnDataChanged makes it read-only when TipoInventario is 0, and
        /// the Clean action makes it editable again.
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        public TextControlDescriptor TipoInventarioText { get; protected set; }

        public ChecklistControlDescriptor Informazioni { get; protected set; }

        /// <summary>
        /// Master grid of article rows. OnInit disables adding and deleting rows, so rows enter
        /// only through calculation, imports or the add-articles dialog.
        /// </summary>
        public GridControlDescriptor RigheArticoli { get; protected set; }

        /// <summary>
        /// Article column of the master grid. It is always read-only; RigheArticoli_BeforeDataEdit
        /// still lets a row with IdRiga 0 pass its own check.
        /// </summary>
        public CodeControlDescriptor RigheArticoli_Articolo { get; protected set; }

        /// <summary>
        /// Detail grid showing the slave rows of the current article. Its visible columns are
        /// rebuilt by ImpostaVisibilitaColonneSlave each time the article row changes.
        /// </summary>
        public GridControlDescriptor RigheDettagli { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Lotto { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Matricola { get; protected set; }

        public CodeControlDescriptor RigheDettagli_MatricolaEsterna { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Variante1 { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Variante2 { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Variante3 { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Variante4 { get; protected set; }

        public CodeControlDescriptor RigheDettagli_Variante5 { get; protected set; }

        public CodeControlDescriptor RigheDettagli_CoordinataX { get; protected set; }

        public CodeControlDescriptor RigheDettagli_CoordinataY { get; protected set; }

        public CodeControlDescriptor RigheDettagli_CoordinataZ { get; protected set; }

        public CodeControlDescriptor RigheDettagli_CoordinataW { get; protected set; }

        /// <summary>
        /// Physical quantity column of the detail grid. Both CurrentPositionChanged handlers switch
        /// its range between 0..1 and the full decimal range.
        /// </summary>
        public NumericControlDescriptor RigheDettagli_QuantitaFisica { get; protected set; }

        /// <summary>
        /// Inventory type selector. It is locked together with the article filters when
        /// TipoInventario becomes 0, and unlocked again by Clean.
        /// </summary>
        public ComboControlDescriptor TipoInventarioCombo { get; protected set; }

        /// <summary>
        /// The three reason-code lookups below all use the "CausaliMagazzino" view, and each gets
        /// its own browser filter in OnInit.
        /// </summary>
        public CodeControlDescriptor CausaleTestaMovimentoInventario { get; protected set; }

        public CodeControlDescriptor CausaleCaricoRigheMovimentoInventario { get; protected set; }

        public CodeControlDescriptor CausaleScaricoRigheMovimentoInventario { get; protected set; }

        /// <summary>
        /// Plain descriptor for the validity-dates switch. Its read-only state follows
        /// TipoInventario, and the entity value it controls changes how the variant browser filters
        /// are built.
        /// </summary>
        public ControlDescriptor ConsideraDateValidita { get; protected set; }

        #endregion

        #region on events

        /// <summary>
        /// Runs once when the form is set up. It creates the server command first, because the
        /// handlers it registers depend on mServerCommand for their server calls.
        /// </summary>
        public override void OnInit()
        {
            // Must run before anything below, since the descriptors configured here are read
            // straight after it returns.
            base.OnInit();

            // The single command instance shared by every server call in this manager.
            this.mServerCommand = this.CreateCommand<WizardCommand>();

            this.Deposito.ViewName = "Depositi";
            this.Articolo.ViewName = "AnagraficaArticoli";
            // Header and grid article lookups share Articolo_BrowserFilter, so both list only
            // articles with NoMagazzino false.
            this.Articolo.BrowserFilter = new Action<BrowserFilterArg>(this.Articolo_BrowserFilter);

            this.CausaleTestaMovimentoInventario.ViewName = "CausaliMagazzino";
            this.CausaleCaricoRigheMovimentoInventario.ViewName = "CausaliMagazzino";
            this.CausaleScaricoRigheMovimentoInventario.ViewName = "CausaliMagazzino";
            // Each reason code gets its own filter: the header one excludes valued movements, and
            // the load and unload ones require a positive or a negative available-quantity sign
            // respectively.
            this.CausaleTestaMovimentoInventario.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleTestaMovimentoInventario_BrowserFilter);
            this.CausaleCaricoRigheMovimentoInventario.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoRigheMovimentoInventario_BrowserFilter);
            this.CausaleScaricoRigheMovimentoInventario.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoRigheMovimentoInventario_BrowserFilter);

            // Users cannot insert or remove article rows directly; rows arrive from the
            // recalculation, imports and the add-articles dialog.
            this.RigheArticoli.AllowAddNew = false;
            this.RigheArticoli.AllowDelete = false;
            // The edit guard stops manual changes to GiacenzaFisica on rows whose quantity is
            // built from detail rows. Changing the current row also resets the detail columns and
            // the quantity range.
            this.RigheArticoli.BeforeDataEdit = new Action<BeforeDataEditArg>(this.RigheArticoli_BeforeDataEdit);
            this.RigheArticoli.CurrentPositionChanged = new Action<CurrentPositionArg>(this.RigheArticoli_CurrentPositionChanged);

            this.RigheArticoli_Articolo.IsReadOnly = true;
            this.RigheArticoli_Articolo.ViewName = "AnagraficaArticoli";
            this.RigheArticoli_Articolo.BrowserFilter = new Action<BrowserFilterArg>(this.Articolo_BrowserFilter);

            // Detail grid guards: dimension fields are locked unless the row is precompiled, and
            // the quantity range depends on serial management.
            this.RigheDettagli.BeforeDataEdit = new Action<BeforeDataEditArg>(this.RigheDettagli_BeforeDataEdit);
            this.RigheDettagli.CurrentPositionChanged = new Action<CurrentPositionArg>(this.RigheDettagli_CurrentPositionChanged);
            this.RigheDettagli_Lotto.ViewName = "AnagraficaLotti";
            this.RigheDettagli_Matricola.ViewName = "AnagraficaMatricole";
            this.RigheDettagli_MatricolaEsterna.ViewName = "AnagraficaMatricoleEsterne";
            this.RigheDettagli_Variante1.ViewName = "AnagraficaVarianti";
            this.RigheDettagli_Variante2.ViewName = "AnagraficaVarianti";
            this.RigheDettagli_Variante3.ViewName = "AnagraficaVarianti";
            this.RigheDettagli_Variante4.ViewName = "AnagraficaVarianti";
            this.RigheDettagli_Variante5.ViewName = "AnagraficaVarianti";
            this.RigheDettagli_CoordinataX.ViewName = "Coordinate";
            this.RigheDettagli_CoordinataY.ViewName = "Coordinate";
            this.RigheDettagli_CoordinataZ.ViewName = "Coordinate";
            this.RigheDettagli_CoordinataW.ViewName = "Coordinate";

            // Lot and serial lookups are filtered by the current article row's code. Variant
            // lookups are filtered by that row's variant categories, and coordinate lookups by
            // coordinate type.
            this.RigheDettagli_Lotto.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Lotto_BrowserFilter);
            this.RigheDettagli_Matricola.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Matricola_BrowserFilter);
            this.RigheDettagli_MatricolaEsterna.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_MatricolaEsterna_BrowserFilter);
            this.RigheDettagli_Variante1.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Variante1_BrowserFilter);
            this.RigheDettagli_Variante2.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Variante2_BrowserFilter);
            this.RigheDettagli_Variante3.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Variante3_BrowserFilter);
            this.RigheDettagli_Variante4.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Variante4_BrowserFilter);
            this.RigheDettagli_Variante5.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_Variante5_BrowserFilter);
            this.RigheDettagli_CoordinataX.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_CoordinataX_BrowserFilter);
            this.RigheDettagli_CoordinataY.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_CoordinataY_BrowserFilter);
            this.RigheDettagli_CoordinataZ.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_CoordinataZ_BrowserFilter);
            this.RigheDettagli_CoordinataW.BrowserFilter = new Action<BrowserFilterArg>(this.RigheDettagli_CoordinataW_BrowserFilter);

            // Picking a row in the positive outcome list opens the matching warehouse movement
            // card instead of closing the window.
            this.EsitoInventario.PositiveControlDescriptor.UserSelect = new Action<UserSelectArg>(this.EsitoInventario_PositiveControlDescriptor_UserSelect);
        }

        /// <summary>
        /// After loading, decides whether the inventory must be recalculated and warns when the
        /// warehouse is not yet updated.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The information checklist is display-only on this form.
            this.Informazioni.IsReadOnly = true;

            // Because && binds tighter than ||, an existing flag stays true and is otherwise set
            // only when both master and slave table names are empty. With no article rows at all,
            // a recalculation is always forced.
            if (this.Entity.RigheArticoli != null)
                this.Entity.DaRicalcolare = this.Entity.DaRicalcolare || this.Entity.RigheArticoli.Master.TableName == "" && this.Entity.RigheArticoli.Slave.TableName == "";
            else
                this.Entity.DaRicalcolare = true;

            // Shows the "not updated" warning once right after loading. It is shown again whenever
            // DataCalcolo changes.
            this.CheckMagazzinoDaAggiornare();
        }

        /// <summary>
        /// Enables wizard navigation and context menu commands from the current phase and the
        /// selected row.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // On the Esito phase both previous and next navigation are disabled, so the
                // outcome is the final stop.
                case "PreviousPhase":
                    return this.Entity.CurrentState != NomeFase.Esito;
                case "NextPhase":
                    return this.Entity.CurrentState != NomeFase.Esito;
                // Jumping to the last phase is always allowed from Selezione and ListaControllo.
                // From any other phase it is allowed only when the entity was created from a
                // template.
                case "LastPhase":
                    if ((this.Entity.CurrentState != NomeFase.Selezione) && (this.Entity.CurrentState != NomeFase.ListaControllo))
                        return this.Entity.FromTemplate;
                    return true;
                // The article dashboard needs a selected row with a non-blank article code; with
                // no current row the command is disabled.
                case "CMCruscottoArticoli":
                    if (this.RigheArticoli.CurrentItem != null)
                        return !String.IsNullOrWhiteSpace(((RigaArticoliInventario)this.RigheArticoli.CurrentItem).Articolo);
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs after the base handling and dispatches context menu commands. Navigation actions
        /// fall through the switch without doing anything here.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                // OnAllowAction has already checked that the current row and its article exist, so
                // the cast and field reads here rely on that check.
                case "CMCruscottoArticoli":
                    RigaArticoliInventario rigaInventario = ((RigaArticoliInventario)this.RigheArticoli.CurrentItem);
                    Pellarex.Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, rigaInventario.Deposito);

                    // The dashboard is computed for the row's article and warehouse at the
                    // registration date, not at the calculation date.
                    CruscottoArticoliParamEntity paramEntity = new CruscottoArticoliParamEntity();
                    paramEntity.Articolo = rigaInventario.Articolo;
                    paramEntity.Deposito = rigaInventario.Deposito;
                    paramEntity.DataCalcolo = this.Entity.DataRegistrazione;

                    CruscottoArticoliEntity cruscotto = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramEntity);
                    this.ClientCommand.ShowDataView("MonitorArticoli", cruscotto);
                    break;
                case "CMAggiungiArticoli":
                    this.AggiungiArticoliInventarioEntity();
                    break;
                case "CMImportaArticoli":
                    this.ImportaRigheDaFile();
                    break;
                case "CMEsportaArticoli":
                    this.EsportaRigheSuFile();
                    break;
                case "CMImportaBarCode":
                    this.ImportaRigheDaBarCode(Pellarex.Enum.TipoImportazioneBarCode.BarCode);
                    break;
                case "CMImportaBarCodeDaFile":
                    this.ImportaRigheDaBarCode(Pellarex.Enum.TipoImportazioneBarCode.File);
                    break;
                // The four print commands differ only in two flags: whether the physical quantity
                // is printed and whether detail rows are included.
                case "CMStampaInventario":
                    this.StampaListaArticoloInventario(true, false);
                    break;
                case "CMStampaInventarioDettagli":
                    this.StampaListaArticoloInventario(true, true);
                    break;
                case "CMStampaInventarioSenzaQuantitaFisica":
                    this.StampaListaArticoloInventario(false, false);
                    break;
                case "CMStampaInventarioSenzaQuantitaFisicaDettagli":
                    this.StampaListaArticoloInventario(false, true);
                    break;
            }
        }

        /// <summary>
        /// Checks and confirmations before a wizard action. Messages added to the returned list are
        /// handed back to the caller; an empty list means nothing objected.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList errors = new MessageList();

            switch (action)
            {
                case "NextPhase":
                    // These checks run only when leaving the Filtri phase, and only when both a
                    // warehouse and a calculation date are set.
                    if (this.Entity.CurrentState == NomeFase.Filtri)
                    {
                        if (!String.IsNullOrWhiteSpace(this.Entity.Deposito) && !DBHelper.IsNullDate(this.Entity.DataCalcolo))
                        {
                            // A previous calculation exists only when the rows object is present
                            // and both master and slave are non-empty. If the user has changed
                            // data since then, they are asked whether to discard it.
                            if (this.Entity.RigheArticoli != null && !this.Entity.RigheArticoli.Master.IsEmpty && !this.Entity.RigheArticoli.Slave.IsEmpty)
                            {

                                if (this.HasDataChanged)
                                {
                                    // Answering No adds an info message to the returned list.
                                    // Otherwise, when no filter is set, a second confirmation
                                    // about a long load is asked before the recalculation flag is
                                    // set.
                                    if (this.ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNoCancel) == UserMessageResult.No)
                                        errors.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Info));
                                    else if (!CheckFiltri())
                                    {
                                        if (this.ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNoCancel) == UserMessageResult.No)
                                            errors.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Info));
                                        else
                                            this.Entity.DaRicalcolare = true;
                                    }
                                    else
                                        this.Entity.DaRicalcolare = true;
                                }

                            }
                            else
                            {
                                // With no previous calculation only the missing-filter warning is
                                // asked, and DaRicalcolare is not touched here.
                                if (!CheckFiltri())
                                {
                                    if (this.ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNoCancel) == UserMessageResult.No)
                                        errors.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Info));
                                }
                            }
                        }
                    }
                    break;
                // Before the state is saved, the registration date and document warehouse are
                // aligned with the calculation values. DaRicalcolare is recomputed with the same
                // rule OnDataLoaded uses.
                case "SaveState":
                    this.Entity.DataRegistrazione = this.Entity.DataCalcolo;
                    this.Entity.DepositoDocumento = this.Entity.Deposito;
                    if (this.Entity.RigheArticoli != null)
                    {
                        this.Entity.DaRicalcolare = (this.Entity.DaRicalcolare || (this.Entity.RigheArticoli.Master.TableName == "" && this.Entity.RigheArticoli.Slave.TableName == ""));
                    }
                    else
                        this.Entity.DaRicalcolare = true;
                    break;
            }

            return errors;
        }

        /// <summary>
        /// Runs after the base has performed an action and updates the state of the newly entered
        /// phase.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            if (action == "NextPhase")
            {
                switch (this.Entity.CurrentState)
                {
                    // On entering Selezione the registration date and document warehouse are
                    // copied from the filter values, just as SaveState does.
                    case NomeFase.Selezione:
                        this.Entity.DataRegistrazione = this.Entity.DataCalcolo;
                        this.Entity.DepositoDocumento = this.Entity.Deposito;
                        break;
                    case NomeFase.ListaControllo:
                        // The control list shows only negative results. When there are none, the
                        // user gets an explicit "no errors" message instead of an empty list.
                        this.ListaControlloInventario.ShowPositiveResult = false;
                        if (this.Entity.EsitoNegativo == null || this.Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            MessageList errors = new MessageList();
                            errors.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            this.ClientCommand.ShowUserMessage(new TextItem("Errori", -1), errors);
                        }
                        break;
                }
            }
            else if (action == "Clean")
            {
                // Clean drops all calculated rows and outcomes and unlocks the controls that
                // TipoInventario 0 locked in OnDataChanged.
                this.Entity.RigheArticoli = null;
                this.Entity.EsitoPositivo = null;
                this.Entity.EsitoNegativo = null;
                this.Articolo.IsReadOnly = false;
                this.TipoInventarioText.IsReadOnly = false;
                this.TipoInventarioCombo.IsReadOnly = false;
                this.ConsideraDateValidita.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Reacts to header field changes. Any change to a field that affects the calculation sets
        /// DaRicalcolare, so the next step rebuilds the rows.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoInventario":
                    // Type 0 locks the article range, description, type and validity controls and
                    // blanks their values; the Clean action is what unlocks them again.
                    // ImportaRigheDaFile treats the same value as an empty list.
                    if (this.Entity.TipoInventario == 0)
                    {
                        this.Articolo.IsReadOnly = true;
                        this.TipoInventarioText.IsReadOnly = true;
                        this.TipoInventarioCombo.IsReadOnly = true;
                        this.ConsideraDateValidita.IsReadOnly = true;
                        this.Entity.ArticoloA = "";
                        this.Entity.ArticoloDa = "";
                        this.Entity.Descrizione = "";
                        this.Entity.ConsideraDateValidita = false;
                    }
                    else
                    {
                        this.Articolo.IsReadOnly = false;
                        this.TipoInventarioText.IsReadOnly = false;
                        this.TipoInventarioCombo.IsReadOnly = false;
                        this.ConsideraDateValidita.IsReadOnly = false;
                    }
                    this.Entity.DaRicalcolare = true;
                    break;
                // All of these fields feed the row calculation, so changing any of them only marks
                // the entity for recalculation.
                case "Deposito":
                case "TipoVisualizzazioneGiacenza":
                case "TipoValorizzazione":
                case "ArticoloDa":
                case "ArticoloA":
                case "Descrizione":
                case "ConsideraDateValidita":
                case "SoloDettagliMaggioriZero":
                    this.Entity.DaRicalcolare = true;
                    break;
                // A new date can fall in a different Esercizio, so the year is looked up and
                // stored on the entity before the warehouse warning is checked again.
                case "DataCalcolo":
                    Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.DataCalcolo);
                    this.Entity.SetEsercizio(esercizio);
                    this.CheckMagazzinoDaAggiornare();
                    this.Entity.DaRicalcolare = true;
                    break;
            }
        }

        #endregion

        #region button events

        /// <summary>
        /// Opens the warehouse movement behind the chosen positive outcome row. CloseWindow is set
        /// false so the outcome list stays open; a null selection does nothing.
        /// </summary>
        private void EsitoInventario_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;
            if (arg.CurrentItem != null)
                this.ClientCommand.ShowCard("MovimentiMagazzino", ((RigaEsitoPositivo)arg.CurrentItem).IdMovMag);
        }

        #endregion

        #region childs events

        /// <summary>
        /// Edit guard for the article grid. Setting CancelMessage rejects the edit with a "field
        /// not editable" text.
        /// </summary>
        private void RigheArticoli_BeforeDataEdit(BeforeDataEditArg arg)
        {
            TextItem error = new TextItem("Campo non editabile", -1);
            RigaArticoliInventario riga = arg.CurrentItem as RigaArticoliInventario;

            switch (arg.Property)
            {
                // The article code can be edited only on a row with IdRiga 0; every existing row
                // rejects the edit.
                case "Articolo":
                    if (riga.IdRiga == 0)
                        return;
                    arg.CancelMessage = error;
                    break;
                // When a row has lots, serials, locations or variants, its physical quantity is
                // the running total of its detail rows kept in OnDataSlaveChanged, so direct edits
                // are blocked.
                case "GiacenzaFisica":
                    if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                        arg.CancelMessage = error;
                    break;
            }
        }

        /// <summary>
        /// Runs when the selected article changes. It reshapes the detail grid for that article and
        /// limits the quantity column for serial-managed articles.
        /// </summary>
        private void RigheArticoli_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // The as-cast gives null for a non-article item, and both calls below dereference it,
            // so a current item of this type is required.
            RigaArticoliInventario currentItem = arg.CurrentItem as RigaArticoliInventario;
            ImpostaVisibilitaColonneSlave(currentItem);

            // Serial-managed articles hold quantities of 0 or 1 per detail row; all other articles
            // get the full decimal range, negatives included.
            if (currentItem.GestitoMatricole)
            {
                this.RigheDettagli_QuantitaFisica.MaxValue = 1;
                this.RigheDettagli_QuantitaFisica.MinValue = 0;
            }
            else
            {
                this.RigheDettagli_QuantitaFisica.MaxValue = decimal.MaxValue;
                this.RigheDettagli_QuantitaFisica.MinValue = decimal.MinValue;
            }
        }

        /// <summary>
        /// Edit guard for detail rows; it mirrors the article grid rule from the other side.
        /// </summary>
        private void RigheDettagli_BeforeDataEdit(BeforeDataEditArg arg)
        {
            TextItem error = new TextItem("Campo non editabile", -1);
            RigaDettagliInventario riga = arg.CurrentItem as RigaDettagliInventario;
            switch (arg.Property)
            {
                case "Lotto":
                case "Matricola":
                case "Variante1":
                case "Variante2":
                case "Variante3":
                case "Variante4":
                case "Variante5":
                case "CoordinataX":
                case "CoordinataY":
                case "CoordinataZ":
                case "CoordinataW":
                    // For rows that carry lots, serials, locations or variants, the identifying
                    // fields can be edited only while the row is precompiled; once it is not, they
                    // are locked.
                    if ((riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti) && !riga.Precompilata)
                        arg.CancelMessage = error;
                    break;
                case "GiacenzaFisica":
                    // Rows without any such dimension have their quantity driven from the article
                    // row in OnDataSlaveChanged, so direct edits are blocked here.
                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                        arg.CancelMessage = error;
                    break;
            }
        }

        /// <summary>
        /// Applies the 0..1 quantity range only when the detail row is serial-managed and carries a
        /// serial; an IdMatricola of -1 falls back to the unrestricted range.
        /// </summary>
        private void RigheDettagli_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaDettagliInventario currentItem = arg.CurrentItem as RigaDettagliInventario;

            if (currentItem.GestitoMatricole && currentItem.IdMatricola != -1)
            {
                this.RigheDettagli_QuantitaFisica.MaxValue = 1;
                this.RigheDettagli_QuantitaFisica.MinValue = 0;
            }
            else
            {
                this.RigheDettagli_QuantitaFisica.MaxValue = decimal.MaxValue;
                this.RigheDettagli_QuantitaFisica.MinValue = decimal.MinValue;
            }
        }

        /// <summary>
        /// Lot, serial and external serial lookups all list only entries whose CodArt equals the
        /// article of the selected master row; a null current row throws on the cast.
        /// </summary>
        protected void RigheDettagli_Lotto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, ((RigaArticoliInventario)this.RigheArticoli.CurrentItem).Articolo));
        }

        protected void RigheDettagli_Matricola_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, ((RigaArticoliInventario)this.RigheArticoli.CurrentItem).Articolo));
        }

        protected void RigheDettagli_MatricolaEsterna_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, ((RigaArticoliInventario)this.RigheArticoli.CurrentItem).Articolo));
        }

        /// <summary>
        /// With validity dates on, the forced WHERE pattern combines the named parameters as (end
        /// date &gt;= DataCalcolo OR end date null) AND category. Without them only the category
        /// parameter is added. For example, with DataCalcolo in March, a variant ending in February
        /// is excluded and one with no end date is kept.
        /// </summary>
        protected void RigheDettagli_Variante1_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataCalcolo));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            // The category comes from the master row's first variant category. The next four
            // filters are identical except for the category index they read.
            RigaArticoliInventario riga = this.RigheArticoli.CurrentItem as RigaArticoliInventario;
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, riga.CodCategoriaVariante1));
        }

        protected void RigheDettagli_Variante2_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataCalcolo));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            RigaArticoliInventario riga = this.RigheArticoli.CurrentItem as RigaArticoliInventario;
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, riga.CodCategoriaVariante2));
        }

        protected void RigheDettagli_Variante3_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataCalcolo));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            RigaArticoliInventario riga = this.RigheArticoli.CurrentItem as RigaArticoliInventario;
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, riga.CodCategoriaVariante3));
        }

        protected void RigheDettagli_Variante4_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataCalcolo));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            RigaArticoliInventario riga = this.RigheArticoli.CurrentItem as RigaArticoliInventario;
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, riga.CodCategoriaVariante4));
        }

        protected void RigheDettagli_Variante5_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, this.Entity.DataCalcolo));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe", DataType.Date, Operator.Equal, null));
            }
            RigaArticoliInventario riga = this.RigheArticoli.CurrentItem as RigaArticoliInventario;
            arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, riga.CodCategoriaVariante5));
        }

        /// <summary>
        /// Coordinate lookups accept entries typed for this axis or typed as valid for all axes,
        /// OR-ed through the forced pattern. The Y, Z and W filters differ only in the axis value.
        /// </summary>
        protected void RigheDettagli_CoordinataX_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.CoordinataX));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.Tutte));
        }

        protected void RigheDettagli_CoordinataY_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.CoordinataY));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.Tutte));
        }

        protected void RigheDettagli_CoordinataZ_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.CoordinataZ));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.Tutte));
        }

        protected void RigheDettagli_CoordinataW_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.CoordinataW));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoCoordinata.Tutte));
        }

        #endregion

        #region private methods

        /// <summary>
        /// The forced pattern makes NoMagazzino the only condition, so articles flagged as not
        /// stocked never appear in the lookups.
        /// </summary>
        private void Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "NoMagazzino";
            arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Header reason codes must have no counterparty and must not be valued movements.
        /// </summary>
        private void CausaleTestaMovimentoInventario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoControparte.Nessuno));
            filter.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Load reason codes must have no counterparty and a positive available-quantity sign; the
        /// unload filter below requires the negative sign instead.
        /// </summary>
        private void CausaleCaricoRigheMovimentoInventario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoControparte.Nessuno));
            filter.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Pellarex.Enum.Segno.Positivo));
        }

        private void CausaleScaricoRigheMovimentoInventario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoControparte.Nessuno));
            filter.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Pellarex.Enum.Segno.Negativo));
        }

        /// <summary>
        /// Shows an informational warning when the entity reports pending warehouse updates. It
        /// only informs and never blocks the wizard.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if (this.Entity.MagazzinoDaAggiornare)
            {
                MessageList errors = new MessageList();
                errors.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Info));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), errors);
            }
        }

        /// <summary>
        /// Returns false only for inventory type 1 with every article, category and classification
        /// filter blank. Any other type, or any one non-blank filter, counts as filtered. The
        /// result drives the "loading may take minutes" confirmation in OnBeforeAction.
        /// </summary>
        private bool CheckFiltri()
        {
            if (this.Entity.TipoInventario == 1 &&
                String.IsNullOrWhiteSpace(this.Entity.ArticoloDa) &&
                String.IsNullOrWhiteSpace(this.Entity.ArticoloA) &&
                String.IsNullOrWhiteSpace(this.Entity.Descrizione) &&
                String.IsNullOrWhiteSpace(this.Entity.CategoriaMerceologica) &&
                String.IsNullOrWhiteSpace(this.Entity.CategoriaStatistica) &&
                String.IsNullOrWhiteSpace(this.Entity.Famiglia) &&
                String.IsNullOrWhiteSpace(this.Entity.Classe) &&
                String.IsNullOrWhiteSpace(this.Entity.Natura) &&
                String.IsNullOrWhiteSpace(this.Entity.Marca) &&
                String.IsNullOrWhiteSpace(this.Entity.Modello) &&
                String.IsNullOrWhiteSpace(this.Entity.CategoriaProvvigioni) &&
                String.IsNullOrWhiteSpace(this.Entity.Reparto) &&
                String.IsNullOrWhiteSpace(this.Entity.CategoriaValorizzazione))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the add-articles dialog against the same working tables, passing their master and
        /// slave table names. It requires RigheArticoli to be non-null, because its Master is read.
        /// </summary>
        private void AggiungiArticoliInventarioEntity()
        {
            // Rows are refreshed through the server command before the dialog opens, and again
            // only when the dialog returns a non-null result.
            this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            AggiungiArticoliInventarioEntity entity = this.mServerCommand.GetEntity<AggiungiArticoliInventarioEntity>("AggiungiArticoliInventario");
            entity.RigheArticoliTabella_Master_TableName = this.Entity.RigheArticoli.Master.TableName;
            entity.RigheArticoliTabella_Slave_TableName = this.Entity.RigheArticoli.Slave.TableName;
            entity.Deposito = this.Entity.Deposito;
            entity.DataCalcolo = this.Entity.DataCalcolo;
            entity.TipoValorizzazione = this.Entity.TipoValorizzazione;
            if (this.ClientCommand.ShowModal<ResultEntity>("AggiungiArticoliInventario", entity, false) != null)
            {
                this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            }
        }

        /// <summary>
        /// Imports article rows from a file through a schema selection dialog. A non-null result
        /// replaces the entity's rows with the ones the dialog returns.
        /// </summary>
        private void ImportaRigheDaFile()
        {
            this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            SelezioneSchemaImportazioneFileInventarioEntity entity = this.mServerCommand.GetEntity<SelezioneSchemaImportazioneFileInventarioEntity>("SelezioneSchemaImportazioneFileInventario");
            entity.TipoFamiglia = Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino;
            entity.Deposito = this.Entity.Deposito;
            entity.DataCalcolo = this.Entity.DataCalcolo;
            entity.TipoValorizzazione = this.Entity.TipoValorizzazione;
            entity.TipoVisualizzazioneGiacenza = this.Entity.TipoVisualizzazioneGiacenza;
            entity.RigheArticoli = this.Entity.RigheArticoli;
            // Inventory type 0 tells the import that the row list starts empty.
            entity.ElencoVuoto = this.Entity.TipoInventario == 0 ? true : false;
            SelezioneSchemaImportazioneOutput resultEntity = this.ClientCommand.ShowModal<SelezioneSchemaImportazioneOutput>("SelezioneSchemaImportazioneFileInventario", entity);
            if (resultEntity != null)
            {
                this.Entity.RigheArticoli = resultEntity.RigheArticoli;
                // Errors and infos are shown under "Attenzione:". Warnings are shown only when
                // there are no errors or infos, so a mixed list is shown once under the first
                // heading.
                if (resultEntity.ArticoliNonImportati.HasErrors || resultEntity.ArticoliNonImportati.HasInfos)
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), resultEntity.ArticoliNonImportati);
                else if (resultEntity.ArticoliNonImportati.HasWarnings)
                    this.ClientCommand.ShowUserMessage(new TextItem("Warning:", -1), resultEntity.ArticoliNonImportati);
                this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            }
        }

        /// <summary>
        /// Exports the current rows through a schema selection dialog, into a sheet named
        /// "Inventario". Nothing is read back after the dialog closes.
        /// </summary>
        private void EsportaRigheSuFile()
        {
            this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            SelezioneSchemaEsportazioneFileInventarioEntity entity = this.mServerCommand.GetEntity<SelezioneSchemaEsportazioneFileInventarioEntity>("SelezioneSchemaEsportazioneFileInventario");
            entity.TipoFamiglia = Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino;
            entity.Deposito = this.Entity.Deposito;
            entity.DataCalcolo = this.Entity.DataCalcolo;
            entity.RigheArticoli = this.Entity.RigheArticoli;
            entity.NomeSchedaXls = "Inventario";
            this.ClientCommand.ShowModal("SelezioneSchemaEsportazioneFileInventario", entity);
        }

        /// <summary>
        /// Shared by scanner and file barcode import. Both pass the working table names and refresh
        /// the rows afterwards, whatever the dialog returned.
        /// </summary>
        private void ImportaRigheDaBarCode(Pellarex.Enum.TipoImportazioneBarCode tipoImportazioneBarCode)
        {
            this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            SelezioneSchemaImportazioneBarCodeInventarioEntity entity = this.mServerCommand.GetEntity<SelezioneSchemaImportazioneBarCodeInventarioEntity>("SelezioneSchemaImportazioneBarCodeInventario");
            entity.TipoFamiglia = Pellarex.Enum.TipoFamigliaDocumento.Magazzino;
            entity.TipoFamigliaSchemaImportazioneFile = Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino;
            entity.TipoImportazioneBarCode = tipoImportazioneBarCode;
            entity.Deposito = this.Entity.Deposito;
            entity.DataCalcolo = this.Entity.DataCalcolo;
            entity.TipoValorizzazione = this.Entity.TipoValorizzazione;
            entity.TipoVisualizzazioneGiacenza = this.Entity.TipoVisualizzazioneGiacenza;
            entity.RigheArticoliTableName = this.Entity.RigheArticoli.Master.TableName;
            entity.RigheDettagliTableName = this.Entity.RigheArticoli.Slave.TableName;
            // Scanner mode ignores the dialog result. File mode shows the returned messages only
            // when the result is non-null and its list is not empty.
            if (tipoImportazioneBarCode == Pellarex.Enum.TipoImportazioneBarCode.BarCode)
                this.ClientCommand.ShowModal<SelezioneSchemaImportazioneOutput>("SelezioneSchemaImportazioneBarCodeInventario", entity);
            else
            {
                BarCodeRigaResult resultEntity = this.ClientCommand.ShowModal<BarCodeRigaResult>("SelezioneSchemaImportazioneBarCodeDaFileInventario", entity);
                if (resultEntity != null && resultEntity.MessageList.Count != 0)
                    this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file", -1), resultEntity.MessageList);
            }
            this.mServerCommand.Refresh(this.Entity.RigheArticoli);
        }

        /// <summary>
        /// Prints the article list after refreshing the rows and running the server "Refresh"
        /// action on the entity.
        /// </summary>
        private void StampaListaArticoloInventario(bool visualizzaQuantitaFisica, bool visualizzaDettagli)
        {
            this.mServerCommand.Refresh(this.Entity.RigheArticoli);
            this.mServerCommand.ExecuteAction("Refresh", this.Entity);
            // Every detail row in the Modified state is switched to Added before the rows are
            // handed to the report entity; rows in any other state keep theirs.
            foreach (RigaDettagliInventario dettaglio in this.Entity.RigheArticoli.Slave)
            {
                if (dettaglio.State == EntityState.Modified)
                    dettaglio.State = EntityState.Added;
            }

            ListaArticoliInventarioEntity entity = this.mServerCommand.GetEntity<ListaArticoliInventarioEntity>("RptListaArticoliInventario");
            entity.RigheArticoli = this.Entity.RigheArticoli;
            entity.VisualizzaQuantitaFisica = visualizzaQuantitaFisica;
            entity.VisualizzaDettagli = visualizzaDettagli;
            this.ClientCommand.ShowReport("RptListaArticoliInventario", entity, null, null, PrintAction.Print);
        }

        /// <summary>
        /// Rebuilds the detail grid's hidden columns for one article. The list is cleared first, so
        /// columns hidden for a previous article do not carry over.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneSlave(RigaArticoliInventario rigaArticolo)
        {
            this.RigheDettagli.HiddenColumns.Clear();
            if (!rigaArticolo.GestitoLotti)
                this.RigheDettagli.HiddenColumns.Add("Lotto");
            if (!rigaArticolo.GestitoMatricole)
                this.RigheDettagli.HiddenColumns.Add("Matricola");
            if (!rigaArticolo.GestisceMatricolaEsterna)
                this.RigheDettagli.HiddenColumns.Add("MatricolaEsterna");
            string colonnaVarianteDaNascondere = "";
            // Hides the variant columns above the article's count; for example, NumeroVarianti 2
            // hides Variante3 to Variante5. A count of 5 or more hides none.
            for (int i = rigaArticolo.NumeroVarianti + 1; i <= 5; i++)
            {
                colonnaVarianteDaNascondere = "Variante" + i.ToString();
                this.RigheDettagli.HiddenColumns.Add(colonnaVarianteDaNascondere);
            }
            // Hides the coordinate axes the warehouse does not use, from W downward. A count of 4,
            // or any value outside 0..3, hides no coordinate column.
            switch (rigaArticolo.Deposito_NumeroCoordinate)
            {
                case 3:
                    this.RigheDettagli.HiddenColumns.Add("CoordinataW");
                    break;
                case 2:
                    this.RigheDettagli.HiddenColumns.Add("CoordinataW");
                    this.RigheDettagli.HiddenColumns.Add("CoordinataZ");
                    break;
                case 1:
                    this.RigheDettagli.HiddenColumns.Add("CoordinataW");
                    this.RigheDettagli.HiddenColumns.Add("CoordinataZ");
                    this.RigheDettagli.HiddenColumns.Add("CoordinataY");
                    break;
                case 0:
                    this.RigheDettagli.HiddenColumns.Add("CoordinataW");
                    this.RigheDettagli.HiddenColumns.Add("CoordinataZ");
                    this.RigheDettagli.HiddenColumns.Add("CoordinataY");
                    this.RigheDettagli.HiddenColumns.Add("CoordinataX");
                    break;
            }
        }

        /// <summary>
        /// Recomputes a detail row's book stock from the server, but only once every dimension the
        /// article manages is filled in.
        /// </summary>
        private void CalcolaDisponibileDettaglio(RigaArticoliInventario rigaArticoloCollegata, RigaDettagliInventario rigaDettaglio)
        {
            // Each nested check passes when the dimension is not managed or, when it is, its field
            // is non-blank; variants and coordinates are required only up to the article's variant
            // count and the warehouse's coordinate count. For example, with two variants and one
            // coordinate, Variante1, Variante2 and CoordinataX must be filled.
            if (!rigaArticoloCollegata.GestitoLotti || (rigaArticoloCollegata.GestitoLotti && !String.IsNullOrWhiteSpace(rigaDettaglio.Lotto)))
            {
                if (!rigaArticoloCollegata.GestitoMatricole || (rigaArticoloCollegata.GestitoMatricole && !String.IsNullOrWhiteSpace(rigaDettaglio.Matricola)))
                {
                    if (!rigaArticoloCollegata.GestitoVarianti || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti < 1) || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti >= 1 && !String.IsNullOrWhiteSpace(rigaDettaglio.Variante1)))
                    {
                        if (!rigaArticoloCollegata.GestitoVarianti || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti < 2) || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti >= 2 && !String.IsNullOrWhiteSpace(rigaDettaglio.Variante2)))
                        {
                            if (!rigaArticoloCollegata.GestitoVarianti || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti < 3) || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti >= 3 && !String.IsNullOrWhiteSpace(rigaDettaglio.Variante3)))
                            {
                                if (!rigaArticoloCollegata.GestitoVarianti || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti < 4) || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti >= 4 && !String.IsNullOrWhiteSpace(rigaDettaglio.Variante4)))
                                {
                                    if (!rigaArticoloCollegata.GestitoVarianti || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti < 5) || (rigaArticoloCollegata.GestitoVarianti && rigaArticoloCollegata.NumeroVarianti >= 5 && !String.IsNullOrWhiteSpace(rigaDettaglio.Variante5)))
                                    {
                                        if (!rigaArticoloCollegata.GestisceUbicazioni || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate < 1) || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate >= 1 && !String.IsNullOrWhiteSpace(rigaDettaglio.CoordinataX)))
                                        {
                                            if (!rigaArticoloCollegata.GestisceUbicazioni || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate < 2) || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate >= 2 && !String.IsNullOrWhiteSpace(rigaDettaglio.CoordinataY)))
                                            {
                                                if (!rigaArticoloCollegata.GestisceUbicazioni || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate < 3) || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate >= 3 && !String.IsNullOrWhiteSpace(rigaDettaglio.CoordinataZ)))
                                                {
                                                    if (!rigaArticoloCollegata.GestisceUbicazioni || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate < 4) || (rigaArticoloCollegata.GestisceUbicazioni && rigaArticoloCollegata.Deposito_NumeroCoordinate >= 4 && !String.IsNullOrWhiteSpace(rigaDettaglio.CoordinataW)))
                                                    {
                                                        RigaDettaglioParamEntity param = new RigaDettaglioParamEntity();
                                                        param.Articolo = rigaDettaglio.Articolo;
                                                        param.Deposito = rigaArticoloCollegata.Deposito;
                                                        // Availability is taken at the registration date
                                                        // with no source document, so the stock is not
                                                        // adjusted for any document.
                                                        param.DataCalcolo = this.Entity.DataRegistrazione;
                                                        param.TipoDocumento = Pellarex.Enum.TipologiaDocumento.Nessuno;
                                                        param.IdDocumento = 0;
                                                        param.IdLotto = rigaDettaglio.IdLotto;
                                                        param.IdMatricola = rigaDettaglio.IdMatricola;
                                                        param.IdVariante1 = rigaDettaglio.IdVariante1;
                                                        param.IdVariante2 = rigaDettaglio.IdVariante2;
                                                        param.IdVariante3 = rigaDettaglio.IdVariante3;
                                                        param.IdVariante4 = rigaDettaglio.IdVariante4;
                                                        param.IdVariante5 = rigaDettaglio.IdVariante5;
                                                        param.IdCoordinataX = rigaDettaglio.IdCoordinataX;
                                                        param.IdCoordinataY = rigaDettaglio.IdCoordinataY;
                                                        param.IdCoordinataZ = rigaDettaglio.IdCoordinataZ;
                                                        param.IdCoordinataW = rigaDettaglio.IdCoordinataW;
                                                        param.Attributo = rigaDettaglio.Attributo;
                                                        param.Commessa = rigaDettaglio.Commessa;
                                                        param.SottoCommessa = rigaDettaglio.SottoCommessa;

                                                        RigaDisponibileDettaglio disponibileDettaglio = AlbeTorCommon.GetDisponibileDettaglioArticolo(this.mServerCommand.AlbeTor, param);

                                                        // When the lookup is not valid, the row's stock and
                                                        // adjustment keep their previous values.
                                                        if (disponibileDettaglio.IsValid)
                                                        {
                                                            // The article total swaps the detail's old stock for
                                                            // the new one. For example, article 10, detail 4 and
                                                            // server value 6 give article 12 and detail 6.
                                                            rigaArticoloCollegata.Giacenza = rigaArticoloCollegata.Giacenza - rigaDettaglio.Giacenza + disponibileDettaglio.QtaGiacenza;
                                                            rigaDettaglio.Giacenza = disponibileDettaglio.QtaGiacenza;

                                                            // Adjustments are physical minus book quantities.
                                                            // Continuing the example, an article physical
                                                            // quantity of 15 gives an article adjustment of 3.
                                                            rigaArticoloCollegata.QuantitaRettifica = rigaArticoloCollegata.GiacenzaFisica - rigaArticoloCollegata.Giacenza;
                                                            rigaDettaglio.QuantitaRettifica = rigaDettaglio.GiacenzaFisica - rigaDettaglio.Giacenza;
                                                        }


                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills in a missing lot or serial for a precompiled detail row whose adjustment direction
        /// is set to automatic coding; a zero adjustment assigns nothing.
        /// </summary>
        private void AssegnaCodice(RigaDettagliInventario rigaDettaglio)
        {
            if (rigaDettaglio.GestitoLotti)
            {
                // Automatic load applies to positive adjustments and automatic unload to negative
                // ones. A lot is assigned only when the field is empty and the row is precompiled,
                // so codes already entered are never overwritten.
                if ((rigaDettaglio.LottiCaricoAutomatico && rigaDettaglio.QuantitaRettifica > 0) || (rigaDettaglio.LottiScaricoAutomatico && rigaDettaglio.QuantitaRettifica < 0))
                {
                    if (String.IsNullOrEmpty(rigaDettaglio.Lotto) && rigaDettaglio.Precompilata)
                    {
                        // A real code is generated now when the article asks for pre-save
                        // generation; otherwise the "<Da Assegnare>" marker is stored.
                        if (rigaDettaglio.GeneraCodiceLottoPreSalvataggio)
                        {
                            rigaDettaglio.Lotto = AlbeTorDettagliMovimentazione.GetCodiceLottoResult(this.mServerCommand.AlbeTor, rigaDettaglio.Articolo, this.Entity.DataRegistrazione).Codice;
                        }
                        else
                        {
                            rigaDettaglio.Lotto = "<Da Assegnare>";
                        }
                    }
                }
            }

            // The same rule as for lots above, applied to serials with their own automatic and
            // pre-save flags.
            if (rigaDettaglio.GestitoMatricole)
            {
                if ((rigaDettaglio.MatricoleCaricoAutomatico && rigaDettaglio.QuantitaRettifica > 0) || (rigaDettaglio.MatricoleScaricoAutomatico && rigaDettaglio.QuantitaRettifica < 0))
                {
                    if (String.IsNullOrEmpty(rigaDettaglio.Matricola) && rigaDettaglio.Precompilata)
                    {
                        if (rigaDettaglio.GeneraCodiceMatricolaPreSalvataggio)
                        {
                            rigaDettaglio.Matricola = AlbeTorDettagliMovimentazione.GetCodiceMatricolaResult(this.mServerCommand.AlbeTor, rigaDettaglio.Articolo, this.Entity.DataRegistrazione).Codice;
                        }
                        else
                        {
                            rigaDettaglio.Matricola = "<Da Assegnare>";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps article and detail quantities consistent when a grid cell changes, after the base
        /// handling has run.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave)
            {
                case "RigheArticoliMaster":
                    RigaArticoliInventario rigaArticolo = (RigaArticoliInventario)e.CurrentItem;
                    // The detail rows of the changed article are read through the entity's rows
                    // object, which must exist at this point.
                    IReadOnlyList<RigaDettagliInventario> righeDettagli = this.Entity.RigheArticoli.GetSlave<RigaDettagliInventario>(rigaArticolo);

                    if (e.Property == "GiacenzaFisica")
                    {
                        // For articles without details, locations or variants, the physical
                        // quantity is entered on the article row. Its adjustment is recomputed
                        // here and mirrored into the first detail row, so that list must hold at
                        // least one row.
                        if (!rigaArticolo.GestitoDettagliOrUbicazioni && !rigaArticolo.GestitoVarianti)
                        {
                            rigaArticolo.QuantitaRettifica = rigaArticolo.GiacenzaFisica - rigaArticolo.Giacenza;
                            // The detail updates run inside RunWithoutNotification rather than
                            // through the normal change path.
                            this.RunWithoutNotification(() =>
                            {
                                // A detail row with no article yet is initialised as the first,
                                // precompiled movement detail of this article row before it
                                // receives the quantity.
                                if (String.IsNullOrWhiteSpace(righeDettagli[0].Articolo))
                                {
                                    righeDettagli[0].IdRiga = rigaArticolo.IdRiga;
                                    righeDettagli[0].Articolo = rigaArticolo.Articolo;
                                    righeDettagli[0].FattoreConversione = rigaArticolo.FattoreConversione;
                                    righeDettagli[0].NrDettaglioMovimentazione = 1;
                                    righeDettagli[0].Precompilata = true;
                                }
                                righeDettagli[0].GiacenzaFisica = rigaArticolo.GiacenzaFisica;
                                righeDettagli[0].QuantitaRettifica = rigaArticolo.QuantitaRettifica;
                            });
                        }
                    }
                    break;
                case "RigheArticoliSlave":
                    // The article row used here is the master grid's current item, not one looked
                    // up from the detail row, so the detail must belong to the selected article.
                    RigaDettagliInventario rigaDettaglio = (RigaDettagliInventario)e.CurrentItem;
                    RigaArticoliInventario rigaArticoloCollegata = this.RigheArticoli.CurrentItem as RigaArticoliInventario;
                    switch (e.Property)
                    {
                        case "GiacenzaFisica":
                            // Only detail rows carrying dimensions drive the article total. The
                            // article's physical quantity and adjustment change by the same delta;
                            // for example, article physical 20 with a detail going from 5 to 8
                            // becomes 23, and the adjustment rises by 3.
                            if (rigaDettaglio.GestitoDettagliOrUbicazioni || rigaDettaglio.GestitoVarianti)
                            {
                                rigaDettaglio.QuantitaRettifica = rigaDettaglio.GiacenzaFisica - rigaDettaglio.Giacenza;
                                this.RunWithoutNotification(() =>
                                {
                                    // The cast requires OldValue to hold a decimal.
                                    rigaArticoloCollegata.GiacenzaFisica = rigaArticoloCollegata.GiacenzaFisica + (rigaDettaglio.GiacenzaFisica - (decimal)e.OldValue);
                                    rigaArticoloCollegata.QuantitaRettifica = rigaArticoloCollegata.QuantitaRettifica + (rigaDettaglio.GiacenzaFisica - (decimal)e.OldValue);
                                });
                            }
                            break;
                        // Any change to a dimension or job reference may move the row to a
                        // different stock bucket, so its availability is fetched again.
                        case "IdLotto":
                        case "IdMatricola":
                        case "IdVariante1":
                        case "IdVariante2":
                        case "IdVariante3":
                        case "IdVariante4":
                        case "IdVariante5":
                        case "IdCoordinataX":
                        case "IdCoordinataY":
                        case "IdCoordinataZ":
                        case "IdCoordinataW":
                        case "SottoCommessa":
                        case "Attributo":
                        case "Commessa":
                            // A new serial id also refreshes the serial and external serial codes,
                            // but only when the registry lookup is valid.
                            if (e.Property == "IdMatricola")
                            {
                                AnagraficaMatricola entityMatricola = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(this.mServerCommand.AlbeTor, rigaDettaglio.IdMatricola);
                                if (entityMatricola.IsValid)
                                {
                                    rigaDettaglio.Matricola = entityMatricola.Matricola;
                                    rigaDettaglio.MatricolaEsterna = entityMatricola.MatricolaEsterna;
                                }
                            }

                            this.CalcolaDisponibileDettaglio(rigaArticoloCollegata, rigaDettaglio);
                            break;
                    }

                    // Runs after every slave change, whichever property changed, because the
                    // adjustment sign decides whether a code is assigned.
                    this.AssegnaCodice(rigaDettaglio);

                    // A modified row that is not yet precompiled is handed to the entity once and
                    // then marked precompiled, so this step does not repeat for the same row.
                    if (rigaDettaglio.State == EntityState.Modified && !rigaDettaglio.Precompilata)
                    {
                        this.Entity.SetRigaDettaglio(rigaArticoloCollegata, rigaDettaglio);
                        rigaDettaglio.Precompilata = true;
                    }
                    break;
            }
        }

        #endregion

        #region fasi wizard

        /// <summary>
        /// Names of the wizard phases, compared against Entity.CurrentState in the navigation and
        /// action handlers.
        /// </summary>
        struct NomeFase
        {
            public const string Filtri = "Filtri";
            public const string Impostazioni = "Impostazioni";
            public const string Selezione = "Selezione";
            public const string ListaControllo = "ListaControllo";
            public const string Esito = "Esito";
        }

        #endregion
    }
}
