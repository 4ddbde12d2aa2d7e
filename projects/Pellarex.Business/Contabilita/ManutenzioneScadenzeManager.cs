/*
 * Drives a screen that filters payment due dates (scadenze), loads them into an editable grid
 * through server actions, and saves the changes back. It has two modes chosen by TipoOperazione.
 * ManutenzioneRate allows bank assignment, due-date editing and new rows. CompensazioneRate shows
 * opening and closing instalments for a single counterpart so they can be matched or released.
 * OnDataChanged and OnDataSlaveChanged keep control states, visible columns and the selection
 * counters on the entity in step with user edits, and OnAllowAction reads those counters to enable
 * actions. OnInit must run first, because it creates the server command that Refresh, Save and the
 * account lookups use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// UI manager for the due-date screen. The descriptors below are filled in by the base class
    /// and then configured here; descriptors prefixed Scadenze_ are lookups that read the grid's
    /// current row.
    /// </summary>
    public class ManutenzioneScadenzeManager : UIManagerBase
    {
        #region Manager Controls Definitions

        /// <summary>
        /// Counterpart type filter. Which of Tutti and Nessuno is hidden depends on the mode;
        /// Nessuno is hidden at startup.
        /// </summary>
        public ComboControlDescriptor TipoControparte { get; protected set; }

        /// <summary>
        /// Counterpart lookup. It stays read-only until TipoControparte is Clienti or Fornitori,
        /// and ImpostaTipoAnagrafica sets its view to match.
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Account lookup. It is read-only and empty while IdAnagrafica is 0, and it is filled from
        /// the chosen counterpart's account.
        /// </summary>
        public CodeControlDescriptor CodConto { get; protected set; }

        public CodeControlDescriptor Divisa { get; protected set; }

        /// <summary>
        /// Bank lookup in the grid. Its view is switched per row in
        /// Scadenze_BancheCliFor_BrowserStart.
        /// </summary>
        public CodeControlDescriptor Scadenze_IdBancaCliFor { get; protected set; }

        /// <summary>
        /// Grid of due dates. Handlers cast its CurrentItem to RigaTemporaneoScadenzeManutenzione.
        /// </summary>
        public GridControlDescriptor Scadenze { get; protected set; }

        public RadiolistControlDescriptor ControlliManutenzione { get; protected set; }

        public CodeControlDescriptor Scadenze_CtrlManutenzione { get; protected set; }

        public CodeControlDescriptor Scadenze_TipologiaPagamento { get; protected set; }

        /// <summary>
        /// Mode selector. It is locked while loaded rows are shown, and unlocked on reset, on a
        /// successful save or when a refresh returns no rows.
        /// </summary>
        public ControlDescriptor TipoOperazione { get; protected set; }

        #endregion Manager Controls Definitions

        /// <summary>
        /// Typed view of the base entity. The cast throws if mEntity holds another type.
        /// </summary>
        public ManutenzioneScadenzeEntity Entity
        {
            get { return (ManutenzioneScadenzeEntity)mEntity; }
        }

        /// <summary>
        /// Created in OnInit and null until then. Used for the Refresh, Save and SvincolaScadenze
        /// actions and for the AlbeTor lookups in OnDataChanged_IdAnagrafica.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        public ManutenzioneScadenzeManager()
        {
        }

        public override void OnInit()
        {
            // The command is created before InitControls, so every later handler can rely on it.
            mServerCommand = CreateCommand<ActionViewCommand>();
            InitControls();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only these four properties need extra work; any other change gets only the base
            // handling.
            switch (e.Property)
            {
                case nameof(ManutenzioneScadenzeEntity.TipoControparte):
                    ImpostaTipoAnagrafica();
                    break;

                case nameof(ManutenzioneScadenzeEntity.IdAnagrafica):
                    OnDataChanged_IdAnagrafica();
                    break;

                case nameof(ManutenzioneScadenzeEntity.TipoOperazione):
                    OnDataChanged_TipoOperazione();
                    break;

                case nameof(ManutenzioneScadenzeEntity.Divisa):
                    OnDataChanged_Divisa();
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            var list = new MessageList();
            // Filter checks run only before Refresh; every other action gets an empty message
            // list.
            if (action == "Refresh")
                CheckFiltri(list);
            return list;
        }

        protected override void OnAction(string action)
        {
            // Read once here for the handlers that act on a single row. It is null when the grid
            // has no current row.
            var current = Scadenze.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            switch (action)
            {
                case "Refresh":
                    Refresh();
                    break;

                case "Save":
                    Save();
                    break;

                case "Clean":
                    Clean();
                    break;

                case "Cancel":
                    ResetMaschera();
                    break;

                case "AssegnaBancaDitta":
                    AssegnaBancaDitta();
                    break;

                case "ModificaScadenza":
                    mServerCommand.Refresh(Entity.Scadenze);
                    //Chiamata a controllo scadenza modificata se esiste
                    ModificaScadenza(current.IdScadenza);
                    //Effettuo nuovamente la refresh se utente annulla modifiche scadenza
                    mServerCommand.Refresh(Entity.Scadenze);
                    break;

                case "AssegnaChiusure":
                    AssegnaChiusure(current);
                    break;

                case "SvincolaScadenze":
                    mServerCommand.ExecuteAction("SvincolaScadenze", Entity);
                    // Sets the same flag that edits to date, notes or banks set in
                    // OnDataSlaveChanged, but only on the current row.
                    current.RigaModificata = true;
                    break;

                case "ApriDocumento":
                    ApriDocumento(current);
                    break;
            }
        }

        private void Clean()
        {
            // Clean differs from Cancel: Cancel only drops the loaded rows and counters, while
            // Clean also clears the filters and repeats the setup done in OnDataLoaded.
            ResetMaschera();
            Entity.ResetFiltri();
            IdAnagrafica.IsReadOnly = true;
            TipoOperazione.IsReadOnly = false;
            SettaColonneManutenzioneScadenze();
        }

        private void ResetMaschera()
        {
            // The counters are only ever incremented and decremented per selection event, so they
            // must return to zero whenever the rows they count are dropped.
            Entity.Scadenze = null;
            Entity.CountSelezione = 0;
            Entity.CountSelezioneAperture = 0;
            // With no rows loaded, the mode can be switched again.
            TipoOperazione.IsReadOnly = false;
        }

        protected override bool OnAllowAction(string action)
        {
            var current = Scadenze.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            switch (action)
            {
                case "AssegnaBancaDitta":
                    // Needs maintenance mode and a non-zero count of selected rows.
                    return Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.ManutenzioneRate && (Entity.CountSelezione != 0);

                case "SvincolaScadenze":
                    // Needs compensation mode, no opening rows selected and at least one other row
                    // selected. For example, selecting one Apertura row and two other rows gives
                    // CountSelezioneAperture 1 and CountSelezione 2, so the action stays disabled
                    // until the Apertura row is deselected.
                    return Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate && (Entity.CountSelezioneAperture == 0) && (Entity.CountSelezione != 0);

                case "ModificaScadenza":
                    return Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.ManutenzioneRate;

                case "AssegnaChiusure":
                    // The row must exist, the mode must be compensation, the row must not be an
                    // opening, and it must have a non-zero NumeroRata. Rows with NumeroRata 0 are
                    // also blocked from editing in Scadenze_BeforeDataEdit.
                    return current != null && (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate && current.TipoRata != TipoRata.Apertura) && (current.NumeroRata != 0);

                case "ApriDocumento":
                    return Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate;

                // Refresh, Save, Clean, Cancel and any other action are always allowed.
                default:
                    return true;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // After loading, the filters are cleared and the counterpart lookup starts locked, as
            // in Clean.
            Entity.ResetFiltri();
            IdAnagrafica.IsReadOnly = true;
            TipoOperazione.IsReadOnly = false;
            // Applies the maintenance column layout whatever the entity's TipoOperazione is at
            // this point.
            SettaColonneManutenzioneScadenze();
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            var riga = (RigaTemporaneoScadenzeManutenzione)e.CurrentItem;
            //Se è una riga in aggiunta la lascio a stato di aggiunta, altrimenti devo salvarla
            riga.State = riga.State == EntityState.Added ? EntityState.Added : EntityState.Modified;

            // Every edit above has already marked the row for saving; the cases below add work for
            // specific columns only.
            switch (e.Property)
            {
                // Selection changes drive the counters that OnAllowAction reads.
                case nameof(RigaTemporaneoScadenzeManutenzione.IsSelected):
                    OnDataSlaveChanged_IsSelected(riga);
                    break;

                // Edits to any of these four columns set both change flags on the row.
                case nameof(RigaTemporaneoScadenzeManutenzione.DataScadenza):
                case nameof(RigaTemporaneoScadenzeManutenzione.Annotazioni):
                case nameof(RigaTemporaneoScadenzeManutenzione.IdBancaDitta):
                case nameof(RigaTemporaneoScadenzeManutenzione.IdBancaCliente):
                    riga.ScadenzaModificata = true;
                    riga.RigaModificata = true;
                    break;

                // A change to the effect state is not blocked; at most it shows a warning.
                case nameof(RigaTemporaneoScadenzeManutenzione.StatoEffetto):
                    OnDataSlaveChanged_StatoEffetto();
                    break;
            }
        }

        #region Metodi di Inizializzazione

        private void InitControls()
        {
            // Starts with a generic counterpart view and locked. ImpostaTipoAnagrafica narrows the
            // view and unlocks it.
            IdAnagrafica.ViewName = "Anagrafiche";
            IdAnagrafica.IsReadOnly = true;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            Divisa.ViewName = "Divise";

            // Nessuno is hidden at startup; SettaControlliCompensazioneRate later swaps it with
            // Tutti.
            TipoControparte.HiddenValues.Add((int)TipoControparteManutenzioneScadenze.Nessuno);

            // The initial view is replaced for each row by the BrowserStart handler before the
            // lookup opens.
            Scadenze_IdBancaCliFor.ViewName = "BancheFornitoriLinked";
            Scadenze_IdBancaCliFor.BrowserStart = Scadenze_BancheCliFor_BrowserStart;
            Scadenze_IdBancaCliFor.BrowserFilter = Scadenze_BancheCliFor_BrowserFilter;

            Scadenze_TipologiaPagamento.ViewName = "TipologiePagamentoGriglia";

            // Grid edits pass through this check, which rejects rows with NumeroRata 0.
            Scadenze.BeforeDataEdit = Scadenze_BeforeDataEdit;

            CodConto.IsReadOnly = true;
            CodConto.ViewName = "PianoDeiContiSoloSottoconti";
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            // The account list is filtered by counterpart type, and by validity date when that
            // option is on.
            CodConto.BrowserFilter = CodContropartita_BrowserFilter;
        }

        /// <summary>
        /// Limits the bank list to the current row's counterpart. It uses the client default-bank
        /// table for Cliente rows and the supplier table for every other type.
        /// </summary>
        private void Scadenze_BancheCliFor_BrowserFilter(BrowserFilterArg arg)
        {
            var riga = Scadenze.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            if(riga.TipoAnagrafica == TipoAnagrafica.Cliente)
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheClientiDefault", DataType.Int, Operator.Equal, riga.IdAnagrafica));
            else
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheFornitoriDefault", DataType.Int, Operator.Equal, riga.IdAnagrafica));
        }

        private void Scadenze_BancheCliFor_BrowserStart(BrowserStartArg obj)
        {
            // Rows carry their own TipoAnagrafica, so the view is chosen per row at lookup time
            // rather than once for the grid.
            if ((Scadenze.CurrentItem as RigaTemporaneoScadenzeManutenzione).TipoAnagrafica == TipoAnagrafica.Fornitore)
                Scadenze_IdBancaCliFor.ViewName = "BancheFornitoriLinked";
            else
                Scadenze_IdBancaCliFor.ViewName = "BancheClientiLinked";
        }

        private void Scadenze_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Setting CancelMessage rejects the edit and shows the warning.
            if ((arg.CurrentItem as RigaTemporaneoScadenzeManutenzione).NumeroRata == 0)
                arg.CancelMessage = new MessageItem("Rata non editabile", MessageType.Warning);
        }

        protected void CodContropartita_BrowserFilter(BrowserFilterArg filter)
        {
            // The pattern combines the named parameters: (end date on or after the application
            // date, or no end date) and the client/supplier type. Each name it refers to is added
            // below; TipoCliFor is added in either branch.
            if (Entity.ConsideraDateValidita)
            {
                filter.Filters.ForceWherePattern = "((DataFineValidita OR FineValiditaNulla) AND TipoCliFor)";
                filter.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
            // Only Clienti selects client accounts. Fornitori and any other value, such as Tutti
            // or Nessuno, select supplier accounts.
            if (Entity.TipoControparte == TipoControparteManutenzioneScadenze.Clienti)
                filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti", DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Cliente));
            else
                filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti", DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Fornitore));
        }

        #endregion Metodi di Inizializzazione

        #region Control's Events

        /// <summary>
        /// Opens one of four cards for the row's IdDoc: provisional or definitive entry, each split
        /// by whether TipoRegIva is Nessuno.
        /// </summary>
        private void ApriDocumento(RigaTemporaneoScadenzeManutenzione current)
        {
            if (current.Provvisoria)
            {
                if (current.TipoRegIva == TipoRegistro.Nessuno)
                {
                    ClientCommand.ShowCard("PrimeNoteContabiliProvv", current.IdDoc);
                }
                else
                {
                    ClientCommand.ShowCard("PrimeNoteDocumentiProvv", current.IdDoc);
                }
            }
            else
            {
                if (current.TipoRegIva == TipoRegistro.Nessuno)
                {
                    ClientCommand.ShowCard("PrimeNoteContabili", current.IdDoc);
                }
                else
                {
                    ClientCommand.ShowCard("PrimeNoteDocumenti", current.IdDoc);
                }
            }
        }

        /// <summary>
        /// Opens the CompensaPartite dialog with the whole table and the current row. A null result
        /// leaves the grid as it was; otherwise the grid table is replaced by the one returned
        /// under the name Scadenze.
        /// </summary>
        private void AssegnaChiusure(RigaTemporaneoScadenzeManutenzione current)
        {
            var param = new ManutenzioneScadenzeParamEntity();
            param.Scadenze = Entity.Scadenze;
            param.RigaCorrente = current;
            var retOp = ClientCommand.ShowModal<ResultEntity>("CompensaPartite", null, null, param);
            if (retOp == null)
                return;
            Entity.Scadenze = retOp.Data.Get<TempTable>(nameof(Entity.Scadenze));
        }

        /// <summary>
        /// In maintenance mode every row counts toward CountSelezione. In compensation mode
        /// Apertura rows are counted apart in CountSelezioneAperture. For example, selecting an
        /// opening A and a closing B gives 1 and 1; deselecting A gives 0 and 1, which enables
        /// SvincolaScadenze.
        /// </summary>
        private void OnDataSlaveChanged_IsSelected(RigaTemporaneoScadenzeManutenzione riga)
        {
            if (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.ManutenzioneRate)
            {
                if (riga.IsSelected == TempTableColumnIsSelected.Selected)
                    Entity.CountSelezione++;
                else
                    Entity.CountSelezione--;
            }
            else
            {
                if (riga.IsSelected == TempTableColumnIsSelected.Selected)
                {
                    if (riga.TipoRata == TipoRata.Apertura)
                        Entity.CountSelezioneAperture++;
                    else
                        Entity.CountSelezione++;
                }
                else
                {
                    if (riga.TipoRata == TipoRata.Apertura)
                        Entity.CountSelezioneAperture--;
                    else
                        Entity.CountSelezione--;
                }
            }
        }

        /// <summary>
        /// Switches the column layout and filter defaults for the new mode, then sets which grid
        /// features are editable.
        /// </summary>
        private void OnDataChanged_TipoOperazione()
        {
            if (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate)
                SettaControlliCompensazioneRate();
            else
                SettaControlliManutenzioneRate();

            // New rows are allowed only in maintenance mode. The maintenance control and payment
            // type columns are read-only in compensation mode.
            Scadenze.AllowAddNew = (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.ManutenzioneRate);
            ControlliManutenzione.IsReadOnly = (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate);
            Scadenze_CtrlManutenzione.IsReadOnly = (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate);
            Scadenze_TipologiaPagamento.IsReadOnly = (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate);
        }

        /// <summary>
        /// Maintenance defaults: Tutti becomes visible and selected, Nessuno is hidden, and any
        /// chosen counterpart and account are cleared.
        /// </summary>
        private void SettaControlliManutenzioneRate()
        {
            SettaColonneManutenzioneScadenze();
            TipoControparte.HiddenValues.Remove((int)TipoControparteManutenzioneScadenze.Tutti);
            TipoControparte.HiddenValues.Add((int)TipoControparteManutenzioneScadenze.Nessuno);
            Entity.TipoControparte = TipoControparteManutenzioneScadenze.Tutti;
            Entity.IdAnagrafica = 0;
            Entity.CodConto = String.Empty;
        }

        /// <summary>
        /// Compensation defaults: Tutti is hidden and Nessuno is selected. Because
        /// ImpostaTipoAnagrafica unlocks the lookup only for Clienti or Fornitori, and CheckFiltri
        /// requires a non-zero IdAnagrafica in this mode, the user must pick one of those two
        /// before a refresh.
        /// </summary>
        private void SettaControlliCompensazioneRate()
        {
            SettaColonneCompensazionePartite();
            Entity.IncludiEffettiEsitati = false;
            Entity.TipoRate = TipoRateManutenzioneScadenze.Tutte;
            TipoControparte.HiddenValues.Add((int)TipoControparteManutenzioneScadenze.Tutti);
            TipoControparte.HiddenValues.Remove((int)TipoControparteManutenzioneScadenze.Nessuno);
            Entity.TipoControparte = TipoControparteManutenzioneScadenze.Nessuno;
            Entity.IdAnagrafica = 0;
            Entity.CodConto = String.Empty;
        }

        /// <summary>
        /// Column layout for maintenance mode. It hides the compensation-only columns and shows
        /// balances, banks and effect state.
        /// </summary>
        private void SettaColonneManutenzioneScadenze()
        {
            //Aggiorno le colonne visualizzate
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.RataDaInsoluto));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.EffettoARischio));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.LinkApertura));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.TipoRata));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.CodCausale));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.ImportoIrpefVB));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.SegnoIva));

            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.Saldo));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.SaldoVB));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.DescrizioneBancaDitta));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.DescrizioneBancaCliente));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.StatoEffetto));

            // The DareVB, AvereVB and SaldoVB columns are shown only when the selected currency
            // differs from the user's base currency.
            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.DareVB));
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.AvereVB));
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.SaldoVB));
            }
            else
            {
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.DareVB));
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.AvereVB));
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.SaldoVB));
            }
        }

        /// <summary>
        /// Column layout for compensation mode. Saldo and SaldoVB are hidden above, so only DareVB
        /// and AvereVB follow the currency check.
        /// </summary>
        private void SettaColonneCompensazionePartite()
        {
            //Aggiorno le colonne visualizzate
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.Saldo));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.SaldoVB));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.DescrizioneBancaDitta));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.DescrizioneBancaCliente));
            Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.StatoEffetto));

            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.TipoRata));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.RataDaInsoluto));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.EffettoARischio));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.LinkApertura));
            Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.CodCausale));

            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.DareVB));
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.AvereVB));
            }
            else
            {
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.DareVB));
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.AvereVB));
            }
        }

        /// <summary>
        /// Any change of counterpart type clears the chosen counterpart, so a client id is never
        /// kept under a supplier filter or the reverse.
        /// </summary>
        private void ImpostaTipoAnagrafica()
        {
            Entity.IdAnagrafica = 0;
            // Only Cliente and Fornitore change the lookup and unlock it. For Tutte and Nessuno the
            // view stays as it was and the lookup is locked, as it starts.
            switch (Entity.TipoControparte)
            {
                case TipoControparteManutenzioneScadenze.Clienti:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    IdAnagrafica.IsReadOnly = false;
                    break;
                case TipoControparteManutenzioneScadenze.Fornitori:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    IdAnagrafica.IsReadOnly = false;
                    break;
                default:
                    IdAnagrafica.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Same dialog pattern as AssegnaChiusure, without a current row. The selection counters
        /// are not touched when the table is replaced.
        /// </summary>
        private void AssegnaBancaDitta()
        {
            var param = new ManutenzioneScadenzeParamEntity();
            param.Scadenze = Entity.Scadenze;
            var retOp = ClientCommand.ShowModal<ResultEntity>("AssegnaBancaDitta", null, null, param);
            if (retOp == null)
                return;
            Entity.Scadenze = retOp.Data.Get<TempTable>(nameof(Entity.Scadenze));
        }

        /// <summary>
        /// Passes the row's id, the names of the maintenance table and the new due-dates table, and
        /// the current row's counterpart and opening currency to the ModificaScadenze dialog. The
        /// dialog result is discarded; the caller refreshes the table afterwards.
        /// </summary>
        private void ModificaScadenza(int idScadenza)
        {
            var entity = new GenericParamEntity();
            entity.Parameters.Add(new DataParameter(nameof(RigaTemporaneoScadenzeManutenzione.IdScadenza), DataType.Int, idScadenza));
            entity.Parameters.Add(new DataParameter("TableNameManutenzioneRate", DataType.String, Entity.Scadenze.TableName));
            entity.Parameters.Add(new DataParameter("TempTableNameScadenzeNuove", DataType.String, Entity.TableNameScadenzeNuove));

            var scadenzaCorrente = Scadenze.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            entity.Parameters.Add(new DataParameter(nameof(RigaTemporaneoScadenzeManutenzione.TipoAnagrafica), DataType.Int, scadenzaCorrente.TipoAnagrafica));
            entity.Parameters.Add(new DataParameter(nameof(RigaTemporaneoScadenzeManutenzione.IdAnagrafica), DataType.Int, scadenzaCorrente.IdAnagrafica));
            entity.Parameters.Add(new DataParameter(nameof(RigaTemporaneoScadenzeManutenzione.RagioneSociale), DataType.Int, scadenzaCorrente.RagioneSociale));
            entity.Parameters.Add(new DataParameter("Divisa", DataType.Int, scadenzaCorrente.DivisaApertura));

            // The authorisation threshold is sent only when the Fido module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Fido))
                entity.Parameters.Add(new DataParameter("SogliaAutorizzazione", DataType.Int, scadenzaCorrente.SogliaSingolaScadenza));

            ClientCommand.ShowModal<ResultEntity>("ModificaScadenze", null, null, entity);
        }

        /// <summary>
        /// Every check runs, so several warnings can be returned together for one Refresh.
        /// </summary>
        private void CheckFiltri(MessageList msg)
        {
            // The warning is raised only when both dates are empty; a single empty bound passes
            // this check.
            if (DBHelper.IsNullDate(Entity.DaDataScadenza) && DBHelper.IsNullDate(Entity.ADataScadenza))
            {
                msg.Add(new MessageItem("Impostare le date di filtro", MessageType.Warning));
            }

            if (Entity.DaDataScadenza > Entity.ADataScadenza)
            {
                msg.Add(new MessageItem("Impostare una data fine successiva alla data inizio", MessageType.Warning));
            }

            // At least one of definitive and provisional entries must be requested.
            if (!Entity.Definitive && !Entity.Provvisorie)
            {
                msg.Add(new MessageItem("Impostare almeno una preferenza per i movimenti", MessageType.Warning));
            }

            // Compensation works on one counterpart, so a chosen client or supplier is required.
            if (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.CompensazioneRate && Entity.IdAnagrafica == 0)
            {
                msg.Add(new MessageItem("Impostare un cliente o un fornitore", MessageType.Warning));
            }

            // When the Contabilita module is licensed, a chosen counterpart also needs an account.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) && Entity.IdAnagrafica != 0 && String.IsNullOrWhiteSpace(Entity.CodConto))
            {
                msg.Add(new MessageItem("Impostare un conto contabile", MessageType.Warning));
            }
        }

        /// <summary>
        /// On success the grid is cleared and the mode unlocked. If the save returns messages, the
        /// rows stay loaded so they can be corrected.
        /// </summary>
        private void Save()
        {
            var ret = mServerCommand.ExecuteAction("Save", Entity);

            if (!ret.HasMessages)
            {
                Entity.Scadenze = null;
                TipoOperazione.IsReadOnly = false;
            }
        }

        private void Refresh()
        {
            mServerCommand.ExecuteAction("Refresh", Entity);
            // A non-empty result locks the mode selector, so the column layout and counters can't
            // change under loaded rows.
            TipoOperazione.IsReadOnly = !Entity.Scadenze.IsEmpty;
        }

        /// <summary>
        /// The state change is kept; the warning is shown only when the Effetti module is licensed.
        /// </summary>
        private void OnDataSlaveChanged_StatoEffetto()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
            {
                ClientCommand.ShowUserMessage(new MessageItem("Attenzione! La modifica dello stato effetto non comporta aggiornamenti di eventuali distinte collegate", MessageType.Warning));
            }
        }

        /// <summary>
        /// Repeats the currency part of the layout methods. SaldoVB is shown again only in
        /// maintenance mode, matching SettaColonneCompensazionePartite, which keeps it hidden.
        /// </summary>
        private void OnDataChanged_Divisa()
        {
            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.DareVB));
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.AvereVB));
                Scadenze.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeManutenzione.SaldoVB));
            }
            else
            {
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.DareVB));
                Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.AvereVB));
                if (Entity.TipoOperazione == TipoOperazioneManutenzioneScadenze.ManutenzioneRate)
                    Scadenze.HiddenColumns.Remove(nameof(RigaTemporaneoScadenzeManutenzione.SaldoVB));
            }
        }

        /// <summary>
        /// Clearing the counterpart locks and empties the account. Choosing one fills the account
        /// from the customer record when TipoControparte is Clienti, and from the supplier record
        /// otherwise; the lookup is only unlocked for Clienti or Fornitori.
        /// </summary>
        private void OnDataChanged_IdAnagrafica()
        {
            if (Entity.IdAnagrafica == 0)
            {
                CodConto.IsReadOnly = true;
                Entity.CodConto = String.Empty;
            }
            else
            {
                if (Entity.TipoControparte == TipoControparteManutenzioneScadenze.Clienti)
                    Entity.CodConto = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.IdAnagrafica).Conto;
                else
                    Entity.CodConto = AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, Entity.IdAnagrafica).Conto;
                // Unlocked after the account is filled, so the suggested account can be replaced
                // by hand.
                CodConto.IsReadOnly = false;
            }
        }

        #endregion Control's Events
    }
}
