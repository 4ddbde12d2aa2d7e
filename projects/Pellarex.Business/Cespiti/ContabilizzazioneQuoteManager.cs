/*
 * Drives a wizard that posts depreciation quotas. It shows simulation rows and a result list whose
 * positive rows open the asset movement and journal entry cards. OnInit binds each lookup
 * descriptor to a view and, where needed, a filter callback. The callbacks read Entity each time
 * they run, so they see current values. OnDataChanged reacts to entity edits: it derives dates and
 * sezionali, switches between annual and infrannual mode, and keeps the analytic cost fields and
 * their read-only states consistent. mServerCommand is created in OnInit and every AlbeTor lookup
 * goes through it, so OnInit must run before any data-change handling.
 */
using Pellarex.Analitica;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;


namespace Pellarex.Cespiti
{
    /// <summary>
    /// The descriptor properties are assigned outside this class (protected set), and OnInit
    /// dereferences them directly, so they must already be non-null when OnInit runs.
    /// </summary>
    public class ContabilizzazioneQuoteManager : UIManagerBase
    {
        /// <summary>
        /// Created once in OnInit; every AlbeTor lookup in this class goes through it, so it must
        /// exist before any data-change handler or helper runs.
        /// </summary>
        protected WizardCommand mServerCommand;
        /// <summary>
        /// Casts the base mEntity on every access, so a differently typed entity throws
        /// InvalidCastException here rather than yielding null.
        /// </summary>
        public new ContabilizzazioneQuoteEntity Entity => (ContabilizzazioneQuoteEntity)mEntity;
        public ContabilizzazioneQuoteManager() { }

