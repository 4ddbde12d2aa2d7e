/*
 * Keeps the ledger report form consistent with its entity. OnInit creates the report command and
 * sets up the lookup descriptors. OnDataLoaded works out every read-only state from the loaded
 * entity, and OnDataChanged reacts to each property change by clearing dependent values and
 * rerunning the same helpers. Accounts can be chosen in two ways that exclude each other: a typed
 * ContoDal/ContoAl bound locks the account tree, and any checked tree row locks CodConto.
 * OnBeforeAction collects the user's confirmations as messages, and OnAllowAction picks one of the
 * two preview paths from AbilitaConservazioneSostitutiva.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    public class SchedaContabileManager : UIManagerBase
    {
        #region Fields
        #endregion Fields

        #region Properties
        /// <summary>
        /// The as-cast yields null instead of throwing when mEntity is another type, and every
        /// method below dereferences Entity directly, so the loaded entity must be a
        /// SchedaContabileEntity.
        /// </summary>
        public SchedaContabileEntity Entity
        { get { return mEntity as SchedaContabileEntity; } }

        //References
        protected ReportCommand mServerCommand;
        #endregion Properties

        #region Construction

        public SchedaContabileManager()
        {
        }

        #endregion Construction

        #region Descriptors Properties

        /// <summary>
        /// These descriptors have protected setters and are dereferenced from OnInit onward, so
        /// each one has to be assigned before OnInit runs.
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor CodConto { get; protected set; }

        public CodeControlDescriptor CodDivisa { get; protected set; }

        public ChecklistControlDescriptor OpzioniReport { get; protected set; }

        public ChecklistControlDescriptor TipiMovimenti { get; protected set; }

        public ControlDescriptor DettaglioCliFor { get; protected set; }

        public ComboControlDescriptor TipoAnagraficaCD { get; protected set; }

        public ControlDescriptor DateCompetenza { get; protected set; }

        public ControlDescriptor DateRegistrazione { get; protected set; }

        public RadiolistControlDescriptor Ordinamento { get; protected set; }

        /// <summary>
        /// Tree of RigaPianoConti rows whose IsChecked changes arrive through OnDataSlaveChanged;
        /// it is read-only whenever either range bound holds text.
        /// </summary>
        public TreeViewControlDescriptor Albero { get; protected set; }

        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }
        #endregion

        #region Protected Methods

        public override void OnInit()
        {
            base.OnInit();

            // The command's AlbeTor is used by every later lookup (currency, fiscal year,
            // registry), so OnInit must run before any data change is handled.
            mServerCommand = CreateCommand<ReportCommand>();

            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            //Le ricerche di anagrafiche
            IdAnagrafica.ViewName = "AnagraficaClienti";
            // Starts locked on the customer view; OnDataLoaded replaces both the view name and the
            // lock according to TipoAnagrafica and DettaglioCliFor.
            IdAnagrafica.IsReadOnly = true;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto.ViewName = "PianoDeiContiSoloSottoconti";

            CodDivisa.ViewName = "Divise";
            CodDivisa.IsReadOnly = true;

            // The document-conservation option can only be edited when that module is licensed;
            // PreviewNew locks it again later.
            ConservazioneSostitutiva.IsReadOnly = !EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            //Se la scheda è gia stata selezionata impostati come read only
            CodConto.IsReadOnly = Entity.ContiSelezionati.Count != 0;

            // These helpers run on every load so that the control states follow the stored entity,
            // not the defaults set in OnInit.
            ImpostaViewNameAnagrafica();
            AbilitaDettaglioCliFor();
            ImpostaVisibilitaOpzioni();
            // When Infrannuale is stored as set, this also overwrites the ordering and all four
            // dates at load time, not just the locks.
            ImpostaInfrannuale();
            ImpostaVerificate();

            //La divisa è obbligatoria solo se InValuta è flaggato
            CodDivisa.IsReadOnly = !Entity.InValuta;

            // Runs last so the tree lock reflects the ContoDal/ContoAl values left after the
            // helpers above.
            GestisciAbilitazioneAlbero();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Entity.ImpostaDate recomputes the dates after the ordering changes, so a new
                // ordering can alter date values the user already entered.
                case "Ordinamento":
                    Entity.ImpostaDate();
                    break;
                case "TipoAnagrafica":
                    {
                        // A new registry type makes the previous party id meaningless, so the
                        // party, its name and the account range are cleared; PulisciConti also
                        // unlocks the tree again.
                        Entity.IdAnagrafica = 0;
                        Entity.RagioneSociale = string.Empty;

                        ImpostaViewNameAnagrafica();
                        AbilitaDettaglioCliFor();
                        ImpostaVerificate();
                        PulisciConti();
                    }
                    break;
                case "DettaglioCliFor":
                    {
                        Entity.IdAnagrafica = 0;
                        Entity.RagioneSociale = string.Empty;
                        // Resetting the type to Nessuna means that, once detail is switched on,
                        // AbilitaDettaglioCliFor unlocks TipoAnagraficaCD but keeps IdAnagrafica
                        // locked until a Cliente or Fornitore type is picked.
                        Entity.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                        AbilitaDettaglioCliFor();
                        ImpostaVerificate();
                        PulisciConti();
                    }
                    break;
                case "IdAnagrafica":
                    // OnDataChanged_IdAnagrafica may copy the party's account into both range
                    // bounds, so the tree lock is evaluated afterwards.
                    OnDataChanged_IdAnagrafica();
                    GestisciAbilitazioneAlbero();
                    break;
                case "InValuta":
                    if (Entity.InValuta)
                    {
                        //La divisa è obbligatoria solo se InValuta è flaggato
                        CodDivisa.IsReadOnly = false;
                    }
                    else
                    {
                        // Leaving foreign currency clears the stored currency as well as locking
                        // it, so a stale code cannot reach the report.
                        CodDivisa.IsReadOnly = true;
                        Entity.Divisa = string.Empty;
                    }
                    break;
                case "TipoSchedaRichiesta":
                    ImpostaVisibilitaOpzioni();
                    ImpostaVerificate();
                    // The control locks are updated before the entity applies its own option
                    // defaults for the new report type.
                    Entity.ImpostaOpzioniTipoSchedaRichiesta();
                    break;
                case "Divisa":
                    // The typed code is turned into a full currency object through the server
                    // command and handed to the entity.
                    Entity.SetDivisa(AlbeTorCommon.GetValuta(mServerCommand.AlbeTor, Entity.Divisa));
                    break;
                case "Infrannuale":
                    ImpostaInfrannuale();
                    break;
                case "SopprimiTutteLeContropartite":
                    // Turning off "suppress all" also turns off the opening/closing suppression,
                    // because the value is copied rather than only set to true.
                    Entity.SopprimiContropartitaAperturaChiusura = Entity.SopprimiTutteLeContropartite;
                    break;
                case "DataCompetenzaAl":
                    // This repeats the date part of ImpostaInfrannuale only; the ordering and the
                    // registration dates are already locked while Infrannuale is set. The fiscal
                    // year is looked up from the new end date before that date is changed.
                    if (Entity.Infrannuale)
                    {
                        //Su una scheda infrannuale il periodo di competenza
                        //deve partire sempre dall'inizio dell'esercizio:
                        Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaAl).DataInizio;
                        Entity.DataCompetenzaDal = Entity.DataInizioEsercizio;
                        Entity.DataCompetenzaAl = Common.DateUtility.UltimoGiornoMese(Entity.DataCompetenzaAl);
                    }
                    break;
                // Typing or clearing either range bound toggles the tree lock at once.
                case "ContoDal":
                case "ContoAl":
                    GestisciAbilitazioneAlbero();
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Only IsChecked edits matter here. The explicit cast throws InvalidCastException if
            // the slave item is not a RigaPianoConti.
            if (e.Property == "IsChecked")
                RunWithoutNotification(() => { RigaAlbero_CheckedChanged((RigaPianoConti)e.CurrentItem); });
        }

        /// <summary>
        /// Each declined confirmation adds an Error item to the returned list. For Preview both
        /// questions are asked even after the first is declined, so up to two items can come back.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList lMessageList = new MessageList();

            switch (action)
            {
                case "Preview":
                    if (Entity.InValuta &&
                        ClientCommand.ShowUserMessage(new TextItem("Stampando la scheda contabile con divisa diversa dalla divisa base non verranno inclusi i saldi temporanei.\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        lMessageList.Add(new MessageItem("Operazione interrotta dall'utente", MessageType.Error));
                    }

                    if (Entity.IncludiContiNonMovimentati &&
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione! Scegliendo di includere i conti non movimentati, l'elaborazione potrebbe richiedere alcuni minuti.\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        lMessageList.Add(new MessageItem("Operazione interrotta dall'utente", MessageType.Error));
                    }
                    break;
                // Only locks the conservation option; it adds no messages, so PreviewNew is never
                // refused here.
                case "PreviewNew":
                    {
                        //Essendo in questo momento asincrono, l'utente potrebbe essere abile ad effettuare operazioni
                        //verso la qualità commons. Chiudendo di forza la possibilità di abilitarli/disabilitarli
                        //risolviamo questo problema
                        ConservazioneSostitutiva.IsReadOnly = true;
                    }
                    break;
                // Export asks only about currency, not about including accounts without movements.
                case "Export":
                    if (Entity.InValuta &&
                       ClientCommand.ShowUserMessage(new TextItem("Stampando la scheda contabile con divisa diversa dalla divisa base non verranno inclusi i saldi temporanei.\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        lMessageList.Add(new MessageItem("Operazione interrotta dall'utente", MessageType.Error));
                    }
                    break;
            }

            return lMessageList;
        }

        /// <summary>
        /// PreviewNew and Conservation exclude each other: for any value of
        /// AbilitaConservazioneSostitutiva exactly one of them is allowed. All other actions use
        /// the base rule.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviewNew":
                    return !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;
                default:
                    return base.OnAllowAction(action);
            }
        }
        #region Utilities

        /// <summary>
        /// A valid party sets both range bounds to its single account only when no tree rows are
        /// checked. If tree rows are checked, even a valid party clears the range and the name, so
        /// a tree selection always wins over a party.
        /// </summary>
        private void OnDataChanged_IdAnagrafica()
        {
            //Qualunque cosa accada dobbiamo aggiornare la ragione sociale
            AnagraficaOperativa lAnagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(mServerCommand.AlbeTor, Entity.TipoAnagrafica, Entity.IdAnagrafica);
            if (lAnagraficaOperativa.IsValid && Entity.ContiSelezionati.Count == 0)
            {
                Entity.ContoDal = lAnagraficaOperativa.Conto;
                Entity.ContoAl = lAnagraficaOperativa.Conto;
                Entity.RagioneSociale = lAnagraficaOperativa.RagioneSociale;
            }
            else
            {
                PulisciConti();
                Entity.RagioneSociale = string.Empty;
            }
        }

        /// <summary>
        /// Clearing both bounds always unlocks the tree, because GestisciAbilitazioneAlbero then
        /// sees two blank strings.
        /// </summary>
        private void PulisciConti()
        {
            Entity.ContoDal = string.Empty;
            Entity.ContoAl = string.Empty;
            GestisciAbilitazioneAlbero();
        }

        private void GestisciAbilitazioneAlbero()
        {
            // Whitespace counts as empty: ContoDal "" and ContoAl "  " leave the tree editable,
            // while any non-blank bound locks it.
            Albero.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.ContoDal) || !string.IsNullOrWhiteSpace(Entity.ContoAl);
        }

        /// <summary>
        /// Children are updated first, then parents are set or cleared according to the clicked
        /// row's new state.
        /// </summary>
        private void RigaAlbero_CheckedChanged(RigaPianoConti riga)
        {
            UtilityContabilita.GestisciAlberoCheckFigli(riga, Entity.RigheConti);
            if (riga.IsChecked)
                UtilityContabilita.ImpostaAlberoCheckPadri(riga, Entity.RigheConti);
            else
                UtilityContabilita.RimuoviAlberoCheckPadri(riga, Entity.RigheConti);

            //Riempe il campo ContiSelezionati
            Entity.ContiSelezionati = new List<string>();
            // The list is replaced, not appended to, and is rebuilt from every checked row in
            // RigheConti, so it also picks up rows changed by the cascade, not only the clicked
            // one.
            foreach (RigaPianoConti lRiga in Entity.RigheConti.Where(a => a.IsChecked))
            {
                Entity.ContiSelezionati.Add(lRiga.Conto);
            }

            //Se la scheda è già stata selezionata impostati come read only (sul manager)
            CodConto.IsReadOnly = Entity.ContiSelezionati.Count != 0;
        }


        /// <summary>
        /// Clearing Infrannuale only unlocks the controls; the forced ordering and dates stay as
        /// they were set.
        /// </summary>
        private void ImpostaInfrannuale()
        {
            DateCompetenza.IsReadOnly = Entity.Infrannuale;
            DateRegistrazione.IsReadOnly = Entity.Infrannuale;
            Ordinamento.IsReadOnly = Entity.Infrannuale;

            if (Entity.Infrannuale)
            {
                Entity.Ordinamento = TipoOrdinamento.DataProtocolloNumerazione;
                // The fiscal year is taken from the current DataCompetenzaAl, so that date must
                // already hold a usable value when Infrannuale is turned on or loaded.
                Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaAl).DataInizio;
                Entity.DataCompetenzaDal = Entity.DataInizioEsercizio;
                Entity.DataCompetenzaAl = Common.DateUtility.UltimoGiornoMese(Entity.DataCompetenzaAl);

                //Impostiamo le date di registrazione dal al a nulle
                Entity.DataRegistrazioneDal = DBHelper.NullDateValue;
                Entity.DataRegistrazioneAl = DBHelper.NullDateValue;
            }
        }
        /// <summary>
        /// There is no default branch, so any other TipoAnagraficaOperativa value keeps the
        /// previous view name.
        /// </summary>
        private void ImpostaViewNameAnagrafica()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaOperativa.Nessuna:
                    IdAnagrafica.ViewName = "Anagrafiche";
                    break;
                case TipoAnagraficaOperativa.Cliente:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        /// <summary>
        /// With detail off, both the type and the party are locked. With detail on, the type is
        /// always editable and the party is editable only after a type other than Nessuna is
        /// chosen.
        /// </summary>
        private void AbilitaDettaglioCliFor()
        {
            if (Entity.DettaglioCliFor)
            {
                TipoAnagraficaCD.IsReadOnly = false;
                IdAnagrafica.IsReadOnly = Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna;
            }
            else
            {
                IdAnagrafica.IsReadOnly = true;
                TipoAnagraficaCD.IsReadOnly = true;
            }
        }

        /// <summary>
        /// ReadonlyValues lists the option keys the user cannot change; each Contains check keeps a
        /// key from being added twice or removed when absent. SopprimiContropartitaAperturaChiusura
        /// is editable only for SchedaContabile, UnContoPerPagina is locked only for RegistroCassa,
        /// and SopprimiTutteLeContropartite is editable only for BilancioVerifica.
        /// </summary>
        private void ImpostaVisibilitaOpzioni()
        {
            if (Entity.TipoSchedaRichiesta == TipoSchedaContabile.SchedaContabile)
            {
                if (OpzioniReport.ReadonlyValues.Contains("SopprimiContropartitaAperturaChiusura"))
                    OpzioniReport.ReadonlyValues.Remove("SopprimiContropartitaAperturaChiusura");
            }
            else
            {
                if (!OpzioniReport.ReadonlyValues.Contains("SopprimiContropartitaAperturaChiusura"))
                    OpzioniReport.ReadonlyValues.Add("SopprimiContropartitaAperturaChiusura");
            }

            if (Entity.TipoSchedaRichiesta != TipoSchedaContabile.RegistroCassa)
            {
                //Tolglie l'opzione readonly e la spunta
                if (OpzioniReport.ReadonlyValues.Contains("UnContoPerPagina"))
                    OpzioniReport.ReadonlyValues.Remove("UnContoPerPagina");
            }
            else
            {
                //Aggiunge l'opzione in readonly e la rende visibile
                if (!OpzioniReport.ReadonlyValues.Contains("UnContoPerPagina"))
                    OpzioniReport.ReadonlyValues.Add("UnContoPerPagina");
            }

            if (Entity.TipoSchedaRichiesta == TipoSchedaContabile.BilancioVerifica)
            {
                //Tolglie l'opzione readonly e la spunta
                if (OpzioniReport.ReadonlyValues.Contains("SopprimiTutteLeContropartite"))
                    OpzioniReport.ReadonlyValues.Remove("SopprimiTutteLeContropartite");
            }
            else
            {
                //Aggiunge l'opzione in readonly e la rende visibile
                if (!OpzioniReport.ReadonlyValues.Contains("SopprimiTutteLeContropartite"))
                    OpzioniReport.ReadonlyValues.Add("SopprimiTutteLeContropartite");
            }

            // The hidden list is emptied on every call, so the provisional-entry option reappears
            // or disappears according to the license each time.
            TipiMovimenti.HiddenValues.Clear();
            //Se non è disponibile il modulo delle prime note provvisorie, nascondi l'opzione per non visualizzare i movimenti provvisori
            if (!LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
                TipiMovimenti.HiddenValues.Add("PrimeNoteProvvisorie");
        }

        /// <summary>
        /// EscludiVerificate is editable only when no registry type is chosen and the report is not
        /// RegistroCassa. In every other case it is forced to false before being locked, so a
        /// hidden true value cannot survive.
        /// </summary>
        private void ImpostaVerificate()
        {
            if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna && Entity.TipoSchedaRichiesta != TipoSchedaContabile.RegistroCassa)
            {
                if (OpzioniReport.ReadonlyValues.Contains("EscludiVerificate"))
                    OpzioniReport.ReadonlyValues.Remove("EscludiVerificate");
            }
            else
            {
                Entity.EscludiVerificate = false;
                if (!OpzioniReport.ReadonlyValues.Contains("EscludiVerificate"))
                    OpzioniReport.ReadonlyValues.Add("EscludiVerificate");
            }
        }
        #endregion Utilities
        #endregion Protected Methods
    }
}
