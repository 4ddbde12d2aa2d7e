/*
 * Runs a multi-phase wizard that turns selected source-document rows into documents of the
 * destination type, on top of DocumentMorphingManager. OnInit wires lookup views and browse
 * filters. The data-change handlers either mark the entity for recalculation when a filter
 * changes, or copy the editable shipping and numbering inputs into the DatiModificabili entry that
 * belongs to the current simulation header. On entering "Simulazione" that list is deserialized
 * and loaded into the input fields, and moving between headers reloads them. On reaching "Esito"
 * the generated documents are printed as a list, while single documents and a picking list print
 * on command.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public class FatturazioneOrdiniManager : DocumentMorphingManager
    {
        /// <summary>
        /// None of these descriptors is assigned in this class, yet OnInit dereferences several of
        /// them right after base.OnInit, so they must be non-null by then.
        /// </summary>
        public CodeControlDescriptor IndirizzoSpedizione { get; protected set; }
        public ControlDescriptor TotaliSpedizione { get; protected set; }
        public ControlDescriptor ImballaggioAutomatico { get; protected set; }
        public ControlDescriptor UsaQuantitaRichiesta { get; protected set; }
        public ControlDescriptor DocumentoDestinazione { get; protected set; }
        public ControlDescriptor RegistraMagazzino { get; protected set; }
        public CodeControlDescriptor Articoli { get; protected set; }
        public CodeControlDescriptor TipologiaFatturazione { get; protected set; }
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

        public FatturazioneOrdiniManager() { }

        /// <summary>
        /// Typed view of mEntity; it yields null if the entity is of another type, and nearly every
        /// member below would then throw.
        /// </summary>
        public new FatturazioneOrdiniEntity Entity
        {
            get { return mEntity as FatturazioneOrdiniEntity; }
        }

        #region Init Methods
        public override void OnInit()
        {
            base.OnInit();
            // The command created here is the one StampaPrelievoMateriali uses to fetch the
            // picking-list report entity from the server.
            mServerCommand = CreateCommand<WizardCommand>();
            // Each ViewName picks the lookup source for a code field, and the two delegates narrow
            // those lookups each time the browser opens.
            IndirizzoSpedizione.ViewName = "AnagraficaIndirizziClienti";
            IndirizzoSpedizione.BrowserFilter = IndirizzoSpedizione_BrowserFilter;
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;
            Articoli.ViewName = "AnagraficaArticoliServizi";
            CriterioTrasformazione.ViewName = "CriteriTrasformazioneOrdFatt";
            TipologiaFatturazione.ViewName = "TipologieFatturazione";
            TipologiaFatturazione.BrowserFilter = TipologieFatturazione_BrowserFilter;
        }
        #endregion

        #region Overrides
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaViewNameDestinazione();
            // Destination and prepaid type start locked after every load; the prepaid combo is
            // unlocked only by a positive criterion in OnDataChanged or a non-zero one on
            // OpenState.
            DocumentoDestinazione.IsReadOnly = true;
            RigheSelezione.AllowAddNew = false;
            TipoDocumentoPrepagati.IsReadOnly = true;
        }

        protected override bool OnAllowAction(string action)
        {
            // For "CMStampaPickingList" the row fetched here is the only gate, because OnAction
            // prints the picking list without checking the row again.
            RigaDocumentoOrigine item = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
            switch (action)
            {
                case "CMVisualizzaTesteDocumento":
                case "CMStampaPickingList":
                    // Both context commands need a current row that points to a saved document; a
                    // row with IdDocumento 0 falls through to the final return false.
                    if (item != null && item.IdDocumento > 0) return true;
                    break;
                case "LastPhase":
                    // In "ListaControllo" neither LastPhase nor SaveState is allowed; SaveState
                    // also needs the base class's approval.
                    return Entity.CurrentState != "ListaControllo";
                case "SaveState":
                    if (base.OnAllowAction(action))
                        return Entity.CurrentState != "ListaControllo";
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
            return false;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "NextPhase")
            {
                // State is read after base.OnAfterAction, so it is the phase just entered, not the
                // one left.
                var state = Entity.CurrentState;
                if (state == "Simulazione")
                {
                    #region Leggi dati modificabili
                    // DatiModificabili is rebuilt from the serialized creation data every time
                    // "Simulazione" is entered, which discards edits held only in the previous
                    // list.
                    Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoFatturazioneOrdini) as List<FatturazioneOrdiniDatiModificabili>;
                    // Loads entry 0 into the input fields, while the read-only decision below
                    // follows the current header if there is one.
                    LeggiDatiTrasporto(0);
                    // IdDocRelationInfo is 1-based: a header with IdDocRelationInfo 3 reads
                    // DatiModificabili[2].
                    if (TesteSimulazione.CurrentItem != null)
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[((TestaSimulazioneDocumentoFatturazioneOrdini)TesteSimulazione.CurrentItem).IdDocRelationInfo - 1].ImballaggioAutomatico;
                    else
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[0].ImballaggioAutomatico;

                    #endregion
                }
                else if (state == "Esito")
                {
                    // The id list is turned into one string by GeneraElencoIdDocDaStampare and
                    // printed once for all generated documents; an empty or null list prints
                    // nothing.
                    if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                        StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                }
            }
            else if (action == "LastPhase")
            {
                // LastPhase can also land in "Esito", so the same list print is repeated here.
                if (Entity.CurrentState == "Esito" && Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                    StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
            }
            else if (action == "OpenState")
            {
                // OpenState restores a saved state, so the settings that OnDataLoaded and
                // OnDataChanged would normally apply are reapplied from the restored entity.
                if (Entity.DocumentMorphingDocumenti != null)
                    ImpostaViewNameDestinazione();

                if ( Entity.CriterioTrasformazione != 0 )
                {
                    TipoDocumentoPrepagati.IsReadOnly = false;
                    // Unhiding values 1 and 3 makes them selectable again in the prepaid combo.
                    TipoDocumentoPrepagati.HiddenValues.Remove( 1 );
                    TipoDocumentoPrepagati.HiddenValues.Remove( 3 );
                }

                // Transport inputs are reloaded only when a simulation with a non-empty master was
                // restored, and always from entry 0.
                if ( Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty )
                    LeggiDatiTrasporto( 0 );
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ret = base.OnBeforeAction(action);
            switch (action)
            {
                case "NextPhase":
                    // Leaving "Filtri" after any filter change replaces mDettagliModificati with
                    // an empty dictionary, so detail edits from the previous run are not carried
                    // into the new calculation.
                    if (Entity.CurrentState == "Filtri" && Entity.DaRicalcolare)
                        mDettagliModificati = new Dictionary<Common.DettagliModificati, Common.RigaDocumentoMorphingResult>();
                    break;
                case "LastPhase":
                    // The criteria list is built before the base class runs LastPhase, since that
                    // jump skips the intermediate phases.
                    if (Entity.CurrentState == "Filtri")
                        Entity.CreaListaCriteriTrasformazione();
                    break;
            }
            // The base messages are returned unchanged; this override adds none.
            return ret;
        }
        
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            RigaDocumentoOrigine rigadoc = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
            switch (action)
            {
                case "Clean":
                    break;
                case "CMStampaDocumento":
                    // Only the row selected in the positive-outcome grid is printed; with none
                    // selected the command does nothing.
                    if (EsitoResult.PositiveControlDescriptor.CurrentItem != null)
                    {
                        var dr = (TestaEsitoPositivo)EsitoResult.PositiveControlDescriptor.CurrentItem;
                        StampaDocumentoEsito(dr.IdDocumento, dr.NumeroDocumento, dr.DataDocumento);
                    }
                    break;
                case "CMVisualizzaTesteDocumento":
                    if (rigadoc != null)
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, rigadoc.IdDocumento);
                    break;
                case "CMStampaPickingList":
                    StampaPrelievoMateriali();
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // The index is used only when a simulation header is current; otherwise the whole
            // first switch is skipped.
            int IdDocRelationInfo = 0;
            if (TesteSimulazione.CurrentItem != null)
            {
                // Same 1-based to 0-based conversion as in OnAfterAction.
                IdDocRelationInfo = ((TestaSimulazioneDocumentoFatturazioneOrdini)((TestaSimulazioneDocumentoFatturazioneOrdini)TesteSimulazione.CurrentItem)).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    case "ImballaggioAutomatico":
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[IdDocRelationInfo].ImballaggioAutomatico;
                        break;
                    case "DataDocumentoInput":
                        Entity.DatiModificabili[IdDocRelationInfo].DataDocumento = Entity.DataDocumentoInput;
                        break;
                    case "DataRegistrazioneInput":
                        Entity.DatiModificabili[IdDocRelationInfo].DataRegistrazione = Entity.DataRegistrazioneInput;
                        // Clearing the flag here means the next ProprietaInput change is treated
                        // as a user edit and recomputes the numbering class.
                        mLeggiDatiModificabili = false;
                        break;
                    case "ClasseNumerazioneInput":
                        Entity.DatiModificabili[IdDocRelationInfo].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        break;
                    case "ProprietaInput":
                        // The flag is true only when LeggiDatiTrasporto has just loaded a
                        // different property; e.g. input "B", loaded "A": the change keeps the
                        // loaded numbering class, and a later user change recomputes it from the
                        // property.
                        if (!mLeggiDatiModificabili)
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
                        mLeggiDatiModificabili = false;
                        Entity.DatiModificabili[IdDocRelationInfo].Proprieta = Entity.ProprietaInput;
                        break;
                    case "TotaleNumeroColliInput":
                        Entity.DatiModificabili[IdDocRelationInfo].TotaleNumeroColli = Entity.TotaleNumeroColliInput;
                        break;
                    case "TotalePesoNettoInput":
                        Entity.DatiModificabili[IdDocRelationInfo].TotalePesoNetto = Entity.TotalePesoNettoInput;
                        break;
                    case "TotalePesoLordoInput":
                        Entity.DatiModificabili[IdDocRelationInfo].TotalePesoLordo = Entity.TotalePesoLordoInput;
                        break;
                    case "TotaleCubaggioInput":
                        Entity.DatiModificabili[IdDocRelationInfo].TotaleCubaggio = Entity.TotaleCubaggioInput;
                        break;
                    case "CalcoloImballaggioAutomaticoInput":
                        Entity.DatiModificabili[IdDocRelationInfo].ImballaggioAutomatico = Entity.CalcoloImballaggioAutomaticoInput;
                        // Automatic packaging locks the shipping totals, and turning it off
                        // unlocks them.
                        TotaliSpedizione.IsReadOnly = Entity.CalcoloImballaggioAutomaticoInput;
                        break;
                }
            }
            switch (e.Property)
            {
                case "CriterioTrasformazione":
                    // A positive criterion clears the billing type and unlocks the prepaid combo;
                    // zero or less resets the combo to its default and locks it.
                    if ( Entity.CriterioTrasformazione > 0 )
                    {
                        Entity.TipologiaFatturazione = string.Empty;
                        TipoDocumentoPrepagati.IsReadOnly = false;
                        TipoDocumentoPrepagati.HiddenValues.Remove( 1 );
                        TipoDocumentoPrepagati.HiddenValues.Remove( 3 );
                    }
                    else
                    {
                        Entity.TipoDocumentoPrepagati = default(Pellarex.Enum.TipoOrdinePrepagati);
                        TipoDocumentoPrepagati.IsReadOnly = true;
                    }
                    break;
                case "UsaQuantitaRichiesta":
                    // When requested quantities are used, the available-articles option is locked,
                    // and the selection must be recalculated.
                    ConsideraArticoliDisponibili.IsReadOnly = Entity.UsaQuantitaRichiesta;
                    Entity.DaRicalcolare = true;
                    break;
                
                case "RegistraDocumento":
                    // Document operations are recomputed for the new value and written back to the
                    // entity before the read-only states are refreshed from them.
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), Pellarex.Enum.TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;

                #region Filtri
                case "DataPresuntaConsegnaDa":
                case "ConsideraNoteDocumento":
                case "CategoriaProvvigioni":
                case "DataPresuntaConsegnaA":
                case "CategoriaMerceologica":
                case "ClasseOrdine":
                case "StatoOrdine":
                case "Descrizione":
                case "Ordinamento":
                case "Priorita":
                case "Famiglia":
                case "ArticoloDa":
                case "ArticoloA":
                case "CategoriaStatistica":
                case "CategoriaValorizzazione":
                case "Reparto":
                case "Modello":
                case "Classe":
                case "Natura":
                case "Marca":
                    // Any filter change sets DaRicalcolare, which OnBeforeAction checks when
                    // leaving "Filtri".
                    Entity.DaRicalcolare = true;
                    break;
                    #endregion
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                case "QuantitaEvadibile":
                    RigaDocumentoOrigine item = e.CurrentItem as Common.RigaDocumentoOrigine;
                    // The non-fulfillable part is requested minus fulfillable: 10 requested and 4
                    // entered gives 6; any non-zero entry selects the row and 0 deselects it.
                    item.QuantitaNonEvadibile = item.QuantitaRichiesta - item.QuantitaEvadibile;
                    if (item.QuantitaEvadibile != 0)
                        item.IsSelected = Pellarex.EstroAF.TempTableColumnIsSelected.Selected;
                    else item.IsSelected = Pellarex.EstroAF.TempTableColumnIsSelected.Unselected;
                    break;
                case "NumeroColli":
                case "PesoNetto":
                case "PesoLordo":
                case "Cubaggio":
                    RigaSimulazioneDocumentoFatturazioneOrdini Modificato = e.CurrentItem as RigaSimulazioneDocumentoFatturazioneOrdini;
                    // The old value is passed with the property name, so the entity can update the
                    // totals for this one changed field.
                    Entity.CalcolaTotaleImballaggio(Modificato, e.Property, e.OldValue);
                    break;
            }
        }
        #endregion

        protected override bool CheckFiltri()
        {
            // The base result is kept when true; when false, the order is accepted anyway if at
            // least one of this class's own filters is set.
            bool ret = base.CheckFiltri();
            if (ret == false)
            {
                // Unset means MinValue dates, zero priority and state, and blank text;
                // ConsideraNoteDocumento and Ordinamento are not checked, so they alone do not
                // count as a filter.
                if ((Entity.DataPresuntaConsegnaDa == DateTime.MinValue) &&
                (Entity.DataPresuntaConsegnaA == DateTime.MinValue) &&
                (Entity.Priorita == 0) &&
                (string.IsNullOrWhiteSpace(Entity.ClasseOrdine)) &&
                (Entity.StatoOrdine == 0) && (string.IsNullOrWhiteSpace(Entity.ArticoloDa)) && (string.IsNullOrWhiteSpace(Entity.ArticoloA)) &&
                (string.IsNullOrWhiteSpace(Entity.Descrizione)) &&
                (string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica)) &&
                (string.IsNullOrWhiteSpace(Entity.CategoriaStatistica)) &&
                (string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni)) &&
                (string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione)) &&
                (string.IsNullOrWhiteSpace(Entity.Reparto)) &&
                (string.IsNullOrWhiteSpace(Entity.Famiglia)) &&
                (string.IsNullOrWhiteSpace(Entity.Classe)) &&
                (string.IsNullOrWhiteSpace(Entity.Natura)) &&
                (string.IsNullOrWhiteSpace(Entity.Marca)) &&
                (string.IsNullOrWhiteSpace(Entity.Modello)))
                    ret = false;
                else
                    ret = true;
            }
            return ret;
        }

        protected override Pellarex.Operativi.FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati)
        {
            var fincato = base.SetFincatoSpecializzatoElenco<T>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;
            // The list print copies only the transport sheet option; Accompagnatoria is decided by
            // the caller.
            fincato.StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;
            return fincato;
        }

        protected override Pellarex.Operativi.FincatoDocumentoOperativoEntity SetFincatoSpecializzato<T>(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            var fincato = base.SetFincatoSpecializzato<T>(idDocumento, numeroDocumento, dataDocumento) as FincatoFatturaEmessaEntity;
            fincato.StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;
            // Unlike the list variant, a single document print always marks the form as
            // accompanying.
            fincato.Accompagnatoria = true;
            return fincato;
        }

        protected override string ComponiDescrizione()
        {
            return "Fatturazione Ordini";
        }

        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            // The `as` casts give null if the base returns another form type, and the property
            // writes below would then throw.
            Pellarex.Operativi.FincatoDocumentoOperativoEntity entity = null;
            // This calls this class's override, so the transport sheet option is applied here.
            // Accompagnatoria is set only for an issued
            // invoice.
            entity = SetFincatoSpecializzatoElenco<FincatoFatturaEmessaEntity>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;
            if (Entity.TipoDocumentoDestinazione == Pellarex.Enum.TipologiaDocumento.FatturaEmessa)
                ((FincatoDocumentoOperativoEntity)entity).Accompagnatoria = true;
            // Sent straight to printing through mReportView rather than shown for preview.
            this.ClientCommand.ShowReport(mReportView, entity, null, null, PrintAction.Print);
        }
        private void StampaPrelievoMateriali()
        {
            PickingListReportParamEntity paramEntity = new PickingListReportParamEntity();
            // The same rows go both into the request parameters used to build the report and onto
            // the returned entity, together with the display options.
            paramEntity.RigheDettagli = Entity.TabellaDettagliMovimentazione;
            paramEntity.RigheDocumenti = Entity.DocumentMorphingDocumenti;

            PickingListReportEntity entity = null;
            entity = (PickingListReportEntity)mServerCommand.GetEntity<PickingListReportEntity>("RptPickingList", paramEntity);
            entity.MostraTotali = false;
            entity.RigheDocumenti = Entity.DocumentMorphingDocumenti;
            entity.RigheDettagli = Entity.TabellaDettagliMovimentazione;
            // Only selected rows are shown and totals are hidden.
            entity.VisualizzaSoloSelezionati = true;
            this.ClientCommand.ShowReport("RptPickingList", entity, null, null);
        }
        private void StampaDocumentoEsito(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            Pellarex.Operativi.FincatoDocumentoOperativoEntity entity = null;
            // Uses this class's SetFincatoSpecializzato override, so the transport option and
            // accompanying flag are set.
            entity = SetFincatoSpecializzato<FincatoFatturaEmessaEntity>(idDocumento, numeroDocumento, dataDocumento);
            this.ClientCommand.ShowReport(mReportView, entity, null, null, PrintAction.Print);
        }

        private void LeggiDatiTrasporto(int index)
        {
            // With no editable data loaded the input fields keep their current values.
            if (Entity.DatiModificabili != null)
            {
                // Computed before ProprietaInput is overwritten; null and empty count as equal, so
                // a null-to-empty load does not set the flag.
                mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.DataRegistrazioneInput = Entity.DatiModificabili[index].DataRegistrazione;
                Entity.TotaleNumeroColliInput = Entity.DatiModificabili[index].TotaleNumeroColli;
                Entity.TotalePesoNettoInput = Entity.DatiModificabili[index].TotalePesoNetto;
                Entity.TotalePesoLordoInput = Entity.DatiModificabili[index].TotalePesoLordo;
                Entity.TotaleCubaggioInput=Entity.DatiModificabili[index].TotaleCubaggio;
                Entity.CalcoloImballaggioAutomaticoInput = Entity.DatiModificabili[index].ImballaggioAutomatico;
            }
        }

        #region Browster Filters
        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            // The names in the pattern match the names of the added parameters: only criteria
            // whose destination is FatturaEmessa and whose Accompagnatoria property is false are
            // listed.
            arg.Filters.ForceWherePattern = "(DocumentoOrigine AND FatturaEmessa AND Accompagnatoria)";
            arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Pellarex.Enum.TipologiaDocumento.FatturaEmessa));
            arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "ATTProprieta", DataType.Boolean, Operator.Equal, false));
        }

        private void IndirizzoSpedizione_BrowserFilter(BrowserFilterArg arg)
        {
            // Only shipping addresses are offered, and when a simulation customer is known they
            // are limited to that customer; 0 means no customer filter.
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoIndirizzo.SpedizioneMerce));
            if (Entity.IdAnagraficaSimulazione != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagraficaSimulazione));
            }
        }

        private void TipologieFatturazione_BrowserFilter(BrowserFilterArg arg)
        {
            // OR pattern: billing types whose document is either FatturaEmessa or DDTEmesso are
            // listed.
            arg.Filters.ForceWherePattern = "(TipologiaDocumentoFatturazione1 OR TipologiaDocumentoFatturazione2)";
            arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, Pellarex.Enum.TipologiaDocumento.FatturaEmessa));
            arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, Pellarex.Enum.TipologiaDocumento.DDTEmesso));
        }
        #endregion

        #region Standard View Events
        protected override void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // A null position is ignored entirely, including the base handler.
            if (arg.CurrentItem != null)
            {
                base.TesteSimulazione_CurrentPositionChanged(arg);
                TestaSimulazioneDocumentoFatturazioneOrdini item = arg.CurrentItem as TestaSimulazioneDocumentoFatturazioneOrdini;
                int IdDocRelationInfo = item.IdDocRelationInfo - 1;
                // Resetting to 0 first makes the next assignment a change from 0 even when the new
                // header has the same customer.
                Entity.IdAnagraficaSimulazione = 0;
                Entity.IdAnagraficaSimulazione = item.IdAnagrafica;
                // Loads the new header's editable entry, so the input fields always show the
                // header in focus.
                LeggiDatiTrasporto(IdDocRelationInfo);
            }
        }
        #endregion

        #region Standard Methods Events
        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // In the selection grid only the fulfillable quantity, the selection flag and the
            // forced line closing can be edited.
            if (arg.Property != "QuantitaEvadibile" && arg.Property != "IsSelected" && arg.Property != "ForzaChiusuraRiga")
                arg.CancelMessage = new TextItem("Campo non editabile");
        }

        protected override void RigheSimulazione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Simulation rows can be edited only while automatic packaging is on, which is the
            // opposite of the shipping totals, locked in that case.
            if (!Entity.CalcoloImballaggioAutomaticoInput)
                arg.CancelMessage = new TextItem("Campo non editabile");
        }
        #endregion
    }
}
