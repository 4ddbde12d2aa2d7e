/*
 * Drives a multi-phase wizard whose phases are named by NomeFase. The user filters by one of three
 * mutually exclusive sources, the _OP, _IC and _MPS groups, then edits the master grid
 * RigheProdottiFiniti and the slave grid RigheMateriali. OnInit must run first, because it creates
 * mServerCommand, whose AlbeTor every server lookup here uses. Filter edits set
 * Entity.DaRicalcolare, which OnBeforeAction reads on NextPhase from Filtri to decide whether to
 * rebuild the selection. Grid edits recompute quantities, sequences and conversion factors, and
 * the detail-dialog handlers cache each row's edited movement details in two dictionaries between
 * openings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Wizard manager layered on CategorieArticoliWizardManager. It reacts to framework callbacks
    /// (OnInit, OnDataLoaded, OnBeforeAction, OnAfterAction, OnDataChanged, OnDataSlaveChanged,
    /// OnAllowAction, OnAction) and to grid and lookup delegates it registers itself. Most
    /// decisions read or write the VersamentoProdottiFinitiEntity exposed by Entity.
    /// </summary>
    public class VersamentoProdottiFinitiManager : CategorieArticoliWizardManager
    {
        #region Code
        /// <summary>
        /// Created in OnInit. Every server lookup, action and refresh below goes through its
        /// AlbeTor, so nothing that uses it may run before OnInit.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Key found in mDettagliModificatiTeste when the finished-product detail dialog opens, or
        /// null when that row has no cached edits yet. RigheProdottiFiniti_OnDetailClose uses this
        /// exact instance to remove the stale entry before storing the new one.
        /// </summary>
        private DettagliModificati mKey;

        /// <summary>
        /// Detail result for the finished-product row whose dialog is open. It comes either from
        /// the cache or from the server in RigheProdottiFiniti_OnDetailGetEntity. On close its
        /// DettagliMovimentazione is replaced with the dialog output and it is stored back in the
        /// cache.
        /// </summary>
        private DettagliRigaAvanzamentoOrdineProduzioneResult mDettagliRigaAvanzamentoOrdineProduzioneResult;
        /// <summary>
        /// Fresh key built each time the finished-product dialog opens, from the row's IdDocumento
        /// and a fixed IdRiga of 1. The close handler adds the updated result under this key.
        /// </summary>
        private DettagliModificati mDettagliModificatiKey;
        /// <summary>
        /// Parameters produced by Entity.GeneraParametriDettagli for the finished-product dialog,
        /// passed to the server when building the modal entity.
        /// </summary>
        private ParametriDettagli mParametriDettagli;

        /// <summary>
        /// Material-grid counterpart of mKey: the cached key matching the open material row, or
        /// null, removed on close before the new entry is added.
        /// </summary>
        private DettagliModificati mKeyMateriali;

        /// <summary>
        /// Detail result for the material row whose dialog is open, loaded from
        /// mDettagliModificatiRighe or from the server, then updated and re-cached on close.
        /// </summary>
        private DettagliRigaAvanzamentoOrdineProduzioneResult mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali;
        /// <summary>
        /// Key for the open material row, built from its IdDocumento and IdRiga; used as the cache
        /// key when the dialog closes.
        /// </summary>
        private DettagliModificati mDettagliModificatiKeyMateriali;
        /// <summary>
        /// Parameters for the open material dialog. Besides feeding the server call, its
        /// Causale1_MovimentoDaDepositoADeposito flag picks the dialog name on open and the summing
        /// rule on close, so it must still describe the same row when the dialog closes.
        /// </summary>
        private ParametriDettagli mParametriDettagliMateriali;
        #endregion Code
        #region Properties
        /// <summary>
        /// Control descriptors for the filter and grid controls. OnInit and the AbilitaControlli_*
        /// methods dereference them, so each must already be set when OnInit runs. The _OP, _IC and
        /// _MPS suffixes mark the three filter groups switched by Entity.OrdiniProduzioneFiltro,
        /// Entity.ImpegniCliente and Entity.PianiMPS.
        /// </summary>
        public EstroAF.ControlDescriptor OrdiniProduzione { get; protected set; }
        public CodeControlDescriptor ArticoloDa_OP { get; protected set; }
        public CodeControlDescriptor ArticoloA_OP { get; protected set; }
        public CodeControlDescriptor Deposito { get; protected set; }
        public CodeControlDescriptor ClasseOrdine_OP { get; protected set; }
        public EstroAF.ControlDescriptor ConsideraRevisioni_OP { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_OP { get; protected set; }
        public EstroAF.ControlDescriptor ImpegniCliente { get; protected set; }
        public CodeControlDescriptor ArticoloDa_IC { get; protected set; }
        public CodeControlDescriptor ArticoloA_IC { get; protected set; }
        public EstroAF.ControlDescriptor ConsideraRevisioni_IC { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_IC { get; protected set; }
        public CodeControlDescriptor Deposito_IC { get; protected set; }
        public CodeControlDescriptor ClasseOrdine_IC { get; protected set; }
        public CodeControlDescriptor Cliente_IC { get; protected set; }
        public CodeControlDescriptor CategoriaCliente_IC { get; protected set; }
        public EstroAF.ControlDescriptor PianiMPS { get; protected set; }
        public CodeControlDescriptor ArticoloDa_MPS { get; protected set; }
        public CodeControlDescriptor ArticoloA_MPS { get; protected set; }
        public EstroAF.ControlDescriptor ConsideraRevisioni_MPS { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_MPS { get; protected set; }
        public CodeControlDescriptor Classe_MPS { get; protected set; }
        /// <summary>
        /// Master grid: one TestaDocumentoSelezioniVersamentoProdottiFiniti per row. Its current
        /// item supplies the owning IdDocumento for every material-row edit and for the master
        /// context-menu commands.
        /// </summary>
        public GridControlDescriptor RigheProdottiFiniti { get; protected set; }
        public EstroAF.ControlDescriptor RigheProdottiFiniti_TipoValorizzazionePF { get; protected set; }
        /// <summary>
        /// Slave grid of RigaDocumentoSelezioniVersamentoProdottiFiniti rows belonging to the
        /// current master row. ImpostaRigaLegame and ImpostaVisibilitaColonneSlave change its
        /// column controls per row.
        /// </summary>
        public GridControlDescriptor RigheMateriali { get; protected set; }
        public EstroAF.ControlDescriptor RigheMateriali_TipoFiglio { get; protected set; }
        public CodeControlDescriptor RigheMateriali_CodiceElemento { get; protected set; }
        public CodeControlDescriptor RigheMateriali_IdRevisioneSemilavorato { get; protected set; }
        public CodeControlDescriptor RigheMateriali_Deposito { get; protected set; }
        public CodeControlDescriptor RigheMateriali_UnitaMisura { get; protected set; }
        public EstroAF.ControlDescriptor RigheMateriali_FattoreConversione { get; protected set; }
        public EstroAF.ControlDescriptor RigheMateriali_QuantitaDaScaricareBase { get; protected set; }
        public ComboControlDescriptor RigheMateriali_TipoValorizzazione { get; protected set; }
        /// <summary>
        /// Result panels for the ListaControllo and Esito phases. OnAfterAction hides the positive
        /// list of ListaControllo, and OnInit wires row selection on the positive list of Esito.
        /// </summary>
        public OperationResultControlDescriptor ListaControllo { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }
        /// <summary>
        /// Analytic filter controls. Commessa's browser filter depends on the causale's
        /// TipoRipartoCausaleAnalitica, and Sottocommessa is read-only until a Commessa is set.
        /// </summary>
        public CodeControlDescriptor CausaleAnaliticaCommessa { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        #endregion Properties
        #region Methods
        /// <summary>
        /// Typed view of the base mEntity. The cast throws if the wizard was loaded with a
        /// different entity type, so every handler here assumes a VersamentoProdottiFinitiEntity.
        /// </summary>
        public VersamentoProdottiFinitiEntity Entity
        {
            get { return (VersamentoProdottiFinitiEntity)mEntity; }
        }

        /// <summary>
        /// Phase names compared with Entity.CurrentState. This class tests only Filtri,
        /// ListaControllo and Esito.
        /// </summary>
        private struct NomeFase
        {
            public const string Filtri = "Filtri";
            public const string Selezione = "Selezione";
            public const string Simulazione = "Simulazione";
            public const string ListaControllo = "ListaControllo";
            public const string Esito = "Esito";
        }

        /// <summary>
        /// Last sequence handed out per IdDocumento of a master row. The first material edit seen
        /// for a document records that row's own Sequenza unchanged. Later edits increment the
        /// stored value and assign it, e.g. first edit on document 10 with Sequenza 5 stores 5, and
        /// the next gets 6.
        /// </summary>
        private Dictionary<int, int> mDictUltimaSequenza = new Dictionary<int, int>();

        /// <summary>
        /// Cache of edited movement details for master rows, keyed by (IdDoc, IdRiga = 1).
        /// OnBeforeAction replaces it with an empty dictionary whenever a recalculation is
        /// confirmed, so edits made against an old selection are not reused.
        /// </summary>
        protected Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult> mDettagliModificatiTeste =
           new Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult>();
        /// <summary>
        /// Cache of edited movement details for material rows, keyed by (IdDoc, IdRiga of the
        /// material row). It is reset together with mDettagliModificatiTeste.
        /// </summary>
        protected Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult> mDettagliModificatiRighe =
          new Dictionary<DettagliModificati, DettagliRigaAvanzamentoOrdineProduzioneResult>();

        /// <summary>
        /// Empty constructor; all setup that touches controls or the server happens in OnInit.
        /// </summary>
        public VersamentoProdottiFinitiManager()
        {
        }

        public override void OnInit()
        {
            // The base initialisation runs first; the control descriptors used below must exist
            // when this method continues.
            base.OnInit();

            // The command must exist before any lookup: every AlbeTor* call in this class passes
            // mServerCommand.AlbeTor.
            mServerCommand = CreateCommand<WizardCommand>();

            // Each code control gets the server view used for its lookup. Article pickers share
            // Articoli_BrowserFilter, which limits results to the production article type and,
            // when date validity is enabled, to articles still valid at DataApplicazione.
            ArticoloDa_OP.ViewName = "AnagraficaArticoli";
            ArticoloDa_OP.BrowserFilter = Articoli_BrowserFilter;
            ArticoloA_OP.ViewName = "AnagraficaArticoli";
            ArticoloA_OP.BrowserFilter = Articoli_BrowserFilter;
            ClasseOrdine_OP.ViewName = "CodClasseOrdiniProduzione";
            IdRevisioneProdottoFinito_OP.ViewName = "RevisioneDistintaBase";
            Deposito.ViewName = "Depositi";


            ArticoloDa_IC.ViewName = "AnagraficaArticoli";
            ArticoloDa_IC.BrowserFilter = Articoli_BrowserFilter;
            ArticoloA_IC.ViewName = "AnagraficaArticoli";
            ArticoloA_IC.BrowserFilter = Articoli_BrowserFilter;
            IdRevisioneProdottoFinito_IC.ViewName = "RevisioneDistintaBase";
            Deposito_IC.ViewName = "Depositi";
            ClasseOrdine_IC.ViewName = "CodClasseOrdiniAttivi";
            Cliente_IC.ViewName = "AnagraficaClienti";
            CategoriaCliente_IC.ViewName = "CategorieClienti";

            ArticoloDa_MPS.ViewName = "AnagraficaArticoli";
            ArticoloDa_MPS.BrowserFilter = Articoli_BrowserFilter;
            ArticoloA_MPS.ViewName = "AnagraficaArticoli";
            ArticoloA_MPS.BrowserFilter = Articoli_BrowserFilter;
            IdRevisioneProdottoFinito_MPS.ViewName = "RevisioneDistintaBase";
            Classe_MPS.ViewName = "CodClassePianiMPS";

            // Master rows come only from the server-side selection, so the user can neither add
            // nor delete them here.
            RigheProdottiFiniti.AllowAddNew = false;
            RigheProdottiFiniti.AllowDelete = false;
            // Moving the master cursor recomputes which material columns are visible and editable.
            RigheProdottiFiniti.CurrentPositionChanged = RigheProdottiFiniti_CurrentPositionChanged;
            // Both grids open the same "DettagliMovimentazione" detail. The OnDetailGetEntity
            // handler builds the modal entity or cancels with a message, and OnDetailClose
            // receives the edited detail list.
            RigheProdottiFiniti.DetailItemName = "DettagliMovimentazione";
            RigheProdottiFiniti.OnDetailGetEntity = RigheProdottiFiniti_OnDetailGetEntity;
            RigheProdottiFiniti.OnDetailClose = RigheProdottiFiniti_OnDetailClose;

            // BeforeDataEdit vetoes edits of locked material columns, see
            // RigheMateriali_BeforeDataEdit.
            RigheMateriali.BeforeDataEdit = RigheMateriali_BeforeDataEdit;
            RigheMateriali_CodiceElemento.ViewName = "AnagraficaArticoli";
            // Material code and semi-finished revision lookups filter on the current row's
            // TipoFiglio and Articolo, so their content changes from row to row.
            RigheMateriali_CodiceElemento.BrowserFilter = RigheMateriali_CodiceElemento_BrowserFilter;
            RigheMateriali.DetailItemName = "DettagliMovimentazione";
            RigheMateriali.OnDetailGetEntity = RigheMateriali_OnDetailGetEntity;
            RigheMateriali.OnDetailClose = RigheMateriali_OnDetailClose;
            RigheMateriali_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            RigheMateriali_IdRevisioneSemilavorato.BrowserFilter = RigheMateriali_IdRevisioneSemilavorato_BrowserFilter;
            RigheMateriali_Deposito.ViewName = "Depositi";
            RigheMateriali_UnitaMisura.ViewName = "UnitaMisura";

            // Selecting a row in the Esito positive list opens the related warehouse movement
            // card.
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;

            // The Commessa lookup is narrowed by the causale's distribution type; the
            // Sottocommessa lookup is narrowed by the chosen Commessa.
            CausaleAnaliticaCommessa.ViewName = "CausaliAnaMovCommesse";
            Commessa.ViewName = "Commesse";
            Commessa.BrowserFilter = Commessa_BrowserFilter;
            Sottocommessa.ViewName = "SottoCommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            // The base loads the entity first; everything below reads Entity.
            base.OnDataLoaded();

            // Reapplies read-only states from the three source flags, because a loaded entity can
            // arrive with any of them set.
            AbilitaControlli_OP();
            AbilitaControlli_IC();
            AbilitaControlli_MPS();


            // Revision lookups filter on the matching ArticoloDa field, read when the lookup
            // opens, so they follow the current entity values.
            IdRevisioneProdottoFinito_OP.BrowserFilter = IdRevisioneProdottoFinito_OP_BrowserFilter;
            IdRevisioneProdottoFinito_IC.BrowserFilter = IdRevisioneProdottoFinito_IC_BrowserFilter;
            IdRevisioneProdottoFinito_MPS.BrowserFilter = IdRevisioneProdottoFinito_MPS_BrowserFilter;

            // Runs after AbilitaControlli_OP, which set Sottocommessa from OrdiniProduzioneFiltro,
            // so this Commessa-based rule decides its final state.
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            // With no OrdiniProduzione data the selection must be rebuilt, so DaRicalcolare is
            // forced true. Otherwise it stays true if already true, or becomes true when the
            // master TableName is empty.
            if (Entity.OrdiniProduzione != null)
                Entity.DaRicalcolare = Entity.DaRicalcolare ||
                                       Entity.OrdiniProduzione.Master.TableName == "" &&
                                       Entity.OrdiniProduzione.Master.TableName == "";
            else
                Entity.DaRicalcolare = true;

            // Warns on load if Entity.MagazzinoDaAggiornare is set.
            CheckMagazzinoDaAggiornare();
        }

        protected override void OnAfterAction(string action)
        {
            // The base action runs first, so Entity.CurrentState below is read after it has
            // completed.
            base.OnAfterAction(action);

            // Only NextPhase gets post-processing, and only for the ListaControllo and Esito
            // states.
            if (action == "NextPhase")
            {
                switch (Entity.CurrentState)
                {
                    case NomeFase.ListaControllo:
                        // The positive result list is hidden on the control-list step, so only
                        // problems are shown.
                        ListaControllo.ShowPositiveResult = false;


                        // With no negative outcome rows, or none at all, a dialog reports that the
                        // control list ran without errors. Without this the user would see an
                        // empty panel.
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            MessageList messages = new MessageList();
                            messages.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1,
                                MessageType.Warning));
                            ClientCommand.ShowUserMessage(new TextItem("Errori", -1), messages);
                        }

                        break;

                    case NomeFase.Esito:
                        // Clearing OrdiniProduzione after the outcome step means the next
                        // NextPhase from Filtri finds it null, forces DaRicalcolare and starts
                        // with empty detail caches.
                        ListaControllo.ShowPositiveResult = false;
                        Entity.OrdiniProduzione = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Pre-action check. Adding an Error item to the returned list is how this method reports
        /// that the user stopped the step. The base result is not merged into this list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList messages = new MessageList();

            switch (action)
            {
                case "NextPhase":
                    // Checks run only when leaving Filtri with a registration date set; a null
                    // date skips them all.
                    if (Entity.CurrentState == NomeFase.Filtri)
                        if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
                        {
                            // When earlier selection data exists, the user changed something and
                            // DaRicalcolare is set, the user is asked before the old work is
                            // discarded. Declining returns an Error and leaves the caches intact.
                            if (Entity.OrdiniProduzione != null)
                            {
                                //Se la TMP non è vuota (ovvero ha già dei dati) allora chiedo se voglio ricalcolare,
                                //nel caso in cui la proprietà DaRicalcolare fosse true.
                                if (!Entity.OrdiniProduzione.Master.IsEmpty ||
                                    !Entity.OrdiniProduzione.Slave.IsEmpty)
                                {
                                    if (HasDataChanged && Entity.DaRicalcolare)
                                    {
                                        if (ClientCommand.ShowUserMessage(
                                            new TextItem(
                                                "È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?",
                                                -1), UserMessageButton.YesNo) ==
                                            UserMessageResult.No)
                                        {
                                            messages.Add(new MessageItem("Operazione interrotta dall'utente", -1,
                                                MessageType.Error));
                                            // This break leaves the whole switch, skipping the
                                            // empty-table block below, which could not apply
                                            // anyway since the tables are not empty.
                                            break;
                                        }

                                        // CheckFiltri returns false when every filter is blank.
                                        // The user is warned that loading may be slow and can
                                        // cancel.
                                        if (!CheckFiltri())
                                        {
                                            if (ClientCommand.ShowUserMessage(new TextItem(
                                                    "Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?",
                                                    -1),
                                                    UserMessageButton.YesNo) ==
                                                UserMessageResult.No)
                                            {
                                                messages.Add(new MessageItem("Operazione interrotta dall'utente", -1,
                                                    MessageType.Error));
                                                break;
                                            }
                                        }

                                        // Confirmed recalculation: both detail caches are replaced
                                        // so edits keyed to the old rows cannot attach to the new
                                        // ones.
                                        Entity.DaRicalcolare = true;
                                        mDettagliModificatiTeste =
                                            new Dictionary<DettagliModificati,
                                                DettagliRigaAvanzamentoOrdineProduzioneResult>();
                                        mDettagliModificatiRighe =
                                            new Dictionary<DettagliModificati,
                                                DettagliRigaAvanzamentoOrdineProduzioneResult>();
                                    }
                                }
                            }

                            //Se la TMP è vuota allora setto la proprietà DaRicalcolare a true per far eseguire l'azione Selezione
                            if (Entity.OrdiniProduzione == null ||
                                Entity.OrdiniProduzione.Master.IsEmpty && Entity.OrdiniProduzione.Slave.IsEmpty)
                            {
                                Entity.DaRicalcolare = true;
                                mDettagliModificatiTeste =
                                    new Dictionary<DettagliModificati,
                                        DettagliRigaAvanzamentoOrdineProduzioneResult>();
                                mDettagliModificatiRighe =
                                    new Dictionary<DettagliModificati,
                                        DettagliRigaAvanzamentoOrdineProduzioneResult>();

                                if (!CheckFiltri())
                                    if (ClientCommand.ShowUserMessage(
                                            new TextItem(
                                                "Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?",
                                                -1),
                                            UserMessageButton.YesNo) ==
                                        UserMessageResult.No)
                                    {
                                        messages.Add(new MessageItem("Operazione interrotta dall'utente", -1,
                                            MessageType.Error));
                                    }
                            }
                        }

                    break;
                case "SaveState":
                    // Same DaRicalcolare rule as OnDataLoaded, applied before the state is saved.
                    if (Entity.OrdiniProduzione != null)
                        Entity.DaRicalcolare = (Entity.DaRicalcolare ||
                                                (Entity.OrdiniProduzione.Master.TableName == "") &&
                                                (Entity.OrdiniProduzione.Master.TableName == ""));
                    else Entity.DaRicalcolare = true;
                    break;
                default:
                    break;
            }

            return messages;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Dispatches on the changed entity property name. Most branches end by setting
            // DaRicalcolare, so the next NextPhase from Filtri rebuilds the selection.
            switch (e.Property)
            {
                // The three source flags are mutually exclusive. Turning one on clears the other
                // two flags and their filters, reapplies all read-only states, and defaults its
                // registration range to the first and last day of the month containing
                // DataApplicazione. Turning it off only nulls its range.
                case "OrdiniProduzioneFiltro":
                    if (Entity.OrdiniProduzioneFiltro)
                    {
                        Entity.ImpegniCliente = false;
                        Entity.PianiMPS = false;

                        AbilitaControlli_OP();
                        AbilitaControlli_IC();
                        AbilitaControlli_MPS();

                        PulisciFiltri_IC();
                        PulisciFiltri_MPS();

                        Entity.DataRegistrazioneDa = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
                        Entity.DataRegistrazioneA = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
                    }
                    else
                    {
                        Entity.DataRegistrazioneDa = DBHelper.NullDateValue;
                        Entity.DataRegistrazioneA = DBHelper.NullDateValue;
                    }

                    Entity.DaRicalcolare = true;
                    break;

                case "ImpegniCliente":
                    if (Entity.ImpegniCliente)
                    {
                        Entity.OrdiniProduzioneFiltro = false;
                        Entity.PianiMPS = false;

                        AbilitaControlli_OP();
                        AbilitaControlli_IC();
                        AbilitaControlli_MPS();

                        PulisciFiltri_OP();
                        PulisciFiltri_MPS();

                        Entity.DataRegistrazioneDa_IC = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
                        Entity.DataRegistrazioneA_IC = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
                    }
                    else
                    {
                        Entity.DataRegistrazioneDa_IC = DBHelper.NullDateValue;
                        Entity.DataRegistrazioneA_IC = DBHelper.NullDateValue;
                    }

                    Entity.DaRicalcolare = true;
                    break;

                case "PianiMPS":
                    if (Entity.PianiMPS)
                    {
                        Entity.OrdiniProduzioneFiltro = false;
                        Entity.ImpegniCliente = false;

                        AbilitaControlli_OP();
                        AbilitaControlli_IC();
                        AbilitaControlli_MPS();

                        PulisciFiltri_OP();
                        PulisciFiltri_IC();

                        Entity.DataRegistrazioneDa_MPS = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
                        Entity.DataRegistrazioneA_MPS = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
                    }
                    else
                    {
                        Entity.DataRegistrazioneDa_MPS = DBHelper.NullDateValue;
                        Entity.DataRegistrazioneA_MPS = DBHelper.NullDateValue;
                    }

                    Entity.DaRicalcolare = true;
                    break;

                // With revisions considered and a start article set, the revision field unlocks
                // and defaults to the article's revision from the server, or 0 when the server
                // result is not valid. Otherwise the field only becomes read-only and keeps its
                // value.
                case "ArticoloDa":
                    if (Entity.ConsideraRevisioni_OP &&
                        !string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                    {
                        IdRevisioneProdottoFinito_OP.IsReadOnly = false;

                        DistintaBaseInfo revisione =
                            AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa);

                        if (revisione.IsValid)
                            Entity.IdRevisioneProdottoFinito_OP = revisione.IdRevisione;
                        else
                            Entity.IdRevisioneProdottoFinito_OP = 0;
                    }

                    else
                    {
                        IdRevisioneProdottoFinito_OP.IsReadOnly = true;
                    }

                    Entity.DaRicalcolare = true;
                    break;

                // Toggling revision mode locks or unlocks ArticoloA and the revision id, and
                // clears whichever one becomes unused.
                case "ConsideraRevisioni_OP":
                    GestisciAbilitazioneRevisione_OP();
                    Entity.DaRicalcolare = true;
                    break;

                case "ArticoloDa_IC":
                    if (Entity.ConsideraRevisioni_IC &&
                        !string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = false;

                        DistintaBaseInfo revisione =
                            AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa_IC);

                        if (revisione.IsValid)
                            Entity.IdRevisioneProdottoFinito_IC = revisione.IdRevisione;
                        else
                            Entity.IdRevisioneProdottoFinito_IC = 0;
                    }
                    else
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = true;
                    }

                    Entity.DaRicalcolare = true;
                    break;

                case "ConsideraRevisioni_IC":
                    GestisciAbilitazioneRevisione_IC();
                    Entity.DaRicalcolare = true;
                    break;

                case "ArticoloDa_MPS":
                    if (Entity.ConsideraRevisioni_MPS &&
                        !string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
                    {
                        IdRevisioneProdottoFinito_MPS.IsReadOnly = false;

                        DistintaBaseInfo revisione =
                            AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ArticoloDa_MPS);

                        if (revisione.IsValid)
                            Entity.IdRevisioneProdottoFinito_MPS = revisione.IdRevisione;
                        else
                            Entity.IdRevisioneProdottoFinito_MPS = 0;
                    }
                    else
                    {
                        IdRevisioneProdottoFinito_MPS.IsReadOnly = true;
                    }

                    Entity.DaRicalcolare = true;
                    break;

                case "ConsideraRevisioni_MPS":
                    GestisciAbilitazioneRevisione_MPS();
                    Entity.DaRicalcolare = true;
                    break;

                // Plain filter fields need no extra work beyond marking the selection stale.
                // CausaleAnaliticaCommessa and Commessa share this branch and add compatibility
                // checks below.
                case "DataRegistrazioneDa_IC":
                case "DataRegistrazioneA_MPS":
                case "Descrizione_IC":
                case "Deposito":
                case "Famiglia":
                case "Commessa":
                case "DataRegistrazioneA_IC":
                case "NumeroDocumentoDa_MPS":
                case "CategoriaMerceologica":
                case "ArticoloA_MPS":
                case "SottoCommessa":
                case "DataRegistrazioneDa":
                case "NumeroDocumentoA_IC":
                case "CategoriaCliente_IC":
                case "CategoriaStatistica":
                case "DataRegistrazioneA":
                case "TipoValorizzazione":
                case "DataDocumentoDa_IC":
                case "NumeroDocumentoDa":
                case "DataDocumentoA_IC":
                case "StatoDocumento_IC":
                case "NumeroDocumentoA":
                case "DepositoWIP":
                case "Deposito_IC":
                case "Descrizione":
                case "Priorita_IC":
                case "DataPresuntaConsegnaDa_IC":
                case "DataPresuntaConsegnaA_MPS":

                case "DataPresuntaConsegnaA_IC":
                case "CausaleAnaliticaCommessa":
                case "NumeroDocumentoDa_IC":
                case "NumeroDocumentoA_MPS":
                case "CategoriaProvvigioni":
                case "ClasseOrdine_IC":
                case "IdAnagrafica_IC":
                case "Descrizione_MPS":
                case "ArticoloA_IC":
                case "Priorita_MPS":
                case "IdRevisioneProdottoFinito_IC":
                case "DataRegistrazioneDa_MPS":
                case "CategoriaValorizzazione":
                case "DataPresuntaConsegnaDa_MPS":
                case "IdRevisioneProdottoFinito_MPS":
                case "Classe":
                case "Natura":
                case "Marca":
                case "Modello":
                case "Reparto":

                    Entity.DaRicalcolare = true;

                    // A new causale updates TipoRipartoCausaleAnalitica when the server finds it,
                    // and keeps the old value otherwise. The Commessa is then cleared unless its
                    // type is Entrambi or matches the causale: a Costi commessa with a Ricavo
                    // causale is cleared, a Costi commessa with a Costo causale is kept.
                    if (e.Property == "CausaleAnaliticaCommessa" && !string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                    {
                        CausaleMovimentoAnalitico causale =
                            AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor,
                                Entity.CausaleAnaliticaCommessa);

                        if (causale.IsValid)
                            Entity.TipoRipartoCausaleAnalitica = causale.TipoRipartizione;

                        if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi)
                            if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi ||
                                Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo)
                                if (Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi ||
                                    Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo)
                                {
                                    Entity.Commessa = string.Empty;
                                    Entity.SottoCommessa = string.Empty;
                                }
                    }

                    // A new Commessa toggles Sottocommessa's lock, takes the commessa's default
                    // sub-commessa or blank, and records its distribution type.
                    if (e.Property == "Commessa")
                    {
                        Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

                        if (!string.IsNullOrWhiteSpace(Entity.Commessa))

                        {
                            Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor,
                                Entity.Commessa);

                            if (commessa.IsValid)
                            {
                                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                                    Entity.SottoCommessa = commessa.SottoCommessaDefault;
                                else Entity.SottoCommessa = string.Empty;

                                Entity.TipoRipartoCommessa = commessa.TipoRiparto;


                                // The empty branch keeps the Commessa. It is kept when the causale
                                // has no distribution type, the commessa is Entrambi, or
                                // Costi/Costo or Ricavi/Ricavo pair up. For example, a Ricavi
                                // commessa under a Costo causale falls to the else branch and both
                                // fields are blanked.
                                if (Entity.TipoRipartoCausaleAnalitica ==
                                    TipoRipartoAnalitico.Nessuno ||
                                    Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Entrambi ||
                                    Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Costi &&
                                    Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ||
                                    Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi &&
                                    Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo)
                                {
                                }
                                else
                                {
                                    Entity.Commessa = string.Empty;
                                    Entity.SottoCommessa = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            Entity.SottoCommessa = string.Empty;
                        }
                    }

                    break;

                // A new registration date resolves its fiscal year through the server, stores it
                // on the entity and repeats the warehouse warning. It does not set DaRicalcolare.
                case "DataRegistrazione":
                    Esercizio esercizio =
                        AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                    Entity.SetEsercizio(esercizio);

                    CheckMagazzinoDaAggiornare();

                    break;
            }
        }


        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.DataSlave)
            {
                // Master-grid edit. Only QuantitaDaVersare is handled: zero or negative values are
                // put back to the old value with a message, and positive values are propagated to
                // the server.
                case "OrdiniProduzioneMaster":
                    TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottiFiniti =
                        (TestaDocumentoSelezioniVersamentoProdottiFiniti)e.CurrentItem;


                    switch (e.Property)
                    {
                        case "QuantitaDaVersare":

                            if (rigaProdottiFiniti.QuantitaDaVersare <= 0)
                            {
                                rigaProdottiFiniti.QuantitaDaVersare = (decimal)e.OldValue;
                                MessageList messages = new MessageList();
                                messages.Add(new MessageItem(
                                    "Il valore non è consentito. Deselezionare la riga", -1));
                                ClientCommand.ShowUserMessage(new TextItem("Valore non valido", -1), messages);
                                break;
                            }
                            else OnDataSlaveChanged_Master_QuantitaDaVersare(rigaProdottiFiniti, (decimal)e.OldValue);

                            break;
                    }

                    break;

                // Material-grid edit. The owning master row is the grid's current row, and its
                // IdDocumento keys the sequence counter and the entity updates.
                case "OrdiniProduzioneSlave":
                    RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame =
                        (RigaDocumentoSelezioniVersamentoProdottiFiniti)e.CurrentItem;
                    rigaProdottiFiniti =
                        RigheProdottiFiniti.CurrentItem as TestaDocumentoSelezioniVersamentoProdottiFiniti;

                    switch (e.Property)
                    {
                        // A new row type reconfigures the editing controls, resets the row through
                        // the entity with no server result, and then gives it the next sequence of
                        // its document.
                        case "TipoFiglio":

                            ImpostaRigaLegame(rigaLegame);
                            Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, null,
                                rigaProdottiFiniti.IdDocumento);

                            // Sequence step. First time a document is seen, its current Sequenza
                            // becomes the counter; after that the counter is incremented and
                            // written to the row. Example: counter at 7, next edit yields Sequenza
                            // 8.
                            if (mDictUltimaSequenza.ContainsKey(rigaProdottiFiniti.IdDocumento))
                            {
                                mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento]++;
                                rigaLegame.Sequenza = mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento];
                            }
                            else
                            {
                                mDictUltimaSequenza.Add(rigaProdottiFiniti.IdDocumento, rigaLegame.Sequenza);
                            }

                            // IdRiga follows Sequenza, so a later detail-cache key (IdDoc, IdRiga)
                            // uses the number just assigned.
                            rigaLegame.IdRiga = rigaLegame.Sequenza;

                            break;

                        // Only Semilavorato rows fetch a new server result. The call receives the
                        // temporary table names plus the master row's WIP settings and causali, so
                        // the server computes the row against the current selection.
                        case "IdDistintaSemilavorato":

                            ImpostaRigaLegame(rigaLegame);

                            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                            {
                                RigaAvanzamentoOrdineProduzioneResult righeAvanzamento =
                                    AlbeTorProduzione.GetRigaAvanzamentoOrdineProduzioneResult(mServerCommand.AlbeTor,
                                        Entity.OrdiniProduzione.Slave.TableName,
                                        Entity.DettagliMovimentazioneRighe.TableName,
                                        rigaProdottiFiniti.IdDocumento,
                                        rigaProdottiFiniti.PrelievoWIP, rigaProdottiFiniti.DepositoWIP,
                                        rigaProdottiFiniti.CausaleScaricoPrelievoWIP,
                                        rigaProdottiFiniti.CausaleCaricoMPWIP,
                                        rigaProdottiFiniti.CausaleScaricoVersamento,
                                        rigaLegame.IdRiga,
                                        rigaLegame.TipoFiglio,
                                        rigaLegame.Articolo, rigaLegame.IdRevisioneSemilavorato,
                                        Entity.DataRegistrazione);

                                Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, righeAvanzamento,
                                    rigaProdottiFiniti.IdDocumento);

                                if (mDictUltimaSequenza.ContainsKey(rigaProdottiFiniti.IdDocumento))
                                {
                                    mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento]++;
                                    rigaLegame.Sequenza = mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento];
                                }
                                else
                                {
                                    mDictUltimaSequenza.Add(rigaProdottiFiniti.IdDocumento, rigaLegame.Sequenza);
                                }

                                rigaLegame.IdRiga = rigaLegame.Sequenza;
                            }

                            break;

                        // Same flow as IdDistintaSemilavorato: a revision change refetches the row
                        // from the server only for Semilavorato rows, then renumbers it.
                        case "IdRevisioneSemilavorato":

                            ImpostaRigaLegame(rigaLegame);

                            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                            {
                                RigaAvanzamentoOrdineProduzioneResult righeAvanzamento =
                                    AlbeTorProduzione.GetRigaAvanzamentoOrdineProduzioneResult(mServerCommand.AlbeTor,
                                        Entity.OrdiniProduzione.Slave.TableName,
                                        Entity.DettagliMovimentazioneRighe.TableName,
                                        rigaProdottiFiniti.IdDocumento,
                                        rigaProdottiFiniti.PrelievoWIP, rigaProdottiFiniti.DepositoWIP,
                                        rigaProdottiFiniti.CausaleScaricoPrelievoWIP,
                                        rigaProdottiFiniti.CausaleCaricoMPWIP,
                                        rigaProdottiFiniti.CausaleScaricoVersamento,
                                        rigaLegame.IdRiga,
                                        rigaLegame.TipoFiglio,
                                        rigaLegame.Articolo, rigaLegame.IdRevisioneSemilavorato,
                                        Entity.DataRegistrazione);

                                Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, righeAvanzamento,
                                    rigaProdottiFiniti.IdDocumento);

                                if (mDictUltimaSequenza.ContainsKey(rigaProdottiFiniti.IdDocumento))
                                {
                                    mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento]++;
                                    rigaLegame.Sequenza = mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento];
                                }
                                else
                                {
                                    mDictUltimaSequenza.Add(rigaProdottiFiniti.IdDocumento, rigaLegame.Sequenza);
                                }

                                rigaLegame.IdRiga = rigaLegame.Sequenza;
                            }

                            break;

                        // An article change refetches the row for every type except
                        // AnagraficaSemilavorato2, then renumbers it as above.
                        case "Articolo":

                            ImpostaRigaLegame(rigaLegame);

                            if (rigaLegame.TipoFiglio !=
                                TipoRigaLegameDistintaBase.AnagraficaSemilavorato2)
                            {
                                RigaAvanzamentoOrdineProduzioneResult righeAvanzamento =
                                    AlbeTorProduzione.GetRigaAvanzamentoOrdineProduzioneResult(mServerCommand.AlbeTor,
                                        Entity.OrdiniProduzione.Slave.TableName,
                                        Entity.DettagliMovimentazioneRighe.TableName,
                                        rigaProdottiFiniti.IdDocumento,
                                        rigaProdottiFiniti.PrelievoWIP, rigaProdottiFiniti.DepositoWIP,
                                        rigaProdottiFiniti.CausaleScaricoPrelievoWIP,
                                        rigaProdottiFiniti.CausaleCaricoMPWIP,
                                        rigaProdottiFiniti.CausaleScaricoVersamento,
                                        rigaLegame.IdRiga,
                                        rigaLegame.TipoFiglio,
                                        rigaLegame.Articolo, rigaLegame.IdRevisioneSemilavorato,
                                        Entity.DataRegistrazione);

                                Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, righeAvanzamento,
                                    rigaProdottiFiniti.IdDocumento);

                                if (mDictUltimaSequenza.ContainsKey(rigaProdottiFiniti.IdDocumento))
                                {
                                    mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento]++;
                                    rigaLegame.Sequenza = mDictUltimaSequenza[rigaProdottiFiniti.IdDocumento];
                                }
                                else
                                {
                                    mDictUltimaSequenza.Add(rigaProdottiFiniti.IdDocumento, rigaLegame.Sequenza);
                                }

                                rigaLegame.IdRiga = rigaLegame.Sequenza;
                            }

                            break;

                        // A unit change discards existing movement details, with a warning when
                        // the row uses details, locations or variants. It then takes the article's
                        // conversion factor and divides the base quantities by it. Example: base
                        // 12 with factor 6 gives 2. A factor of 0 copies the base values
                        // unchanged.
                        case "UnitaMisura":
                            MessageList messages = new MessageList();

                            Entity.CancellaDettagliMovimentazione(rigaLegame);

                            if (rigaLegame.GestitoDettagliOrUbicazioni ||
                                rigaLegame.GestitoVarianti)
                            {
                                messages.Add(new MessageItem(
                                    "I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati",
                                    -1, MessageType.Warning));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                            }

                            FattoreConversioneResult fattoreConversione =
                                AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor,
                                    rigaLegame.Articolo,
                                    rigaLegame.UnitaMisura);

                            rigaLegame.FattoreConversione = fattoreConversione.FattoreConversione;

                            if (fattoreConversione.FattoreConversione != 0)
                            {
                                rigaLegame.QuantitaRichiesta =
                                    ProdottiBase.ArrotondaQuantita(rigaLegame.QuantitaRichiestaBase /
                                                                   fattoreConversione.FattoreConversione);
                                rigaLegame.QuantitaDisponibile =
                                    ProdottiBase.ArrotondaQuantita(rigaLegame.QuantitaDisponibileBase /
                                                                   fattoreConversione.FattoreConversione);
                                rigaLegame.QuantitaDaScaricare =
                                    ProdottiBase.ArrotondaQuantita(rigaLegame.QuantitaDaScaricareBase /
                                                                   fattoreConversione.FattoreConversione);
                            }
                            else
                            {
                                rigaLegame.QuantitaRichiesta = rigaLegame.QuantitaRichiestaBase;
                                rigaLegame.QuantitaDisponibile = rigaLegame.QuantitaDisponibileBase;
                                rigaLegame.QuantitaDaScaricare = rigaLegame.QuantitaDaScaricareBase;
                            }

                            break;

                        case "QuantitaDaScaricare":

                            // Quantity edits go through
                            // OnDataSlaveChanged_Slave_QuantitaDaScaricare, which checks
                            // serial-number rules and recomputes the base quantity.
                            OnDataSlaveChanged_Slave_QuantitaDaScaricare(e);

                            break;

                        // A new base quantity derives the factor as base divided by quantity,
                        // rounded by ArrotondaFattoreConversione, e.g. 10 over 4 gives 2.5. With
                        // quantity 0 the division is avoided: the factor becomes 1 and the
                        // quantity takes the base value.
                        case "QuantitaDaScaricareBase":
                            if (rigaLegame.QuantitaDaScaricare != 0)
                            {
                                rigaLegame.FattoreConversione =
                                    ProdottiBase.ArrotondaFattoreConversione(rigaLegame.QuantitaDaScaricareBase /
                                                                             rigaLegame.QuantitaDaScaricare);
                            }
                            else
                            {
                                rigaLegame.FattoreConversione = 1;
                                rigaLegame.QuantitaDaScaricare = rigaLegame.QuantitaDaScaricareBase;
                            }

                            break;

                        // A new factor recomputes the base quantity as quantity times factor,
                        // rounded, e.g. 3 times 2.5 gives 7.5.
                        case "FattoreConversione":
                            rigaLegame.QuantitaDaScaricareBase =
                                ProdottiBase.ArrotondaQuantita(rigaLegame.QuantitaDaScaricare *
                                                               rigaLegame.FattoreConversione);
                            break;

                        case "Deposito":
                            OnDataSlaveChanged_Slave_Deposito(rigaLegame);
                            break;

                        case "TipoValorizzazioneCostoMateriali":
                            OnDataSlaveChanged_Slave_TipoValorizzazione(rigaLegame);
                            break;
                    }

                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Reads both current rows through `as`, so either may be null when its grid has no
            // current item.
            TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottiFiniti = RigheProdottiFiniti.CurrentItem
                as TestaDocumentoSelezioniVersamentoProdottiFiniti;
            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame = RigheMateriali.CurrentItem
                as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            // The material detail command is enabled only when a material row is current and the
            // current master row uses details, locations or variants. Other actions defer to the
            // base.
            if (action == "CMDettagliMovimentazioneProdottoFinito")
            {
                return rigaLegame != null &&
                       (rigaProdottiFiniti.GestitoDettagliOrUbicazioni || rigaProdottiFiniti.GestitoVarianti);
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base handles the action first; the cases below add commands specific to this
            // wizard.
            base.OnAction(action);

            TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottiFiniti = RigheProdottiFiniti.CurrentItem
                as TestaDocumentoSelezioniVersamentoProdottiFiniti;
            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame = RigheMateriali.CurrentItem
                as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            switch (action)
            {
                case "CMVisualizzaTesteDocumento":
                    // Opens the order card for the current master row's IdDocumento.
                    ClientCommand.ShowCard("OrdineProduzione",
                        rigaProdottiFiniti.IdDocumento);
                    break;

                case "CMCruscottoArticoliProdottoFinito":
                    // Opens the article monitor for the master row's article and deposit, computed
                    // at the wizard's registration date. The next case does the same for the
                    // current material row.
                    CruscottoArticoliParamEntity paramEntity =
                        new CruscottoArticoliParamEntity
                        {
                            Articolo = rigaProdottiFiniti.Articolo,
                            Deposito = rigaProdottiFiniti.Deposito,
                            DataCalcolo = Entity.DataRegistrazione
                        };

                    CruscottoArticoliEntity cruscotto = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramEntity);
                    ClientCommand.ShowDataView("MonitorArticoli", cruscotto);
                    break;

                case "CMCruscottoArticoliMateriale":
                    CruscottoArticoliParamEntity paramEntityMateriali =
                        new CruscottoArticoliParamEntity
                        {
                            Articolo = rigaLegame.Articolo,
                            Deposito = rigaLegame.Deposito,
                            DataCalcolo = Entity.DataRegistrazione
                        };

                    CruscottoArticoliEntity cruscottoMateriali = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramEntityMateriali);
                    ClientCommand.ShowDataView("MonitorArticoli", cruscottoMateriali);
                    break;
            }
        }

        private void RigheProdottiFiniti_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // The cast yields null when the new current item is not a master row.
            var rigaProdottoFinito = arg.CurrentItem as TestaDocumentoSelezioniVersamentoProdottiFiniti;

            ImpostaVisibilitaColonneSlave(rigaProdottoFinito);
        }

        private void RigheProdottiFiniti_OnDetailGetEntity(OpenDetailArg arg)
        {
            // The guard message is null when the row is missing or uses details, locations or
            // variants; only then does the dialog get built.
            TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottoFinito = RigheProdottiFiniti.CurrentItem
                as TestaDocumentoSelezioniVersamentoProdottiFiniti;

            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(rigaProdottoFinito);

            if (arg.CancelMessage == null)
            {
                // The master row's cache key always uses IdRiga 1, so each document keeps at most
                // one master detail entry.
                mDettagliModificatiKey = new DettagliModificati(rigaProdottoFinito.IdDocumento,
                    1);

                mDettagliRigaAvanzamentoOrdineProduzioneResult = null;

                // The cache is searched by comparing IdDoc and IdRiga values. The instance found
                // is kept in mKey so the close handler can remove exactly that entry.
                mKey = mDettagliModificatiTeste.Keys.FirstOrDefault(
                    a => a.IdDoc == mDettagliModificatiKey.IdDoc &&
                         a.IdRiga == mDettagliModificatiKey.IdRiga);


                if (mKey != null)
                {
                    // Reopening the dialog shows the details edited earlier rather than reloading
                    // them from the server.
                    mDettagliRigaAvanzamentoOrdineProduzioneResult = mDettagliModificatiTeste[mKey];
                }
                else
                {
                    mDettagliRigaAvanzamentoOrdineProduzioneResult =
                        AlbeTorProduzione.GetRigheDettagliTestaAvanzamentoOrdineProduzioneResult(
                            mServerCommand.AlbeTor,
                            rigaProdottoFinito.IdDocumento,
                            null);
                }

                // With an invalid result no InputEntity is set on arg.
                if (mDettagliRigaAvanzamentoOrdineProduzioneResult.IsValid)
                {
                    mParametriDettagli = Entity.GeneraParametriDettagli(rigaProdottoFinito,
                        mDettagliRigaAvanzamentoOrdineProduzioneResult);

                    DettagliMovimentazioneModalEntity dettagliMovimentazioneModalEntity =
                        mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione",
                            mParametriDettagli);
                    // The modal entity is tied to the entity's temporary detail table for master
                    // rows, so the dialog works on the same table the wizard uses.
                    dettagliMovimentazioneModalEntity.TabellaTemporaneaDettagliMovimentazione =
                        Entity.DettagliMovimentazioneTeste;
                    arg.InputEntity = dettagliMovimentazioneModalEntity;
                    arg.ClientParam = dettagliMovimentazioneModalEntity.CodiciCategorieVarianti;
                }
            }
        }

        private void RigheProdottiFiniti_OnDetailClose(object result)
        {
            TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottiFiniti = RigheProdottiFiniti.CurrentItem
                as TestaDocumentoSelezioniVersamentoProdottiFiniti;

            // A cancelled or empty dialog yields null or an empty list, and then nothing is
            // changed.
            List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result
                as List<RigaDettaglioMovimentazioneBase>;

            if (dettagliInseriti != null && dettagliInseriti.Count() > 0)
            {
                // Without removing the old entry, the Add below would either collide with an equal
                // key or leave two cache entries for the same document.
                if (mKey != null && mDettagliModificatiTeste.ContainsKey(mKey))
                    mDettagliModificatiTeste.Remove(mKey);

                // Totals of the dialog lines, compared with the row's quantities to detect a
                // mismatch.
                decimal sumDettagliModificatiTesta = dettagliInseriti.Sum(a => a.QtaDettaglio);
                decimal sumDettagliModificatiTestaQtaNonFatturata = dettagliInseriti.Sum(a => a.QtaNonFatturata);

                // The pre-dialog quantity is captured here because it is passed as the old value
                // if the row is rescaled below.
                decimal nuovaQtaDaVersare = rigaProdottiFiniti.QuantitaDaVersare;
                decimal nuovaQtaNonFatturata = rigaProdottiFiniti.QuantitaNonFatturata;

                mDettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione = dettagliInseriti;
                mDettagliModificatiTeste.Add(mDettagliModificatiKey, mDettagliRigaAvanzamentoOrdineProduzioneResult);

                // Any saved detail edit marks the master row as selected.
                rigaProdottiFiniti.IsSelected = TempTableColumnIsSelected.Selected;

                //Messaggio di modifica della qta con riporto di qta non fatturata
                if (nuovaQtaDaVersare != sumDettagliModificatiTesta ||
                    nuovaQtaNonFatturata != sumDettagliModificatiTestaQtaNonFatturata)
                {
                    if (Entity.ModificaQtaRigaQtaDettagli == true)
                    {
                        RunWithoutNotification(() =>
                        {
                            rigaProdottiFiniti.QuantitaDaVersare = sumDettagliModificatiTesta;
                            rigaProdottiFiniti.QuantitaNonFatturata = sumDettagliModificatiTestaQtaNonFatturata;
                        });

                        MessageList messagesModificaqtarigaqtadettaglio = new MessageList();
                        messagesModificaqtarigaqtadettaglio.Add(new MessageItem(
                                                                                     "La Quantità da Versare è stata modificata in base alle quantità dei dettagli",
                                                                                     -1,
                                                                                     MessageType.Warning));

                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1),
                                         messagesModificaqtarigaqtadettaglio);

                        OnDataSlaveChanged_Master_QuantitaDaVersare(rigaProdottiFiniti, nuovaQtaDaVersare);
                    }
                }


                MessageList messagesSostituzioneTestaRiga = new MessageList();
                // After the update, warns about replaced details whose replacement entry was added
                // without a quantity change.
                CheckSostituzione(dettagliInseriti, messagesSostituzioneTestaRiga);

                if (messagesSostituzioneTestaRiga.Count > 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messagesSostituzioneTestaRiga);
                }
            }
        }

        // metodo per messaggio in caso di sostituzione di un dettaglio senza rinserirlo nel documento
        private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti,
            MessageList messageList)
        {
            // Each line with a non-zero DettaglioSostituzione is checked for another line numbered
            // DettaglioSostituzione in Added state. Example: a line replacing number 3 plus an
            // added line numbered 3 yields one warning naming 3.
            foreach (RigaDettaglioMovimentazioneBase riga in dettagliInseriti.Where(a =>
                a.DettaglioSostituzione != 0))
            {
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione &&
                                                a.State == EntityState.Added).Count() > 0)
                {
                    messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1,
                        MessageType.Warning, new string[] { riga.DettaglioSostituzione.ToString() }));
                }
            }
        }

        private void RigheMateriali_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame = RigheMateriali.CurrentItem
                as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            // The same guard as for master rows, applied to the material row's own flags.
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(rigaLegame);

            if (arg.CancelMessage == null)
            {
                // Material rows are cached per (IdDocumento, IdRiga), so each material line of a
                // document keeps its own entry.
                mDettagliModificatiKeyMateriali = new DettagliModificati(rigaLegame.IdDocumento,
                    rigaLegame.IdRiga);
                mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali = null;

                mKeyMateriali = mDettagliModificatiRighe.Keys.FirstOrDefault(
                    a => a.IdDoc == mDettagliModificatiKeyMateriali.IdDoc &&
                         a.IdRiga == mDettagliModificatiKeyMateriali.IdRiga);

                if (mKeyMateriali != null)
                {
                    mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali =
                        mDettagliModificatiRighe[mKeyMateriali];
                }
                else
                {
                    // Uncached material rows load their details from the server as a Prelievo
                    // movement.
                    mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali =
                        AlbeTorProduzione.GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult(
                            mServerCommand.AlbeTor,
                            rigaLegame.IdDocumento,
                            rigaLegame.IdRiga, TipoAvanzamento.Prelievo, null);
                }

                if (mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali.IsValid)
                {
                    mParametriDettagliMateriali = Entity.GeneraParametriDettagli(rigaLegame,
                        mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali);

                    // The detail name is set on every valid open, so a deposit-to-deposit row
                    // opens the DepADep dialog and the next ordinary row switches back.
                    if (mParametriDettagliMateriali.Causale1_MovimentoDaDepositoADeposito)
                        RigheMateriali.DetailItemName = "DettagliMovimentazioneDepADep";
                    else RigheMateriali.DetailItemName = "DettagliMovimentazione";

                    DettagliMovimentazioneModalEntity dettagliMovimentazioneModalEntity =
                        mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione",
                            mParametriDettagliMateriali);
                    dettagliMovimentazioneModalEntity.TabellaTemporaneaDettagliMovimentazione =
                        Entity.DettagliMovimentazioneRighe;
                    arg.InputEntity = dettagliMovimentazioneModalEntity;
                    arg.ClientParam = dettagliMovimentazioneModalEntity.CodiciCategorieVarianti;
                }
            }
        }

        private void RigheMateriali_OnDetailClose(object result)
        {
            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame = RigheMateriali.CurrentItem
                as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result
                as List<RigaDettaglioMovimentazioneBase>;

            // As for master rows, a null or empty result leaves the row and the cache untouched.
            if (dettagliInseriti != null && dettagliInseriti.Count() > 0)
            {
                if (mKeyMateriali != null && mDettagliModificatiRighe.ContainsKey(mKeyMateriali))
                    mDettagliModificatiRighe.Remove(mKeyMateriali);

                decimal sumDettagliModificati;
                decimal sumDettagliModificatiBase;

                // For a deposit-to-deposit movement, only lines flagged Segno.Positivo count toward
                // the drawn quantity and its base.
                if (mParametriDettagliMateriali.Causale1_MovimentoDaDepositoADeposito)
                {
                    sumDettagliModificati = dettagliInseriti.Where(a => a.FlagQtaDisponibile == Segno.Positivo).Sum(a => a.QtaDettaglio);
                    sumDettagliModificatiBase = dettagliInseriti.Where(a => a.FlagQtaDisponibile == Segno.Positivo)
                        .Sum(a => a.QtaDettaglioBase);
                }
                else
                {
                    sumDettagliModificati = dettagliInseriti.Sum(a => a.QtaDettaglio);
                    sumDettagliModificatiBase = dettagliInseriti.Sum(a => a.QtaDettaglioBase);
                }

                // The row is overwritten only when the quantity differs and
                // ModificaQtaRigaQtaDettagli is true. The base is taken from the summed detail
                // bases rather than recomputed with the factor. Example: row 5, details 4 and 2
                // give QuantitaDaScaricare 6.
                if (rigaLegame.QuantitaDaScaricare != sumDettagliModificati &&
                    Entity.ModificaQtaRigaQtaDettagli == true)
                {
                    rigaLegame.QuantitaDaScaricare = sumDettagliModificati;
                    rigaLegame.QuantitaDaScaricareBase = sumDettagliModificatiBase;

                    MessageList messagesModificaqtarigaqtadettaglio = new MessageList();
                    messagesModificaqtarigaqtadettaglio.Add(new MessageItem(
                                                                                 "La Quantità Prelievo è stata modificata in base alle quantità dei dettagli",
                                                                                 -1,
                                                                                 MessageType.Warning));

                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1),
                                         messagesModificaqtarigaqtadettaglio);
                }

                // The cache entry is stored after any quantity update, under the key built when
                // the dialog opened.
                mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali.DettagliMovimentazione = dettagliInseriti;
                mDettagliModificatiRighe.Add(mDettagliModificatiKeyMateriali,
                    mDettagliRigaAvanzamentoOrdineProduzioneResultMateriali);
                // Saving material details selects the material row.
                rigaLegame.IsSelected = TempTableColumnIsSelected.Selected;

                MessageList messagesSostituzione = new MessageList();
                CheckSostituzione(dettagliInseriti, messagesSostituzione);

                if (messagesSostituzione.Count > 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messagesSostituzione);
                }
            }
        }

        private void Articoli_BrowserFilter(BrowserFilterArg arg)
        {
            // With date validity on, the where pattern ORs two parameters by name: an article
            // qualifies when FineValidita is on or after DataApplicazione, or is null. Both sides
            // are then ANDed with the production-type filter.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date,
                    Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date,
                    Operator.Equal, null));
            }

            // The production-type filter is added in every case, and the pattern above refers to
            // it by the name TipoArticoloProduzione.
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli",
                DataType.Int, Operator.Equal, TipoArticoloProduzione.ProdottoFinitoENoConfigurazioneNoMateriale));
        }

        private void RigheMateriali_CodiceElemento_BrowserFilter(BrowserFilterArg arg)
        {
            TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottiFiniti = RigheProdottiFiniti.CurrentItem
                as TestaDocumentoSelezioniVersamentoProdottiFiniti;

            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriale = RigheMateriali.CurrentItem
                as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            // The lookup depends on the material row's type. A Semilavorato excludes the master
            // row's own article and keeps only DistintaBase types. Material types keep raw
            // materials only. Other types add no filter.
            switch (rigaMateriale.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:

                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "PRDSemilavoratiDistinta", DataType.String,
                        Operator.NotEqual, rigaProdottiFiniti.Articolo));
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta",
                        DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBase));

                    break;

                case TipoRigaLegameDistintaBase.CPLMateriale:
                case TipoRigaLegameDistintaBase.AnagraficaMateriale:

                    arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli",
                        DataType.Int, Operator.Equal, (int)TipoArticoloProduzione.MateriaPrima));
                    break;
            }
        }

        private void RigheMateriali_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            var rigaMateriale = RigheMateriali.CurrentItem as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            // Revisions are narrowed to the row's article only for Semilavorato rows; other types
            // get an unfiltered list.
            if (rigaMateriale.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta",
                    "PRDDistintaTesta", DataType.String,
                    Operator.Equal, rigaMateriale.Articolo));
            }
        }

        private void RigheMateriali_BeforeDataEdit(BeforeDataEditArg arg)
        {
            TextItem message = new TextItem("Campo non editabile", -1);
            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriale = arg.CurrentItem as RigaDocumentoSelezioniVersamentoProdottiFiniti;

            // Precompiled rows lock their identity columns. Sequenza, IdDistintaBase,
            // QtaDisponibile, IdRevisioneSL and QtaRichiesta are locked on every row.
            switch (arg.Property)
            {
                case "TipoFiglio":
                case "UnitaMisura":
                case "Articolo":
                case "Deposito":
                case "TipoValorizzazioneCostoMateriali":
                case "IdRevisioneSemilavorato":

                    if (rigaMateriale.Precompilata)
                    {
                        arg.CancelMessage = message;
                    }

                    break;

                case "Sequenza":
                case "IdDistintaBase":
                case "QtaDisponibile":
                case "IdRevisioneSL":
                case "QtaRichiesta":
                    arg.CancelMessage = message;
                    break;
            }
        }

        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            // With a causale distribution type set, the lookup shows commesse of the matching type
            // or Entrambi. Example: a Costo causale lists Costi and Entrambi commesse. With
            // Nessuno, no filter is applied.
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal,
                    Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo
                        ? TipoRipartoCdcCom.Costi
                        : TipoRipartoCdcCom.Ricavi));

                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal,
                    TipoRipartoCdcCom.Entrambi));
            }
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // Without a Commessa the sub-commessa lookup is unfiltered; Sottocommessa is then
            // read-only anyway.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse",
                    DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // The result window stays open, so several movement cards can be opened in turn.
            arg.CloseWindow = false;
            RigaEsitoPositivo riga = arg.CurrentItem as RigaEsitoPositivo;

            if (arg.CurrentItem != null)
            {
                ClientCommand.ShowCard("MovimentiMagazzino", riga.IdMovMag);
            }
        }
        #endregion Methods

        #region Internal Methods

        /// <summary>
        /// Metodo richiamato dopo aver modificato la qta nella master (PF)
        /// </summary>
        /// <param name="rigaProdottoFinito"></param>
        /// <param name="oldValue"></param>
        private void OnDataSlaveChanged_Master_QuantitaDaVersare(
            TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottoFinito, decimal oldValue)
        {
            // The master-row change is staged in Entity.RigaMasterModificata for the server
            // action. A zero old value is replaced by 1 inside the division, and that 1 is also
            // what QuantitaOld stores. Example: 10 to 15 gives a ratio of 1.5; 0 to 4 gives 4.
            Entity.RigaMasterModificata.IdDocumento = rigaProdottoFinito.IdDocumento;
            Entity.RigaMasterModificata.RapportoNewQtaOldQta = rigaProdottoFinito.QuantitaDaVersare /
                                                                (oldValue = oldValue == 0 ? 1 : oldValue);
            Entity.RigaMasterModificata.QuantitaNew = rigaProdottoFinito.QuantitaDaVersare;
            Entity.RigaMasterModificata.QuantitaOld = oldValue;
            Entity.RigaMasterModificata.QtaNonFatturata = rigaProdottoFinito.QuantitaNonFatturata;

            // The server action receives the whole entity, then Refresh reloads OrdiniProduzione
            // so both grids show whatever the server changed.
            mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_QuantitaDaVersare", Entity);

            mServerCommand.Refresh(Entity.OrdiniProduzione);
        }

        /// <summary>
        /// Imposta la visibilità delle colonne nello slave (MP)
        /// </summary>
        /// <param name="rigaProdottoFinito"></param>
        private void ImpostaVisibilitaColonneSlave(TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottoFinito)
        {
            // Hidden columns are rebuilt from scratch on each master-row change. Without variable
            // conversion factors, both factor and base quantity are hidden and read-only;
            // otherwise both are editable.
            RigheMateriali.HiddenColumns.Clear();

            if (!Entity.AbilitaFattoreConversioneVariabile)
            {
                RigheMateriali.HiddenColumns.Add("FattoreConversione");
                RigheMateriali_QuantitaDaScaricareBase.IsReadOnly = true;
                RigheMateriali.HiddenColumns.Add("QuantitaDaScaricareBase");
                RigheMateriali_FattoreConversione.IsReadOnly = true;
            }
            else
            {
                RigheMateriali_QuantitaDaScaricareBase.IsReadOnly = false;
                RigheMateriali_FattoreConversione.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Imposta la riga del materiale in base alla riga della struttura
        /// </summary>
        /// <param name="rigaLegame"></param>
        protected void ImpostaRigaLegame(RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame)
        {
            // Shared column controls are reset first so settings from the previously edited row do
            // not leak. Then each TipoFiglio sets which code lookup and valuation options apply.
            // Costo rows change only the code lookup, and AnagraficaSemilavorato2 rows lock code
            // and valuation.
            RigheMateriali_TipoValorizzazione.HiddenValues.Clear();
            RigheMateriali_IdRevisioneSemilavorato.IsReadOnly = true;

            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:

                    RigheMateriali_CodiceElemento.IsReadOnly = false;
                    RigheMateriali_CodiceElemento.ViewName = "AnagraficaSemilavorati3";
                    RigheMateriali_IdRevisioneSemilavorato.IsReadOnly = false;
                    RigheMateriali_TipoValorizzazione.IsReadOnly = false;

                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoMP);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoMedio);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuDiEsercizio);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuDiEsercizioPrec);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuPeriodoEsercizio);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuPeriodoEsercizioPrec);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CalcolatoRicorsivoIntegrale);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CalcolatoRicorsivoMateriali);

                    break;
                case TipoRigaLegameDistintaBase.AnagraficaMateriale:
                case TipoRigaLegameDistintaBase.CPLMateriale:

                    RigheMateriali_CodiceElemento.IsReadOnly = false;
                    RigheMateriali_CodiceElemento.ViewName = "AnagraficaArticoli";
                    RigheMateriali_TipoValorizzazione.IsReadOnly = false;

                    // Material rows hide these eight valuation choices from the combo.
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoMP);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoMedio);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuDiEsercizio);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuDiEsercizioPrec);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuPeriodoEsercizio);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CarichiAMuPeriodoEsercizioPrec);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CalcolatoRicorsivoIntegrale);
                    RigheMateriali_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CalcolatoRicorsivoMateriali);
                    break;
                case TipoRigaLegameDistintaBase.Costo:

                    RigheMateriali_CodiceElemento.IsReadOnly = false;
                    RigheMateriali_CodiceElemento.ViewName = "AnagraficaCosti";
                    break;

                case TipoRigaLegameDistintaBase.AnagraficaSemilavorato2:

                    RigheMateriali_CodiceElemento.IsReadOnly = true;
                    RigheMateriali_TipoValorizzazione.IsReadOnly = true;

                    break;
            }
        }

        /// <summary>
        /// Metodo richiamato dopo aver modificato la qta da prelevare nello slave (MP)
        /// </summary>
        /// <param name="e"></param>
        private void OnDataSlaveChanged_Slave_QuantitaDaScaricare(DataSlaveChangedEventArgs e)
        {
            RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriale =
                (RigaDocumentoSelezioniVersamentoProdottiFiniti)e.CurrentItem;

            if (!string.IsNullOrWhiteSpace(rigaMateriale.Articolo))
            {
                // Serial-managed articles accept only whole quantities. Any fractional part, e.g.
                // 2.5 % 1 = 0.5, puts back the old value after an error message.
                if (rigaMateriale.GestitoMatricole == true &&
                    rigaMateriale.QuantitaDaScaricare % 1 != 0)
                {
                    MessageList messages = new MessageList();
                    messages.Add(new MessageItem(
                        "L'articolo è gestito a matricole, pertanto sono ammesse solo quantità intere",
                        -1, "Quantita", MessageType.Error));
                    ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a matricole: ", -1),
                        messages);

                    rigaMateriale.QuantitaDaScaricare = (decimal)e.OldValue;

                }

                // The base quantity is recomputed in every case with an article, including after
                // the revert, so base and factor stay consistent.
                rigaMateriale.QuantitaDaScaricareBase =
                    ProdottiBase.ArrotondaQuantita(rigaMateriale.QuantitaDaScaricare *
                                                   rigaMateriale.FattoreConversione);
            }
        }

        /// <summary>
        /// Metodo richiamato dopo aver modificato il deposito nello slave (MP)
        /// </summary>
        /// <param name="rigaMateriale"></param>
        private void OnDataSlaveChanged_Slave_Deposito(RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriale)
        {
            // A blank deposit changes nothing. Otherwise the details are discarded, a warning is
            // shown for detail- or variant-managed rows, and the entity applies the deposit loaded
            // from the server.
            if (!string.IsNullOrWhiteSpace(rigaMateriale.Deposito))
            {
                MessageList messages = new MessageList();

                Entity.CancellaDettagliMovimentazione(rigaMateriale);

                if (rigaMateriale.GestitoDettagliOrUbicazioni ||
                    rigaMateriale.GestitoVarianti)
                {
                    messages.Add(new MessageItem(
                        "I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati",
                        -1, MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1),
                        messages);
                }

                Deposito deposito =
                    AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, rigaMateriale.Deposito);

                Entity.SetDepositoScaricoMateriali(rigaMateriale, deposito);
            }
        }

        /// <summary>
        /// Metodo richiamato dopo aver modificato il tipo valorizzazion nello slave (MP)
        /// </summary>
        /// <param name="rigaMateriale"></param>
        private void OnDataSlaveChanged_Slave_TipoValorizzazione(RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriale)
        {
            // Nessuno zeroes the unit value. Any other type asks the server for it, and a null
            // result keeps the previous value.
            if (rigaMateriale.TipoValorizzazioneCostoMateriali != TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno)
            {
                ValoreUnitarioMaterialeResult valore = AlbeTorProduzione.GetValoreUnitarioMateriale(mServerCommand.AlbeTor, rigaMateriale.TipoFiglio,
                    rigaMateriale.Articolo, rigaMateriale.IdRevisioneSemilavorato, rigaMateriale.TipoValorizzazioneCostoMateriali, rigaMateriale.Deposito,
                    Entity.DataRegistrazione);
                if (valore != null)
                {
                    rigaMateriale.ValoreUnitario = valore.ValoreUnitario;
                }
            }
            else
            {
                rigaMateriale.ValoreUnitario = 0;
            }
        }

        private void AbilitaControlli_OP()
        {
            // Every _OP control, and also the analytic Causale/Commessa/Sottocommessa controls, is
            // editable only while OrdiniProduzioneFiltro is on. The revision checkbox also needs
            // GestioneRevisioni, and the revision id needs ConsideraRevisioni_OP.
            OrdiniProduzione.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            ArticoloDa_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            ArticoloA_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            ConsideraRevisioni_OP.IsReadOnly =
                !Entity.OrdiniProduzioneFiltro || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_OP.IsReadOnly =
                !Entity.OrdiniProduzioneFiltro || !Entity.ConsideraRevisioni_OP;
            Deposito.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            ClasseOrdine_OP.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            CausaleAnaliticaCommessa.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            Commessa.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
            Sottocommessa.IsReadOnly = !Entity.OrdiniProduzioneFiltro;
        }

        private void AbilitaControlli_IC()
        {
            // Same pattern for the customer group, driven by ImpegniCliente.
            ImpegniCliente.IsReadOnly = !Entity.ImpegniCliente;
            ArticoloDa_IC.IsReadOnly = !Entity.ImpegniCliente;
            ArticoloA_IC.IsReadOnly = !Entity.ImpegniCliente;
            ConsideraRevisioni_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_IC.IsReadOnly =
                !Entity.ImpegniCliente || !Entity.ConsideraRevisioni_IC;
            Deposito_IC.IsReadOnly = !Entity.ImpegniCliente;
            ClasseOrdine_IC.IsReadOnly = !Entity.ImpegniCliente;
            Cliente_IC.IsReadOnly = !Entity.ImpegniCliente;
            CategoriaCliente_IC.IsReadOnly = !Entity.ImpegniCliente;
        }

        private void AbilitaControlli_MPS()
        {
            // Same pattern for the plan group, driven by PianiMPS.
            PianiMPS.IsReadOnly = !Entity.PianiMPS;
            ArticoloDa_MPS.IsReadOnly = !Entity.PianiMPS;
            ArticoloA_MPS.IsReadOnly = !Entity.PianiMPS;
            ConsideraRevisioni_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_MPS.IsReadOnly =
                !Entity.PianiMPS || !Entity.ConsideraRevisioni_MPS;
            Classe_MPS.IsReadOnly = !Entity.PianiMPS;
        }

        private void IdRevisioneProdottoFinito_OP_BrowserFilter(BrowserFilterArg arg)
        {
            // With no start article the revision lookup is unfiltered; otherwise it lists
            // DistintaBase revisions of that article. The _IC and _MPS versions below follow the
            // same rule.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta",
                    DataType.String, Operator.Equal, Entity.ArticoloDa));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta",
                    DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        private void IdRevisioneProdottoFinito_IC_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta",
                    DataType.String, Operator.Equal, Entity.ArticoloDa_IC));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta",
                    DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        private void IdRevisioneProdottoFinito_MPS_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta",
                    DataType.String, Operator.Equal, Entity.ArticoloDa_MPS));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta",
                    DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        private void PulisciFiltri_OP()
        {
            // Resets every _OP filter value to blank, zero or the null date. It is called when
            // another source is switched on.
            Entity.NumeroDocumentoDa = string.Empty;
            Entity.NumeroDocumentoA = string.Empty;
            Entity.ClasseOrdine_OP = string.Empty;
            Entity.StatoDocumento = 0;
            Entity.ArticoloDa = string.Empty;
            Entity.ArticoloA = string.Empty;
            Entity.ConsideraRevisioni_OP = false;
            Entity.IdRevisioneProdottoFinito_OP = 0;
            Entity.Descrizione = string.Empty;
            Entity.DataRegistrazioneDa = DBHelper.NullDateValue;
            Entity.DataRegistrazioneA = DBHelper.NullDateValue;
            Entity.Deposito = string.Empty;
            Entity.DepositoWIP = string.Empty;
            Entity.CausaleAnaliticaCommessa = string.Empty;
            Entity.Commessa = string.Empty;
            Entity.SottoCommessa = string.Empty;
        }

        private void PulisciFiltri_IC()
        {
            // Resets the customer-group filters, including customer, category, priority and all
            // three date ranges.
            Entity.NumeroDocumentoDa_IC = string.Empty;
            Entity.NumeroDocumentoA_IC = string.Empty;
            Entity.ClasseOrdine_IC = string.Empty;
            Entity.StatoDocumento_IC = 0;
            Entity.Priorita_IC = 0;
            Entity.IdAnagrafica_IC = 0;
            Entity.CategoriaCliente_IC = string.Empty;
            Entity.ArticoloDa_IC = string.Empty;
            Entity.ArticoloA_IC = string.Empty;
            Entity.ConsideraRevisioni_IC = false;
            Entity.IdRevisioneProdottoFinito_IC = 0;
            Entity.Descrizione_IC = string.Empty;
            Entity.DataRegistrazioneDa_IC = DBHelper.NullDateValue;
            Entity.DataRegistrazioneA_IC = DBHelper.NullDateValue;
            Entity.DataDocumentoDa_IC = DBHelper.NullDateValue;
            Entity.DataDocumentoA_IC = DBHelper.NullDateValue;
            Entity.DataPresuntaConsegnaDa_IC = DBHelper.NullDateValue;
            Entity.DataPresuntaConsegnaA_IC = DBHelper.NullDateValue;
            Entity.Deposito_IC = string.Empty;
        }

        private void PulisciFiltri_MPS()
        {
            // Resets the plan-group filters and their date ranges.
            Entity.NumeroDocumentoDa_MPS = string.Empty;
            Entity.NumeroDocumentoA_MPS = string.Empty;
            Entity.Classe_MPS = string.Empty;
            Entity.Priorita_MPS = 0;
            Entity.ArticoloDa_MPS = string.Empty;
            Entity.ArticoloA_MPS = string.Empty;
            Entity.ConsideraRevisioni_MPS = false;
            Entity.IdRevisioneProdottoFinito_MPS = 0;
            Entity.Descrizione_MPS = string.Empty;
            Entity.DataRegistrazioneDa_MPS = DBHelper.NullDateValue;
            Entity.DataRegistrazioneA_MPS = DBHelper.NullDateValue;
            Entity.DataPresuntaConsegnaDa_MPS = DBHelper.NullDateValue;
            Entity.DataPresuntaConsegnaA_MPS = DBHelper.NullDateValue;
        }


        #region Internal Methods Dettagli

        /// <summary>
        /// Restituisce il messaggio di ablitiazione ai dettagli documento di testa
        /// </summary>
        /// <param name="riga"></param>
        /// <returns></returns>
        private MessageItem GetMessaggioAbilitazioneDettagli(TestaDocumentoSelezioniVersamentoProdottiFiniti riga)
        {
            // Returns a blocking message only for an existing row that uses neither
            // details/locations nor variants. A null return lets the detail dialog open.
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                return new MessageItem(
                    "Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.",
                    -1);

            return null;
        }

        /// <summary>
        /// Restituisce il messaggio di ablitiazione ai dettagli documento di riga
        /// </summary>
        /// <param name="riga"></param>
        /// <returns></returns>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoSelezioniVersamentoProdottiFiniti riga)
        {
            // Material-row overload with the same rule on the material row's flags.
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                return new MessageItem(
                    "Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.",
                    -1);

            return null;
        }

        #endregion Internal Methods Dettagli

        /// <summary>
        /// Metodo per il check se la finestra filtri è vuota
        /// </summary>
        /// <returns></returns>
        private bool CheckFiltri()
        {
            // Returns false only when every listed filter of all three groups and every article
            // attribute is blank, zero or the null date. Any single value, e.g. only Marca, makes
            // it return true and skips the slow-load prompt.
            if (string.IsNullOrWhiteSpace(Entity.ArticoloDa) &&
                string.IsNullOrWhiteSpace(Entity.ArticoloA) &&
                string.IsNullOrWhiteSpace(Entity.Descrizione) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneDa) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneA) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA) &&

                string.IsNullOrWhiteSpace(Entity.ArticoloDa) &&
                string.IsNullOrWhiteSpace(Entity.ArticoloA) &&
                string.IsNullOrWhiteSpace(Entity.Descrizione) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneDa_IC) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneA_IC) &&
                DBHelper.IsNullDate(Entity.DataDocumentoDa_IC) &&
                DBHelper.IsNullDate(Entity.DataDocumentoA_IC) &&
                DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_IC) &&
                DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_IC) &&
                Entity.IdAnagrafica_IC == 0 &&
                Entity.StatoDocumento_IC == 0 &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_IC) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_IC) &&
                Entity.Priorita_IC == 0 &&
                string.IsNullOrWhiteSpace(Entity.ClasseOrdine_IC) &&
                string.IsNullOrWhiteSpace(Entity.ClasseOrdine_OP) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaCliente_IC) &&
                string.IsNullOrWhiteSpace(Entity.Deposito_IC) &&

                string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC) &&
                string.IsNullOrWhiteSpace(Entity.ArticoloA_IC) &&
                string.IsNullOrWhiteSpace(Entity.Descrizione_IC) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneDa_MPS) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneA_MPS) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_MPS) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_MPS) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneDa_MPS) &&
                DBHelper.IsNullDate(Entity.DataRegistrazioneA_MPS) &&
                DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_MPS) &&
                DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_MPS) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_MPS) &&
                string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_MPS) &&
                Entity.Priorita_MPS == 0 &&
                string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS) &&
                string.IsNullOrWhiteSpace(Entity.ArticoloA_MPS) &&
                string.IsNullOrWhiteSpace(Entity.Descrizione_MPS) &&

                string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaStatistica) &&
                string.IsNullOrWhiteSpace(Entity.Famiglia) &&
                string.IsNullOrWhiteSpace(Entity.Classe) &&
                string.IsNullOrWhiteSpace(Entity.Natura) &&
                string.IsNullOrWhiteSpace(Entity.Marca) &&
                string.IsNullOrWhiteSpace(Entity.Modello) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni) &&
                string.IsNullOrWhiteSpace(Entity.Reparto) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione)
                )
            {
                return false;
            }
            return true;
        }

        private void GestisciAbilitazioneRevisione_OP()
        {
            // Revision mode works on the start article alone: ArticoloA is locked and blanked, and
            // the revision id unlocks. Leaving it unlocks ArticoloA and resets the revision id to
            // 0.
            if (Entity.ConsideraRevisioni_OP)
            {
                ArticoloA_OP.IsReadOnly = true;
                Entity.ArticoloA = string.Empty;

                IdRevisioneProdottoFinito_OP.IsReadOnly = false;
            }
            else
            {
                ArticoloA_OP.IsReadOnly = false;

                IdRevisioneProdottoFinito_OP.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito_OP = 0;
            }
        }

        private void GestisciAbilitazioneRevisione_IC()
        {
            // Same rule for the customer group.
            if (Entity.ConsideraRevisioni_IC)
            {
                ArticoloA_IC.IsReadOnly = true;
                Entity.ArticoloA_IC = string.Empty;

                IdRevisioneProdottoFinito_IC.IsReadOnly = false;
            }
            else
            {
                ArticoloA_IC.IsReadOnly = false;

                IdRevisioneProdottoFinito_IC.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito_IC = 0;
            }
        }

        private void GestisciAbilitazioneRevisione_MPS()
        {
            // Same rule for the plan group.
            if (Entity.ConsideraRevisioni_MPS)
            {
                ArticoloA_MPS.IsReadOnly = true;
                Entity.ArticoloA_MPS = string.Empty;


                IdRevisioneProdottoFinito_MPS.IsReadOnly = false;
            }
            else
            {
                ArticoloA_MPS.IsReadOnly = false;

                IdRevisioneProdottoFinito_MPS.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito_MPS = 0;
            }
        }

        private void CheckMagazzinoDaAggiornare()
        {
            // Shows a warning when the entity reports that the warehouse is not yet updated. It is
            // called on load and whenever DataRegistrazione changes.
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
            }
        }
        #endregion Internal Methods
    }
}
