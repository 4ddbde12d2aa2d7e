/*
 * Runs a multi-phase wizard that turns packing lists into DDT documents issued to a supplier. The
 * user sets filters and a transformation criterion, reviews a simulation of the documents to be
 * generated, can run a check list, and ends on an outcome page. The data-change and action hooks
 * switch which options are editable, mark the selection for recalculation and keep
 * Entity.OperazioniDocumenti in step with the number/register/print flags. In the simulation phase
 * each document's editable data lives in Entity.DatiModificabili, at the selected header's
 * IdDocRelationInfo minus one. LeggiDatiTrasporto copies that entry into the *Input fields, and
 * OnDataChanged copies each edited field back. On the outcome page the generated document ids are
 * deserialized and shown in a print preview of one fixed report.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// The phase names this manager tests against Entity.CurrentState are Filtri, Simulazione,
    /// ListaControllo and Esito.
    /// </summary>
    public class GenerazioneDdtEmessiAFornitoreDaPackingListManager : EstroAF.UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Every server lookup here goes through it: entity loads via GetEntity
        /// and the AlbeTor property and criterion reads. Anything that runs before OnInit would
        /// find it null.
        /// </summary>
        protected EstroAF.WizardCommand mServerCommand;
        /// <summary>
        /// Property record of the most recently loaded property. Set from the origin property when
        /// a criterion is chosen, and replaced whenever GetNumerazioneDaProprieta(string) runs for
        /// ProprietaInput. ProprietaDestinazione_BrowserFilter reads whichever record was loaded
        /// last.
        /// </summary>
        protected ProprietaDocumentoVendita mProprietaDocumento;
        /// <summary>
        /// Property record of the destination property. Reloaded when the criterion or
        /// ProprietaDestinazione changes, and used only to derive
        /// Entity.ClasseNumerazioneDestinazione.
        /// </summary>
        protected ProprietaDocumentoVendita mProprietaDocumentoDestinazione;
        /// <summary>
        /// Set by LeggiDatiTrasporto only when the stored Proprieta differs from the current
        /// ProprietaInput. The ProprietaInput branch of OnDataChanged then skips recomputing
        /// ClasseNumerazioneInput, so the numbering class loaded from DatiModificabili is kept.
        /// That branch clears the flag every time it runs.
        /// </summary>
        protected bool mLeggiDatiModificabili;
        /// <summary>
        /// Report view name, resolved on first use in SetFincatoSpecializzatoElenco and reused
        /// afterwards.
        /// </summary>
        protected string mReportView;

        public GenerazioneDdtEmessiAFornitoreDaPackingListManager() {}

        /// <summary>
        /// Typed view of the base entity. The 'as' cast yields null if mEntity is of another type,
        /// and every hook below dereferences it without a check.
        /// </summary>
        public new GenerazioneDdtEmessiAFornitoreDaPackingListEntity Entity
        {
            get { return mEntity as GenerazioneDdtEmessiAFornitoreDaPackingListEntity; }
        }

        /// <summary>
        /// These descriptors hide base members of the same name and are not assigned anywhere in
        /// this class. OnInit dereferences most of them right after base.OnInit, so they must
        /// already be non-null by then.
        /// </summary>
        public new EstroAF.CodeControlDescriptor ProprietaOrigine { get; protected set; }
        public new EstroAF.CodeControlDescriptor ProprietaDestinazione { get; protected set; }
        public new EstroAF.ControlDescriptor DocumentoDestinazione { get; protected set; }
        public new EstroAF.CodeControlDescriptor ClasseNumerazione { get; protected set; }
        public new EstroAF.CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }
        public new EstroAF.ListViewControlDescriptor TesteSimulazione { get; protected set; }
        public new EstroAF.GridControlDescriptor RigheSimulazione { get; protected set; }
        public new EstroAF.ControlDescriptor GeneraDocumento { get; protected set; }
        public new EstroAF.ControlDescriptor NumeraDocumento { get; protected set; }
        public new EstroAF.ControlDescriptor RegistraDocumento { get; protected set; }
        public new EstroAF.ControlDescriptor StampaDocumento { get; protected set; }
        public new EstroAF.ControlDescriptor RegistraMagazzino { get; protected set; }
        public new EstroAF.ControlDescriptor ListaControllo { get; protected set; }
        public new EstroAF.ControlDescriptor IncludiClienteFidoBloccante { get; protected set; }
        public new EstroAF.ControlDescriptor ConsideraArticoliDisponibili { get; protected set; }
        public new EstroAF.CodeControlDescriptor CriterioTrasformazione { get; protected set; }
        public new EstroAF.CodeControlDescriptor IdAgenteCapoArea { get; protected set; }
        public new EstroAF.CodeControlDescriptor IdVettore { get; protected set; }
        public new EstroAF.GridControlDescriptor RigheSelezione { get; protected set; }
        public new EstroAF.CodeControlDescriptor Sottocommessa { get; protected set; }
        public new EstroAF.OperationResultControlDescriptor EsitoResult { get; protected set; }
        public new EstroAF.OperationResultControlDescriptor ListaControlloResult { get; protected set; }
        public new EstroAF.CodeControlDescriptor IndirizzoSpedizione { get; protected set; }
        public new EstroAF.ControlDescriptor UsaQuantitaRichiesta { get; protected set; }
        public new EstroAF.CodeControlDescriptor Articoli { get; protected set; }
        public new EstroAF.ControlDescriptor CollegaNote { get; protected set; }
        public new EstroAF.ControlDescriptor DettagliDisponibili { get; protected set; }
        public new EstroAF.ControlDescriptor DettagliEvadibili { get; protected set; }
        public new EstroAF.ControlDescriptor TotaliSpedizione { get; protected set; }
        public new EstroAF.ControlDescriptor ImballaggioAutomatico { get; protected set; }

        public override void OnInit()
        {
            // The base initialisation must come first, because the descriptor properties
            // configured below are dereferenced immediately.
            base.OnInit();

            mServerCommand = CreateCommand<EstroAF.WizardCommand>();
            // The selection grid only lets the user toggle IsSelected: its edit hook cancels every
            // other column, and rows can be neither added nor removed.
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;
            RigheSelezione.AllowDelete = false;
            RigheSelezione.AllowAddNew = false;
            // Simulation rows can't be added or deleted. Their cells are editable only while
            // automatic packing is off; see RigheSimulazione_BeforeDataEdit.
            RigheSimulazione.BeforeDataEdit = RigheSimulazione_BeforeDataEdit;
            RigheSimulazione.AllowAddNew = false;
            RigheSimulazione.AllowDelete = false;
            DocumentoDestinazione.IsReadOnly = true;

            Articoli.ViewName = "AnagraficaArticoli";

            CriterioTrasformazione.ViewName = "CriteriTrasformazioneOrdFatt";
            // Limits the criteria browser to criteria whose origin and destination types both
            // match the entity's current types.
            CriterioTrasformazione.BrowserFilter = CriterioTrasformazione_BrowserFilter;

            ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
            // Both numbering fields share one filter. That filter picks its column from
            // ClasseNumerazione's view name, even when it is called for ClasseNumerazioneDefault.
            ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;

            IdAgenteCapoArea.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgenteCapoArea.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
            IdAgenteCapoArea.ViewName = "AnagraficaAgenti";


            // Reloads the editable transport data whenever the user moves to another simulated
            // document header.
            TesteSimulazione.CurrentPositionChanged = TesteSimulazione_CurrentPositionChanged;

            IdVettore.ViewName = "AnagraficaVettori";
            IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdVettore.BrowserFilter = IdVettore_BrowserFilter;

            IndirizzoSpedizione.ViewName = "AnagraficaIndirizziClienti";
            IndirizzoSpedizione.BrowserFilter = IndirizzoSpedizione_BrowserFilter;

            ProprietaDestinazione.BrowserFilter = ProprietaDestinazione_BrowserFilter;

            // Selecting a generated document on the outcome page opens its card.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // If a selection table from an earlier run exists, the recalculation flag keeps its
            // loaded value. With none, recalculation is forced, so the next step rebuilds the
            // selection.
            if (!string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
                Entity.DaRicalcolare = Entity.DaRicalcolare;
            else
                Entity.DaRicalcolare = true;
            // The destination view names depend on Entity.TipoDocumentoDestinazione, which is only
            // known once data is loaded.
            ImpostaViewNameDestinazione();
            RigheSelezione.AllowAddNew = false;
            // Linking notes is allowed only when document notes are considered. Otherwise the
            // option is locked and cleared, so a stale true can't survive the reload.
            if (Entity.ConsideraNoteDocumento)
                CollegaNote.IsReadOnly = false;
            else
            {
                CollegaNote.IsReadOnly = true;
                Entity.CollegaNote = false;
            }

            ImpostaViewNameOrigine();
            // The origin property is fixed once the data is loaded.
            ProprietaOrigine.IsReadOnly = true;
        }

        protected override void OnAction(string action)
        {
            // Null when nothing is selected or the row isn't a packing/order origin row. Each
            // action below then does nothing.
            var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigineOrdinePacking;
            switch (action)
            {
                case "CMCruscottoArticoli":
                    if (riga != null)
                    {
                        var param = new CruscottoArticoliParamEntity();
                        param.Articolo = riga.Articolo;
                        param.Deposito = riga.Deposito;
                        param.DataCalcolo = Entity.DataRegistrazione;

                        // The monitor entity is built on the server from the row's article and
                        // warehouse, as of the registration date.
                        var entity = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
                        ClientCommand.ShowDataView("MonitorArticoli", entity, null, null);
                    }
                    break;
                case "CMVisualizzaTesteDocumentoOrdine":
                    if (riga != null)
                        VisualizzaDocumento(TipologiaDocumento.OrdineDaCliente, riga.IdDocumento);
                    break;
                case "CMVisualizzaTesteDocumentoPackingList":
                    if (riga != null)
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, riga.IdDocPacking);
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Uses the base row type here, so any origin row can enable the details action.
            var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
            switch (action)
            {
                case "LastPhase":
                    // Jumping straight to the last phase is never offered, so every phase must be
                    // passed through with NextPhase.
                    return false;
                case "CMDettagliMovimentazione":
                    // Movement details are offered only for articles handled by details/locations
                    // or by variants.
                    if (riga != null && (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti))
                        return true;
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Runs after the framework has moved to the next phase, so CurrentState already names
            // the phase just entered.
            if (action == "NextPhase")
            {
                var currentState = Entity.CurrentState;
                switch (currentState)
                {
                    case "Simulazione":
                        // The per-document editable data arrives serialized. It is unpacked here,
                        // and the first document's values are loaded into the input fields.
                        Entity.DatiModificabili = EstroAF.SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoDaPackingList) as List<GenerazineDocumentiDaPackingListDatiModificabili>;
                        LeggiDatiTrasporto(0);
                        // IdDocRelationInfo is one-based: a header with IdDocRelationInfo 3 maps
                        // to DatiModificabili[2]. Shipping totals are locked while that document
                        // computes packing automatically.
                        if (TesteSimulazione.CurrentItem != null)
                            TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[((TestaSimulazioneDocumentoPicking)TesteSimulazione.CurrentItem).IdDocRelationInfo -1].ImballaggioAutomatico;
                        else
                            TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[0].ImballaggioAutomatico;
                        break;
                    case "ListaControllo":
                        ListaControlloResult.ShowPositiveResult = false;
                        // If the check list produced errors, the negative result is left for the
                        // user to review, and no success message is shown.
                        if (Entity.ListaControlloNegativo != null && !Entity.ListaControlloNegativo.Master.IsEmpty)
                            return;

                        var messageList = new EstroAF.MessageList();
                        messageList.Add(new EstroAF.MessageItem("Lista di Controllo eseguita senza errori.", -1, EstroAF.MessageType.Info));
                        ClientCommand.ShowUserMessage(new EstroAF.TextItem("Generazione Packing List", -1), messageList);
                        break;
                    case "Esito":
                        if (Entity.EsitoPositivo != null)
                            EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                        if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
                            EsitoResult.ShowNegativeResult = true;
                        else
                            EsitoResult.ShowNegativeResult = false;

                        if (!string.IsNullOrWhiteSpace(Entity.ElencoIdDocGenerati))
                        {
                            // ElencoIdDocGenerati holds the serialized list of generated
                            // documents. When it has at least one entry,
                            // GeneraElencoIdDocDaStampare turns it into the id string for the
                            // print preview.
                            Entity.ElencoIdDocDaStampare = EstroAF.SerializeHelper.DataContractDeserialize(Entity.ElencoIdDocGenerati) as List<ElencoDocumentiDaStampare>;
                            if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                                StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                        }
                        break;
                }
            }
        }

        protected override EstroAF.MessageList OnBeforeAction(string action)
        {

            var messageList = new EstroAF.MessageList();
            switch (action)
            {
                case "NextPhase":
                    // The checks run only when leaving the filter phase.
                    if (Entity.CurrentState == "Filtri")
                    {
                        // Edits made on top of an existing elaboration would make it stale, so the
                        // user must confirm a recalculation.
                        if(HasDataChanged && !string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
                        {
                            if (ClientCommand.ShowUserMessage(new EstroAF.TextItem($"È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), EstroAF.UserMessageButton.YesNo) == EstroAF.UserMessageResult.No)
                            {
                                // A "No" answer comes back as a warning in the returned list, and
                                // the recalculation flags are left untouched.
                                messageList.Add(new EstroAF.MessageItem("Operazione interrotta dall'utente", -1, EstroAF.MessageType.Warning));
                            }
                            else
                            {
                                // A "Yes" answer forces both the selection rebuild and the
                                // step-level change flag.
                                Entity.DaRicalcolare = true;
                                Entity.StepDataChanged = true;
                            }
                        }
                        // The criteria list is rebuilt on every exit from Filtri, whether or not
                        // the user was asked.
                        Entity.CreaListaCriteriTrasformazione();
                    }
                    break;
                case "LastPhase":
                    // Mirrors the NextPhase preparation, although OnAllowAction never enables
                    // LastPhase.
                    if (Entity.CurrentState == "Filtri")
                        Entity.CreaListaCriteriTrasformazione();
                    break;
            }
            return messageList;
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            var index = 0;
            // Per-document mirroring only happens while a simulation header is selected. Without
            // one, edits to the *Input fields stay on the entity and are not stored in any
            // DatiModificabili entry.
            if (TesteSimulazione.CurrentItem != null)
            {
                // Same one-based mapping as in OnAfterAction: header IdDocRelationInfo 1 writes to
                // DatiModificabili[0].
                index = (TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoPicking).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    case "ImballaggioAutomatico":
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[index].ImballaggioAutomatico;
                        break;
                    case "DataDocumentoInput":
                        Entity.DatiModificabili[index].DataDocumento = Entity.DataDocumentoInput;
                        break;
                    case "AspettoInput":
                        Entity.DatiModificabili[index].Aspetto = Entity.AspettoInput;
                        break;
                    case "DataTrasportoInput":
                        Entity.DatiModificabili[index].DataTrasporto = Entity.DataTrasportoInput;
                        break;
                    case "OraTrasportoInput":
                        Entity.DatiModificabili[index].OraTrasporto = Entity.OraTrasportoInput;
                        break;
                    case "PortoInput":
                        Entity.DatiModificabili[index].Porto = Entity.PortoInput;
                        break;
                    case "CausaleTrasportoInput":
                        Entity.DatiModificabili[index].CausaleTrasporto = Entity.CausaleTrasportoInput;
                        break;
                    case "TrasportoInput":
                    // Both transport fields store the same TrasportoInput value, so an edit to
                    // either one persists the transport code.
                    case "CodiceTrasportoInput":
                        Entity.DatiModificabili[index].Trasporto = Entity.TrasportoInput;
                        break;
                    case "IndirizzoSpedizioneMerceInput":
                        Entity.DatiModificabili[index].IdIndirizzoMerce = Entity.IndirizzoSpedizioneMerceInput;
                        break;
                    case "Vettore1Input":
                        Entity.DatiModificabili[index].Vettore1 = Entity.Vettore1Input;
                        break;
                    case "Vettore2Input":
                        Entity.DatiModificabili[index].Vettore2 = Entity.Vettore2Input;
                        break;
                    case "Vettore3Input":
                        Entity.DatiModificabili[index].Vettore3 = Entity.Vettore3Input;
                        break;
                    case "ClasseNumerazioneInput":
                        Entity.DatiModificabili[index].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        break;
                    case "ProprietaInput":
                        // A user edit of the property also resets the numbering class from the
                        // property record. When the change comes from LeggiDatiTrasporto, the flag
                        // keeps the stored class instead.
                        if (!mLeggiDatiModificabili)
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
                        mLeggiDatiModificabili = false;
                        // This assignment also runs for loads, so the entry always ends up with
                        // the property currently shown.
                        Entity.DatiModificabili[index].Proprieta = Entity.ProprietaInput;
                        break;
                    case "TotaleNumeroColliInput":
                        Entity.DatiModificabili[index].TotaleNumeroColli = Entity.TotaleNumeroColliInput;
                        break;
                    case "TotalePesoNettoInput":
                        Entity.DatiModificabili[index].TotalePesoNetto = Entity.TotalePesoNettoInput;
                        break;
                    case "TotalePesoLordoInput":
                        Entity.DatiModificabili[index].TotalePesoLordo = Entity.TotalePesoLordoInput;
                        break;
                    case "TotaleCubaggioInput":
                        Entity.DatiModificabili[index].TotaleCubaggio = Entity.TotaleCubaggioInput;
                        break;
                    case "CalcoloImballaggioAutomaticoInput":
                        Entity.DatiModificabili[index].ImballaggioAutomatico = Entity.CalcoloImballaggioAutomaticoInput;
                        // Turning automatic packing on locks the manual shipping totals, and
                        // turning it off unlocks them. This matches the RigheSimulazione edit
                        // guard.
                        TotaliSpedizione.IsReadOnly = Entity.CalcoloImballaggioAutomaticoInput;
                        break;
                }
            }
            switch (e.Property)
            {
                case "CriterioTrasformazione":
                    // Zero or negative means no criterion, and the destination type is reset to
                    // Nessuno in the else branch.
                    if (Entity.CriterioTrasformazione > 0)
                    {
                        var criteriTrasformazioneEDI = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);
                        // An invalid criterion leaves everything as it was, including the
                        // recalculation flag, because the method returns before the last
                        // assignment.
                        if (!criteriTrasformazioneEDI.IsValid)
                            return;
                        // The destination type must be set before the view names are chosen,
                        // because ImpostaViewNameDestinazione branches on it.
                        Entity.TipoDocumentoDestinazione = criteriTrasformazioneEDI.TipoDocumentoDestinazione;
                        ImpostaViewNameOrigine();
                        ImpostaViewNameDestinazione();
                        Entity.SetCriteriTraformazione(criteriTrasformazioneEDI, true);
                        mProprietaDocumentoDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaDestinazione);
                        // Calls the overload taking a property object, so the class comes from the
                        // destination property's Bollettario. The ProprietaDestinazione case uses
                        // ClassePackingList instead.
                        Entity.ClasseNumerazioneDestinazione = GetNumerazioneDaProprieta(mProprietaDocumentoDestinazione);
                        // Loading the origin property here is what gives
                        // ProprietaDestinazione_BrowserFilter its matching values.
                        mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaOrigine);

                        var operazioniDocumenti = new OperazioniDocumenti();
                        // Each new criterion starts from the default operations for its
                        // destination type. The editable state of the options is then recomputed
                        // from them.
                        operazioniDocumenti.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = operazioniDocumenti;
                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                        ImpostaReadOnlyValue();
                    }
                    else  
                        Entity.TipoDocumentoDestinazione = TipologiaDocumento.Nessuno;
                    Entity.DaRicalcolare = true;
                    break;
                // Any change to these filter fields makes the current selection stale.
                case "IdAnagrafica":
                case "DataOrdineDa":
                case "CategoriaCliente":
                case "NumeroDocumentoA":
                case "ProprietaOrigine":
                case "NumeroDocumentoDa":
                case "ClassePackingList":
                case "NumeroOrdineDa":
                case "DataDocumentoA":
                case "NumeroOrdineA":
                case "DataRegistrazioneDa":
                case "DataRegistrazioneA":
                case "DataDocumentoDa":
                case "DataOrdineA":
                case "Descrizione":
                case "Ordinamento":
                case "ArticoloDa":
                case "ArticoloA":
                    Entity.DaRicalcolare = true;
                    break;
                case "ProprietaDestinazione":
                    mProprietaDocumentoDestinazione = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaDestinazione);
                    // Unlike the criterion path, the class here is taken from the destination
                    // property's ClassePackingList.
                    Entity.ClasseNumerazioneDestinazione = mProprietaDocumentoDestinazione.ClassePackingList;
                    break;
                case "ConsideraNoteDocumento":
                    Entity.DaRicalcolare = true;
                    if (Entity.ConsideraNoteDocumento)
                        CollegaNote.IsReadOnly = false;
                    else
                    {
                        CollegaNote.IsReadOnly = true;
                        Entity.CollegaNote = false;
                    }
                    break;
                case "GeneraDocumento":
                    // Generating documents and running the check list exclude each other. Turning
                    // generation on locks and clears the check list, and turning it off locks and
                    // clears numbering, registration, printing and stock registration.
                    if (Entity.GeneraDocumento)
                    {
                        // RegistraDocumento is not unlocked here. Its state comes from
                        // ImpostaReadOnlyValue.
                        NumeraDocumento.IsReadOnly = false;
                        StampaDocumento.IsReadOnly = false;
                        RegistraMagazzino.IsReadOnly = false;
                        ListaControllo.IsReadOnly = true;
                        Entity.ListaControllo = false;
                    }
                    else
                    {
                        NumeraDocumento.IsReadOnly = true;
                        Entity.NumeraDocumento = false;
                        RegistraDocumento.IsReadOnly = true;
                        Entity.RegistraDocumento = false;
                        StampaDocumento.IsReadOnly = true;
                        Entity.StampaDocumento = false;
                        ListaControllo.IsReadOnly = false;
                        RegistraMagazzino.IsReadOnly = true;
                        Entity.RegistraMagazzino = false;
                    }
                    break;
                case "RegistraDocumento":
                    // The operations object is created on demand, so a registration toggle works
                    // even before a criterion has been chosen.
                    if(Entity.OperazioniDocumenti == null)
                    {
                        var operazioniDocumenti = new OperazioniDocumenti();
                        operazioniDocumenti.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = operazioniDocumenti;
                    }
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;
                case "RegistraMagazzino":
                    if (Entity.OperazioniDocumenti == null)
                    {
                        var operazioniDocumenti = new OperazioniDocumenti();
                        operazioniDocumenti.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = operazioniDocumenti;
                    }
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraMagazzino);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;
                case "StampaDocumento":
                    // Unlike the two registration cases, a print toggle is ignored until an
                    // operations object exists.
                    if (Entity.OperazioniDocumenti != null)
                    {
                        Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.StampaDocumento);
                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                        ImpostaReadOnlyValue();
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(EstroAF.DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Recomputes the undeliverable part when the deliverable quantity changes. For
            // example, requested 10 and deliverable 4 leave 6 undeliverable and select the row,
            // while deliverable 0 deselects it.
            if(e.Property == "QuantitaEvadibile")
            {
                // The row is dereferenced directly, so only rows of RigaDocumentoOrigine or a
                // derived type can raise this property.
                var riga = e.CurrentItem as RigaDocumentoOrigine;
                riga.QuantitaNonEvadibile = riga.QuantitaRichiesta - riga.QuantitaEvadibile;
                if (riga.QuantitaEvadibile != 0)
                    riga.IsSelected = EstroAF.TempTableColumnIsSelected.Selected;
                else
                    riga.IsSelected = EstroAF.TempTableColumnIsSelected.Unselected;
            }
        }

        protected virtual void TesteSimulazione_CurrentPositionChanged(EstroAF.CurrentPositionArg arg)
        {
            if (arg.CurrentItem != null)
            {
                var testaSimulazione = arg.CurrentItem as TestaSimulazioneDocumentoPicking;
                // One-based link into DatiModificabili, as in the other hooks.
                var index = testaSimulazione.IdDocRelationInfo - 1;
                Entity.IdAnagraficaSimulazione = 0;
                // The customer id is kept so that the shipping address browser shows only this
                // document's customer addresses.
                Entity.IdAnagraficaSimulazione = testaSimulazione.IdAnagrafica;
                LeggiDatiTrasporto(index);
            }
        }

        private void ClasseNumerazione_BrowserFilter(EstroAF.BrowserFilterArg filters)
        {
            // Both branches filter on the year of the application date. Provisional accounting
            // sections use CodEsercizio as the column name, and every other view uses Anno.
            var userContext = EstroAF.UserContext.Current;

            if (ClasseNumerazione.ViewName != "SezionaliContabiliProvv")
                filters.Filters.Add(new EstroAF.DataParameter("Anno", "Anno", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, userContext.DataApplicazione.Year));
            else
                filters.Filters.Add(new EstroAF.DataParameter("CodEsercizio", "CodEsercizio", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, userContext.DataApplicazione.Year));
        }

        private void CriterioTrasformazione_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // ANDs the two parameters below by name, so a criterion must match both the origin and
            // the destination type.
            arg.Filters.ForceWherePattern = "(DocumentoOrigine AND DocumentoDestinazione)";
            arg.Filters.Add(new EstroAF.DataParameter("DocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.TipoDocumentoOrigine));
            arg.Filters.Add(new EstroAF.DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.TipoDocumentoDestinazione));
        }

        protected void RigheSimulazione_BeforeDataEdit(EstroAF.BeforeDataEditArg arg)
        {
            // Simulation rows are editable only while automatic packing calculation is on.
            // Otherwise every edit is rejected with a message.
            if (!Entity.CalcoloImballaggioAutomaticoInput)
                arg.CancelMessage = new EstroAF.TextItem("Campo non editabile");
        }

        private void RigheSelezione_BeforeDataEdit(EstroAF.BeforeDataEditArg arg)
        {
            // IsSelected is the only column a user can change in the selection grid.
            if(arg.Property != "IsSelected")
                arg.CancelMessage = new EstroAF.TextItem("Campo non editabile");
        }

        private void IdAgenteCapoArea_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {

            // Without validity-date handling, all agents are offered.
            if (Entity.AbilitaGestioneDateValidita)
            {
                // Keeps agents whose end of validity is on or after the application date, or who
                // have no end date. The pattern joins the two named parameters with OR.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new EstroAF.DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", EstroAF.DataType.Date, EstroAF.Operator.GreatEqual, EstroAF.UserContext.Current.DataApplicazione));
                arg.Filters.Add(new EstroAF.DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", EstroAF.DataType.Date, EstroAF.Operator.Equal, null));

            }
        }

        private void IdVettore_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // Same validity rule as for agents, but checked against the current simulated
            // document's date rather than the application date.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new EstroAF.DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", EstroAF.DataType.Date, EstroAF.Operator.GreatEqual, Entity.DataDocumentoInput));
                arg.Filters.Add(new EstroAF.DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", EstroAF.DataType.Date, EstroAF.Operator.Equal, null));

            }
        }

        private void IndirizzoSpedizione_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // Only shipping-type addresses are offered. When no simulated customer is set (0),
            // addresses of every customer pass.
            arg.Filters.Add(new EstroAF.DataParameter("TipoIndirizzo", "TipoIndirizzo", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoIndirizzo.SpedizioneMerce));
            if (Entity.IdAnagraficaSimulazione != 0)
                arg.Filters.Add(new EstroAF.DataParameter("IdAnagrafica", "IdAnagrafica", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.IdAnagraficaSimulazione));
        }

        private void ProprietaDestinazione_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // Destination properties must share the unit-value type and the taxable-base
            // calculation setting of the last loaded property record. With no record loaded yet,
            // nothing is filtered.
            if (mProprietaDocumento != null)
            {
                arg.Filters.Add(new EstroAF.DataParameter("ValoreUnitario", "TipoValoreUnitario", "ATTProprieta", EstroAF.DataType.Int, EstroAF.Operator.Equal, mProprietaDocumento.TipoValoreUnitario));
                arg.Filters.Add(new EstroAF.DataParameter("CalcoliSuImponibile", "CalcoliSuImponibile", "ATTProprieta", EstroAF.DataType.Boolean, EstroAF.Operator.Equal, mProprietaDocumento.CalcoliSuImponibile));
            }
        }

        protected virtual void PositiveControlDescriptor_UserSelect(EstroAF.UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // Keeps the outcome window open, so the user can open several generated documents
                // one after another.
                arg.CloseWindow = false;
                VisualizzaDocumento(Entity.TipoDocumentoDestinazione, (arg.CurrentItem as TestaEsitoPositivo).IdDocumento);
            }
        }

        protected virtual void ImpostaReadOnlyValue()
        {
            // Starts from all three options editable, then locks them according to the rules
            // below.
            RegistraDocumento.IsReadOnly = false;
            NumeraDocumento.IsReadOnly = false;
            StampaDocumento.IsReadOnly = false;

            // Registering an issued invoice needs the accounting module. Without that licence the
            // option is locked and cleared.
            if (Entity.CriteriTrasformazioneEDI != null && Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
                if (!EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    RegistraDocumento.IsReadOnly = true;
                    Entity.RegistraDocumento = false;
                }

            // Requires Entity.OperazioniDocumenti to be set, which every caller ensures first.
            // Only NumeraDocumento and StampaDocumento are acted on, and any other name in
            // ReadOnlyValues is ignored.
            foreach (string value in Entity.OperazioniDocumenti.ReadOnlyValues)
            {
                switch (value)
                {
                    case "NumeraDocumento":
                        NumeraDocumento.IsReadOnly = true;
                        break;
                    case "StampaDocumento":
                        StampaDocumento.IsReadOnly = true;
                        break;
                }
            }
        }

        protected virtual OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            // Describes a document that has not been issued, registered or printed yet. The
            // requested operations are taken from the current entity flags.
            return new OperazioniDocumentiParamEntity
            {
                TipoDocumento = Entity.TipoDocumentoDestinazione,
                DocumentoEmesso = false,
                DocumentoRegistrato = false,
                DocumentoRegistratoMagazzino = false,
                DocumentoStampato = false,
                AggiornaValoriMagazzino = false,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
                RegistraMagazzino = Entity.RegistraMagazzino,
                StampaDocumento = Entity.StampaDocumento,
                FromPickingFatturazione = true,
                FromOperazioniDifferite = false
            };
        }

        protected virtual EstroAF.MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoOrigine riga)
        {
            // A message is returned only for a row that has neither details/locations nor
            // variants. A null row, or a row with either one, yields null.
            if(riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                return new EstroAF.MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
            return null;
        }
        protected virtual void ImpostaViewNameDestinazione()
        {
            // View names are changed only for a packing list destination. For any other type, the
            // previous view names stay in place.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.PackingList)
            {
                ClasseNumerazione.ViewName = "CodBollettariVendita";
                ClasseNumerazioneDefault.ViewName = "CodBollettariVendita";
                ProprietaDestinazione.ViewName = "ProprietaDdtEmessiAFornitore";
            }
        }

        protected virtual void ImpostaViewNameOrigine()
        {
            ProprietaOrigine.ViewName = "ProprietaPackingList";
        }

        protected virtual void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, EstroAF.MessageList messageList)
        {
            // Reports each replacement whose replaced detail is still Unchanged. For example, a
            // detail with DettaglioSostituzione 2 and an unchanged detail Nr 2 produce one message
            // naming 2. Two details that both replace Nr 2 produce two messages.
            foreach (var riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EstroAF.EntityState.Unchanged).Count() > 0)
                    messageList.Add(new EstroAF.MessageItem(
                        "Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità",
                        -1, EstroAF.MessageType.Info, new string[] { riga.DettaglioSostituzione.ToString() }));
        }

        protected virtual void VisualizzaDocumento(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // Opens the card for the item name mapped from the document type.
            ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            FincatoDocumentoOperativoEntity rptEntity = null;
            // The report entity is always built as a DDT-issued-to-supplier report, and then shown
            // in preview.
            rptEntity = SetFincatoSpecializzatoElenco<FincatoDDTEmessoAFornitoreEntity>(elencoIdDocGenerati);
            ClientCommand.ShowReport(mReportView, rptEntity, null, null, EstroAF.PrintAction.Preview);
        }

        private FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati) where T : FincatoDocumentoOperativoEntity
        {
            // The name is resolved once and cached. The first call therefore needs
            // Entity.CriteriTrasformazioneEDI to be non-null.
            if (mReportView == null)
                mReportView = GetRptName(Entity.CriteriTrasformazioneEDI.TipoDocumentoDestinazione);
            FincatoDocumentoOperativoEntity fincatoDocumentoOperativo = (FincatoDocumentoOperativoEntity)mServerCommand.GetEntity<T>(mReportView);
            // The report receives the ids of the generated documents, as the string built in
            // OnAfterAction.
            fincatoDocumentoOperativo.ElencoIdDocumento = elencoIdDocGenerati;
            return fincatoDocumentoOperativo;
        }

        private string GetRptName( TipologiaDocumento tipoDocumento)
        {
            // Returns the same report name whatever document type is passed.
            return "RptStampaDdtEmessiaFornitore";
        }

        private void LeggiDatiTrasporto(int index)
        {
            // Does nothing before the simulation data has been deserialized. Otherwise index must
            // fall within DatiModificabili.
            if (Entity.DatiModificabili != null)
            {
                // Null and empty strings are treated as equal, so moving between two documents
                // with no property doesn't set the flag.
                mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.DataTrasportoInput = Entity.DatiModificabili[index].DataTrasporto;
                Entity.OraTrasportoInput = Entity.DatiModificabili[index].OraTrasporto;
                Entity.TrasportoInput = Entity.DatiModificabili[index].Trasporto;
                Entity.CausaleTrasportoInput = Entity.DatiModificabili[index].CausaleTrasporto;
                Entity.AspettoInput = Entity.DatiModificabili[index].Aspetto;
                Entity.Vettore1Input = Entity.DatiModificabili[index].Vettore1;
                Entity.Vettore2Input = Entity.DatiModificabili[index].Vettore2;
                Entity.Vettore3Input = Entity.DatiModificabili[index].Vettore3;
                Entity.IndirizzoSpedizioneMerceInput = Entity.DatiModificabili[index].IdIndirizzoMerce;
                Entity.PortoInput = Entity.DatiModificabili[index].Porto;
                Entity.TotaleNumeroColliInput = Entity.DatiModificabili[index].TotaleNumeroColli;
                Entity.TotalePesoNettoInput = Entity.DatiModificabili[index].TotalePesoNetto;
                Entity.TotalePesoLordoInput = Entity.DatiModificabili[index].TotalePesoLordo;
                Entity.TotaleCubaggioInput = Entity.DatiModificabili[index].TotaleCubaggio;
                // Loading this value also decides whether simulation rows are editable, through
                // RigheSimulazione_BeforeDataEdit.
                Entity.CalcoloImballaggioAutomaticoInput = Entity.DatiModificabili[index].ImballaggioAutomatico;
            }
        }

        private string GetNumerazioneDaProprieta(string proprieta)
        {
            // Replaces mProprietaDocumento as a side effect, which also changes what
            // ProprietaDestinazione_BrowserFilter matches against.
            mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, proprieta);
            return mProprietaDocumento.ClassePackingList;
        }

        /// <summary>
        /// Overload used for property objects. It returns Bollettario rather than
        /// ClassePackingList.
        /// </summary>
        protected string GetNumerazioneDaProprieta(ProprietaDocumentoOperativo proprieta)
        {
            return proprieta.Bollettario;
        }
    }

}
