/*
 * Drives the input form for the VAT register summary report by keeping the entity's year, period,
 * activity and ceiling flags consistent and deciding which fields and actions are open. OnInit
 * wires the lookups and read-only defaults, and OnDataLoaded aligns the controls with the loaded
 * entity. OnDataChanged then sends each edited property to a helper that queries VAT parameters,
 * settlements or stamped registers through the server command, and those helpers often reset
 * dependent values. Several handlers restore the previous value and show a message when parameters
 * are missing. OnAllowAction and OnBeforeAction gate and pre-check the Preview, PreviewNew,
 * Conservation and Export actions.
 */
namespace Pellarex.Contabilita
{
    using Common;
    using Pellarex.Enum;
    using System.Collections.Generic;

    using Pellarex.EstroAF;	

    public class RiepilogoRegistriIvaManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; its AlbeTor is passed to every parameter, settlement and register
        /// lookup, so no lookup may run before OnInit.
        /// </summary>
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Campo dichiarato nel layout come conservazione sostituitiva
        /// </summary>
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }

        public RiepilogoRegistriIvaEntity Entity
        {
            // Uses an `as` cast, so it yields null if the base entity is of another type; every
            // handler below dereferences it without checking.
            get { return this.mEntity as RiepilogoRegistriIvaEntity; }
        }
        /// <summary>
        /// Campo dichiarato nel layout come plafond utilizzato
        /// </summary>
        public ControlDescriptor PlafondUtilizzato { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come plafond provvisorie
        /// </summary>
        public ControlDescriptor PlafondProvvisorie { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come intestazione riepilogo
        /// </summary>
        public ControlDescriptor IntestaRiepilogo { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come numerazione pagina
        /// </summary>
        public ControlDescriptor NumerazionePagina { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come tipo elaborazione
        /// </summary>
        public RadiolistControlDescriptor Elaborazione { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come periodo tabellato
        /// </summary>
        public CodeControlDescriptor PeriodoTabellato { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come dati acconto analitico
        /// </summary>
        public ComboControlDescriptor DatiAccontoAnalitico { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come codice attività
        /// </summary>
        public CodeControlDescriptor CodAttivita { get; protected set; }
        /// <summary>
        /// Campo dichiarato nel layout come controllo da disabilitare se non esiste la gestione delle attività separate
        /// </summary>
        public ControlDescriptor StampaTutteAttivita { get; protected set; }

        public override void OnInit()
        {
            // The command must exist before the browser filter or any data-change handler runs,
            // because they all reach the server through it.
            this.mServerCommand = CreateCommand<ReportCommand>();

            // The header and page-number fields start locked; they are unlocked only by a
            // definitive run and by IntestaBollato being set.
            this.IntestaRiepilogo.IsReadOnly = true;
            this.NumerazionePagina.IsReadOnly = true;

            this.PeriodoTabellato.ViewName = "IvaPeriodi";
            // The period lookup is filtered each time it opens, so the list follows the quarterly
            // or monthly setting of the year selected at that moment.
            this.PeriodoTabellato.BrowserFilter = this.Periodo_BrowserFilter;

            this.CodAttivita.ViewName = "AttivitaSeparate";

            #region Conservazione Sostutiva
            // Without the licensed module the field stays locked here;
            // DecidiAbilitazioneStampaDefinitiva reapplies the same rule before tightening it
            // further.
            this.ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
            #endregion
        }

        /// <summary>
        /// Restricts the period browser to one settlement type: quarterly rows when the year is
        /// marked quarterly, otherwise monthly rows.
        /// </summary>
        private void Periodo_BrowserFilter(BrowserFilterArg arg)
        {
            bool liquidazioneTrimestrale = false;
            // A year with no entry leaves the flag false, so the browser falls back to monthly
            // periods.
            this.Entity.ParametriIvaTrimestrali.TryGetValue(this.Entity.Anno, out liquidazioneTrimestrale);
            if (liquidazioneTrimestrale)
                arg.Filters.Add(new DataParameter(FieldCommonIva.TipoLiquidazione, FieldCommonIva.TipoLiquidazione, null, DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
            else
                arg.Filters.Add(new DataParameter(FieldCommonIva.TipoLiquidazione, FieldCommonIva.TipoLiquidazione, null, DataType.Int, Operator.Equal, TipoPeriodoLiquidazioneIva.Mensile));
        }

        /// <summary>
        /// Reapplies the locking rules to freshly loaded data, because OnDataChanged does not run
        /// for values that arrive with the load.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.AbilitaPlafondUtilizzato();
            // Only period 12 keeps the analytic advance option open; any other period locks it.
            this.DatiAccontoAnalitico.IsReadOnly = Entity.Periodo != 12;

            if (!this.Entity.GestioneAttivitaSeparate)
            {
                this.CodAttivita.IsReadOnly = true;
                this.StampaTutteAttivita.IsReadOnly = true;
                this.StampaTutteAttivita.IsReadOnly = true;
            }
            else
                this.CodAttivita.IsReadOnly = this.Entity.StampaTutteAttivita;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case FieldCommon.Anno:
                    this.OnDataChanged_Anno(e);
                    break;

                case FieldCommon.PeriodoTabellato:
                    bool isLiquidazioneTrimestrale = false;
                    // If either the period code or the year is zero, nothing is recomputed and the
                    // case just breaks.
                    if (this.Entity.PeriodoTabellato != 0 && this.Entity.Anno != 0)
                    {
                        this.Entity.ParametriIvaTrimestrali.TryGetValue(this.Entity.Anno, out isLiquidazioneTrimestrale);

                        // The stored Periodo is derived from the table code together with the
                        // year's quarterly flag, so the same code can map to different periods for
                        // quarterly and monthly years.
                        this.Entity.Periodo = UtilityGestionale.DecodificaPeriodoTabellato(isLiquidazioneTrimestrale, this.Entity.PeriodoTabellato);
                        // Registers are loaded before the definitive-print rule and the starting
                        // page are set, because both read RegistriBollatiEDI.
                        if (EffettuaSceltaPeriodo())
                        {
                            // Gestione abilitazione stampa definitiva
                            this.DecidiAbilitazioneStampaDefinitiva(this.Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
                            this.ImpostaNumeroPaginaIniziale();
                        }

                        // These two checks run even when EffettuaSceltaPeriodo fails, so the
                        // analytic option and settlement flags always follow the new period.
                        this.CheckDatiAccontoAnalitico();
                        this.CheckLiquidazioneIva(false);
                        break;
                    }
                    break;

                case FieldRegistriIVA.TipoElaborazione:
                    // The header field becomes editable only for a definitive run.
                    this.ModificaTipoElaborazione(this.Entity.TipoElaborazione == TipoElaborazione.Definitiva ? true : false);
                    break;

                case FieldCommon.IntestaBollato:
                    // Abilita la possibilità di indicare un numero di pagina da cui iniziare la stampa
                    this.ImpostaNumeroPaginaIniziale();
                    // The starting page is recomputed first, and only then is the page field
                    // unlocked and the period validated. Turning the header off resets the
                    // starting page to 0.
                    if (this.Entity.IntestaBollato)
                    {
                        this.NumerazionePagina.IsReadOnly = false;
                        MessageList controlloPeriodo = this.Entity.ControllaValiditaPeriodo();
                        if (!controlloPeriodo.IsEmpty)
                            base.ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), controlloPeriodo);
                    }
                    else
                    {
                        this.NumerazionePagina.IsReadOnly = true;
                        this.Entity.NumeroPaginaIniziale = 0;
                    }
                    break;

                case FieldRegistriIVA.DatiAccontoAnalitico:
                    // in questo caso il report di stampa è solo quello analitico altrimenti il report è quello standard
                    this.CheckLiquidazioneIva(true);
                    if (this.Entity.DatiAccontoAnalitico)
                    {
                        // The analytic report is simulation only: the Definitiva option is locked
                        // and the type forced to Simulazione. Clearing the flag unlocks the option
                        // again but does not change the type back.
                        this.Elaborazione.ReadonlyValues.Add((short)TipoElaborazione.Definitiva);
                        this.Entity.TipoElaborazione = TipoElaborazione.Simulazione;
                    }
                    else
                        this.Elaborazione.ReadonlyValues.Remove((short)TipoElaborazione.Definitiva);
                    break;

                case FieldIva.StampaTutteAttivita:
                    // The old value is passed so the handler can restore it if parameters are
                    // missing.
                    this.OnDataChanged_StampaTutteAttivita((bool)e.OldValue);
                    break;

                case FieldIva.CodAttivita:
                    this.OnDataChanged_CodAttivita((string)e.OldValue);
                    break;
                #region Conservazione Sostitutiva
                case FieldCommon.NumberOfPages:
                    {
                        if (this.Entity.TipoElaborazione == TipoElaborazione.Definitiva)
                        {
                            // Last page the run will fill. For example, a starting page of 5 and 3
                            // pages gives 5 - 1 + 3 = 7, so pages 5, 6 and 7.
                            int paginaFinale = this.Entity.NumeroPaginaIniziale - 1 + Entity.NumberOfPages; //pagina finale da stampare, pagina inizio stampa - 1 for 0 value + numberofpages
                            AlbeTorContabilita.GetRegistriBollatiNrPagina(this.mServerCommand.AlbeTor, this.Entity.Anno, this.Entity.Periodo, paginaFinale, TipoRegistro.IVA);
                        }
                    }
                    break;
                #endregion
                case "RiepilogoPlafondUtilizzato":
                    // PlafondProvvisorie is editable, and its flag set, only when the summary
                    // ceiling option and the company-level provisional setting are both true;
                    // otherwise it is locked and cleared.
                    this.PlafondProvvisorie.IsReadOnly = this.Entity.RiepilogoPlafondUtilizzato && this.Entity.PlafondSuProvvisorieParametriAzienda ? false : true;
                    Entity.PlafondSuProvvisorie = this.Entity.RiepilogoPlafondUtilizzato && this.Entity.PlafondSuProvvisorieParametriAzienda ? true : false;
                    break;
            }
        }

        /// <summary>
        /// Choosing all activities clears the single code, then checks that every registered
        /// activity has valid VAT parameters for the year. On failure it restores the previous
        /// choice and names the first failing activity.
        /// </summary>
        private void OnDataChanged_StampaTutteAttivita(bool oldValue)
        {
            if (this.Entity.StampaTutteAttivita)
                Entity.CodAttivita = string.Empty;

            // controllo se ci sono i parametri iva definiti per tutte le attività
            // se non ci sono riporto l'errore
            // altrimenti stampo tutte le attività definite
            if (this.Entity.StampaTutteAttivita)
            {
                string codAttivita = string.Empty;
                if (!this.CheckStampaTutteLeAttivita(ref codAttivita))
                {
                    this.Entity.StampaTutteAttivita = oldValue;
                    base.ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato e per l'attività {0}.", -1, codAttivita));
                }
                else
                    // gestione del periodo
                    this.AbilitaGestioniPeriodoCorretto();
            }

            // Runs on every path, including after a restore, so the code field always tracks the
            // final value of the flag.
            this.CodAttivita.IsReadOnly = this.Entity.StampaTutteAttivita;
        }

        /// <summary>
        /// Preview is refused when separate activities are on but neither all activities nor a code
        /// is chosen. Otherwise it falls through to the final period rule.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Preview":
                    if (this.Entity.GestioneAttivitaSeparate)
                        if ((!this.Entity.StampaTutteAttivita) && (string.IsNullOrEmpty(this.Entity.CodAttivita)))
                            return false;
                    break;
                #region Conservazione Sostitutiva
                case "PreviewNew":
                    // PreviewNew and Conservation are mutually exclusive: which one is allowed
                    // depends only on AbilitaConservazioneSostitutiva.
                    return !this.Entity.AbilitaConservazioneSostitutiva;
                case "Conservation":
                    return this.Entity.AbilitaConservazioneSostitutiva;
                #endregion
                case "Export":
                    // Export is allowed only for simulations, never for a definitive run.
                    return this.Entity.TipoElaborazione == TipoElaborazione.Definitiva ? false : true;
                default:                    
                    return base.OnAllowAction(action);
            }
            // Reached only from Preview: it needs a selected period or a definitive run.
            return (this.Entity.Periodo != 0) || (this.Entity.TipoElaborazione == TipoElaborazione.Definitiva) ? true : false;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            // Problems are collected and returned. An empty list lets the action proceed, and a
            // non-empty one carries the blocking errors.
            MessageList msgControlli = new MessageList();
            switch (action)
            {
                case "Export":
                    this.CheckLiquidazione(msgControlli);
                    break;

                case "Preview":
                    this.CheckLiquidazione(msgControlli);
                    // Must follow CheckLiquidazione, because InfoStampaCarta acts only when no
                    // error has been collected.
                    this.InfoStampaCarta(msgControlli);
                    break;
                #region Conservazione Sostitutiva
                case "PreviewNew":
                    // Starting the new preview locks the storage option so it cannot change
                    // mid-run.
                    this.ConservazioneSostitutiva.IsReadOnly = true;
                    this.CheckLiquidazione(msgControlli);
                    this.InfoStampaCarta(msgControlli);
                    break;
                #endregion
            }
            return msgControlli;
        }

        #region Gestione evento OnDataChanged

        /// <summary>
        /// Clears the period and ceiling state, then revalidates the new year by the route that
        /// matches the separate-activities setting. Year 0 leaves everything reset.
        /// </summary>
        private void OnDataChanged_Anno(DataChangedEventArgs e)
        {
            // resetto gli stati prima di effettuare la ricerca
            this.Entity.PeriodoTabellato = 0;
            this.Entity.Periodo = 0;
            this.Entity.EsistePlafondDisponibile = false;
            if (Entity.Anno != 0)
            {
                // Verifica la gestione attività separate
                if (Entity.GestioneAttivitaSeparate)
                    this.CambiaAnnoConGestioneAttivitaSeparate((short)e.OldValue);
                else
                    this.CambiaAnnoSenzaAttivitaSeparate((short)e.OldValue);
                this.ImpostaNumeroPaginaIniziale();
            }
        }

        private void CambiaAnnoSenzaAttivitaSeparate(short oldAnno)
        {
            // Ceiling availability is true whenever the year's parameters report a non-zero
            // available ceiling.
            ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, this.Entity.Anno);
            if (!parametriIva.IsValid)
            {
                // Invalid parameters roll the year back to its old value. The period reset done by
                // the caller still stands.
                Entity.Anno = oldAnno;
                base.ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato."));
            }
            else
            {
                this.Entity.EsistePlafondDisponibile = parametriIva.PlafondDisponibile != 0 ? true : false;
                Entity.SetPeriodoCorrente();
                this.AbilitaGestioniPeriodoCorretto();
            }
        }

        /// <summary>
        /// With all activities chosen, every activity must be valid. With a single code, only that
        /// activity is checked. With neither, only the caller's reset applies.
        /// </summary>
        private void CambiaAnnoConGestioneAttivitaSeparate(short oldAnno)
        {
            if (Entity.StampaTutteAttivita)
            {
                string codAttivita = string.Empty;
                if (!this.CheckStampaTutteLeAttivita(ref codAttivita))
                {
                    Entity.Anno = oldAnno;
                    base.ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato e per l'attività {0}.", -1, codAttivita));
                }
                else
                {
                    Entity.SetPeriodoCorrente();
                    this.AbilitaGestioniPeriodoCorretto();
                }
            }
            else
                if (!string.IsNullOrEmpty(Entity.CodAttivita))
                {
                    if (!this.CheckStampaSingolaAttivita())
                    {
                        Entity.Anno = oldAnno;
                        base.ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato e per l'attività {0}.", -1, Entity.CodAttivita));
                    }
                    else
                    {
                        Entity.SetPeriodoCorrente();
                        this.AbilitaGestioniPeriodoCorretto();
                    }
                }
        }

        /// <summary>
        /// Returns false when the activity has no parameters. A record that exists still sets
        /// ceiling availability before its validity is returned, even when that record is invalid.
        /// </summary>
        private bool CheckStampaSingolaAttivita()
        {
            ParametriIvaAttivita parametriIvaAttivita = AlbeTorCommon.GetParametriIvaAttivita(mServerCommand.AlbeTor, Entity.Anno, Entity.CodAttivita);
            if (parametriIvaAttivita != null)
            {
                this.Entity.EsistePlafondDisponibile = parametriIvaAttivita.PlafondDisponibile != 0 ? true : false;
                return parametriIvaAttivita.IsValid; // generico.
            }
            return false;
        }

        /// <summary>
        /// Formatta CodAttivita con l'attività che non ha trovato i parametri iva in caso di stampa di tutte le attività
        /// </summary>
        /// <example>CodAttivita può contenere per esempio 40
        ///          CodAttivita può contenere per esempio 40, 50, 60 per chiave composta.
        /// </example>
        /// <param name="codAttivita">codice dell'attività che non ha trovato i parametri iva</param>
        /// <returns>false se non ci sono i parametri iva per tutte le attività</returns>
        private bool CheckStampaTutteLeAttivita(ref string codAttivita)
        {
            // Starts false, so an empty activity list, or one where every lookup returns null,
            // yields false with codAttivita left empty.
            bool returnCode = false;
            AnagraficaAttivita[] anagraficaAttivitaArray = AlbeTorCommon.GetAnagraficaAttivitaArray(mServerCommand.AlbeTor).ToArray();
            foreach (AnagraficaAttivita anagraficaAttivita in anagraficaAttivitaArray)
            {
                ParametriIvaAttivita parametriIvaAttivita = AlbeTorCommon.GetParametriIvaAttivita(mServerCommand.AlbeTor, this.Entity.Anno, anagraficaAttivita.CodAttivita);
                // Activities with no parameter record are skipped rather than counted as failures.
                if (parametriIvaAttivita != null)
                {
                    returnCode = parametriIvaAttivita.IsValid;

                    // The loop stops at the first invalid activity, so returning true means every
                    // found record was valid.
                    if (!returnCode)
                    {
                        codAttivita = anagraficaAttivita.CodAttivita;
                        this.Entity.EsistePlafondDisponibile = false;
                        break;
                    }
                    else
                        if (!this.Entity.EsistePlafondDisponibile)
                            this.Entity.EsistePlafondDisponibile = parametriIvaAttivita.PlafondDisponibile != 0 ? true : false;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Shared by every path that accepts a new year or activity: locks first, then flags, then
        /// the analytic option, then the periodic settlement state.
        /// </summary>
        private void AbilitaGestioniPeriodoCorretto()
        {
            this.AbilitaPlafondUtilizzato();
            this.ImpostaFlagPlafond();
            this.CheckDatiAccontoAnalitico();
            this.CheckLiquidazioneIva(false);
        }

        /// <summary>
        /// An empty code is accepted without any check. A code without valid parameters is reported
        /// and replaced by the previous one.
        /// </summary>
        private void OnDataChanged_CodAttivita(string oldValue)
        {
            if (!string.IsNullOrEmpty(Entity.CodAttivita))
                if (!this.CheckStampaSingolaAttivita())
                {
                    base.ClientCommand.ShowUserMessage(new TextItem("Non sono stati definiti i Parametri iva per l'anno selezionato e per l'attività {0}.", -1, Entity.CodAttivita));
                    Entity.CodAttivita = oldValue;
                    return;
                }
                else
                    AbilitaGestioniPeriodoCorretto();
        }

        #endregion

        #region gestione controlli action

        /// <summary>
        /// Runs only when no errors were collected and the run is definitive. It warns that the
        /// period becomes final and locks Definitiva against a further definitive run.
        /// </summary>
        private void InfoStampaCarta(MessageList msg)
        {
            if (msg.IsEmpty)
                if (this.Entity.TipoElaborazione == TipoElaborazione.Definitiva)
                {
                    base.ClientCommand.ShowUserMessage(new TextItem("Si sta lanciando la stampa in modalità definitiva. Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati"));
                    this.Elaborazione.ReadonlyValues.Add((short)TipoElaborazione.Definitiva);
                }
        }

        private void CheckLiquidazione(MessageList msg)
        {
            // This check adds a blocking error but does not stop the settlement check below, so
            // both errors can be returned together.
            if (this.Entity.GestioneAttivitaSeparate && !this.Entity.StampaTutteAttivita && string.IsNullOrEmpty(this.Entity.CodAttivita))
                msg.Add(new MessageItem("La Gestione Attività separate Iva è abilitata, occorre indicare un codice Attività."));

            if (Entity.PeriodoTabellato != 0)
            {
                // An existing but non-final settlement only warns and does not block. A missing
                // settlement blocks the action.
                if (this.Entity.EsisteLiquidazione)
                {
                    if (!this.Entity.LiquidazioneDefinitiva)
                        base.ClientCommand.ShowUserMessage(new MessageItem("Il periodo non è stato liquidato. Il riepilogo non conterrà valori significativi.", -1, MessageType.Warning));
                }
                else
                    msg.Add(new MessageItem("Non esiste una liquidazione iva per il periodo indicato"));
            }
        }

        #endregion

        private void CheckDatiAccontoAnalitico()
        { //serve per controllare se attivare la combo del dettaglio analitico
            // The option is locked for every period except 12.
            this.DatiAccontoAnalitico.IsReadOnly = Entity.Periodo != 12; // dicembre

            // poichè è read-only occorre resettare il valore a false
            if (this.DatiAccontoAnalitico.IsReadOnly)
                Entity.DatiAccontoAnalitico = false;
        }

        private void CheckLiquidazioneIva(bool acconto)
        {
            LiquidazioneIva liquidazioneIva;
            // The advance query uses the year, the Acconto type and a fixed period value. The
            // periodic query uses the selected period, and a zero period clears both flags without
            // a query.
            if (acconto)
                liquidazioneIva = AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, this.Entity.Anno, TipoLiquidazioneIva.Acconto, (short)13);
            else
                if (Entity.Periodo != 0)
                    liquidazioneIva = AlbeTorContabilita.GetLiquidazioneIva(this.mServerCommand.AlbeTor, this.Entity.Anno, this.Entity.Periodo, false);
                else
                {
                    this.Entity.EsisteLiquidazione = false;
                    this.Entity.LiquidazioneDefinitiva = false;
                    return;
                }

            this.Entity.EsisteLiquidazione = liquidazioneIva.IsValid;
            // LiquidazioneDefinitiva is updated only when a settlement exists; otherwise it keeps
            // its earlier value.
            if (Entity.EsisteLiquidazione)
                this.Entity.LiquidazioneDefinitiva = liquidazioneIva.PeriodoDefinitivo ? true : false;
        }

        private void AbilitaPlafondUtilizzato()
        {
            // Without an available ceiling both ceiling fields are locked. With one, the
            // used-ceiling field opens, and the provisional field opens only if both the summary
            // option and the company setting are true.
            if (!this.Entity.EsistePlafondDisponibile)
            {
                this.PlafondUtilizzato.IsReadOnly = true;
                this.PlafondProvvisorie.IsReadOnly = true;
            }
            else
            {
                this.PlafondUtilizzato.IsReadOnly = false;
                this.PlafondProvvisorie.IsReadOnly = !this.Entity.RiepilogoPlafondUtilizzato || !this.Entity.PlafondSuProvvisorieParametriAzienda;
            }
        }

        private void ImpostaFlagPlafond()
        {
            // Pairs with AbilitaPlafondUtilizzato: when the fields are locked their values are
            // cleared too, so a hidden flag cannot reach the report.
            if (!this.Entity.EsistePlafondDisponibile)
            {
                this.Entity.RiepilogoPlafondUtilizzato = false;
                this.Entity.PlafondSuProvvisorie = false;
            }
            else
                this.Entity.PlafondSuProvvisorie = this.Entity.RiepilogoPlafondUtilizzato && this.Entity.PlafondSuProvvisorieParametriAzienda ? true : false;
        }

        private void DecidiAbilitazioneStampaDefinitiva(bool periodoDefinitivo)
        {
            // Starts from a clean radio list and the license-based storage lock, so restrictions
            // from a previous period are dropped before the new rule is applied.
            this.Elaborazione.ReadonlyValues.Clear();
            this.ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
            //non posso stampare definitive: impongo tipo elaborazione provvisoria e disabilito definitiva nei radiobutton e abilitazione conservazione sostitutiva
            if (!periodoDefinitivo)
            {
                this.Entity.TipoElaborazione = TipoElaborazione.Simulazione;
                this.Elaborazione.ReadonlyValues.Add((short)TipoElaborazione.Definitiva);
                this.Entity.AbilitaConservazioneSostitutiva = false;
                this.ConservazioneSostitutiva.IsReadOnly = true;
            }
            else
            {
                this.Elaborazione.ReadonlyValues.Remove((short)TipoElaborazione.Definitiva);
            }
            // Finally syncs the header field with the resulting run type. A non-definitive period
            // always locks it and clears IntestaBollato.
            if (periodoDefinitivo)
                this.ModificaTipoElaborazione(this.Entity.TipoElaborazione == TipoElaborazione.Definitiva ? true : false);
            else
                this.ModificaTipoElaborazione(false);
        }

        private void ModificaTipoElaborazione(bool definitiva)
        {
            if (definitiva)
                this.IntestaRiepilogo.IsReadOnly = false;
            else
            {
                // Clearing IntestaBollato here keeps the header flag from outliving the definitive
                // run that allowed it.
                this.IntestaRiepilogo.IsReadOnly = true;
                this.Entity.IntestaBollato = false;
            }
        }

        // effettua la scelta del periodo
        private bool EffettuaSceltaPeriodo()
        {
            // Loads the stamped IVA registers for the year and period into the entity and returns
            // true. Period 0 only prompts for a period and returns false.
            if (Entity.Periodo != 0)
            {
                RegistriBollati registriBollati = AlbeTorContabilita.GetRegistriBollati(this.mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, TipoRegistro.IVA, null, false);
                Entity.SetRegistriBollati(registriBollati);
                return true;
            }
            else
            {
                base.ClientCommand.ShowUserMessage(new TextItem("Selezionare il periodo", -1, "DecodificaMese"), UserMessageButton.OK);
                return false;
            }
        }
        private void ImpostaNumeroPaginaIniziale()
        {
            // Returns 0 without a period or without the header. Otherwise it continues numbering
            // from the previous period's page count, loading the registers first if none are held.
            if (this.Entity.Periodo != 0)
            {
                if (this.Entity.IntestaBollato == false)
                    this.Entity.NumeroPaginaIniziale = 0;
                else
                {
                    if (this.Entity.RegistriBollatiEDI == null)
                        this.EffettuaSceltaPeriodo();
                    // Chooses the previous count for the register itself or for the register
                    // summary. For example, 120 previous pages gives a starting page of 121.
                    if (this.Entity.StampaInRegistroIva == true)
                        Entity.NumeroPaginaIniziale = this.Entity.RegistriBollatiEDI.PagineRegIVAPeriodoPrec + 1;
                    else
                        Entity.NumeroPaginaIniziale = this.Entity.RegistriBollatiEDI.PagineRiepRegIVAPeriodoPrec + 1;
                }
            }
            else
                Entity.NumeroPaginaIniziale = 0;
        }
    }
}
