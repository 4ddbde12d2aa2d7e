/*
 * Runs a multi-phase wizard that builds a selection of finished-product and component rows from
 * two demand sources, the ImpegniCliente and PianiMPS inputs, and sends the edits made on that
 * selection to the server. OnInit sets up lookups and grids. OnDataLoaded and OnDataChanged lock
 * or unlock filter controls and set Entity.DaRicalcolare whenever an input that shapes the
 * selection changes. OnBeforeAction validates the Filtri and Impostazioni phases before NextPhase.
 * Row edits in the two grids go to the server through mServerCommand.ExecuteAction, with the
 * changed row described in Entity.RigaMasterModificata or RigaSlaveModificata. Detail edits are
 * cached per row in two dictionaries that a new calculation clears, and each detail-open handler
 * sets the key fields its close handler later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Analitica;
using Pellarex.DistintaBase;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Adds the order-generation filters, selection grids and detail-edit caches to the
    /// category-article wizard behaviour it inherits.
    /// </summary>
    public class GenerazioneOrdiniManager : CategorieArticoliWizardManager
    {
        /// <summary>
        /// Created in OnInit and used for every server round trip: entity loads, ExecuteAction
        /// calls and the AlbeTor lookups.
        /// </summary>
        protected WizardCommand mServerCommand;
        /// <summary>
        /// Existing master-cache key that matches the row whose details were opened, or null when
        /// that row has no cached edits. The close handler removes this entry before it adds the
        /// new one.
        /// </summary>
        private DettagliModificati mKey;
        /// <summary>
        /// Result object of the master row being edited. It comes from the cache or is loaded from
        /// the server, and the close handler writes the new details into it.
        /// </summary>
        private RigaDocumentoAnalisiFabbisogniResult mRigaDocumentoMorphingResult;
        /// <summary>
        /// Key built fresh each time a master detail is opened; this instance is the one inserted
        /// into mDettagliModificatiMaster on close.
        /// </summary>
        private DettagliModificati mDettagliModificatiKey;
        /// <summary>
        /// Parameters that the server uses to build the master detail modal entity.
        /// </summary>
        private ParametriDettagliGenerazioneOrdini mParametriDettagli;
        /// <summary>
        /// Matching slave-cache key found when the component detail was opened, or null when none
        /// exists.
        /// </summary>
        private DettagliModificatiSlave mKeySlave;
        /// <summary>
        /// Key built on each component detail open and stored on close.
        /// </summary>
        private DettagliModificatiSlave mDettagliModificatiKeySlave;
        /// <summary>
        /// Component detail parameters; the close handler reads
        /// Causale1_MovimentoDaDepositoADeposito from them to decide how quantities are summed.
        /// </summary>
        private ParametriDettagliGenerazioneOrdini mParametriDettagliSlave;
        /// <summary>
        /// Detail rows of the component being edited; an empty list when the cache has nothing for
        /// it.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> mDettagliMovimentazioneRigaSlave;

        /// <summary>
        /// The _IC descriptors are locked and unlocked together by AbilitaControlli_IC according to
        /// Entity.ImpegniCliente, and the revision pair also by GestisciAbilitazioneRevisione_IC.
        /// </summary>
        public ControlDescriptor ImpegniCliente
        { get; protected set; }
        public CodeControlDescriptor ArticoloDa_IC
        { get; protected set; }
        public CodeControlDescriptor ArticoloA_IC
        { get; protected set; }
        public ControlDescriptor ConsideraRevisioni_IC
        { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_IC
        { get; protected set; }
        public CodeControlDescriptor Deposito_IC
        { get; protected set; }
        public CodeControlDescriptor ClasseOrdine_IC
        { get; protected set; }
        public CodeControlDescriptor Cliente_IC
        { get; protected set; }
        public CodeControlDescriptor CategoriaCliente_IC
        { get; protected set; }
        /// <summary>
        /// The _MPS descriptors follow Entity.PianiMPS through AbilitaControlli_MPS and
        /// GestisciAbilitazioneRevisione_MPS.
        /// </summary>
        public ControlDescriptor PianiMPS
        { get; protected set; }
        public CodeControlDescriptor ArticoloDa_MPS
        { get; protected set; }
        public CodeControlDescriptor ArticoloA_MPS
        { get; protected set; }
        public ControlDescriptor ConsideraRevisioni_MPS
        { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_MPS
        { get; protected set; }
        public CodeControlDescriptor Classe_MPS
        { get; protected set; }
        /// <summary>
        /// Read-only whenever Entity.Commessa is blank; both OnDataLoaded and the Commessa change
        /// apply this.
        /// </summary>
        public CodeControlDescriptor SottoCommessa
        { get; protected set; }
        /// <summary>
        /// Outcome grid; selecting a positive row with a document id opens that production order.
        /// </summary>
        public OperationResultControlDescriptor Esito
        { get; protected set; }
        /// <summary>
        /// Rows of type RigaDocumentoSelezioniMaster. Only rows with Livello 0 can have IsSelected
        /// edited, details opened or their source document shown.
        /// </summary>
        public GridControlDescriptor RigheSelezioneMaster
        { get; protected set; }
        /// <summary>
        /// Component rows of type RigaDocumentoSelezioniSlave, edited together with the current
        /// master row.
        /// </summary>
        public GridControlDescriptor RigheSelezioneSlave
        { get; protected set; }
        /// <summary>
        /// Read-only unless ConsideraLivelloEsplosione is on.
        /// </summary>
        public ControlDescriptor Livello
        { get; protected set; }
        /// <summary>
        /// NumeraDocumento and RegistraDocumento lock each other in OnDataChanged: with numbering
        /// off, registration is locked, and with registration on, numbering is locked.
        /// </summary>
        public ControlDescriptor NumeraDocumento
        { get; protected set; }
        public ControlDescriptor RegistraDocumento
        { get; protected set; }

        /// <summary>
        /// Hides the base Entity with a cast of mEntity; the cast throws if mEntity holds a
        /// different entity type.
        /// </summary>
        public new GenerazioneOrdiniEntity Entity
        { get { return (GenerazioneOrdiniEntity)mEntity; } }

        /// <summary>
        /// Edited detail movements of master rows, keyed by document and row id. The open handler
        /// reads the entries back so a reopened detail shows the last edits, and NextPhase from
        /// Filtri clears them when a new calculation starts.
        /// </summary>
        protected Dictionary<DettagliModificati, RigaDocumentoAnalisiFabbisogniResult> mDettagliModificatiMaster = new Dictionary<DettagliModificati, RigaDocumentoAnalisiFabbisogniResult> ();
        /// <summary>
        /// Edited detail movements of component rows, keyed by NrDistinta, Livello and Sequenza,
        /// with the same lifetime as the master cache.
        /// </summary>
        protected Dictionary<DettagliModificatiSlave, List<RigaDettaglioMovimentazioneBase>> mDettagliModificatiSlave = new Dictionary<DettagliModificatiSlave, List<RigaDettaglioMovimentazioneBase>> ();

        public GenerazioneOrdiniManager ()
        {

        }

        /// <summary>
        /// base.OnInit runs first, then mServerCommand is created before any handler that uses it
        /// can fire. The revision lookup filters are assigned later, in OnDataLoaded.
        /// </summary>
        public override void OnInit ()
        {
            base.OnInit ();
            mServerCommand = CreateCommand<WizardCommand> ();

            ArticoloDa_IC.ViewName = "AnagraficaArticoli";
            // All four article range lookups share Articoli_BrowserFilter, which restricts them to
            // finished-product articles.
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
            SottoCommessa.ViewName = "SottoCommesse";
            SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            // The calculation supplies the selection rows, so users can neither add nor delete
            // them.
            RigheSelezioneMaster.AllowAddNew = false;
            RigheSelezioneMaster.AllowDelete = false;
            // The BeforeDataEdit handler blocks IsSelected edits on rows whose Livello is not 0.
            RigheSelezioneMaster.BeforeDataEdit = RigheSelezioneMaster_BeforeDataEdit;
            // The master detail item name stays fixed, while the slave one is reassigned on each
            // open to match the movement cause.
            RigheSelezioneMaster.DetailItemName = "DettagliMovimentazioneGenerazioneOrdini";
            RigheSelezioneMaster.OnDetailGetEntity = RigheSelezioneMaster_OnDetailGetEntity;
            RigheSelezioneMaster.OnDetailClose = RigheSelezioneMaster_OnDetailClose;

            RigheSelezioneSlave.AllowAddNew = false;
            RigheSelezioneSlave.AllowDelete = false;
            RigheSelezioneSlave.DetailItemName = "DettagliMovimentazioneGenerazioneOrdini";
            RigheSelezioneSlave.OnDetailGetEntity = RigheSelezioneSlave_OnDetailGetEntity;
            RigheSelezioneSlave.OnDetailClose = RigheSelezioneSlave_OnDetailClose;
            // Handles selection of a positive outcome row.
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;

            // Starts locked; only the ConsideraLivelloEsplosione change unlocks it.
            Livello.IsReadOnly = true;
        }

        /// <summary>
        /// After a load, applies the current source flags to the filter controls and then attaches
        /// the revision lookup filters, which read ArticoloDa_IC and ArticoloDa_MPS when the lookup
        /// opens.
        /// </summary>
        protected override void OnDataLoaded ()
        {
            base.OnDataLoaded();
            AbilitaControlli_IC ();
            AbilitaControlli_MPS ();

            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            IdRevisioneProdottoFinito_IC.BrowserFilter = IdRevisioneProdottoFinito_IC_BrowserFilter;
            IdRevisioneProdottoFinito_MPS.BrowserFilter = IdRevisioneProdottoFinito_MPS_BrowserFilter;

            // Without a previous selection, or with one whose master table name is blank,
            // DaRicalcolare is forced to true so the next NextPhase recalculates.
            if (Entity.Selezione != null)
            {
                if (!string.IsNullOrWhiteSpace(Entity.Selezione.Master.TableName))
                {
                    Entity.DaRicalcolare = Entity.DaRicalcolare; // lanciato perche serve per le slave che furono impostate a true
                } else
                {
                    Entity.DaRicalcolare = true;
                }
            } else
            {
                Entity.DaRicalcolare = true;
            }
            // Every load turns both numbering and registration on, whatever values the loaded data
            // held.
            Entity.RegistraDocumento = true;
            Entity.NumeraDocumento = true;
        }

        protected override bool OnAllowAction (string action)
        {
            switch (action)
            {
                // LastPhase needs the base permission and, in addition, either a Selezione or
                // ListaControllo state or an entity created from a template.
                case "LastPhase":
                    if (base.OnAllowAction (action))
                    {
                        return Entity.CurrentState == "Selezione" || Entity.CurrentState == "ListaControllo" || Entity.FromTemplate;
                    }
                    return false;

                // Allowed only when a master row is current and has Livello 0; with no current
                // row, the action is refused.
                case "CMVisualizzaDocumento":
                    RigaDocumentoSelezioniMaster rigaCorrente = RigheSelezioneMaster.CurrentItem as RigaDocumentoSelezioniMaster;
                    if (rigaCorrente != null)
                    {
                        return rigaCorrente.Livello == 0;
                    }
                    return false;

                default:
                    return base.OnAllowAction (action);
            }
        }
        /// <summary>
        /// The current master row is read once and used by every action below.
        /// </summary>
        protected override void OnAction (string action)
        {
            RigaDocumentoSelezioniMaster rigaCorrente = RigheSelezioneMaster.CurrentItem as RigaDocumentoSelezioniMaster;
            switch (action)
            {
                case "CMVisualizzaDocumento":
                    // Only client orders and MPS documents open a card; any other document type
                    // does nothing.
                    switch (rigaCorrente.TipoDocumento)
                    {
                        case TipologiaDocumento.OrdineDaCliente:
                            ClientCommand.ShowCard ("OrdiniCliente", rigaCorrente.IdDocumento);
                            break;

                        case TipologiaDocumento.Mps:
                            ClientCommand.ShowCard ("MPS", rigaCorrente.IdDocumento);
                            break;
                    }
                    break;

                case "CMCruscottoArticoli":
                    // Monitor parameters take the article and depot of the current row, and the
                    // wizard registration date serves as the calculation date; the server builds
                    // the entity before the view is shown.
                    CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity ();
                    param.Articolo = rigaCorrente.Articolo;
                    param.Deposito = rigaCorrente.Deposito;
                    param.DataCalcolo = Entity.DataRegistrazione;

                    CruscottoArticoliEntity entity = mServerCommand.GetEntity<CruscottoArticoliEntity> ("MonitorArticoli", param);
                    ClientCommand.ShowDataView ("MonitorArticoli", entity);
                    break;

                case "CMDistintaBase":
                    // Opens the bill-of-materials card identified by the row's
                    // IdDistintaSemilavorato.
                    ClientCommand.ShowCard ("GestioneDistintaBase", rigaCorrente.IdDistintaSemilavorato);
                    break;
            }
        }

        /// <summary>
        /// Checks are made only before NextPhase. Each early return carries a single message, and
        /// any other action gets an empty list.
        /// </summary>
        protected override MessageList OnBeforeAction (string action)
        {
            MessageList infoMessageList = new MessageList ();
            if (action == "NextPhase")
            {
                switch (Entity.CurrentState)
                {
                    case "Filtri":
                        // When a previous selection exists and nothing has changed, the break
                        // skips every remaining check and leaves the caches and DaRicalcolare as
                        // they are, so the existing selection is reused.
                        if (Entity.Selezione != null && !string.IsNullOrWhiteSpace(Entity.Selezione.Master.TableName))
                        {
                            if (!HasDataChanged)
                            {
                                break;
                            }
                            // A changed filter with an existing selection asks first, because
                            // recalculating discards the previous work; answering No stops the
                            // phase change.
                            if (ClientCommand.ShowUserMessage (new TextItem ("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?"),
                                UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                infoMessageList.Add (new MessageItem ("Operazione interrotta dall'utente"));
                                return infoMessageList;
                            }
                        }

                        // At least one of the two demand sources must be switched on.
                        if (!Entity.ImpegniCliente && !Entity.PianiMPS)
                        {
                            infoMessageList.Add (new MessageItem ("Non è stato indicato alcun tipo di input di selezione"));
                            return infoMessageList;

                        }

                        // With no filter, the user is warned that loading may take minutes. If the
                        // user goes on, this path ends the same way as the filtered one.
                        if (!CheckFiltri ())
                        {
                            if (ClientCommand.ShowUserMessage (new TextItem ("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?"),
                                UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                infoMessageList.Add (new MessageItem ("Operazione interrotta dall'utente"));
                                return infoMessageList;
                            }
                            // Both paths request recalculation and empty the detail caches, so
                            // edits keyed to rows of the old selection are not applied to the new
                            // one.
                            Entity.DaRicalcolare = true;
                            mDettagliModificatiMaster.Clear ();
                            mDettagliModificatiSlave.Clear ();
                            break;
                        }
                        Entity.DaRicalcolare = true;
                        mDettagliModificatiMaster.Clear ();
                        mDettagliModificatiSlave.Clear ();
                        break;

                    case "Impostazioni":
                        // Considering an explosion level requires a non-zero level; clearing
                        // ConsideraLivelloEsplosione resets the level to 0, which passes this
                        // check.
                        if (Entity.ConsideraLivelloEsplosione && Entity.LivelloEsplosione == 0)
                        {
                            infoMessageList.Add (new MessageItem ("Impostare un Livello di Esplosione."));
                        }
                        break;
                }
            }
            return infoMessageList;
        }

        /// <summary>
        /// Most selection inputs only set DaRicalcolare. The cases below that do more also keep
        /// dependent controls and values consistent.
        /// </summary>
        protected override void OnDataChanged (DataChangedEventArgs e)
        {
            base.OnDataChanged (e);
            switch (e.Property)
            {
                case "ImpegniCliente":
                    AbilitaControlli_IC ();
                    Entity.DaRicalcolare = true;
                    break;

                case "PianiMPS":
                    AbilitaControlli_MPS ();
                    Entity.DaRicalcolare = true;
                    break;

                case "ArticoloDa_IC":
                    // With revisions considered and an article given, the revision lookup opens
                    // and takes the article's revision from AlbeTorDistintaBase, or 0 when the
                    // returned info is not valid. Otherwise the lookup is locked and the stored
                    // revision id is left as it is.
                    if (Entity.ConsideraRevisioni_IC && !string.IsNullOrWhiteSpace (Entity.ArticoloDa_IC))
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = false;
                        DistintaBaseInfo info = AlbeTorDistintaBase.GetRevisioneDistintaBase (mServerCommand.AlbeTor, Entity.ArticoloDa_IC);
                        if (info.IsValid)
                        {
                            Entity.IdRevisioneProdottoFinito_IC = info.IdRevisione;
                        } else
                        {
                            Entity.IdRevisioneProdottoFinito_IC = 0;
                        }
                    } else
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = true;
                    }
                    Entity.DaRicalcolare = true;
                    break;

                case "ConsideraRevisioni_IC":
                    // Switches between an article range and a single revision for the
                    // client-commitment source.
                    GestisciAbilitazioneRevisione_IC ();
                    Entity.DaRicalcolare = true;
                    break;

                case "ArticoloDa_MPS":
                    // Same rule as ArticoloDa_IC, applied to the MPS source.
                    if (Entity.ConsideraRevisioni_MPS && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
                    {
                        IdRevisioneProdottoFinito_MPS.IsReadOnly = false;
                        DistintaBaseInfo info = AlbeTorDistintaBase.GetRevisioneDistintaBase (mServerCommand.AlbeTor, Entity.ArticoloDa_MPS);
                        if (info.IsValid)
                        {
                            Entity.IdRevisioneProdottoFinito_MPS = info.IdRevisione;
                        } else
                        {
                            Entity.IdRevisioneProdottoFinito_MPS = 0;
                        }
                    } else
                    {
                        IdRevisioneProdottoFinito_MPS.IsReadOnly = true;
                    }
                    Entity.DaRicalcolare = true;
                    break;

                case "ConsideraRevisioni_MPS":
                    GestisciAbilitazioneRevisione_MPS ();
                    Entity.DaRicalcolare = true;
                    break;

                // Each of these filters or settings changes what the calculation would select, so
                // all they do is flag a recalculation.
                case "Descrizione_IC":
                case "StopEsplosione":
                case "Famiglia":
                case "ArticoloA_MPS":
                case "SottoCommessa":
                case "DataRegistrazioneA_IC":
                case "NumeroDocumentoDa_MPS":
                case "CategoriaMerceologica":
                case "DataRegistrazioneDa_IC":
                case "DataRegistrazioneA_MPS":
                case "DataDocumentoDa_IC":
                case "DataDocumentoA_IC":
                case "StatoDocumento_IC":
                case "LivelloEsplosione":
                case "DataPresuntaConsegnaDa_IC":
                case "DataPresuntaConsegnaA_MPS":
                case "DataPresuntaConsegnaA_IC":
                case "CausaleAnaliticaCommessa":
                case "NumeroDocumentoDa_IC":
                case "NumeroDocumentoA_MPS":
                case "CategoriaProvvigioni":
                case "NumeroDocumentoA_IC":
                case "CategoriaCliente_IC":
                case "CategoriaStatistica":
                case "ClasseOrdine_IC":
                case "IdAnagrafica_IC":
                case "Descrizione_MPS":
                case "Deposito_IC":
                case "Priorita_IC":
                case "PrelievoWIP":
                case "ArticoloA_IC":
                case "Priorita_MPS":
                case "IdRevisioneProdottoFinito_IC":
                case "ConsideraPercentualiDiScarto":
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
                    break;

                case "ConsideraLivelloEsplosione":
                    // Turning the option off locks Livello and resets LivelloEsplosione to 0.
                    Livello.IsReadOnly = !Entity.ConsideraLivelloEsplosione;
                    if (!Entity.ConsideraLivelloEsplosione)
                    {
                        Entity.LivelloEsplosione = 0;
                    }
                    Entity.DaRicalcolare = true;
                    break;

                // These two cases change only read-only states, never the flags themselves, and
                // they do not request a recalculation.
                case "NumeraDocumento":
                    if (Entity.NumeraDocumento)
                    {
                        RegistraDocumento.IsReadOnly = false;
                    } else
                    {
                        RegistraDocumento.IsReadOnly = true;
                    }
                    break;

                case "RegistraDocumento":
                    if (Entity.RegistraDocumento)
                    {
                        NumeraDocumento.IsReadOnly = true;
                    } else
                    {
                        NumeraDocumento.IsReadOnly = false;
                    }
                    break;

                case "Commessa":
                    // A non-blank Commessa unlocks the sub-project and fills it with the project's
                    // default, or with an empty string when the project has none. A blank Commessa
                    // clears it.
                    Entity.DaRicalcolare = true;
                    SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                        if (!string.IsNullOrWhiteSpace (commessa.SottoCommessaDefault))
                        {
                            Entity.Sottocommessa = commessa.SottoCommessaDefault;
                        } else
                        {
                            Entity.Sottocommessa = string.Empty;
                        }
                    } else
                    {
                        Entity.Sottocommessa = string.Empty;
                    }
                    break;
            }
        }

        /// <summary>
        /// Routes grid edits to the matching server update. For master rows, quantity and selection
        /// changes are handled per row, and AllSelected is handled separately.
        /// </summary>
        protected override void OnDataSlaveChanged (DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged (e);
            RigaDocumentoSelezioniMaster rigaElemento;
            RigaDocumentoSelezioniSlave rigaComponente;
            switch (e.DataSlave)
            {
                case "SelezioneMaster":
                    rigaElemento = e.CurrentItem as RigaDocumentoSelezioniMaster;

                    if (rigaElemento != null)
                    {
                        switch (e.Property)
                        {
                            case "QuantitaDaProdurre":
                                // A null old value, which occurs when the cell had no previous
                                // value, is not sent to the server.
                                if (e.OldValue != null)
                                {
                                    OnDataSlaveChanged_Master_QuantitaDaProdurre (rigaElemento, (decimal)e.OldValue);
                                }
                                break;

                            case "IsSelected":
                                // The server is called only for a real change that does not start
                                // from PartiallySelected. For example, PartiallySelected to
                                // Selected stays local, while Unselected to Selected is sent.
                                if (rigaElemento.IsSelected != (TempTableColumnIsSelected)e.OldValue && (TempTableColumnIsSelected) e.OldValue != TempTableColumnIsSelected.PartiallySelected)
                                {
                                    OnDataSlaveChanged_Master_IsSelected (rigaElemento);
                                }
                                break;
                        }
                    }

                    // AllSelected is checked outside the row test, so it is handled even without a
                    // current row; the new state is the negation of the old bool.
                    if (e.Property == "AllSelected")
                    {
                        OnDataSlaveChanged_Master_AllSelected (!(bool)e.OldValue);
                    }
                    break;

                case "SelezioneSlave":
                    rigaComponente = e.CurrentItem as RigaDocumentoSelezioniSlave;

                    if (rigaComponente != null)
                    {
                        switch (e.Property)
                        {
                            case "QuantitaDaProdurreBase":
                                // Only changes to the base-unit quantity of a component are
                                // forwarded.
                                if (e.OldValue != null)
                                {
                                    OnDataSlaveChanged_Slave_QuantitaDaProdurreBase (rigaComponente, (decimal)e.OldValue);
                                }
                                break;

                            case "IsSelected":
                                // Unlike master rows, any real change of a component's selection
                                // is forwarded, including one that starts from PartiallySelected.
                                if (rigaComponente.IsSelected != (TempTableColumnIsSelected)e.OldValue)
                                {
                                    OnDataSlaveChanged_Slave_IsSelected (rigaComponente);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Always limits the lookup to finished-product articles. With date validity on, it also
        /// requires an end date no earlier than the application date or no end date at all, joined
        /// through ForceWherePattern, which names the parameters by their first argument.
        /// </summary>
        protected void Articoli_BrowserFilter (BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
                arg.Filters.Add (new DataParameter ("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, 
                    UserContext.Current.DataApplicazione));
                arg.Filters.Add (new DataParameter ("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add (new DataParameter ("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.ProdottoFinito));
        }

        /// <summary>
        /// Limits revisions to bill-of-materials heads of the ArticoloDa_IC article; with that
        /// field blank, the lookup shows revisions unfiltered.
        /// </summary>
        private void IdRevisioneProdottoFinito_IC_BrowserFilter (BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace (Entity.ArticoloDa_IC))
            {
                arg.Filters.Add (new DataParameter ("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_IC));
                arg.Filters.Add (new DataParameter ("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        /// <summary>
        /// Same as the client-commitment revision filter, keyed on ArticoloDa_MPS.
        /// </summary>
        private void IdRevisioneProdottoFinito_MPS_BrowserFilter (BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace (Entity.ArticoloDa_MPS))
            {
                arg.Filters.Add (new DataParameter ("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_MPS));
                arg.Filters.Add (new DataParameter ("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        /// <summary>
        /// With a project set, only its sub-projects are listed; otherwise the list is unfiltered.
        /// </summary>
        private void Sottocommessa_BrowserFilter (BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace (Entity.Commessa))
            {
                arg.Filters.Add (new DataParameter ("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Keeps the outcome window open and opens the production order card only for rows with a
        /// non-zero document id.
        /// </summary>
        private void Esito_PositiveControlDescriptor_UserSelect (UserSelectArg arg)
        {
            arg.CloseWindow = false;
            RigaEsitoPositivoGenerazioneOrdini riga = arg.CurrentItem as RigaEsitoPositivoGenerazioneOrdini;
            if (arg.CurrentItem != null && riga.IdDocumento != 0)
            {
                ClientCommand.ShowCard ("OrdineProduzione", riga.IdDocumento);
            }
        }

        private void RigheSelezioneMaster_BeforeDataEdit (BeforeDataEditArg arg)
        {
            // Setting CancelMessage refuses the edit of IsSelected on rows whose Livello is not 0.
            if (arg.Property == "IsSelected" && ((RigaDocumentoSelezioniMaster)arg.CurrentItem).Livello != 0)
            {
                arg.CancelMessage = new TextItem ("Campo non editabile");
            }
        }

        /// <summary>
        /// Any cancel message from GetMessaggioAbilitazioneDettagli stops the detail from opening.
        /// Otherwise the row's cached result is looked up by comparing IdDoc and IdRiga over the
        /// keys, and the found instance is then used as the index, so the lookup works whether or
        /// not the key type compares by value.
        /// </summary>
        private void RigheSelezioneMaster_OnDetailGetEntity (OpenDetailArg arg)
        {
            RigaDocumentoSelezioniMaster riga = arg.CurrentItem as RigaDocumentoSelezioniMaster;
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);
            if (arg.CancelMessage == null)
            {
                mDettagliModificatiKey = new DettagliModificati (riga.IdDocumento, riga.IdRiga);
                // Cleared first, so a result left over from a previously opened row is never
                // reused.
                mRigaDocumentoMorphingResult = null;
                mKey = mDettagliModificatiMaster.Keys.FirstOrDefault (a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);
                if (mKey != null)
                {
                    mRigaDocumentoMorphingResult = mDettagliModificatiMaster[mKey];
                }
                else if (riga.Livello == 0)
                {
                    // With no cached edits, a level-0 row loads its current details from the
                    // server.
                    mRigaDocumentoMorphingResult = AlbeTorCommon.GetRigaDocumentoAnalisiFabbisogniResult (mServerCommand.AlbeTor, riga.IdDocumento, riga.IdRiga, riga.TipoDocumento);
                }

                // Level-0 rows pass the whole result object to GeneraParametriDettagli; other rows
                // pass only its movement list, or an empty one.
                if (riga.Livello == 0)
                {
                    mParametriDettagli = Entity.GeneraParametriDettagli (riga, mRigaDocumentoMorphingResult);
                } else
                {
                    mParametriDettagli = Entity.GeneraParametriDettagli (riga, mRigaDocumentoMorphingResult == null ? new List<RigaDettaglioMovimentazioneBase> () : mRigaDocumentoMorphingResult.DettagliMovimentazione);
                }

                // The server builds the modal entity from the parameters; it is then linked to the
                // entity's master detail table, and the variant category codes go to the client.
                DettagliMovimentazioneGenerazioneOrdiniModalEntity entity = mServerCommand.GetEntity<DettagliMovimentazioneGenerazioneOrdiniModalEntity> ("DettagliMovimentazioneGenerazioneOrdini", mParametriDettagli);
                entity.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazioneMaster;
                arg.InputEntity = entity;
                arg.ClientParam = entity.CodiciCategorieVarianti;
            }
        }

        /// <summary>
        /// A null or empty result leaves the cache and the row untouched. Otherwise the cache entry
        /// is replaced, the row is marked selected, and the quantity is reconciled with the sum of
        /// the details.
        /// </summary>
        private void RigheSelezioneMaster_OnDetailClose (object result)
        {
            RigaDocumentoSelezioniMaster rigaSelezioneMaster = RigheSelezioneMaster.CurrentItem as RigaDocumentoSelezioniMaster;
            List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
            if (dettagliInseriti != null && dettagliInseriti.Count () > 0)
            {

                // The old entry is removed before the new key is added, so reopening and saving
                // the same row twice keeps one entry.
                if (mKey != null && mDettagliModificatiMaster.ContainsKey (mKey))
                {
                    mDettagliModificatiMaster.Remove (mKey);
                }

                if (rigaSelezioneMaster.Livello != 0)
                {
                    mRigaDocumentoMorphingResult = new RigaDocumentoAnalisiFabbisogniResult ();
                }
                // For level-0 rows, the result from the open handler, whether cached or loaded, is
                // updated in place and stored under the new key.
                mRigaDocumentoMorphingResult.DettagliMovimentazione = dettagliInseriti;
                mDettagliModificatiMaster.Add (mDettagliModificatiKey, mRigaDocumentoMorphingResult);
                rigaSelezioneMaster.IsSelected = TempTableColumnIsSelected.Selected;

                // With an old quantity of 10 and details of 4 and 8, the sum is 12. When
                // ModificaQtaRigaQtaDettagli is set, the row becomes 12 without notification, and
                // the server update is then called directly with old value 10.
                decimal sumDettagliModificatiTesta = dettagliInseriti.Sum (a => a.QtaDettaglio);
                decimal oldQuantitaDaProdurre = rigaSelezioneMaster.QuantitaDaProdurre;
                if (oldQuantitaDaProdurre != sumDettagliModificatiTesta)
                {
                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        RunWithoutNotification (() => rigaSelezioneMaster.QuantitaDaProdurre = sumDettagliModificatiTesta);
                        OnDataSlaveChanged_Master_QuantitaDaProdurre (rigaSelezioneMaster, oldQuantitaDaProdurre);
                    }
                    MessageList merci = new MessageList ();
                    // Replacement warnings are checked only when the sum of the details differs
                    // from the row quantity.
                    CheckSostituzione (dettagliInseriti, merci);
                    if (merci.Count > 0)
                    {
                        ClientCommand.ShowUserMessage (new TextItem ("Attenzione:"), merci);
                    }
                }
            }
        }
            
        /// <summary>
        /// A null row yields no message, so opening is allowed. A row whose Livello is not 0 is
        /// refused, and so is a row managed neither by details or locations nor by variants.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoSelezioniMaster riga)
        {
            if(riga != null)
            {
                if(riga.Livello != 0)
                {
                    return new MessageItem("Impossibile visualizzare i dettagli: l'articolo non è un prodotto finito.");
                }
                else if(!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                {
                    return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                }
            }
            return null;
        }

        /// <summary>
        /// Component rows skip the level test; the only other reason to refuse is an article
        /// managed neither by details nor by variants.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli (RigaDocumentoSelezioniSlave riga)
        {
            if (riga != null)
            {
                if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                {
                    return new MessageItem ("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                }
            }
            return null;
        }

        /// <summary>
        /// For each detail that replaces another, a warning is added when the replaced detail
        /// number is still present in the list with state Unchanged. For example, detail 5 with
        /// DettaglioSostituzione 2 and an unchanged detail 2 gives a warning for number 2, and two
        /// replacers of the same detail give two warnings.
        /// </summary>
        private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
        {
            foreach (var riga in dettagliInseriti.Where (a => a.DettaglioSostituzione != 0))
            {
               if(dettagliInseriti.Where (a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count () > 0)
                    {
                    messageList.Add (new MessageItem ("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Warning, riga.DettaglioSostituzione.ToString ()));
                    }
            }
        }

        /// <summary>
        /// Reads the document type of the current master row, so a master row must be current when
        /// a component detail opens. A null or refused component row opens nothing.
        /// </summary>
        private void RigheSelezioneSlave_OnDetailGetEntity (OpenDetailArg arg)
        {
            RigaDocumentoSelezioniMaster prodottoFinitoMaster = RigheSelezioneMaster.CurrentItem as RigaDocumentoSelezioniMaster;
            RigaDocumentoSelezioniSlave riga = arg.CurrentItem as RigaDocumentoSelezioniSlave;
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli (riga);
            if (arg.CancelMessage == null && riga != null)
            { 
                // The key uses distinta number, level and sequence, and the same field comparison
                // as the master lookup.
                mDettagliModificatiKeySlave = new DettagliModificatiSlave (riga.NumeroDistinta, riga.Livello, riga.Sequenza);
                mDettagliMovimentazioneRigaSlave = new List<RigaDettaglioMovimentazioneBase> ();
                mKeySlave = mDettagliModificatiSlave.Keys.FirstOrDefault (a => a.NrDistinta == mDettagliModificatiKeySlave.NrDistinta
                    && a.Livello == mDettagliModificatiKeySlave.Livello && a.Sequenza == mDettagliModificatiKeySlave.Sequenza);
                if (mKeySlave != null)
                {
                    mDettagliMovimentazioneRigaSlave = mDettagliModificatiSlave[mKeySlave];
                }

                mParametriDettagliSlave = Entity.GeneraParametriDettagli (riga, mDettagliMovimentazioneRigaSlave, prodottoFinitoMaster.TipoDocumento);
                // The detail item name is switched before the entity is fetched, so a
                // deposit-to-deposit cause opens its own modal while the server entity name stays
                // the same.
                if (mParametriDettagliSlave.Causale1_MovimentoDaDepositoADeposito)
                {
                    RigheSelezioneSlave.DetailItemName = "DettagliMovimentazioneGenerazioneOrdiniDepADep";
                } else
                {
                    RigheSelezioneSlave.DetailItemName = "DettagliMovimentazioneGenerazioneOrdini";
                }
                DettagliMovimentazioneGenerazioneOrdiniModalEntity entity = mServerCommand.GetEntity<DettagliMovimentazioneGenerazioneOrdiniModalEntity> ("DettagliMovimentazioneGenerazioneOrdini", mParametriDettagliSlave);
                entity.TabellaTemporaneaDettagliMovimentazioneSlave = Entity.TabellaDettagliMovimentazioneSlave;
                arg.InputEntity = entity;
                arg.ClientParam = entity.CodiciCategorieVarianti;
            }
        }

        /// <summary>
        /// Like the master close, a null or empty result changes nothing. Otherwise the component's
        /// cache entry is replaced and the row is marked selected.
        /// </summary>
        private void RigheSelezioneSlave_OnDetailClose (object result)
        {
            RigaDocumentoSelezioniSlave rigaComponente = RigheSelezioneSlave.CurrentItem as RigaDocumentoSelezioniSlave;
            List<RigaDettaglioMovimentazioneBase> dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
            
            if (dettagliInseriti != null && dettagliInseriti.Count () > 0)
            {
                if (mKeySlave != null && mDettagliModificatiSlave.ContainsKey (mKeySlave))
                {
                    mDettagliModificatiSlave.Remove (mKeySlave);
                }
                mDettagliMovimentazioneRigaSlave = dettagliInseriti;
                mDettagliModificatiSlave.Add (mDettagliModificatiKeySlave, mDettagliMovimentazioneRigaSlave);
                rigaComponente.IsSelected = TempTableColumnIsSelected.Selected;

                if (Entity.ModificaQtaRigaQtaDettagli)
                {
                    // For deposit-to-deposit movements, only details flagged Negativo count. For
                    // example, a Positivo detail of 5 and a Negativo detail of 5 give a quantity
                    // of 5, not 10.
                    if (mParametriDettagliSlave.Causale1_MovimentoDaDepositoADeposito)
                    {
                        rigaComponente.QuantitaDaProdurre = dettagliInseriti.Where (a => a.FlagQtaDisponibile == Segno.Negativo).Sum (a => a.QtaDettaglio);
                        rigaComponente.QuantitaDaProdurreBase = dettagliInseriti.Where (a => a.FlagQtaDisponibile == Segno.Negativo).Sum (a => a.QtaDettaglioBase);
                    } else
                    {
                        // Other causes sum every detail. These assignments are made directly, not
                        // inside RunWithoutNotification as the master close does.
                        rigaComponente.QuantitaDaProdurre = dettagliInseriti.Sum (a => a.QtaDettaglio);
                        rigaComponente.QuantitaDaProdurreBase = dettagliInseriti.Sum (a => a.QtaDettaglioBase);
                    } 
                    
                }
                MessageList merci = new MessageList();
                // Unlike the master close, replacement warnings are always checked here, whether
                // or not the quantity changed.
                CheckSostituzione (dettagliInseriti, merci);
                if (merci.Count > 0)
                {
                    ClientCommand.ShowUserMessage (new TextItem ("Attenzione:"), merci);
                }
            }
        }

        /// <summary>
        /// Copies the row's identity and both quantities into RigaMasterModificata before calling
        /// the server action of the same name. An old value of 0 is sent as 1, so 0 changed to 6
        /// sends OldQta 1 and NewQta 6.
        /// </summary>
        private void OnDataSlaveChanged_Master_QuantitaDaProdurre(RigaDocumentoSelezioniMaster rigaProdottoFinito, decimal oldValue)
        {
            Entity.RigaMasterModificata.NumeroDistinta = rigaProdottoFinito.NumeroDistinta;
            Entity.RigaMasterModificata.RelationInfo = rigaProdottoFinito.RelationInfo;
            Entity.RigaMasterModificata.OrdNode = rigaProdottoFinito.OrdNode;
            if(oldValue != 0)
            {
                Entity.RigaMasterModificata.OldQta = oldValue;
            }
            else
            {
                Entity.RigaMasterModificata.OldQta = 1;
            }
            Entity.RigaMasterModificata.NewQta = rigaProdottoFinito.QuantitaDaProdurre;
            mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_QuantitaDaProdurre", Entity);
        }

        /// <summary>
        /// Only level-0 rows are forwarded. The identity and new state are always copied into
        /// RigaMasterModificata, but the server is called only when the new state is not
        /// PartiallySelected.
        /// </summary>
        private void OnDataSlaveChanged_Master_IsSelected(RigaDocumentoSelezioniMaster rigaProdottoFinito)
        {
            if (rigaProdottoFinito.Livello == 0)
            {
                Entity.RigaMasterModificata.NumeroDistinta = rigaProdottoFinito.NumeroDistinta;
                Entity.RigaMasterModificata.RelationInfo = rigaProdottoFinito.RelationInfo;
                Entity.RigaMasterModificata.OrdNode = rigaProdottoFinito.OrdNode;

                Entity.RigaMasterModificata.IsSelected = rigaProdottoFinito.IsSelected;
                if (rigaProdottoFinito.IsSelected != TempTableColumnIsSelected.PartiallySelected)
                {
                    mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_IsSelected", Entity);
                }
            }
        }

        /// <summary>
        /// Sends only OrdNode for a level-0 row; the other fields of RigaMasterModificata keep what
        /// the previous call left in them.
        /// </summary>
        private void OnDataSlaveChanged_Master_PartiallySelected(RigaDocumentoSelezioniMaster rigaProdottoFinito)
        {
            if (rigaProdottoFinito.Livello == 0)
            {
                Entity.RigaMasterModificata.OrdNode = rigaProdottoFinito.OrdNode;
                mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_PartiallySelected", Entity);
            }
        }

        /// <summary>
        /// Sets no row identity; the server receives only the mapped state, with true becoming
        /// Selected and false becoming Unselected.
        /// </summary>
        private void OnDataSlaveChanged_Master_AllSelected(bool isSelected)
        {
            Entity.RigaMasterModificata.IsSelected = isSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected;
            mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_AllSelected", Entity);
        }

        /// <summary>
        /// Same mapping as the master quantity update, using the base-unit quantity; an old value
        /// of 0 is sent as 1.
        /// </summary>
        private void OnDataSlaveChanged_Slave_QuantitaDaProdurreBase(RigaDocumentoSelezioniSlave rigaElemento, decimal oldValue)
        {
            Entity.RigaSlaveModificata.NumeroDistinta = rigaElemento.NumeroDistinta;
            Entity.RigaSlaveModificata.RelationInfo = rigaElemento.RelationInfo;
            Entity.RigaSlaveModificata.OrdNode = rigaElemento.OrdNode;
            if(oldValue != 0)
            {
                Entity.RigaSlaveModificata.OldQta = oldValue;
            }
            else
            {
                Entity.RigaSlaveModificata.OldQta = 1;
            }
            Entity.RigaSlaveModificata.NewQta = rigaElemento.QuantitaDaProdurreBase;
            mServerCommand.ExecuteAction("OnDataSlaveChanged_Slave_QuantitaDaProdurreBase", Entity);
        }

        /// <summary>
        /// Only Standard children reach the server; a selection change on any other child type
        /// stays local.
        /// </summary>
        private void OnDataSlaveChanged_Slave_IsSelected(RigaDocumentoSelezioniSlave rigaElemento)
        {
            if (rigaElemento.TipoFiglio == TipoRigaLegameDistintaBase.Standard)
            {
                Entity.RigaSlaveModificata.NumeroDistinta = rigaElemento.NumeroDistinta;
                Entity.RigaSlaveModificata.RelationInfo = rigaElemento.RelationInfo;
                Entity.RigaSlaveModificata.OrdNode = rigaElemento.OrdNode;

                Entity.RigaSlaveModificata.IsSelected = rigaElemento.IsSelected;
                mServerCommand.ExecuteAction("OnDataSlaveChanged_Slave_IsSelected", Entity);
            }
        }

        /// <summary>
        /// Switching the source off locks the whole group. The revision option also needs
        /// GestioneRevisioni, and the revision id needs ConsideraRevisioni_IC.
        /// </summary>
        private void AbilitaControlli_IC ()
        {
            ImpegniCliente.IsReadOnly = !Entity.ImpegniCliente;
            ArticoloDa_IC.IsReadOnly = !Entity.ImpegniCliente;
            ArticoloA_IC.IsReadOnly = !Entity.ImpegniCliente;
            ConsideraRevisioni_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_IC.IsReadOnly = !Entity.ImpegniCliente || !Entity.ConsideraRevisioni_IC;
            Deposito_IC.IsReadOnly = !Entity.ImpegniCliente;
            ClasseOrdine_IC.IsReadOnly = !Entity.ImpegniCliente;
            Cliente_IC.IsReadOnly = !Entity.ImpegniCliente;
            CategoriaCliente_IC.IsReadOnly = !Entity.ImpegniCliente;
        }

        /// <summary>
        /// Turning revisions on clears and locks ArticoloA_IC, leaving ArticoloDa_IC, the article
        /// the revision lookup filters on, to drive the selection. Turning them off resets the
        /// revision id to 0.
        /// </summary>
        private void GestisciAbilitazioneRevisione_IC ()
        {
            if (Entity.ConsideraRevisioni_IC)
            {
                ArticoloA_IC.IsReadOnly = true;
                Entity.ArticoloA_IC = string.Empty;
                IdRevisioneProdottoFinito_IC.IsReadOnly = false;
            } else
            {
                ArticoloA_IC.IsReadOnly = false;
                IdRevisioneProdottoFinito_IC.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito_IC = 0;
            }
        }

        /// <summary>
        /// MPS counterpart of AbilitaControlli_IC, with Classe_MPS in place of the client fields.
        /// </summary>
        private void AbilitaControlli_MPS ()
        {
            PianiMPS.IsReadOnly = !Entity.PianiMPS;
            ArticoloDa_MPS.IsReadOnly = !Entity.PianiMPS;
            ArticoloA_MPS.IsReadOnly = !Entity.PianiMPS;
            ConsideraRevisioni_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.ConsideraRevisioni_MPS;
            Classe_MPS.IsReadOnly = !Entity.PianiMPS;
        }

        /// <summary>
        /// MPS counterpart of GestisciAbilitazioneRevisione_IC.
        /// </summary>
        private void GestisciAbilitazioneRevisione_MPS()
        {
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

        /// <summary>
        /// Returns true when a source that is switched on has any of its filters set, or when any
        /// article-group or analytics field is set. Fields of a switched-off source are ignored
        /// even if they hold values. For example, PianiMPS alone with Priorita_MPS 2 gives true.
        /// ImpegniCliente with every field empty and no group field gives false.
        /// </summary>
        protected virtual bool CheckFiltri ()
        {
            bool filtroImpostato = false;

            if (Entity.ImpegniCliente)
            {
                if (DBHelper.IsNullDate (Entity.DataRegistrazioneDa_IC) &&
                DBHelper.IsNullDate (Entity.DataRegistrazioneA_IC) &&
                DBHelper.IsNullDate (Entity.DataDocumentoDa_IC) &&
                DBHelper.IsNullDate (Entity.DataDocumentoA_IC) &&
                DBHelper.IsNullDate (Entity.DataPresuntaConsegnaDa_IC) &&
                DBHelper.IsNullDate (Entity.DataPresuntaConsegnaA_IC) &&
                Entity.IdAnagrafica_IC == 0 &&
                Entity.StatoDocumento_IC == 0 &&
                string.IsNullOrWhiteSpace (Entity.NumeroDocumentoDa_IC) &&
                string.IsNullOrWhiteSpace (Entity.NumeroDocumentoA_IC) &&
                Entity.StatoDocumento_IC == 0 &&
                Entity.Priorita_IC == 0 &&
                string.IsNullOrWhiteSpace (Entity.ClasseOrdine_IC) &&
                string.IsNullOrWhiteSpace (Entity.CategoriaCliente_IC) &&
                string.IsNullOrWhiteSpace (Entity.Deposito_IC) &&
                string.IsNullOrWhiteSpace (Entity.ArticoloDa_IC) &&
                string.IsNullOrWhiteSpace (Entity.ArticoloA_IC) &&
                string.IsNullOrWhiteSpace (Entity.Descrizione_IC))
                {
                    filtroImpostato = filtroImpostato;
                } else
                {
                    filtroImpostato = true;
                }
            } else
            {
                filtroImpostato = filtroImpostato;
            }

            if (Entity.PianiMPS)
            {
                if (DBHelper.IsNullDate (Entity.DataRegistrazioneDa_MPS) &&
                DBHelper.IsNullDate (Entity.DataRegistrazioneA_MPS) &&
                DBHelper.IsNullDate (Entity.DataPresuntaConsegnaDa_MPS) &&
                DBHelper.IsNullDate (Entity.DataPresuntaConsegnaA_MPS) &&
                string.IsNullOrWhiteSpace (Entity.NumeroDocumentoDa_MPS) &&
                string.IsNullOrWhiteSpace (Entity.NumeroDocumentoA_MPS) &&
                Entity.Priorita_MPS == 0 &&
                string.IsNullOrWhiteSpace (Entity.ArticoloDa_MPS) &&
                string.IsNullOrWhiteSpace (Entity.ArticoloA_MPS) &&
                string.IsNullOrWhiteSpace (Entity.Descrizione_IC) &&
                string.IsNullOrWhiteSpace (Entity.Descrizione_MPS))
                {
                    filtroImpostato = filtroImpostato;
                } else
                {
                    filtroImpostato = true;
                }
            } else
            {
                filtroImpostato = filtroImpostato;
            }

            //gruppo articoli
            if (string.IsNullOrWhiteSpace (Entity.CategoriaMerceologica) &&
                string.IsNullOrWhiteSpace (Entity.CategoriaStatistica) &&
                string.IsNullOrWhiteSpace (Entity.Famiglia) &&
                string.IsNullOrWhiteSpace (Entity.Classe) &&
                string.IsNullOrWhiteSpace (Entity.Natura) &&
                string.IsNullOrWhiteSpace (Entity.Marca) &&
                string.IsNullOrWhiteSpace (Entity.Modello) &&
                string.IsNullOrWhiteSpace (Entity.CategoriaProvvigioni) &&
                string.IsNullOrWhiteSpace (Entity.Reparto) &&
                string.IsNullOrWhiteSpace (Entity.CategoriaValorizzazione))
            {
            } else
            {
                filtroImpostato = true;
            }
            //fine - gruppo articoli

            //gruppo analitica
            if (string.IsNullOrWhiteSpace (Entity.Commessa) &&
                string.IsNullOrWhiteSpace (Entity.Sottocommessa) &&
                string.IsNullOrWhiteSpace (Entity.CausaleAnalitica))
            {
            } else
            {
                filtroImpostato = true;
            }
            //fine - gruppo analitica

            return filtroImpostato;
        }

        /// <summary>
        /// Key of the component detail cache. It defines no equality of its own, so the dictionary
        /// compares keys by reference; this is why lookups scan Keys by field values and then index
        /// with the instance found.
        /// </summary>
        public class DettagliModificatiSlave
        {
            public DettagliModificatiSlave(int nrDistinta, int livello, int sequenza)
            {
                NrDistinta = nrDistinta;
                Livello = livello;
                Sequenza = sequenza;
            }
            public int NrDistinta { get; set; }
            public int Livello { get; set; }
            public int Sequenza { get; set; }
        }
    }
}
