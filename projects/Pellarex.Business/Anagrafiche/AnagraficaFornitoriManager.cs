/*
 * Drives the supplier master-data card: it binds each supplier lookup to its view and browser
 * filter, and keeps control read-only states and dependent field values in step with the entity's
 * AltriDati flags. OnInit wires views, filters and grid hooks. OnDataLoaded, OnAfterAction,
 * OnDataChanged_Nazione and OnDataSlaveChanged then recompute which controls can be edited, and
 * when a flag is switched off they clear the values that depend on it. The three VAT options
 * GeneraAutofattura, ReverseCharge and IsInSospensione share one rule set: the
 * Opzioni.ReadonlyValues entries are added and removed by the nation type and by the Abilita
 * methods. Questionnaire grid rows are edited through the DichiarazioneFornitore modal, and its
 * result is merged back into the entity and the row.
 */
namespace Pellarex.Anagrafiche
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Enum;

    using Pellarex.Qualita;

    /// <summary>
    /// Extends the counterparty manager with supplier-only controls: withholding and
    /// social-security data, terzista deposits, DocFinance fields, quality questionnaires and a
    /// three-level supplier classification.
    /// </summary>
    public class AnagraficaFornitoriManager : AnagraficaControparteManager
    {
        public ControlDescriptor PersonaFisica { get; protected set; }

        /// <summary>
        /// Locked whenever AltriDati.EscludiDF is set, as are RatingDF and VoceFinanziariaDF (see
        /// AbilitaControlliDocFinance).
        /// </summary>
        public ControlDescriptor GiorniRitardoDF { get; protected set; }

        /// <summary>
        /// Browses company shipping addresses, filtered by IdIndirizzoCaricoPF_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor IdIndirizzoCaricoPF { get; protected set; }

        public CodeControlDescriptor ScaglioneInail { get; protected set; }

        public CodeControlDescriptor ScaglioneInps { get; protected set; }

        public CodeControlDescriptor CausalePercipiente { get; protected set; }

        /// <summary>
        /// CodDepTerzista and CodDepAzienda both browse the Depositi view and differ only in the
        /// Tipologia value their filters require.
        /// </summary>
        public CodeControlDescriptor CodDepTerzista { get; protected set; }

        public CodeControlDescriptor CodDepAzienda { get; protected set; }

        /// <summary>
        /// Editable only while AltriDati.Terzista is set, and its browser list leaves out the
        /// supplier being edited.
        /// </summary>
        public CodeControlDescriptor TerzistaCaricoProdottoFinito { get; protected set; }

        /// <summary>
        /// Lists addresses of the terzista chosen in TerzistaCaricoProdottoFinito, so it stays
        /// locked while that id is 0.
        /// </summary>
        public CodeControlDescriptor IndirizzoTerzistaCaricoProdottoFinito { get; protected set; }

        public CodeControlDescriptor RatingDF { get; protected set; }

        public CodeControlDescriptor VoceFinanziariaDF { get; protected set; }

        public ControlDescriptor Percipiente { get; protected set; }
        public CodeControlDescriptor CodiceTipologiaReddituale { get; protected set; }

        public CodeControlDescriptor ClasseQualificazione { get; protected set; }
        /// <summary>
        /// Questionnaire grid, read-only while AltriDati.ClasseQualificazione is null or empty;
        /// deletes and cell edits are vetted by the BeforeDelete and BeforeDataEdit handlers.
        /// </summary>
        public GridControlDescriptor RigheQuestionari { get; protected set; }
        public CodeControlDescriptor RigheQuestionari_Modulo { get; protected set; }
        public CodeControlDescriptor RigheQuestionari_Operatore { get; protected set; }

        public CodeControlDescriptor CodFirmatarioSignBook { get; protected set; }

        //Categoria fornitore
        public CodeControlDescriptor CategoriaClassificazioniFornitoriMacro { get; protected set; }
        /// <summary>
        /// Middle level of the macro / category / sub-category classification; when
        /// GerarchiaCategorieClassificazioniFornitori is set, changing one level clears or fills
        /// the others.
        /// </summary>
        public CodeControlDescriptor CategoriaClassificazioniFornitori { get; protected set; }
        public CodeControlDescriptor CategoriaClassificazioniFornitoriSotto { get; protected set; }

        /// <summary>
        /// Hides the base Entity with the supplier type; the cast of mEntity throws
        /// InvalidCastException if the loaded entity is of another type.
        /// </summary>
        public new AnagraficaFornitoriEntity Entity
        {
            get { return (AnagraficaFornitoriEntity)this.mEntity; }
        }

        public AnagraficaFornitoriManager()
            : base()
        {
        }

        /// <summary>
        /// Called once to configure the descriptors; base.OnInit runs first, then the
        /// supplier-specific views and filters are attached.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // NumeroBlocco and SezionaleIva come from the base manager; here they are pointed at
            // the supplier block types and the purchase VAT registers.
            this.NumeroBlocco.ViewName = "TipologieBloccoFornitori";
            this.SezionaleIva.ViewName = "SezionaliIvaPassivi";
            this.IdIndirizzoCaricoPF.ViewName = "IndirizziSpedizioneAzienda";
            this.IdIndirizzoCaricoPF.BrowserFilter = this.IdIndirizzoCaricoPF_BrowserFilter;
            this.ScaglioneInail.ViewName = "ScaglioneInail";
            this.ScaglioneInps.ViewName = "ScaglioniInps";
            this.CausalePercipiente.ViewName = "CausaliPercipienti";
            this.RatingDF.ViewName = "Rating";
            this.VoceFinanziariaDF.ViewName = "VociFinanziarie";
            this.CodDepTerzista.ViewName = "Depositi";
            this.CodDepTerzista.BrowserFilter = this.CodDepTerzista_BrowserFilter;
            this.CodDepAzienda.ViewName = "Depositi";
            this.CodDepAzienda.BrowserFilter = this.CodDepAzienda_BrowserFilter;
            this.TerzistaCaricoProdottoFinito.ViewName = "AnagraficaTerzisti";
            this.TerzistaCaricoProdottoFinito.BrowserFilter = this.TerzistaCaricoProdottoFinito_BrowserFilter;
            this.IndirizzoTerzistaCaricoProdottoFinito.ViewName = "AnagraficaIndirizziFornitori";
            this.IndirizzoTerzistaCaricoProdottoFinito.BrowserFilter = this.IndirizzoCaricoProdottoFinito_BrowserFilter;
            this.CodiceTipologiaReddituale.ViewName = "CausaliPagamento";
            this.ClasseQualificazione.ViewName = "QualificazioneFornitori";
            // Grid hooks: BeforeDelete refuses to remove a questionnaire that has been started,
            // and BeforeDataEdit locks cells by row state.
            this.RigheQuestionari.BeforeDelete = this.RigheQuestionari_BeforeDelete;
            this.RigheQuestionari.BeforeDataEdit = this.RigheQuestionari_BeforeDataEdit;
            this.RigheQuestionari_Modulo.ViewName = "Modulo";
            this.RigheQuestionari_Modulo.BrowserFilter = this.RigheQuestionari_Modulo_BrowserFilter;
            // Questionnaire operators and SignBook signers both browse the Operai view; only their
            // filters differ (active operators vs. Firmatario type).
            this.RigheQuestionari_Operatore.ViewName = "Operai";
            this.RigheQuestionari_Operatore.BrowserFilter = this.RigheQuestionari_Operatore_BrowserFilter;
            this.CodFirmatarioSignBook.ViewName = "Operai";
            this.CodFirmatarioSignBook.BrowserFilter = this.CodFirmatarioSignBook_BrowserFilter;
            this.CategoriaClassificazioniFornitoriMacro.ViewName = "CatClassificazioniFornMacro";
            // The macro filter adds no condition, so every macro category is offered.
            this.CategoriaClassificazioniFornitoriMacro.BrowserFilter = CategoriaClassificazioniFornitoriMacro_BrowserFilter;

            this.CategoriaClassificazioniFornitori.ViewName = "CatClassificazioniForn";
            this.CategoriaClassificazioniFornitori.BrowserFilter = CategoriaClassificazioniFornitori_BrowserFilter;

            this.CategoriaClassificazioniFornitoriSotto.ViewName = "CatClassificazioniFornSotto";
            this.CategoriaClassificazioniFornitoriSotto.BrowserFilter = CategoriaClassificazioniFornitoriSotto_BrowserFilter;
        }

        /// <summary>
        /// Runs after the entity is read. Order matters: SetEntityFromClientParam may set Nazione
        /// and the percipient flags, so the nation options and the read-only states that follow are
        /// computed from those values.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The questionnaire grid is usable only once a qualification class is set.
            this.RigheQuestionari.IsReadOnly = String.IsNullOrEmpty(this.Entity.AltriDati.ClasseQualificazione) ? true : false;
            this.ImpostaTipoIndirizzi();
            this.AbilitaControlliDocFinance();
            this.SetEntityFromClientParam();
            this.Nazione_ControlliAbilitazioneOpzioni();

            // Each withholding control needs Percipiente plus its own flag. For example, with
            // Percipiente true and SoggettoAInps false, ScaglioneInps stays read-only while
            // CausalePercipiente follows SoggettoARitenuta.
            this.Percipiente.IsReadOnly = !this.Entity.AltriDati.Percipiente;
            this.CausalePercipiente.IsReadOnly = !this.Entity.AltriDati.SoggettoARitenuta || !this.Entity.AltriDati.Percipiente;
            // The reddito type shares the lock state of CausalePercipiente, because both depend on
            // the same two flags.
            CodiceTipologiaReddituale.IsReadOnly = CausalePercipiente.IsReadOnly;
            this.ScaglioneInps.IsReadOnly = !this.Entity.AltriDati.SoggettoAInps || !this.Entity.AltriDati.Percipiente;
            this.ScaglioneInail.IsReadOnly = !this.Entity.AltriDati.SoggettoInail || !this.Entity.AltriDati.Percipiente;
        }

        /// <summary>
        /// Decides whether the card enables an action; unknown actions fall through to the base
        /// manager.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "RicercaPartitaIVA":
                    // The VAT number search is allowed only while the card is being inserted or
                    // modified, not in view state.
                    if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
                        return true;
                    return false;

                case "CMDichFornitura":
                    RigaQuestionari RigaSelezionata = this.RigheQuestionari.CurrentItem as RigaQuestionari;
                    // The declaration needs a qualification class, a selected questionnaire row
                    // and a module on that row (IdModulo above 0).
                    if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.ClasseQualificazione) && RigaSelezionata != null && RigaSelezionata.IdModulo > 0)
                    {
                        return true;
                    }
                    return false;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            // The base handler runs first for every action; the switch only adds the
            // supplier-specific actions.
            base.OnAction(action);
            switch (action)
            {
                case "RicercaPartitaIVA":
                    this.OnAction_RicercaPartitaIVA();
                    break;

                case "CMDichFornitura":
                    this.ApriDichiarazione(action);
                    break;

                case "RicercaAnagraficaAnticipay":
                    this.OnAction_AggiornaAnagraficaAnticipay();
                    break;

                case "RichiediCreditCheck":
                    // The same routine serves both requests; the flag is true only for the full
                    // credit report.
                    this.OnAction_CreditCheck_Report(false);
                    break;

                case "RichiediCreditReport":
                    this.OnAction_CreditCheck_Report(true);
                    break;
            }
        }

        /// <summary>
        /// Resets control states after the card switches mode.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "Insert":
                    // On insert, the terzista lookups are locked outright rather than derived from
                    // AltriDati.Terzista; they open once the Terzista flag changes
                    // (OnDataSlaveChanged).
                    this.ChangePersonaFisica();

                    this.CodDepTerzista.IsReadOnly = true;
                    this.CodDepAzienda.IsReadOnly = true;
                    this.TerzistaCaricoProdottoFinito.IsReadOnly = true;
                    this.IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = true;
                    this.AbilitaSconti();
                    break;

                case "Modify":
                // Modify and VerificaAnagrafica rebuild every flag-dependent state from the
                // current entity values, including the three VAT options.
                case "VerificaAnagrafica":
                    this.ChangePersonaFisica();
                    this.AbilitaTerzista();
                    this.AbilitaSconti();
                    this.AbilitaGeneraAutofattura();
                    this.AbilitaInSospensione();
                    this.AbilitaReverseCharge();
                    break;
            }
        }

        /// <summary>
        /// GeneraAutofattura is set from the new nation first, because the Italia branch of
        /// Nazione_ControlliAbilitazioneOpzioni reads that flag to decide the locks.
        /// </summary>
        protected override void OnDataChanged_Nazione()
        {
            base.OnDataChanged_Nazione();

            this.ImpostaGeneraAutofattura();
            this.Nazione_ControlliAbilitazioneOpzioni();
        }

        /// <summary>
        /// Sets GeneraAutofattura to true for an ExtraCee nation and to false for any other valid
        /// nation; an empty or invalid nation leaves the flag as it was.
        /// </summary>
        private void ImpostaGeneraAutofattura()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.Nazione) && this.Entity.NazioneEDI.IsValid)
            {
                this.Entity.AltriDati.GeneraAutofattura = this.Entity.NazioneEDI.TipoNazione == Pellarex.Enum.TipoNazione.ExtraCee;
            }
        }

        /// <summary>
        /// Reacts to single field changes on the card; e.Property is the name of the changed field.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case "SoggettoInail":
                    this.ChangeInail();
                    break;

                case "SoggettoAInps":
                    this.ChangeInps();
                    break;

                case "SoggettoARitenuta":
                    this.ChangeRitenuta();
                    break;

                case "Percipiente":
                    this.OnDataSlaveChanged_Percipiente();
                    break;

                case "Terzista":
                    this.AbilitaTerzista();
                    break;

                case "IdTerzistaCaricoProdottoFinito":
                    // Choosing a terzista opens its address; clearing it also resets the address
                    // to 0, so no address is left pointing at a terzista that is no longer
                    // selected.
                    if (this.Entity.AltriDati.TerzistaCaricoProdottoFinito != 0)
                    {
                        this.IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = false;
                    }
                    else
                    {
                        this.IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = true;
                        this.Entity.AltriDati.IndirizzoTerzistaCaricoProdottoFinito = 0;
                    }
                    break;

                case "PersonaFisica":
                    this.ChangePersonaFisica();
                    break;

                case "SessoRadio":
                    this.Entity.AltriDati.SessoRadio = (Int16)this.Entity.AltriDati.SessoRadio;
                    break;

                case "ReverseCharge":
                    this.ChangeReverseCharge();
                    break;

                case "IsInSospensione":
                    this.ChangeInSospensione();
                    break;

                case "GeneraAutofattura":
                    this.ChangeGeneraAutofattura();
                    break;

                case "NoSoggettoSplitPayment":
                    // The warning is shown only when editing an existing record; new records carry
                    // no documents yet.
                    if (this.Entity.EntityState == CardEntityState.Modified)
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! Se esistono già documenti sull'anagrafica, modificando il parametro potrebbero rilevarsi delle incongruenze"));
                    break;

                case "EscludiDF":
                    this.GestisciCampiDocFinance();
                    break;

                case "ClasseQualificazione":
                    this.RigheQuestionari.IsReadOnly = String.IsNullOrEmpty(this.Entity.AltriDati.ClasseQualificazione) ? true : false;
                    break;

                case "IdModulo":
                    // A module choice copies the module's current revision and its Semplificato
                    // flag onto the row; BeforeDataEdit later uses Semplificato to decide which
                    // cells stay editable.
                    RigaQuestionari RigaSelezionata = (RigaQuestionari)e.CurrentItem;
                    Modulo ModuloSelezionato = AlbeTorGestioneQualita.GetModulo(this.mServerCommand.AlbeTor, RigaSelezionata.IdModulo, true);
                    RigaSelezionata.IdRevisione = ModuloSelezionato.IdRevisione;
                    RigaSelezionata.Semplificato = ModuloSelezionato.Semplificato;
                    break;

                case "CategoriaClassificazioniFornitoriMacro":
                    // With the hierarchy active, a new macro category empties both lower levels so
                    // they cannot belong to a different macro.
                    if (this.Entity.AltriDati.GerarchiaCategorieClassificazioniFornitori)
                    {
                        this.Entity.AltriDati.CodCatClassificazioniFornitori = string.Empty;
                        this.Entity.AltriDati.CodCatClassificazioniFornitoriSotto = string.Empty;
                    }
                    break;

                case "CategoriaClassificazioniFornitori":
                    // A new category always empties the sub-category and, when one is chosen,
                    // replaces the macro with the category's own MacroCategoria.
                    if (this.Entity.AltriDati.GerarchiaCategorieClassificazioniFornitori)
                    {
                        this.Entity.AltriDati.CodCatClassificazioniFornitoriSotto = string.Empty;

                        if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.CodCatClassificazioniFornitori))
                        {
                            CategoriaClassificazioniFornitori category = AlbeTorAnagrafica.GetCategoriaClassificazioniFornitori(mServerCommand.AlbeTor, this.Entity.AltriDati.CodCatClassificazioniFornitori);
                            this.Entity.AltriDati.CodCatClassificazioniFornitoriMacro = category.MacroCategoria;
                        }
                    }
                    break;

                case "CategoriaClassificazioniFornitoriSotto":
                    // A chosen sub-category fills both upper levels from its stored record;
                    // clearing it leaves the upper levels untouched.
                    if (this.Entity.AltriDati.GerarchiaCategorieClassificazioniFornitori)
                    {
                        if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.CodCatClassificazioniFornitoriSotto))
                        {
                            CategoriaClassificazioniFornitoriSotto categorySotto = AlbeTorAnagrafica.GetCategoriaClassificazioniFornitoriSotto(mServerCommand.AlbeTor, this.Entity.AltriDati.CodCatClassificazioniFornitoriSotto);
                            this.Entity.AltriDati.CodCatClassificazioniFornitoriMacro = categorySotto.MacroCategoria;
                            this.Entity.AltriDati.CodCatClassificazioniFornitori = categorySotto.Categoria;
                        }
                    }
                    break;
            }
        }

        #region Categoria fornitore
        private void CategoriaClassificazioniFornitoriMacro_BrowserFilter(BrowserFilterArg arg)
        {
        }

        /// <summary>
        /// With the hierarchy active and a macro chosen, only categories of that macro are listed;
        /// otherwise the list is unfiltered.
        /// </summary>
        private void CategoriaClassificazioniFornitori_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AltriDati.GerarchiaCategorieClassificazioniFornitori)
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.CodCatClassificazioniFornitoriMacro))
                {
                    arg.Filters.Add(new DataParameter("CodMacroCategoria", "CodMacroCategoria", "STDCategorieClassificazioniFornitori", DataType.String, Operator.Equal, this.Entity.AltriDati.CodCatClassificazioniFornitoriMacro));
                }
            }
        }

        /// <summary>
        /// The sub-category list narrows by the chosen category under the hierarchy, or by the
        /// chosen macro without it; with neither set, nothing is filtered.
        /// </summary>
        private void CategoriaClassificazioniFornitoriSotto_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AltriDati.GerarchiaCategorieClassificazioniFornitori)
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.CodCatClassificazioniFornitori))
                {
                    arg.Filters.Add(new DataParameter("CodCategoria", "CodCategoria", "STDCategorieClassificazioniFornitoriSotto", DataType.String, Operator.Equal, this.Entity.AltriDati.CodCatClassificazioniFornitori));
                }
            }
            else if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.CodCatClassificazioniFornitoriMacro))
            {
                arg.Filters.Add(new DataParameter("CodMacroCategoria", "CodMacroCategoria", "STDCategorieClassificazioniFornitoriMacro", DataType.String, Operator.Equal, this.Entity.AltriDati.CodCatClassificazioniFornitoriMacro));
            }
        }
        #endregion

        /// <summary>
        /// Hides operators whose Disattivo flag is set.
        /// </summary>
        private void RigheQuestionari_Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Only deposits with Tipologia 3 are offered for the terzista deposit.
        /// </summary>
        private void CodDepTerzista_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Tipologia", "Tipologia", null, DataType.Int, Operator.Equal, 3));
        }

        /// <summary>
        /// Only deposits with Tipologia 1 are offered for the company deposit.
        /// </summary>
        private void CodDepAzienda_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Tipologia", "Tipologia", null, DataType.Int, Operator.Equal, 1));
        }

        private void TerzistaCaricoProdottoFinito_BrowserFilter(BrowserFilterArg filter)
        {
            // Excludes the current supplier's own IdAnagrafica, so a supplier cannot be picked as
            // its own terzista.
            filter.Filters.Add(new DataParameter("IdAnagrafica", "STDAnagrafiche.IdAnagrafica", null, DataType.Int, Operator.NotEqual, this.Entity.IdAnagrafica));
        }

        private void IndirizzoCaricoProdottoFinito_BrowserFilter(BrowserFilterArg filter)
        {
            // Restricts addresses to the chosen terzista and to SedeAmministrativa; while no
            // terzista is chosen the id is 0 and the control is locked anyway.
            filter.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, this.Entity.AltriDati.TerzistaCaricoProdottoFinito));
            filter.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Pellarex.EstroAF.Operator.Equal, Pellarex.Enum.TipoIndirizzo.SedeAmministrativa));
        }

        private void IdIndirizzoCaricoPF_BrowserFilter(BrowserFilterArg filter)
        {
            // Lists only addresses whose CodDepTerzista is not the empty string.
            filter.Filters.Add(new DataParameter("CodDepTerzista", "CodDepTerzista", null, DataType.String, Pellarex.EstroAF.Operator.NotEqual, ""));
        }

        /// <summary>
        /// Setting CancelMessage stops the delete and shows the text; a row whose state is still
        /// Nessuno can be removed.
        /// </summary>
        private void RigheQuestionari_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaQuestionari RigaCorrente = arg.CurrentItem as RigaQuestionari;
            if (RigaCorrente.StatoQuestionario != StatoRapporto.Nessuno)
                arg.CancelMessage = new TextItem("Impossibile cancellare un questionario parzialmente o totalmente compilato");
        }

        /// <summary>
        /// Module cells lock once the row has a module code. Date, score and state can be typed
        /// only on simplified rows; on other rows ApriDichiarazione writes them from the
        /// declaration result.
        /// </summary>
        private void RigheQuestionari_BeforeDataEdit(BeforeDataEditArg arg)
        {
            TextItem MessaggioToast = new TextItem("Campo non editabile");
            RigaQuestionari RigaCorrente = arg.CurrentItem as RigaQuestionari;
            switch (arg.Property)
            {
                case "IdModulo":
                case "CodiceModulo":
                    if (!string.IsNullOrWhiteSpace(RigaCorrente.CodiceModulo))
                        arg.CancelMessage = MessaggioToast;
                    break;

                case "DataQuestionario":
                case "Punteggio":
                case "StatoQuestionario":
                    if (!RigaCorrente.Semplificato)
                        arg.CancelMessage = MessaggioToast;
                    break;
            }
        }

        /// <summary>
        /// Always limits modules to TipoModulo 2.
        /// </summary>
        private void RigheQuestionari_Modulo_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoModulo", "TipoModulo", null, DataType.Int, Operator.Equal, 2));

            ImpostazioniOperative Impostazioni = this.Entity.Impostazioni;
            if (Impostazioni.AbilitaGestioneDateValidita)
            {
                // The pattern combines the named parameters as TipoModulo AND (FineValidita OR
                // FineValiditaNulla): a module whose end of validity is after the application date
                // is listed, one ending on or before it is not, and one with no end date is
                // listed.
                filter.Filters.ForceWherePattern = "TipoModulo AND (FineValidita OR FineValiditaNulla)";
                filter.Filters.Add(new DataParameter("FineValidita", "FineValidita", "QLTModuloTesta", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "QLTModuloTesta", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Offers only operators whose SignBook user type is Firmatario.
        /// </summary>
        private void CodFirmatarioSignBook_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoUtenteSignBook", "TipoUtenteSignBook", "PRDOperai", DataType.Int, Operator.Equal, TipoUtenteSignBook.Firmatario));
        }
        /// <summary>
        /// Prefills a new supplier from the parameters the caller passed. For any state other than
        /// Added, ClientParam is discarded, so an existing record is never overwritten.
        /// </summary>
        private void SetEntityFromClientParam()
        {
            if (this.ClientParam != null)
            {
               if(this.Entity.EntityState != CardEntityState.Added)
                    this.ClientParam = null;
            }
            if (this.ClientParam != null)
            {
                ParametriAnagraficaFornitori parametri = this.ClientParam as ParametriAnagraficaFornitori;
                this.Entity.RagioneSociale = parametri.RagioneSociale;
                this.Entity.PartitaIva = parametri.PartitaIva;
                this.Entity.Indirizzo = parametri.Indirizzo;
                this.Entity.Citta = parametri.Comune;
                this.Entity.Provincia = parametri.Provincia;
                // Nazione is written and SetNazione receives the EDI nation before
                // ImpostaGeneraAutofattura runs, because that method reads NazioneEDI.
                this.Entity.Nazione = parametri.NazioneEdi.Nazione;
                this.Entity.SetNazione(parametri.NazioneEdi);
                this.ImpostaGeneraAutofattura();
                this.Entity.Cap = parametri.Cap;
                this.Entity.E_mail = parametri.Email;
                this.Entity.Fax = parametri.Fax;
                this.Entity.Telefono = parametri.Telefono;
                this.Entity.CodiceFiscale = parametri.CodiceFiscale;

                // A non-blank surname marks a natural person, and RagioneSociale is rebuilt as
                // surname, space, name; for example, Cognome "X" and Nome "Y" give "X Y",
                // replacing the company name set above.
                if (!String.IsNullOrWhiteSpace(parametri.Cognome))
                {
                    this.Entity.AltriDati.PersonaFisica = true;
                    this.Entity.AltriDati.Nome = parametri.Nome;
                    this.Entity.AltriDati.Cognome = parametri.Cognome;
                    this.Entity.RagioneSociale = parametri.Cognome + " " + parametri.Nome;
                }
                this.Entity.AltriDati.Percipiente = parametri.Percipiente;
                // SoggettoARitenuta is copied from Percipiente, so a percipient passed in this way
                // always starts out subject to withholding.
                this.Entity.AltriDati.SoggettoARitenuta = parametri.Percipiente;
                this.Entity.AltriDati.CausalePercipiente = parametri.CausalePercipiente;
            }
        }

        /// <summary>
        /// Turning Percipiente on unlocks only the Percipiente control; the cause, reddito type and
        /// bracket controls open later, when their own flags change. Turning it off locks every
        /// dependent control, clears the three subject flags and the codes, and sets the three
        /// CodLav fields to 0.
        /// </summary>
        private void OnDataSlaveChanged_Percipiente()
        {
            if (this.Entity.AltriDati.Percipiente)
            {
                this.Percipiente.IsReadOnly = false;
            }
            else
            {
                this.Percipiente.IsReadOnly = true;
                this.ScaglioneInps.IsReadOnly = true;
                this.ScaglioneInail.IsReadOnly = true;
                this.CausalePercipiente.IsReadOnly = true;
                CodiceTipologiaReddituale.IsReadOnly = true;
                this.Entity.AltriDati.SoggettoARitenuta = false;
                this.Entity.AltriDati.SoggettoAInps = false;
                this.Entity.AltriDati.SoggettoInail = false;
                this.Entity.AltriDati.CausalePercipiente = String.Empty;
                this.Entity.AltriDati.CodiceTipologiaReddituale = String.Empty;
                this.Entity.AltriDati.ScaglioneInps = String.Empty;
                this.Entity.AltriDati.ScaglioneInail = String.Empty;
                this.Entity.AltriDati.CodLavAutBolli = 0;
                this.Entity.AltriDati.CodLavAutPercipiente = 0;
                this.Entity.AltriDati.CodLavAutSpese = 0;
            }
        }

        /// <summary>
        /// ExtraCee opens GeneraAutofattura and locks sospensione and reverse charge; Cee does the
        /// reverse. For Italia, or when the nation is empty or invalid, the three Abilita methods
        /// decide from the current flags. Any other nation type changes nothing.
        /// </summary>
        private void Nazione_ControlliAbilitazioneOpzioni()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.Nazione) && this.Entity.NazioneEDI.IsValid)
            {
                switch (this.Entity.NazioneEDI.TipoNazione)
                {
                    case Pellarex.Enum.TipoNazione.ExtraCee:
                        this.Opzioni.ReadonlyValues.Remove("AltriDati.GeneraAutofattura");

                        this.Opzioni.ReadonlyValues.Add("AltriDati.IsInSospensione");

                        this.Opzioni.ReadonlyValues.Add("AltriDati.ReverseCharge");
                        break;

                    case Pellarex.Enum.TipoNazione.Cee:
                        this.Opzioni.ReadonlyValues.Add("AltriDati.GeneraAutofattura");

                        this.Opzioni.ReadonlyValues.Remove("AltriDati.IsInSospensione");

                        this.Opzioni.ReadonlyValues.Remove("AltriDati.ReverseCharge");
                        break;

                    case Pellarex.Enum.TipoNazione.Italia:
                        this.AbilitaGeneraAutofattura();
                        this.AbilitaInSospensione();
                        this.AbilitaReverseCharge();
                        break;

                    default:
                        break;
                }
            }
            else
            {
                this.AbilitaGeneraAutofattura();
                this.AbilitaInSospensione();
                this.AbilitaReverseCharge();
            }
        }

        private void OnAction_RicercaPartitaIVA()
        {
            // The search runs first and returns whether to record history; StoricizzazioneDati is
            // set only if the history module is licensed and an existing record is being modified.
            // The search runs even when the licence is off.
            if (this.OnAction_RicercaPartitaIVAStoricizzazione(Pellarex.Enum.TipoAnagrafica.Fornitore) && LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche))
            {
                if (this.Entity.EntityState == CardEntityState.Modified)
                    this.Entity.StoricizzazioneDati = true;
            }
        }

        /// <summary>
        /// Lock state only; values are cleared separately by GestisciCampiDocFinance.
        /// </summary>
        private void AbilitaControlliDocFinance()
        {
            this.GiorniRitardoDF.IsReadOnly = this.Entity.AltriDati.EscludiDF;
            this.RatingDF.IsReadOnly = this.Entity.AltriDati.EscludiDF;
            this.VoceFinanziariaDF.IsReadOnly = this.Entity.AltriDati.EscludiDF;
        }

        /// <summary>
        /// When DocFinance is excluded, the three fields are reset to 0 or empty before being
        /// locked. Turning exclusion off unlocks them but does not restore earlier values.
        /// </summary>
        private void GestisciCampiDocFinance()
        {
            if (this.Entity.AltriDati.EscludiDF)
            {
                this.Entity.AltriDati.GiorniRitardoDF = 0;
                this.Entity.AltriDati.VoceFinanziariaDF = string.Empty;
                this.Entity.AltriDati.RatingDF = string.Empty;
            }

            this.AbilitaControlliDocFinance();
        }

        /// <summary>
        /// Same pattern as ChangeInps and ChangeInail: switching the flag on unlocks its controls,
        /// and switching it off locks them and clears their codes.
        /// </summary>
        private void ChangeRitenuta()
        {
            if (this.Entity.AltriDati.SoggettoARitenuta)
            {
                this.CausalePercipiente.IsReadOnly = false;
                CodiceTipologiaReddituale.IsReadOnly = false;
            }
            else
            {
                this.CausalePercipiente.IsReadOnly = true;
                this.Entity.AltriDati.CausalePercipiente = String.Empty;
                CodiceTipologiaReddituale.IsReadOnly = true;
                this.Entity.AltriDati.CodiceTipologiaReddituale = String.Empty;
            }
        }

        private void ChangeInps()
        {
            if (this.Entity.AltriDati.SoggettoAInps)
            {
                this.ScaglioneInps.IsReadOnly = false;
            }
            else
            {
                this.ScaglioneInps.IsReadOnly = true;
                this.Entity.AltriDati.ScaglioneInps = String.Empty;
            }
        }

        private void ChangeInail()
        {
            if (this.Entity.AltriDati.SoggettoInail)
            {
                this.ScaglioneInail.IsReadOnly = false;
            }
            else
            {
                this.ScaglioneInail.IsReadOnly = true;
                this.Entity.AltriDati.ScaglioneInail = String.Empty;
            }
        }

        /// <summary>
        /// Reverse charge and self-invoicing are exclusive, so any change to ReverseCharge first
        /// turns GeneraAutofattura off and then recomputes its lock.
        /// </summary>
        private void ChangeReverseCharge()
        {
            this.Entity.AltriDati.GeneraAutofattura = false;

            this.AbilitaReverseCharge();
        }

        /// <summary>
        /// Reverse charge on locks GeneraAutofattura. When it is off, the lock is lifted only if
        /// sospensione is also off and, for a valid nation, the nation is not Cee; for example, a
        /// Cee supplier keeps the lock set by Nazione_ControlliAbilitazioneOpzioni.
        /// </summary>
        private void AbilitaReverseCharge()
        {
            if (this.Entity.AltriDati.ReverseCharge)
            {
                this.Opzioni.ReadonlyValues.Add("AltriDati.GeneraAutofattura");
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.Nazione) && this.Entity.NazioneEDI.IsValid)
                {
                    if (!this.Entity.AltriDati.IsInSospensione && this.Entity.NazioneEDI.TipoNazione != Pellarex.Enum.TipoNazione.Cee)
                    {
                        this.Opzioni.ReadonlyValues.Remove("AltriDati.GeneraAutofattura");
                    }
                }
                else
                {
                    if (!this.Entity.AltriDati.IsInSospensione)
                    {
                        this.Opzioni.ReadonlyValues.Remove("AltriDati.GeneraAutofattura");
                    }
                }
            }
        }

        /// <summary>
        /// Changing GeneraAutofattura clears both reverse charge and sospensione, then locks or
        /// unlocks both options through AbilitaGeneraAutofattura.
        /// </summary>
        private void ChangeGeneraAutofattura()
        {
            this.Entity.AltriDati.ReverseCharge = false;
            this.Entity.AltriDati.IsInSospensione = false;

            this.AbilitaGeneraAutofattura();
        }

        /// <summary>
        /// Self-invoicing on locks both reverse charge and sospensione; off unlocks both without
        /// looking at the nation type.
        /// </summary>
        private void AbilitaGeneraAutofattura()
        {
            if (this.Entity.AltriDati.GeneraAutofattura)
            {
                this.Opzioni.ReadonlyValues.Add("AltriDati.ReverseCharge");

                this.Opzioni.ReadonlyValues.Add("AltriDati.IsInSospensione");
            }
            else
            {
                this.Opzioni.ReadonlyValues.Remove("AltriDati.ReverseCharge");

                this.Opzioni.ReadonlyValues.Remove("AltriDati.IsInSospensione");
            }
        }

        /// <summary>
        /// Mirrors ChangeReverseCharge: sospensione and self-invoicing are exclusive, so
        /// GeneraAutofattura is cleared first.
        /// </summary>
        private void ChangeInSospensione()
        {
            this.Entity.AltriDati.GeneraAutofattura = false;

            this.AbilitaInSospensione();
        }

        /// <summary>
        /// Mirrors AbilitaReverseCharge with the two flags swapped: GeneraAutofattura unlocks only
        /// when neither reverse charge nor sospensione is set and the nation is not Cee.
        /// </summary>
        private void AbilitaInSospensione()
        {
            if (this.Entity.AltriDati.IsInSospensione)
            {
                this.Opzioni.ReadonlyValues.Add("AltriDati.GeneraAutofattura");
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.Nazione) && this.Entity.NazioneEDI.IsValid)
                {
                    if (!this.Entity.AltriDati.ReverseCharge && this.Entity.NazioneEDI.TipoNazione != Pellarex.Enum.TipoNazione.Cee)
                    {
                        this.Opzioni.ReadonlyValues.Remove("AltriDati.GeneraAutofattura");
                    }
                }
                else
                {
                    if (!this.Entity.AltriDati.ReverseCharge)
                    {
                        this.Opzioni.ReadonlyValues.Remove("AltriDati.GeneraAutofattura");
                    }
                }
            }
        }

        /// <summary>
        /// The inherited AbilitaControlliPersonaFisica gets the flag. When the supplier is not a
        /// natural person, the birth and residence data are reset, with the birth date set to
        /// DBHelper.NullDateValue and SessoRadio set to 0.
        /// </summary>
        private void ChangePersonaFisica()
        {
            this.AbilitaControlliPersonaFisica(this.Entity.AltriDati.PersonaFisica);
            this.PersonaFisica.IsReadOnly = !this.Entity.AltriDati.PersonaFisica;

            if (!this.Entity.AltriDati.PersonaFisica)
            {
                this.Entity.AltriDati.DataDiNascita = DBHelper.NullDateValue;
                this.Entity.AltriDati.LuogoNascita = String.Empty;
                this.Entity.AltriDati.ProvinciaNascita = String.Empty;
                this.Entity.AltriDati.SessoRadio = 0;
                this.Entity.AltriDati.CittaResidenza = String.Empty;
                this.Entity.AltriDati.ProvinciaResidenza = String.Empty;
                this.Entity.AltriDati.IndirizzoResidenza = String.Empty;
            }
        }

        /// <summary>
        /// Terzista on unlocks the two deposits and the terzista lookup; the address unlocks only
        /// if a terzista id is already set. Terzista off locks and resets all four.
        /// </summary>
        private void AbilitaTerzista()
        {
            if (this.Entity.AltriDati.Terzista)
            {
                this.CodDepAzienda.IsReadOnly = false;
                this.CodDepTerzista.IsReadOnly = false;
                this.TerzistaCaricoProdottoFinito.IsReadOnly = false;
                this.IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = this.Entity.AltriDati.TerzistaCaricoProdottoFinito == 0;
            }
            else
            {
                this.CodDepAzienda.IsReadOnly = true;
                this.Entity.AltriDati.DepositoAzienda = String.Empty;
                this.CodDepTerzista.IsReadOnly = true;
                this.Entity.AltriDati.DepositoTerzista = String.Empty;
                this.TerzistaCaricoProdottoFinito.IsReadOnly = true;
                this.Entity.AltriDati.TerzistaCaricoProdottoFinito = 0;
                this.IndirizzoTerzistaCaricoProdottoFinito.IsReadOnly = true;
                this.Entity.AltriDati.IndirizzoTerzistaCaricoProdottoFinito = 0;
            }
        }

        /// <summary>
        /// HiddenValues is cleared first so repeated loads do not stack entries. Of the address
        /// type values 0 through 5, all but SedeAmministrativa and Fatturazione are hidden; any
        /// value outside that range stays visible.
        /// </summary>
        private void ImpostaTipoIndirizzi()
        {
            this.Indirizzi_TipoIndirizzo.HiddenValues.Clear();

            for (int i = 0; i < 6; i++)
            {
                if (i != (int)Pellarex.Enum.TipoIndirizzo.SedeAmministrativa && i != (int)Pellarex.Enum.TipoIndirizzo.Fatturazione)
                    this.Indirizzi_TipoIndirizzo.HiddenValues.Add(i);
            }
        }

        /// <summary>
        /// Opens the supply declaration for the selected questionnaire row and passes only that
        /// row's existing declaration lines; the inspection level is added only when the
        /// qualification class is found and valid.
        /// </summary>
        private void ApriDichiarazione(string action)
        {
            RigaQuestionari riga = this.RigheQuestionari.CurrentItem as RigaQuestionari;
            if (riga != null)
            {
                DichiarazioneParamEntity parametri = new DichiarazioneParamEntity();
                parametri.TipoDichiarazione = Pellarex.Enum.TipoDichiarazione.Fornitura;
                parametri.TipoChiamante = Pellarex.Enum.TipoChiamanteDichiarazione.Pianificazione;
                parametri.IdChiamante = this.Entity.IdAnagrafica;
                if (!string.IsNullOrWhiteSpace(this.Entity.AltriDati.ClasseQualificazione))
                {
                    ClasseQualificazioneFornitore Classe = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(mServerCommand.AlbeTor, this.Entity.AltriDati.ClasseQualificazione);
                    if (Classe.IsValid)
                    {
                        parametri.LivelloIspezione = Classe.LivelloIspezione;
                    }
                }
                parametri.IdRigaChiamante = riga.IdRiga;
                parametri.IdModulo = riga.IdModulo;
                parametri.EntityState = this.Entity.EntityState;
                parametri.RigheDichiarazione = this.Entity.RigheDichiarazione.Where(a => a.IdRigaChiamante == riga.IdRiga).ToList();
                // When the modal returns null, the entity and the row are left unchanged.
                DichiarazioneModalOutput result = this.ClientCommand.ShowModal<DichiarazioneModalOutput>("DichiarazioneFornitore", null, null, parametri, false);
                if (result != null)
                {
                    // Heads and lines for this module and row are replaced, not appended, so
                    // reopening the declaration never duplicates them.
                    this.Entity.TesteDichiarazione.RemoveAll(a => a.IdModulo == riga.IdModulo && a.IdRigaChiamante == riga.IdRiga);
                    this.Entity.TesteDichiarazione.AddRange(result.TesteDichiarazione);
                    this.Entity.RigheDichiarazione.RemoveAll(a => a.IdModulo == riga.IdModulo && a.IdRigaChiamante == riga.IdRiga);
                    this.Entity.RigheDichiarazione.AddRange(result.RigheDichiarazione);
                    riga.Punteggio = result.Punteggio;
                    int Righe = result.RigheDichiarazione.Count();
                    int RigheCompilate = result.RigheDichiarazione.Where(a => a.RigaCompilata == true).Count();
                    // State follows the filled lines: 4 of 4 filled gives Chiuso, 2 of 4 gives
                    // DaCompilare, and 0 filled, or no lines at all, gives Nessuno.
                    if (Righe > 0 && Righe == RigheCompilate)
                    {
                        riga.StatoQuestionario = StatoRapporto.Chiuso;
                        // The date is stamped only the first time the row closes; the expiry adds
                        // MesiValidita from the first returned head, and a value of 0 or less sets
                        // no expiry.
                        if (DBHelper.IsNullDate(riga.DataQuestionario))
                        {
                            riga.DataQuestionario = UserContext.Current.DataApplicazione;
                            if (result.TesteDichiarazione[0].MesiValidita > 0)
                            {
                                riga.DataScadenza = UserContext.Current.DataApplicazione.AddMonths(result.TesteDichiarazione[0].MesiValidita);
                            }
                        }
                    }
                    else if (RigheCompilate > 0)
                    {
                        riga.StatoQuestionario = StatoRapporto.DaCompilare;
                    }
                    else
                    {
                        riga.StatoQuestionario = StatoRapporto.Nessuno;
                    }
                }
            }
        }
        
        /// <summary>
        /// Refreshes the Anticipay credit score only when CheckPartitaIva succeeds; otherwise an
        /// error text is shown with the message list.
        /// </summary>
        private void OnAction_AggiornaAnagraficaAnticipay()
        {
            MessageList lstMessages = new MessageList();
            if (this.CheckPartitaIva())
            {
                this.OnAction_AggiornaCreditScore(this.Entity.DatiAnticipay, this.PunteggioRischio);
            }
            else
                ClientCommand.ShowUserMessage(new TextItem("Errore: "), lstMessages);
        }

        /// <summary>
        /// After the same VAT check, calls the inherited overload with ParametriAnticipay;
        /// isCreditReport selects the full report instead of the check.
        /// </summary>
        private void OnAction_CreditCheck_Report(bool isCreditReport)
        {
            MessageList lstMessages = new MessageList();
            if (this.CheckPartitaIva())
            {
                this.OnAction_CreditCheck_Report(isCreditReport, this.Entity.ParametriAnticipay);
            }
            else
                ClientCommand.ShowUserMessage(new TextItem("Errore: "), lstMessages);
        }
    }
}
