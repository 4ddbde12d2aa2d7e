/*
 * Runs the screen for a header of filter fields (codes, acquisition dates, category, class,
 * subclass, low-cost assets) and a grid of asset rows. OnInit creates the server command and hooks
 * the grid and lookup handlers, so it has to run before any other member is used. OnDataLoaded and
 * OnDataChanged set which header controls are read-only. OnDataSlaveChanged fills and aligns row
 * fields when a cell changes, while the BeforeDataEdit and BeforeDelete handlers veto edits once
 * definitive depreciation exists, and deletes when an asset has movements. Actions either go to
 * the server (Save, Refresh) or open modals that copy a row's fields out and back.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Cespiti
{
	public class PregressoCespitiManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit and shared by server lookups, modal and report entity creation, and
		/// the Save and Refresh actions; it is null until OnInit runs.
		/// </summary>
		protected ActionViewCommand mServerCommand;

		/// <summary>
		/// Subclass lookup, filtered by the header Classe and read-only while Classe is blank.
		/// </summary>
		public CodeControlDescriptor SottoClasse { get; protected set; }

        /// <summary>
        /// Category lookup inside the grid rows; its browser filter excludes one asset typology.
        /// </summary>
        public CodeControlDescriptor RigheCespiti_Categoria { get; protected set; }

        /// <summary>
        /// Editable only while CespitiInferiori is true; OnDataLoaded and OnDataChanged keep it in
        /// step.
        /// </summary>
        public ControlDescriptor LimiteCostoStorico { get; protected set; }

        public GridControlDescriptor RigheCespiti { get; protected set; }

        /// <summary>
        /// Typed view of mEntity; the cast throws InvalidCastException if another entity type is
        /// bound.
        /// </summary>
        public PregressoCespitiEntity Entity => (PregressoCespitiEntity)mEntity;

        public PregressoCespitiManager()
        {
        }

        public override void OnInit()
        {
            // The command is created before the handlers are attached, because every handler and
            // action that reaches the server uses it.
            mServerCommand = CreateCommand<ActionViewCommand>();
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
            SottoClasse.ViewName = ViewNames.SottoClasseCespiti;
            RigheCespiti.BeforeDataEdit = RigheCespiti_BeforeDataEdit;
            RigheCespiti_Categoria.ViewName = ViewNames.CategorieCespiti;
            RigheCespiti_Categoria.BrowserFilter = RigheCespiti_Categoria_BrowserFilter;
            RigheCespiti.BeforeDelete = RigheCespiti_BeforeDelete;
        }

        #region Private Handler

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter is built each time the browser opens, so it uses the current Classe and
            // lists only subclasses of that class.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        // 2012/11/05 const TipologiaCespite.ManutenzioneStraordinaria = 3
        private void RigheCespiti_Categoria_BrowserFilter(BrowserFilterArg arg)
        {
            // Excludes categories whose TipoCespite equals ManutenzioneStraordinaria from the row
            // category browser.
            arg.Filters.Add(new DataParameter("TipoCespite", "TipoCespite", null, DataType.Int, Operator.NotEqual, TipologiaCespite.ManutenzioneStraordinaria));
        }

        private void RigheCespiti_BeforeDelete(BeforeDeleteArg arg)
        {
            // Items that are not asset rows get no checks and no CancelMessage, so their delete
            // goes ahead.
            var riga = arg.CurrentItem as RigaPregressoCespiti;
            if (riga != null)
            {
                // A row with movements is refused before the confirmation, so the user is never
                // asked about a delete that cannot happen.
                if (riga.EsisteMovimento)
                {
                    arg.CancelMessage = new TextItem("Non è possibile cancellare la riga: esiste almeno un movimento che utilizza il cespite");
                    return;
                }
                // Only a No answer sets CancelMessage; a Yes leaves the delete to go ahead.
                var message = ClientCommand.ShowUserMessage(new TextItem("L'operazione comporta l'eliminazione definitiva del cespite. \nSi desidera continuare?"), UserMessageButton.YesNo);
                if (message == UserMessageResult.No)
                {
                    arg.CancelMessage = new TextItem("Operazione Annullata");
                }
            }
        }

        /// <summary>
        /// Effettua il controllo sulla modifica delle properties.
        /// </summary>
        /// <param name="arg">Parametri dell'evento</param>
        protected virtual void RigheCespiti_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var riga = arg.CurrentItem as RigaPregressoCespiti;

            // Once definitive depreciation exists, every column except Action_CMDatiAmmortamento
            // is locked; that column stays open because its modal gets
            // EsisteAmmortamentoDefinitivo and enforces its own limits.
            if (Entity.EsisteAmmortamentoDefinitivo && arg.Property != "Action_CMDatiAmmortamento")
            {
                arg.CancelMessage = new TextItem("Impossibile Modificare il valore. Sono già state rilevate le quote d'ammortamento in maniera definitiva almeno per un esercizio.");
                return;
            }
            switch (arg.Property)
            {
                case RigaPregressoCespiti.PropertyQuotaAmmortamentoCivilistica:
                    // Without separate civil management the civil quota is not typed in;
                    // OnDataSlaveChanged copies it from the ordinary quota.
                    if (!riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        arg.CancelMessage = new TextItem("Non è possibile indicare una quota civilistica per un cespite che non ha le gestioni separate");
                    }
                    break;
                case RigaPregressoCespiti.PropertyQuotaAmmortamentoOrdinaria:
                    // For financial depreciation the value comes from the Dati Ammortamento modal,
                    // which also sets the civil quota when management is not separate.
                    if (riga.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
                    {
                        arg.CancelMessage = new TextItem("Non è possibile compilare l'ammortamento fiscale: il cespite è soggetto ad ammortamento finanziario. Compilare il dato nella maschera richiamabile dalla colonna Dati Ammortamento");
                    }
                    break;
            }
        }

        #endregion

        #region Override

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Blank means null, empty or whitespace; subclass stays locked until a class is
            // chosen.
            SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Classe);
            LimiteCostoStorico.IsReadOnly = !Entity.CespitiInferiori;
            if (Entity.EsisteAmmortamentoDefinitivo)
            {
                // The warning is shown on every load while definitive depreciation exists.
                ProponiMessaggio();
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string sFn = e.Property;
            switch (sFn)
            {
                case PregressoCespitiEntity.PropertyCespitiInferiori:
                    if (Entity.CespitiInferiori)
                    {
                        // Enabling low-cost assets proposes ImportoAmmtoIntegrale as the limit and
                        // unlocks it for changes.
                        Entity.LimiteCostoStorico = Entity.ImportoAmmtoIntegrale;
                        LimiteCostoStorico.IsReadOnly = false;
                    }
                    else
                    {
                        // Disabling resets the limit to 0 and locks it, so no old limit goes into
                        // the filters or the report.
                        Entity.LimiteCostoStorico = 0;
                        LimiteCostoStorico.IsReadOnly = true;
                    }
                    break;
                case PregressoCespitiEntity.PropertyClasse:
                    // The subclass is emptied on every class change, since the old value may not
                    // match the new class filter.
                    SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Classe);
                    Entity.Sottoclasse = String.Empty;
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            var riga = e.CurrentItem as RigaPregressoCespiti;

            switch (e.Property)
            {
                case RigaPregressoCespiti.PropertyAnagraficaCespite:
                    // Reads the asset registry record for the code just entered; when it is not
                    // valid the row fields stay as they were.
                    var ce = AlbeTorCespiti.GetAnagraficaCespiti(mServerCommand.AlbeTor, riga.AnagraficaCespite);
                    if (ce.IsValid)
                    {
                        riga.Descrizione = ce.Descrizione;
                        riga.Categoria = ce.Categoria;
                        // A registry pick starts the row at quantity 1, 100 percent deductibility
                        // and no linked asset in depreciation.
                        riga.Qta = 1;
                        riga.CespiteInAmmortamento = String.Empty;
                        riga.ClasseCespite = ce.ClasseCespite;
                        riga.SottoClasseCespite = ce.SottoClasseCespite;
                        riga.ManutenzioneOrdinaria = ce.ManutenzioneOrdinaria;
                        riga.PercentualeDeducibilita = 100;
                        riga.TipoAmmortamento = ce.TipoAmmortamento;
                    }
                    // Runs whether or not the lookup was valid, using whatever category the row
                    // now holds, and skips blank ones.
                    if (!String.IsNullOrWhiteSpace(riga.Categoria))
                    {
                        AggiornaCategoria(riga);
                    }
                    break;
                case RigaPregressoCespiti.PropertyCategoria:
                    AggiornaCategoria(riga);
                    break;
                case RigaPregressoCespiti.PropertyAmmCivilisticoDiversoDaFiscale:
                    if (!riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        // Turning separate management off makes the civil quota equal to the
                        // ordinary quota again.
                        riga.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoOrdinaria;
                    }
                    break;
                case RigaPregressoCespiti.PropertyDataAcquisto:
                    // Only rows with separate civil management handled by useful life follow the
                    // purchase date; the start is always overwritten, but an existing end date is
                    // kept.
                    if (riga.AmmCivilisticoDiversoDaFiscale && riga.GestitoAVitaUtile)
                    {
                        riga.DataInizioVitaUtile = riga.DataAcquisto;
                        if (DBHelper.IsNullDate(riga.DataFineVitaUtile) && !DBHelper.IsNullDate(riga.DataInizioVitaUtile) && riga.DurataVitaUtile != 0)
                        {
                            // Duration counts both ends: start 2023-01-01 with duration 365 gives
                            // AddDays(364) = 2023-12-31.
                            riga.DataFineVitaUtile = riga.DataInizioVitaUtile.AddDays(riga.DurataVitaUtile - 1);
                        }
                    }
                    break;
                case RigaPregressoCespiti.PropertyQuotaAmmortamentoOrdinaria:
                    if (!riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        riga.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoOrdinaria;
                    }
                    break;
            }
        }
        
        protected override void OnAction(String action)
        {
            switch (action)
            {
                case "Refresh":
                    // Refresh and Stampa are passed on to private helpers; actions not matched
                    // here go to the base class.
                    Refresh();
                    break;

                case "Stampa":
                    Stampa();
                    break;
                
                case "Save":
                    EffettuaSalvataggio();
                    break;

                case "CMDatiAnagrafici":
                    ApriModaleDatiAnagrafici();
                    break;

                case "CMDatiAmmortamento":
                    ApriModaleDatiAmmortamento();
                    break;

                case "Cancel":
                    // Cancel drops the grid rows by setting the row list to null.
                    Entity.RigheCespiti = null;
                    break;

                case "CMVisualizzaCespite":
                    // Opens the card of the linked asset in depreciation; OnAllowAction enables
                    // this action only when the current row has one.
                    var riga = RigheCespiti.CurrentItem as RigaPregressoCespiti;
                    if (riga != null)
                    {
                        ClientCommand.ShowCard("CespitiInAmm", riga.CespiteInAmmortamento);
                    }
                    break;

                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Ritorna True se l'azione può essere eseguita
        /// </summary>
        /// <param name="action">Operazione da eseguire</param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "CMDatiAnagrafici":
                    // The registry data modal is blocked once definitive depreciation exists; the
                    // depreciation modal is not listed, so the base class decides it.
                    return !Entity.EsisteAmmortamentoDefinitivo;

                case "CMVisualizzaCespite":
                    var riga = RigheCespiti.CurrentItem as RigaPregressoCespiti;
                    // Disabled when no row is selected or its linked asset code is null or empty.
                    if (riga != null && !String.IsNullOrEmpty(riga.CespiteInAmmortamento))
                    {
                        return true;
                    }
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }

        #endregion

        /// <summary>
        /// Apre la modale con i dati per l'ammortamento del cespite
        /// </summary>
        private void ApriModaleDatiAmmortamento()
        {
            // Fills a server-created modal entity from the current row and header; a null return
            // from ShowModal is taken as no change.
            var riga = RigheCespiti.CurrentItem as RigaPregressoCespiti;
            var modalEntity = mServerCommand.GetEntity<DatiAmmortamentoCespitiEntity>(ViewNames.DatiAmmortamentoCespiti);
            modalEntity.AbilitaAmmtoCivilistico = riga.AmmCivilisticoDiversoDaFiscale;
            modalEntity.AVitaUtile = riga.GestitoAVitaUtile;
            modalEntity.CSNonAmmortizzabile = riga.CSNonAmmortizzabile;
            modalEntity.QuotaPersa = riga.QuotaPersa;
            modalEntity.VariazioneFondo = riga.VariazioneFondo;
            modalEntity.VariazioneFondoBil = riga.VariazioneFondoBil;
            modalEntity.EsisteAmmortamentoDefinitivo = Entity.EsisteAmmortamentoDefinitivo;
            modalEntity.TipoAmmortamento = riga.TipoAmmortamento;
            modalEntity.QuotaAmmortamentoFinanziario = riga.QuotaAmmortamentoFinanziario;
            modalEntity = (DatiAmmortamentoCespitiEntity)ClientCommand.ShowModal(ViewNames.DatiAmmortamentoCespiti, modalEntity);
            if (modalEntity != null)
            {
                // Only these depreciation values come back from the modal; the flags and
                // TipoAmmortamento sent in are not written back.
                riga.CSNonAmmortizzabile = modalEntity.CSNonAmmortizzabile;
                riga.QuotaPersa = modalEntity.QuotaPersa;
                riga.VariazioneFondo = modalEntity.VariazioneFondo;
                riga.VariazioneFondoBil = modalEntity.VariazioneFondoBil;
                riga.NrGGEsercizio = modalEntity.NrGGEsercizio;
                riga.QuotaAmmortamentoFinanziario = modalEntity.QuotaAmmortamentoFinanziario;
                // Setto le quote civilistiche per i cespiti finanziari se non gestiti a vita utile
                if (!riga.AmmCivilisticoDiversoDaFiscale && riga.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
                {
                    // This keeps a non-separate financial row consistent, since its fiscal quota
                    // column is locked in RigheCespiti_BeforeDataEdit.
                    riga.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoFinanziario;
                }
            }
        }

        /// <summary>
        /// Apre la modale con i dati anagrafico del cespite.
        /// </summary>
        private void ApriModaleDatiAnagrafici()
        {
            // Same round trip for registry data; AbilitaAmmtoCivilistico and TipoAmmortamento are
            // sent but not read back, while the fields below are.
            var riga = RigheCespiti.CurrentItem as RigaPregressoCespiti;
            var modalEntity = mServerCommand.GetEntity<DatiAnagraficiCespitiEntity>(ViewNames.DatiAnagraficiCespiti);
            modalEntity.AbilitaAmmtoCivilistico = riga.AmmCivilisticoDiversoDaFiscale;
            modalEntity.AVitaUtile = riga.GestitoAVitaUtile;
            modalEntity.ClasseCespite = riga.ClasseCespite;
            modalEntity.DataInizioVitaUtile = riga.DataInizioVitaUtile;
            modalEntity.DataFineVitaUtile = riga.DataFineVitaUtile;
            modalEntity.DurataVitaUtile = riga.DurataVitaUtile;
            modalEntity.ManutenzioneOrdinaria = riga.ManutenzioneOrdinaria;
            modalEntity.PercentualeCivilistica = riga.PercentualeCivilistica;
            modalEntity.PercentualeDeducibilita = riga.PercentualeDeducibilita;
            modalEntity.PercentualeFiscale = riga.PercentualeFiscale;
            modalEntity.SottoClasseCespite = riga.SottoClasseCespite;
            modalEntity.TipoCespite = riga.TipoCespite;
            modalEntity.TipoAmmortamento = riga.TipoAmmortamento;
            modalEntity.ContributoConcedente = riga.ContributoConcedente;
            modalEntity.DurataConcessione = riga.DurataConcessione;
            modalEntity = (DatiAnagraficiCespitiEntity)ClientCommand.ShowModal(ViewNames.DatiAnagraficiCespiti, modalEntity);
            if (modalEntity != null)
            {
                riga.GestitoAVitaUtile = modalEntity.AVitaUtile;
                riga.ClasseCespite = modalEntity.ClasseCespite;
                riga.DataInizioVitaUtile = modalEntity.DataInizioVitaUtile;
                riga.DataFineVitaUtile = modalEntity.DataFineVitaUtile;
                riga.DurataVitaUtile = modalEntity.DurataVitaUtile;
                riga.ManutenzioneOrdinaria = modalEntity.ManutenzioneOrdinaria;
                riga.PercentualeCivilistica = modalEntity.PercentualeCivilistica;
                riga.PercentualeDeducibilita = modalEntity.PercentualeDeducibilita;
                riga.PercentualeFiscale = modalEntity.PercentualeFiscale;
                riga.SottoClasseCespite = modalEntity.SottoClasseCespite;
                riga.TipoCespite = modalEntity.TipoCespite;
                riga.ContributoConcedente = modalEntity.ContributoConcedente;
                riga.DurataConcessione = modalEntity.DurataConcessione;
            }
        }

        private void AggiornaCategoria(RigaPregressoCespiti riga)
        {
            // Loads the category record by code through the server and lets the entity apply it to
            // the row; called after a category change and after an asset code pick.
            var catcesp = AlbeTorCommon.GetCategorieCespiti(mServerCommand.AlbeTor, riga.Categoria);
            Entity.SetCategoria(catcesp, riga);
        }

        /// <summary>
        /// Effettua il salvataggio dell'entity.
        /// </summary>
        private void EffettuaSalvataggio()
        {
            // Success means a non-null result with no messages; only then the rows are cleared,
            // otherwise they stay for correction.
            var result = mServerCommand.ExecuteAction("Save", Entity);
            if (result != null && !result.HasMessages)
            {
                ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo"));
                Entity.RigheCespiti = null;
            }
        }

        private void Refresh()
        {
            // The result is not examined; any reload is left to the server action.
            mServerCommand.ExecuteAction("Refresh", Entity);
        }

        private void Stampa()
        {
            // The report gets a copy of the current header filters and opens in preview.
            var entity = mServerCommand.GetEntity<PregressoCespitiReportEntity>(ItemName.ReportPregressoCespiti);
            entity.DalCodice = Entity.DalCodice;
            entity.AlCodice = Entity.AlCodice;
            entity.CespitiInferiori = Entity.CespitiInferiori;
            entity.LimiteCostoStorico = Entity.LimiteCostoStorico;
            entity.DallaDataAcquisizione = Entity.DallaDataAcquisizione;
            entity.AllaDataAcquisizione = Entity.AllaDataAcquisizione;
            entity.Categoria = Entity.Categoria;
            entity.Classe = Entity.Classe;
            entity.Sottoclasse = Entity.Sottoclasse;
            ClientCommand.ShowReport(ItemName.ReportPregressoCespiti, entity, PrintAction.Preview);
        }

        private void ProponiMessaggio()
        {
            // A single warning inside a titled message list.
            var myMessageList = new MessageList();
            myMessageList.Add(new MessageItem("Esistono delle quote di ammortamento già registrate in definitivo.E' possibile modificare solo i dati di vita utile", MessageType.Warning));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), myMessageList);
        }

    }
}
