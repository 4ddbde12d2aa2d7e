/*
 * Drives the screens of a multi-step wizard that posts effetti distinte, working on a
 * ContabilizzazioneDistinteEffettiEntity held by the UIManagerBase base. When the data loads and
 * whenever TipoOperazione changes, the manager resets that operation's filter defaults, decides
 * which filter fields are read-only, and rebuilds the hidden-column lists of every grid. While
 * rows are being selected, it keeps Entity.TotaleRighe equal to the sum of ImportoVB over the
 * selected rows, and under Presentazione it warns when a row's amount exceeds the available
 * castelletto. OnInit must run first: it creates the server command and wires the lookup filters
 * and grid hooks that the other handlers rely on.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;

namespace Pellarex.Distinte
{
	/// <summary>
	/// All state lives in the entity and in the descriptors below. Every handler reads Entity
	/// without a null check, so it assumes mEntity is a ContabilizzazioneDistinteEffettiEntity.
	/// </summary>
	public class ContabilizzazioneDistinteEffettiManager : UIManagerBase
	{
        /// <summary>
        /// Created in OnInit. Its AlbeTor member is read when DataRegistrazione changes, so that
        /// change must not arrive before OnInit has run.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// The 'as' cast gives null, not an exception, if the base entity is some other type. The
        /// handlers would then fail on first use.
        /// </summary>
        public ContabilizzazioneDistinteEffettiEntity Entity
        {
            get { return mEntity as ContabilizzazioneDistinteEffettiEntity; }
        }

        #region ControlDescriptor
        //FiltroGenerale
        public ControlDescriptor SoloEsitazioneRichiamo { get; protected set; }
        /// <summary>
        /// OnInit and the Gestisci methods use these descriptors without null checks, so they must
        /// be assigned before OnInit runs.
        /// </summary>
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor Causale { get; protected set; }
        public ControlDescriptor NoPresentazione { get; protected set; }
        public ControlDescriptor SoloRichiamo { get; protected set; }
        public ControlDescriptor SoloPresentazione { get; protected set; }
        public ControlDescriptor NoIncasso { get; protected set; }
        public ControlDescriptor SoloInsolutoRichiamo { get; protected set; }
        //Righe da Contabilizzare
        public GridControlDescriptor RigheDaContabilizzare { get; protected set; }
        //Documenti da Contabilizzare
        public GridControlDescriptor DocumentiDaContabilizzare { get; protected set; }
        public CodeControlDescriptor DocumentiDaContabilizzare_CodiceCausale { get; protected set; }
        public CodeControlDescriptor DocumentiDaContabilizzare_CodiceSezionale { get; protected set; }
        public CodeControlDescriptor DocumentiDaContabilizzare_CodConto { get; protected set; }
        //Esito contabilizzazione
        public OperationResultControlDescriptor EsitoContabilizzazione { get; protected set; }
        //ListaControllo 
        public OperationResultControlDescriptor ListaControllo { get; protected set; }
        #endregion ControlDescriptor
        /// <summary>
        /// Sets only static wiring. View names for IdAnagrafica and Sezionale are set later, in
        /// OnDataLoaded.
        /// </summary>
        public override void OnInit()
        {
            // Kept in mServerCommand for the exercise lookup in OnDataChanged.
            this.mServerCommand = base.CreateCommand<WizardCommand>();

            //FiltroGenerale
            this.Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            //Esito contabilizzazione
            this.EsitoContabilizzazione.PositiveControlDescriptor.UserSelect = GridPrimeNoteContabilizzate_UserSelect;
            //Righe da Contabilizzare
            this.RigheDaContabilizzare.AllowAddNew = false;
            //Documenti da Contabilizzare
            this.DocumentiDaContabilizzare.AllowAddNew = false;
            // Turning off AllowAddNew on both grids means rows only come from the loaded data. The
            // BeforeDataEdit hook then vetoes single cells.
            this.DocumentiDaContabilizzare.BeforeDataEdit = DocumentiDaContabilizzare_BeforeDataEdit;
            // The header Causale lookup and the grid's causale column share one filter and one
            // view, so both offer the same causali.
            this.Causale.BrowserFilter = Causale_BrowserFilter;
            this.Causale.ViewName = "CausaliContabili";
            this.DocumentiDaContabilizzare_CodiceCausale.BrowserFilter = Causale_BrowserFilter;
            this.DocumentiDaContabilizzare_CodiceCausale.ViewName = "CausaliContabili";
            this.DocumentiDaContabilizzare_CodiceSezionale.BrowserFilter = Sezionale_BrowserFilter;
            this.DocumentiDaContabilizzare_CodiceSezionale.ViewName = "SezionaliContabili";
            this.DocumentiDaContabilizzare_CodConto.ViewName = "PianoDeiContiSoloSottocontiE";
            // The account mask comes from the current user context when the screen opens. It is
            // not refreshed afterwards.
            this.DocumentiDaContabilizzare_CodConto.Mask = Common.CurrentUserContext.MaskConto(UserContext.Current);
            this.DocumentiDaContabilizzare_CodConto.BrowserStart = UIUtility.BrowserStartPDC;
        }

        /// <summary>
        /// Shared by the header Sezionale and the grid's sezionale column. Esercizio is 0 when
        /// DataRegistrazione matched no valid exercise, and then no exercise filter is added, so
        /// every sezionale is listed.
        /// </summary>
        void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Esercizio != 0)
                arg.Filters.Add(new DataParameter(nameof(SezionaliContabili.CodEsercizio), DataType.Int, Entity.Esercizio));
        }

        /// <summary>
        /// Lists only causali whose TipoRegIVA equals TipoRegistro.Nessuno. The enum value is
        /// passed as the parameter value.
        /// </summary>
        void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIVA", DataType.Int, TipoRegistro.Nessuno));
        }

        /// <summary>
        /// Setting CancelMessage rejects the edit and shows the text. Leaving it null lets the edit
        /// go ahead.
        /// </summary>
        protected void DocumentiDaContabilizzare_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaTemporaneoPNdaContabilizzare riga = arg.CurrentItem as RigaTemporaneoPNdaContabilizzare;
            // The && chain checks the property name and the operation before it reads
            // riga.Accettazione. Only the Spese cell of an accepted row under Presentazione is
            // locked; every other cell and operation stays editable.
            if (arg.Property == nameof(RigaTemporaneoPNdaContabilizzare.Spese) && Entity.TipoOperazione == TipoOperazione.Presentazione && riga.Accettazione)
                arg.CancelMessage = new TextItem("Campo non editabile");
        }

        /// <summary>
        /// Runs after the base load so the entity values are in place. The read-only states, the
        /// columns and the date cleanup all depend on the loaded TipoOperazione.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.Sezionale.ViewName = "SezionaliContabili";
            // GestisciControlDescriptor also sets IdAnagrafica to 0 for Presentazione and
            // Richiamo, so a loaded customer is dropped for those operations.
            GestisciControlDescriptor();
            GestisciVisualizzazioneColonne();
            PulisciDatePresentazione();
        }

        /// <summary>
        /// Only the three properties handled here skip base.OnDataChanged. Any other property name
        /// is passed on to the base class.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // The columns are rebuilt first. Then the operation's filter defaults are written,
                // and the read-only states are recomputed last so they see the new
                // TipoPresentazione.
                case nameof(ContabilizzazioneDistinteEffettiEntity.TipoOperazione):
                    GestisciVisualizzazioneColonne();
                    switch (Entity.TipoOperazione)
                    {
                        // Clears both the presentation and the due-date ranges. A
                        // DataPresentazione that is already set is kept; an empty one takes
                        // DataRegistrazione as its default.
                        case TipoOperazione.Presentazione:
                            Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;
                            Entity.DallaDataPresentazione = DBHelper.NullDateValue;
                            Entity.AllaDataPresentazione = DBHelper.NullDateValue;
                            Entity.DallaDataScadenza = DBHelper.NullDateValue;
                            Entity.AllaDataScadenza = DBHelper.NullDateValue;
                            if (DBHelper.IsNullDate(Entity.DataPresentazione))
                                Entity.DataPresentazione = Entity.DataRegistrazione;
                            break;
                        // Richiamo is the only operation that gets a default presentation range.
                        case TipoOperazione.Richiamo:
                            Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;
                            // The range covers the whole month of the application date. An
                            // application date in mid-month gives the first through the last day
                            // of that month.
                            Entity.DallaDataPresentazione = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                            Entity.AllaDataPresentazione = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                            Entity.DallaDataScadenza = DBHelper.NullDateValue;
                            Entity.AllaDataScadenza = DBHelper.NullDateValue;
                            Entity.DataPresentazione = DBHelper.NullDateValue;
                            break;
                        // The state default depends on TipoPresentazione: Sbf gives Emesso and any
                        // other value gives Tutti. All date filters are emptied.
                        case TipoOperazione.InsolutoRichiamo:
                            if (Entity.TipoPresentazione == TipoAccreditoEffetti.Sbf)
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Emesso;
                            else
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;

                            Entity.DallaDataPresentazione = DBHelper.NullDateValue;
                            Entity.AllaDataPresentazione = DBHelper.NullDateValue;
                            Entity.DallaDataScadenza = DBHelper.NullDateValue;
                            Entity.AllaDataScadenza = DBHelper.NullDateValue;
                            Entity.DataPresentazione = DBHelper.NullDateValue;
                            break;
                        // Forces Sbf and Emesso and clears DataPresentazione. The presentation and
                        // due-date ranges are left as they were.
                        case TipoOperazione.Insoluto:
                            Entity.TipoPresentazione = TipoAccreditoEffetti.Sbf;
                            Entity.StatoEffetto = StatoEffettoContabilizzazione.Emesso;
                            Entity.DataPresentazione = DBHelper.NullDateValue;
                            break;
                        // Forces Sconto with StatoEffetto Tutti. Any TipoOperazione value not
                        // listed here keeps its current defaults.
                        case TipoOperazione.SaldoConto:
                            Entity.TipoPresentazione = TipoAccreditoEffetti.Sconto;
                            Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;
                            Entity.DataPresentazione = DBHelper.NullDateValue;
                            break;
                    }
                    GestisciControlDescriptor();
                    break;
                // Only SaldoConto and InsolutoRichiamo react to a TipoPresentazione change. For
                // other operations StatoEffetto keeps its value.
                case nameof(ContabilizzazioneDistinteEffettiEntity.TipoPresentazione):
                    if (Entity.TipoOperazione == TipoOperazione.SaldoConto)
                    {
                        switch (Entity.TipoPresentazione)
                        {
                            case TipoAccreditoEffetti.Sconto:
                            case TipoAccreditoEffetti.Sbf:
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;
                                break;
                            case TipoAccreditoEffetti.AprOdLoCassa:
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Incassato;
                                break;
                        }
                    }

                    // Sets SoloInsolutoRichiamo here directly, without calling
                    // GestisciControlDescriptor, and matches its formula: editable only with
                    // AprOdLoCassa.
                    if (Entity.TipoOperazione == TipoOperazione.InsolutoRichiamo)
                    {
                        switch (Entity.TipoPresentazione)
                        {
                            case TipoAccreditoEffetti.Sconto:
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;
                                SoloInsolutoRichiamo.IsReadOnly = true;
                                break;
                            case TipoAccreditoEffetti.Sbf:
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Emesso;
                                SoloInsolutoRichiamo.IsReadOnly = true;
                                break;
                            case TipoAccreditoEffetti.AprOdLoCassa:
                                Entity.StatoEffetto = StatoEffettoContabilizzazione.Tutti;
                                SoloInsolutoRichiamo.IsReadOnly = false;
                                break;
                        }
                    }
                    break;
                // The exercise is found from the registration date. Esercizio becomes 0 when no
                // valid exercise matches, and that disables the sezionale exercise filter.
                case nameof(ContabilizzazioneDistinteEffettiBaseEntity.DataRegistrazione):
                    var eser = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.DataRegistrazione);
                    if (eser.IsValid)
                        this.Entity.Esercizio = eser.CodiceEsercizio;
                    else
                        this.Entity.Esercizio = 0;
                    break;
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Steps back are blocked once the wizard shows the result, and jumping to the last phase
        /// is blocked while already on the control list. Every other action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    return this.Entity.CurrentState != "Esito";
                case "LastPhase":
                    return this.Entity.CurrentState != "ListaControllo";
                default:
                    return true;
            }
        }

        /// <summary>
        /// The base action runs first. CMApriDistinta does nothing when no row of
        /// RigheDaContabilizzare is current or the current item is another type.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "CMApriDistinta")
            {
                var riga = RigheDaContabilizzare.CurrentItem as RigaTemporaneoDistinteEffettiDaContabilizzare;
                if (riga != null)
                    ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.DistintaEffetti), riga.IdDistinta);
            }
        }
        /// <summary>
        /// ShowNegativeResult is only recomputed while in the Esito state. In other states it keeps
        /// its last value.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            // The negative panel shows only when EsitoNegativo exists and its Master is not empty.
            // A null result or an empty one hides it.
            if (this.Entity.CurrentState == "Esito")
                EsitoContabilizzazione.ShowNegativeResult = this.Entity.EsitoNegativo != null && this.Entity.EsitoNegativo.Master.IsEmpty == false;
        }

        /// <summary>
        /// Handles a pick in the positive result grid. The row opens its prima nota, or its
        /// distinta when no prima nota id is set.
        /// </summary>
        private void GridPrimeNoteContabilizzate_UserSelect(UserSelectArg arg)
        {
            // Keeps the result window open, so several rows can be opened in turn.
            arg.CloseWindow = false;
            RigaEsitoPositivoContabilizzazioneEffetti riga = arg.CurrentItem as RigaEsitoPositivoContabilizzazioneEffetti;
            if (riga == null)
                return;
            // An IdPrimaNota of 0 means no prima nota id is set for the row, so the distinta card
            // opens instead.
            if (riga.IdPrimaNota == 0)
                ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.DistintaEffetti), riga.IdDistinta);
            else
                ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Nessuno), riga.IdPrimaNota);
        }

        /// <summary>
        /// In the Selezione state the base handler is skipped and only the castelletto check runs.
        /// In any other state the base handler runs. Either way, the TotaleRighe update at the end
        /// always runs.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // The check runs only when a row becomes Selected under Presentazione. It only shows a
            // warning, and the selection is kept.
            if (Entity.CurrentState == "Selezione")
            {
                if(e.Property == nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.IsSelected) && Entity.TipoOperazione == TipoOperazione.Presentazione)
                {
                    RigaTemporaneoDistinteEffettiDaContabilizzare riga = (RigaTemporaneoDistinteEffettiDaContabilizzare)e.CurrentItem;
                    if (riga.IsSelected == TempTableColumnIsSelected.Selected)
                    {
                        // When both limits are nonzero, the smaller one decides. Example:
                        // CastellettoLinea 100000 and CastellettoBanca 50000 means the bank limit
                        // is smaller, so ImportoVB 8000 is compared with
                        // CastellettoDisponibileBancaPrinc and warns if that is 5000. Equal limits
                        // use the credit line. When only one limit is nonzero it alone is checked,
                        // and when both are zero nothing is checked.
                        if (riga.CastellettoLinea != 0 && riga.CastellettoBanca != 0)
                        {
                            if (riga.CastellettoBanca < riga.CastellettoLinea)
                            {
                                if (riga.ImportoVB > riga.CastellettoDisponibileBancaPrinc)
                                    ClientCommand.ShowUserMessage((new TextItem("Attenzione, si sta superando il castelletto effetti")));
                            }
                            else
                            {
                                if (riga.ImportoVB > riga.CastellettoDisponibileLineaCredito)
                                    ClientCommand.ShowUserMessage((new TextItem("Attenzione, si sta superando il castelletto effetti")));
                            }
                        }
                        else if (riga.CastellettoLinea != 0 && riga.CastellettoBanca == 0)
                        {
                            if (riga.ImportoVB > riga.CastellettoDisponibileLineaCredito)
                                ClientCommand.ShowUserMessage((new TextItem("Attenzione, si sta superando il castelletto effetti")));
                        }
                        else if (riga.CastellettoBanca != 0 && riga.CastellettoLinea == 0)
                        {
                            if (riga.ImportoVB > riga.CastellettoDisponibileBancaPrinc)
                                ClientCommand.ShowUserMessage((new TextItem("Attenzione, si sta superando il castelletto effetti")));
                        }
                    }
                }
            }
            else
                base.OnDataSlaveChanged(e);

            // Keeps TotaleRighe in step with the selection in every state. It relies on the
            // IsSelected and ImportoVB events coming from the
            // RigaTemporaneoDistinteEffettiDaContabilizzare grid.
            switch (e.Property)
            {
                case nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.IsSelected):
                    var riga = e.CurrentItem as RigaTemporaneoDistinteEffettiDaContabilizzare;
                    OnDataChanged_IsSelected(riga);
                    break;
                case nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.ImportoVB):
                    riga = e.CurrentItem as RigaTemporaneoDistinteEffettiDaContabilizzare;
                    OnDataChanged_ImportoSelezionato(e, riga);
                    break;
            }
        }

        /// <summary>
        /// Applies one selection toggle to the running total.
        /// </summary>
        private void OnDataChanged_IsSelected(RigaTemporaneoDistinteEffettiDaContabilizzare riga)
        {
            // Any value other than Selected subtracts. Example: a total of 1000 with a 300 row
            // gives 1300 when the row is selected and 1000 again when it is deselected.
            if (riga.IsSelected == TempTableColumnIsSelected.Selected)
                Entity.TotaleRighe += riga.ImportoVB;
            else
                Entity.TotaleRighe -= riga.ImportoVB;
        }

        /// <summary>
        /// An amount change matters only for a selected row, since unselected rows are not in the
        /// total. It adds the new amount and then takes away the old one.
        /// </summary>
        private void OnDataChanged_ImportoSelezionato(DataSlaveChangedEventArgs e, RigaTemporaneoDistinteEffettiDaContabilizzare riga)
        {
            if (riga.IsSelected != TempTableColumnIsSelected.Selected)
                return;
            //aggiungo importorighe
            Entity.TotaleRighe += riga.ImportoVB;
            // e.OldValue must be a boxed decimal, because unboxing null or another type throws.
            // Example: total 1000, old 200, new 350 gives 1350 and then 1150.
            if ((decimal)e.OldValue != 0)
                CalcolaTotaleRigheOldValue(riga, (decimal)e.OldValue);
        }
        /// <summary>
        /// Takes the previous amount out of TotaleRighe so that the row counts only once at its new
        /// value.
        /// </summary>
        private void CalcolaTotaleRigheOldValue(RigaTemporaneoDistinteEffettiDaContabilizzare riga, decimal oldImporto)
        {
            //sottraggo dal totale il vecchio ImportoRighe
            Entity.TotaleRighe = Entity.TotaleRighe - oldImporto;
        }

        /// <summary>
        /// Derives every read-only flag from TipoOperazione, plus TipoPresentazione for
        /// SoloInsolutoRichiamo. Calling it after each operation change overwrites any flag set
        /// earlier.
        /// </summary>
        private void GestisciControlDescriptor()
        {
            // The esitazione-richiamo filter and the customer are editable only for Insoluto,
            // SaldoConto and InsolutoRichiamo.
            SoloEsitazioneRichiamo.IsReadOnly = Entity.TipoOperazione != TipoOperazione.Insoluto 
                && Entity.TipoOperazione != TipoOperazione.SaldoConto && Entity.TipoOperazione != TipoOperazione.InsolutoRichiamo;

            IdAnagrafica.IsReadOnly = Entity.TipoOperazione != TipoOperazione.Insoluto
                && Entity.TipoOperazione != TipoOperazione.SaldoConto && Entity.TipoOperazione != TipoOperazione.InsolutoRichiamo;

            // Presentazione and Richiamo do not use a customer filter, so any chosen customer is
            // cleared.
            if (Entity.TipoOperazione == TipoOperazione.Presentazione || Entity.TipoOperazione == TipoOperazione.Richiamo)
                this.Entity.IdAnagrafica = 0;

            // Editable only for SaldoConto, or for InsolutoRichiamo with AprOdLoCassa. Every other
            // combination is read-only.
            SoloInsolutoRichiamo.IsReadOnly = (Entity.TipoOperazione != TipoOperazione.SaldoConto) && 
                (Entity.TipoOperazione != TipoOperazione.InsolutoRichiamo || Entity.TipoOperazione == TipoOperazione.InsolutoRichiamo && !(Entity.TipoPresentazione == TipoAccreditoEffetti.AprOdLoCassa));

            // Each of the four flags below is tied to a single operation: SoloRichiamo editable
            // only for InsolutoRichiamo, SoloPresentazione only for Presentazione, NoPresentazione
            // locked in Presentazione, and NoIncasso locked in Insoluto.
            SoloRichiamo.IsReadOnly = !(Entity.TipoOperazione == TipoOperazione.InsolutoRichiamo);

            SoloPresentazione.IsReadOnly = !(Entity.TipoOperazione == TipoOperazione.Presentazione);

            NoPresentazione.IsReadOnly = Entity.TipoOperazione == TipoOperazione.Presentazione;

            NoIncasso.IsReadOnly = Entity.TipoOperazione == TipoOperazione.Insoluto;
        }

        /// <summary>
        /// Rebuilds the hidden columns of all six grids from scratch for the current operation.
        /// </summary>
        private void GestisciVisualizzazioneColonne()
        {
            // Every list is emptied first, so a column is shown unless it is added again in this
            // call. The Remove calls below name columns that stay visible.
            this.RigheDaContabilizzare.HiddenColumns.Clear();
            this.DocumentiDaContabilizzare.HiddenColumns.Clear();
            this.ListaControllo.PositiveControlDescriptor.HiddenColumns.Clear();
            this.ListaControllo.NegativeControlDescriptor.HiddenColumns.Clear();
            this.EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Clear();
            this.EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Clear();

            // An operation with no case here keeps all columns visible, except for the Infragruppo
            // rule at the end.
            switch (Entity.TipoOperazione)
            {
                case TipoOperazione.Presentazione:
                case TipoOperazione.Richiamo:
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.CodiceConto));
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataScadenza));
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Cliente));
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.StatoEffetto));
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.BancaCliente));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Accettazione));
					this.RigheDaContabilizzare.HiddenColumns.Remove("CastellettoEffetti");
					this.RigheDaContabilizzare.HiddenColumns.Remove("Impegno");
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Infragruppo));
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.NumDocEme));
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataDocEme));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.StatoEffetto));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.Accorpata));

                    // Only Presentazione shows the presentation date in the documents grid.
                    // Richiamo also hides Infragruppo in the control-list and result grids.
                    if (Entity.TipoOperazione == TipoOperazione.Presentazione)
                    {
                        this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.DataPresentazione));
                    }
                    else
                    {
                        this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.DataPresentazione));
                        this.ListaControllo.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                        this.ListaControllo.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
                        this.EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                        this.EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
                    }

                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.NumeroDistinta));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.CodContoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.CommentoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.Spese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.Infragruppo));
                    break;

                // InsolutoRichiamo hides the acceptance and castelletto columns and the spese and
                // presentation columns. It shows customer, due date, state, bank and the emission
                // document.
                case TipoOperazione.InsolutoRichiamo:
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Accettazione));
                    this.RigheDaContabilizzare.HiddenColumns.Add("CastellettoEffetti");
                    this.RigheDaContabilizzare.HiddenColumns.Add("Impegno");
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataScadenza));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Cliente));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.StatoEffetto));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.BancaCliente));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.NumDocEme));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataDocEme));

                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.NumeroDistinta));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.CodContoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.CommentoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.Spese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.DataPresentazione));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.StatoEffetto));
					this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.Accorpata));
					break;

                // Insoluto matches InsolutoRichiamo and also hides the Selezione column.
                case TipoOperazione.Insoluto:
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Accettazione));
					this.RigheDaContabilizzare.HiddenColumns.Add("CastellettoEffetti");
					this.RigheDaContabilizzare.HiddenColumns.Add("Impegno");
                    this.RigheDaContabilizzare.HiddenColumns.Add("Selezione");
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataScadenza));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Cliente));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.StatoEffetto));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.BancaCliente));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.NumDocEme));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataDocEme));

                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.NumeroDistinta));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.CodContoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.CommentoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.Spese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.DataPresentazione));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.StatoEffetto));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.Accorpata));
                    break;

                // SaldoConto hides Selezione like Insoluto, but keeps the spese columns visible
                // and does not change BancaCliente.
                case TipoOperazione.SaldoConto:
                    this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Accettazione));
                    this.RigheDaContabilizzare.HiddenColumns.Add("CastellettoEffetti");
                    this.RigheDaContabilizzare.HiddenColumns.Add("Impegno");
                    this.RigheDaContabilizzare.HiddenColumns.Add("Selezione");
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.NumDocEme));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataDocEme));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.DataScadenza));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Cliente));
                    this.RigheDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.StatoEffetto));

                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.NumeroDistinta));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.CodContoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.CommentoSpese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.Spese));
                    this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.DataPresentazione));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.StatoEffetto));
                    this.DocumentiDaContabilizzare.HiddenColumns.Remove(nameof(RigaTemporaneoPNdaContabilizzare.Accorpata));
                    break;
            }

            // When GestioneInfragruppo is false, Infragruppo is hidden in every grid, whatever the
            // operation.
            if (!this.Entity.GestioneInfragruppo())
            {
                this.RigheDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoDistinteEffettiDaContabilizzare.Infragruppo));
                this.DocumentiDaContabilizzare.HiddenColumns.Add(nameof(RigaTemporaneoPNdaContabilizzare.Infragruppo));
                this.ListaControllo.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                this.ListaControllo.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
                this.EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                this.EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
            }
        }

        /// <summary>
        /// Called only from OnDataLoaded. A loaded presentation range survives only for Richiamo,
        /// the one operation that gets a default range in OnDataChanged.
        /// </summary>
        private void PulisciDatePresentazione()
        {
            if (Entity.TipoOperazione != TipoOperazione.Richiamo)
            {
                Entity.DallaDataPresentazione = DBHelper.NullDateValue;
                Entity.AllaDataPresentazione = DBHelper.NullDateValue;
            }
        }
    }
}
