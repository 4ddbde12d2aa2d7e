/*
 * Drives the editing form for a PianoDeiContiContabileEntity record. At init it sets up lookups on
 * the control descriptors, then keeps read-only states and dependent entity fields consistent
 * while the user edits. Field changes arrive through OnDataChanged, which sends each one to a
 * per-property handler. Each handler resets dependent values on Entity and then reruns the shared
 * Gestisci* helpers, so the same rules apply on load, on change and in AbilitaControlli. Budget
 * field changes are only marked on Entity; the propagation questions are asked later, during the
 * Save action in OnBeforeAction.
 */
using System;
using Pellarex.Enum;
using SezioneBilancioEnum = Pellarex.Enum.SezioneBilancio;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Specializes PianoDeiContiManager for PianoDeiContiContabileEntity; Entity casts the
    /// inherited mEntity, and every handler here dereferences it without a null check.
    /// </summary>
    public class PianoDeiContiContabileManager : PianoDeiContiManager
    {

        //--------------------------------------------------
        public PianoDeiContiContabileManager() { }

        /// <summary>
        /// Control descriptors bound to the form; none is assigned in this class, which only sets
        /// views, masks, filters, hidden values and read-only states on them.
        /// </summary>
        public RadiolistControlDescriptor SezioneBilancio { get; protected set; }
        public ControlDescriptor ContiPatrimoniali { get; protected set; }
        public ControlDescriptor TipoAnagrafica { get; protected set; }
        public ChecklistControlDescriptor GeneraScadenze { get; protected set; }
        public ChecklistControlDescriptor Opzioni { get; protected set; }
        public GridControlDescriptor Righe { get; protected set; }
        public CodeControlDescriptor Righe_Voci { get; protected set; }
        public CodeControlDescriptor CategorieCespiti { get; protected set; }
        public CodeControlDescriptor RateiRisconti { get; protected set; }
        public ControlDescriptor SottoContoEconomico { get; protected set; }
        public CodeControlDescriptor ModelloRipartoAnalitico { get; protected set; }
        public ControlDescriptor AnaliticaCDC { get; protected set; }
        public ControlDescriptor AnaliticaCommesse { get; protected set; }
        public CodeControlDescriptor CentroDiCostoDefault { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCDCDefault { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCommessaDefault { get; protected set; }
        public CodeControlDescriptor CodSottoCDC { get; protected set; }
        public RadiolistControlDescriptor Natura { get; protected set; }
        public CodeControlDescriptor Divisa { get; protected set; }
        public CodeControlDescriptor CodOperaioBudgetEconomici { get; protected set; }
        public DateControlDescriptor DataBlocco { get; protected set; }
        public ControlDescriptor NonConsideraInAnalisi { get; protected set; }
        public ControlDescriptor CassaAnalisi { get; protected set; }

        public PianoDeiContiContabileEntity Entity
        {
            // The as cast yields null when mEntity holds another type.
            get { return mEntity as PianoDeiContiContabileEntity; }
        }

        //--------------------------------------------------
        public override void OnInit()
        {
            // The base initialization runs first; CodConto then gets the current user's account
            // mask, and RateiRisconti below gets the same mask, so both fields use one format.
            base.OnInit();
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            // Righe gets a pre-edit hook that can veto editing Conto2, and the Righe_Voci lookup
            // is narrowed to the current grid row's balance.
            Righe.BeforeDataEdit = Righe_BeforeDataEdit;
            Righe_Voci.BrowserFilter = Righe_Voci_BrowserFilter;
            Righe_Voci.ViewName = "VociRiclassificazione";

            CategorieCespiti.ViewName = "CategorieCespiti";
            // The RateiRisconti lookup browses the PianoDeiContiSoloSottocontiP view, starting
            // from UIUtility.BrowserStartPDC.
            RateiRisconti.ViewName = "PianoDeiContiSoloSottocontiP";
            RateiRisconti.BrowserStart = UIUtility.BrowserStartPDC;
            RateiRisconti.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            ModelloRipartoAnalitico.ViewName = "ModelliRiparto";

            // Both default analytic account lookups use the analytic mask and BrowserStartPDCA;
            // only the commessa one also gets a validity-date filter.
            ContoAnaliticoCDCDefault.ViewName = "PianoContiAnaliticoSottCDC";
            ContoAnaliticoCDCDefault.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCDCDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);

            ContoAnaliticoCommessaDefault.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessaDefault.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessaDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessaDefault.BrowserFilter = ContoAnaliticoCommessaDefault_BrowserFilter;

            // The cost-centre and sub-centre lookups are chained: the sub-centre filter reads
            // Entity.CentroDiCostoDefault at browse time, so it follows whatever centre is
            // currently set.
            CentroDiCostoDefault.ViewName = "CentriCosto";
            CentroDiCostoDefault.BrowserFilter = CentroDiCostoDefault_BrowserFilter;

            CodSottoCDC.ViewName = "SottoCentriDiCosto";
            CodSottoCDC.BrowserFilter = CodSottoCDC_BrowserFilter;

            Divisa.ViewName = "Divise";

            // The operator lookup for economic budgets is limited by conditions on UtenteLogin.
            CodOperaioBudgetEconomici.ViewName = "Operai";
            CodOperaioBudgetEconomici.BrowserFilter = CodOperaioBudgetEconomici_BrowserFilter;
        }

        //--------------------------------------------------
        protected override void OnDataLoaded()
        {
            // Divisa enablement is computed before the base load handler runs; the remaining rules
            // follow it.
            GestisciAbilitazioneDivisa();
            base.OnDataLoaded();


            // DataBlocco is editable only when BloccoCodConto is set, TipoAnagrafica is Nessuna
            // and TipoConto is Normale; any failing test locks it. Example: a Normale account with
            // BloccoCodConto true but a non-Nessuna anagrafica stays read-only.
            DataBlocco.IsReadOnly = !Entity.BloccoCodConto || this.Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna || Entity.TipoConto != Enum.TipoConto.Normale;

            // Violati is hidden, so the Natura radio list does not offer it.
            Natura.HiddenValues.Add((int)NaturaConto.Violati);
            // The sub-centre stays read-only until a default cost centre is filled in; whitespace
            // counts as empty.
            CodSottoCDC.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCostoDefault);

            // NonConsideraInAnalisi opens only for a Normale account whose TipoAnagrafica is not
            // Nessuna, with both RettificheDiCompilazione and CashFlow licensed.
            NonConsideraInAnalisi.IsReadOnly = this.Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna || Entity.TipoConto != Enum.TipoConto.Normale || !LicenseHelper.IsEnabled(ModuliGestionali.RettificheDiCompilazione) || !LicenseHelper.IsEnabled(ModuliGestionali.CashFlow);
            // CassaAnalisi opens only for a Normale, Patrimoniale account with TipoAnagrafica
            // Nessuna and CashFlow licensed. An Economico account, or a Patrimoniale one linked to
            // an anagrafica, is locked.
            CassaAnalisi.IsReadOnly = Entity.TipoConto != Enum.TipoConto.Normale || Entity.Natura != NaturaConto.Patrimoniale || (Entity.Natura == NaturaConto.Patrimoniale && Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna) || !LicenseHelper.IsEnabled(ModuliGestionali.CashFlow);

        }

        //--------------------------------------------------
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msg = new MessageList();
            base.OnBeforeAction(action);

            // On Save the analytic import question comes before the budget propagation questions.
            // Both only write flags on Entity and add nothing to the returned list.
            if (action == "Save")
            {
                Save_Analitica();
                Save_BDGEconomico();
            }

            return msg;
        }

        protected override void OnAfterAction(string action)
        {
            // Duplicate reopens Divisa regardless of the rules in GestisciAbilitazioneDivisa that
            // may have locked it.
            if (action == "Duplicate")
            {
                Divisa.IsReadOnly = false;
            }
        }

        //--------------------------------------------------
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first; the switch then routes by property name, and any
            // property not listed gets no extra handling here.
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Conto":
                    // The previous account code is passed along so that reclassification rows
                    // pointing at it can be moved to the new code.
                    OnDataChanged_Conto((string)e.OldValue);
                    break;
                case "Natura":
                    OnDataChanged_Natura();
                    break;
                case "CaratteristicheConto":
                    OnDataChanged_CaratteristicheConto();
                    break;
                case "TipoConto":
                    OnDataChanged_TipoConto();
                    break;
                case "GeneraRateiRisconti":
                    OnDataChanged_GeneraRateiRisconti();
                    break;
                case "GeneraMovimentoCentroDiCosto":
                    OnDataChanged_GeneraMovimentoCentroDiCosto(e);
                    break;
                case "GeneraMovimentoCommessa":
                    OnDataChanged_GeneraMovimentoCommessa(e);
                    break;
                case "TipoAnagrafica":
                    OnDataChanged_TipoAnagrafica();
                    break;
                case "CentroDiCostoDefault":
                    OnDataChanged_CentroDiCosto();
                    break;
                case "EscludiDF":
                    OnDataChanged_EscludiDF();
                    break;
                // The three budget cases only mark the field as modified; Save_BDGEconomico later
                // checks these marks to decide whether to ask about propagating to sottoconti.
                case "TipoAggregazionePNBudgetEconomico":
                    Entity.TipoAggregazioneModificato = true;
                    break;
                case "EscludiDaBudgetEconomico":
                    Entity.EscludiDaBudgetEconomicoModificato = true;
                    break;
                case "CodOperaioBudgetEconomici":
                    Entity.OperatoreBudgetEconomicoModificato = true;
                    break;
            }
        }

        //--------------------------------------------------
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only the RigheRiclassificazione grid is handled; e.CurrentItem is the edited row,
            // and its ids drive the lookups below.
            if (e.DataSlave == "RigheRiclassificazione")
            {
                RigaAbbinamentoRiclassificazioneBilancio riga = e.CurrentItem as RigaAbbinamentoRiclassificazioneBilancio;
                switch (e.Property)
                {
                    case "IdBilancio":
                        // Picking a balance loads it through AlbeTorCommon and passes it, the row
                        // and the current account to Entity.SetRiclassificazione.
                        this.Entity.SetRiclassificazione(AlbeTorCommon.GetRiclassificazioneBilancio(mServerCommand.AlbeTor, riga.IdBilancio), riga, this.Entity.Conto);
                        break;
                    case "IdRigaBilancio":
                        // Picking a balance row loads that row by balance id and row id and
                        // applies it to the same grid row.
                        this.Entity.SetRiclassificazioneRiga(AlbeTorCommon.GetRiclassificazioneBilancioRighe(mServerCommand.AlbeTor, riga.IdBilancio, riga.IdRigaBilancio), riga);
                        break;
                }
            }
        }

        //--------------------------------------------------
        protected override void AbilitaControlli()
        {

            //--------------------------------------------------
            base.AbilitaControlli();

            //--------------------------------------------------
            Natura.IsReadOnly = !(Entity.TipoConto == Enum.TipoConto.Mastro);

            //--------------------------------------------------
            SezioneBilancio.ReadonlyValues.Clear();
            // ReadonlyValues is cleared just before this, so repeated calls do not pile up
            // entries. For any TipoConto other than Mastro, the Nessuno, Patrimoniale and
            // Economico sections become read-only choices; a Mastro can pick freely, and Natura
            // above is likewise editable only on a Mastro.
            if (Entity.TipoConto != Enum.TipoConto.Mastro)
            {
                SezioneBilancio.ReadonlyValues.Add((int)SezioneBilancioEnum.Nessuno);
                SezioneBilancio.ReadonlyValues.Add((int)SezioneBilancioEnum.Patrimoniale);
                SezioneBilancio.ReadonlyValues.Add((int)SezioneBilancioEnum.Economico);

            }
            // The rate and analytic locks are recomputed by the same helpers the change handlers
            // use, so load and edit apply identical rules.
            GestisciControlliRR();
            GestisciControlliAnalitica();
            ContiPatrimoniali.IsReadOnly = Entity.Natura == NaturaConto.Economico;
            // TipoAnagrafica is locked for Economico accounts and for accounts already moved
            // (ContoMovimentato).
            TipoAnagrafica.IsReadOnly = Entity.Natura == NaturaConto.Economico || Entity.ContoMovimentato;
            // GestisciAbilitazioneGeneraScadenze returns true when the flag must be locked, so its
            // result maps directly onto IsReadOnly.
            GeneraScadenze.IsReadOnly = GestisciAbilitazioneGeneraScadenze();
            CategorieCespiti.IsReadOnly = Entity.CaratteristicheConto == CaratteristicheConto.NonGestito;
            // Opzioni needs both the Infragruppo license and GestisciPrimeNoteInfragruppo on the
            // entity.
            Opzioni.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) || !Entity.GestisciPrimeNoteInfragruppo;
        }

        //--------------------------------------------------
        private void Save_BDGEconomico()
        {
            // Without the BudgetEconomico license no question is asked, and the Propaga flags keep
            // their current values.
            if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
            {
                // Each question is asked only for a non-Normale account whose matching field was
                // marked as modified by OnDataChanged. The answer Yes sets the Propaga flag; any
                // other answer clears it.
                if (Entity.TipoAggregazioneModificato && Entity.TipoConto != Enum.TipoConto.Normale)
                {
                    UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem("E' stato modificato il tipo di Aggregazione del Budget Economico. Si vuole propagare ai sottoconti?"), UserMessageButton.YesNo);
                    Entity.PropagaTipoAggregazione = result == UserMessageResult.Yes;
                }
                if (Entity.EscludiDaBudgetEconomicoModificato && Entity.TipoConto != Enum.TipoConto.Normale)
                {
                    UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem("E' stata modificata l'esclusione dal Budget Economico. Si vuole propagare ai sottoconti?"), UserMessageButton.YesNo);
                    Entity.PropagaEscludiDaBudgetEconomico = result == UserMessageResult.Yes;
                }
                if (Entity.OperatoreBudgetEconomicoModificato && Entity.TipoConto != Enum.TipoConto.Normale)
                {
                    UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem("E' stato modificato l'operatore deputato alla modifica del Budget Economico. Si vuole propagare ai sottoconti?"), UserMessageButton.YesNo);
                    Entity.PropagaOperatoreBudgetEconomico = result == UserMessageResult.Yes;
                }
            }
        }

        //--------------------------------------------------
        private void Save_Analitica()
        {
            //-----Visualizza il messaggio solo in caso di salvataggio in stato Insert
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)
                && Entity.TipoConto == Enum.TipoConto.Normale && Entity.EntityState == CardEntityState.Added && Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato && Entity.SoloContabile)
            {
                //-----In caso di parametro inibitorio di creazione conti analitici (per CDC o COMMESSA) inserimento non consentito
                if (Entity.ParametriAziendaAnaliticaEDI.ForzaContoAnaliticoSeNonValorizzatoCdc || Entity.ParametriAziendaAnaliticaEDI.ForzaContoAnaliticoSeNonValorizzatoCom)
                {
                    //-----Se è abilitato il CDC o la Commessa viene mostrato il messaggio
                    if (Entity.GeneraMovimentoCentroDiCosto || Entity.GeneraMovimentoCommessa)
                    {
                        // Reached only for a newly added, Normale, SoloContabile account, with
                        // Analitica licensed, a Unificato analytic chart, at least one Forza
                        // parameter set and CDC or commessa generation on. No stores false in
                        // ImportaContoInAnalitica and any other answer stores true; when the
                        // conditions fail, the flag is left untouched.
                        if (ClientCommand.ShowUserMessage(new TextItem("Si vuole importare il conto creato nel Piano dei Conti Analitico?"), UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            Entity.ImportaContoInAnalitica = false;
                        }
                        else
                        {
                            Entity.ImportaContoInAnalitica = true;
                        }
                    }
                }
            }
        }

        //--------------------------------------------------
        private bool GestisciAbilitazioneGeneraScadenze()
        {
            // Returns true when GeneraScadenze must be read-only. Since && binds tighter than ||,
            // the last test is ContoMovimentato together with a non-empty CodDivisa that differs
            // from the base currency. Example: a Normale, Patrimoniale account with TipoAnagrafica
            // Nessuna, already moved and in a foreign currency, returns true; the same account in
            // the base currency returns false.
            return (Entity.Natura == NaturaConto.Economico || Entity.TipoConto != Enum.TipoConto.Normale || Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna || Entity.ContoMovimentato && !string.IsNullOrEmpty(Entity.CodDivisa) && Entity.CodDivisa != CurrentUserContext.DivisaBase(UserContext.Current)) ? true : false;
        }

        //--------------------------------------------------
        private void OnDataChanged_Natura()
        {
            // Switching to Economico locks the three patrimonial controls and resets
            // CaratteristicheConto to NonGestito, TipoAnagrafica to Nessuna and GeneraScadenze to
            // false.
            if (Entity.Natura == NaturaConto.Economico)
            {
                ContiPatrimoniali.IsReadOnly = true;
                TipoAnagrafica.IsReadOnly = true;
                GeneraScadenze.IsReadOnly = true;
                Entity.CaratteristicheConto = CaratteristicheConto.NonGestito;
                Entity.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                Entity.GeneraScadenze = false;
            }
            else
            {
                // Leaving Economico reopens only ContiPatrimoniali and TipoAnagrafica;
                // GeneraScadenze keeps its lock until TipoAnagrafica changes or AbilitaControlli
                // runs.
                ContiPatrimoniali.IsReadOnly = false;
                TipoAnagrafica.IsReadOnly = false;
            }

            // Natura and the fields reset above feed the currency rules, so both currency helpers
            // run afterwards.
            GestisciAbilitazioneDivisa();
            GestisciCampoDivisa();
        }

        //--------------------------------------------------
        private void OnDataChanged_TipoAnagrafica()
        {
            // Any non-zero TipoAnagrafica turns scadenze generation on and zero turns it off; the
            // lock is then recomputed from the new values.
            Entity.GeneraScadenze = Entity.TipoAnagrafica != 0;
            GeneraScadenze.IsReadOnly = GestisciAbilitazioneGeneraScadenze();

            // A non-Nessuna anagrafica locks the currency and blanks CodDivisa, and it also locks
            // and clears DataBlocco.
            GestisciAbilitazioneDivisa();
            GestisciCampoDivisa();
            GestisciDataBlocco();
        }

        private void GestisciDataBlocco()
        {
            // The lock date stays open only on a Normale account with no anagrafica, and then only
            // if BloccoCodConto is set. Otherwise the date is reset to DBHelper.NullDateValue, so
            // no stale date stays behind on a locked field.
            if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna && Entity.TipoConto == Enum.TipoConto.Normale)
            {
                DataBlocco.IsReadOnly = !Entity.BloccoCodConto;
            }
            else
            {
                Entity.DataBlocco = DBHelper.NullDateValue;
                DataBlocco.IsReadOnly = true;
            }

        }

        //--------------------------------------------------
        private void OnDataChanged_Conto(string oldValue)
        {
            // The inherited CompletaConto gets the user's account mask before anything below reads
            // Entity.Conto.
            CompletaConto(CurrentUserContext.MaskConto(UserContext.Current));

            // Needs the old code: rows whose Conto2 equals it are moved to the new code.
            CambiaContoRiclassificato(oldValue);

            // The simplified account data for the new code is loaded onto the entity; any errors
            // it leaves in MessaggiErroreConto are shown together as one warning.
            Entity.SetPianoDeiContiSemplificato(AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, Entity.Conto), true);
            if (!Entity.MessaggiErroreConto.IsEmpty)
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), Entity.MessaggiErroreConto);
            }

            // Only with Analitica licensed and a Unificato analytic chart is the code also looked
            // up in the analytic chart; an invalid result marks the account SoloContabile.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.Unificato)
                {
                    PianoDeiContiAnalitico pdca = AlbeTorCommon.GetPianoDeiContiAnalitico(mServerCommand.AlbeTor, Entity.Conto);

                    Entity.SoloContabile = !pdca.IsValid;

                    // When the code already exists as an analytic account, its description, end of
                    // validity and TipoConto are copied and the user is warned.
                    if (!Entity.SoloContabile)
                    {
                        Entity.Descrizione = pdca.Descrizione;
                        Entity.FineValidita = pdca.FineValidita;
                        Entity.TipoConto = pdca.TipoContoAnalitico;
                        ShowContoAnaliticoMsg();
                    }
                }
            }

            // Controls are refreshed last, after TipoConto may have been overwritten above, so
            // every lock reflects the final values.
            AbilitaControlli();
            GestisciAbilitazioneDivisa();
            GestisciCampoDivisa();
            GestisciCampiDF();
            this.GestisciDataBlocco();
        }

        private void CambiaContoRiclassificato(string oldValue)
        {
            // Entity.Conto is set back to oldValue for the comparison and restored to the new code
            // before returning. Example: changing 1001 to 1002 rewrites every row whose Conto2 is
            // 1001 to 1002 and leaves the other rows alone.
            string currConto = Entity.Conto;
            Entity.Conto = oldValue;
            foreach (RigaAbbinamentoRiclassificazioneBilancio item in Entity.RigheRiclassificazione)
            {
                if (Entity.Conto == item.Conto2)
                {
                    item.Conto2 = currConto;
                }
            }
            Entity.Conto = currConto;
        }

        //--------------------------------------------------
        private void OnDataChanged_TipoConto()
        {
            // Any TipoConto other than Normale clears rate generation, CDC generation, the riparto
            // model and scadenze generation.
            if (Entity.TipoConto != Enum.TipoConto.Normale)
            {
                Entity.GeneraRateiRisconti = false;
                Entity.GeneraMovimentoCentroDiCosto = false;
                Entity.ModelloRipartoAnalitico = string.Empty;
                Entity.GeneraScadenze = false;
            }
            GestisciAbilitazioneDivisa();
            GestisciCampoDivisa();
            // Rate controls and fields are re-evaluated; with GeneraRateiRisconti cleared above,
            // GestisciCampiRR blanks the rate accounts and sets the day count to 0. DF fields and
            // the lock date follow.
            OnDataChanged_GeneraRateiRisconti();
            GestisciCampiDF();
            GestisciDataBlocco();
        }

        //--------------------------------------------------
        private void OnDataChanged_CaratteristicheConto()
        {
            // NonGestito locks the asset category lookup and empties CategoriaCespite; any other
            // value reopens it.
            if (Entity.CaratteristicheConto == CaratteristicheConto.NonGestito)
            {
                CategorieCespiti.IsReadOnly = true;
                Entity.CategoriaCespite = string.Empty;
            }
            else
            {
                CategorieCespiti.IsReadOnly = false;
            }
            GestisciAbilitazioneDivisa();
            GestisciCampoDivisa();
        }

        //--------------------------------------------------
        private void OnDataChanged_GeneraRateiRisconti()
        {
            // Locks are updated first, then the rate fields are cleared if the flag is off.
            GestisciControlliRR();
            GestisciCampiRR();
        }

        //--------------------------------------------------
        private void OnDataChanged_GeneraMovimentoCentroDiCosto(DataChangedEventArgs e)
        {
            // Warnings apply only to records already saved; on a new record the flag changes
            // without a question.
            if (Entity.EntityState != CardEntityState.Added)
            {
                MessageList msglist = new MessageList();
                // Movements already generated and the flag turned off gives the delete warning;
                // generated and turned on gives the create warning. Not generated, turned on and
                // ContoMovimentato also gives the create warning; not generated and turned off
                // asks nothing.
                if (Entity.MovimentiCDCGenerati)
                {
                    if ((bool)e.OldValue)
                    {
                        msglist.Add(new MessageItem("Il conto {0} risulta gestito in analitica. Disattivando il flag sul piano dei conti, verrà eliminata la movimentazione analitica precedentemente generata in caso di variazione del documento. Continuare?", -1, MessageType.Warning, Entity.Conto));
                    }
                    else
                    {
                        msglist.Add(new MessageItem("Il conto {0} non risulta gestito in analitica. Attivando il flag sul piano dei conti, verrà creata la movimentazione analitica in caso di variazione del documento. Continuare?", -1, MessageType.Warning, Entity.Conto));
                    }
                }
                else if (!(bool)e.OldValue && Entity.ContoMovimentato)
                {
                    msglist.Add(new MessageItem("Il conto {0} non risulta gestito in analitica. Attivando il flag sul piano dei conti, verrà creata la movimentazione analitica in caso di variazione del documento. Continuare?", -1, MessageType.Warning, Entity.Conto));
                }

                // Only the first message is shown; answering No restores the old flag value.
                if (!msglist.IsEmpty && ClientCommand.ShowUserMessage(msglist[0], UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    Entity.GeneraMovimentoCentroDiCosto = (bool)e.OldValue;
                }
            }
            // Whatever the user answered, the parameter cache is marked for clearing and the
            // analytic locks and fields are recomputed. If the flag ends up off, the riparto
            // model, default centre, sub-centre and CDC analytic account are blanked.
            Entity.CancellaCacheEDIParametri = true;
            GestisciControlliAnalitica();
            GestisciCampiAnaliticaCDC();
        }

        //--------------------------------------------------
        private void OnDataChanged_GeneraMovimentoCommessa(DataChangedEventArgs e)
        {
            // Same warning flow as the cost-centre handler, driven by MovimentiComGenerati and
            // GeneraMovimentoCommessa.
            if (Entity.EntityState != CardEntityState.Added)
            {
                MessageList msglist = new MessageList();
                if (Entity.MovimentiComGenerati)
                {
                    if ((bool)e.OldValue)
                    {
                        msglist.Add(new MessageItem("Il conto {0} risulta gestito in analitica. Disattivando il flag sul piano dei conti, verrà eliminata la movimentazione analitica precedentemente generata in caso di variazione del documento. Continuare?", -1, MessageType.Warning, Entity.Conto));
                    }
                    else
                    {
                        msglist.Add(new MessageItem("Il conto {0} non risulta gestito in analitica. Attivando il flag sul piano dei conti, verrà creata la movimentazione analitica in caso di variazione del documento. Continuare?", -1, MessageType.Warning, Entity.Conto));
                    }
                }
                else if (!(bool)e.OldValue && Entity.ContoMovimentato)
                {
                    msglist.Add(new MessageItem("Il conto {0} non risulta gestito in analitica. Attivando il flag sul piano dei conti, verrà creata la movimentazione analitica in caso di variazione del documento. Continuare?", -1, MessageType.Warning, Entity.Conto));
                }

                if (!msglist.IsEmpty && ClientCommand.ShowUserMessage(msglist[0], UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    Entity.GeneraMovimentoCommessa = (bool)e.OldValue;
                }
            }
            // If commessa generation ends up off, only the default commessa analytic account is
            // cleared.
            Entity.CancellaCacheEDIParametri = true;
            GestisciControlliAnalitica();
            GestisciCampiAnaliticaCommesse();
        }

        //--------------------------------------------------
        private void OnDataChanged_CentroDiCosto()
        {
            // The sub-centre lock follows the centre; whitespace counts as empty.
            CodSottoCDC.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCostoDefault);

            if (!string.IsNullOrWhiteSpace(Entity.CentroDiCostoDefault))
            {
                // The chosen centre is read through Analitica.AlbeTorAnalitica, and its
                // SottoCentroDefault becomes the entity's default sub-centre. A blank one, or no
                // centre at all, leaves SottocentroDefault empty.
                Analitica.CentroDiCosto cdc = Analitica.AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCostoDefault);

                if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
                {
                    Entity.SottocentroDefault = cdc.SottoCentroDefault;
                }
                else
                {
                    Entity.SottocentroDefault = string.Empty;
                }
            }
            else
            {
                Entity.SottocentroDefault = string.Empty;
            }
        }

        //--------------------------------------------------
        //[DF]
        private void OnDataChanged_EscludiDF()
        {
            // Excluding the record from DF empties VoceFinanziariaDF before the inherited
            // AbilitaControlliDocFinance updates the DF controls.
            if (Entity.EscludiDF)
            {
                Entity.VoceFinanziariaDF = string.Empty;
            }
            AbilitaControlliDocFinance();
        }

        //--------------------------------------------------
        private void ShowContoAnaliticoMsg()
        {
            MessageList msglist = new MessageList();
            // The account code fills the {0} placeholder of the warning.
            msglist.Add(new MessageItem("Il conto {0} è anche analitico", -1, MessageType.Warning, Entity.Conto));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msglist);
        }

        //--------------------------------------------------
        private void GestisciControlliAnalitica()
        {
            // Without the Analitica license these controls keep whatever state they already had.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // Example: a Normale account with GeneraMovimentoCentroDiCosto on and
                // GeneraMovimentoCommessa off opens the CDC model, centre and CDC account, and
                // locks the commessa account.
                AnaliticaCDC.IsReadOnly = this.Entity.TipoConto != Enum.TipoConto.Normale;
                AnaliticaCommesse.IsReadOnly = this.Entity.TipoConto != Enum.TipoConto.Normale;
                ModelloRipartoAnalitico.IsReadOnly = !Entity.GeneraMovimentoCentroDiCosto;
                ContoAnaliticoCDCDefault.IsReadOnly = !Entity.GeneraMovimentoCentroDiCosto;
                ContoAnaliticoCommessaDefault.IsReadOnly = !Entity.GeneraMovimentoCommessa;
                CentroDiCostoDefault.IsReadOnly = !Entity.GeneraMovimentoCentroDiCosto;
                CodSottoCDC.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCostoDefault);
            }
        }

        //--------------------------------------------------
        private void GestisciControlliRR()
        {
            // SottoContoEconomico opens only on a Normale, Economico account; RateiRisconti reuses
            // that lock and also needs GeneraRateiRisconti. Example: Normale, Economico with the
            // flag off leaves SottoContoEconomico open and RateiRisconti locked.
            SottoContoEconomico.IsReadOnly = Entity.TipoConto != Enum.TipoConto.Normale || !(Entity.Natura == NaturaConto.Economico);
            RateiRisconti.IsReadOnly = SottoContoEconomico.IsReadOnly || !Entity.GeneraRateiRisconti;
        }

        //--------------------------------------------------
        private void GestisciCampiRR()
        {
            // With rate generation off, the day count drops to 0 and all four rate accounts are
            // blanked; with it on, the values are kept.
            if (!Entity.GeneraRateiRisconti)
            {
                Entity.NumeroGiorniRateiRisconti = 0;
                Entity.ContoRatei = string.Empty;
                Entity.ContoRisconti = string.Empty;
                Entity.ContoRateiRiscontiAnticipi = string.Empty;
                Entity.ContoRateiRiscontiPosticipi = string.Empty;
            }
        }

        //--------------------------------------------------
        private void GestisciCampiAnaliticaCDC()
        {
            // The four CDC defaults are cleared only when generation is off; when it is on, they
            // are kept.
            if (!Entity.GeneraMovimentoCentroDiCosto)
            {
                Entity.ModelloRipartoAnalitico = string.Empty;
                Entity.CentroDiCostoDefault = string.Empty;
                Entity.SottocentroDefault = string.Empty;
                Entity.ContoAnaliticoCDCDefault = string.Empty;
            }
        }

        private void GestisciCampiAnaliticaCommesse()
        {
            // Only the default commessa analytic account depends on this flag.
            if (!Entity.GeneraMovimentoCommessa)
            {
                Entity.ContoAnaliticoCommessaDefault = string.Empty;
            }
        }

        //--------------------------------------------------
        //[DF]
        private void GestisciCampiDF()
        {
            // Non-Normale accounts lose the DF exclusion and the DF voice; the EscludiDF handler
            // then refreshes the DF controls in either case.
            if (Entity.TipoConto != Enum.TipoConto.Normale)
            {
                Entity.EscludiDF = false;
                Entity.VoceFinanziariaDF = string.Empty;
            }
            OnDataChanged_EscludiDF();
        }

        //--------------------------------------------------
        private void GestisciAbilitazioneDivisa()
        {
            // Divisa is editable only for a Normale, non-Economico, never-moved account with no
            // anagrafica and CaratteristicheConto other than RisultatoDiEsercizio; any one failing
            // test locks it.
            if (Entity.TipoConto != Enum.TipoConto.Normale || Entity.Natura == NaturaConto.Economico || Entity.ContoMovimentato || Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna || Entity.CaratteristicheConto == CaratteristicheConto.RisultatoDiEsercizio)
            {
                Divisa.IsReadOnly = true;
            }
            else
            {
                Divisa.IsReadOnly = false;
            }
        }

        private void GestisciCampoDivisa()
        {
            // CodDivisa is blanked for RisultatoDiEsercizio, a non-Nessuna anagrafica or a
            // non-Normale TipoConto. An account that is ContoMovimentato or Economico keeps its
            // value even though the field is locked.
            if (Entity.CaratteristicheConto == CaratteristicheConto.RisultatoDiEsercizio || Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                Entity.CodDivisa = string.Empty;
            }
            if (Entity.TipoConto != Enum.TipoConto.Normale)
            {
                Entity.CodDivisa = string.Empty;
            }
        }

        //--------------------------------------------------
        //New Righe BeforeDataEdit
        private void Righe_BeforeDataEdit(BeforeDataEditArg args)
        {
            // Setting CancelMessage blocks the edit and carries the reason; the only edit blocked
            // is Conto2 on rows whose balance is not Comparato.
            RigaAbbinamentoRiclassificazioneBilancio riga = args.CurrentItem as RigaAbbinamentoRiclassificazioneBilancio;
            if (args.Property == "Conto2" && !riga.Comparato)
            {
                args.CancelMessage = new TextItem("Campo non editabile in quanto il bilancio non è comparato");
            }
        }

        private void Righe_Voci_BrowserFilter(BrowserFilterArg arg)
        {
            // Reads the grid's current row, so the voce list shows only entries belonging to the
            // balance chosen on that row.
            RigaAbbinamentoRiclassificazioneBilancio riga = Righe.CurrentItem as RigaAbbinamentoRiclassificazioneBilancio;
            arg.Filters.Add(new DataParameter("IdBilancio", "IdBilancio", "COGBilanciRighe", DataType.Int, Operator.Equal, riga.IdBilancio));
        }

        //--------------------------------------------------
        private void ContoAnaliticoCommessaDefault_BrowserFilter(BrowserFilterArg arg)
        {
            // Without validity-date management no filter is added. Otherwise ForceWherePattern
            // joins the two named parameters with OR, listing analytic accounts whose FineValidita
            // is after the application date or empty.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void CentroDiCostoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            // Economico accounts browse all cost centres; Patrimoniale and any other Natura see
            // only centres whose TipoRiparto is Entrambi.
            switch (Entity.Natura)
            {
                case NaturaConto.Patrimoniale:
                    arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
                    break;
                case NaturaConto.Economico:
                    break;
                default:
                    arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
                    break;
            }
        }

        private void CodSottoCDC_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts sub-centres to the entity's current default centre, with no table name on
            // the parameter.
            arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, Entity.CentroDiCostoDefault));
        }

        private void CodOperaioBudgetEconomici_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds a not-null and a not-empty condition on UtenteLogin, each under its own
            // parameter name because both target the same column.
            arg.Filters.Add(new DataParameter("UtenteLogin", "UtenteLogin", "PRDOperai", DataType.String, Operator.NotEqual, null));
            arg.Filters.Add(new DataParameter("UtenteLogin2", "UtenteLogin", "PRDOperai", DataType.String, Operator.NotEqual, ""));
        }
    }
}
