/*
 * Runs a bank reconciliation screen that matches bank statement rows with bank ledger rows, with
 * bills (effetti), or with prime note built by an automatic server-side reconciliation. The user
 * first picks a mode: OnAction stores it in Entity.TipoOperazione, and Refresh then sends the
 * entity to the server action for that mode. Selection handlers keep the link fields, states and
 * on-screen residual amounts of linked rows consistent while the user edits. Save sends the entity
 * to the save action for the current mode. Two flags decide which actions OnAllowAction offers: a
 * refresh locks the mode switches, and Save, Cancel or Clean release them. For each action the
 * order is OnBeforeAction validation, then OnAction, then OnAfterAction, which shows and hides
 * containers and returns the screen to the statement mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Scadenziario;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Screen manager whose grids all read from the shared RiconciliazioneEstrattiContoBancaEntity;
    /// handlers change that entity's collections in place or replace its filtered lists, and server
    /// actions receive the whole entity.
    /// </summary>
    public class RiconciliazioneEstrattiContoBancaManager : UIManagerBase
    {
        #region Protected member

        /// <summary>
        /// Server command da utilizzare per richiesta elaborazione al server
        /// </summary>
        protected ActionViewCommand mServerCommand;

        /// <summary>
        /// Gates RiconciliaBanca, EstrattoConto and RiconciliaEffetti. It is true after data load,
        /// Cancel, Clean and Save, and false after any Refresh, so the mode cannot change while
        /// refreshed data is pending.
        /// </summary>
        private bool mAzioniConsentite;
        /// <summary>
        /// Sole gate for RiconciliaAutomaticamente. It is set true only by a Refresh in
        /// EstrattoConto mode and cleared by Cancel, Clean and Save, so automatic reconciliation
        /// needs loaded statement rows first.
        /// </summary>
        private bool mAzRiconciliaAutomaticamente;
        #endregion

        /// <summary>
        /// Ledger grid; moving its current row rebuilds RigheEstrattoContoBancaFiltered around that
        /// row.
        /// </summary>
        public ListViewControlDescriptor RigheSchedaContabileBanca { get; protected set; }
        /// <summary>
        /// Statement grid; moving its current row rebuilds RigheEffettiFiltered around that row,
        /// and its current row is the link target when effetti are ticked.
        /// </summary>
        public ListViewControlDescriptor RigheEstrattoContoBanca { get; protected set; }
        public ListViewControlDescriptor RigheEffetti { get; protected set; }
        public CodeControlDescriptor CodProprieta { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor CausaleContabile { get; protected set; }
        public ComboControlDescriptor Stato { get; protected set; }
        public DateControlDescriptor DataRegistrazione { get; protected set; }
        /// <summary>
        /// Head rows (TestaPrimaNotaDaContabilizzare) of the automatic reconciliation; their
        /// Scostamento and Incompleta are recomputed from the slave rows sharing their IdPrimaNota.
        /// </summary>
        public GridControlDescriptor RigheRiconcMaster { get; protected set; }
        public CodeControlDescriptor RigheRiconcMaster_CausaleContabile { get; protected set; }
        public CodeControlDescriptor RigheRiconcMaster_Proprieta { get; protected set; }
        public CodeControlDescriptor RigheRiconcMaster_Sezionale { get; protected set; }
        /// <summary>
        /// Detail rows (RigaContabilePrimeNoteDaContabilizzare) of the automatic reconciliation;
        /// edits here update amounts, accounts, scadenze and head totals.
        /// </summary>
        public GridControlDescriptor RigheRiconcSlave { get; protected set; }
        /// <summary>
        /// Account lookup on the slave grid, shared by every row, so its view and mask are reset to
        /// the current row's TipoAnagrafica each time that row changes.
        /// </summary>
        public CodeControlDescriptor RigheRiconcSlave_InfoConto { get; protected set; }

        /// <summary>
        /// Typed access to the base mEntity; the cast throws InvalidCastException if the base
        /// entity is of another type.
        /// </summary>
        protected new RiconciliazioneEstrattiContoBancaEntity Entity
        {
            get
            {
                return (RiconciliazioneEstrattiContoBancaEntity)this.mEntity;
            }
        }

        #region IUIManager Members

        /// <summary>
        /// Inizializzazione dell'oggetto manager, gestisce la costruzione e l'inizializzazione dei control descriptor e dei rispettivi eventi
        /// </summary>
        public override void OnInit()
        {
            //Command per server elaborazione
            this.mServerCommand = CreateCommand<ActionViewCommand>();

            //Eventi sulle griglie
            RigheEstrattoContoBanca.CurrentPositionChanged = this.RigheEstrattoContoBanca_CurrentPositionChanged;
            // The two position handlers keep the filtered child lists in step with the parent
            // grid's current row; without them the filtered grids would keep showing the previous
            // row's candidates.
            RigheSchedaContabileBanca.CurrentPositionChanged = this.RigheSchedaContabileBanca_CurrentPositionChanged;

            // impostazioni modifica movimento
            this.CodProprieta.ViewName = "ProprietaPrimeNoteCont";
            // The header lookups (property, sezionale, causale) each get a view plus a filter
            // callback that runs when the browser opens, so filters read the entity's values at
            // that moment.
            this.CodProprieta.BrowserFilter = this.Proprieta_BrowserFilter;

            this.Sezionale.ViewName = "SezionaliContabili";
            this.Sezionale.BrowserFilter = this.Sezionale_BrowserFilter;

            this.CausaleContabile.ViewName = "CausaliContabili";
            this.CausaleContabile.BrowserFilter = this.CausaleContabile_BrowserFilter;

            // Hides three values of the Stato combo so they cannot be chosen from the header.
            this.Stato.HiddenValues.Add(6);
            this.Stato.HiddenValues.Add(7);
            this.Stato.HiddenValues.Add(4);

            // Wires the automatic-reconciliation grids here, so their handlers are in place before
            // any data is loaded.
            this.GestioneControlDescriptorRiconciliazioneAutomatica();
        }

        /// <summary>
        /// Master rows reuse the header's causale and property filters, but the sezionale filter
        /// reads the current master row's own esercizio instead of the header's. Slave rows get an
        /// edit guard, a delete recalculation and a position handler that switches the account
        /// lookup.
        /// </summary>
        private void GestioneControlDescriptorRiconciliazioneAutomatica()
        {
            // Heads cannot be added by hand, so every master row comes from the entity as loaded
            // or from the server.
            this.RigheRiconcMaster.AllowAddNew = false;
            this.RigheRiconcMaster_CausaleContabile.ViewName = "CausaliContabili";
            this.RigheRiconcMaster_CausaleContabile.BrowserFilter = this.CausaleContabile_BrowserFilter;

            this.RigheRiconcMaster_Proprieta.ViewName = "ProprietaPrimeNoteCont";
            this.RigheRiconcMaster_Proprieta.BrowserFilter = this.Proprieta_BrowserFilter;

            this.RigheRiconcMaster_Sezionale.ViewName = "SezionaliContabili";
            this.RigheRiconcMaster_Sezionale.BrowserFilter = this.SezionaleRiga_BrowserFilter;

            // Runs before each cell edit and can cancel it with a message; see
            // RigheRiconcSlave_BeforeDataEdit for the blocked cases.
            this.RigheRiconcSlave.BeforeDataEdit = this.RigheRiconcSlave_BeforeDataEdit;
            this.RigheRiconcSlave.AfterDelete = this.RigheRiconcSlave_AfterDelete;
            this.RigheRiconcSlave.CurrentPositionChanged = this.RigheRiconcSlave_CurrentPositionChanged;
            // BrowserStart decides how typed text is used when the lookup opens, while
            // BrowserFilter narrows the rows it shows.
            this.RigheRiconcSlave_InfoConto.BrowserStart = this.RigheRiconcSlave_InfoConto_BrowserStart;
            this.RigheRiconcSlave_InfoConto.BrowserFilter = this.RigheRiconcSlave_InfoConto_BrowserFilter;
            this.RigheRiconcSlave_InfoConto.ViewName = "InfoConto";
        }

        /// <summary>
        /// Builds the filter for the slave account lookup from the current row. TipoCliFor must
        /// equal the row's TipoAnagrafica. A Nessuna row sees only entries with IdAnagrafica 0
        /// (plain accounts), any other type only entries with a nonzero IdAnagrafica. With validity
        /// dates enabled and the row's head found, accounts must also end on or after the head's
        /// registration date, or have no end date.
        /// </summary>
        private void RigheRiconcSlave_InfoConto_BrowserFilter(BrowserFilterArg arg)
        {
            RigaContabilePrimeNoteDaContabilizzare riga = this.RigheRiconcSlave.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;

            //filtro per soggetto
            arg.Filters.ForceWherePattern = "TipoCliFor AND IdAnagrafica";
            // The TipoAnagrafica enum value is passed as its int, matching the TipoCliFor column.
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, (int)riga.TipoAnagrafica));
            if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, 0));
            }
            else
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.NotEqual, 0));
            }

            if (this.Entity.AbilitaGestioneDateValidita)
            {
                // The head is found by IdPrimaNota among master rows; when none matches, the
                // validity clause is skipped and accounts are not filtered by date.
                TestaPrimaNotaDaContabilizzare testa = this.Entity.RigheRiconciliazionePrimeNote.Master.FirstOrDefault(a => a.IdPrimaNota == riga.IdPrimaNota);

                if (testa != null)
                {
                    //filtro sulla validità del conto
                    if (string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern) == false)
                        arg.Filters.ForceWherePattern += " AND ";

                    // Two parameters on the same FineValidita column are ORed by the pattern: for
                    // a head registered on date D, an account ending after D or with no end
                    // passes, and one ending before D does not.
                    arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla) ";
                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, testa.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
                }
            }
        }

        /// <summary>
        /// With no current slave row the argument is left unchanged. Otherwise plain account rows
        /// follow the account-mask logic and customer or supplier rows follow the id logic.
        /// </summary>
        private void RigheRiconcSlave_InfoConto_BrowserStart(BrowserStartArg arg)
        {
            RigaContabilePrimeNoteDaContabilizzare riga = this.RigheRiconcSlave.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
            if (riga == null)
            {
                return;
            }
            if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
            {
                this.BrowserStartInfoConto(arg);
            }
            else
            {
                this.BrowserStartInfoContoAnagrafiche(arg);
            }
        }

        /// <summary>
        /// For customer or supplier lookups, empty text gives BSKNextKey. Text that parses as an
        /// int, such as "123", gives BSKActualKey so it is used as the key itself. Any other text,
        /// such as "AB", gives BSKNextKey.
        /// </summary>
        private void BrowserStartInfoContoAnagrafiche(BrowserStartArg arg)
        {
            string valDigitato = arg.CurrentText;
            if (string.IsNullOrWhiteSpace(valDigitato))
            {
                arg.Key = (short)BrowserStartKeyEnum.BSKNextKey;
                return;
            }
            else
            {
                // The parsed value is not used; only whether TryParse succeeds matters.
                int idAnagraficaColl = 0;
                if (int.TryParse(valDigitato, out idAnagraficaColl))
                {
                    arg.Key = (short)BrowserStartKeyEnum.BSKActualKey;
                }
                else
                {
                    arg.Key = (short)BrowserStartKeyEnum.BSKNextKey;
                }
                return;
            }
        }

        /// <summary>
        /// Chooses the search mode for a plain account code by checking the typed text against the
        /// start of the user's account mask. Empty text gives a wildcard search.
        /// </summary>
        private void BrowserStartInfoConto(BrowserStartArg arg)
        {
            try
            {
                string valDigitato = arg.CurrentText;
                if (string.IsNullOrWhiteSpace(valDigitato))
                {
                    arg.Key = (short)BrowserStartKeyEnum.BSKKeyWithWildCards;
                }
                else
                {
                    // The mask comes from the current user's context, so the accepted shape of a
                    // code follows the user's settings.
                    string mask = CurrentUserContext.MaskConto(UserContext.Current);

                    // In MaskedTextProvider masks '.' is a culture-dependent decimal placeholder.
                    // Both sides swap it for 'p', which the provider treats as a literal that must
                    // match itself, so a dot in the code is compared literally.
                    mask = mask.Replace(".", "p");
                    valDigitato = valDigitato.Replace(".", "p");

                    // Text longer than the whole mask cannot be a code prefix, so the lookup falls
                    // back to BSKNextKey.
                    if (valDigitato.Length > mask.Length)
                    {
                        arg.Key = (short)BrowserStartKeyEnum.BSKNextKey;
                    }
                    else
                    {
                        // Only the mask prefix as long as the text is checked, so partial codes
                        // qualify: with a mask like "00.000", "12." becomes "12p" against "00p"
                        // and passes (wildcards), while "1A" against "00" fails (next key).
                        System.ComponentModel.MaskedTextProvider mP = new MaskedTextProvider(mask.Substring(0, valDigitato.Length));
                        if (mP.VerifyString(valDigitato))
                        {
                            arg.Key = (short)BrowserStartKeyEnum.BSKKeyWithWildCards;
                        }
                        else
                        {
                            arg.Key = (short)BrowserStartKeyEnum.BSKNextKey;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Records the argument, the mask and the typed text as debug data on the
                // exception; the bare throw then rethrows it with its original stack trace.
                StringBuilder infoError = new StringBuilder();
                infoError.AppendLine("argc " + ((arg == null) ? "= null" : "!= null"));
                infoError.AppendLine("mask " + ((Common.CurrentUserContext.MaskConto(UserContext.Current) == null) ? "= null" : @Common.CurrentUserContext.MaskConto(UserContext.Current)));
                infoError.AppendLine("valDigitato " + ((arg.CurrentText == null) ? "= null" : arg.CurrentText));

                ex.AddDebugData(infoError.ToString());

                throw;

            }
        }

        /// <summary>
        /// Re-applies the account lookup settings whenever the slave grid's current row changes.
        /// </summary>
        private void RigheRiconcSlave_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var riga = arg.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
            this.ImpostaTipoAnagrafica(riga);
        }

        /// <summary>
        /// After a slave row is deleted, its head's Scostamento becomes dare minus avere over the
        /// remaining rows with the same IdPrimaNota; for example 100 against 80 gives 20.
        /// Incompleta becomes true while any of those rows has an empty CodiceConto.
        /// </summary>
        private void RigheRiconcSlave_AfterDelete(AfterDeleteArg obj)
        {
            RigaContabilePrimeNoteDaContabilizzare riga = obj.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
            if (riga != null)
            {
                TestaPrimaNotaDaContabilizzare testa = this.Entity.RigheRiconciliazionePrimeNote.Master.FirstOrDefault(a => a.IdPrimaNota == riga.IdPrimaNota);

                //aggiorno lo scostamento e lo stato incompleto
                testa.Scostamento = this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota).Sum(a => a.ImportoDareVB) - this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota).Sum(a => a.ImportoAvereVB);
                testa.Incompleta = this.Entity.RigheRiconciliazionePrimeNote.Slave.Count(a => a.IdPrimaNota == riga.IdPrimaNota && string.IsNullOrEmpty(a.CodiceConto)) != 0;
            }
        }

        /// <summary>
        /// Keeps each slave row on one side. Dare cannot be edited while Avere is nonzero, and the
        /// reverse. The account cannot change once a scadenza is linked (IdScadenza not 0). The
        /// type cannot change once an account code or anagrafica is set. Other properties are not
        /// checked.
        /// </summary>
        private void RigheRiconcSlave_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaContabilePrimeNoteDaContabilizzare riga = arg.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
            switch (arg.Property)
            {
                case "ImportoDareVB": //gestione dare avere
                    if (riga.ImportoAvereVB != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile inserire importo in Dare: eliminare prima quello in Avere", -1);
                    }
                    break;
                case "ImportoAvereVB": //gestione dare avere
                    if (riga.ImportoDareVB != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile inserire importo in Avere: eliminare prima quello in Dare", -1);
                    }
                    break;

                case "InfoConto":
                    if (riga.IdScadenza != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il conto della riga: esiste una scadenza collegata", -1);
                    }
                    break;
                case "TipoAnagrafica":
                    if (!string.IsNullOrWhiteSpace(riga.CodiceConto) || riga.IdAnagrafica != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare la tipologia della riga se è già stato inserito il codice conto", -1);
                    }
                    break;
            }
        }

        /// <summary>
        /// A null or empty link string is set to string.Empty so the Split in
        /// AggiornaGrigliaRigheEstrattoFiltered has a string to work on.
        /// </summary>
        private void RigheSchedaContabileBanca_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaSchedaContabileBanca riga = arg.CurrentItem as RigaSchedaContabileBanca;
            if (riga != null && string.IsNullOrEmpty(riga.RigheEstrattoCollegate))
            {
                riga.RigheEstrattoCollegate = string.Empty;
            }

            if (riga != null && this.Entity.RigheEstrattoContoBanca != null)
            {
                this.AggiornaGrigliaRigheEstrattoFiltered(riga);
            }
        }

        /// <summary>
        /// Rebuilds the statement candidates for a ledger row. RigheEstrattoCollegate holds NrRiga
        /// values each followed by ';', e.g. "3;7;", which splits into "3", "7" and "". A statement
        /// row is kept when it is selected, appears in that list and is ParzialmenteRiconciliata or
        /// SbilanciataRiconciliata. It is also kept when it is unselected, is NonRiconciliata or
        /// Sbilanciata, and has an amount on the same side as the ledger row. The trailing "" never
        /// equals a number.
        /// </summary>
        private void AggiornaGrigliaRigheEstrattoFiltered(RigaSchedaContabileBanca riga)
        {
            string[] righeEstrattoCollegateSplit = riga.RigheEstrattoCollegate.Split(';');
            // A new ObservableList replaces RigheEstrattoContoBancaFiltered each time instead of
            // editing the old one.
            Entity.RigheEstrattoContoBancaFiltered = new ObservableList<RigaEstrattoContoBanca>
                        (Entity.RigheEstrattoContoBanca
                        .Where(r => ((r.IsSelected == TempTableColumnIsSelected.Selected && righeEstrattoCollegateSplit.Where(s => s.Equals(r.NrRiga.ToString())).Count() != 0) && (r.Stato == StatoRigaEstratto.ParzialmenteRiconciliata || r.Stato == StatoRigaEstratto.SbilanciataRiconciliata))
                        || (r.IsSelected == TempTableColumnIsSelected.Unselected &&
                        ((riga.ImportoDareVB != 0 && r.ImportoDare != 0) ||
                        (riga.ImportoAvereVB != 0 && r.ImportoAvere != 0)) &&
                        (r.Stato == StatoRigaEstratto.NonRiconciliata || r.Stato == StatoRigaEstratto.Sbilanciata))));
        }

        /// <summary>
        /// Effetti candidates are rebuilt only once RigheEffettiTotale has been loaded by an
        /// effetti refresh.
        /// </summary>
        private void RigheEstrattoContoBanca_CurrentPositionChanged(CurrentPositionArg obj)
        {
            RigaEstrattoContoBanca bancaRiga = obj.CurrentItem as RigaEstrattoContoBanca;
            if (bancaRiga != null && this.Entity.RigheEffettiTotale != null)
            {
                this.AggiornaGrigliaRigheEffettiFiltered(bancaRiga);
            }
        }

        /// <summary>
        /// Inizializzazione dell'oggetto manager eseguita dopo il caricamento dei dati
        /// <br/>Utilizzato per esempio per posizionarsi su tab che in fase di OnInit sono state disabilitate dal manager di base
        /// </summary>
        protected override void OnDataLoaded()
        {
            // After the base load, only the containers other than Banca, Effetti and
            // RiconcAutomatica stay visible, and the mode switches are enabled.
            base.OnDataLoaded();

            this.DynamicContainers.HiddenContainers.Add("Banca");
            this.DynamicContainers.HiddenContainers.Add("Effetti");
            this.DynamicContainers.HiddenContainers.Add("RiconcAutomatica");
            this.mAzioniConsentite = true;

            // With ForzaDataRegDaRigaEstratto set, the header date is locked and set to the null
            // date value; OnDataChanged applies the same rule when the flag changes later.
            if (this.Entity.ForzaDataRegDaRigaEstratto == true)
            {
                DataRegistrazione.IsReadOnly = true;
                this.Entity.DataRegistrazione = DBHelper.NullDateValue;
            }
        }

        /// <summary>
        /// Controlla se l'azione è disponibile per l'utente
        /// </summary>
        /// <param name="action">Azione da controllare</param>
        /// <returns>True, se l'azione è consentita</returns>
        protected override bool OnAllowAction(string action)
        {
            // The result of this first base call is not used. Listed actions return their own
            // answer, and unlisted ones get the base answer from the call at the end.
            base.OnAllowAction(action);
            switch (action)
            {
                case "RiconciliaBanca":
                case "EstrattoConto":
                    return this.mAzioniConsentite;

                case "RiconciliaEffetti":
                    // Reconciling effetti also needs the Effetti module licence.
                    return this.mAzioniConsentite && LicenseHelper.IsEnabled(ModuliGestionali.Effetti);

                case "RiconciliaAutomaticamente":
                    return this.mAzRiconciliaAutomaticamente;

                case "CMApriPrimaNota":
                    // Opening the prima nota needs a current statement row that is reconciled in
                    // some way (state not NonRiconciliata).
                    RigaEstrattoContoBanca riga = (RigaEstrattoContoBanca)this.RigheEstrattoContoBanca.CurrentItem;
                    return riga != null && riga.Stato != StatoRigaEstratto.NonRiconciliata;

                // Escludi and Includi are offered in turn depending on SoloEsclusi, so only one of
                // them is available at a time.
                case "CMEscludi":
                    return !this.Entity.SoloEsclusi;

                case "CMIncludi":
                    return this.Entity.SoloEsclusi;

                case "CMApriScadenze":
                    // Opening scadenze needs a current slave row flagged GeneraScadenze, with
                    // either no linked scadenza or a linked Apertura; CMChiudiScadenze below is
                    // the same check for a Chiusura.
                    RigaContabilePrimeNoteDaContabilizzare currentRow = this.RigheRiconcSlave.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
                    return currentRow != null && currentRow.GeneraScadenze == true
                        && (currentRow.IdScadenza == 0 || currentRow.TipoScadenzaCollegata == TipoRata.Apertura);

                case "CMChiudiScadenze":
                    RigaContabilePrimeNoteDaContabilizzare rigaCorrente = RigheRiconcSlave.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
                    return rigaCorrente != null && rigaCorrente.GeneraScadenze == true
                        && (rigaCorrente.IdScadenza == 0 || rigaCorrente.TipoScadenzaCollegata == TipoRata.Chiusura);

                case "CMEliminaRiconciliazione":
                    // Offered only while at least one selected statement row is reconciled and not
                    // already marked EliminaRiconciliazione.
                    return this.Entity.RigheEstrattoContoBanca.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected && r.Stato != StatoRigaEstratto.NonRiconciliata && r.Stato != StatoRigaEstratto.EliminaRiconciliazione).Count() != 0;
            }

            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Controlla la validazione prima di un azione (es. prima del Save verifica se i dati inseriti nei control descriptor non sono incoerenti)
        /// </summary>
        /// <param name="action">Azione da controllare</param>
        /// <returns>Collezione di messaggi di validazione</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // The base result is not used, so validation here starts from an empty MessageList.
            base.OnBeforeAction(action);

            MessageList messageList = new MessageList();

            //Controlli in caso di save        
            switch (action)
            {
                // Only EstrattoConto and RiconcAutomatica saves are checked here; the bank and
                // effetti modes save without a client-side check.
                case "Save":

                    switch (this.Entity.TipoOperazione)
                    {
                        case TipoOperazioneRiconciliazione.EstrattoConto:
                            CheckEstrattoConto(messageList);
                            return messageList;

                        case TipoOperazioneRiconciliazione.RiconcAutomatica:
                            CheckRiconcAutomatica(messageList);
                            break;
                    }
                    break;

                case "RiconciliaAutomaticamente":
                    // Automatic reconciliation needs at least one selected statement row that is
                    // neither RiconciliataTotalmente nor excluded; with no statement list loaded
                    // no message is added.
                    if (Entity.RigheEstrattoContoBanca != null
                        && Entity.RigheEstrattoContoBanca.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected && r.Stato != StatoRigaEstratto.RiconciliataTotalmente && r.Esclusa != true).Count() <= 0)
                    {
                        messageList.Add(new MessageItem("Selezionare almeno una riga di estratto conto con stato diverso da Riconciliata Totalmente ed Esclusa", -1, MessageType.Error));
                    }

                    break;

                case "CMEliminaRiconciliazione":
                    // Removing a reconciliation needs a selection; OnAllowAction already required
                    // a reconciled one.
                    if (this.Entity.RigheEstrattoContoBanca.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected).Count() <= 0)
                    {
                        messageList.Add(new MessageItem("Selezionare almeno una riga.", -1, MessageType.Error));
                    }
                    break;

            }

            return messageList;
        }

        /// <summary>
        /// Gestisce l'esecuzione del codice di base tramite Framework dopo l'evento di un azione
        /// </summary>
        /// <param name="action">Azione eseguita</param>
        protected override void OnAfterAction(string action)
        {
            // Runs after the action and decides which containers stay visible. Show brings the
            // named container forward once the hidden set has been rebuilt.
            base.OnAfterAction(action);

            switch (action)
            {
                // After a save, cancel, clean or return to the statement, the screen goes back to
                // the Righe container with the automatic view hidden. The mode resets to
                // EstrattoConto and the statement, ledger and effetti lists are emptied.
                case "EstrattoConto":
                case "Cancel":
                case "Clean":
                case "Save":
                    this.AttivaSchedaRighe();
                    this.DynamicContainers.HiddenContainers.Add("RiconcAutomatica");
                    this.Entity.TipoOperazione = TipoOperazioneRiconciliazione.EstrattoConto;
                    this.SvuotaGriglie();
                    break;

                case "RiconciliaBanca":
                    // All containers are unhidden first, then RiconcAutomatica, Righe and Effetti
                    // are hidden again, so Banca is left visible.
                    this.DynamicContainers.HiddenContainers.Clear();
                    this.DynamicContainers.HiddenContainers.Remove("Banca");
                    this.DynamicContainers.HiddenContainers.Add("RiconcAutomatica");
                    this.DynamicContainers.HiddenContainers.Add("Righe");
                    this.DynamicContainers.HiddenContainers.Add("Effetti");
                    this.DynamicContainers.Show("Banca");
                    break;

                case "RiconciliaEffetti":
                    // Same rebuild as for RiconciliaBanca, but Banca is hidden and Effetti is left
                    // visible.
                    this.DynamicContainers.HiddenContainers.Clear();
                    this.DynamicContainers.HiddenContainers.Remove("Effetti");
                    this.DynamicContainers.HiddenContainers.Add("RiconcAutomatica");
                    this.DynamicContainers.HiddenContainers.Add("Righe");
                    this.DynamicContainers.HiddenContainers.Add("Banca");
                    this.DynamicContainers.Show("Banca");
                    break;

                case "RiconciliaAutomaticamente":
                    // AttivaSchedaRighe hides Banca and Effetti, so Righe and RiconcAutomatica
                    // stay visible, and the automatic view is brought forward.
                    this.DynamicContainers.HiddenContainers.Clear();
                    this.DynamicContainers.HiddenContainers.Remove("RiconcAutomatica");
                    this.AttivaSchedaRighe();
                    this.DynamicContainers.Show("RiconcAutomatica");
                    break;

            }

        }

        /// <summary>
        /// Controllo da eseguire dopo il metodo OnAction
        /// </summary>
        /// <param name="action">Azione da eseguire</param>
        protected override void OnAction(string action)
        {
            // The mode actions only record TipoOperazione here; the data is fetched later by
            // Refresh, which dispatches on that value. Only RiconciliaAutomaticamente calls the
            // server straight away.
            switch (action)
            {
                case "Refresh":
                    this.OnAction_Refresh();
                    break;

                case "RiconciliaBanca":
                    this.Entity.TipoOperazione = TipoOperazioneRiconciliazione.RiconciliazioneBanca;
                    break;

                case "RiconciliaEffetti":
                    this.Entity.TipoOperazione = TipoOperazioneRiconciliazione.Effetti;
                    break;

                case "EstrattoConto":
                    this.Entity.TipoOperazione = TipoOperazioneRiconciliazione.EstrattoConto;
                    break;

                case "RiconciliaAutomaticamente":
                    this.Entity.TipoOperazione = TipoOperazioneRiconciliazione.RiconcAutomatica;
                    // The whole entity is sent to the server action, which works on the statement
                    // rows selected in it.
                    this.mServerCommand.ExecuteAction("RiconciliaAutomaticamente", this.Entity);
                    break;

                case "Save":
                    this.OnAction_Save();
                    break;

                case "Cancel":
                case "Clean":
                    // Cancel and Clean release the mode switches and withdraw automatic
                    // reconciliation until the next statement refresh.
                    this.mAzioniConsentite = true;
                    this.mAzRiconciliaAutomaticamente = false;
                    break;

                case "CMApriPrimaNota":
                    this.OnAction_CMApriPrimaNota();
                    break;

                case "CMApriDistintaEffetti":
                    this.OnAction_CMApriDistintaEffetti();
                    break;

                case "CMEliminaRiconciliazione":
                    this.OnAction_CMEliminaRiconciliazione();
                    break;

                case "CMApriPrimaNota_SCB":
                    this.OnAction_CMApriPrimaNota_SCB();
                    break;

                case "CMEscludi":
                    this.OnAction_CMEscludi();
                    break;

                case "CMIncludi":
                    this.OnAction_CMIncludi();
                    break;

                case "CMChiudiScadenze":
                    this.EseguiChiudiScadenze();
                    break;

                case "CMApriScadenze":
                    this.EseguiApriScadenze();
                    break;
            }
        }

        /// <summary>
        /// Opens the apertura scadenze dialog for the current slave row. Its head is found by
        /// IdPrimaNota and the parameters carry the current cambio. A null result (dialog closed)
        /// leaves everything unchanged.
        /// </summary>
        private void EseguiApriScadenze()
        {
            RigaContabilePrimeNoteDaContabilizzare riga = this.RigheRiconcSlave.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;

            TestaPrimaNotaDaContabilizzare testa = this.Entity.RigheRiconciliazionePrimeNote.Master.FirstOrDefault(a => a.IdPrimaNota == riga.IdPrimaNota);

            Cambio cambioEdi = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor);
            ParametriScadenzeApertura parametri = this.Entity.GeneraParametriScadenzeApertura(riga, testa, cambioEdi);

            AperturaScadenzeOutput result = this.ClientCommand.ShowModal<AperturaScadenzeOutput>("ScadenzeAperture", null, null, parametri);
            if (result != null)
            {
                if (result.ScadenzeEDI.Aperture.Count == 0)
                {
                    // Entries are matched by IdScadenza, or by the negated IdRiga when the row has
                    // no scadenza yet; row 4, for example, uses -4. An empty result therefore
                    // removes the row's aperture and unlinks it.
                    RimuoviScadenze(testa.ScadenzeApertura, (riga.IdScadenza == 0 ? -riga.IdRiga : riga.IdScadenza));
                    riga.IdScadenza = 0;
                }
                else
                {
                    this.Entity.SetScadenze(result.ScadenzeEDI, riga, testa);
                }

                // Incompleta is recomputed from the head's rows after the dialog, since the row
                // set or its accounts may have changed.
                testa.Incompleta = this.Entity.RigheRiconciliazionePrimeNote.Slave.Count(a => a.IdPrimaNota == riga.IdPrimaNota && string.IsNullOrEmpty(a.CodiceConto)) != 0;
            }
        }

        /// <summary>
        /// Opens the closing dialog for the current slave row, then turns the result into
        /// accounting rows. It sets the row amount, adds withholding, contribution and split
        /// payment rows, numbers the new rows and recomputes the head totals.
        /// </summary>
        private void EseguiChiudiScadenze()
        {
            ChiusuraScadenzeOutput result = null;

            RigaContabilePrimeNoteDaContabilizzare riga = this.RigheRiconcSlave.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;

            TestaPrimaNotaDaContabilizzare testa = this.Entity.RigheRiconciliazionePrimeNote.Master.FirstOrDefault(a => a.IdPrimaNota == riga.IdPrimaNota);

            ParametriScadenzeChiusura parametri = GeneraParametriScadenzeChiusura(riga, testa);

            // Supplier rows use the ScadenzeChiusure view; every other type uses
            // ScadenzeChiusureClienti.
            if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                result = this.ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusure", null, null, parametri);
            }
            else
            {
                result = this.ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusureClienti", null, null, parametri);
            }

            if (result != null)
            {
                // An empty closing result removes the row's chiusure, unlinks it and returns
                // before any totals are recomputed.
                if (result.ScadenzeEDI.Chiusure.Count == 0)
                {
                    RimuoviScadenze(testa.ScadenzeChiusura, (riga.IdScadenza == 0 ? -riga.IdRiga : riga.IdScadenza));
                    riga.IdScadenza = 0;
                    return;
                }

                List<RigaScadenza> ListScadenzeChiusureSalvate = new List<RigaScadenza>();
                ListScadenzeChiusureSalvate.AddRange(testa.ScadenzeChiusura);
                // SetScadenze records the chosen chiusure on the head before the row amount is
                // overwritten from the dialog totals.
                Entity.SetScadenze(result.ScadenzeEDI, riga, testa);

                this.ChiudiScadenze_SetRiga(riga, result);

                // Withholding and contribution rows are generated only for suppliers, and only
                // when at least one Irpef, Enasarco, Inps or Inail total is nonzero.
                if (result.TotaleIrpef != 0 || result.TotaleIrpefVB != 0 || result.TotaleEnasarco != 0 || result.TotaleEnasarcoVB != 0 || result.TotaleInps != 0 || result.TotaleInpsVB != 0 || result.TotaleInail != 0 || result.TotaleInailVB != 0)
                {
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                    {
                        if (result.TotaliChiusureEnasarco.Count > 0)
                        {
                            // Each Enasarco total that has an account gets its chart-of-accounts
                            // entry before the payment rows are built from it.
                            foreach (TotaliChiusuraPercipienti item in result.TotaliChiusureEnasarco.Where(a => !string.IsNullOrEmpty(a.Conto)))
                            {
                                item.ContoEnasarco = AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, item.Conto);
                            }
                        }
                        this.EffettuaChiusuraScadenzePercipienti(riga, testa, result);
                    }
                }

                // For a customer, a nonzero Irpef total becomes withholding rows in the sale
                // direction; the returned list replaces the head's rows.
                if (result.TotaleIrpef != 0 || result.TotaleIrpefVB != 0)
                {
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                    {
                        List<RigaContabilePrimeNoteDaContabilizzare> righeNuove = Entity.ImpostaRigheRitenutaAccontoAttiva(testa.IdPrimaNota, result.TotaleIrpefVB,
                            result.SezioneContabile, this.Entity.RigheRiconciliazionePrimeNote.Slave.ToList());
                        AggiornaSlaveRiconciliazioneAutomatica(testa, righeNuove);
                    }
                }

                // se ho splitpayment  nell'azienda e data inizio spit nulla o compresa, e fuori dal regime e soggetto
                // effettuo la chiusura SPLITPAYMENT 
                EffettuaChiusuraSplitPayment(testa, riga);

                // New rows still have IdRiga 0, so each gets the next number after the head's
                // highest IdRiga. With rows 1, 2 and 3 plus two new ones, the new rows become 4
                // and 5, and NumeroRiga is set to match.
                if (this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota && a.IdRiga == 0).Count() != 0)
                {
                    // aggiorna il numero riga
                    int row = this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota).Max(a => a.IdRiga);
                    foreach (RigaContabilePrimeNoteDaContabilizzare aaa in this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota && a.IdRiga == 0))
                    {
                        row += 1;
                        aaa.NumeroRiga = row;
                        aaa.IdRiga = row;
                    }
                }
                //aggiorna lo scostamento con i totali di dare e avere ed il flag di incompleto
                testa.Scostamento = this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota).Sum(a => a.ImportoDareVB) - this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == riga.IdPrimaNota).Sum(a => a.ImportoAvereVB);
                // After all the added rows, Scostamento is dare minus avere over the head's rows;
                // a balanced head gives 0.
                testa.Incompleta = this.Entity.RigheRiconciliazionePrimeNote.Slave.Count(a => a.IdPrimaNota == riga.IdPrimaNota && string.IsNullOrEmpty(a.CodiceConto)) != 0;
            }
        }


        /// <summary>
        /// Adds at most one split payment giroconto for the row. A customer row needs active
        /// GestioneSplitPayment and a subject row. A supplier row needs the company flag, a subject
        /// row, active passive management and a document date on or after the start date, or no
        /// start date at all. Only chiusure with this row's IdRiga are used.
        /// </summary>
        private void EffettuaChiusuraSplitPayment(TestaPrimaNotaDaContabilizzare testa, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI)
        {
            ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(this.mServerCommand.AlbeTor);
            Boolean gestioneSplitPayment = parametri.GestioneSplitPayment == TipoGestioneSplitPayment.SplitPaymentAttivo;
            Boolean gestioneSplitPaymentPassivo = parametri.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.SplitPaymentAttivo;
            Boolean aziendaSplitPayment = this.Entity.AziendaSplitPayment;
            DateTime dataInizioSplitPayment = this.Entity.DataInizioSplitPayment;
            if (gestioneSplitPayment && rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && rigaSimulazioneCBI.SoggettoSplitPayment)
            {
                this.EffettuaChiusuraScadenzeGirocontoSplit(rigaSimulazioneCBI, false, testa.ScadenzeChiusura.Where(a => a.IdRiga == rigaSimulazioneCBI.IdRiga).ToList());
            }
            if (rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && aziendaSplitPayment && (DBHelper.IsNullDate(dataInizioSplitPayment) || (!DBHelper.IsNullDate(dataInizioSplitPayment) && testa.DataDocumento >= dataInizioSplitPayment))
                && gestioneSplitPaymentPassivo == true && rigaSimulazioneCBI.SoggettoSplitPayment)
            {
                this.EffettuaChiusuraScadenzeGirocontoSplit(rigaSimulazioneCBI, true, testa.ScadenzeChiusura.Where(a => a.IdRiga == rigaSimulazioneCBI.IdRiga).ToList());
            }
        }


        /// <summary>
        /// Turns the tax on the row's chiusure into one giroconto row; the passivo flag chooses the
        /// customer or supplier calculation.
        /// </summary>
        private void EffettuaChiusuraScadenzeGirocontoSplit(RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI, Boolean passivo, List<RigaScadenza> chiusure)
        {
            decimal totaleImpostaRiga = this.CalcolaImpostaRigaGirocontoSplitPayment(chiusure, passivo);
            this.ImpostaGirocontoSplitPayment(totaleImpostaRiga, rigaSimulazioneCBI);
        }

        /// <summary>
        /// A zero tax adds nothing. Otherwise the absolute tax goes on the side opposite the source
        /// row. For example, a source row with Dare 122 and a tax of -22 adds an Avere row of 22.
        /// </summary>
        private void ImpostaGirocontoSplitPayment(decimal totaleImpostaVB, RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI)
        {
            if (totaleImpostaVB != 0)
            {
                totaleImpostaVB = Math.Abs(totaleImpostaVB);
                int dareAvereFlag = rigaSimulazioneCBI.ImportoDareVB != 0 ? 1 : 0;
                var parametri = AlbeTorCommon.GetParametriAziendaContabili(this.mServerCommand.AlbeTor);
                string contoDaAssociare = string.Empty;
                if (rigaSimulazioneCBI.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    string contoBase = parametri.ContoIvaSplitPayment;
                    string contoIvaDebito = parametri.ContoIvaDebito;
                    // For customers, ContoIvaSplitPayment is used when set, otherwise
                    // ContoIvaDebito; suppliers use ContoDebitoFornitoreSplitPayment.
                    contoDaAssociare = string.IsNullOrEmpty(contoBase) ? contoIvaDebito : contoBase;
                }
                else
                {
                    contoDaAssociare = parametri.ContoDebitoFornitoreSplitPayment;
                }
                if (dareAvereFlag == 0)
                {
                    this.AggiungiRigaSplitPayment(totaleImpostaVB, 0, contoDaAssociare, new TextItem("Giroconto automatico per Split Payment", -1).ToString(), rigaSimulazioneCBI.IdPrimaNota, rigaSimulazioneCBI.IdAnagrafica);
                }
                else
                {
                    this.AggiungiRigaSplitPayment(0, totaleImpostaVB, contoDaAssociare, new TextItem("Giroconto automatico per Split Payment", -1).ToString(), rigaSimulazioneCBI.IdPrimaNota, rigaSimulazioneCBI.IdAnagrafica);
                }
            }
        }

        /// <summary>
        /// Appends a plain account row (no anagrafica, type Nessuna) for the head. The customer or
        /// supplier id is kept in IdCliForSplitPayment. IdRiga is not set here; the numbering step
        /// in EseguiChiudiScadenze picks up rows whose IdRiga is 0.
        /// </summary>
        private void AggiungiRigaSplitPayment(decimal importoDareVB, decimal importoAvereVB, string conto, string commento, int idPrimaNota, int idCliFor)
        {
            RigaContabilePrimeNoteDaContabilizzare nuova = new RigaContabilePrimeNoteDaContabilizzare();
            nuova.IdPrimaNota = idPrimaNota;
            nuova.IdAnagrafica = 0;
            nuova.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            nuova.CodiceConto = conto;
            nuova.Descrizione = AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, nuova.CodiceConto).Descrizione;
            nuova.ImportoDareVB = importoDareVB;
            nuova.ImportoAvereVB = importoAvereVB;
            nuova.Commento = commento;
            nuova.IdCliForSplitPayment = idCliFor;
            this.Entity.RigheRiconciliazionePrimeNote.Slave.Add(nuova);
        }

        private decimal CalcolaImpostaRigaGirocontoSplitPayment(List<RigaScadenza> chiusure, Boolean passivo)
        {
            // The flag chooses the GetTotaleImposta overload; a null result counts as zero tax.
            SplitPayment result = passivo ? AlbeTorScadenze.GetTotaleImposta(this.mServerCommand.AlbeTor, chiusure, passivo) : AlbeTorScadenze.GetTotaleImposta(this.mServerCommand.AlbeTor, chiusure);

            if (result != null)
                return result.TotaleImpostaVB;
            else
                return 0.0M;
        }

        /// <summary>
        /// Builds the supplier payment rows with withholdings and company contributions. The
        /// section is Dare when dare minus avere over this scadenza's withholding-bearing chiusure
        /// is zero or more, and Avere otherwise. The company INPS and INAIL shares and the company
        /// parameters are then passed to ImpostaRighePagamento, and its rows replace the head's
        /// rows.
        /// </summary>
        private void EffettuaChiusuraScadenzePercipienti(RigaContabilePrimeNoteDaContabilizzare riga, TestaPrimaNotaDaContabilizzare testa, ChiusuraScadenzeOutput result)
        {
            decimal contributiInpsAzienda, contributiInpsAziendaVB, contributiInailAzienda, contributiInailAziendaVB;
            contributiInpsAzienda = 0;
            contributiInpsAziendaVB = 0;
            contributiInailAzienda = 0;
            contributiInailAziendaVB = 0;

            // Only chiusure with the row's IdScadenza and some withholding amount count; a sum of
            // 0 counts as Dare.
            TipoSezioneContabile sezioneContabile = testa.ScadenzeChiusura.Where(a => a.IdScadenza == riga.IdScadenza && (a.ImportoIrpefVB != 0 || a.ImportoInpsVB != 0 || a.ImportoInailVB != 0 || a.ImportoEnasarcoVB != 0)).Sum(b => b.ImportoDareVB - b.ImportoAvereVB) >= 0 ? TipoSezioneContabile.Dare : TipoSezioneContabile.Avere;

            CalcolaContributiAziendaInpsInail(sezioneContabile, result.ScadenzeEDI.Chiusure, riga.IdRiga, ref contributiInpsAzienda, ref contributiInpsAziendaVB, ref contributiInailAzienda, ref contributiInailAziendaVB);

            string divisaBase = string.Empty;
            Cambio cambioSelezionato = null;

            divisaBase = CurrentUserContext.DivisaBase(UserContext.Current);
            cambioSelezionato = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);

            ParametriAziendaPercipienti parametri = AlbeTorCommon.GetParametriAziendaPercipienti(this.mServerCommand.AlbeTor);
            bool registrazioneRitenuteDettagliate = parametri.RegistrazioneRitenuteDettagliate;
            string contoInps = parametri.ContoInps;
            string contoContributiInpsAzienda = parametri.ContoContributiInpsAzienda;
            string contoInail = parametri.ContoInail;
            string contoContributiInailAzienda = parametri.ContoContributiInailAzienda;
            var righeNuove = Entity.ImpostaRighePagamento(testa, this.Entity.RigheRiconciliazionePrimeNote.Slave.ToList(), sezioneContabile, result.TotaleIrpef, result.TotaleIrpefVB,
                result.TotaleEnasarco, result.TotaleEnasarcoVB, result.TotaleInps, result.TotaleInpsVB, result.TotaleInail, result.TotaleInailVB, result.TotaliChiusureIrpef, result.TotaliChiusureEnasarco,
                contributiInpsAzienda, contributiInpsAziendaVB, contributiInailAzienda, contributiInailAziendaVB, divisaBase, cambioSelezionato, riga.IdAnagrafica, riga.IdScadenza, result.Partita,
                result.Commento, registrazioneRitenuteDettagliate, contoInps, contoContributiInpsAzienda, contoInail, contoContributiInailAzienda);
            AggiornaSlaveRiconciliazioneAutomatica(testa, righeNuove);
        }

        /// <summary>
        /// The ToList snapshot lets the head's rows be removed from Slave without enumerating it
        /// while it changes. Every row of the head not in righeNuove is gone afterwards, and new
        /// rows with no description get the chart-of-accounts one.
        /// </summary>
        private void AggiornaSlaveRiconciliazioneAutomatica(TestaPrimaNotaDaContabilizzare testa, List<RigaContabilePrimeNoteDaContabilizzare> righeNuove)
        {
            foreach (RigaContabilePrimeNoteDaContabilizzare item in this.Entity.RigheRiconciliazionePrimeNote.Slave.Where(a => a.IdPrimaNota == testa.IdPrimaNota).ToList())
            {
                this.Entity.RigheRiconciliazionePrimeNote.Slave.Remove(item);
            }
            foreach (RigaContabilePrimeNoteDaContabilizzare nuova in righeNuove)
            {
                this.Entity.RigheRiconciliazionePrimeNote.Slave.Add(nuova);
                if (string.IsNullOrEmpty(nuova.Descrizione))
                {
                    nuova.Descrizione = AlbeTorCommon.GetPianoDeiContiSemplificato(mServerCommand.AlbeTor, nuova.CodiceConto).Descrizione;
                }
            }
        }

        /// <summary>
        /// For each closing with a valid parcella, the share is the closed amount over the document
        /// total. Dare is used when SaldoChiusura is above 0, otherwise Avere, and the share is 0
        /// when the total is 0. The rounded contribution times that share is added when the saldo
        /// is 0 or more and subtracted otherwise: total 1000, dare 250 and a contribution of 40 add
        /// 10. VB amounts repeat this with ValutaBase rounding.
        /// </summary>
        private void CalcolaContributiAziendaInpsInail(TipoSezioneContabile sezioneContabile, List<RigaScadenza> scadenze, int idRigaContabile, ref decimal contributiInpsAzienda, ref decimal contributiInpsAziendaVB, ref decimal contributiInailAzienda, ref decimal contributiInailAziendaVB)
        {
            Cambio cambioSelezionato = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);
            foreach (RigaScadenza scadenza in scadenze)
            {
                Parcella parcella = AlbeTorCommon.GetDatiParcella(mServerCommand.AlbeTor, scadenza.LinkApertura);
                if (parcella.IsValid)
                {
                    decimal percentuale = parcella.TotaleDocumento != 0 ? (scadenza.SaldoChiusura > 0 ? scadenza.ImportoDare : scadenza.ImportoAvere) / parcella.TotaleDocumento : 0;
                    if (scadenza.SaldoChiusura >= 0)
                    {
                        contributiInpsAzienda = contributiInpsAzienda + cambioSelezionato.ValutaDocumento.Arrotonda(parcella.ContributoAzienda * percentuale);
                        contributiInailAzienda = contributiInailAzienda + cambioSelezionato.ValutaDocumento.Arrotonda(parcella.ContributoInailAzienda * percentuale);
                    }
                    else
                    {
                        contributiInpsAzienda = contributiInpsAzienda - cambioSelezionato.ValutaDocumento.Arrotonda(parcella.ContributoAzienda * percentuale);
                        contributiInailAzienda = contributiInailAzienda - cambioSelezionato.ValutaDocumento.Arrotonda(parcella.ContributoInailAzienda * percentuale);
                    }
                    decimal percentualeVB = parcella.TotaleDocumentoVB != 0 ? (scadenza.SaldoChiusuraVB > 0 ? scadenza.ImportoDareVB : scadenza.ImportoAvereVB) / parcella.TotaleDocumentoVB : 0;
                    if (scadenza.SaldoChiusuraVB >= 0)
                    {
                        contributiInpsAziendaVB = contributiInpsAziendaVB + cambioSelezionato.ValutaBase.Arrotonda(parcella.ContributoAziendaVB * percentualeVB);
                        contributiInailAziendaVB = contributiInailAziendaVB + cambioSelezionato.ValutaBase.Arrotonda(parcella.ContributoInailAziendaVB * percentualeVB);
                    }
                    else
                    {
                        contributiInpsAziendaVB = contributiInpsAziendaVB - cambioSelezionato.ValutaBase.Arrotonda(parcella.ContributoAziendaVB * percentualeVB);
                        contributiInailAziendaVB = contributiInailAziendaVB - cambioSelezionato.ValutaBase.Arrotonda(parcella.ContributoInailAziendaVB * percentualeVB);
                    }
                }
            }
            // The signs only net the closings against each other, and the results are returned as
            // positive values: +10 and -4 give 6, and a net -6 also gives 6.
            contributiInpsAzienda = Math.Abs(contributiInpsAzienda);
            contributiInailAzienda = Math.Abs(contributiInailAzienda);
            contributiInpsAziendaVB = Math.Abs(contributiInpsAziendaVB);
            contributiInailAziendaVB = Math.Abs(contributiInailAziendaVB);
        }

        private void ChiudiScadenze_SetRiga(RigaContabilePrimeNoteDaContabilizzare riga, ChiusuraScadenzeOutput result)
        {
            // A Dare result puts the total in Dare. An Avere result stores its negation in Avere,
            // so a closing total of -150 becomes Avere 150.
            if (result.SezioneContabile == TipoSezioneContabile.Dare)
            {
                riga.ImportoDareVB = result.TotaleChiusuraVB;
                riga.ImportoAvereVB = 0;
            }
            else
            {
                riga.ImportoDareVB = 0;
                riga.ImportoAvereVB = result.TotaleChiusuraVB * -1;
            }
            riga.Partita = result.Partita;
            // Commento is cut to its first 50 characters.
            riga.Commento = (result.Commento.Length <= 50 ? result.Commento : result.Commento.Substring(0, 50));
        }

        /// <summary>
        /// Removes every entry whose IdScadenza matches, including the negated row id used for rows
        /// not yet linked; an empty list is left as it is.
        /// </summary>
        public void RimuoviScadenze(List<RigaScadenza> scadenzeDaPulire, int idScadenza)
        {
            if (scadenzeDaPulire.Count > 0)
            {
                scadenzeDaPulire.RemoveAll(a => a.IdScadenza == idScadenza);
            }
        }

        /// <summary>
        /// TotaleDaPagare is dare minus avere, so an Avere row of 200 sends -200. DataDocumento
        /// falls back to the registration date when the document date is null. RigheChiusura holds
        /// the chiusure keyed by this row's id or its negation, and ScadenzeChiusuraPerAnagrafica
        /// holds the same anagrafica's chiusure on other rows.
        /// </summary>
        public ParametriScadenzeChiusura GeneraParametriScadenzeChiusura(RigaContabilePrimeNoteDaContabilizzare riga, TestaPrimaNotaDaContabilizzare testa)
        {
            return new ParametriScadenzeChiusura
            {
                CambioEDI = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor),

                IdRiga = riga.IdRiga,
                TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva,
                IdDocumento = riga.IdPrimaNota,
                IdScadenza = riga.IdScadenza,
                TotaleDaPagare = riga.ImportoDareVB - riga.ImportoAvereVB,
                DataDocumento = (DBHelper.IsNullDate(testa.DataDocumento) ? testa.DataRegistrazione : testa.DataDocumento),
                IdAnagrafica = riga.IdAnagrafica,
                TipoAnagrafica = riga.TipoAnagrafica,
                CodiceConto = riga.CodiceConto,
                Causale = testa.CausaleContabile,

                RigheChiusura = testa.ScadenzeChiusura.Where(a => a.IdRiga == riga.IdRiga || a.IdRiga == -riga.IdRiga).ToList(),

                Divisa = CurrentUserContext.DivisaBase(UserContext.Current),

                SoloChiusure = false,

                ScadenzeApertura = testa.ScadenzeApertura,
                ScadenzeChiusuraPerAnagrafica = testa.ScadenzeChiusura.Where(a => a.IdAnagrafica == riga.IdAnagrafica && a.IdRiga != riga.IdRiga && a.IdRiga != -riga.IdRiga).ToList(),
                ConsideraProvvisorie = false
            };
        }

        /// <summary>
        /// Manager per evento su un data slave controllandone le property
        /// <br/>e.CurrentItem: oggetto del datasource
        /// <br/>e.DataSlave: asp.net: id del data slave control; windows form: label del listcontrol
        /// <br/>e.Property: nome della property dell'oggetto attuale
        /// <br/>e.OldValue: vecchio valore della property
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Routes each change by the name of the bound collection; changes to the effetti
            // filtered grid go to the RigheEffetti handler.
            base.OnDataSlaveChanged(e);

            switch (e.DataSlave)
            {
                case "RigheEffettiFiltered":
                    this.OnDataSlaveChanged_RigheEffetti(e);
                    break;

                case "RigheEstrattoContoBanca":
                    this.OnDataSlaveChanged_RigheEstrattoContoBanca(e);
                    break;

                case "RigheEstrattoContoBancaFiltered":
                    this.OnDataSlaveChanged_RigheEstrattoContoBancaFiltered(e);
                    break;

                case "RigheSchedaContabileBanca":
                    this.OnDataSlaveChanged_RigheSchedaContabileBanca(e);
                    break;

                case "RigheRiconciliazionePrimeNote.Master":
                    this.OnDataSlaveChanged_RigheRiconciliazionePrimeNoteMaster(e);
                    break;

                case "RigheRiconciliazionePrimeNote.Slave":
                    this.OnDataSlaveChanged_RigheRiconciliazionePrimeNoteSlave(e);
                    break;
            }
        }

        /// <summary>
        /// Manager per evento su una get property a livello di Entity (controlli non di griglia)
        /// <br/>e.Property: nome della property
        /// <br/>e.Value: valore della property
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // A header date change looks up its esercizio, which the header sezionale filter
                // then uses.
                case "DataRegistrazione":
                    this.OnDataChanged_DataRegistrazione();
                    break;

                case "ForzaDataRegDaRigaEstratto":
                    // Turning the flag on locks the date and clears it. Turning it off unlocks it,
                    // sets it to the application date and recomputes the esercizio, which the
                    // on-path does not do.
                    if (this.Entity.ForzaDataRegDaRigaEstratto == true)
                    {
                        DataRegistrazione.IsReadOnly = true;
                        this.Entity.DataRegistrazione = DBHelper.NullDateValue;
                    }
                    else
                    {
                        DataRegistrazione.IsReadOnly = false;
                        this.Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                        this.OnDataChanged_DataRegistrazione();
                    }
                    break;

                case "CodProprieta":
                    // Picking a property replaces the header Sezionale with that property's
                    // definitive accounting sezionale.
                    this.Entity.Sezionale = AlbeTorCommon.GetProprietaDocumentoContabile(this.mServerCommand.AlbeTor, this.Entity.CodProprieta).SezionaleContabileDefinitivo;
                    break;
            }
        }

        private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            // Only causali with no IVA register type (TipoRegistro.Nessuno) are offered.
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, (int)TipoRegistro.Nessuno));
        }

        private void Proprieta_BrowserFilter(BrowserFilterArg arg)
        {
            // Only properties with DivisaSuRighe false are offered.
            arg.Filters.Add(new DataParameter("DivisaSuRighe", "DivisaSuRighe", null, DataType.Boolean, Operator.Equal, false));
        }

        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // Sezionali are limited to the header's esercizio when it is set and valid; otherwise
            // the lookup is unfiltered.
            if (this.Entity.EsercizioEDI != null && this.Entity.EsercizioEDI.IsValid)
            {
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EsercizioEDI.CodiceEsercizio));
            }
        }

        private void SezionaleRiga_BrowserFilter(BrowserFilterArg arg)
        {
            // Uses the current master row's esercizio, set from its own registration date, rather
            // than the header's.
            TestaPrimaNotaDaContabilizzare testaPrimaNotaDaContabilizzare = this.RigheRiconcMaster.CurrentItem as TestaPrimaNotaDaContabilizzare;

            if (testaPrimaNotaDaContabilizzare != null)
            {
                if (testaPrimaNotaDaContabilizzare.EsercizioEDI.IsValid)
                {
                    arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, testaPrimaNotaDaContabilizzare.EsercizioEDI.CodiceEsercizio));
                }
            }
        }

        /// <summary>
        /// Stops the save when no head is both complete and balanced. When some heads are
        /// incomplete or unbalanced, the user is asked; No adds an error that stops the save, while
        /// Yes adds nothing and the save proceeds.
        /// </summary>
        private void CheckRiconcAutomatica(MessageList messageList)
        {
            //in caso manchino valori non verra' effettuato il salvataggio
            if (this.Entity.RigheRiconciliazionePrimeNote != null && this.Entity.RigheRiconciliazionePrimeNote.Master.Count(a => a.Incompleta == false && a.Scostamento == 0) == 0)
            {
                messageList.Add(new MessageItem("Non ci sono registrazioni valide da salvare.", -1, MessageType.Error));
                return;
            }

            if (this.Entity.RigheRiconciliazionePrimeNote != null && this.Entity.RigheRiconciliazionePrimeNote.Master.Count(a => a.Incompleta == true || a.Scostamento != 0) != 0)
            {
                TextItem messageDialog = new TextItem("Esistono delle registrazioni Incomplete o con Scostamento. Si desidera continuare? Queste registrazioni non verranno salvate", -1);
                if (this.ClientCommand.ShowUserMessage(messageDialog, UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    if (messageList == null)
                    {
                        messageList = new MessageList();
                    }

                    messageList.Add(new MessageItem("Salvataggio non effettuato", -1, MessageType.Error));
                }
            }
        }

        private void CheckEstrattoConto(MessageList messageList)
        {
            // The statement mode must have at least one row marked DaSalvare (by Includi or
            // Escludi) or marked EliminaRiconciliazione.
            if (this.Entity.RigheEstrattoContoBanca.Where(r => r.DaSalvare || r.Stato == StatoRigaEstratto.EliminaRiconciliazione).Count() == 0)
            {
                messageList.Add(new MessageItem("Non è stata effettuata alcuna operazione. Salvataggio non effettuato.", -1, MessageType.Error));
                return;
            }
        }

        /// <summary>
        /// Plain account rows use the user's account mask and the InfoConto view; customer and
        /// supplier rows use no mask and the InfoContoAnagrafica view. The lookup is shared, so
        /// this runs on each row change and each type change.
        /// </summary>
        private void ImpostaTipoAnagrafica(RigaContabilePrimeNoteDaContabilizzare riga)
        {
            if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
            {
                this.RigheRiconcSlave_InfoConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            }
            else
            {
                this.RigheRiconcSlave_InfoConto.Mask = string.Empty;
            }

            if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
            {
                this.RigheRiconcSlave_InfoConto.ViewName = "InfoConto";
            }
            else
            {
                this.RigheRiconcSlave_InfoConto.ViewName = "InfoContoAnagrafica";
            }
        }

        private void OnDataSlaveChanged_RigheRiconciliazionePrimeNoteMaster(DataSlaveChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "DataRegistrazione":
                    TestaPrimaNotaDaContabilizzare testa = e.CurrentItem as TestaPrimaNotaDaContabilizzare;
                    // A cleared registration date is undone by restoring the previous value from
                    // e.OldValue; otherwise the row's esercizio is recomputed for its sezionale
                    // filter.
                    if (DBHelper.IsNullDate(testa.DataRegistrazione))
                    {
                        testa.DataRegistrazione = (DateTime)e.OldValue;
                        return;
                    }
                    testa.EsercizioEDI = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, testa.DataRegistrazione);
                    break;
            }
        }

        private void OnDataSlaveChanged_RigheRiconciliazionePrimeNoteSlave(DataSlaveChangedEventArgs e)
        {
            RigaContabilePrimeNoteDaContabilizzare riga = e.CurrentItem as RigaContabilePrimeNoteDaContabilizzare;
            // The head is the current master row or, if none, the master row with the slave row's
            // IdPrimaNota.
            TestaPrimaNotaDaContabilizzare testa = this.RigheRiconcMaster.CurrentItem as TestaPrimaNotaDaContabilizzare;

            if (testa == null && this.Entity.RigheRiconciliazionePrimeNote.Master != null)
            {
                testa = this.Entity.RigheRiconciliazionePrimeNote.Master.FirstOrDefault(a => a.IdPrimaNota == riga.IdPrimaNota);
            }

            switch (e.Property)
            {
                case "ImportoDareVB":
                case "ImportoAvereVB":
                    //aggiorna lo scostamento con i totali di dare e avere delle righe slave
                    if (testa != null)
                    {
                        // TotDare and TotAvere are sums over the Slave collection and Scostamento
                        // is their difference: 500 against 480 gives 20.
                        testa.TotDare = this.Entity.RigheRiconciliazionePrimeNote.Slave.Sum(a => a.ImportoDareVB);
                        testa.TotAvere = this.Entity.RigheRiconciliazionePrimeNote.Slave.Sum(a => a.ImportoAvereVB);
                        testa.Scostamento = testa.TotDare - testa.TotAvere;
                    }
                    break;

                case "TipoAnagrafica":
                    this.ImpostaTipoAnagrafica(riga);
                    break;

                case "InfoContoPk":
                    this.OnDataSlaveChanged_InfoContoPk(testa, riga);
                    break;

                // Any other property change on a row with NumeroRiga 0 numbers it after the
                // highest number (max 6 gives 7). It also takes the description from the last
                // browser result and applies the lookup settings.
                default:
                    //numero di riga per gestione del check

                    if (riga.NumeroRiga == 0)
                    {
                        riga.NumeroRiga = this.Entity.RigheRiconciliazionePrimeNote.Slave.Max(a => a.NumeroRiga) + 1;

                        //imposta la descrizione del conto a partire dal browser
                        if (this.RigheRiconcSlave_InfoConto.LastBrowserResult != null)
                        {
                            riga.Descrizione = this.RigheRiconcSlave_InfoConto.LastBrowserResult["Descrizione"].ToString();
                        }

                        this.ImpostaTipoAnagrafica(riga);
                    }

                    break;
            }
        }

        /// <summary>
        /// Fills the row's account from the lookup. An empty key clears code, description and
        /// anagrafica. Otherwise IdAnagrafica is taken only for customer or supplier rows, code and
        /// description are copied, and the anagrafica record supplies account, name, split payment
        /// flag and bank.
        /// </summary>
        private void OnDataSlaveChanged_InfoContoPk(TestaPrimaNotaDaContabilizzare testa, RigaContabilePrimeNoteDaContabilizzare riga)
        {
            if (string.IsNullOrWhiteSpace(riga.InfoContoPk))
            {
                riga.CodiceConto = string.Empty;
                riga.Descrizione = string.Empty;
                riga.IdAnagrafica = 0;
            }
            else
            {
                if (this.RigheRiconcSlave_InfoConto.LastBrowserResult != null)
                {
                    if (riga.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna && this.RigheRiconcSlave_InfoConto.LastBrowserResult["IdAnagrafica"] != null)
                    {
                        riga.IdAnagrafica = (int)this.RigheRiconcSlave_InfoConto.LastBrowserResult["IdAnagrafica"];
                    }

                    if (this.RigheRiconcSlave_InfoConto.LastBrowserResult["CodConto"] != null)
                    {
                        riga.CodiceConto = this.RigheRiconcSlave_InfoConto.LastBrowserResult["CodConto"].ToString();
                    }

                    if (this.RigheRiconcSlave_InfoConto.LastBrowserResult["Descrizione"] != null)
                    {
                        riga.Descrizione = this.RigheRiconcSlave_InfoConto.LastBrowserResult["Descrizione"].ToString();
                    }
                }

                if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                {
                    AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(this.mServerCommand.AlbeTor, riga.IdAnagrafica);
                    // For suppliers the split payment flag is the negation of
                    // NoSoggettoSplitPayment; every type other than Fornitore goes through the
                    // customer record.
                    this.Entity.AssegnaInformazioniAnagrafica(riga, anagraficaFornitore.Conto, anagraficaFornitore.RagioneSociale, !anagraficaFornitore.NoSoggettoSplitPayment, anagraficaFornitore.IdBancaCliente);
                }
                else
                {
                    AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(this.mServerCommand.AlbeTor, riga.IdAnagrafica);
                    this.Entity.AssegnaInformazioniAnagrafica(riga, anagraficaCliente.Conto, anagraficaCliente.RagioneSociale, anagraficaCliente.SoggettoSplitPayment, anagraficaCliente.IdBancaCliente);
                }
            }

            //aggiorna flag incompleta in caso di assenza di codice conto
            if (testa != null)
            {
                // Incompleta is true while any row in Slave has no CodiceConto.
                if (this.Entity.RigheRiconciliazionePrimeNote.Slave.Count(a => string.IsNullOrEmpty(a.CodiceConto)) == 0)
                {
                    testa.Incompleta = false;
                }
                else
                {
                    testa.Incompleta = true;
                }
            }

            // numero di riga per il check
            if (riga.NumeroRiga == 0)
            {
                riga.NumeroRiga = this.Entity.RigheRiconciliazionePrimeNote.Slave.Max(a => a.NumeroRiga) + 1;
            }
        }

        private void OnDataSlaveChanged_RigheSchedaContabileBanca(DataSlaveChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IsSelected":
                    // Uses the grid's current ledger row rather than e.CurrentItem.
                    RigaSchedaContabileBanca righeSchedaContabileBanca = this.RigheSchedaContabileBanca.CurrentItem as RigaSchedaContabileBanca;
                    if (righeSchedaContabileBanca != null
                        && righeSchedaContabileBanca.IsSelected == TempTableColumnIsSelected.Unselected)
                    {
                        List<int> nrRigheList = new System.Collections.Generic.List<int>();
                        // When a ledger row is unticked, its NrRiga list is parsed, with
                        // non-numeric pieces such as the trailing empty one skipped by TryParse.
                        // The matching rows in the filtered statement list are unticked and the
                        // link string is cleared.
                        string[] righeEstrattoCollegateSplit = (righeSchedaContabileBanca).RigheEstrattoCollegate.Split(';');

                        foreach (string nrRiga in righeEstrattoCollegateSplit)
                        {
                            int result;
                            if (int.TryParse(nrRiga, out result))
                            {
                                nrRigheList.Add(result);
                            }
                        }

                        foreach (RigaEstrattoContoBanca rigaEstratto in this.Entity.RigheEstrattoContoBancaFiltered.Where(r => nrRigheList.Contains(r.NrRiga)))
                        {
                            rigaEstratto.IsSelected = TempTableColumnIsSelected.Unselected;
                        }

                        (righeSchedaContabileBanca).RigheEstrattoCollegate = string.Empty;
                    }
                    break;
            }
        }

        private void OnDataSlaveChanged_RigheEffetti(DataSlaveChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IsSelected":
                    //Modifica sulla selezione di una riga effetto
                    this.OnDataSlaveChanged_RigheEffettiTotaleIsSelected((RigaEffetti)e.CurrentItem);
                    break;
            }
        }

        private void OnDataSlaveChanged_RigheEstrattoContoBancaFiltered(DataSlaveChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IsSelected":
                    //Modifica sulla selezione di una riga estratto
                    this.OnDataSlaveChanged_RigheEstrattoContoBancaIsSelectedFiltered((RigaEstrattoContoBanca)e.CurrentItem);
                    break;
            }
        }

        private void OnDataSlaveChanged_RigheEstrattoContoBanca(DataSlaveChangedEventArgs e)
        {
            RigaEstrattoContoBanca rigaEstrattoConto = e.CurrentItem as RigaEstrattoContoBanca;
            switch (e.Property)
            {
                case "IsSelected":
                    //Modifica sulla selezione di una riga estratto
                    if (this.Entity.TipoOperazione == TipoOperazioneRiconciliazione.Effetti && rigaEstrattoConto != null && rigaEstrattoConto.IsSelected == TempTableColumnIsSelected.Unselected)
                    {
                        // In Effetti mode, unticking a statement row releases every effetto linked
                        // to its NrRiga by unticking it and setting the link to 0.
                        this.Entity.RigheEffettiTotale.Where(a => a.NrRigaEstrattoCollegata == rigaEstrattoConto.NrRiga).ToList().ForEach(a => { a.IsSelected = TempTableColumnIsSelected.Unselected; a.NrRigaEstrattoCollegata = 0; });
                    }
                    break;
            }
        }

        /// <summary>
        /// Links a ticked statement row to the current ledger row, or to the first ledger row if
        /// none is current, and updates the residuals shown on screen.
        /// </summary>
        private void OnDataSlaveChanged_RigheEstrattoContoBancaIsSelectedFiltered(RigaEstrattoContoBanca rigaEstrattoConto)
        {
            // On row changed, impossibile farlo con il binding
            RigaSchedaContabileBanca rigaSchedaContabileBanca = this.RigheSchedaContabileBanca.CurrentItem as RigaSchedaContabileBanca;
            if (rigaSchedaContabileBanca == null && this.Entity.RigheSchedaContabileBanca.Count != 0)
            {
                rigaSchedaContabileBanca = this.Entity.RigheSchedaContabileBanca[0];
            }
            if (rigaEstrattoConto != null && rigaSchedaContabileBanca != null)
            {
                if (rigaEstrattoConto.IsSelected == TempTableColumnIsSelected.Selected)
                {
                    // Ticking appends "NrRiga;" to the link string and marks both rows
                    // SbilanciataRiconciliata.
                    rigaSchedaContabileBanca.RigheEstrattoCollegate += rigaEstrattoConto.NrRiga + ";";
                    rigaSchedaContabileBanca.IsSelected = TempTableColumnIsSelected.Selected;
                    rigaSchedaContabileBanca.Stato = StatoRigaEstratto.SbilanciataRiconciliata;
                    rigaEstrattoConto.Stato = StatoRigaEstratto.SbilanciataRiconciliata;

                    // The ledger residual is its amount minus the selected filtered amounts,
                    // floored at 0: 1000 with 300 and 500 selected shows 200. A statement row
                    // larger than the ledger row shows the excess: 1200 against 1000 shows 200.
                    decimal importoDaRiconciliare = this.Entity.RigheEstrattoContoBancaFiltered.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected).Sum(a => a.ImportoDaRiconciliare);
                    rigaSchedaContabileBanca.ImportoDaRiconciliareVideo = rigaSchedaContabileBanca.ImportoDaRiconciliare >= importoDaRiconciliare ? rigaSchedaContabileBanca.ImportoDaRiconciliare - importoDaRiconciliare : 0;
                    rigaEstrattoConto.ImportoDaRiconciliareVideo = rigaEstrattoConto.ImportoDaRiconciliare > rigaSchedaContabileBanca.ImportoDaRiconciliare ? rigaEstrattoConto.ImportoDaRiconciliare - rigaSchedaContabileBanca.ImportoDaRiconciliare : 0;
                }
                else
                {
                    // Removing a number prefixes ';', replaces ";n;" with ';' and drops the first
                    // character. "3;7;" without 3 becomes "7;", and in "13;3;" only the 3 is
                    // removed, giving "13;".
                    rigaSchedaContabileBanca.RigheEstrattoCollegate = (";" + rigaSchedaContabileBanca.RigheEstrattoCollegate).Replace(";" + rigaEstrattoConto.NrRiga + ";", ";").Substring(1);
                    rigaEstrattoConto.ImportoDaRiconciliareVideo = rigaEstrattoConto.ImportoDaRiconciliare;
                    // When no links remain, both rows go back to NonRiconciliata and show their
                    // full amounts; otherwise the ledger residual is recomputed from the rows
                    // still selected.
                    if (string.IsNullOrEmpty(rigaSchedaContabileBanca.RigheEstrattoCollegate))
                    {
                        rigaSchedaContabileBanca.IsSelected = TempTableColumnIsSelected.Unselected;
                        rigaEstrattoConto.Stato = StatoRigaEstratto.NonRiconciliata;
                        rigaSchedaContabileBanca.Stato = StatoRigaEstratto.NonRiconciliata;
                        rigaEstrattoConto.ImportoDaRiconciliareVideo = rigaEstrattoConto.ImportoDaRiconciliare;
                        rigaSchedaContabileBanca.ImportoDaRiconciliareVideo = rigaSchedaContabileBanca.ImportoDaRiconciliare;
                    }
                    else
                    {
                        decimal importoDaRiconciliare = this.Entity.RigheEstrattoContoBancaFiltered.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected).Sum(a => a.ImportoDaRiconciliare);
                        rigaSchedaContabileBanca.ImportoDaRiconciliareVideo = rigaSchedaContabileBanca.ImportoDaRiconciliare > importoDaRiconciliare ? rigaSchedaContabileBanca.ImportoDaRiconciliare - importoDaRiconciliare : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Links a ticked effetto to the current statement row, or to the first statement row if
        /// none is current; with no statement rows it returns. Ticking subtracts the effetto's VB
        /// amount from the row's stored ImportoDaRiconciliare and unticking adds it back: 1000 with
        /// 400 gives 600, then 1000 again.
        /// </summary>
        private void OnDataSlaveChanged_RigheEffettiTotaleIsSelected(RigaEffetti rigaEffetto)
        {
            // On row changed, impossibile farlo con il binding
            RigaEstrattoContoBanca rigaEstrattoConto = this.RigheEstrattoContoBanca.CurrentItem as RigaEstrattoContoBanca;
            if (rigaEffetto != null)
            {
                if (rigaEstrattoConto == null)
                {
                    if (this.Entity.RigheEstrattoContoBanca.Count != 0)
                    {
                        rigaEstrattoConto = this.Entity.RigheEstrattoContoBanca[0];
                    }
                    else
                    {
                        return;
                    }
                }
                if (rigaEffetto.IsSelected == TempTableColumnIsSelected.Selected)
                {
                    rigaEffetto.NrRigaEstrattoCollegata = rigaEstrattoConto.NrRiga;
                    rigaEstrattoConto.IsSelected = TempTableColumnIsSelected.Selected;
                    rigaEstrattoConto.ImportoDaRiconciliare -= rigaEffetto.ImportoVB;
                }
                else
                {
                    rigaEffetto.NrRigaEstrattoCollegata = 0;
                    rigaEstrattoConto.ImportoDaRiconciliare += rigaEffetto.ImportoVB;
                }
            }
        }

        private void OnAction_CMApriPrimaNota_SCB()
        {
            RigaSchedaContabileBanca rigaSchedaContabileBanca = this.RigheSchedaContabileBanca.CurrentItem as RigaSchedaContabileBanca;
            if (rigaSchedaContabileBanca != null)
            {
                // The card name comes from TipologiaDocumento.PrimaNotaDefinitiva and the ledger
                // row's TipoRegistro.
                this.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, rigaSchedaContabileBanca.TipoRegistro), rigaSchedaContabileBanca.IdPrimaNota);
            }
        }

        /// <summary>
        /// Empties each list that exists; the list objects remain, so the grids stay bound to them.
        /// </summary>
        private void SvuotaGriglie()
        {
            if (Entity.RigheEstrattoContoBanca != null)
            {
                this.Entity.RigheEstrattoContoBanca.Clear();
            }
            if (Entity.RigheEstrattoContoBancaFiltered != null)
            {
                this.Entity.RigheEstrattoContoBancaFiltered.Clear();
            }
            if (Entity.RigheSchedaContabileBanca != null)
            {
                this.Entity.RigheSchedaContabileBanca.Clear();
            }
            if (Entity.RigheEffettiTotale != null)
            {
                this.Entity.RigheEffettiTotale.Clear();
            }
            if (Entity.RigheEffettiFiltered != null)
            {
                this.Entity.RigheEffettiFiltered.Clear();
            }
        }

        /// <summary>
        /// Unhides every container, hides Banca and Effetti, and brings Righe forward;
        /// RiconcAutomatica stays visible unless the caller hides it.
        /// </summary>
        private void AttivaSchedaRighe()
        {
            this.DynamicContainers.HiddenContainers.Clear();
            this.DynamicContainers.HiddenContainers.Remove("Righe");
            this.DynamicContainers.HiddenContainers.Add("Banca");
            this.DynamicContainers.HiddenContainers.Add("Effetti");
            this.DynamicContainers.Show("Righe");
        }

        private void OnAction_CMIncludi()
        {
            // After Yes, each selected statement row is set not excluded and marked DaSalvare; the
            // change is stored only at save.
            if (this.ClientCommand.ShowUserMessage(new TextItem("Contrassegnare le righe selezionate come Da Riconciliare? \nLa modifica avverrà al Salvataggio.", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
            {
                foreach (var riga in this.Entity.RigheEstrattoContoBanca.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected))
                {
                    riga.Esclusa = false;
                    riga.DaSalvare = true;
                }
            }
        }

        private void OnAction_CMEscludi()
        {
            if (this.ClientCommand.ShowUserMessage(new TextItem("Contrassegnare le righe selezionate come Escluse? \nLa modifica avverrà al Salvataggio.", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
            {
                bool nonSalvata = false;
                // Only NonRiconciliata rows are excluded; any other selected row is skipped and
                // one warning is shown after the loop.
                foreach (var riga in this.Entity.RigheEstrattoContoBanca.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected))
                {
                    if (riga.Stato == StatoRigaEstratto.NonRiconciliata)
                    {
                        riga.Esclusa = true;
                        riga.DaSalvare = true;
                    }
                    else
                    {
                        nonSalvata = true;
                    }
                }
                if (nonSalvata)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Non tutte le righe sono state contrassegnate come Escluse. \nAssicurarsi di selezionare solo righe da riconciliare.", -1), UserMessageButton.OK);
                }
            }
        }

        private void OnAction_CMEliminaRiconciliazione()
        {
            if (this.ClientCommand.ShowUserMessage(new TextItem("Eliminare l’associazione tra la riga di estratto conto e le prime note collegate? \nLe prime note non verranno eliminate. \nL'eliminazione avverrà al Salvataggio.", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
            {
                // Marks the selected rows only; CheckEstrattoConto counts this state as a change,
                // and the save action performs the removal.
                foreach (var riga in this.Entity.RigheEstrattoContoBanca.Where(r => r.IsSelected == TempTableColumnIsSelected.Selected))
                {
                    riga.Stato = StatoRigaEstratto.EliminaRiconciliazione;
                }
            }
        }

        private void OnAction_CMApriPrimaNota()
        {
            RigaEstrattoContoBanca rigaEstrattoContoBanca = (RigaEstrattoContoBanca)this.RigheEstrattoContoBanca.CurrentItem;
            EstrattoContoBancaParamEntity estrattoContoBancaParamEntity = new EstrattoContoBancaParamEntity();
            estrattoContoBancaParamEntity.IdEstratto = rigaEstrattoContoBanca.IdEstratto;
            estrattoContoBancaParamEntity.IdRiga = rigaEstrattoContoBanca.IdRiga;
            // A row with an IdPrimaNota opens that prima nota's card; otherwise a modal gets the
            // statement and row ids, and its result is not used.
            if (rigaEstrattoContoBanca.IdPrimaNota != 0)
            {
                this.ClientCommand.ShowCard("PrimeNoteContabili", rigaEstrattoContoBanca.IdPrimaNota);
            }
            else
            {
                this.ClientCommand.ShowModal<ResultEntity>("ApriPrimaNotaEstrattoConto", null, null, estrattoContoBancaParamEntity);
            }
        }

        private void OnAction_CMApriDistintaEffetti()
        {
            RigaEffetti rigaEffetti = (RigaEffetti)this.RigheEffetti.CurrentItem;
            this.ClientCommand.ShowActiveCard("DistintaEffetti", rigaEffetti.IdDistinta);
        }

        private void OnDataChanged_DataRegistrazione()
        {
            // The null date set by ForzaDataRegDaRigaEstratto is skipped, leaving the previous
            // esercizio in place.
            if (this.Entity.DataRegistrazione != DBHelper.NullDateValue)
            {
                this.Entity.EsercizioEDI = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.DataRegistrazione);
            }
        }

        private void OnAction_Refresh()
        {
            switch (this.Entity.TipoOperazione)
            {
                // A statement refresh reloads from the server and enables automatic
                // reconciliation.
                case TipoOperazioneRiconciliazione.EstrattoConto:
                    this.mServerCommand.ExecuteAction("Refresh", this.Entity);
                    this.mAzRiconciliaAutomaticamente = true;
                    break;

                case TipoOperazioneRiconciliazione.RiconciliazioneBanca:
                    this.OnAction_RefreshSchedaContabileBanca();
                    break;

                case TipoOperazioneRiconciliazione.Effetti:
                    this.OnAction_RefreshEffetti();
                    break;
            }

            // Every refresh locks the mode switches, including the RiconcAutomatica mode, which
            // fetches nothing here.
            this.mAzioniConsentite = false;
        }

        private void OnAction_RefreshSchedaContabileBanca()
        {
            // After the server fills the lists, the first ledger row is used as the initial
            // context for the statement candidates, with its link string set to empty first.
            this.mServerCommand.ExecuteAction("RiconciliaBanca", this.Entity);
            if (this.Entity.RigheEstrattoContoBanca.Count != 0 && this.Entity.RigheSchedaContabileBanca.Count != 0)
            {
                RigaSchedaContabileBanca rigaSchedaContabileBanca = this.Entity.RigheSchedaContabileBanca[0];
                if (string.IsNullOrEmpty(rigaSchedaContabileBanca.RigheEstrattoCollegate))
                {
                    rigaSchedaContabileBanca.RigheEstrattoCollegate = string.Empty;
                }
                if (rigaSchedaContabileBanca != null && this.Entity.RigheEstrattoContoBanca != null)
                {
                    this.AggiornaGrigliaRigheEstrattoFiltered(rigaSchedaContabileBanca);
                }
            }
        }

        private void OnAction_RefreshEffetti()
        {
            // After loading, the first statement row is used as the initial context for the
            // effetti candidates.
            this.mServerCommand.ExecuteAction("RiconciliaEffetti", this.Entity);
            if (this.Entity.RigheEffettiTotale.Count != 0 && this.Entity.RigheEstrattoContoBanca.Count != 0)
            {
                this.AggiornaGrigliaRigheEffettiFiltered(this.Entity.RigheEstrattoContoBanca[0]);
            }
        }

        /// <summary>
        /// Effetti candidates for a statement row: an Incasso causale takes only Incassato effetti,
        /// IncassoSbf takes any state, and other causali take none. An effetto must also be
        /// unlinked or already linked to this row, with its due date matching DataValuta within
        /// GiorniTolleranza according to ConfrontaDate. The list is ordered by NumeroDistinta.
        /// </summary>
        private void AggiornaGrigliaRigheEffettiFiltered(RigaEstrattoContoBanca riga)
        {
            Entity.RigheEffettiFiltered = new ObservableList<RigaEffetti>
                        (Entity.RigheEffettiTotale
                        .Where(a => (
                                    (riga.TipoCausaleEffetto == TipoCausaleCBIEffetto.Incasso && a.StatoEffetto == StatoEffetto.Incassato)
                                    || riga.TipoCausaleEffetto == TipoCausaleCBIEffetto.IncassoSbf
                                   ) && (a.NrRigaEstrattoCollegata == 0 || a.NrRigaEstrattoCollegata == riga.NrRiga)
                                     && UtilityGestionale.ConfrontaDate(a.DataScadenza, riga.DataValuta, (int)Entity.GiorniTolleranza) == true)
                        .OrderBy(a => a.NumeroDistinta));
        }

        private void OnAction_Save()
        {
            ResultEntity result = new ResultEntity();
            // Each mode has its own server save action; the entity carries the selections and the
            // DaSalvare or EliminaRiconciliazione marks.
            switch (this.Entity.TipoOperazione)
            {
                case TipoOperazioneRiconciliazione.EstrattoConto:
                    result = this.mServerCommand.ExecuteAction("SaveEstrattoConto", this.Entity);
                    break;

                case TipoOperazioneRiconciliazione.RiconciliazioneBanca:
                    result = this.mServerCommand.ExecuteAction("SaveRiconciliaBanca", this.Entity);
                    break;

                case TipoOperazioneRiconciliazione.Effetti:
                    result = this.mServerCommand.ExecuteAction("SaveRiconciliaEffetti", this.Entity);
                    break;

                case TipoOperazioneRiconciliazione.RiconcAutomatica:
                    result = this.mServerCommand.ExecuteAction("SaveRiconcAutomatica", this.Entity);
                    break;
            }

            //Visualizza mex di messaggi normalmente
            if (result.HasMessages == false)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo.", -1), UserMessageButton.OK);
            }

            // The flags are reset whatever the outcome, matching Cancel and Clean.
            this.mAzioniConsentite = true;
            this.mAzRiconciliaAutomaticamente = false;
        }

        #endregion
    }
}
