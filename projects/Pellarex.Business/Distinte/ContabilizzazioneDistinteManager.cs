/*
 * Drives the screen of a wizard that posts payment or collection lists as accounting entries.
 * OnInit wires the lookup views, masks and browser filters for the header fields and for the
 * simulation grid, and OnDataLoaded sets which grid columns are hidden and which fields are
 * read-only for the loaded entity. OnDataChanged then keeps dependent values and lock states in
 * step as the user edits. Examples are the fiscal year taken from the posting date, the default
 * journal section, and the mutual locking of cash account and company bank. After each action,
 * OnAfterAction adjusts the display for the wizard's current state.
 */
using System.Threading;

using Pellarex.Common;
using Pellarex.Distinte;
using Pellarex.Enum;

using Pellarex.EstroAF;




namespace Pellarex.Distinte
{
    public class ContabilizzazioneDistinteManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;

        public ContabilizzazioneDistinteManager()
        {

        }

        /// <summary>
        /// Typed view of the base class's entity; it is null if the loaded entity is of another
        /// type.
        /// </summary>
        public ContabilizzazioneDistinteEntity Entity => mEntity as ContabilizzazioneDistinteEntity;

        #region Definizione componenti UI
        public ControlDescriptor DataFixing { get; protected set; }
        public CodeControlDescriptor CodContoCassa { get; protected set; }
        public CodeControlDescriptor BancaDitta { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor CodCausale { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public OperationResultControlDescriptor EsitoContabilizzazione { get; protected set; }
        public OperationResultControlDescriptor ListaControllo { get; protected set; }
        public GridControlDescriptor GrdRigheSimulazione { get; protected set; }
        public CodeControlDescriptor GrdRigheSimulazione_CodCausale { get; protected set; }
        public CodeControlDescriptor GrdRigheSimulazione_CodSezionale { get; protected set; }
        public CodeControlDescriptor GrdRigheSimulazione_CodConto { get; protected set; }
        public ListViewControlDescriptor GrdRigheSelezione { get; protected set; }
        public GridControlDescriptor GrdRigheSelezioneSlave { get; protected set; }
        public RadiolistControlDescriptor TipoPrimeNote { get; protected set; }
        public ControlDescriptor DifferenzaCambi { get; protected set; }
        public ControlDescriptor Fixing { get; protected set; }




        #endregion

        #region UIManagerBase members

        public override void OnInit()
        {
            // The command is created here because OnDataChanged later uses its AlbeTor to look
            // up the fiscal year from the posting date.
            mServerCommand = CreateCommand<WizardCommand>();
            CodContoCassa.ViewName = "PianoDeiContiSoloSottocontiP";
            Sezionale.ViewName = "SezionaliContabili";
            CodCausale.ViewName = "CausaliContabili";
            BancaDitta.ViewName = "BancheDitta";
            CodContoCassa.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContoCassa.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDC;
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            CodCausale.BrowserFilter = Causale_BrowserFilter;
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            // Clicking a row in the positive result grid opens the accounting entry it produced;
            // see GridPrimeNoteContabilizzate_UserSelect.
            EsitoContabilizzazione.PositiveControlDescriptor.UserSelect = GridPrimeNoteContabilizzate_UserSelect;
            GrdRigheSimulazione_CodCausale.BrowserFilter = Causale_BrowserFilter;
            GrdRigheSimulazione_CodCausale.ViewName = "CausaliContabili";
            GrdRigheSimulazione_CodSezionale.BrowserFilter = Sezionale_BrowserFilter;
            GrdRigheSimulazione_CodSezionale.ViewName = "SezionaliContabili";
            GrdRigheSimulazione_CodConto.ViewName = "PianoDeiContiSoloSottocontiE";
            GrdRigheSimulazione_CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            GrdRigheSimulazione_CodConto.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDC;
        }

        /// <summary>
        /// Each column-visibility helper clears its hidden list before adding to it, so running
        /// them again on reload does not pile up stale entries.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            GestisciGrigliaSimulazione();
            GestisciGrigliaRigheSelezionateSlave();
            GestisciGrigliaListaControllo();
            GestisciGrigliaEsitoContabilizzazione();

            // Fixing data only matters for foreign currencies, so the fixing date is locked when
            // the list's currency is the user's base currency.
            DataFixing.IsReadOnly = Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current);

            TipoPrimeNote.ReadonlyValues.Clear();
            // Without the provisional-entries module licence, the provisional option of the radio
            // list is shown read-only.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
                TipoPrimeNote.ReadonlyValues.Add((int)TipoPrimaNota.Provvisoria);

            DifferenzaCambi.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.Divisa) && Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current);
            Fixing.IsReadOnly = !Entity.FixingManuale;

            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                IdAnagrafica.ViewName = "AnagraficaClienti";
            else
                IdAnagrafica.ViewName = "AnagraficaFornitori";
        }

        /// <summary>
        /// Keeps the window open and opens the card of the clicked entry, as a definitive or
        /// provisional accounting entry according to Entity.TipoPrimaNota; it does nothing if the
        /// row is not a positive result row.
        /// </summary>
        private void GridPrimeNoteContabilizzate_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;

            var f = (arg as Slave1NArgBase).CurrentItem as RigaEsitoPositivoContabilizzazione;
            if (f == null)
                return;

            TipologiaDocumento tipoDocumento = Entity.TipoPrimaNota == TipoPrimaNota.Definitiva ? TipologiaDocumento.PrimaNotaDefinitiva : TipologiaDocumento.PrimaNotaProvvisoria;
            ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento, default(TipoRegistro)), f.IdPrimaNota);
        }

        /// <summary>
        /// Shared by the header causal lookup and the grid causal lookup, so both list only causals
        /// whose TipoRegIva is 0.
        /// </summary>
        private void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, 0));
        }

        /// <summary>
        /// Esercizio is 0 when the posting date resolved to no valid fiscal year (see
        /// OnDataChanged); sections are then listed unfiltered.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Esercizio != 0)
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }

        /// <summary>
        /// Opens collection lists as DistintaIncassi cards and every other list type as
        /// DistinteBonificoRibaRid cards.
        /// </summary>
        private void ShowDistinta(int idDistinta)
        {
            TipologiaDocumento tipoDocumento;
            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                tipoDocumento = TipologiaDocumento.DistintaIncassi;
            else
                tipoDocumento = TipologiaDocumento.DistinteBonificoRibaRid;

            ClientCommand.ShowActiveCard(ItemName.GetItemName(tipoDocumento), idDistinta);
        }

        private void GestisciGrigliaSimulazione()
        {
            GrdRigheSimulazione.HiddenColumns.Clear();
            // The expense columns are hidden for collection lists, and for transfer/RiBa/RID lists
            // that use a cash account; they stay visible only when neither condition holds.
            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi ||
                (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistinteBonificoRibaRid && !string.IsNullOrWhiteSpace(Entity.ContoCassa)))
            {
                GrdRigheSimulazione.HiddenColumns.Add("SpeseBonifico");
                GrdRigheSimulazione.HiddenColumns.Add("CodContoSpese");
                GrdRigheSimulazione.HiddenColumns.Add("CommentoSpese");
            }

            if (!Entity.GestioneInfragruppo())
                GrdRigheSimulazione.HiddenColumns.Add("Infragruppo");

            // Users cannot add or delete rows in this grid, only edit the ones it already has.
            GrdRigheSimulazione.AllowAddNew = false;
            GrdRigheSimulazione.AllowDelete = false;
        }

        private void GestisciGrigliaRigheSelezionateSlave()
        {
            GrdRigheSelezioneSlave.HiddenColumns.Clear();

            if (!Entity.GestioneInfragruppo())
                GrdRigheSelezioneSlave.HiddenColumns.Add("SoggettoInfragruppo");

            GrdRigheSelezioneSlave.AllowAddNew = false;
            GrdRigheSelezioneSlave.AllowDelete = false;
        }

        private void GestisciGrigliaListaControllo()
        {
            ListaControllo.PositiveControlDescriptor.HiddenColumns.Clear();
            ListaControllo.NegativeControlDescriptor.HiddenColumns.Clear();

            if (!Entity.GestioneInfragruppo())
            {
                ListaControllo.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                ListaControllo.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
            }
        }

        private void GestisciGrigliaEsitoContabilizzazione()
        {
            EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Clear();
            EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Clear();

            if (!Entity.GestioneInfragruppo())
            {
                EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
            }
        }

        /// <summary>
        /// Keeps cash account and company bank exclusive. With ContoCassa "X" and BancaDitta 0, the
        /// bank is locked and the cash account stays editable. With BancaDitta 5, the cash account
        /// is locked. The soloCassa flag also locks the bank.
        /// </summary>
        private void AbilitaCassaBanca(bool soloCassa)
        {
            BancaDitta.IsReadOnly = soloCassa || !string.IsNullOrWhiteSpace(Entity.ContoCassa);
            CodContoCassa.IsReadOnly = Entity.BancaDitta != 0;
        }

        protected override bool OnAllowAction(string action)
        {
            // Once the result phase is reached, moving to a previous or next phase is refused; any
            // other action is allowed.
            if (action == "PreviousPhase" || action == "NextPhase")
                return Entity.CurrentState != "Esito";

            return true;
        }

        protected override void OnAction(string action)
        {
            // Opens the list of the selected row in the selection list view, if there is one;
            // base.OnAction still runs afterwards for every action, this one included.
            if (action == "CMApriDistinta")
            {
                var r = GrdRigheSelezione.CurrentItem as RigaTemporaneoDistinteDaContabilizzare;

                if (r != null)
                    ShowDistinta(r.IdDistinta);
            }

            base.OnAction(action);
        }

        protected override void OnAfterAction(string action)
		{
            //più in generale, qua faccio quello che nel vecchio contabilita.edi faceva il metodo Gestione_TabPagesIndexChanged
            switch (Entity.CurrentState)
			{
                case "Esito":
                    // The negative pane is shown only when a negative result exists and its master
                    // is not empty.
                    EsitoContabilizzazione.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
                    break;
                case "DaContabilizzare":
                    //prima (nel vecchio contabilita.edi): sFmtVal = "-"
                    FormatInfoList["Valuta"].Symbol = "";
                    break;
                default: break;
			}
        }

        /// <summary>
        /// Property-specific updates run first and base.OnDataChanged last, so the base sees the
        /// values already adjusted here.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)   
            {
                case nameof(Entity.FixingManuale):
                    Fixing.IsReadOnly = !Entity.FixingManuale;
                    // Turning manual fixing off also resets any typed rate to 0, so a stale manual
                    // value is not left on the entity.
                    if (!Entity.FixingManuale)
                        Entity.Fixing = 0;
                    break;
                case nameof(Entity.TipoPrimaNota):
                    OnDataChanged_TipoPrimaNota();
                    break;
                case nameof(Entity.DataRegistrazione):
                    // The fixing date follows the posting date, and the fiscal year is resolved
                    // from it through the command's AlbeTor, falling back to 0 when no valid year
                    // is found.
                    Entity.DataFixing = Entity.DataRegistrazione;

                    var ed = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataRegistrazione);

                    if (ed.IsValid)
                        Entity.Esercizio = ed.CodiceEsercizio;
                    else
                        Entity.Esercizio = 0;
                    
                    break;
                case nameof(Entity.TipoDistintaContabilizzare):
                    OnDataChanged_TipoDistintaContabilizzare();
                    break;
                case nameof(Entity.SoloDistintePerCassa):
                    // Choosing cash-only clears the bank to 0 first, so AbilitaCassaBanca then
                    // locks the bank and leaves the cash account editable.
                    if (Entity.SoloDistintePerCassa)
                        Entity.BancaDitta = 0;

                    AbilitaCassaBanca(Entity.SoloDistintePerCassa);

                    break;
                case nameof(Entity.BancaDitta):
                case nameof(Entity.ContoCassa):
                    AbilitaCassaBanca(Entity.SoloDistintePerCassa);
                    break;
                case nameof(Entity.Divisa):
                    DataFixing.IsReadOnly = Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current);
                    DifferenzaCambi.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.Divisa) && Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current);
                    break;
            }

            base.OnDataChanged(e);
        }

        /// <summary>
        /// Switching between collection and payment lists sets causal INC or PAG and swaps the
        /// counterpart lookup between customers and suppliers. It then clears IdAnagrafica, since
        /// an id picked from one list does not apply to the other. Finally it recomputes the
        /// default section and the simulation grid columns, which depend on the list type.
        /// </summary>
        private void OnDataChanged_TipoDistintaContabilizzare()
		{
            #region equivalente di "cmbDinisteDaContabilizzare_CurSelChange()"
            if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
            {
                Entity.CausaleContabile = "INC";
                IdAnagrafica.ViewName = "AnagraficaClienti";
            }
            else
            {
                Entity.CausaleContabile = "PAG";
                IdAnagrafica.ViewName = "AnagraficaFornitori";
            }
            #endregion

            Entity.IdAnagrafica = 0;
            Entity.SezionaleContabile = Entity.AssegnaSezionaleContabile();
            GestisciGrigliaSimulazione();
        }

        private void OnDataChanged_TipoPrimaNota()
        {
            // The section is cleared at once; the lookup view is switched to definitive or
            // provisional sections, and a thread-pool work item reassigns the default section
            // after sleeping at least 100 ms, that is, after this handler has returned.
            Entity.SezionaleContabile = null;

            #region equivalente di "optPrimeNote_CurSelChange()"

            Sezionale.ViewName = Entity.TipoPrimaNota == TipoPrimaNota.Definitiva ? "SezionaliContabili" : "SezionaliContabiliProvv";

            ThreadPool.QueueUserWorkItem((x) =>
            {
                Thread.Sleep(100);
                Entity.SezionaleContabile = Entity.AssegnaSezionaleContabile();
            });

            #endregion
        }

        #endregion
    }
}
