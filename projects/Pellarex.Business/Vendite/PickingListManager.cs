/*
 * Runs a multi-phase wizard that turns selected origin-document rows into shipping documents (DDT
 * or immediate invoice), building on DocumentMorphingManager's filter, simulation and result
 * phases. The action hooks run in the order OnAllowAction, OnBeforeAction, OnAction and
 * OnAfterAction, and each reads Entity.CurrentState to decide what to prepare, print or lock in
 * that phase. During simulation each generated head owns one entry in Entity.DatiModificabili,
 * found at IdDocRelationInfo minus one. LeggiDatiTrasporto copies that entry into the entity's
 * *Input fields, and OnDataChanged writes edits back into it. Filter changes set
 * Entity.DaRicalcolare, which makes the next step out of the filter phase discard earlier detail
 * edits.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class PickingListManager : DocumentMorphingManager
    {
        /// <summary>
        /// Separator added after the warning title in CheckMagazzinoDaAggiornare.
        /// </summary>
        private const string COLON = ":";

        #region Controls

        /// <summary>
        /// Code control whose browser lists shipping addresses; OnInit sets its view and
        /// IndirizzoSpedizione_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor IndirizzoSpedizione { get; protected set; }

        /// <summary>
        /// Shipment totals; OnDataChanged and OnAfterAction lock them whenever the current head's
        /// entry has ImballaggioAutomatico set.
        /// </summary>
        public ControlDescriptor TotaliSpedizione { get; protected set; }

        public ControlDescriptor ImballaggioAutomatico { get; protected set; }

        /// <summary>
        /// Excludes ConsideraArticoliDisponibili: OnDataChanged locks each one while the other is
        /// on, and OnDataChanged_DettagliDisponibili locks both while DettagliDisponibili is on.
        /// </summary>
        public ControlDescriptor UsaQuantitaRichiesta { get; protected set; }

        public ControlDescriptor DocumentoDestinazione { get; protected set; }

        public ControlDescriptor RegistraMagazzino { get; protected set; }

        public CodeControlDescriptor Articoli { get; protected set; }

        public CodeControlDescriptor TipologiaFatturazione { get; protected set; }

        /// <summary>
        /// Locked on load. It becomes editable only when a transformation criterion is set, either
        /// on OPEN_STATE or when CRITERIO_TRASFORMAZIONE changes.
        /// </summary>
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

        /// <summary>
        /// Editable only while Entity.ConsideraNoteDocumento is true; otherwise it is locked and
        /// the entity's CollegaNote is forced to false.
        /// </summary>
        public ControlDescriptor CollegaNote { get; protected set; }

        public ControlDescriptor DettagliDisponibili { get; protected set; }

        /// <summary>
        /// Editable only while DettagliDisponibili is on; turning that off also clears the entity's
        /// DettagliEvadibili.
        /// </summary>
        public ControlDescriptor DettagliEvadibili { get; protected set; }

        #endregion

        #region Properties

        public PickingListEntity Entity
        {
            // Yields null when the loaded entity is not a PickingListEntity, so every member here
            // that dereferences Entity relies on one being loaded.
            get { return mEntity as PickingListEntity; }
        }

        #endregion

        #region Manager

        public override void OnInit()
        {
            base.OnInit();

            // mServerCommand is used later by StampaPrelievoMateriali and by the fiscal-year
            // lookup on DATA_REGISTRAZIONE.
            mServerCommand = CreateCommand<WizardCommand>();

            IndirizzoSpedizione.ViewName = StdViewNameConst.AnagraficaIndirizziClienti;
            IndirizzoSpedizione.BrowserFilter = IndirizzoSpedizione_BrowserFilter;

            // Selection-grid edits pass through RigheSelezione_BeforeDataEdit, which leaves only
            // four columns editable.
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;

            Articoli.ViewName = StdViewNameConst.AnagraficaArticoli;

            CriterioTrasformazione.ViewName = StdViewNameConst.CriteriTrasformazioneOrdFatt;

            TipologiaFatturazione.ViewName = StdViewNameConst.TipologieFatturazione;
            // Which billing types are offered depends on the destination document type; see
            // TipologieFatturazione_BrowserFilter.
            TipologiaFatturazione.BrowserFilter = TipologieFatturazione_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaViewNameDestinazione();
            DocumentoDestinazione.IsReadOnly = true;
            // Rows come only from the filter query; the user can edit and select them but not add
            // new ones.
            RigheSelezione.AllowAddNew = false;
            // The transport-sheet print option stays editable only when the document itself will
            // be printed.
            StampaSchedaTrasporto.IsReadOnly = !Entity.StampaDocumento;
            TipoDocumentoPrepagati.IsReadOnly = true;

            // OnDataChanged applies the same note-linking rule again when CONSIDERA_NOTE_DOCUMENTO
            // changes.
            if (Entity.ConsideraNoteDocumento)
            {
                CollegaNote.IsReadOnly = false;
            }
            else
            {
                CollegaNote.IsReadOnly = true;
                Entity.CollegaNote = false;
            }

            ImpostaViewNameDestinazione();
            // Shows a warning when the warehouse needs updating; the same check runs again when
            // the registration date changes.
            CheckMagazzinoDaAggiornare();
        }

        #endregion

        #region Impostazioni


        /// <summary>
        /// DDT destinations use sales delivery-note numbering and DDT properties, and immediate
        /// invoices use active VAT registers and issued-invoice properties. Any other type falls
        /// back to the DDT views. The working and default numbering browsers always switch
        /// together.
        /// </summary>
        protected override void ImpostaViewNameDestinazione()
        {
            switch (Entity.TipoDocumentoDestinazione)
            {
                case TipologiaDocumento.DDTEmesso:
                    ClasseNumerazione.ViewName = StdViewNameConst.CodBollettariVendita;
                    ClasseNumerazioneDefault.ViewName = StdViewNameConst.CodBollettariVendita;
                    ProprietaDestinazione.ViewName = StdViewNameConst.ProprietaDdtEmessi;
                    break;
                case TipologiaDocumento.FatturaImmediata:
                    ClasseNumerazione.ViewName = StdViewNameConst.SezionaliIvaAttivi;
                    ClasseNumerazioneDefault.ViewName = StdViewNameConst.SezionaliIvaAttivi;
                    ProprietaDestinazione.ViewName = StdViewNameConst.ProprietaFattureEmesse;
                    break;
                default:
                    ClasseNumerazione.ViewName = StdViewNameConst.CodBollettariVendita;
                    ClasseNumerazioneDefault.ViewName = StdViewNameConst.CodBollettariVendita;
                    ProprietaDestinazione.ViewName = StdViewNameConst.ProprietaDdtEmessi;
                    break;
            }
        }

        #endregion

        #region Gestione entity

        protected override bool OnAllowAction(string action)
        {
            // Current selection row, or null when there is none or it is not an origin row. The
            // document actions below also need a positive IdDocumento.
            var tempOrigine = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

            switch (action)
            {
                case StdActionsConst.CM_VISUALIZZA_TESTE_DOCUMENTO:
                case STDPickingListActionsConst.CM_STAMPA_PICKING:
                    if (tempOrigine != null && tempOrigine.IdDocumento > 0)
                        return true;
                    break;
                case StdActionsConst.LAST_PHASE:
                    // From any state other than FILTRI the jump to the last phase is allowed. In
                    // FILTRI it needs either UsaQuantitaRichiesta or ConsideraArticoliDisponibili
                    // to be on.
                    if (Entity.CurrentState != STD3NStatesConst.FILTRI || (Entity.CurrentState == STD3NStatesConst.FILTRI && Entity.UsaQuantitaRichiesta))
                        return true;
                    if (Entity.CurrentState == STD3NStatesConst.FILTRI && Entity.ConsideraArticoliDisponibili)
                        return true;
                    break;
                case STDPickingListActionsConst.CM_DETTAGLI_MOVIMENTAZIONE:
                    // Movement details open only for rows whose item has details, locations or
                    // variants.
                    if (tempOrigine != null && (tempOrigine.GestitoDettagliOrUbicazioni || tempOrigine.GestitoVarianti))
                        return true;
                    break;
                case StdActionsConst.SAVE_STATE:
                    // Saving the state needs the base permission and is still refused in the
                    // LISTA_CONTROLLO state.
                    if (base.OnAllowAction(action))
                        return Entity.CurrentState != STD3NStatesConst.LISTA_CONTROLLO;
                    break;
                default:
                    return base.OnAllowAction(action);
            }

            // Reached by the listed actions when their condition fails.
            return false;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // On opening a saved state, the destination views, prepaid-order options and first
            // transport data are restored from the loaded entity.
            if (action == StdActionsConst.OPEN_STATE)
            {
                if (Entity.DocumentMorphingDocumenti != null)
                    ImpostaViewNameDestinazione();

                // Same prepaid-type rule as the CRITERIO_TRASFORMAZIONE change in OnDataChanged:
                // DDT destinations hide the DAFORNITORE and ASISTEMA choices, and other
                // destinations show them again.
                if (Entity.CriterioTrasformazione != 0)
                {
                    TipoDocumentoPrepagati.IsReadOnly = false;
                    if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                    {
                        TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.DAFORNITORE);
                        TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.ASISTEMA);
                    }
                    else
                    {
                        TipoDocumentoPrepagati.HiddenValues.Remove((int)TipoOrdinePrepagati.DAFORNITORE);
                        TipoDocumentoPrepagati.HiddenValues.Remove((int)TipoOrdinePrepagati.ASISTEMA);
                    }
                }

                // The first head's transport data are loaded only when a simulation exists and its
                // master is not empty.
                if (Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty)
                    LeggiDatiTrasporto(0);

                return;
            }
            if (action == StdActionsConst.NEXT_PHASE)
            {
                switch (Entity.CurrentState)
                {
                    case STD3NStatesConst.SIMULAZIONE:
                        // Per-head editable data arrive serialized in
                        // DatiCreazioneDocumentoPicking. After deserialization the list is read at
                        // IdDocRelationInfo minus one, so a head with IdDocRelationInfo 1 uses
                        // entry 0. Entry 0 is loaded into the inputs, and the totals are locked
                        // when the current head, or entry 0 if there is no head, computes packing
                        // automatically.
                        Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoPicking) as List<PickingListDatiModificabili>;

                        LeggiDatiTrasporto(0);

                        if (TesteSimulazione.CurrentItem != null)
                            TotaliSpedizione.IsReadOnly =
                                Entity.DatiModificabili[((TestaSimulazioneDocumentoPicking)TesteSimulazione.CurrentItem).IdDocRelationInfo - 1].ImballaggioAutomatico;
                        else
                            TotaliSpedizione.IsReadOnly =
                                Entity.DatiModificabili[0].ImballaggioAutomatico;
                        break;
                    case STD3NStatesConst.ESITO:
                        // Entering the result phase previews all generated documents at once, but
                        // only if any ids were collected.
                        if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                            StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                        break;
                }
            }
            if (action == StdActionsConst.LAST_PHASE)
            {
                // A direct jump to the last phase prints the same way once the result state is
                // reached.
                if (Entity.CurrentState == STD3NStatesConst.ESITO)
                {
                    if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                        StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                }
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ml = base.OnBeforeAction(action);

            switch (action)
            {
                case StdActionsConst.NEXT_PHASE:
                    if (Entity.CurrentState == STD3NStatesConst.FILTRI)
                    {
                        // When filters changed since the last pass, the dictionary of modified
                        // details is replaced by an empty one before moving on.
                        if (Entity.DaRicalcolare)
                            mDettagliModificati = new Dictionary<DettagliModificati, RigaDocumentoMorphingResult>();
                    }
                    break;
                case StdActionsConst.LAST_PHASE:
                    // The list of transformation criteria is built before a direct jump out of the
                    // filter phase.
                    if (Entity.CurrentState == STD3NStatesConst.FILTRI)
                        Entity.CreaListaCriteriTrasformazione();
                    break;
            }

            return ml;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            var tempOrigine = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

            switch (action)
            {
                // Prints the document currently selected among the positive results, and does
                // nothing without a selection.
                case "CMStampaDocumento":
                    if (EsitoResult.PositiveControlDescriptor.CurrentItem != null)
                    {
                        var tempPositivo = (TestaEsitoPositivo)EsitoResult.PositiveControlDescriptor.CurrentItem;
                        StampaDocumentoEsito(tempPositivo.IdDocumento, tempPositivo.NumeroDocumento, tempPositivo.DataDocumento);
                    }
                    break;
                case StdActionsConst.CM_VISUALIZZA_TESTE_DOCUMENTO:
                    if (tempOrigine != null)
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, tempOrigine.IdDocumento);
                    break;
                case STDPickingListActionsConst.CM_STAMPA_PICKING:
                    // Prints the picking list; see StampaPrelievoMateriali.
                    StampaPrelievoMateriali();
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            int tempIndex = 0;
            Esercizio tempEsercizio;

            // This block runs only while a simulation head is current. Each transport or totals
            // field edited in the inputs is copied into that head's entry, so LeggiDatiTrasporto
            // can reload it when the user returns to the head.
            if (TesteSimulazione.CurrentItem != null)
            {
                // Heads number their relation info from 1 and the list from 0, so
                // IdDocRelationInfo 3 writes entry 2.
                tempIndex = ((TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoPicking)).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    case StdCampiInput.IMBALLAGGIO_AUTOMATICO:
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[tempIndex].ImballaggioAutomatico;

                        break;
                    case StdCampiDatiModificabili.DATA_DOCUMENTO:
                        Entity.DatiModificabili[tempIndex].DataDocumento = Entity.DataDocumentoInput;

                        break;
                    case StdCampiInput.ASPETTO:
                        Entity.DatiModificabili[tempIndex].Aspetto = Entity.AspettoInput;

                        break;
                    case StdCampiInput.DATA_TRASPORTO:
                        Entity.DatiModificabili[tempIndex].DataTrasporto = Entity.DataTrasportoInput;

                        break;
                    case StdCampiInput.ORA_TRASPORTO:
                        Entity.DatiModificabili[tempIndex].OraTrasporto = Entity.OraTrasportoInput;

                        break;
                    case StdCampiInput.PORTO:
                        Entity.DatiModificabili[tempIndex].Porto = Entity.PortoInput;

                        break;
                    case StdCampiInput.CAUSALE_TRASPORTO:
                        Entity.DatiModificabili[tempIndex].CausaleTrasporto = Entity.CausaleTrasportoInput;

                        break;
                    case StdCampiInput.CODICE_TRASPORTO:
                        Entity.DatiModificabili[tempIndex].Trasporto = Entity.TrasportoInput;

                        break;
                    case StdCampiInput.INDIRIZZO_SPEDIZIONE_MERCE:
                        Entity.DatiModificabili[tempIndex].IdIndirizzoMerce = Entity.IndirizzoSpedizioneMerceInput;

                        break;
                    case StdCampiInput.VETTORE_1:
                        Entity.DatiModificabili[tempIndex].Vettore1 = Entity.Vettore1Input;

                        break;
                    case StdCampiInput.VETTORE_2:
                        Entity.DatiModificabili[tempIndex].Vettore2 = Entity.Vettore2Input;

                        break;
                    case StdCampiInput.VETTORE_3:
                        Entity.DatiModificabili[tempIndex].Vettore3 = Entity.Vettore3Input;

                        break;
                    case STD3NCampiWizard.CLASSE_NUMERAZIONE_INPUT:
                        Entity.DatiModificabili[tempIndex].ClasseNumerazione = Entity.ClasseNumerazioneInput;

                        break;
                    case STD3NCampiWizard.PROPRIETA_INPUT:
                        // mLeggiDatiModificabili is set by LeggiDatiTrasporto when loading a head
                        // changed the property. In that case the numbering class just loaded is
                        // kept. A property the user types instead recomputes the class with
                        // GetNumerazioneDaProprieta. The flag is cleared either way.
                        if (!mLeggiDatiModificabili)
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);

                        mLeggiDatiModificabili = false;

                        Entity.DatiModificabili[tempIndex].Proprieta = Entity.ProprietaInput;

                        break;
                    case STD3NCampiDatiModificabili.TOTALE_NUMERO_COLLI:
                        Entity.DatiModificabili[tempIndex].TotaleNumeroColli = Entity.TotaleNumeroColliInput;

                        break;
                    case STD3NCampiDatiModificabili.TOTALE_PESO_NETTO:
                        Entity.DatiModificabili[tempIndex].TotalePesoNetto = Entity.TotalePesoNettoInput;

                        break;
                    case STD3NCampiDatiModificabili.TOTALE_PESO_LORDO:
                        Entity.DatiModificabili[tempIndex].TotalePesoLordo = Entity.TotalePesoLordoInput;

                        break;
                    case STD3NCampiDatiModificabili.TOTALE_CUBAGGIO:
                        Entity.DatiModificabili[tempIndex].TotaleCubaggio = Entity.TotaleCubaggioInput;

                        break;
                    case STDPickingListCampiInput.CALCOLO_IMBALLAGGIO_AUTOMATICO:
                        Entity.DatiModificabili[tempIndex].ImballaggioAutomatico = Entity.CalcoloImballaggioAutomaticoInput;
                        // Turning automatic packing on locks the totals; turning it off unlocks
                        // them.
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[tempIndex].ImballaggioAutomatico;

                        break;
                    case StdCampiInput.TRASPORTO:
                        Entity.DatiModificabili[tempIndex].Trasporto = Entity.TrasportoInput;

                        break;
                    case StdCampiDatiModificabili.DATA_REGISTRAZIONE:
                        // A new registration date selects the fiscal year that contains it and
                        // repeats the warehouse-update warning check.
                        tempEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                        Entity.SetEsercizio(tempEsercizio);
                        CheckMagazzinoDaAggiornare();
                        break;
                }
            }
            // These cases run whether or not a simulation head is current.
            switch (e.Property)
            {
                case StdCampiInput.CRITERIO_TRASFORMAZIONE:
                    // A positive criterion enables the prepaid-type choice and clears the billing
                    // type, and document numbering is locked while warehouse registration is on.
                    // Zero or a negative value resets the prepaid type to Ordinario and locks it.
                    if (Entity.CriterioTrasformazione > 0)
                    {
                        if (Entity.RegistraMagazzino)
                        {
                            NumeraDocumento.IsReadOnly = true;
                        }
                        else
                        {
                            NumeraDocumento.IsReadOnly = false;
                        }
                        Entity.TipologiaFatturazione = string.Empty;
                        TipoDocumentoPrepagati.IsReadOnly = false;
                        if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                        {
                            TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.DAFORNITORE);
                            TipoDocumentoPrepagati.HiddenValues.Add((int)TipoOrdinePrepagati.ASISTEMA);
                        }
                        else
                        {
                            TipoDocumentoPrepagati.HiddenValues.Remove((int)TipoOrdinePrepagati.DAFORNITORE);
                            TipoDocumentoPrepagati.HiddenValues.Remove((int)TipoOrdinePrepagati.ASISTEMA);
                        }
                    }
                    else
                    {
                        Entity.TipoDocumentoPrepagati = TipoOrdinePrepagati.Ordinario;
                        TipoDocumentoPrepagati.IsReadOnly = true;
                    }
                    break;
                case StdCampiInput.CONSIDERA_ARTICOLI_DISPONIBILI:
                    // Enabling available-only mode locks and clears the requested-quantity mode.
                    // Any change here marks the rows for recalculation.
                    UsaQuantitaRichiesta.IsReadOnly = Entity.ConsideraArticoliDisponibili;
                    Entity.DaRicalcolare = true;
                    if (Entity.ConsideraArticoliDisponibili)
                        Entity.UsaQuantitaRichiesta = false;
                    break;
                case STDPickingListCampiInput.USA_QUANTITA_RICHIESTA:
                    ConsideraArticoliDisponibili.IsReadOnly = Entity.UsaQuantitaRichiesta;
                    Entity.DaRicalcolare = true;
                    if (Entity.UsaQuantitaRichiesta)
                        Entity.ConsideraArticoliDisponibili = false;
                    break;
                case StdCampiInput.DETTAGLI_DISPONIBILI:
                    // Applies the locks and column rules of OnDataChanged_DettagliDisponibili
                    // before marking the rows for recalculation.
                    OnDataChanged_DettagliDisponibili();
                    Entity.DaRicalcolare = true;
                    break;
                case StdCampiInput.GENERA_DOCUMENTO:
                    // Warehouse registration is possible only when a document is generated;
                    // turning generation off also clears it.
                    if (Entity.GeneraDocumento)
                        RegistraMagazzino.IsReadOnly = false;
                    else
                    {
                        RegistraMagazzino.IsReadOnly = true;
                        Entity.RegistraMagazzino = false;
                    }

                    return;
                case STDPickingListCampiInput.REGISTRA_MAGAZZINO:
                    // The operations are created with defaults the first time either registration
                    // flag changes. They are then updated for the kind of change, written back
                    // through SetOperazioniDocumenti and followed by a refresh of the read-only
                    // states. The parameters carry RegistraMagazzino through the
                    // ImpostaOperazioniDocumentiParamEntity override.
                    if (Entity.OperazioniDocumenti == null)
                    {
                        var operazioni = new OperazioniDocumenti();
                        operazioni.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = operazioni;
                    }

                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.Operazione);

                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);

                    ImpostaReadOnlyValue();

                    break;
                case StdCampiInput.REGISTRA_DOCUMENTO:
                    if (Entity.OperazioniDocumenti == null)
                    {
                        var operazioni = new OperazioniDocumenti();
                        operazioni.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = operazioni;
                    }

                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);

                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);

                    ImpostaReadOnlyValue();

                    break;
                case StdCampiInput.CATEGORIA_MERCEALOGICA:
                case StdCampiInput.CATEGORIA_STATISTICA:
                case StdCampiInput.CATEGORIA_PROVVIGIONI:
                case STDPickingListCampiInput.DETTAGLI_EVADIBILI:
                case StdCampiInput.CATEGORIA_VALORIZZAZIONE:
                case StdCampiInput.REPARTO:
                case StdCampiInput.FAMIGLIA:
                case StdCampiInput.CLASSE:
                case StdCampiInput.NATURA:
                case StdCampiInput.MARCA:
                case StdCampiInput.MODELLO:
                case STDPickingListCampiInput.DATA_PRESUNTA_CONSEGNA_DA:
                case STDPickingListCampiInput.DATA_PRESUNTA_CONSEGNA_A:
                case STDPickingListCampiInput.CLASSE_ORDINE:
                case STDPickingListCampiInput.STATO_ORDINE:
                case STDPickingListCampiInput.PRIORITA:
                case STD3NCampiWizard.DESCRIZIONE:
                case StdCampiInput.ORDINAMENTO:
                case STDPickingListCampiInput.ARTICOLO_DA:
                case STDPickingListCampiInput.ARTICOLO_A:
                    // Every listed filter change marks the selection for recalculation, which
                    // empties the detail edits at the next step out of the filter phase.
                    Entity.DaRicalcolare = true;
                    break;
                case StdCampiInput.CONSIDERA_NOTE_DOCUMENTO:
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
        /// Turning available details on switches on available-only mode and turns off the
        /// requested-quantity mode. It also locks both of those choices, unlocks the
        /// evadable-details option and hides the available-quantity column. Turning it off clears
        /// evadable details and available-only mode and shows the column again;
        /// UsaQuantitaRichiesta keeps its value but becomes editable.
        /// </summary>
        private void OnDataChanged_DettagliDisponibili()
        {
            ConsideraArticoliDisponibili.IsReadOnly = Entity.DettagliDisponibili;
            UsaQuantitaRichiesta.IsReadOnly = Entity.DettagliDisponibili;
            DettagliEvadibili.IsReadOnly = !Entity.DettagliDisponibili;

            if (Entity.DettagliDisponibili)
            {
                Entity.ConsideraArticoliDisponibili = true;
                Entity.UsaQuantitaRichiesta = false;
                RigheSelezione.HiddenColumns.Add(STDPickingListCampiRigheSelezione.QUANTITA_DISPONIBILE);
            }
            else
            {
                Entity.DettagliEvadibili = false;
                Entity.ConsideraArticoliDisponibili = false;
                RigheSelezione.HiddenColumns.Remove(STDPickingListCampiRigheSelezione.QUANTITA_DISPONIBILE);
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case DocumentoOrigineConsts.QUANTITA_EVADIBILE:
                    var tempOrigine = e.CurrentItem as RigaDocumentoOrigine;
                    // The non-evadable quantity is the rest of the request, so requested 10 and
                    // evadable 4 give 6. A row is selected exactly when its evadable quantity is
                    // non-zero, so typing 0 deselects it.
                    tempOrigine.QuantitaNonEvadibile = tempOrigine.QuantitaRichiesta - tempOrigine.QuantitaEvadibile;
                    if (tempOrigine.QuantitaEvadibile != 0)
                        tempOrigine.IsSelected = TempTableColumnIsSelected.Selected;
                    else
                        tempOrigine.IsSelected = TempTableColumnIsSelected.Unselected;

                    break;
                case CampiSimulazione.NUMERO_COLLI:
                case CampiSimulazione.PESO_NETTO:
                case CampiSimulazione.PESO_LORDO:
                case CampiSimulazione.CUBAGGIO:
                    var tempRiga = e.CurrentItem as RigaSimulazioneDocumentoPicking;
                    // Each edit to packages, weights or volume updates the shipment totals; the
                    // row, field name and old value are passed along.
                    Entity.CalcolaTotaleImballaggio(tempRiga, e.Property, e.OldValue);
                    break;

            }
        }

        #endregion

        #region Gestione contorlli

        protected override bool CheckFiltri()
        {
            // The base check decides first. Only when it finds no filter are the picking-specific
            // ones checked, and the result is true if at least one is set. For example, a priority
            // of 2 alone is enough, and enabling ConsideraArticoliDisponibili also counts as a
            // filter.
            bool tempApp = base.CheckFiltri();

            if (!tempApp)
            {
                if (Entity.DataPresuntaConsegnaDa == DateTime.MinValue &&
                    Entity.DataPresuntaConsegnaA == DateTime.MinValue &&
                    Entity.Priorita == 0 &&
                    string.IsNullOrWhiteSpace(Entity.ClasseOrdine) &&
                    Entity.StatoOrdine == 0 &&
                    string.IsNullOrWhiteSpace(Entity.ArticoloDa) &&
                    string.IsNullOrWhiteSpace(Entity.ArticoloA) &&
                    string.IsNullOrWhiteSpace(Entity.Descrizione) &&
                    !Entity.ConsideraArticoliDisponibili &&
                    string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica) &&
                    string.IsNullOrWhiteSpace(Entity.CategoriaStatistica) &&
                    string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni) &&
                    string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione) &&
                    string.IsNullOrWhiteSpace(Entity.Reparto) &&
                    string.IsNullOrWhiteSpace(Entity.Famiglia) &&
                    string.IsNullOrWhiteSpace(Entity.Classe) &&
                    string.IsNullOrWhiteSpace(Entity.Natura) &&
                    string.IsNullOrWhiteSpace(Entity.Marca) &&
                    string.IsNullOrWhiteSpace(Entity.Modello)
                )
                {
                    tempApp = false;
                }
                else
                {
                    tempApp = true;
                }
            }

            return tempApp;
        }
        #endregion

        #region CreateFincato
        protected override FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati)
        {
            FincatoDocumentoOperativoEntity tempApp = base.SetFincatoSpecializzatoElenco<T>(elencoIdDocGenerati);

            // Invoices carry the user's choice to print the transport sheet.
            if (typeof(T) == typeof(FincatoFatturaEmessaEntity))
                ((FincatoFatturaEmessaEntity)tempApp).StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;

            return tempApp;
        }

        protected override FincatoDocumentoOperativoEntity SetFincatoSpecializzato<T>(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            FincatoDocumentoOperativoEntity tempApp = base.SetFincatoSpecializzato<T>(idDocumento, numeroDocumento, dataDocumento);

            if (typeof(T) == typeof(FincatoFatturaEmessaEntity))
                ((FincatoFatturaEmessaEntity)tempApp).StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;

            // Every single document printed from the result is marked as accompanying, whether it
            // is a DDT or an invoice.
            if (tempApp != null)
                tempApp.Accompagnatoria = true;

            return tempApp;
        }
        #endregion
        #region Helpers

        protected override string ComponiDescrizione()
        {
            // The screen title is a fixed constant and does not depend on entity data.
            return STDPickingListConst.TITOLO_SCHERMATA;
        }

        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity tempParam = base.ImpostaOperazioniDocumentiParamEntity();
            // Passes the warehouse-registration choice to SetDefaultOperazioni and Imposta in
            // OnDataChanged.
            tempParam.RegistraMagazzino = Entity.RegistraMagazzino;

            return tempParam;
        }

        private void CheckMagazzinoDaAggiornare()
        {
            // Only shows a warning dialog, titled ATTENZIONE followed by the colon; callers get
            // nothing back.
            if (Entity.MagazzinoDaAggiornare)
            {
                var ml = new MessageList();
                ml.Add(new MessageItem(StdMessages.MAGAZZINO_DA_AGGIORNARE, -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem(StdMessages.ATTENZIONE + COLON, -1), ml);
            }
        }

        /// <summary>
        /// Prints the list of generated documents as one preview, choosing the DDT or invoice
        /// report entity by destination type. elencoIdDocGenerati comes from
        /// Entity.GeneraElencoIdDocDaStampare.
        /// </summary>
        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            FincatoDocumentoOperativoEntity tempEntity = null;

            // This goes through the override above, so StampaSchedaTrasporto is copied for
            // invoices. Accompagnatoria is set below only for immediate invoices.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                tempEntity = SetFincatoSpecializzatoElenco<FincatoDDTEmessoEntity>(elencoIdDocGenerati) as FincatoDDTEmessoEntity;
            else
                tempEntity = SetFincatoSpecializzatoElenco<FincatoFatturaEmessaEntity>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaImmediata)
                tempEntity.Accompagnatoria = true;
            ClientCommand.ShowReport(mReportView, tempEntity, null, null, PrintAction.Preview);
        }

        private void StampaPrelievoMateriali()
        {
            // The parameters carry the movement details and the morphing documents so the server
            // command can build the report entity.
            var par = new PickingListReportParamEntity();
            par.RigheDettagli = Entity.TabellaDettagliMovimentazione;
            par.RigheDocumenti = Entity.DocumentMorphingDocumenti;

            PickingListReportEntity tempRep = null;

            tempRep = mServerCommand.GetEntity<PickingListReportEntity>(STDPickingListConst.TITOLO_REPORT_PICKING_LIST, par);
            // The same rows are set again on the returned entity, totals are hidden and only
            // selected rows are shown.
            tempRep.MostraTotali = false;
            tempRep.RigheDocumenti = Entity.DocumentMorphingDocumenti;
            tempRep.RigheDettagli = Entity.TabellaDettagliMovimentazione;
            tempRep.VisualizzaSoloSelezionati = true;
            ClientCommand.ShowReport(STDPickingListConst.TITOLO_REPORT_PICKING_LIST, tempRep, null, null, PrintAction.Preview);
        }

        /// <summary>
        /// Prints one result document. The SetFincatoSpecializzato override marks it accompanying
        /// and, for invoices, copies the transport-sheet choice.
        /// </summary>
        private void StampaDocumentoEsito(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            FincatoDocumentoOperativoEntity tempEntity = null;

            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                tempEntity = this.SetFincatoSpecializzato<FincatoDDTEmessoEntity>(idDocumento, numeroDocumento, dataDocumento);
            else
                tempEntity = this.SetFincatoSpecializzato<FincatoFatturaEmessaEntity>(idDocumento, numeroDocumento, dataDocumento);

            ClientCommand.ShowReport(mReportView, tempEntity, null, null, PrintAction.Preview);
        }

        private void LeggiDatiTrasporto(int index)
        {
            // Before the simulation phase fills DatiModificabili, nothing is loaded.
            if (Entity.DatiModificabili != null)
            {
                // The flag is true only when this load changes the property, with null and empty
                // counted as equal. OnDataChanged then keeps the numbering class loaded on the
                // next line instead of deriving it from the property.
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
                Entity.CalcoloImballaggioAutomaticoInput = Entity.DatiModificabili[index].ImballaggioAutomatico;
            }
        }
        #endregion

        #region Events device
        protected override void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // Selecting a positive result opens that document and keeps the results window
                // open.
                arg.CloseWindow = false;
                var tempPositivo = (TestaEsitoPositivo)arg.CurrentItem;
                VisualizzaDocumento(tempPositivo.TipoDocumento, tempPositivo.IdDocumento);
            }
        }

        #endregion
        #region Events query - filter
        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            // The where pattern joins named conditions: a criterion must match the origin document
            // and produce either a DDT or an accompanying immediate invoice. The three parameters
            // below supply the destination and accompanying conditions.
            arg.Filters.ForceWherePattern = "(DocumentoOrigine AND (DDTEmesso OR (FatturaEmessa AND Accompagnatoria)))";
            arg.Filters.Add(new DataParameter(BANDDTEmesso.CONDITION, CampiSTDCriteriTrasformazioneTeste.TIPO_DOCUMENTO_DESTINAZIONE, "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
            arg.Filters.Add(new DataParameter(BANFatturaEmessa.CONDITION, CampiSTDCriteriTrasformazioneTeste.TIPO_DOCUMENTO_DESTINAZIONE, "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaImmediata));
            arg.Filters.Add(new DataParameter(BANFatturaEmessa.CONDITION_ACCOMPAGNATORIA, CampiSTDNotaResi.ACCOMPAGNATORIA, "ATTProprieta", DataType.Boolean, Operator.Equal, true));

        }

        private void IndirizzoSpedizione_BrowserFilter(BrowserFilterArg arg)
        {
            // Only administrative-office addresses are listed. A current simulation head's
            // customer narrows them further, while a customer id of zero leaves them unfiltered by
            // customer.
            arg.Filters.Add(new DataParameter(CampiIndirizzi.TIPO_INDIRIZZO, CampiIndirizzi.TIPO_INDIRIZZO, null, DataType.Int, Operator.Equal, TipoIndirizzo.SedeAmministrativa));
            if (Entity.IdAnagraficaSimulazione != 0)
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagraficaSimulazione));
        }

        private void TipologieFatturazione_BrowserFilter(BrowserFilterArg arg)
        {
            // The two named conditions are joined with OR. Bolletta destinations match only
            // Bolletta, while DDT and immediate-invoice destinations match their own type or
            // Bolletta. Other destination types add no parameters under the pattern.
            arg.Filters.ForceWherePattern = "(TipologiaDocumentoFatturazione1 OR TipologiaDocumentoFatturazione2)";
            switch (Entity.TipoDocumentoDestinazione)
            {
                case TipologiaDocumento.Bolletta:
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", StdViewNameConst.CampiTipologieFatturazione.TIPOLOGIA_DOCUMENTO_FATTURAZIONE, "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Bolletta));
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", StdViewNameConst.CampiTipologieFatturazione.TIPOLOGIA_DOCUMENTO_FATTURAZIONE, "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Bolletta));
                    break;

                case TipologiaDocumento.DDTEmesso:
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", StdViewNameConst.CampiTipologieFatturazione.TIPOLOGIA_DOCUMENTO_FATTURAZIONE, "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.DDTEmesso));
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", StdViewNameConst.CampiTipologieFatturazione.TIPOLOGIA_DOCUMENTO_FATTURAZIONE, "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Bolletta));
                    break;

                case TipologiaDocumento.FatturaImmediata:
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", StdViewNameConst.CampiTipologieFatturazione.TIPOLOGIA_DOCUMENTO_FATTURAZIONE, "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.FatturaImmediata));
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", StdViewNameConst.CampiTipologieFatturazione.TIPOLOGIA_DOCUMENTO_FATTURAZIONE, "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Bolletta));
                    break;
            }
        }

        protected override void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Without a current item nothing happens, not even the base handler.
            if (arg.CurrentItem != null)
            {
                base.TesteSimulazione_CurrentPositionChanged(arg);
                var tempDoc = arg.CurrentItem as TestaSimulazioneDocumentoPicking;
                int tempIndex = tempDoc.IdDocRelationInfo - 1;

                Entity.IdAnagraficaSimulazione = 0;
                // The customer id goes to zero first and then to the head's customer;
                // IndirizzoSpedizione_BrowserFilter reads it to restrict the addresses.
                Entity.IdAnagraficaSimulazione = tempDoc.IdAnagrafica;

                // Loads this head's transport data into the inputs; tempIndex uses the same
                // minus-one mapping as OnDataChanged.
                LeggiDatiTrasporto(tempIndex);

                // The shipping address is cleared here and the previous value is written back 500
                // ms later, so the field passes through zero and back. The head's stored address
                // is put back at once, behind the change handlers of these writes, so no later
                // step reads the zero. The field is put back on the manager's data-change thread,
                // only while this head is still current and without the change handlers, so it
                // reaches no other head's transport data.
                var oldValue = Entity.IndirizzoSpedizioneMerceInput;
                var dati = Entity.DatiModificabili;
                var manager = (Pellarex.EstroAF.Core.IUIManager)this;
                Entity.IndirizzoSpedizioneMerceInput = 0;
                if (dati != null)
                    manager.SafePost(() => dati[tempIndex].IdIndirizzoMerce = oldValue, System.Threading.CancellationToken.None);
                // The worker thread only waits. Both writes go through SafePost on the manager,
                // and the delayed one checks by reference that the same head is still current.
                System.Threading.ThreadPool.QueueUserWorkItem(x =>
                   {
                       System.Threading.Thread.Sleep(500);
                       manager.SafePost(() =>
                       {
                           if (dati != null && TesteSimulazione.CurrentItem == arg.CurrentItem)
                               RunWithoutNotification(() => Entity.IndirizzoSpedizioneMerceInput = oldValue);
                       }, System.Threading.CancellationToken.None);
                   }
                );
            }
        }

        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Only evadable quantity, non-invoiced quantity, selection and forced row closing can
            // be edited; any other column gets the not-editable message.
            if (arg.Property != STDPickingListCampiRigheSelezione.QUANTITA_EVADIBILE && 
                arg.Property != STDPickingListCampiRigheSelezione.QUANTITA_NON_FATTURATA &&
                arg.Property != STDPickingListCampiRigheSelezione.IS_SELECTED &&
                arg.Property != STDPickingListCampiRigheSelezione.FORZA_CHIUSURA_RIGA)
            {
                arg.CancelMessage = new TextItem(StdMessages.CAMPO_NON_EDITABILE, -1);
            }

            // With available details on, the evadable quantity is also locked, with its own
            // message.
            if (arg.Property == STDPickingListCampiRigheSelezione.QUANTITA_EVADIBILE && Entity.DettagliDisponibili)
            {
                arg.CancelMessage = new TextItem(STDPickingListMessages.CAMPO_NON_EDITABILE_IN_QTA_NON_EVADIBILI, -1);
            }
        }

        protected override void RigheSimulazione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Simulation rows can be edited only while automatic packing is on in the inputs;
            // otherwise every edit is refused.
            if (!Entity.CalcoloImballaggioAutomaticoInput)
            {
                arg.CancelMessage = new TextItem(StdMessages.CAMPO_NON_EDITABILE, -1);
            }
        }
        #endregion
    }
}
