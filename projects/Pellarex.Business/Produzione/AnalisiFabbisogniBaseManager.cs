/*
 * Runs the screen side of a multi-phase wizard for production requirements analysis. At startup it
 * attaches lookup views, browser filters and grid callbacks to the control descriptors. On load
 * and on every entity property change it sets which controls are read-only from the entity's
 * flags, and it sets DaRicalcolare whenever a selection input changes. Before NextPhase leaves the
 * Filtri phase it checks the calculation date and the input types, and asks the user to confirm
 * when earlier results would be lost or no filter narrows the load. Edited movement details from
 * the selection grid's popup are cached per document row and can reset the row's quantity to
 * produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Produzione;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Analitica;
using Pellarex.DistintaBase;
using Pellarex.EstroAF.Core;
using System.Data;


namespace Pellarex.Produzione
{
    /// <summary>
    /// Shares its state across handlers: Entity, the command created in OnInit, and the detail
    /// fields that are set when a selection detail opens and read again when it closes. The open
    /// and close handlers therefore rely on being paired for the same current row.
    /// </summary>
    public class AnalisiFabbisogniBaseManager : CategorieArticoliWizardManager
    {
        /// <summary>
        /// Created in OnInit before any other handler runs. Its AlbeTor is passed to every lookup,
        /// and its GetEntity builds the popup and dashboard entities, so data-change handlers fail
        /// if it is not yet set.
        /// </summary>
        protected WizardCommand aw;
        /// <summary>
        /// Cache key found for the row whose selection detail was last opened, or null when that
        /// row had no cached edit. The close handler removes this key before storing the new
        /// result.
        /// </summary>
        private DettagliModificati mKeySelezione;
        /// <summary>
        /// Key built from the current row's IdDocumento and IdRiga when the selection detail opens.
        /// The close handler adds the edited result under it.
        /// </summary>
        private DettagliModificati mDettagliModificatiSelezioneKey;
        /// <summary>
        /// Details of the row being edited, taken from the cache or loaded on open. On close its
        /// DettagliMovimentazione is replaced by the popup result and the object is cached.
        /// </summary>
        private RigaDocumentoAnalisiFabbisogniResult mRigaDocumentoAnalisiFabbisognoResult;
        /// <summary>
        /// Parameters built on open for the selection detail popup.
        /// </summary>
        private ParametriDettagli mParametriDettagli;
        private List<RigaDettaglioMovimentazioneBase> mDettagliMovimentazioneRigaFabbisogni;
        private DettagliModificatiFabbisogni mKeyFabbisogni;
        private DettagliModificatiFabbisogni mDettagliModificatiKeyFabbisogni;
        /// <summary>
        /// Parameters built on open for the requirements-grid detail popup.
        /// </summary>
        private ParametriDettagliAnalisiFabbisogni mParametriDettagliFabbisogni;

        #region Properties

        /// <summary>
        /// Typed view of the base entity. A base entity of another type makes the cast throw.
        /// </summary>
        public AnalisiFabbisogniBaseEntity Entity
        {
            get { return (AnalisiFabbisogniBaseEntity)mEntity; }
        }
        /// <summary>
        /// Per-row cache of edited selection details. It is searched by comparing IdDoc and IdRiga
        /// rather than by key lookup, and the matched key is removed before a new entry is added,
        /// so that search finds at most one entry per document row.
        /// </summary>
        protected Dictionary<DettagliModificati, RigaDocumentoAnalisiFabbisogniResult> mDettagliModificatiSelezioneAnalisiFabbisogni = new Dictionary<DettagliModificati, RigaDocumentoAnalisiFabbisogniResult>();
        protected Dictionary<DettagliModificatiFabbisogni, List<RigaDettaglioMovimentazioneBase>> mDettagliModificatiFabbisogni = new Dictionary<DettagliModificatiFabbisogni, List<RigaDettaglioMovimentazioneBase>>();
        #region ControlDescriptor
        // ............... Input di Selezione
        public ControlDescriptor ImpegniCliente { get; protected set; }
        /// <summary>
        /// Customer-commitment filters. AbilitaControlli_IC makes each of them read-only while
        /// Entity.ImpegniCliente is false.
        /// </summary>
        public CodeControlDescriptor ArticoloDa_IC { get; protected set; }
        public CodeControlDescriptor ArticoloA_IC { get; protected set; }
        public ControlDescriptor ConsideraRevisioni_IC { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_IC { get; protected set; }
        public CodeControlDescriptor Deposito_IC { get; protected set; }
        public CodeControlDescriptor ClasseOrdine_IC { get; protected set; }
        public CodeControlDescriptor Cliente_IC { get; protected set; }
        public CodeControlDescriptor CategoriaCliente_IC { get; protected set; }

        /// <summary>
        /// MPS-plan filters. AbilitaControlli_MPS makes each of them read-only while
        /// Entity.PianiMPS is false.
        /// </summary>
        public ControlDescriptor PianiMPS { get; protected set; }
        public CodeControlDescriptor ArticoloDa_MPS { get; protected set; }
        public CodeControlDescriptor ArticoloA_MPS { get; protected set; }
        public ControlDescriptor ConsideraRevisioni_MPS { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito_MPS { get; protected set; }
        public CodeControlDescriptor Classe_MPS { get; protected set; }

        /// <summary>
        /// Read-only while Entity.Commessa is blank. Its browser filter narrows the list to that
        /// order.
        /// </summary>
        public CodeControlDescriptor SottoCommessa {get;protected set;}
        public CodeControlDescriptor SottoCentroDiCosto { get; protected set; }

        /// <summary>
        /// Editable only when some netting type leaves the Nettifica or NessunaNettifica
        /// combinations checked in OnDataLoaded and OnDataChanged.
        /// </summary>
        public ControlDescriptor DataPresuntoDisponileAl { get; protected set; }
        /// <summary>
        /// Editable only while ConsideraLivelli is set. Switching that flag off also resets the
        /// level to 0.
        /// </summary>
        public NumericControlDescriptor LivelloDiEsplosione { get; protected set; }
        /// <summary>
        /// This flag and the next one are kept mutually exclusive by locking each one while the
        /// other is checked.
        /// </summary>
        public ControlDescriptor CalcolaDisponibilitaSuTuttiDepositi { get; protected set; }
        public ControlDescriptor CalcolaDisponibilitaSuDepositiSelezionati { get; protected set; }
        public ControlDescriptor CalcolaDisponibilitaSuDepositi { get; protected set; }
        /// <summary>
        /// The three stock-replenishment flags, one per level: finished products, semi-finished and
        /// raw materials.
        /// </summary>
        public ControlDescriptor ApprovvigionamentoScorte_PF { get; protected set; }
        public ControlDescriptor ApprovvigionamentoScorte_SL { get; protected set; }
        public ControlDescriptor ApprovvigionamentoScorte_MP { get; protected set; }
        /// <summary>
        /// Shared by the semi-finished and raw-material handlers. It is locked and cleared only
        /// when both of those levels use NessunaNettifica.
        /// </summary>
        public ControlDescriptor RiservaDettagliMaterialiUtilizzati { get; protected set; }
        // ............... Input di Selezione

        // ............... Fase Selezione
        public GridControlDescriptor RigheSelezioneAnalisiFabbisogni { get; protected set; }
        // ............... Fase Selezione.............

        // ............... Fase Selezione.............
        public CodeControlDescriptor RigheSelezione_RagioneSociale { get; protected set; }
        /// <summary>
        /// Per-row lookups in the selection grid. Their browser filters read the grid's current row
        /// when the browser opens.
        /// </summary>
        public CodeControlDescriptor RigheSelezione_IdRevisioneSemilavorato { get; protected set; }
        public CodeControlDescriptor RigheSelezione_Commessa { get; protected set; }
        public CodeControlDescriptor RigheSelezione_Sottocommessa { get; protected set; }
        public CodeControlDescriptor RigheSelezione_CentroDiCosto { get; protected set; }
        public CodeControlDescriptor RigheSelezione_SottoCentroDiCosto { get; protected set; }
        // ............... Fase Selezione.............

        // ............... Fase Simulazione
        public GridControlDescriptor RigheFabbisogni { get; protected set; }
        /// <summary>
        /// Deposit choice grid. It is editable only when availability is computed on selected
        /// deposits.
        /// </summary>
        public GridControlDescriptor RigheSelezioneDepositi { get; protected set; }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Calls the base first so the descriptors exist, then creates the command and attaches
        /// views and filters. The revision-id browser filters are attached later, in OnDataLoaded.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Creo il command server
            aw = CreateCommand<WizardCommand>();

            // ............... Input di Selezione
            ArticoloDa_IC.ViewName = "AnagraficaArticoli";
            // Limits the article browser to finished products, and by end of validity when the
            // entity enables validity dates.
            ArticoloDa_IC.BrowserFilter = Articoli_BrowserFilter;

            ArticoloA_IC.ViewName = "AnagraficaArticoli";
            ArticoloA_IC.BrowserFilter = Articoli_BrowserFilter;

            // No filter is attached here; OnDataLoaded adds one that depends on ArticoloDa_IC.
            IdRevisioneProdottoFinito_IC.ViewName = "RevisioneDistintaBase";

            Deposito_IC.ViewName = "Depositi";

            ClasseOrdine_IC.ViewName = "CodClasseOrdiniAttivi";

            Cliente_IC.ViewName = "AnagraficaClienti";

            CategoriaCliente_IC.ViewName = "CategorieClienti";
            // ............... Input di Selezione

            // ............... Piani MPS
            ArticoloDa_MPS.ViewName = "AnagraficaArticoli";
            ArticoloDa_MPS.BrowserFilter = Articoli_BrowserFilter;

            ArticoloA_MPS.ViewName = "AnagraficaArticoli";
            ArticoloA_MPS.BrowserFilter = Articoli_BrowserFilter;

            IdRevisioneProdottoFinito_MPS.ViewName = "RevisioneDistintaBase";

            Classe_MPS.ViewName = "CodClassePianiMPS";

            // ............... Piani MPS

            //Controllo Sotto commessa e Sotto centro di costo
            SottoCommessa.ViewName = "SottoCommesse";
            // Narrows subprojects to the order currently in Entity.Commessa, which is read when
            // the browser opens.
            SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            SottoCentroDiCosto.ViewName = "SottoCentriDiCosto";
            SottoCentroDiCosto.BrowserFilter = SottoCentroDiCosto_BrowserFilter;

            // ............... Fase Selezione
            RigheSelezioneAnalisiFabbisogni.AllowAddNew = false;
            RigheSelezioneAnalisiFabbisogni.AllowDelete = false;
            // Names the detail popup. OnDetailGetEntity builds its input and OnDetailClose merges
            // back what the user edited.
            RigheSelezioneAnalisiFabbisogni.DetailItemName = "DettagliMovimentazioneAnalisiFabbisogni";
            RigheSelezioneAnalisiFabbisogni.BeforeDataEdit = RigheSelezioneAnalisiFabbisogni_BeforeDataEdit;
            RigheSelezioneAnalisiFabbisogni.OnDetailGetEntity = RigheSelezioneAnalisiFabbisogni_OnDetailGetEntity;
            RigheSelezioneAnalisiFabbisogni.OnDetailClose = RigheSelezioneAnalisiFabbisogni_OnDetailClose;
            // ............... Fase Selezione

            // ............... Fase Selezione - Filtri
            RigheSelezione_RagioneSociale.ViewName = "AnagraficaFornitori";
            RigheSelezione_RagioneSociale.BrowserFilter = RigheSelezione_RagioneSociale_BrowserFilter;

            RigheSelezione_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            RigheSelezione_IdRevisioneSemilavorato.BrowserFilter = RigheSelezione_IdRevisioneSemilavorato_BrowserFilter;

            RigheSelezione_Commessa.ViewName = "Commesse";

            RigheSelezione_Sottocommessa.ViewName = "SottoCommesse";
            // Narrows subprojects to the order of the current selection row.
            RigheSelezione_Sottocommessa.BrowserFilter = RigheSelezione_Sottocommessa_BrowserFilter;

            RigheSelezione_CentroDiCosto.ViewName = "CentriCosto";

            RigheSelezione_SottoCentroDiCosto.ViewName = "SottoCentriDiCosto";
            // Narrows cost sub-centres to the cost centre of the current selection row.
            RigheSelezione_SottoCentroDiCosto.BrowserFilter = RigheSelezione_SottoCentroDiCosto_BrowserFilter;
            // ............... Fase Selezione - Filtri

            // ............... Fase Simulazione
            RigheFabbisogni.AllowAddNew = false;
            RigheFabbisogni.AllowDelete = false;
            RigheFabbisogni.DetailItemName = "DettagliMovimentazioneAnalisiFabbisogniFabbisogno";
            RigheFabbisogni.BeforeDataEdit = RigheFabbisogni_BeforeDataEdit;
            // No close handler is attached to this grid here, so edits made in its popup are not
            // merged by this class.
            RigheFabbisogni.OnDetailGetEntity = RigheFabbisogni_OnDetailGetEntity;

            // ............... Fase Simulazione

            // ............... Fase Simulazione - Deposito
            RigheSelezioneDepositi.AllowAddNew = false;
            // Rows cannot be added or removed; only whether the grid is editable changes.
            RigheSelezioneDepositi.AllowDelete = false;
            // ............... Fase Simulazione - Deposito

        }

        /// <summary>
        /// Sets every control state from the loaded entity.
        /// AbilitaControlliCalcolaDisponibilitaSuDepositi runs after
        /// AbilitaControlliConsideraDisponibile because it can clear both availability flags and
        /// then run that method again.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaControlli();
            AbilitaControlli_IC();
            AbilitaControlli_MPS();
            AbilitaControlli_AS_SottoscortaFabbisogni_PF();
            AbilitaControlli_AS_SottoscortaFabbisogni_SL();
            AbilitaControlli_AS_SottoscortaFabbisogni_MP();

            AbilitaControlliConsideraDisponibile();

            AbilitaControlliCalcolaDisponibilitaSuDepositi();

            // Read-only when each of the finished, semi-finished and raw-material levels is
            // NessunaNettifica or Nettifica and replenishment is Nettifica. For example
            // PF=Nettifica, SL=NessunaNettifica, MP=Nettifica, AS=Nettifica gives read-only, while
            // any other netting value on any level makes it editable. OnDataChanged repeats the
            // same expression, so both must be kept in step.
            DataPresuntoDisponileAl.IsReadOnly = (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica || Entity.TipoNettificaProdottiFiniti == TipoNettifica.Nettifica) && (Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica || Entity.TipoNettificaSemilavorati == TipoNettifica.Nettifica) && (Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica || Entity.TipoNettificaMateriePrime == TipoNettifica.Nettifica) && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.Nettifica;

            // Attached after load because these filters read ArticoloDa_IC and ArticoloDa_MPS each
            // time the browser opens.
            IdRevisioneProdottoFinito_IC.BrowserFilter = IdRevisioneProdottoFinito_IC_BrowserFilter;
            IdRevisioneProdottoFinito_MPS.BrowserFilter = IdRevisioneProdottoFinito_MPS_BrowserFilter;

            // Each load forces the next NextPhase from Filtri to recalculate rather than reuse
            // rows.
            Entity.DaRicalcolare = true;

            ImpostaVisibilitaColonneSelezione();
            // Shows or hides the revision columns according to whether revision management is on.
            ImpostaVisibilitaColonneFabbigni();

            // Warns on load when the fiscal year's warehouse has not been updated yet.
            CheckMagazzinoDaAggiornare();
        }

        /// <summary>
        /// Dispatches on the changed property's name. Most branches update control states and set
        /// DaRicalcolare so the next phase reloads its data.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Used only by the DataCalcolo branch.
            Esercizio esercizio;
            switch (e.Property)
            {
                // Abilitazione gestione semilavorati
                case "TipoNettificaProdottiFiniti":
                // Any netting change recomputes the date lock and the deposit flags, and then the
                // stock-replenishment controls of the changed level only. A
                // TipoNettificaApprovvigionamentoScorte change updates none of the per-level
                // controls.
                case "TipoNettificaSemilavorati":
                case "TipoNettificaMateriePrime":
                case "TipoNettificaApprovvigionamentoScorte":

                    DataPresuntoDisponileAl.IsReadOnly = (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica || Entity.TipoNettificaProdottiFiniti == TipoNettifica.Nettifica) && (Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica || Entity.TipoNettificaSemilavorati == TipoNettifica.Nettifica) && (Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica || Entity.TipoNettificaMateriePrime == TipoNettifica.Nettifica) && Entity.TipoNettificaApprovvigionamentoScorte == TipoNettifica.Nettifica;
                    AbilitaControlliCalcolaDisponibilitaSuDepositi();
                    switch (e.Property)
                    {
                        case "TipoNettificaProdottiFiniti":
                            AbilitaControlli_AS_SottoscortaFabbisogni_PF();
                            break;
                        case "TipoNettificaSemilavorati":
                            AbilitaControlli_AS_SottoscortaFabbisogni_SL();
                            break;
                        case "TipoNettificaMateriePrime":
                            AbilitaControlli_AS_SottoscortaFabbisogni_MP();
                            break;
                    }
                    break;


                //Abilitazione gestione livelli    
                case "ConsideraLivelli":
                    // Switching levels off also resets the explosion level to 0, so a stale depth
                    // is not kept.
                    LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
                    if (!Entity.ConsideraLivelli)
                        Entity.LivelloDiEsplosione = 0;
                    break;
                #region Input di selezione IC

                case "ArticoloDa_IC":
                    // With revisions considered and a start article given, the revision control is
                    // unlocked and prefilled from the article's bill of materials, or 0 when none
                    // is valid. Otherwise the control is locked but its value is left as it is.
                    if (Entity.ConsideraRevisioni_IC && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
                    {
                        IdRevisioneProdottoFinito_IC.IsReadOnly = false;

                        DistintaBaseInfo distinta = AlbeTorDistintaBase.GetRevisioneDistintaBase(aw.AlbeTor, Entity.ArticoloDa_IC);

                        if (distinta.IsValid)
                            Entity.IdRevisioneProdottoFinito_IC = distinta.IdRevisione;
                        else
                            Entity.IdRevisioneProdottoFinito_IC = 0;
                    }
                    else
                        IdRevisioneProdottoFinito_IC.IsReadOnly = true;

                    Entity.DaRicalcolare = true;

                    break;
                // Switches between a single article with a revision and an article range, then
                // forces recalculation.
                case "ConsideraRevisioni_IC":
                    GestisciAbilitazioneRevisione_IC();

                    Entity.DaRicalcolare = true;
                    break;
                #endregion

                #region Input di selezione MPS
                case "ArticoloDa_MPS":
                    // Mirrors the ArticoloDa_IC branch for the MPS inputs.
                    if (Entity.ConsideraRevisioni_MPS && !string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
                    {
                        IdRevisioneProdottoFinito_MPS.IsReadOnly = false;

                        DistintaBaseInfo distinta = AlbeTorDistintaBase.GetRevisioneDistintaBase(aw.AlbeTor, Entity.ArticoloDa_MPS);

                        if (distinta.IsValid)
                            Entity.IdRevisioneProdottoFinito_MPS = distinta.IdRevisione;
                        else
                            Entity.IdRevisioneProdottoFinito_MPS = 0;
                    }
                    else
                        IdRevisioneProdottoFinito_MPS.IsReadOnly = true;

                    Entity.DaRicalcolare = true;

                    break;
                // Mirrors the ConsideraRevisioni_IC branch for MPS.
                case "ConsideraRevisioni_MPS":
                    GestisciAbilitazioneRevisione_MPS();

                    Entity.DaRicalcolare = true;
                    break;
                #endregion

                case "DataCalcolo":
                    // Looks up the fiscal year of the new date and copies its warehouse-update
                    // flag, which drives the warning shown next. This branch does not set
                    // DaRicalcolare.
                    esercizio = AlbeTorCommon.GetEsercizio(aw.AlbeTor, Entity.DataCalcolo);
                    Entity.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
                    CheckMagazzinoDaAggiornare();
                    break;
                #region attributi
                case "DataPresuntaConsegnaDa_IC":
                case "DataPresuntaConsegnaA_MPS":
                case "RaggruppaArticoloDeposito":
                case "CausaleAnalitica":
                case "ArticoloA_MPS":
                case "SottoCommessa":
                case "DataRegistrazioneA_IC":
                case "NumeroDocumentoDa_MPS":
                case "CategoriaMerceologica":
                case "Descrizione_IC":
                case "DataRegistrazioneDa_IC":
                case "DataRegistrazioneA_MPS":
                case "EscludiFabbisogniAZero":
                case "Deposito_IC":
                case "Priorita_IC":
                case "DataDocumentoDa_IC":
                case "SottoCentroDiCosto":
                case "DataDocumentoA_IC":
                case "StatoDocumento_IC":
                case "DataPresuntaConsegnaA_IC":
                case "CausaleAnaliticaCommessa":
                case "NumeroDocumentoDa_IC":
                case "NumeroDocumentoA_MPS":
                case "CategoriaProvvigioni":
                case "OrdinamentoSelezione":
                case "NumeroDocumentoA_IC":
                case "CategoriaCliente_IC":
                case "CategoriaStatistica":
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
                case "Famiglia":
                case "Classe":
                case "Natura":
                case "Marca":
                case "Modello":
                case "Reparto":
                case "ForzaQuantitaProdottaInputAZero":
                    // Each of these inputs only changes what the elaboration selects, so the sole
                    // effect is forcing a recalculation.
                    Entity.DaRicalcolare = true;
                    break;
                #endregion
                #region Fase Selezione

                case "ImpegniCliente":
                    // Locks or unlocks the whole customer-commitment group.
                    AbilitaControlli_IC();

                    Entity.DaRicalcolare = true;
                    break;
                case "PianiMPS":
                    // Locks or unlocks the whole MPS group.
                    AbilitaControlli_MPS();

                    Entity.DaRicalcolare = true;
                    break;

                case "Commessa":
                    Entity.DaRicalcolare = true;
                    // Locks the subproject while no order is chosen. Every change overwrites
                    // Sottocommessa with the order's default subproject, or with empty, so any
                    // subproject picked earlier is discarded.
                    SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        Commessa commessa = AlbeTorAnalitica.GetCommessa(aw.AlbeTor, Entity.Commessa);
                        if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                        {
                            Entity.Sottocommessa = commessa.SottoCommessaDefault;
                        }
                        else
                        {
                            Entity.Sottocommessa = string.Empty;
                        }
                    }
                    else
                    {
                        Entity.Sottocommessa = string.Empty;
                    }
                    break;
                case "CentroDiCosto":
                    Entity.DaRicalcolare = true;
                    // Works like the Commessa branch: every change replaces the sub-centre with
                    // the cost centre's default, or with empty.
                    SottoCentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
                    if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
                    {
                        Analitica.CentroDiCosto cdc = AlbeTorAnalitica.GetCentroDiCosto(aw.AlbeTor, Entity.CentroDiCosto);
                        if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
                        {
                            Entity.SottoCentroDiCosto = cdc.SottoCentroDefault;
                        }
                        else
                        {
                                Entity.SottoCentroDiCosto = string.Empty;
                        }
                    }
                    else
                    {
                        Entity.SottoCentroDiCosto = string.Empty;
                    }
                    break;
                #endregion

                #region Fase Simulazione
                case "CalcolaDisponibilitaSuTuttiDepositi":
                    // Re-evaluates mutual exclusion between the two availability flags and the
                    // deposit grid lock.
                    AbilitaControlliConsideraDisponibile();
                    break;
                case "CalcolaDisponibilitaSuDepositiSelezionati":
                    AbilitaControlliConsideraDisponibile();                   
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Reacts only to QuantitaDaProdurre edits on the selection grid. It passes the previous
        /// value, unboxed as decimal, to the shared quantity handler.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheSelezioneAnalisiFabbisogni")
            {
                RigaSelezioneAnalisiFabbisogni rigaSelezione = (RigaSelezioneAnalisiFabbisogni)e.CurrentItem;
                if (e.Property == "QuantitaDaProdurre")
                {
                    OnDataSlaveChanged_QuantitaDaProdurre(rigaSelezione, (decimal)e.OldValue);
                }
            }
        }

        /// <summary>
        /// Enables the bill-of-materials actions only when the relevant current row has a non-zero
        /// bill id. With no current row they return false, and every other action is left to the
        /// base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaSelezioneAnalisiFabbisogni current = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;
            RigaFabbisognoAnalisiFabbisogni currentQuantita = RigheFabbisogni.CurrentItem as RigaFabbisognoAnalisiFabbisogni;

            switch (action)
            {
                case "CMVisualizzaDistintaBaseSelezione":
                    if (current != null)
                        return (current.IdDistintaBase != 0);
                    break;
                case "CMVisualizzaDistintaBaseFabbisogno":
                    if (currentQuantita != null)
                        return (currentQuantita.IdDistintaSemilavorato != 0);
                    break;
                default:
                    return base.OnAllowAction(action);
            }

            return false;
        }

        /// <summary>
        /// Runs the base action first, then opens the card or dashboard for the current row of the
        /// matching grid. Document types other than customer order, MPS and production order open
        /// nothing.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaSelezioneAnalisiFabbisogni rigaSelezione = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;
            RigaFabbisognoAnalisiFabbisogni rigaFabbisogno = RigheFabbisogni.CurrentItem as RigaFabbisognoAnalisiFabbisogni;

            switch (action)
            {
                case "CMVisualizzaDocumentoSelezione":
                    switch (rigaSelezione.TipoDocumento)
                    {
                        case TipologiaDocumento.OrdineDaCliente:
                            ClientCommand.ShowCard("OrdiniCliente", rigaSelezione.IdDocumento);
                            break;
                        case TipologiaDocumento.Mps:
                            ClientCommand.ShowCard("MPS", rigaSelezione.IdDocumento);
                            break;
                        case TipologiaDocumento.OrdineProduzione:
                            ClientCommand.ShowCard("OrdineProduzione", rigaSelezione.IdDocumento);
                            break;
                        default:
                            break;
                    }
                    break;
                case "CMVisualizzaDocumentoFabbisogno":
                    switch (rigaFabbisogno.TipoDocumento)
                    {
                        case TipologiaDocumento.OrdineDaCliente:
                            ClientCommand.ShowCard("OrdiniCliente", rigaFabbisogno.IdDocumento);
                            break;
                        case TipologiaDocumento.Mps:
                            ClientCommand.ShowCard("MPS", rigaFabbisogno.IdDocumento);
                            break;
                        case TipologiaDocumento.OrdineProduzione:
                            ClientCommand.ShowCard("OrdineProduzione", rigaFabbisogno.IdDocumento);
                            break;
                        default:
                            break;
                    }
                    break;
                case "CMCruscottoArticoliSelezione":
                    // The dashboard is opened for the row's article and deposit at the header's
                    // calculation date.
                    CruscottoArticoliParamEntity parAnalisiFabbisogni = new CruscottoArticoliParamEntity();
                    parAnalisiFabbisogni.Articolo = rigaSelezione.Articolo;
                    parAnalisiFabbisogni.Deposito = rigaSelezione.Deposito;
                    parAnalisiFabbisogni.DataCalcolo = Entity.DataCalcolo;

                    CruscottoArticoliEntity cruscottoAnalisiFabbisogni = aw.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", parAnalisiFabbisogni);
                    ClientCommand.ShowDataView("MonitorArticoli", cruscottoAnalisiFabbisogni);

                    break;
                case "CMCruscottoArticoliFabbisogno":
                    CruscottoArticoliParamEntity parFabbisogni = new CruscottoArticoliParamEntity();
                    // Requirement rows use CodiceFiglio as the article, not the selection row's
                    // Articolo.
                    parFabbisogni.Articolo = rigaFabbisogno.CodiceFiglio;
                    parFabbisogni.Deposito = rigaFabbisogno.Deposito;
                    parFabbisogni.DataCalcolo = Entity.DataCalcolo;

                    CruscottoArticoliEntity cruscottoFabbisogni = aw.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", parFabbisogni);
                    ClientCommand.ShowDataView("MonitorArticoli", cruscottoFabbisogni);

                    break;
                case "CMVisualizzaDistintaBaseSelezione":
                    VisualizzaDistintaBase(rigaSelezione.IdDistintaBase, rigaSelezione.Articolo);
                    break;
                case "CMVisualizzaDistintaBaseFabbisogno":
                    VisualizzaDistintaBase(rigaFabbisogno.IdDistintaSemilavorato, rigaFabbisogno.CodiceFiglio);
                    break;
            }
        }

        /// <summary>
        /// Only NextPhase is checked. Any message added to the returned list reports why the step
        /// should not go on, and DaRicalcolare set to true requests a fresh load.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messages = base.OnBeforeAction(action) ?? new MessageList();

            if (action == "NextPhase")
            {
                switch (Entity.CurrentState)
                {

                    case NomeFase.Filtri:
                        // With a null calculation date none of these checks run.
                        if (!DBHelper.IsNullDate(Entity.DataCalcolo))
                        {
                            // Earlier selection rows exist. The user is asked only if data has
                            // changed since, and if nothing changed no check runs and
                            // DaRicalcolare is left as it is.
                            if (Entity.RigheSelezioneAnalisiFabbisogni != null && !Entity.RigheSelezioneAnalisiFabbisogni.IsEmpty)
                            {
                                if (HasDataChanged)
                                {
                                    if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?"), UserMessageButton.OKCancel) == UserMessageResult.Cancel)
                                    {
                                        messages.Add(new MessageItem("Operazione interrotta dall'utente"));
                                    }
                                    else
                                    {
                                        // At least one of the four input types must be enabled.
                                        if (!Entity.ImpegniCliente && !Entity.PianiMPS && !Entity.OrdiniProduzione && !Entity.ApprovvigionamentoScorte)
                                        {
                                            messages.Add(new MessageItem("Non è stato indicato alcun tipo di input di selezione"));
                                        }
                                        else
                                        {
                                            // No narrowing filter: the full load can be slow, so
                                            // the user must confirm before it runs.
                                            if (!CheckFiltri())
                                            {
                                                if (ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?"), UserMessageButton.OKCancel) == UserMessageResult.Cancel)
                                                {
                                                    messages.Add(new MessageItem("Operazione interrotta dall'utente"));
                                                }
                                                else
                                                {
                                                    Entity.DaRicalcolare = true;
                                                }
                                            }
                                            else
                                            {
                                                Entity.DaRicalcolare = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // First elaboration. It repeats the checks but does not set
                                // DaRicalcolare, which OnDataLoaded and the change handlers have
                                // already set.
                                if (!Entity.ImpegniCliente && !Entity.PianiMPS && !Entity.OrdiniProduzione && !Entity.ApprovvigionamentoScorte)
                                {
                                    messages.Add(new MessageItem("Non è stato indicato alcun tipo di input di selezione"));
                                }
                                else
                                {
                                    if (!CheckFiltri())
                                    {
                                        if (ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?"), UserMessageButton.OKCancel) == UserMessageResult.Cancel)
                                        {
                                            messages.Add(new MessageItem("Operazione interrotta dall'utente"));
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Refreshes the requirement grid's column visibility before the simulation
                    // phase shows it.
                    case NomeFase.Selezione:
                        ImpostaVisibilitaColonneFabbigni();
                        break;
                }
            }

            return messages;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
        }

        #region Methods specifici modulo
        #region Input di selezione
        #region Impegni Cliente
        /// <summary>
        /// Every IC control, including ImpegniCliente itself, follows Entity.ImpegniCliente. The
        /// revision flag also needs GestioneRevisioni, and the revision id also needs
        /// ConsideraRevisioni_IC.
        /// </summary>
        protected virtual void AbilitaControlli_IC()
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
        /// With no netting on any level both availability flags are locked. Otherwise each is
        /// locked only when it is unchecked and the other is checked: with Tutti=true and
        /// Selezionati=false, Tutti stays editable and Selezionati is locked. The deposit flag is
        /// locked while neither is set.
        /// </summary>
        protected virtual void AbilitaControlliConsideraDisponibile()
        {
            if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica && Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica && Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)
            {
                CalcolaDisponibilitaSuTuttiDepositi.IsReadOnly = true;
                CalcolaDisponibilitaSuDepositiSelezionati.IsReadOnly = true;
            }
            else
            {
                CalcolaDisponibilitaSuTuttiDepositi.IsReadOnly = !Entity.CalcolaDisponibilitaSuTuttiDepositi && Entity.CalcolaDisponibilitaSuDepositiSelezionati;
                CalcolaDisponibilitaSuDepositiSelezionati.IsReadOnly = !Entity.CalcolaDisponibilitaSuDepositiSelezionati && Entity.CalcolaDisponibilitaSuTuttiDepositi;
            }
            CalcolaDisponibilitaSuDepositi.IsReadOnly = !Entity.CalcolaDisponibilitaSuTuttiDepositi && !Entity.CalcolaDisponibilitaSuDepositiSelezionati;

            // Lets the entity adjust its own values before the deposit grid lock is set from the
            // selected-deposits flag.
            Entity.ControlliConsideraDisponibile();
            RigheSelezioneDepositi.IsReadOnly = !Entity.CalcolaDisponibilitaSuDepositiSelezionati;
        }

        /// <summary>
        /// With no netting on any level both flags are cleared and locked, and the dependent
        /// controls are then re-evaluated. Otherwise each flag is locked whenever the other is
        /// checked.
        /// </summary>
        protected virtual void AbilitaControlliCalcolaDisponibilitaSuDepositi()
        {
            if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica && Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica && Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)
            {
                CalcolaDisponibilitaSuTuttiDepositi.IsReadOnly = true;
                CalcolaDisponibilitaSuDepositiSelezionati.IsReadOnly = true;
                Entity.CalcolaDisponibilitaSuTuttiDepositi = false;
                Entity.CalcolaDisponibilitaSuDepositiSelezionati = false;

                AbilitaControlliConsideraDisponibile();
            }
            else
            {
                CalcolaDisponibilitaSuTuttiDepositi.IsReadOnly = Entity.CalcolaDisponibilitaSuDepositiSelezionati;
                CalcolaDisponibilitaSuDepositiSelezionati.IsReadOnly = Entity.CalcolaDisponibilitaSuTuttiDepositi;
            }
        }

        /// <summary>
        /// Revision mode works on a single article, so ArticoloA_IC is locked and emptied. Leaving
        /// it resets the revision id to 0 and locks it.
        /// </summary>
        protected virtual void GestisciAbilitazioneRevisione_IC()
        {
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
        #endregion       

        #region Input di Selezione Scorte
        /// <summary>
        /// Replenishment forces under-stock into the finished-product requirement and locks the
        /// flag. Without it, NessunaNettifica locks and clears the flag, and any other netting
        /// leaves it editable with its current value.
        /// </summary>
        protected virtual void AbilitaControlli_AS_SottoscortaFabbisogni_PF()
        {
            if (Entity.ApprovvigionamentoScorte)
            {
                ApprovvigionamentoScorte_PF.IsReadOnly = true;
                Entity.ConsideraSottoscortaNelFabbisognoPF = true;
            }
            else
            {
                if (Entity.TipoNettificaProdottiFiniti == TipoNettifica.NessunaNettifica)
                {

                    ApprovvigionamentoScorte_PF.IsReadOnly = true;
                    Entity.ConsideraSottoscortaNelFabbisognoPF = false;
                }
                else
                {
                    ApprovvigionamentoScorte_PF.IsReadOnly = false;
                }
            }
        }
        /// <summary>
        /// Same rule for semi-finished items. RiservaDettagliMaterialiUtilizzati is also handled by
        /// the MP method, so whichever of the two runs last decides its lock. It is cleared only
        /// when both levels are NessunaNettifica.
        /// </summary>
        protected virtual void AbilitaControlli_AS_SottoscortaFabbisogni_SL()
        {
            if (Entity.ApprovvigionamentoScorte)
            {
                ApprovvigionamentoScorte_SL.IsReadOnly = true;
                Entity.ConsideraSottoscortaNelFabbisognoSL = true;

                RiservaDettagliMaterialiUtilizzati.IsReadOnly = Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica && Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica;
            }
            else
            {
                if (Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica)
                {
                    ApprovvigionamentoScorte_SL.IsReadOnly = true;
                    Entity.ConsideraSottoscortaNelFabbisognoSL = false;
                    if (Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)
                    {
                        RiservaDettagliMaterialiUtilizzati.IsReadOnly = true;
                        Entity.RiservaDettagliMaterialiUtilizzati = false;
                    }
                }
                else
                {
                    ApprovvigionamentoScorte_SL.IsReadOnly = false;
                    RiservaDettagliMaterialiUtilizzati.IsReadOnly = false;
                }
            } 
        }

        /// <summary>
        /// Raw-material version of the semi-finished rule, with the roles of the SL and MP netting
        /// types swapped for RiservaDettagliMaterialiUtilizzati.
        /// </summary>
        protected virtual void AbilitaControlli_AS_SottoscortaFabbisogni_MP()
        {
            if (Entity.ApprovvigionamentoScorte)
            {
                ApprovvigionamentoScorte_MP.IsReadOnly = true;
                Entity.ConsideraSottoscortaNelFabbisognoMP = true;

                RiservaDettagliMaterialiUtilizzati.IsReadOnly = Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica && Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica;
            }
            else
            {
                if (Entity.TipoNettificaMateriePrime == TipoNettifica.NessunaNettifica)
                {
                    ApprovvigionamentoScorte_MP.IsReadOnly = true;
                    Entity.ConsideraSottoscortaNelFabbisognoMP = false;
                    if (Entity.TipoNettificaSemilavorati == TipoNettifica.NessunaNettifica)
                    {
                        RiservaDettagliMaterialiUtilizzati.IsReadOnly = true;
                        Entity.RiservaDettagliMaterialiUtilizzati = false;
                    }
                }
                else
                {
                    ApprovvigionamentoScorte_MP.IsReadOnly = false;
                    RiservaDettagliMaterialiUtilizzati.IsReadOnly = false;
                }
            }
        }
        #endregion
        #endregion

        #region Piani MPS
        /// <summary>
        /// Every MPS control follows Entity.PianiMPS. The revision flag also needs
        /// GestioneRevisioni, and the revision id needs ConsideraRevisioni_MPS.
        /// </summary>
        protected virtual void AbilitaControlli_MPS()
        {
            PianiMPS.IsReadOnly = !Entity.PianiMPS;

            ArticoloDa_MPS.IsReadOnly = !Entity.PianiMPS;
            ArticoloA_MPS.IsReadOnly = !Entity.PianiMPS;

            ConsideraRevisioni_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito_MPS.IsReadOnly = !Entity.PianiMPS || !Entity.ConsideraRevisioni_MPS;

            Classe_MPS.IsReadOnly = !Entity.PianiMPS;
        }

        /// <summary>
        /// Revision mode for MPS: locks and clears ArticoloA_MPS, and turning it off resets the
        /// revision id to 0.
        /// </summary>
        protected virtual void GestisciAbilitazioneRevisione_MPS()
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
        #endregion

        /// <summary>
        /// Sets the locks that depend on ConsideraLivelli, Commessa and CentroDiCosto, without
        /// changing any value.
        /// </summary>
        protected virtual void AbilitaControlli()
        {
            LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            SottoCentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
        }

        /// <summary>
        /// Returns true if any filter is set. The IC and MPS fields count only while their input
        /// type is enabled; the article and analytics attributes always count. Dates are tested
        /// with IsNullDate, ids and priorities against 0, and document state against Tutti. For
        /// example, with IC off and only CategoriaMerceologica filled the result is true; with
        /// nothing filled it is false and the caller asks for confirmation.
        /// </summary>
        protected virtual bool CheckFiltri()
        {
            bool FiltriImpostatiBool = false;
            if (Entity.ImpegniCliente)
            {
                if (DBHelper.IsNullDate(Entity.DataRegistrazioneDa_IC) && DBHelper.IsNullDate(Entity.DataRegistrazioneA_IC) &&
                    DBHelper.IsNullDate(Entity.DataDocumentoDa_IC) && DBHelper.IsNullDate(Entity.DataDocumentoA_IC) &&
                    DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_IC) && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_IC) &&
                    Entity.IdAnagrafica_IC == 0 && Entity.StatoDocumento_IC == (int)StatoDocumentoBase.Tutti &&
                    string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_IC) && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_IC) &&
                    Entity.StatoDocumento_IC == (int)StatoDocumentoBase.Tutti && Entity.Priorita_IC == 0 &&
                    string.IsNullOrWhiteSpace(Entity.ClasseOrdine_IC) && string.IsNullOrWhiteSpace(Entity.CategoriaCliente_IC) &&
                    string.IsNullOrWhiteSpace(Entity.Deposito_IC) &&
                    string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC) && string.IsNullOrWhiteSpace(Entity.ArticoloA_IC) && string.IsNullOrWhiteSpace(Entity.Descrizione_IC))
                {
                }
                else
                {
                    FiltriImpostatiBool = true;
                }

            }
            if (Entity.PianiMPS)
            {
                if (DBHelper.IsNullDate(Entity.DataRegistrazioneDa_MPS) && DBHelper.IsNullDate(Entity.DataRegistrazioneA_MPS) &&
                    DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa_MPS) && DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA_MPS) &&
                    string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa_MPS) && string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA_MPS) &&
                    Entity.Priorita_MPS == 0 &&
                    string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS) && string.IsNullOrWhiteSpace(Entity.ArticoloA_MPS) && string.IsNullOrWhiteSpace(Entity.Descrizione_IC) && string.IsNullOrWhiteSpace(Entity.Descrizione_MPS))
                {
                }
                else
                {
                    FiltriImpostatiBool = true;
                }
            }
            if (string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaStatistica) &&
                string.IsNullOrWhiteSpace(Entity.Famiglia) &&
                string.IsNullOrWhiteSpace(Entity.Classe) &&
                string.IsNullOrWhiteSpace(Entity.Natura) &&
                string.IsNullOrWhiteSpace(Entity.Marca) &&
                string.IsNullOrWhiteSpace(Entity.Modello) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni) &&
                string.IsNullOrWhiteSpace(Entity.Reparto) &&
                string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione) &&
                string.IsNullOrWhiteSpace(Entity.Commessa) &&
                string.IsNullOrWhiteSpace(Entity.Sottocommessa) &&
                string.IsNullOrWhiteSpace(Entity.CausaleAnalitica) &&
                string.IsNullOrWhiteSpace(Entity.CentroDiCosto) &&
                string.IsNullOrWhiteSpace(Entity.SottoCentroDiCosto))
            {
            }
            else
            {
                FiltriImpostatiBool = true;
            }
            return FiltriImpostatiBool;
        }

        /// <summary>
        /// Refuses the detail popup for rows that use neither details/locations nor variants. A
        /// null row yields null, so callers must test the row themselves.
        /// </summary>
        protected virtual MessageItem GetMessaggioAbilitazioneDettagli(RigaSelezioneAnalisiFabbisogni riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
            }
            return null;
        }

        protected virtual MessageItem GetMessaggioAbilitazioneDettagli(RigaFabbisognoAnalisiFabbisogni riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
            }
            return null;
        }

        /// <summary>
        /// Does nothing for id 0. Otherwise it opens the neutral bill card for articles generated
        /// from a variant base and the standard card for the rest.
        /// </summary>
        protected virtual void VisualizzaDistintaBase(int idDistinta, string articolo)
        {
            if (idDistinta != 0)
            {
                if (!IsGeneratoDaBaseVariante(articolo))
                    ClientCommand.ShowCard("GestioneDistintaBase", idDistinta);
                else
                    ClientCommand.ShowCard("GestioneDistintaBaseNeutra", idDistinta);
            }
        }

        /// <summary>
        /// True when the article code contains the configured separator: with separator "-",
        /// "ART-01" is true and "ART01" is false. A blank separator or article gives false.
        /// </summary>
        protected virtual bool IsGeneratoDaBaseVariante(string articolo)
        {
            return (!string.IsNullOrWhiteSpace(articolo) && !string.IsNullOrWhiteSpace(Entity.GenerazioneArticoliSeparatore1) && articolo.Contains(Entity.GenerazioneArticoliSeparatore1));
        }

        /// <summary>
        /// Only adds the hidden column, without clearing first, and is called on load.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneSelezione()
        {
            if (!Entity.GestioneRevisioni)
            {
                RigheSelezioneAnalisiFabbisogni.HiddenColumns.Add("IdRevisione");
            }
        }

        /// <summary>
        /// Clears before adding, so it can run each time the Selezione phase advances without
        /// piling up entries.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneFabbigni()
        {
            RigheFabbisogni.HiddenColumns.Clear();
            if (!Entity.GestioneRevisioni)
            {
                RigheFabbisogni.HiddenColumns.Add("IdRevisioneSemilavorato");
            }
        }


        #region Helpers           
        /// <summary>
        /// A non-zero quantity selects the row and zero deselects it. The base quantity is quantity
        /// times conversion factor, rounded: 3 with factor 12 gives 36. The change is then recorded
        /// in RigheSelezioneModificate.
        /// </summary>
        protected virtual void OnDataSlaveChanged_QuantitaDaProdurre(RigaSelezioneAnalisiFabbisogni rigaSelezione, decimal oldValue)
        {
            // Ripulitura e (selezione / deselezione), lasciare il controllo prima degli altri code
            if (rigaSelezione.QuantitaDaProdurre != 0)
                rigaSelezione.IsSelected = TempTableColumnIsSelected.Selected;
            else
                rigaSelezione.IsSelected = TempTableColumnIsSelected.Unselected;
            // Ripulitura e (selezione / deselezione)

            // Applicazione fattore di conversione (quantità selezione)
            rigaSelezione.QuantitaDaProdurreBase = ProdottiBase.ArrotondaQuantita(rigaSelezione.QuantitaDaProdurre * rigaSelezione.FattoreConversione);
            ProprietaRigaModificataAnalisiFabbisogni prr = new ProprietaRigaModificataAnalisiFabbisogni();
            prr.GestitoLotti = rigaSelezione.GestitoLotti;
            prr.GestitoMatricole = rigaSelezione.GestitoMatricole;
            prr.NumeroDistinta = rigaSelezione.NumeroDistinta;
            prr.Quantita = rigaSelezione.QuantitaDaProdurre;
            prr.QuantitaBase = rigaSelezione.QuantitaDaProdurreBase;
            prr.FattoreConversione = rigaSelezione.FattoreConversione;
            prr.IdDocumento = rigaSelezione.IdDocumento;
            prr.IdRiga = rigaSelezione.IdRiga;
            prr.TipoDocumento = rigaSelezione.TipoDocumento;

            // Keeps one entry per NumeroDistinta: the previous record for the same bill is
            // removed, so the last edit wins.
            Entity.RigheSelezioneModificate.RemoveAll(a => a.NumeroDistinta == rigaSelezione.NumeroDistinta);
            Entity.RigheSelezioneModificate.Add(prr);

        }

        /// <summary>
        /// Warns for each detail that replaced another while the replaced one is still in the list
        /// as Unchanged. For example, detail 7 with DettaglioSostituzione 3, next to an unchanged
        /// detail 3, gives the warning for Nr 3.
        /// </summary>
        protected virtual void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
        {
            //Controllo se sono stati inserti dettagli che hanno sostituito altri dettagli, in questo caso posso solo incrementare o decrementare la quantità dell'articolo, quindi devo avvisare l'utente
            foreach (RigaDettaglioMovimentazioneBase riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
            {
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
                    messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", MessageType.Warning, riga.DettaglioSostituzione.ToString()));
            }
        }
        #endregion
        /// <summary>
        /// Shows a warning, without blocking anything, when the current fiscal year's warehouse is
        /// flagged as not yet updated.
        /// </summary>
        protected virtual void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messaggi = new MessageList();
                messaggi.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
            }
        }

        /// <summary>
        /// Phase names compared with Entity.CurrentState. They must match the wizard's state
        /// strings exactly.
        /// </summary>
        protected struct NomeFase
        {
            public const string Filtri = "Filtri";
            public const string Impostazioni = "Impostazioni";
            public const string Selezione = "Selezione";
            public const string Simulazione = "Simulazione";
            public const string ListaControllo = "ListaControllo";
            public const string Esito = "Esito";
        }
        #endregion
        #region Events
        /// <summary>
        /// With validity dates the forced pattern combines the two date parameters by their
        /// first-argument names: end of validity on or after the application date, or no end set,
        /// AND finished product. Without validity dates only the type filter applies.
        /// </summary>
        protected virtual void Articoli_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.ProdottoFinito));
        }

        /// <summary>
        /// With no start article nothing is added, so every revision is listed. Otherwise only base
        /// bills of that article are shown.
        /// </summary>
        protected virtual void IdRevisioneProdottoFinito_IC_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_IC))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_IC));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        protected virtual void IdRevisioneProdottoFinito_MPS_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa_MPS))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ArticoloDa_MPS));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }
        /// <summary>
        /// With no order chosen the subproject browser is left unfiltered.
        /// </summary>
        protected virtual void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }
        /// <summary>
        /// With no cost centre chosen the sub-centre browser is left unfiltered.
        /// </summary>
        private void SottoCentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
            }
        }
        /// <summary>
        /// IdRevisione can be edited only on rows of DistintaBase type that do not come from a
        /// production order. Every other property is left editable.
        /// </summary>
        protected virtual void RigheSelezioneAnalisiFabbisogni_BeforeDataEdit(BeforeDataEditArg args)
        {
            RigaSelezioneAnalisiFabbisogni rigaSelezione = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;
            if (rigaSelezione != null)
            {
                TextItem campoNonEditabile = new TextItem("Campo non editabile");
                switch (args.Property)
                {
                    case "IdRevisione":
                        // Lasciare questo controllo sul tipo catalogo
                        if (rigaSelezione.TipoArticoloProduzione != TipoRigaLegameDistintaBase.DistintaBase || rigaSelezione.TipoDocumento == TipologiaDocumento.OrdineProduzione)
                            args.CancelMessage = campoNonEditabile;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the detail popup input. It first reuses a cached edit for the same document row;
        /// otherwise, for DistintaBase rows only, it loads from the database. DistintaBase rows
        /// pass the whole result, and other rows pass its detail list, or an empty list when
        /// nothing was found. The last argument tells whether the data came from the cache.
        /// </summary>
        protected virtual void RigheSelezioneAnalisiFabbisogni_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaSelezioneAnalisiFabbisogni riga = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);
            if (arg.CancelMessage == null)
            {
                mDettagliModificatiSelezioneKey = new DettagliModificati(riga.IdDocumento, riga.IdRiga);
                mRigaDocumentoAnalisiFabbisognoResult = null;

                //Controllo se ci sono dei dettagli modificati relativi a questa riga di documento
                mKeySelezione = mDettagliModificatiSelezioneAnalisiFabbisogni.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiSelezioneKey.IdDoc && a.IdRiga == mDettagliModificatiSelezioneKey.IdRiga);

                if (mKeySelezione != null)
                {
                    mRigaDocumentoAnalisiFabbisognoResult = mDettagliModificatiSelezioneAnalisiFabbisogni[mKeySelezione];
                }
                else
                {
                    //Se non ho trovato nessun dettaglio modificato, carico i dettagli da DB
                    if (riga.TipoArticoloProduzione == TipoRigaLegameDistintaBase.DistintaBase)
                        mRigaDocumentoAnalisiFabbisognoResult = AlbeTorCommon.GetRigaDocumentoAnalisiFabbisogniResult(aw.AlbeTor, riga.IdDocumento, riga.IdRiga, riga.TipoDocumento);
                }
                if (riga.TipoArticoloProduzione == TipoRigaLegameDistintaBase.DistintaBase)
                    mParametriDettagli = Entity.GeneraParametriDettagliSelezione(riga, mRigaDocumentoAnalisiFabbisognoResult, mKeySelezione != null);
                else
                    mParametriDettagli = Entity.GeneraParametriDettagliSelezione(riga, mRigaDocumentoAnalisiFabbisognoResult == null ? new List<RigaDettaglioMovimentazioneBase>() : mRigaDocumentoAnalisiFabbisognoResult.DettagliMovimentazione, mKeySelezione != null);

                DettagliMovimentazioneModalEntity entity = aw.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazioneAnalisiFabbisogni", mParametriDettagli);

                // The popup works on the entity's selection detail temporary table.
                entity.TabellaTemporaneaDettagliMovimentazione = Entity.RigheSelezioneAnalisiFabbisogniDettagli;

                arg.InputEntity = entity;
                arg.ClientParam = entity.CodiciCategorieVarianti;
            }
        }

        /// <summary>
        /// Merges the popup result. A null or empty list is ignored, so removing every detail is
        /// not recorded. Otherwise the row's cache entry is replaced and the row selected, and when
        /// the detail total differs from the quantity to produce the quantity may be realigned and
        /// substitutions checked.
        /// </summary>
        protected virtual void RigheSelezioneAnalisiFabbisogni_OnDetailClose(object result)
        {
            RigaSelezioneAnalisiFabbisogni rigaSelezione = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;

            List<RigaDettaglioMovimentazioneBase> dettagliInseriti;

            dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
            if (dettagliInseriti != null && dettagliInseriti.Count() > 0)
            {
                if (mKeySelezione != null && mDettagliModificatiSelezioneAnalisiFabbisogni.ContainsKey(mKeySelezione))
                {
                    mDettagliModificatiSelezioneAnalisiFabbisogni.Remove(mKeySelezione);
                }
                if (mRigaDocumentoAnalisiFabbisognoResult == null)
                    mRigaDocumentoAnalisiFabbisognoResult = new RigaDocumentoAnalisiFabbisogniResult();
                mRigaDocumentoAnalisiFabbisognoResult.DettagliMovimentazione = dettagliInseriti;

                mDettagliModificatiSelezioneAnalisiFabbisogni.Add(mDettagliModificatiSelezioneKey, mRigaDocumentoAnalisiFabbisognoResult); ;
                rigaSelezione.IsSelected = TempTableColumnIsSelected.Selected;

                // For example, details of 2 and 3 against a quantity of 4 give 5. With
                // ModificaQtaRigaQtaDettagli set the quantity becomes 5 and its base becomes 5
                // times the factor.
                decimal sumDettagliModificatiTesta = dettagliInseriti.Sum(a => a.QtaDettaglio);
                decimal oldQtaDaProdurre = rigaSelezione.QuantitaDaProdurre;
                if (oldQtaDaProdurre != sumDettagliModificatiTesta)
                {
                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        // Set without notification so OnDataSlaveChanged does not fire. The
                        // explicit call that follows then does the derived updates exactly once.
                        RunWithoutNotification(() =>
                        {
                            rigaSelezione.QuantitaDaProdurre = sumDettagliModificatiTesta;
                        });

                        OnDataSlaveChanged_QuantitaDaProdurre(rigaSelezione, oldQtaDaProdurre);

                    }
                    MessageList messaggi = new MessageList();

                    // Substitution warnings are checked only when the detail total differs from
                    // the previous quantity.
                    CheckSostituzione(dettagliInseriti, messaggi);
                    if (messaggi.Count  > 0)
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);

                }
            }
        }

        /// <summary>
        /// Every column of the requirement grid is read-only except IdPropostaSelected.
        /// </summary>
        protected virtual void RigheFabbisogni_BeforeDataEdit(BeforeDataEditArg arg)
        {

            TextItem campoNonEditabile = new TextItem("Campo non editabile");
            switch (arg.Property)
            {
                case "IdPropostaSelected":
                    break;
                default:
                    arg.CancelMessage = campoNonEditabile;
                    break;
            }

        }

        /// <summary>
        /// Same popup flow as for selection rows but without a cache: parameters come straight from
        /// the entity for the current row, and the requirement detail table is used.
        /// </summary>
        protected virtual void RigheFabbisogni_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaFabbisognoAnalisiFabbisogni riga = RigheFabbisogni.CurrentItem as RigaFabbisognoAnalisiFabbisogni;

            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);
            if (arg.CancelMessage == null && riga != null)
            {
                mParametriDettagliFabbisogni = Entity.GeneraParametriDettagliFabbisogni(riga);

                DettagliMovimentazioneModalEntity entity = aw.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazioneAnalisiFabbisogniFabbisogno", mParametriDettagliFabbisogni);

                entity.TabellaTemporaneaDettagliMovimentazione = Entity.RigheFabbisogniDettagli;

                arg.InputEntity = entity;
                arg.ClientParam = entity.CodiciCategorieVarianti;
            }
        }
        /// <summary>
        /// With validity dates enabled, only suppliers whose end of validity is on or after the
        /// application date, or unset, are listed.
        /// </summary>
        protected virtual void RigheSelezione_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }
        }
        /// <summary>
        /// Lists only bills whose code equals the current selection row's article.
        /// </summary>
        protected virtual void RigheSelezione_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            RigaSelezioneAnalisiFabbisogni rigaSelezione = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;

            arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, rigaSelezione.Articolo));
        }

        /// <summary>
        /// Narrows subprojects to the current row's order, or leaves them unfiltered when it is
        /// blank.
        /// </summary>
        protected virtual void RigheSelezione_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            RigaSelezioneAnalisiFabbisogni rigaSelezione = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;

            if (!string.IsNullOrWhiteSpace(rigaSelezione.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, rigaSelezione.Commessa));
            }
        }

        /// <summary>
        /// Narrows sub-centres to the current row's cost centre, or leaves them unfiltered when it
        /// is blank.
        /// </summary>
        protected virtual void RigheSelezione_SottoCentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            RigaSelezioneAnalisiFabbisogni rigaSelezione = RigheSelezioneAnalisiFabbisogni.CurrentItem as RigaSelezioneAnalisiFabbisogni;

            if (!string.IsNullOrWhiteSpace(rigaSelezione.CentroDiCosto))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, rigaSelezione.CentroDiCosto));
            }
        }
        #endregion
        #endregion
    }
}
