/*
 * Runs the wizard that turns customer order rows into packing list documents, moving through the
 * states "Filtri", "Simulazione", "ListaControllo" and "Esito". In the filter phase, changes to
 * most filter fields set DaRicalcolare so the selection is rebuilt. Row edits keep quantities and
 * selection in step. A detail dialog per row lets the user pick movement details, and the edited
 * results are cached by document and row until the selection is recalculated. In the simulation
 * phase, the transport fields shown as inputs are copied to and from a per-document list,
 * DatiModificabili. A lock-guarded counter decides whether a delayed write of the shipping address
 * still belongs to the head that is shown.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pellarex.Vendite
{

    /// <summary>
    /// Wizard manager that configures its control descriptors once in OnInit and then reacts to
    /// framework callbacks: phase actions, entity and row changes, browser filters and the open and
    /// close of the detail dialog.
    /// </summary>
    public class GenerazionePackingListManager : CategorieArticoliWizardManager
    {
        /// <summary>
        /// Created in OnInit. Its AlbeTor is passed to every AlbeTorCommon and AlbeTorAnalitica
        /// lookup, and it builds the entities for the cockpit and detail views.
        /// </summary>
        protected WizardCommand mServerCommand;



        #region Campi Browser
        /// <summary>
        /// Control descriptors of the screen. The code here only sets their view names, browser
        /// filters, read-only state and callbacks.
        /// </summary>
        public CodeControlDescriptor ProprietaOrigine { get; protected set; }
        public CodeControlDescriptor ProprietaDestinazione { get; protected set; }
        public CodeControlDescriptor ClasseNumerazione { get; protected set; }
        public CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }
        /// <summary>
        /// Heads of the simulated documents. Moving between them loads that document's transport
        /// data into the input fields.
        /// </summary>
        public ListViewControlDescriptor TesteSimulazione { get; protected set; }
        public GridControlDescriptor RigheSimulazione { get; protected set; }
        public ControlDescriptor GeneraDocumento { get; protected set; }
        public ControlDescriptor ListaControllo { get; protected set; }
        public ControlDescriptor IncludiClienteFidoBloccante { get; protected set; }
        public ControlDescriptor ConsideraArticoliDisponibili { get; protected set; }
        public CodeControlDescriptor CriterioTrasformazione { get; protected set; }
        public CodeControlDescriptor IdAgenteCapoArea { get; protected set; }
        public CodeControlDescriptor IdVettore { get; protected set; }
        /// <summary>
        /// Grid of RigaDocumentoOrigine rows to process. Rows cannot be added or deleted, and only
        /// a few columns are editable (see RigheSelezione_BeforeDataEdit).
        /// </summary>
        public GridControlDescriptor RigheSelezione { get; protected set; }

        public CodeControlDescriptor Sottocommessa { get; protected set; }

        /// <summary>
        /// Result of the generation. Selecting a positive row opens the created document without
        /// closing the window.
        /// </summary>
        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }
        public CodeControlDescriptor IndirizzoSpedizione { get; protected set; }
        public ControlDescriptor UsaQuantitaRichiesta { get; protected set; }
        public CodeControlDescriptor Articoli { get; protected set; }
        public CodeControlDescriptor TipologiaFatturazione { get; protected set; }
        public ControlDescriptor CollegaNote { get; protected set; }
        public ControlDescriptor DettagliDisponibili { get; protected set; }
        public ControlDescriptor DettagliEvadibili { get; protected set; }
        #endregion
       
        #region Campi
        /// <summary>
        /// Properties of the origin document. GetNumerazioneDaProprieta also overwrites this field
        /// with the properties of the chosen ProprietaInput, and
        /// ProprietaDestinazione_BrowserFilter reads whichever value it holds at that moment.
        /// </summary>
        protected Common.ProprietaDocumentoVendita mProprietaDocumento;
        protected Common.ProprietaDocumentoVendita mProprietaDocumentoDestinazione;
        /// <summary>
        /// Detail results already edited in the dialog, one per document row, so reopening a row
        /// shows the user's choices rather than fresh server balances. Lookups compare IdDoc and
        /// IdRiga explicitly instead of relying on key equality. The dictionary is replaced with an
        /// empty one when leaving "Filtri" with DaRicalcolare set.
        /// </summary>
        protected Dictionary<Common.DettagliModificati, Common.RigaDocumentoMorphingResult> mDettagliModificati = new Dictionary<DettagliModificati, RigaDocumentoMorphingResult>();
        /// <summary>
        /// Existing cache key that matches the row whose dialog was last opened, or null when that
        /// row had no cached entry. OnDetailClose uses it to remove the old entry.
        /// </summary>
        protected DettagliModificati mKey;
        /// <summary>
        /// Detail result for the row whose dialog is open. OnDetailClose stores the chosen details
        /// in it and caches it.
        /// </summary>
        protected RigaDocumentoMorphingResult mRigaDocumentoMorphingResult;
        /// <summary>
        /// New key built from the current row when the dialog opens. It is the key under which
        /// OnDetailClose adds the result.
        /// </summary>
        protected DettagliModificati mDettagliModificatiKey;
        /// <summary>
        /// Parameters built when the dialog opens. OnDetailClose reads
        /// Causale1_MovimentoDaDepositoADeposito from them to decide how row quantities are summed.
        /// </summary>
        protected ParametriDettagli mParametriDettagli;
        /// <summary>
        /// Set by LeggiDatiTrasporto just before it changes ProprietaInput, so the ProprietaInput
        /// change does not overwrite the stored numbering class with the property's default. It is
        /// cleared after one ProprietaInput change.
        /// </summary>
        protected bool mLeggiDatiModificabili;
        /// <summary>
        /// Guards mGenerazioneIndirizzo, which is read by a thread-pool callback and written on the
        /// UI path.
        /// </summary>
        private readonly object mIndirizzoLock = new object();
        /// <summary>
        /// Increases on every simulation-head change and on every NextPhase. A delayed address
        /// write applies to the input field only if the counter still equals the value captured
        /// when the write was queued.
        /// </summary>
        private int mGenerazioneIndirizzo;
        #endregion

        public GenerazionePackingListManager()
        {


        }

        /// <summary>
        /// Typed view of the base entity. It is null if mEntity is not a
        /// GenerazionePackingListEntity.
        /// </summary>
        public GenerazionePackingListEntity Entity
        {
            get
            {
                return mEntity as GenerazionePackingListEntity;
            }
        }


        #region Eventi Browser

        /// <summary>
        /// Runs base initialisation first, then binds the grid, browser and result callbacks this
        /// class depends on.
        /// </summary>
        public override void OnInit()
        {

            base.OnInit();
            // The server command must exist before any filter or detail handler runs, because they
            // all use its AlbeTor.
            mServerCommand = CreateCommand<WizardCommand>();

            // Limits which grid columns the user may edit.
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;

            // Initial detail view. RigheSelezione_OnDetailGetEntity switches it per row according
            // to the movement causal.
            RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
            RigheSelezione.OnDetailGetEntity = RigheSelezione_OnDetailGetEntity;
            RigheSelezione.OnDetailClose = RigheSelezione_OnDetailClose;

            //wizard in questo contesto non gestisce inserimenti/cancellazioni nella variabile righeSelezione
            RigheSelezione.AllowDelete = false;
            RigheSelezione.AllowAddNew = false;

            //RigheSimulazione non permette nessun tipo di operazioni.
            RigheSimulazione.AllowAddNew = false;
            RigheSimulazione.AllowDelete = false;

            Articoli.ViewName = "AnagraficaArticoli";
            CriterioTrasformazione.ViewName = "CriteriTrasformazioneOrdFatt";
            CriterioTrasformazione.BrowserFilter = CriterioTrasformazione_BrowserFilter;
            ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
            // Both numbering controls share one filter. That filter tests only
            // ClasseNumerazione.ViewName to pick the year field name.
            ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;
            TipologiaFatturazione.ViewName = "TipologieFatturazione";
            // Agents and carriers open at the registry start page and are filtered by validity
            // date when that option is on.
            IdAgenteCapoArea.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgenteCapoArea.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
            IdAgenteCapoArea.ViewName = "AnagraficaAgenti";
            // Loading transport data per simulated head depends on this handler.
            TesteSimulazione.CurrentPositionChanged = TesteSimulazione_CurrentPositionChanged;
            IdVettore.ViewName = "AnagraficaVettori";
            IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdVettore.BrowserFilter = IdVettore_BrowserFilter;
            IndirizzoSpedizione.ViewName = "AnagraficaIndirizziClienti";
            IndirizzoSpedizione.BrowserFilter = IndirizzoSpedizione_BrowserFilter;
            ProprietaDestinazione.BrowserFilter = ProprietaDestinazione_BrowserFilter;
            // Lets the user open a generated document from the positive result list.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;


            // Sets up the sub-commission browser, which is filtered only when the Commesse module
            // is licensed.
            OnInit_Commesse();
        }

        /// <summary>
        /// Restores control states that depend on entity values after a load, because the
        /// OnDataChanged handlers that normally keep them in step do not run for loaded values.
        /// </summary>
        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();

            // With a saved selection table, the current DaRicalcolare value is kept as it is.
            if (!string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
            {
                Entity.DaRicalcolare = Entity.DaRicalcolare;
            }
            else
            {
                // Without a selection table there is nothing to reuse, so the next phase must
                // compute it.
                Entity.DaRicalcolare = true;
            }

            // Restores the destination view names that CriterioTrasformazione changes would
            // otherwise set.
            ImpostaViewNameDestinazione();

            //la wizard non permette l'aggiunta di nuove righe.
            RigheSelezione.AllowAddNew = false;

            // CollegaNote
            if (Entity.ConsideraNoteDocumento)
            {
                // CollegaNote is usable only when document notes are considered. Otherwise it is
                // cleared, as in the ConsideraNoteDocumento change handler.
                CollegaNote.IsReadOnly = false;
            }
            else
            {
                CollegaNote.IsReadOnly = true;
                Entity.CollegaNote = false;
            }

            // Applies the read-only states and forced values tied to DettagliDisponibili.
            OnDataChanged_DettagliDisponibili();
            //Se cambiano i parametri statici della ProprietaOrigine, potrebbero cambiare le logiche del documento da evadere
            //Non bisogna permettere di modificarla.
            ImpostaViewNameOrigine();
            ProprietaOrigine.IsReadOnly = true;

            // A sub-commission can be chosen only once a commission is set.
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            // Warns at once if the warehouse still needs updating.
            CheckMagazzinoDaAggiornare();
        }


        /// <summary>
        /// Handles the two context actions on the current selection row. Both do nothing when no
        /// RigaDocumentoOrigine is current.
        /// </summary>
        protected override void OnAction(string action)
        {

            switch (action)
            {
                case "CMVisualizzaTesteDocumento":

                    var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

                    if (riga != null)
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, riga.IdDocumento);
                    break;

                case "CMCruscottoArticoli":
                    var rigaCorrente = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
                    if (rigaCorrente == null)
                        break;
                    var parametri = new CruscottoArticoliParamEntity();
                    parametri.Articolo = rigaCorrente.Articolo;
                    parametri.Deposito = rigaCorrente.Deposito;
                    parametri.DataCalcolo = Entity.DataRegistrazione;
                    // The cockpit is computed on the server for the row's article and depot as of
                    // the entity's registration date.
                    var entity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", parametri);
                    ClientCommand.ShowDataView("MonitorArticoli", entity);
                    break;
            }


        }

        /// <summary>
        /// Enables or disables wizard actions. LastPhase is always refused here, and anything else
        /// not listed falls through to the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {

            switch (action)
            {
                case "LastPhase":
                    return false;
                // Detail editing makes sense only for rows managed by details, locations or
                // variants. With no current row the action is disabled.
                case "CMDettagliMovimentazione":
                    //Disabilitiamo la possibilita in caso di righe non gestite a dettaglio o variabti.
                    var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
                    if (riga != null && (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti))
                        return true;
                    else
                        return false;

                default:
                    return base.OnAllowAction(action);
            }

        }
        /// <summary>
        /// After NextPhase, prepares the phase just entered, which is read from
        /// Entity.CurrentState.
        /// </summary>
        protected override void OnAfterAction(string action)
        {

            base.OnAfterAction(action);

            if (action == "NextPhase")
                switch (Entity.CurrentState)
                {
                    case "Simulazione":
                        // Rebuilds the per-document editable data from its serialized form. The
                        // result is null if the payload is not that list type. The first
                        // document's values are then loaded into the input fields.
                        Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoPackingList) as List<GenerazinePackingListDatiModificabili>;
                        LeggiDatiTrasporto(0);
                        break;
                    case "ListaControllo":
                        // Only negative results are of interest in the check list. An empty or
                        // missing negative set produces an info message instead.
                        ListaControlloResult.ShowPositiveResult = false;
                        if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                        {
                            var messageList = new MessageList();
                            messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Generazione Packing List", -1), messageList);
                        }
                        break;
                    case "Esito":

                        if (Entity.EsitoPositivo != null)
                        {
                            // The filter bar is turned on only when there is a positive result to
                            // filter.
                            EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                           
                        }

                       

                        // The negative pane is shown only when it holds entries.
                        if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
                            EsitoResult.ShowNegativeResult = true;
                        else
                            EsitoResult.ShowNegativeResult = false;
                        break;
                }


        }


        /// <summary>
        /// Validates and prepares a phase change. Each refusal adds an Error item to the returned
        /// list, and the list is empty when nothing objects.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {

            var messageList = new MessageList();

            switch (action)
            {
                case "NextPhase":
                    // Invalidates any pending delayed address write, so it goes to the saved data
                    // list instead of the input field of a phase being left.
                    lock (mIndirizzoLock)
                        mGenerazioneIndirizzo++;

                    if (Entity.CurrentState == "Filtri")
                    {
                        // The question is asked only if filters changed and a previous selection
                        // exists. Answering Yes forces a full recalculation so the new settings
                        // take effect.
                        if (HasDataChanged && !string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
                        {
                            var scelta = ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo);


                            if (scelta == UserMessageResult.No)
                                messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                            else
                            {
                                //bisogna ricalcolare   tutto per riellaborare eventuali differenze di eventuali impostazioni.
                                Entity.DaRicalcolare = true;
                                Entity.StepDataChanged = true;
                            }

                        }
                        // The availability date check is skipped only for the pair
                        // PrelDepositoCliente to DDTEmesso. Every other combination of origin and
                        // destination is checked.
                        if (Entity.TipoDocumentoOrigine != TipologiaDocumento.PrelDepositoCliente ||
                            Entity.TipoDocumentoDestinazione != TipologiaDocumento.DDTEmesso)
                        {
                            if (Entity.DataDisponibile != Entity.DataDocumento)
                            {
                                // Both questions can be asked in one step. Answering No to each
                                // adds two identical errors.
                                var scelta = ClientCommand.ShowUserMessage(new MessageItem("La data calcolo disponibile differisce dalla data documento", -1, MessageType.Question), UserMessageButton.YesNo);


                                if (scelta == UserMessageResult.No)
                                    messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                            }
                        }

                        // The transformation criteria list is built before leaving the filters so
                        // the next phase can use it.
                        Entity.CreaListaCriteriTrasformazione();


                        // Details cached for the old selection must not be reused after a
                        // recalculation.
                        if (Entity.DaRicalcolare)
                            mDettagliModificati = new Dictionary<DettagliModificati, RigaDocumentoMorphingResult>();
                    }

                    break;

                case "LastPhase":
                    if (Entity.CurrentState == "Filtri")
                        Entity.CreaListaCriteriTrasformazione();

                    break;
            }

            return messageList;
        }

        /// <summary>
        /// Reacts to entity property changes. It first mirrors simulation input fields into the
        /// current document's DatiModificabili entry, then handles filter and option changes.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            base.OnDataChanged(e);

            //intercetto il cambiamento dei dati e metto il current item dei dati modificabili in base a
            //qualli trovo i nuovi documenti trasformati
            int index = 0;

            if (TesteSimulazione.CurrentItem != null)
            {
                // IdDocRelationInfo is 1-based, so a head with value 3 maps to
                // DatiModificabili[2]. This path needs DatiModificabili to be non-null whenever a
                // simulation head is current.
                index = (TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoPackingList).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    case "DataDocumentoInput":
                        Entity.DatiModificabili[index].DataDocumento = Entity.DataDocumentoInput; break;
                    case "AspettoInput":
                        Entity.DatiModificabili[index].Aspetto = Entity.AspettoInput; break;
                    case "IndirizzoSpedizioneMerceInput":
                        Entity.DatiModificabili[index].IdIndirizzoMerce = Entity.IndirizzoSpedizioneMerceInput; break;
                    case "Vettore1Input":
                        Entity.DatiModificabili[index].Vettore1 = Entity.Vettore1Input; break;
                    case "ClasseNumerazioneInput":
                        Entity.DatiModificabili[index].ClasseNumerazione = Entity.ClasseNumerazioneInput; break;
                    case "ProprietaInput":
                        {
                            if (!mLeggiDatiModificabili)
                                Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
                            mLeggiDatiModificabili = false;
                            Entity.DatiModificabili[index].Proprieta = Entity.ProprietaInput; break;
                        }

                }
            }


            switch (e.Property)
            {
                // A positive criterion sets the destination type, view names and property
                // defaults. An invalid criterion returns early, leaving DaRicalcolare and the
                // destination type unchanged.
                case nameof(GenerazionePackingListEntity.CriterioTrasformazione):

                    if (Entity.CriterioTrasformazione > 0)
                    {
                        var criterio = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);

                        if (!criterio.IsValid)
                            return;

                        // The destination type is set first so the view names and the criteria
                        // setup that follow see it.
                        Entity.TipoDocumentoDestinazione = criterio.TipoDocumentoDestinazione;

                        ImpostaViewNameOrigine();
                        ImpostaViewNameDestinazione();
                        Entity.SetCriteriTraformazione(criterio, true);


                        // The origin and destination properties are read after
                        // SetCriteriTraformazione, so they reflect whatever values it leaves on
                        // the entity.
                        mProprietaDocumentoDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaDestinazione);
                        // The destination property's ClassePackingList becomes the default
                        // numbering class for the generated documents.
                        Entity.ClasseNumerazioneDestinazione = mProprietaDocumentoDestinazione.ClassePackingList;

                        mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaOrigine);
                        // The origin property decides which availability figures the detail dialog
                        // shows; they are passed on in GeneraParametriDettagli.
                        Entity.VisualizzaDisponibile = mProprietaDocumento.VisualizzaDisponibile;
                        Entity.VisualizzaPresuntoDisponibile = mProprietaDocumento.VisualizzaPresuntoDisponibile;
                        Entity.VisualizzaVendibile = mProprietaDocumento.VisualizzaVendibile;

                    }
                    else
                        Entity.TipoDocumentoDestinazione = TipologiaDocumento.Nessuno;

                    // Any criterion change, valid or cleared, makes the current selection stale.
                    // The invalid case returns before this line.
                    Entity.DaRicalcolare = true;
                    break;

                // Each of these filter or option fields changes which rows are selected, so the
                // selection must be recomputed.
                case nameof(GenerazionePackingListEntity.DataPresuntaConsegnaDa):
                case nameof(GenerazionePackingListEntity.DataPresuntaConsegnaA):
                case nameof(GenerazionePackingListEntity.ArticoloDa):
                case nameof(GenerazionePackingListEntity.ArticoloA):
                case nameof(GenerazionePackingListEntity.StatoDocumento):
                case nameof(GenerazionePackingListEntity.StatoOrdine):
                case nameof(GenerazionePackingListEntity.NumeroDocumentoDa):
                case nameof(GenerazionePackingListEntity.NumeroDocumentoA):
                case nameof(GenerazionePackingListEntity.DataDocumentoDa):
                case nameof(GenerazionePackingListEntity.DataDocumentoA):
                case nameof(GenerazionePackingListEntity.DataRegistrazioneDa):
                case nameof(GenerazionePackingListEntity.DataRegistrazioneA):
                case nameof(GenerazionePackingListEntity.IdAnagrafica):
                case nameof(GenerazionePackingListEntity.Famiglia):
                case nameof(GenerazionePackingListEntity.Modello):
                case nameof(GenerazionePackingListEntity.Reparto):
                case nameof(GenerazionePackingListEntity.Classe):
                case nameof(GenerazionePackingListEntity.Natura):
                case nameof(GenerazionePackingListEntity.Marca):
                case nameof(GenerazionePackingListEntity.CategoriaMerceologica):
                case nameof(GenerazionePackingListEntity.CategoriaValorizzazione):
                case nameof(GenerazionePackingListEntity.CategoriaProvvigioni):
                case nameof(GenerazionePackingListEntity.CategoriaStatistica):
                case nameof(GenerazionePackingListEntity.Deposito):
                case nameof(GenerazionePackingListEntity.ProprietaOrigine):

                case nameof(GenerazionePackingListEntity.Priorita):

                case nameof(GenerazionePackingListEntity.Descrizione):
                case nameof(GenerazionePackingListEntity.CategoriaCliente):
                case nameof(GenerazionePackingListEntity.ClasseOrdine):
                case nameof(GenerazionePackingListEntity.IdAgenteCapoArea):
                case nameof(GenerazionePackingListEntity.Ordinamento):
                case nameof(GenerazionePackingListEntity.Area):
                case nameof(GenerazionePackingListEntity.DettagliEvadibili):
                    Entity.DaRicalcolare = true;
                    break;

                // ConsideraArticoliDisponibili and UsaQuantitaRichiesta exclude each other.
                // Turning one on clears the other and locks it. For example,
                // ConsideraArticoliDisponibili = true sets UsaQuantitaRichiesta to false and makes
                // it read-only.
                case nameof(GenerazionePackingListEntity.ConsideraArticoliDisponibili):
                    UsaQuantitaRichiesta.IsReadOnly = Entity.ConsideraArticoliDisponibili;
                    Entity.DaRicalcolare = true;
                    if (Entity.ConsideraArticoliDisponibili)
                        Entity.UsaQuantitaRichiesta = false;
                    break;
                case nameof(GenerazionePackingListEntity.UsaQuantitaRichiesta):
                    ConsideraArticoliDisponibili.IsReadOnly = Entity.UsaQuantitaRichiesta;
                    Entity.DaRicalcolare = true;
                    if (Entity.UsaQuantitaRichiesta)
                        Entity.ConsideraArticoliDisponibili = false;

                    break;
                case nameof(GenerazionePackingListEntity.DettagliDisponibili):
                    OnDataChanged_DettagliDisponibili();
                    Entity.DaRicalcolare = true;
                    break;

                // Without a commission the sub-commission is cleared and locked. With one, the
                // commission's default sub-commission, or an empty string, is applied.
                case nameof(GenerazionePackingListEntity.Commessa):
                    Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        var commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                        OnDataChanged_Commessa(commessa);
                    }
                    else
                        Entity.Sottocommessa = string.Empty;
                    break;

                // Changing the destination property resets the default numbering class to that
                // property's ClassePackingList.
                case nameof(GenerazionePackingListEntity.ProprietaDestinazione):
                    mProprietaDocumentoDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaDestinazione);
                    Entity.ClasseNumerazioneDestinazione = mProprietaDocumentoDestinazione.ClassePackingList;
                    break;
                // Mirrors the CollegaNote handling in OnDataLoaded and also forces a
                // recalculation.
                case nameof(GenerazionePackingListEntity.ConsideraNoteDocumento):
                    Entity.DaRicalcolare = true;
                    if (Entity.ConsideraNoteDocumento)
                    {
                        CollegaNote.IsReadOnly = false;
                    }
                    else
                    {
                        CollegaNote.IsReadOnly = true;
                        Entity.CollegaNote = false;
                    }
                  
                    break;

            }

        }


        /// <summary>
        /// Keeps a selection row consistent when one of its cells is edited.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case nameof(Common.RigaDocumentoOrigine.QuantitaEvadibile):
                    {
                        var riga = e.CurrentItem as Common.RigaDocumentoOrigine;
                        // For example, richiesta 10 and evadibile 4 give non evadibile 6, and the
                        // row becomes selected. Evadibile 0 unselects the row.
                        riga.QuantitaNonEvadibile = riga.QuantitaRichiesta - riga.QuantitaEvadibile;
                        if (riga.QuantitaEvadibile != 0)
                            riga.IsSelected = TempTableColumnIsSelected.Selected;
                        else
                            riga.IsSelected = TempTableColumnIsSelected.Unselected;
                        break;
                    }
                case nameof(Common.RigaDocumentoOrigine.DataRegistrazione):
                    {
                        //quando cambia la data di registrazione imposto l'esercizio
                        var esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                        Entity.SetEsercizio(esercizio);
                        
                        CheckMagazzinoDaAggiornare();
                    }
                    break;
            }
        }

        #endregion

        #region DataChanged
        /// <summary>
        /// Loads the transport data of the newly current simulated head into the input fields and
        /// resets the shipping address control.
        /// </summary>
        protected virtual void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {

            if (arg.CurrentItem != null)
            {
                var testa = arg.CurrentItem as TestaSimulazioneDocumentoPackingList;
                // Same 1-based mapping as in OnDataChanged, so head 1 reads DatiModificabili[0].
                var index = testa.IdDocRelationInfo - 1;
                int generazione;
                // Each head change gets a new generation number. Only the latest one may write the
                // address back into the input field.
                lock (mIndirizzoLock)
                    generazione = ++mGenerazioneIndirizzo;
                // The list reference is captured now, so the delayed callback can still store the
                // address in the right entry after a phase change.
                var dati = Entity.DatiModificabili;
                // Passing through 0 makes the customer id change even when the new head has the
                // same customer as the previous one.
                Entity.IdAnagraficaSimulazione = 0;
                Entity.IdAnagraficaSimulazione = testa.IdAnagrafica;

                LeggiDatiTrasporto(index);
                // The address is cleared now and set again after a delay.
                var value = Entity.IndirizzoSpedizioneMerceInput;
                Entity.IndirizzoSpedizioneMerceInput = 0;

                //per far ricaricare i dati del controllo bisogna sdoppiare il setting di accesso, sembra un bug del wizard controller
                ThreadPool.QueueUserWorkItem(x =>
                {
                    Thread.Sleep(500);
                    lock (mIndirizzoLock)
                    {
                        // If no other head change or NextPhase happened in the 500 ms, the address
                        // goes back into the input. Otherwise it is written to the captured list
                        // entry, so that head keeps its address.
                        if (generazione == mGenerazioneIndirizzo)
                            Entity.IndirizzoSpedizioneMerceInput = value;
                        else if (dati != null)
                            dati[index].IdIndirizzoMerce = value;
                    }

                });

                // Shipping addresses can be chosen only for a head with a known customer.
                IndirizzoSpedizione.IsReadOnly = Entity.IdAnagraficaSimulazione == 0;
            }
        }
        #endregion

        #region BrowserStart e BrowserFilter
        /// <summary>
        /// Restricts numbering classes to the year of the application date. The column is
        /// CodEsercizio for the provisional ledger view and Anno for every other view.
        /// </summary>
        private void ClasseNumerazione_BrowserFilter(BrowserFilterArg filters)
        {
            var userContext = UserContext.Current;
            if (ClasseNumerazione.ViewName != "SezionaliContabiliProvv")
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, userContext.DataApplicazione.Year));
            else
                filters.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, userContext.DataApplicazione.Year));
        }

        /// <summary>
        /// Shows only criteria whose origin and destination types match the entity's current types.
        /// </summary>
        private void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("DocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoOrigine));
            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoDestinazione));
        }

        /// <summary>
        /// Without the Commesse licence the sub-commission browser opens unfiltered.
        /// </summary>
        private void OnInit_Commesse()
        {
            Sottocommessa.ViewName = "SottoCommesse";
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
            }
        }

        /// <summary>
        /// Limits sub-commissions to the selected commission. When no commission is set, no filter
        /// is added.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
        }




        /// <summary>
        /// Only QuantitaEvadibile, QuantitaNonFatturata, IsSelected and ForzaChiusuraRiga may be
        /// edited. With DettagliDisponibili on, QuantitaEvadibile is also blocked, because
        /// quantities then come from the details; the second message replaces the first.
        /// </summary>
        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (arg.Property != nameof(Common.RigaDocumentoOrigine.QuantitaEvadibile) && arg.Property != nameof(Common.RigaDocumentoOrigine.QuantitaNonFatturata) &&
                arg.Property != nameof(Common.RigaDocumentoOrigine.IsSelected) && arg.Property != nameof(Common.RigaDocumentoOrigine.ForzaChiusuraRiga))
                arg.CancelMessage = new TextItem("Campo non editabile");

            //Se sono abilitati i dettagli disponibili, non posso modificare 
            if (arg.Property == nameof(Common.RigaDocumentoOrigine.QuantitaEvadibile) && Entity.DettagliDisponibili)
                arg.CancelMessage = new TextItem("Campo non editabile in quanto si sta utilizzanto l'opzione Solo Dettagli Evadibili");
        }

        private void TipologieFatturazione_BrowserFilter(BrowserFilterArg arg)
        {
            // The where pattern ORs the two parameters below, so a billing type matches either the
            // destination-related tipology or Nessuno.
            arg.Filters.ForceWherePattern = "(TipologiaDocumentoFatturazione1 OR TipologiaDocumentoFatturazione2)";
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.PrelDepositoCliente)
            {
                arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.PrelDepositoCliente));
                arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Nessuno));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
                arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Nessuno));
            }
        }

        private void IdAgenteCapoArea_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates enabled, only agents whose end of validity is on or after the
            // application date, or not set, are listed.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        private void IdVettore_BrowserFilter(BrowserFilterArg arg)
        {
            // Carriers are checked against the document date being entered, not the application
            // date. An empty end date also passes.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, Entity.DataDocumentoInput));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        private void IndirizzoSpedizione_BrowserFilter(BrowserFilterArg arg)
        {
            // Only shipping addresses are listed, narrowed to the simulated customer when one is
            // set.
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SpedizioneMerce));
            if (Entity.IdAnagraficaSimulazione != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagraficaSimulazione));
            }
        }
        private void ProprietaDestinazione_BrowserFilter(BrowserFilterArg arg)
        {

            // Destination properties must use the same unit value type and taxable-amount setting
            // as the properties in mProprietaDocumento. Until those are loaded, no restriction
            // applies.
            if (mProprietaDocumento != null)
            {
                arg.Filters.Add(new DataParameter("ValoreUnitario", "TipoValoreUnitario", "ATTProprieta", DataType.Int, Operator.Equal, mProprietaDocumento.TipoValoreUnitario));
                arg.Filters.Add(new DataParameter("CalcoliSuImponibile", "CalcoliSuImponibile", "ATTProprieta", DataType.Boolean, Operator.Equal, mProprietaDocumento.CalcoliSuImponibile));
            }
        }
        #endregion


        #region Dettagli
        /// <summary>
        /// Prepares the detail dialog for the current row. It reuses a cached result if the row was
        /// edited before, otherwise it fetches balances from the server, then builds the dialog
        /// entity.
        /// </summary>
        protected virtual void RigheSelezione_OnDetailGetEntity(OpenDetailArg arg)
        {

            var item = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
            // Automatic unloading applies when the EDI criteria transform a customer order
            // confirmation into a packing list.
            var gestioneScaricoAutomatico = Entity.CriteriTrasformazioneEDI.TipoDocumentoOrigine == TipologiaDocumento.ConfermaOrdineCliente
                && Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione == TipologiaDocumento.PackingList;
            // A non-null message cancels opening. The rest runs only for rows managed by details,
            // locations or variants.
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(item);
            if (arg.CancelMessage == null)
            {
                mDettagliModificatiKey = new DettagliModificati(item.IdDocumento, item.IdRiga);

                // Cleared so a result left over from a previous row cannot be used if neither
                // branch below supplies one.
                mRigaDocumentoMorphingResult = null;

                //Se già modificato quel dettaglio, utilizziamo quello anzichè ricalcolare i saldi, altrimenti
                //si evadono nuovamente gli stessi dettagli non tenendo conto di quelli appena selezionati, fino alla ricostruzione del documento
                mKey = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);

                if (mKey != null)
                {
                    mRigaDocumentoMorphingResult = mDettagliModificati[mKey];
                }
                else
                {
                    mRigaDocumentoMorphingResult = AlbeTorCommon.GetRigaDocumentoMorphingResult(mServerCommand.AlbeTor, item.IdDocumento, item.IdRiga, Entity.TipoDocumentoOrigine, 0, gestioneScaricoAutomatico);
                }

                // An invalid result leaves InputEntity unset, so no dialog data is supplied.
                if (mRigaDocumentoMorphingResult.IsValid)
                {
                    //Visualizziamo eventuali impostazioni di default

                    mParametriDettagli = Entity.GeneraParametriDettagli(mRigaDocumentoMorphingResult, item.QuantitaEvadibile,
                        Entity.DettagliMovimentazioneObbligatori, Entity.ScaricaDettagliAutomatici, Entity.CaricaDettagliAutomatici,
                        Entity.VisualizzaDisponibile, Entity.VisualizzaPresuntoDisponibile, Entity.VisualizzaVendibile,
                        Entity.TipoIndiceScaricoAutomatico, item.DataRegistrazione, item.DataDocumento, Entity.DataDisponibile);

                    // Deposit-to-deposit causals use their own detail view.
                    if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                        RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
                    else
                        RigheSelezione.DetailItemName = "DettagliMovimentazione";

                    var detailEntity = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", mParametriDettagli);
                    // The dialog shares the entity's temporary table of movement details.
                    detailEntity.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazione;
                    arg.InputEntity = detailEntity;
                    arg.ClientParam = detailEntity.CodiciCategorieVarianti;

                }
            }


        }


        /// <summary>
        /// Stores the details chosen in the dialog for the current row and updates its quantities.
        /// A null or empty result changes nothing.
        /// </summary>
        protected virtual void RigheSelezione_OnDetailClose(Object result)
        {
            var riga = RigheSelezione.CurrentItem as Common.RigaDocumentoOrigine;
            var dettagli = result as List<RigaDettaglioMovimentazioneBase>;
            if (dettagli != null && dettagli.Count() > 0)
            {
                //quando viene chiamato questo metodo mKey è valorizzato/valido se sono stati gia aperti dei dettagli nella sessione di ricerca
                if (mKey != null && mDettagliModificati.ContainsKey(mKey))
                    mDettagliModificati.Remove(mKey);


                mRigaDocumentoMorphingResult.DettagliMovimentazione = dettagli;
                mDettagliModificati.Add(mDettagliModificatiKey, mRigaDocumentoMorphingResult);
                // Editing details selects the row even if it was unselected.
                riga.IsSelected = TempTableColumnIsSelected.Selected;

                //Aggiorniamo le quantità della riga con quelle dei dettagli
                if (Entity.ModificaQtaRigaQtaDettagli)
                {
                    // For deposit-to-deposit causals, only details flagged as presumed not
                    // available count. For example, details of 3 (flagged) and 2 (unflagged) give
                    // QuantitaEvadibile 3.
                    if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                        //solo i dettagli su depositi presuntinon disponibili richiesti nella nella causale gestiscono la quantità
                        riga.QuantitaEvadibile = dettagli.Where(a => a.FlagQtaDisponibile == Segno.FlagQtaPresuntoNonDisponibile).Sum(a => a.QtaDettaglio);
                    else
                    {
                        // Otherwise each row quantity is the sum of the matching detail
                        // quantities.
                        riga.QuantitaEvadibile = dettagli.Sum(a => a.QtaDettaglio);
                        riga.QuantitaNonFatturata = dettagli.Sum(a => a.QtaNonFatturata);
                        riga.QuantitaNonFatturataBase = dettagli.Sum(a => a.QtaNonFatturataBase);

                    }
                }

                var messageList = new MessageList();
                // Messages about replaced details are shown only when there are any.
                CheckSostituzione(dettagli, messageList);

                if (messageList.Count > 0)
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
            }
        }

        /// <summary>
        /// Opens the generated document's card and keeps the result window open.
        /// </summary>
        protected virtual void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                arg.CloseWindow = false;
                VisualizzaDocumento(Entity.TipoDocumentoDestinazione, ((arg.CurrentItem as Common.TestaEsitoPositivo).IdDocumento));
            }
        }

        /// <summary>
        /// Returns null when details may be opened, including when there is no row. Otherwise it
        /// returns the reason.
        /// </summary>
        protected virtual MessageItem GetMessaggioAbilitazioneDettagli(Common.RigaDocumentoOrigine riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
            return null;
        }
        #endregion

        /// <summary>
        /// Sets the packing list views for the numbering and destination property controls. It is
        /// virtual so a derived wizard can use other views.
        /// </summary>
        protected virtual void ImpostaViewNameDestinazione()
        {

            ClasseNumerazione.ViewName = "CodClassePackingList";
            ClasseNumerazioneDefault.ViewName = "CodClassePackingList";

            ProprietaDestinazione.ViewName = "ProprietaPackingList";
        }

        /// <summary>
        /// Limits origin properties to those of customer orders.
        /// </summary>
        protected virtual void ImpostaViewNameOrigine()
        {
            ProprietaOrigine.ViewName = "ProprietaOrdineDaCliente";
        }

        /// <summary>
        /// Adds an info message for each detail that replaces another when the dialog's list also
        /// contains a detail with the replaced number in Added state. The replaced number fills
        /// {0}.
        /// </summary>
        protected virtual void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
        {
            foreach (var dettaglioSostituito in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
            {
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == dettaglioSostituito.DettaglioSostituzione && a.State == EntityState.Added).Count() > 0)
                {
                    messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Info, new[] { dettaglioSostituito.DettaglioSostituzione.ToString() }));
                }

            }
        }

        /// <summary>
        /// Opens the card of the document type's item for the given id.
        /// </summary>
        protected virtual void VisualizzaDocumento(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            ClientCommand.ShowCard(Common.ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        /// <summary>
        /// Shows an info warning when the entity reports that the warehouse has not been updated.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                var messageList = new MessageList();
                messageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Info));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
            }
        }

        /// <summary>
        /// Applies the commission's default sub-commission, or clears it when the commission has
        /// none.
        /// </summary>
        private void OnDataChanged_Commessa(Commessa commessa)
        {
            if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                Entity.Sottocommessa = commessa.SottoCommessaDefault;
            else
                Entity.Sottocommessa = string.Empty;

        }


        /// <summary>
        /// In caso di DettagliDisponibili=True non è più possibile modificare/aggiungere articoli e la gestione parte dai dettagli.
        /// </summary>
        private void OnDataChanged_DettagliDisponibili()
        {
            // With DettagliDisponibili on, the two quantity options are locked and
            // DettagliEvadibili is unlocked. The reverse applies when it is off.
            ConsideraArticoliDisponibili.IsReadOnly = Entity.DettagliDisponibili;
            UsaQuantitaRichiesta.IsReadOnly = Entity.DettagliDisponibili;
            DettagliEvadibili.IsReadOnly = !Entity.DettagliDisponibili;

            if (Entity.DettagliDisponibili)
            {
                // Available details imply considering available articles, so that option is forced
                // on and requested quantities are forced off. The availability column is hidden.
                Entity.ConsideraArticoliDisponibili = true;
                Entity.UsaQuantitaRichiesta = false;
                RigheSelezione.HiddenColumns.Add(nameof(Common.RigaDocumentoOrigine.QuantitaDisponibile));
            }
            else
            {
                // DettagliEvadibili depends on DettagliDisponibili, so it is cleared together with
                // ConsideraArticoliDisponibili, and the column is shown again.
                Entity.DettagliEvadibili = false;
                Entity.ConsideraArticoliDisponibili = false;
                RigheSelezione.HiddenColumns.Remove(nameof(Common.RigaDocumentoOrigine.QuantitaDisponibile));
            }
        }

        /// <summary>
        /// Copies one document's saved transport data into the input fields. The index must be
        /// within DatiModificabili, and nothing happens when the list is null.
        /// </summary>
        private void LeggiDatiTrasporto(int index)
        {
            if (Entity.DatiModificabili != null)
            {
                // The flag is set only when ProprietaInput really changes, since only then does a
                // change event come to clear it.
                mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);
                // ProprietaInput is set before ClasseNumerazioneInput, so the saved numbering
                // class is the last value written and is not replaced by the property's default.
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.AspettoInput = Entity.DatiModificabili[index].Aspetto;
                Entity.Vettore1Input = Entity.DatiModificabili[index].Vettore1;
                Entity.IndirizzoSpedizioneMerceInput = Entity.DatiModificabili[index].IdIndirizzoMerce;
            }
        }

        /// <summary>
        /// Returns the property's packing list numbering class. As a side effect it replaces
        /// mProprietaDocumento, which ProprietaDestinazione_BrowserFilter reads.
        /// </summary>
        private string GetNumerazioneDaProprieta(string proprieta)
        {
            mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, proprieta);
            return mProprietaDocumento.ClassePackingList;
        }

    }

}