        public CodeControlDescriptor CodEsercizio { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor CodClasse { get; protected set; }
        public CodeControlDescriptor CausaliCespiti { get; protected set; }
        public CodeControlDescriptor CausaliCespitiFinanziari { get; protected set; }
        public CodeControlDescriptor CausaleQuotaPersa { get; protected set; }
        public CodeControlDescriptor CodCausale { get; protected set; }
        public CodeControlDescriptor ProprietaPrimeNoteCont { get; protected set; }
        public ControlDescriptor Infrannuale { get; protected set; }
        public ComboControlDescriptor PeriodoElaborazione { get; protected set; }
        public ControlDescriptor CommentoMovimento { get; protected set; }
        public ControlDescriptor Date { get; protected set; }
        public ListViewControlDescriptor RigheSimulazione { get; protected set; }
        public OperationResultControlDescriptor ListaControllo { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }
        public CodeControlDescriptor CausaleAnaliticaCosti { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        public CodeControlDescriptor CentroDiCosto { get; protected set; }
        public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
        public CodeControlDescriptor DettagliCdc { get; protected set; }

        public override void OnInit()
        {
            // Created first so the command is available before any other initialization.
            mServerCommand = CreateCommand<WizardCommand>();
            CodEsercizio.ViewName = "Esercizi";
            CodEsercizio.BrowserFilter = Esercizio_BrowserFilter;
            Sezionale.ViewName = "SezionaliContabili";
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            Esito.PositiveControlDescriptor.UserSelect = Esito_UserSelect;
            CodClasse.ViewName = "NumerazioneCespiti";
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            CausaliCespiti.ViewName = nameof(CausaliCespiti);
            CausaliCespiti.BrowserFilter = CausaliCespiti_BrowserFilter;
            // CausaliCespiti, CausaliCespitiFinanziari and CausaleQuotaPersa read the same view;
            // only their filter callbacks tell them apart.
            CausaliCespitiFinanziari.ViewName = nameof(CausaliCespiti);
            CausaliCespitiFinanziari.BrowserFilter = CausaliCespitiFinanziari_BrowserFilter;
            CausaleQuotaPersa.ViewName = nameof(CausaliCespiti);
            CausaleQuotaPersa.BrowserFilter = CausaleQuotaPersa_BrowserFilter;
            CodCausale.ViewName = "CausaliContabili";
            CodCausale.BrowserFilter = Causale_BrowserFilter;

            CausaleAnaliticaCosti.ViewName = "CausaliAnaMovCommesse";
            CausaleAnaliticaCosti.BrowserFilter = CausaleAnaliticaCosti_BrowserFilter;

            // Both helpers set views only when the analytic module is licensed; otherwise those
            // descriptors keep no ViewName or filter.
            OnInit_CentriDiCosto();
            OnInit_Commesse();

            // This lookup gets a view but no filter, so its browser lists every row of the view.
            ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";
        }
        private void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits the causali lookup to rows whose IdTipoMovimento equals the fixed value 4 on
            // COGViewCausaliContabili.
            arg.Filters.Add(new DataParameter("IdTipoMovimento", "IdTipoMovimento", "COGViewCausaliContabili", DataType.Int, Operator.Equal, 4));
        }

        private void Esito_UserSelect(UserSelectArg arg)
        {
            // The window stays open so the user can open several cards from the same result list.
            arg.CloseWindow = false;
            if (arg.CurrentItem is ContabilizzazioneCespitiRigaEsitoPositivo riga)
            {
                // A zero id means the row has no such document, so each card opens only for a
                // non-zero id. A row with both ids opens two cards.
                if (riga.IdMovCespite != 0)
                    ClientCommand.ShowCard("MovimentiCespiti", riga.IdMovCespite);
                if (riga.IdDoc != 0)
                {
                    // The journal card variant depends on the mode: PrimeNoteContabiliRett in
                    // infrannual mode, PrimeNoteContabili otherwise.
                    if (Entity.Infrannuali)
                        ClientCommand.ShowCard("PrimeNoteContabiliRett", riga.IdDoc);
                    else
                        ClientCommand.ShowCard("PrimeNoteContabili", riga.IdDoc);
                }
            }
        }

        private void CausaliCespiti_BrowserFilter(BrowserFilterArg filter)
        {
            // Each of the three causali filters keeps only rows whose matching flag equals 1.
            filter.Filters.Add(new DataParameter("OpeQuotaAmmortamento", nameof(CausaliCespitiEntity.OpeQuotaAmmortamento), null, DataType.Int, Operator.Equal, 1));
        }
        private void CausaliCespitiFinanziari_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("OpeQuotaAmmortamentoFinanziario", nameof(CausaliCespitiEntity.OpeQuotaAmmortamentoFinanziario), null, DataType.Int, Operator.Equal, 1));
        }
        private void CausaleQuotaPersa_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("OpeQuotaPersaPost2003", nameof(CausaliCespitiEntity.OpeQuotaPersaPost2003), null, DataType.Int, Operator.Equal, 1));
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // The year comes from DataRegistrazione, not from Entity.Esercizio. For example, a
            // registration date of 31/12/2023 filters CodEsercizio = 2023.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
        }
        private void CausaleAnaliticaCosti_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRipartizione", "DocTipoRipAnalitica", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
        }
        private void CausaleAnaliticaRicavi_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRipartizione", "DocTipoRipAnalitica", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Ricavo));
        }
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // With no year chosen (0), no filter is added and every sezionale is listed.
            if (Entity.Esercizio != 0)
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }
        private void Esercizio_BrowserFilter(BrowserFilterArg arg)
        {
            // Only years whose depreciation has not been done and which are not closed are
            // offered.
            arg.Filters.Add(new DataParameter("AmmortamentoEffettuato", nameof(Common.Esercizio.AmmortamentoEffettuato), null, DataType.Int, Operator.Equal, 0));
            arg.Filters.Add(new DataParameter("EsercizioChiuso", nameof(Common.Esercizio.EsercizioChiuso), null, DataType.Int, Operator.Equal, 0));
            // Temporary years are excluded in annual mode only. Infrannual mode also lists them,
            // and the check reads the mode at browse time.
            if (Entity.Infrannuali == false)
            {
                arg.Filters.Add(new DataParameter("EsercizioTemporaneo", nameof(Common.Esercizio.EsercizioTemporaneo), null, DataType.Int, Operator.Equal, 0));
            }
        }

        private void OnInit_CentriDiCosto()
        {
            // The views and filters are wired only when the analytic module is enabled.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                CentroDiCosto.ViewName = "CentriCosto";
                CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;
                SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
                SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
            }
        }
        private void OnInit_Commesse()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Commessa.ViewName = "Commesse";
                Commessa.BrowserFilter = Commessa_BrowserFilter;
                Sottocommessa.ViewName = "SottoCommesse";
                Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
            }
        }
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            // The where pattern refers to the two parameters by name and joins them with OR. Both
            // test the same TipoRiparto column, so the lookup keeps commesse of type Costi or
            // Entrambi.
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Costi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }
        private void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            // Same OR pattern as the commessa filter, applied to ANACentriCosto.
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Costi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }
        private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            // The list is narrowed to the chosen centre only when one is set; with a blank centre
            // the filter adds nothing.
            if (!string.IsNullOrWhiteSpace(Entity.CentrodiCostoCosti))
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentrodiCostoCosti));
        }
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // The list is narrowed to the chosen commessa only when one is set.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Read-only states are not persisted with the data, so they are recomputed from the
            // loaded Infrannuali value after every load.
            ImpostaVisibilitaInfrannuali();

            // A stored analytic causale turns GeneraAnalitica on and refreshes the analytic locks.
            // Without one, DisabilitaAnalitica locks and blanks every analytic field.
            if (!string.IsNullOrEmpty(Entity.CodCausaleAnaliticaCosti))
            {
                Entity.GeneraAnalitica = !string.IsNullOrEmpty(Entity.CodCausaleAnaliticaCosti);
                ImpostaVisibilitaAnalitica();
            }
            else
                DisabilitaAnalitica();
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Once the wizard reaches the "Esito" state, going back and jumping to the last
                // phase are refused.
                case "PreviousPhase": return Entity.CurrentState != "Esito";
                case "LastPhase": return Entity.CurrentState == "Esito" ? false : true;
                case "NextPhase": return Entity.CurrentState != "Esito" ? true : true;
                // Opening the asset card needs a selected simulation row with a non-empty
                // CodCespite. Any action not listed here is allowed.
                case "CMVisualizzaCespite":
                    if (RigheSimulazione.CurrentItem is RigaQuoteContabilizzazione riga && !string.IsNullOrEmpty(riga.CodCespite))
                        return true;
                    return false;
            }
            return true;
        }
        protected override void OnAction(string action)
        {
            // The base handling runs first. The card is opened with the row's CodCespite, which
            // OnAllowAction has already required to be non-empty.
            base.OnAction(action);
            if (action == "CMVisualizzaCespite")
            {
                if (RigheSimulazione.CurrentItem is RigaQuoteContabilizzazione riga)
                {
                    ClientCommand.ShowCard("CespitiInAmm", riga.CodCespite);
                }
            }
        }

        protected override void OnAfterAction(string action)
        {
            // In the result phase, the negative panel appears only when EsitoNegativo exists and
            // its Master is not empty.
            if (Entity.CurrentState == "Esito")
            {
                Esito.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            Esercizio esercizio;
            switch (e.Property)
            {
                case nameof(Entity.Esercizio):
                    // When the year is not valid, DataFineEsercizio falls back to the application
                    // date.
                    esercizio = mServerCommand.AlbeTor.GetEsercizio(Entity.Esercizio);
                    Entity.DataFineEsercizio = esercizio.IsValid ? esercizio.DataFine : UserContext.Current.DataApplicazione;
                    if (Entity.Infrannuali)
                    {
                        // In infrannual mode the entity computes the dates itself, and only when
                        // both Periodo and Esercizio are non-zero. Otherwise the dates are left as
                        // they were.
                        if (Entity.Periodo != 0 && Entity.Esercizio != 0)
                            Entity.ImpostaDateCompetenzaRegistrazione(esercizio);
                    }
                    else
                    {
                        // In annual mode both the competence date and the registration date become
                        // the year's end date, or the application date when the year is not valid.
                        if (esercizio.IsValid)
                        {
                            Entity.DataCompetenza = esercizio.DataFine;
                            Entity.DataRegistrazione = esercizio.DataFine;
                        }
                        else
                        {
                            Entity.DataCompetenza = UserContext.Current.DataApplicazione;
                            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                        }
                    }
                    // The infrannual switch stays locked until a year is chosen.
                    Infrannuale.IsReadOnly = Entity.Esercizio == 0;
                    break;
                case nameof(Entity.Proprieta):
                    ProprietaDocumentoContabile proprieta = mServerCommand.AlbeTor.GetProprietaDocumentoContabile(Entity.Proprieta);
                    // An invalid property record leaves the three sezionale fields at their
                    // previous values. When it is valid, SezionaleContabile takes the definitive
                    // sezionale.
                    if (proprieta.IsValid)
                    {
                        Entity.SezionaleContabile = proprieta.SezionaleContabileDefinitivo;
                        Entity.SezionaleContabileDefinitivo = proprieta.SezionaleContabileDefinitivo;
                        Entity.SezionaleContabileProvvisorio = proprieta.SezionaleContabileProvvisorio;
                    }
                    break;

                case nameof(Entity.DataRegistrazione):
                    // The registration date must fall in the chosen year. For example, with
                    // Esercizio 2023 and a date in 2024, the user sees the message and the date
                    // reverts to e.OldValue.
                    if (mServerCommand.AlbeTor.GetEsercizio(Entity.DataRegistrazione).CodiceEsercizio != Entity.Esercizio)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("La data registrazione deve appartenere all'esercizio che si è scelto di contabilizzare", -1));
                        Entity.DataRegistrazione = (DateTime)e.OldValue;
                        return;
                    }
                    break;

                case nameof(Entity.Infrannuali):
                    // The values are set before the locks and grid columns are recomputed, so
                    // those read the new entity state.
                    ImpostaValoriInfrannuali();
                    ImpostaVisibilitaInfrannuali();
                    break;

                case nameof(Entity.Periodo):
                    // Without a year, the user sees a message tied to the Esercizio field, and no
                    // period values or dates change.
                    if (Entity.Esercizio == 0)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Impostare l'Esercizio di elaborazione", -1, nameof(Entity.Esercizio)));
                        return;
                    }
                    ImpostaValoriInfrannuali();
                    ImpostaVisibilitaInfrannuali();
                    break;

                case nameof(Entity.CodCausaleAnaliticaCosti):
                    OnDataChanged_CausaleAnalitica();
                    break;

                case nameof(Entity.GeneraAnalitica):
                    OnDataChanged_GeneraAnalitica();
                    break;

                case nameof(Entity.CentrodiCostoCosti):
                    // Clearing the centre also clears and locks the sub-centre, so the sub-centre
                    // never refers to a missing parent.
                    SottocentroDiCosto.IsReadOnly = string.IsNullOrEmpty(Entity.CentrodiCostoCosti);
                    if (string.IsNullOrEmpty(Entity.CentrodiCostoCosti))
                        Entity.SottoCdcCosti = string.Empty;
                    break;

                case nameof(Entity.Commessa):
                    // Same parent and child rule for commessa and sottocommessa.
                    Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                    if (string.IsNullOrEmpty(Entity.Commessa))
                        Entity.SottoCommessa = string.Empty;
                    break;

                case nameof(Entity.DettagliCdc):
                    OnDataChanged_DettagliCdc();
                    break;
            }
        }
        private void GestisciVisibilitaColonne()
        {
            // The hidden list is cleared first, so returning to annual mode shows all columns
            // again. Infrannual mode hides the four year-based columns.
            RigheSimulazione.HiddenColumns.Clear();
            if (Entity.Infrannuali == true)
            {
                RigheSimulazione.HiddenColumns.Add(nameof(RigaQuoteContabilizzazione.ResiduoFiscale));
                RigheSimulazione.HiddenColumns.Add(nameof(RigaQuoteContabilizzazione.ResiduoCivilistico));
                RigheSimulazione.HiddenColumns.Add(nameof(RigaQuoteContabilizzazione.NumeroGiorniEsercizio));
                RigheSimulazione.HiddenColumns.Add(nameof(RigaQuoteContabilizzazione.QuotaPersa));
            }
        }

        private void ImpostaValoriInfrannuali()
        {
            string codSezionaleContabile = string.Empty;
            ProprietaDocumentoContabile proprieta;
            Esercizio esercizio;
            // Only annual mode looks up the definitive sezionale. In infrannual mode an empty code
            // is passed on to the entity.
            if (Entity.Infrannuali == false)
            {
                proprieta = mServerCommand.AlbeTor.GetProprietaDocumentoContabile(Entity.Proprieta);
                if (proprieta.IsValid)
                    codSezionaleContabile = proprieta.SezionaleContabileDefinitivo;
            }
            esercizio = mServerCommand.AlbeTor.GetEsercizio(Entity.Esercizio);
            Entity.ImpostaValoriInfrannuali(esercizio, codSezionaleContabile);
        }
        private void ImpostaVisibilitaInfrannuali()
        {
            // The period selector is editable only in infrannual mode. Dates, class, causali and
            // comment are locked in that mode.
            PeriodoElaborazione.IsReadOnly = !Entity.Infrannuali;
            Date.IsReadOnly = Entity.Infrannuali;
            CodClasse.IsReadOnly = Entity.Infrannuali;
            CausaleQuotaPersa.IsReadOnly = Entity.Infrannuali;
            CausaliCespiti.IsReadOnly = Entity.Infrannuali;
            CausaliCespitiFinanziari.IsReadOnly = Entity.Infrannuali;
            CommentoMovimento.IsReadOnly = Entity.Infrannuali;

            // The sezionale lookup switches to the provisional view in infrannual mode.
            if (Entity.Infrannuali)
                Sezionale.ViewName = "SezionaliContabiliProvv";
            else
                Sezionale.ViewName = "SezionaliContabili";

            GestisciVisibilitaColonne();
        }
        private void ImpostaVisibilitaAnalitica()
        {
            // Each child lookup is editable only when its parent is set. The centre of cost is
            // editable only when DettagliCdc is on.
            Commessa.IsReadOnly = string.IsNullOrEmpty(Entity.CodCausaleAnaliticaCosti);
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            CentroDiCosto.IsReadOnly = !Entity.DettagliCdc;
            SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentrodiCostoCosti);
            // The cost-centre detail switch is locked whenever the company parameter ANASegueCOGE
            // is true.
            DettagliCdc.IsReadOnly = Entity.ParametriAziendaAnaliticaEDI.ANASegueCOGE;
        }
        private void ImpostaValoriAnalitica()
        {
            // When the company parameters are null, no field changes. Otherwise commessa and
            // sottocommessa are overwritten with the defaults.
            if (Entity.ParametriAziendaAnaliticaEDI != null)
            {
                Entity.DettagliCdc = Entity.ParametriAziendaAnaliticaEDI.AttivaDettagliAnaliticaCdC;
                Entity.Commessa = Entity.ParametriAziendaAnaliticaEDI.CodCommessaDefault;
                Entity.SottoCommessa = Entity.ParametriAziendaAnaliticaEDI.CodSottoCommessaDefault;
                // The centre-of-cost defaults are copied only when the detail switch, just set
                // from the defaults, is on.
                if (Entity.DettagliCdc)
                {
                    Entity.CentrodiCostoCosti = Entity.ParametriAziendaAnaliticaEDI.CodCDCDefault;
                    Entity.SottoCdcCosti = Entity.ParametriAziendaAnaliticaEDI.CodSottoCdcDefault;
                }
            }
        }

        private void OnDataChanged_DettagliCdc()
        {
            // Turning details on loads the default centre and sub-centre, and turning them off
            // blanks both. The sub-centre lock is then recomputed from the new centre.
            CentroDiCosto.IsReadOnly = !Entity.DettagliCdc;
            if (Entity.DettagliCdc)
            {
                Entity.CentrodiCostoCosti = Entity.ParametriAziendaAnaliticaEDI.CodCDCDefault;
                Entity.SottoCdcCosti = Entity.ParametriAziendaAnaliticaEDI.CodSottoCdcDefault;
            }
            else
            {
                Entity.CentrodiCostoCosti = string.Empty;
                Entity.SottoCdcCosti = string.Empty;
            }
            SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentrodiCostoCosti);
        }

        private void OnDataChanged_GeneraAnalitica()
        {
            if (Entity.GeneraAnalitica)
            {
                // The analytic causale is taken from the property record's default, but only when
                // that default is a Costo-type causale.
                var proprietaCont = mServerCommand.AlbeTor.GetProprietaDocumentoContabile(Entity.Proprieta);
                if (!string.IsNullOrWhiteSpace(proprietaCont.CausaleAnaliticaComDefault) && mServerCommand.AlbeTor.GetCausaleMovimentoAnalitico(proprietaCont.CausaleAnaliticaComDefault).TipoRipartizione == TipoRipartoAnalitico.Costo)
                    Entity.CodCausaleAnaliticaCosti = proprietaCont.CausaleAnaliticaComDefault;

                // The company default is the second choice. It applies only when no causale was
                // set above and that default is also of Costo type.
                if (string.IsNullOrEmpty(Entity.CodCausaleAnaliticaCosti) && !string.IsNullOrEmpty(Entity.ParametriAziendaAnaliticaEDI.CodCausaleComDefault))
                {
                    if (mServerCommand.AlbeTor.GetCausaleMovimentoAnalitico(Entity.ParametriAziendaAnaliticaEDI.CodCausaleComDefault).TipoRipartizione == TipoRipartoAnalitico.Costo)
                        Entity.CodCausaleAnaliticaCosti = Entity.ParametriAziendaAnaliticaEDI.CodCausaleComDefault;
                }
                else
                {
                    DettagliCdc.IsReadOnly = !Entity.GeneraAnalitica;
                }

                // GeneraAnalitica is true on this branch, so these three fields become editable.
                CausaleAnaliticaCosti.IsReadOnly = !Entity.GeneraAnalitica;
                Commessa.IsReadOnly = !Entity.GeneraAnalitica;
                DettagliCdc.IsReadOnly = !Entity.GeneraAnalitica;

                // The locks are recomputed first. ImpostaValoriAnalitica then overwrites commessa
                // and centre fields with the company defaults.
                ImpostaVisibilitaAnalitica();

                ImpostaValoriAnalitica();
            }
            else
                DisabilitaAnalitica();
        }

        private void DisabilitaAnalitica()
        {
            // The locks follow the current GeneraAnalitica value. When it is still true, as on the
            // OnDataLoaded path, the fields stay editable even though they are emptied below.
            CausaleAnaliticaCosti.IsReadOnly = !Entity.GeneraAnalitica;
            Commessa.IsReadOnly = !Entity.GeneraAnalitica;
            Sottocommessa.IsReadOnly = !Entity.GeneraAnalitica;
            CentroDiCosto.IsReadOnly = !Entity.GeneraAnalitica;
            SottocentroDiCosto.IsReadOnly = !Entity.GeneraAnalitica;
            DettagliCdc.IsReadOnly = Entity.ParametriAziendaAnaliticaEDI.ANASegueCOGE;

            // Every analytic field is blanked and DettagliCdc is turned off, leaving no stale code
            // after analytics is disabled.
            Entity.CodCausaleAnaliticaCosti = string.Empty;

            Entity.Commessa = string.Empty;
            Entity.SottoCommessa = string.Empty;

            Entity.CentrodiCostoCosti = string.Empty;
            Entity.SottoCdcCosti = string.Empty;

            Entity.DettagliCdc = false;
        }
        private void OnDataChanged_CausaleAnalitica()
        {
            var causaleAnalitica = Entity.CodCausaleAnaliticaCosti;
            if (!string.IsNullOrEmpty(causaleAnalitica))
            {
                // The causale record decides which analytic dimensions stay filled.
                CausaleMovimentoAnalitico causale = mServerCommand.AlbeTor.GetCausaleMovimentoAnalitico(causaleAnalitica);
                ImpostaVisibilitaAnalitica();
                // The defaults are applied before the causale flags are checked. If the order were
                // reversed, the defaults would put back codes that the causale does not generate.
                ImpostaValoriAnalitica();

                // A causale that does not generate commessa movements blanks commessa and
                // sottocommessa.
                if (!causale.GeneraMovimentoCommessa)
                {
                    Entity.Commessa = string.Empty;
                    Entity.SottoCommessa = string.Empty;
                }
                // A causale that does not generate cost-centre movements blanks both centre fields
                // and turns the detail switch off.
                if (!causale.GeneraMovimentoCentroDiCosto)
                {
                    Entity.CentrodiCostoCosti = string.Empty;
                    Entity.SottoCdcCosti = string.Empty;
                    Entity.DettagliCdc = false;
                }
            }
            else
                DisabilitaAnalitica();
        }
    }
}
