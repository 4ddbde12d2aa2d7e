/*
 * Runs a multi-step wizard that turns the selected rows into up to three chained destination
 * documents, each chosen by a transformation criterion whose destination type is
 * RichiestaDiOffertaFornitore, OrdineAFornitore or OrdineLavorazione. OnInit wires lookups,
 * filters and grid handlers. OnDataChanged then keeps the chain consistent: setting the first
 * criterion unlocks the second, a valid second unlocks the third, clearing one resets those after
 * it, and most filter or option changes set DaRicalcolare. On reaching Simulazione, the
 * per-document editable data is deserialized into DatiModificabili and mirrored to and from the
 * input fields of the selected simulated head, at index IdDocRelationInfo - 1. On reaching Esito,
 * the generated documents are previewed as reports grouped by destination type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Specialises DocumentMorphingManager for the reorder wizard. Members ending in 2 and 3 serve
    /// the second and third chained transformation. Their read-only state, lookup views and
    /// defaults are driven by the CriterioTrasformazione2 and CriterioTrasformazione3 branches of
    /// OnDataChanged. The first transformation uses members that this class does not declare.
    /// </summary>
    public class RiordinoArticoliDaRDAManager : DocumentMorphingManager
    {
        /// <summary>
        /// Lookup descriptors for the destination property and numbering classes of the second and
        /// third document. ImpostaViewNameDestinazione2/3 repoint their views whenever the
        /// destination type changes, and ImpostaReadOnlyValue2/3 lock or unlock the property
        /// lookups.
        /// </summary>
        public CodeControlDescriptor ProprietaDestinazione2 { get; protected set; }
        public CodeControlDescriptor ClasseNumerazione2 { get; protected set; }
        public CodeControlDescriptor ClasseNumerazioneDefault2 { get; protected set; }
        public CodeControlDescriptor ProprietaDestinazione3 { get; protected set; }
        public CodeControlDescriptor ClasseNumerazione3 { get; protected set; }
        public CodeControlDescriptor ClasseNumerazioneDefault3 { get; protected set; }
        /// <summary>
        /// Article lookup; its view is fixed to AnagraficaArticoliServizi in OnInit.
        /// </summary>
        public CodeControlDescriptor Articoli { get; protected set; }
        /// <summary>
        /// Date used together with ConsideraPresuntoDisponibile. It is editable only while that
        /// flag is true, and OnDataLoaded locks it again after every load.
        /// </summary>
        public ControlDescriptor DataPresuntoDisponibile { get; protected set; }
        /// <summary>
        /// Supplier-type combo. AzzeraTipoFornitore locks it, and it is unlocked again when
        /// ReperisciFornitoriDaProdottiFornitori is turned off.
        /// </summary>
        public ComboControlDescriptor TipoFornitoreAcquisto { get; protected set; }
        /// <summary>
        /// Supplier lookup inside the selection grid. ImpostaViewNameFornitore switches its view
        /// between AnagraficaFornitori and AnagraficaTerzisti according to the current row's
        /// Provenienza.
        /// </summary>
        public CodeControlDescriptor RigheSelezione_RagioneSociale { get; protected set; }
        /// <summary>
        /// Operation flags of the second document. ImpostaReadOnlyValue2 unlocks them as a block
        /// when CriterioTrasformazione2 is set, then relocks the ones listed in
        /// OperazioniDocumenti2.ReadOnlyValues.
        /// </summary>
        public ControlDescriptor GeneraDocumento2 { get; protected set; }
        public ControlDescriptor NumeraDocumento2 { get; protected set; }
        public ControlDescriptor RegistraDocumento2 { get; protected set; }
        public ControlDescriptor StampaDocumento2 { get; protected set; }
        public ControlDescriptor StampaSchedaTrasporto2 { get; protected set; }
        public ControlDescriptor WarningBloccanti2 { get; protected set; }
        /// <summary>
        /// Same flags for the third document, handled by ImpostaReadOnlyValue3.
        /// </summary>
        public ControlDescriptor GeneraDocumento3 { get; protected set; }
        public ControlDescriptor NumeraDocumento3 { get; protected set; }
        public ControlDescriptor RegistraDocumento3 { get; protected set; }
        public ControlDescriptor StampaDocumento3 { get; protected set; }
        public ControlDescriptor StampaSchedaTrasporto3 { get; protected set; }
        public ControlDescriptor WarningBloccanti3 { get; protected set; }
        /// <summary>
        /// Criterion lookups for the second and third document. They start read-only in OnInit and
        /// are unlocked step by step, only after the previous criterion in the chain is set.
        /// </summary>
        public CodeControlDescriptor CriterioTrasformazione2 { get; protected set; }
        public CodeControlDescriptor CriterioTrasformazione3 { get; protected set; }
        /// <summary>
        /// Combo columns of the selection grid whose HiddenValues are rebuilt on every row change,
        /// so that a row only offers the choices allowed by its provenance.
        /// </summary>
        public ComboControlDescriptor RigheSelezione_TipoProvenienza { get; protected set; }
        public ComboControlDescriptor RigheSelezione_TipoDocumento { get; protected set; }
        public ControlDescriptor ReperisciFornitoriDaProdottiFornitori { get; protected set; }
        /// <summary>
        /// Inputs bound to the simulated head currently selected in TesteSimulazione. Their view
        /// names follow that head's document type, and their values are copied into
        /// DatiModificabili.
        /// </summary>
        public CodeControlDescriptor ProprietaDestinazioneInput { get; protected set; }
        public CodeControlDescriptor ClasseNumerazioneInput { get; protected set; }


        /// <summary>
        /// Purchase properties of Entity.ProprietaOrigine. They are loaded when the first criterion
        /// is set, and reloaded only if still null when ReperisciFornitoriDaProdottiFornitori is
        /// turned off.
        /// </summary>
        private ProprietaDocumentoOperativo mProprietaDocumento;
        /// <summary>
        /// Origin-side properties loaded when the second criterion is applied. The branch that
        /// clears that criterion resets them to null.
        /// </summary>
        private ProprietaDocumentoOperativo mProprietaDocumento2;
        /// <summary>
        /// Destination-side properties of the second document. The numbering class
        /// ClasseNumerazioneDestinazione2 is derived from them.
        /// </summary>
        private ProprietaDocumentoOperativo mProprietaDocumentoDestinazione2;
        /// <summary>
        /// Origin properties for the third document. They are read from ProprietaOrigine3 rather
        /// than ProprietaOrigine.
        /// </summary>
        private ProprietaDocumentoOperativo mProprietaDocumento3;
        private ProprietaDocumentoOperativo mProprietaDocumentoDestinazione3;

        public RiordinoArticoliDaRDAManager() : base()
        {
        }

        /// <summary>
        /// Typed view of mEntity. It is null if the loaded entity is not a
        /// RiordinoArticoliDaRDAEntity.
        /// </summary>
        public new RiordinoArticoliDaRDAEntity Entity
        {
            get { return mEntity as RiordinoArticoliDaRDAEntity; }
        }

        /// <summary>
        /// Runs the base initialisation first, then wires grid events and lookups. Every later
        /// lookup goes through mServerCommand, so it must exist before any data-change handler
        /// runs.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The command is created here because later lookups use its AlbeTor.
            mServerCommand = CreateCommand<WizardCommand>();

            // Edits on the selection grid are screened by RigheSelezione_BeforeDataEdit, and new
            // rows can never be added by hand.
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;
            RigheSelezione.AllowAddNew = false;

            Articoli.ViewName = "AnagraficaArticoliServizi";

            RigheSelezione_RagioneSociale.ViewName = "AnagraficaFornitori";
            // When supplier validity dates are managed, the supplier lookup shows only suppliers
            // still valid on the application date.
            RigheSelezione_RagioneSociale.BrowserFilter = RigheOrdini_RagioneSociale_BrowserFilter;

            // Each row change refreshes the supplier view and the hidden values of both combo
            // columns for that row.
            RigheSelezione.CurrentPositionChanged = RigheSelezione_CurrentPositionChanged;

            // The second criterion's browser excludes the destination type already chosen by the
            // first one. It stays read-only until CriterioTrasformazione is set.
            CriterioTrasformazione2.BrowserFilter = CriterioTrasformazione2_BrowserFilter;
            CriterioTrasformazione2.ViewName = "CriteriTrasformazione";
            CriterioTrasformazione2.IsReadOnly = true;

            // The third criterion's browser excludes both earlier destination types.
            CriterioTrasformazione3.BrowserFilter = CriterioTrasformazione3_BrowserFilter;
            CriterioTrasformazione3.ViewName = "CriteriTrasformazione";
            CriterioTrasformazione3.IsReadOnly = true;

            // Numbering classes offered for the simulated head are limited to the year of its
            // registration date.
            ClasseNumerazioneInput.BrowserFilter = ClasseNumerazioneInput_BrowserFilter;
        }

        /// <summary>
        /// After a load, the lookup views and read-only flags are realigned with the criteria
        /// already stored in the entity.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // In the Filtri state the views of the second and third destination are not set.
            // OnAfterAction sets them on entering Impostazioni.
            if (Entity.CurrentState != "Filtri")
            {
                ImpostaViewNameDestinazione2();
                ImpostaViewNameDestinazione3();
            }

            ImpostaReadOnlyValue2();
            ImpostaReadOnlyValue3();

            // Repeated after the base load, which may have changed these flags. The date is locked
            // regardless of ConsideraPresuntoDisponibile until that flag changes.
            RigheSelezione.AllowAddNew = false;
            DataPresuntoDisponibile.IsReadOnly = true;
        }

        /// <summary>
        /// Decides whether a wizard action is enabled. The current grid row is read once for the
        /// row-dependent commands.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaDocumentoOrigine riga = (RigheSelezione.CurrentItem as RigaDocumentoOrigine);
            switch (action)
            {
                // Jumping to the last phase needs the base permission and is never allowed while
                // in the Impostazioni state.
                case "LastPhase":
                    if (base.OnAllowAction(action))
                    {
                        return Entity.CurrentState != "Impostazioni";
                    }
                    return false;
                // Movement details need a current row that manages details/locations or variants.
                // When that holds, the method returns true without asking the base.
                case "CMDettagliMovimentazione":
                    if (riga == null || (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti))
                        return false;
                    break;
                default:
                    return base.OnAllowAction(action);
            }
            return true;
        }

        /// <summary>
        /// The base handles its actions first; the cases below add this wizard's commands.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaDocumentoOrigine riga = (RigheSelezione.CurrentItem as RigaDocumentoOrigine);
            switch (action)
            {
                // Prints the document selected in the positive-outcome list, if any, through
                // StampaDocumentoEsito.
                case "CMStampaDocumento":
                    if (EsitoResult.PositiveControlDescriptor.CurrentItem != null)
                    {
                        TestaEsitoPositivo testaEsito = (TestaEsitoPositivo)EsitoResult.PositiveControlDescriptor.CurrentItem;
                        StampaDocumentoEsito(testaEsito.IdDocumento, testaEsito.NumeroDocumento, testaEsito.DataDocumento, testaEsito.TipoDocumento);
                    }
                break;
                // Opens the origin document of the current row, typed by the entity's origin
                // document type.
                case "CMVisualizzaTesteDocumento":
                    if (riga != null)
                    {
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, riga.IdDocumento);
                    }
                    break;
                // Opens the supplier-products card for the article of the current row.
                case "CMProdottiFornitori":
                    ClientCommand.ShowActiveCard("ProdottiFornitori", riga.Articolo);
                break;
            }
        }

        /// <summary>
        /// Reacts to a changed destination type on a row of the DocumentMorphingDocumenti grid.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "DocumentMorphingDocumenti")
            {
                RigaDocumentoRiordinoArticoliDaRDASimulazione riga = e.CurrentItem as RigaDocumentoRiordinoArticoliDaRDASimulazione;
                // Only real switches count: a change from or to Nessuno is ignored. The supplier
                // is cleared only when the switch crosses OrdineLavorazione. For example,
                // OrdineAFornitore to RichiestaDiOffertaFornitore keeps the supplier, while
                // OrdineAFornitore to OrdineLavorazione or back clears it.
                if (e.Property == nameof(RigaDocumentoRiordinoArticoliDaRDASimulazione.TipoDocumentoDestinazione) && riga.TipoDocumentoDestinazione != TipologiaDocumento.Nessuno && (TipologiaDocumento)e.OldValue != TipologiaDocumento.Nessuno)
                {
                    if ((((TipologiaDocumento)e.OldValue == TipologiaDocumento.OrdineLavorazione) && (riga.TipoDocumentoDestinazione != TipologiaDocumento.OrdineLavorazione))
                        || ((TipologiaDocumento)e.OldValue != TipologiaDocumento.OrdineLavorazione && (riga.TipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)))
                    {
                        // The supplier id and name are cleared together, and the supplier lookup
                        // view is reset from the row's Provenienza.
                        riga.IdAnagraficaFornitore = 0;
                        riga.RagioneSocialeFornitore = string.Empty;
                        ImpostaViewNameFornitore(riga);
                    }
                }
            }           
        }

        /// <summary>
        /// Central change handler. The first block mirrors edits of the simulated-head inputs into
        /// DatiModificabili. The second switch maintains the criterion chain and the recalculation
        /// flag.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // index stays 0 when no simulated head is selected, but then the first block is
            // skipped entirely.
            int index = 0;
            if (TesteSimulazione.CurrentItem != null)
            {
                // IdDocRelationInfo is 1-based, so head 1 maps to DatiModificabili[0] and head 3
                // to DatiModificabili[2].
                index = (TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoRiordino).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    // Each input case writes the value into the stored data of the selected head
                    // and clears mLeggiDatiModificabili. LeggiDatiTrasporto sets that flag to true
                    // only while it loads the inputs.
                    case nameof(Entity.DataDocumentoInput):
                        Entity.DatiModificabili[index].DataDocumento = Entity.DataDocumentoInput;
                        mLeggiDatiModificabili = false;
                        break;
                    case nameof(Entity.DataRegistrazioneInput):
                        Entity.DatiModificabili[index].DataRegistrazione = Entity.DataRegistrazioneInput;
                        mLeggiDatiModificabili = false;
                        break;
                    case nameof(Entity.DataPresuntaConsegnaRichiestaInput):
                        Entity.DatiModificabili[index].DataPresuntaConsegnaRichiesta = Entity.DataPresuntaConsegnaRichiestaInput;
                        mLeggiDatiModificabili = false;
                        break;
                    case nameof(Entity.DataPresuntaConsegnaConfermataInput):
                        Entity.DatiModificabili[index].DataPresuntaConsegnaConfermata = Entity.DataPresuntaConsegnaConfermataInput;
                        mLeggiDatiModificabili = false;
                        break;
                    // A new property also replaces the numbering class, but only when the property
                    // yields a non-blank class. Otherwise the class already typed or loaded is
                    // kept.
                    case nameof(Entity.ProprietaInput):
                        Entity.DatiModificabili[index].Proprieta = Entity.ProprietaInput;
                        if (!string.IsNullOrWhiteSpace(GetNumerazioneDaProprietaPassivo(Entity.ProprietaInput)))
                        {
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprietaPassivo(Entity.ProprietaInput);
                            Entity.DatiModificabili[index].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        }
                        mLeggiDatiModificabili = false;
                        break;
                    // A class set directly, or through the ProprietaInput case, is stored for the
                    // selected head.
                    case nameof(Entity.ClasseNumerazioneInput):
                        Entity.DatiModificabili[index].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        mLeggiDatiModificabili = false;
                        break;
                }
            }

            // Runs for every change, whether or not a simulated head is selected.
            switch (e.Property)
            {
                // A positive first criterion unlocks the second criterion. A zero or negative one
                // clears the whole chain.
                case nameof(Entity.CriterioTrasformazione):
                    if (Entity.CriterioTrasformazione > 0)
                    {
                        CriterioTrasformazione2.IsReadOnly = false;
                        // The origin purchase properties seed the supplier settings and decide
                        // whether unit values are VAT-inclusive (TipoValoreUnitario.Ivato). With
                        // invalid properties and supplier lookup from supplier products on, the
                        // supplier types are reset instead.
                        mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoAcquisto(mServerCommand.AlbeTor, Entity.ProprietaOrigine);
                        if (mProprietaDocumento.IsValid)
                        {
                            Entity.SetFornitoreAcquisto(mProprietaDocumento);
                            Entity.ValoreUnitarioIvato = mProprietaDocumento.TipoValoreUnitario == TipoValoreUnitario.Ivato;
                        }
                        else if (Entity.ReperisciFornitoriDaProdottiFornitori)
                            AzzeraTipoFornitore();

                    }                  
                    else
                    {
                        // Clearing the first criterion cascades: the second and third criteria are
                        // zeroed, their destination types set to Nessuno, and both lookups locked.
                        CriterioTrasformazione2.IsReadOnly = true;
                        Entity.CriterioTrasformazione2 = 0;
                        Entity.TipoDocumentoDestinazione2 = TipologiaDocumento.Nessuno;
                        CriterioTrasformazione3.IsReadOnly = true;
                        Entity.CriterioTrasformazione3 = 0;
                        Entity.TipoDocumentoDestinazione3 = TipologiaDocumento.Nessuno;

                        // Supplier types are cleared here too when suppliers come from supplier
                        // products.
                        if (Entity.ReperisciFornitoriDaProdottiFornitori)
                            AzzeraTipoFornitore();
                    }
                    break;
                // The second criterion is applied in a fixed order: destination type, lookup
                // views, criterion data, destination properties and numbering class, origin
                // properties, then default operations.
                case nameof(Entity.CriterioTrasformazione2):
                    if (Entity.CriterioTrasformazione2 > 0)
                    {
                        CriteriTrasformazione criteriTrasformazione2 = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione2);
                        // An invalid criterion returns at once. The read-only refresh and
                        // DaRicalcolare below are then skipped, and the fields keep their previous
                        // state.
                        if (criteriTrasformazione2.IsValid)
                        {
                            CriterioTrasformazione3.IsReadOnly = false;

                            // The destination type is set before ImpostaViewNameDestinazione2,
                            // because that method switches on it.
                            Entity.TipoDocumentoDestinazione2 = criteriTrasformazione2.TipoDocumentoDestinazione;
                            ImpostaViewNameDestinazione2();

                            Entity.SetCriteriTraformazione2(criteriTrasformazione2);

                            // The destination properties are looked up by the family of the
                            // destination type and by Entity.ProprietaDestinazione2, read after
                            // SetCriteriTraformazione2 has run.
                            mProprietaDocumentoDestinazione2 = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor,
                                UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione2),
                                Entity.ProprietaDestinazione2);

                            // The default numbering class of the second document comes from its
                            // destination properties.
                            Entity.ClasseNumerazioneDestinazione2 = GetNumerazioneDaProprieta(mProprietaDocumentoDestinazione2);

                            mProprietaDocumento2 = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor,
                               UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine),
                               Entity.ProprietaOrigine);

                            // Default operation flags are built from
                            // ImpostaOperazioniDocumentiParamEntity and stored on the entity.
                            // Generation of the second document is then switched on.
                            OperazioniDocumenti opDocumenti = new OperazioniDocumenti();
                            opDocumenti.SetDefaultOperazioni(this.ImpostaOperazioniDocumentiParamEntity());
                            Entity.OperazioniDocumenti2 = opDocumenti;
                            Entity.SetOperazioniDocumenti2(Entity.OperazioniDocumenti2);
                            Entity.GeneraDocumento2 = true;
                        }
                        else
                            return;
                    }
                    else
                    {
                        // Removing the second criterion also removes the third, since the third
                        // one may be set only after a second.
                        Entity.SetCriteriTraformazione2(null);
                        Entity.TipoDocumentoDestinazione2 = TipologiaDocumento.Nessuno;
                        Entity.GeneraDocumento2 = false;

                        CriterioTrasformazione3.IsReadOnly = true;
                        Entity.CriterioTrasformazione3 = 0;
                        Entity.TipoDocumentoDestinazione3 = TipologiaDocumento.Nessuno;

                        mProprietaDocumentoDestinazione2 = null;
                        mProprietaDocumento2 = null;
                    }
                    // Reapplied after either branch so that the second document's flags match the
                    // criterion just set or cleared.
                    ImpostaReadOnlyValue2();
                    Entity.DaRicalcolare = true;
                    break;
                // Mirrors the second-criterion branch for the third document. There is no further
                // link to clear when it is removed.
                case nameof(Entity.CriterioTrasformazione3):
                    if (Entity.CriterioTrasformazione3 > 0)
                    {
                        CriteriTrasformazione criteriTrasformazione3 = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione3);
                        if (criteriTrasformazione3.IsValid)
                        {
                            Entity.TipoDocumentoDestinazione3 = criteriTrasformazione3.TipoDocumentoDestinazione;
                            ImpostaViewNameDestinazione3();

                            Entity.SetCriteriTraformazione3(criteriTrasformazione3);

                            mProprietaDocumentoDestinazione3 = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor,
                                UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione3),
                                Entity.ProprietaDestinazione3);

                            Entity.ClasseNumerazioneDestinazione3 = GetNumerazioneDaProprieta(mProprietaDocumentoDestinazione3);

                            // Origin properties for the third document are read from
                            // ProprietaOrigine3.
                            mProprietaDocumento3 = AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor,
                                UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine),
                                Entity.ProprietaOrigine3);

                            OperazioniDocumenti opDocumenti = new OperazioniDocumenti();
                            opDocumenti.SetDefaultOperazioni(this.ImpostaOperazioniDocumentiParamEntity());
                            Entity.OperazioniDocumenti3 = opDocumenti;
                            Entity.SetOperazioniDocumenti3(Entity.OperazioniDocumenti3);
                            Entity.GeneraDocumento3 = true;
                        }
                        else
                            return;
                    }
                    else
                    {
                        Entity.SetCriteriTraformazione3(null);
                        Entity.TipoDocumentoDestinazione3 = TipologiaDocumento.Nessuno;
                        Entity.GeneraDocumento3 = false;
                        mProprietaDocumentoDestinazione3 = null;
                        mProprietaDocumento3 = null;
                    }
                    ImpostaReadOnlyValue3();
                    Entity.DaRicalcolare = true;
                    break;
                // The presumed-availability date is editable only while the flag is on, and any
                // change forces a new calculation.
                case nameof(Entity.ConsideraPresuntoDisponibile):
                    DataPresuntoDisponibile.IsReadOnly = !Entity.ConsideraPresuntoDisponibile;
                    Entity.DaRicalcolare = true;
                    break;
                // Recomputes the first document's operation flags from the entity with
                // TipoDataChanged.BaseProperty. The base read-only refresh then applies them to
                // the controls.
                case nameof(Entity.RegistraDocumento):
                    Entity.OperazioniDocumenti.Imposta(this.ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.BaseProperty);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;
                // Turning the option on locks and clears the supplier types. Turning it off
                // unlocks them and restores the supplier settings from the origin purchase
                // properties.
                case nameof(Entity.ReperisciFornitoriDaProdottiFornitori):
                    if (Entity.ReperisciFornitoriDaProdottiFornitori)
                        AzzeraTipoFornitore();
                    else
                    {
                        TipoFornitoreAcquisto.IsReadOnly = false;
                        // mProprietaDocumento is loaded here only if the first-criterion branch
                        // has not loaded it yet.
                        if (mProprietaDocumento == null)
                            mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoAcquisto(mServerCommand.AlbeTor, Entity.ProprietaOrigine);

                        if (mProprietaDocumento.IsValid)
                        {
                            Entity.SetFornitoreAcquisto(mProprietaDocumento);
                            Entity.ValoreUnitarioIvato = mProprietaDocumento.TipoValoreUnitario == TipoValoreUnitario.Ivato;
                        }
                    }
                    Entity.DaRicalcolare = true;
                    break;
                // Changes to supplier-type choices change the simulated result, so DaRicalcolare
                // is set.
                case nameof(Entity.ConsideraFornitoreRigaOrdine):
                case nameof(Entity.TipoFornitore1):
                case nameof(Entity.TipoFornitore2):
                case nameof(Entity.TipoFornitore3):
                    Entity.DaRicalcolare = true;
                    break;
                // Filter and sort options: any change invalidates the current simulation through
                // DaRicalcolare.
                case nameof(Entity.DataPresuntaConsegnaDa):
                case nameof(Entity.ConsideraNoteDocumento):
                case nameof(Entity.CategoriaValorizzazione):
                case nameof(Entity.DataPresuntoDisponibile):
                case nameof(Entity.DataDocumento):
                case nameof(Entity.DataPresuntaConsegnaA):
                case nameof(Entity.CategoriaMerceologica):
                case nameof(Entity.ClasseOrdine):
                case nameof(Entity.StatoOrdine):
                case nameof(Entity.Descrizione):
                case nameof(Entity.Ordinamento):
                case nameof(Entity.Priorita):
                case nameof(Entity.Famiglia):
                case nameof(Entity.ArticoloDa):
                case nameof(Entity.ArticoloA):
                case nameof(Entity.CategoriaStatistica):
                case nameof(Entity.CategoriaProvvigioni):
                case nameof(Entity.ConsideraSottoscorta):
                case nameof(Entity.Reparto):
                case nameof(Entity.Modello):
                case nameof(Entity.Classe):
                case nameof(Entity.Natura):
                case nameof(Entity.Marca):
                    Entity.DaRicalcolare = true;
                    break;
            }
        }

        /// <summary>
        /// Runs after the base has performed the action, so after NextPhase Entity.CurrentState
        /// already names the state just reached.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "NextPhase":
                    switch (Entity.CurrentState)
                    {
                        // Entering Impostazioni points the destination lookups of all three
                        // documents at views matching their current destination types.
                        case "Impostazioni":
                            ImpostaViewNameDestinazione();
                            ImpostaViewNameDestinazione2();
                            ImpostaViewNameDestinazione3();
                            break;
                        // Entering Simulazione first shows any simulation messages, titled by
                        // ComponiDescrizione.
                        case "Simulazione":
                            if (Entity.MessageListSimulazione.Count > 0)
                            {
                                ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), new MessageList(Entity.MessageListSimulazione));
                            }
                            // The editable per-document data is rebuilt from the DataContract
                            // payload DatiCreazioneDocumentoRiordino. The as-cast leaves
                            // DatiModificabili null for any other type, and LeggiDatiTrasporto
                            // then does nothing.
                            Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoRiordino) as List<RiordinoDatiModificabili>;
                            ImpostaViewNameDestinazioneSimulazione(Entity.TipoDocumentoDestinazione);
                            // The inputs start from the first simulated document (index 0).
                            LeggiDatiTrasporto(0);
                            break;
                        // Entering Esito opens print previews only when some document ids were
                        // collected for printing.
                        case "Esito":
                            if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                            {
                                StampaElencoDocumentiEsito(Entity.ElencoIdDocDaStampare);
                            }
                            break;
                    }
                    break;
                // When a saved state is reopened with a non-empty simulation, the inputs are
                // reloaded from the first simulated document.
                case "OpenState":
                    if (Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty)
                    {
                        LeggiDatiTrasporto(0);
                    }
                    break;
            }
        }

        /// <summary>
        /// A row aimed at RichiestaDiOffertaFornitore never allows details and gets a fixed
        /// message. Other rows defer to the base, and a null row yields null.
        /// </summary>
        protected override MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoOrigine riga)
        {
            MessageItem messaggio = null;

            if (riga != null)
            {
                if ((riga as RigaDocumentoRiordinoArticoliDaRDASimulazione).TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
                {
                    messaggio = new MessageItem("Non è possibile inserire i dettagli per una Richiesta di Offerta a Fornitore.");
                }
                else
                {
                    messaggio = base.GetMessaggioAbilitazioneDettagli(riga);
                }
                return messaggio;
            }

            return messaggio;

        }

        /// <summary>
        /// Selecting a positive outcome opens the generated document.
        /// </summary>
        protected override void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // CloseWindow is set to false so the outcome list stays open after the document is
                // shown.
                arg.CloseWindow = false;
                TestaEsitoPositivo esitoPositivo = (TestaEsitoPositivo)arg.CurrentItem;
                VisualizzaDocumento(esitoPositivo.TipoDocumento, esitoPositivo.IdDocumento);
            }
        }

        /// <summary>
        /// The row may be null. ImpostaViewNameFornitore then falls back to AnagraficaFornitori,
        /// and ImpostaTipoDocumento leaves all types visible.
        /// </summary>
        protected void RigheSelezione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaDocumentoRiordinoArticoliDaRDASimulazione riga = arg.CurrentItem as RigaDocumentoRiordinoArticoliDaRDASimulazione;
            ImpostaViewNameFornitore(riga);
            ImpostaTipoDocumento(riga);
            ImpostaTipoProvenienza();
        }

        /// <summary>
        /// The first criterion may only lead to one of the three supported destination types. The
        /// pattern also requires a DocumentoOrigine parameter, which this method does not add; the
        /// base filter is applied first.
        /// </summary>
        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            arg.Filters.ForceWherePattern = "(DocumentoOrigine AND (RichiestaOfferta OR OrdineFornitore OR OrdineLavorazione))";
            arg.Filters.Add(new DataParameter("RichiestaOfferta", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
            arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
            arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
        }

        /// <summary>
        /// Offers the two destination types not used by the first criterion. When the first
        /// destination is none of the three, only the base filter applies.
        /// </summary>
        private void CriterioTrasformazione2_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
            {
                arg.Filters.ForceWherePattern = "(DocumentoOrigine AND (OrdineFornitore OR OrdineLavorazione))";
                arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
                arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
            }
            else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
            {
                arg.Filters.ForceWherePattern = "(DocumentoOrigine AND (RichiestaOfferta OR OrdineLavorazione))";
                arg.Filters.Add(new DataParameter("RichiestaOfferta", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
                arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
            }
            else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
            {
                arg.Filters.ForceWherePattern = "(DocumentoOrigine AND (RichiestaOfferta OR OrdineFornitore))";
                arg.Filters.Add(new DataParameter("RichiestaOfferta", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
                arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
            }
        }

        /// <summary>
        /// Offers the one destination type not used by the first two. For example, a first
        /// destination OrdineAFornitore with a second RichiestaDiOffertaFornitore falls to the else
        /// branch and allows only OrdineLavorazione. No where pattern is forced here.
        /// </summary>
        private void CriterioTrasformazione3_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
            {
                if (Entity.TipoDocumentoDestinazione2 == TipologiaDocumento.OrdineLavorazione)
                {
                    arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
                }
            }
            else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
            {
                if (Entity.TipoDocumentoDestinazione2 == TipologiaDocumento.OrdineLavorazione)
                {
                    arg.Filters.Add(new DataParameter("RichiestaOfferta", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("OrdineLavorazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineLavorazione));
                }
            }
            else if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
            {
                if (Entity.TipoDocumentoDestinazione2 == TipologiaDocumento.OrdineAFornitore)
                {
                    arg.Filters.Add(new DataParameter("RichiestaOfferta", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.RichiestaDiOffertaFornitore));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineAFornitore));
                }
            }
        }

        /// <summary>
        /// Without a registration date no year filter is added, and all numbering classes are
        /// listed.
        /// </summary>
        private void ClasseNumerazioneInput_BrowserFilter(BrowserFilterArg arg)
        {
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneInput))
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazioneInput.Year));
        }

        /// <summary>
        /// Only quantity, supplier name, selection and destination type can be edited on a row; any
        /// other property is refused with a message.
        /// </summary>
        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (arg.Property != nameof(RigaDocumentoRiordinoArticoliDaRDASimulazione.QuantitaEvadibile) && arg.Property != nameof(RigaDocumentoRiordinoArticoliDaRDASimulazione.RagioneSocialeFornitore) && arg.Property != nameof(RigaDocumentoRiordinoArticoliDaRDASimulazione.IsSelected) && arg.Property != nameof(RigaDocumentoRiordinoArticoliDaRDASimulazione.TipoDocumentoDestinazione))
            {
                arg.CancelMessage = new TextItem("Campo non editabile");
                return;
            }

            RigaDocumentoRiordinoArticoliDaRDASimulazione riga = RigheSelezione.CurrentItem as RigaDocumentoRiordinoArticoliDaRDASimulazione;
            // The quantity is also locked on rows whose destination is
            // RichiestaDiOffertaFornitore.
            if (arg.Property == nameof(RigaDocumentoRiordinoArticoliDaRDASimulazione.QuantitaEvadibile) && riga.TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
                arg.CancelMessage = new TextItem("Campo non editabile");
        }

        /// <summary>
        /// With validity dates enabled, a supplier is listed when its end date is on or after the
        /// application date, or when it has no end date; the pattern ORs the two conditions.
        /// </summary>
        private void RigheOrdini_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }
        }


        /// <summary>
        /// Selecting a simulated head reloads the inputs for that head. A null selection is ignored
        /// entirely, including the base handler.
        /// </summary>
        protected override void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            if (arg.CurrentItem != null)
            {
                base.TesteSimulazione_CurrentPositionChanged(arg);
                TestaSimulazioneDocumentoRiordino testaSimulazioneSelezionata = arg.CurrentItem as TestaSimulazioneDocumentoRiordino;
                // The class is cleared through RunWithoutNotification, so the blank value is not
                // handled as a user edit of the class. It is set before the view change and the
                // reload.
                RunWithoutNotification(() => Entity.ClasseNumerazioneInput = string.Empty);
                ImpostaViewNameDestinazioneSimulazione(testaSimulazioneSelezionata.TipoDocumento);
                // Same 1-based to 0-based mapping as in OnDataChanged.
                int index = testaSimulazioneSelezionata.IdDocRelationInfo - 1;
                LeggiDatiTrasporto(index);
            }
        }

        /// <summary>
        /// Title used for the simulation message list.
        /// </summary>
        protected override string ComponiDescrizione()
        {
            return "Riordino Articoli";
        }
        /// <summary>
        /// Builds the report entity for a set of generated documents, using the report name of the
        /// given type and a list of ids. Only the three supported types get an entity.
        /// </summary>
        private FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco(string elencoIdDocGenerati, TipologiaDocumento tipoDocumento)
        {
            FincatoDocumentoOperativoEntity fincatoEntity = null;
            if (tipoDocumento == TipologiaDocumento.OrdineAFornitore)
            {
                fincatoEntity = mServerCommand.GetEntity<FincatoOrdineAFornitoreEntity>(GetRptName(tipoDocumento));
            }
            else if (tipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
            {
                fincatoEntity = mServerCommand.GetEntity<FincatoRichiestaDiOffertaEntity>(GetRptName(tipoDocumento));
            }
            else if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                fincatoEntity = mServerCommand.GetEntity<FincatoOrdineDiLavorazioneEntity>(GetRptName(tipoDocumento));
            }
            fincatoEntity.ElencoIdDocumento = elencoIdDocGenerati;
            return fincatoEntity;
        }

        /// <summary>
        /// For each transformation criterion, gathers the documents to print with that criterion's
        /// destination type. It then opens one preview report containing all of them.
        /// </summary>
        private void StampaElencoDocumentiEsito(List<ElencoDocumentiDaStampare> elencoDocumentiDaStampare)
        {
            foreach (var criterio in Entity.CriteriTrasformazioneInfoList)
            {
                if (criterio.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
                {
                    // The documents are taken from Entity.ElencoIdDocDaStampare and filtered by
                    // type. GeneraElencoIdDocDaStampare turns them into the id list the report
                    // entity expects.
                    List<ElencoDocumentiDaStampare> listaDocumenti = Entity.ElencoIdDocDaStampare.Where(a => a.TipoDocumento == TipologiaDocumento.OrdineAFornitore).ToList();
                    if (listaDocumenti != null && listaDocumenti.Count > 0)
                    {
                        FincatoOrdineAFornitoreEntity fincatoEntity = SetFincatoSpecializzatoElenco(Entity.GeneraElencoIdDocDaStampare(listaDocumenti), criterio.TipoDocumentoDestinazione) as FincatoOrdineAFornitoreEntity;
                        ClientCommand.ShowReport(GetRptName(criterio.TipoDocumentoDestinazione), fincatoEntity, null, null, PrintAction.Preview);
                    }
                }
                else if (criterio.TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
                {
                    List<ElencoDocumentiDaStampare> listaDocumenti = Entity.ElencoIdDocDaStampare.Where(a => a.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore).ToList();
                    if (listaDocumenti != null && listaDocumenti.Count > 0)
                    {
                        FincatoRichiestaDiOffertaEntity fincatoEntity = SetFincatoSpecializzatoElenco(Entity.GeneraElencoIdDocDaStampare(listaDocumenti), criterio.TipoDocumentoDestinazione) as FincatoRichiestaDiOffertaEntity;
                        ClientCommand.ShowReport(GetRptName(criterio.TipoDocumentoDestinazione), fincatoEntity, null, null, PrintAction.Preview);
                    }
                }
                else if (criterio.TipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
                {
                    List<ElencoDocumentiDaStampare> listaDocumenti = Entity.ElencoIdDocDaStampare.Where(a => a.TipoDocumento == TipologiaDocumento.OrdineLavorazione).ToList();
                    if (listaDocumenti!=null && listaDocumenti.Count > 0)
                    {
                        FincatoOrdineDiLavorazioneEntity fincatoEntity = SetFincatoSpecializzatoElenco(Entity.GeneraElencoIdDocDaStampare(listaDocumenti), criterio.TipoDocumentoDestinazione) as FincatoOrdineDiLavorazioneEntity;
                        ClientCommand.ShowReport(GetRptName(criterio.TipoDocumentoDestinazione), fincatoEntity, null, null, PrintAction.Preview);
                    }
                }

            }
        }
        /// <summary>
        /// Prints one generated document. The report entity type is picked from the document type,
        /// and SetFincatoSpecializzato fills it with id, number and date.
        /// </summary>
        private void StampaDocumentoEsito(int idDocumento, string numeroDocumento, DateTime dataDocumento, TipologiaDocumento tipoDocumento)
        {
            FincatoDocumentoOperativoEntity fincatoEntity = null;
            if (tipoDocumento == TipologiaDocumento.OrdineAFornitore)
            {
                fincatoEntity = this.SetFincatoSpecializzato<FincatoOrdineAFornitoreEntity>(idDocumento, numeroDocumento, dataDocumento);
            }
            else if (tipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
            {
                fincatoEntity = this.SetFincatoSpecializzato<FincatoRichiestaDiOffertaEntity>(idDocumento, numeroDocumento, dataDocumento);
            }
            else if (tipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                fincatoEntity = this.SetFincatoSpecializzato<FincatoOrdineDiLavorazioneEntity>(idDocumento, numeroDocumento, dataDocumento);
            }
            ClientCommand.ShowReport(GetRptName(tipoDocumento), fincatoEntity, null, null, PrintAction.Preview);
        }

        /// <summary>
        /// Points the class and property inputs of the simulated head at the views of its document
        /// type. Any other type uses the OrdineAFornitore views.
        /// </summary>
        private void ImpostaViewNameDestinazioneSimulazione(TipologiaDocumento tipoDocumentoDestinazione)
        {
            switch (tipoDocumentoDestinazione)
            {
                case TipologiaDocumento.OrdineAFornitore:
                    ClasseNumerazioneInput.ViewName = "CodClasseOrdiniPassivi";
                    ProprietaDestinazioneInput.ViewName = "ProprietaOrdiniAFornitore";
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    ClasseNumerazioneInput.ViewName = "CodClasseRichOfferteForn";
                    ProprietaDestinazioneInput.ViewName = "ProprietaRichOffertaAFornitore";
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    ClasseNumerazioneInput.ViewName = "CodClasseOrdiniLavTerzisti";
                    ProprietaDestinazioneInput.ViewName = "ProprietaOrdiniDiLavorazione";
                    break;
                default:
                    ClasseNumerazioneInput.ViewName = "CodClasseOrdiniPassivi";
                    ProprietaDestinazioneInput.ViewName = "ProprietaOrdiniAFornitore";
                    break;
            }
        }

        /// <summary>
        /// Hides CatalogoFornitore and Lavorazione from the provenance combo of the grid.
        /// </summary>
        private void ImpostaTipoProvenienza()
        {
            RigheSelezione_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.CatalogoFornitore);
            RigheSelezione_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.Lavorazione);
        }
        /// <summary>
        /// Rebuilds from an empty list which destination types a row may choose, so that no choice
        /// carries over from the previous row.
        /// </summary>
        private void ImpostaTipoDocumento(RigaDocumentoRiordinoArticoliDaRDASimulazione riga)
        {
            RigheSelezione_TipoDocumento.HiddenValues.Clear();
            if (riga != null)
            {
                switch (riga.Provenienza)
                {
                    case TipoProvenienza.Nessuno:
                    case TipoProvenienza.Riordino:
                        RigheSelezione_TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineLavorazione);
                        // Riordino or Nessuno rows can never choose OrdineLavorazione, and a
                        // supplier type stays visible only if one of the three chained
                        // destinations uses it. For example, destinations OrdineAFornitore,
                        // Nessuno, Nessuno hide OrdineLavorazione and RichiestaDiOffertaFornitore.
                        if (Entity.TipoDocumentoDestinazione != TipologiaDocumento.RichiestaDiOffertaFornitore && Entity.TipoDocumentoDestinazione2 != TipologiaDocumento.RichiestaDiOffertaFornitore && Entity.TipoDocumentoDestinazione3 != TipologiaDocumento.RichiestaDiOffertaFornitore)
                            RigheSelezione_TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.RichiestaDiOffertaFornitore);
                        if (Entity.TipoDocumentoDestinazione != TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione2 != TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumentoDestinazione3 != TipologiaDocumento.OrdineAFornitore)
                            RigheSelezione_TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineAFornitore);
                        break;
                    // Rows coming from work or a subcontractor catalogue may not choose
                    // OrdineAFornitore or RichiestaDiOffertaFornitore.
                    case TipoProvenienza.Lavorazione:
                    case TipoProvenienza.CatalogoTerzista:
                        RigheSelezione_TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.OrdineAFornitore);
                        RigheSelezione_TipoDocumento.HiddenValues.Add((int)TipologiaDocumento.RichiestaDiOffertaFornitore);
                        break;
                }
            }

        }
        /// <summary>
        /// Lavorazione and CatalogoTerzista rows look up subcontractors. Every other provenance,
        /// and a null row, looks up suppliers.
        /// </summary>
        private void ImpostaViewNameFornitore(RigaDocumentoRiordinoArticoliDaRDASimulazione riga)
        {
            if (riga == null)
            {
                RigheSelezione_RagioneSociale.ViewName = "AnagraficaFornitori";
                return;
            }

            switch (riga.Provenienza)
            {
                case TipoProvenienza.Nessuno:
                case TipoProvenienza.Riordino:
                    RigheSelezione_RagioneSociale.ViewName = "AnagraficaFornitori";
                    break;
                case TipoProvenienza.Lavorazione:
                case TipoProvenienza.CatalogoTerzista:
                    RigheSelezione_RagioneSociale.ViewName = "AnagraficaTerzisti";
                    break;
                default:
                    RigheSelezione_RagioneSociale.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        /// <summary>
        /// With a second criterion, every second-document control is first unlocked. The loop then
        /// relocks each operation that OperazioniDocumenti2.ReadOnlyValues lists. Without one, all
        /// are locked, and the criterion lookup stays editable only if the first criterion is set.
        /// </summary>
        private void ImpostaReadOnlyValue2()
        {
            {
                if (Entity.CriterioTrasformazione2 > 0)
                {
                    CriterioTrasformazione2.IsReadOnly = false;
                    ProprietaDestinazione2.IsReadOnly = false;
                    WarningBloccanti2.IsReadOnly = false;
                    GeneraDocumento2.IsReadOnly = false;
                    RegistraDocumento2.IsReadOnly = false;
                    NumeraDocumento2.IsReadOnly = false;
                    StampaSchedaTrasporto2.IsReadOnly = false;
                    StampaDocumento2.IsReadOnly = false;
                    foreach (string item in Entity.OperazioniDocumenti2.ReadOnlyValues)
                    {
                        switch (item)
                        {
                            case "RegistraDocumento":
                                RegistraDocumento2.IsReadOnly = true;
                                break;
                            case "NumeraDocumento":
                                NumeraDocumento2.IsReadOnly = true;
                                break;
                            case "StampaSchedaTrasporto":
                                StampaSchedaTrasporto2.IsReadOnly = true;
                                break;
                            case "StampaDocumento":
                                StampaDocumento2.IsReadOnly = true;
                                break;
                        }

                    }
                }
                else
                {
                    if (Entity.CriterioTrasformazione > 0)
                        CriterioTrasformazione2.IsReadOnly = false;
                    ProprietaDestinazione2.IsReadOnly = true;
                    WarningBloccanti2.IsReadOnly = true;
                    GeneraDocumento2.IsReadOnly = true;
                    RegistraDocumento2.IsReadOnly = true;
                    NumeraDocumento2.IsReadOnly = true;
                    StampaSchedaTrasporto2.IsReadOnly = true;
                    StampaDocumento2.IsReadOnly = true;
                }
            }
        }
        /// <summary>
        /// Same rule for the third document, keyed on CriterioTrasformazione3 and on the second
        /// criterion.
        /// </summary>
        private void ImpostaReadOnlyValue3()
        {
            {
                if (Entity.CriterioTrasformazione3 > 0)
                {
                    CriterioTrasformazione3.IsReadOnly = false;
                    ProprietaDestinazione3.IsReadOnly = false;
                    WarningBloccanti3.IsReadOnly = false;
                    GeneraDocumento3.IsReadOnly = false;
                    RegistraDocumento3.IsReadOnly = false;
                    NumeraDocumento3.IsReadOnly = false;
                    StampaSchedaTrasporto3.IsReadOnly = false;
                    StampaDocumento3.IsReadOnly = false;
                    foreach (string item in Entity.OperazioniDocumenti3.ReadOnlyValues)
                    {
                        switch (item)
                        {
                            case "RegistraDocumento":
                                RegistraDocumento3.IsReadOnly = true;
                                break;
                            case "NumeraDocumento":
                                NumeraDocumento3.IsReadOnly = true;
                                break;
                            case "StampaSchedaTrasporto":
                                StampaSchedaTrasporto3.IsReadOnly = true;
                                break;
                            case "StampaDocumento":
                                StampaDocumento3.IsReadOnly = true;
                                break;
                        }
                    }
                }
                else
                {
                    if (Entity.CriterioTrasformazione2 > 0)
                        CriterioTrasformazione3.IsReadOnly = false;
                    ProprietaDestinazione3.IsReadOnly = true;
                    WarningBloccanti3.IsReadOnly = true;
                    GeneraDocumento3.IsReadOnly = true;
                    RegistraDocumento3.IsReadOnly = true;
                    NumeraDocumento3.IsReadOnly = true;
                    StampaSchedaTrasporto3.IsReadOnly = true;
                    StampaDocumento3.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Matches the lookups of the second document to its destination type. For any other type
        /// only the property view is reset, and the class views keep their last value.
        /// </summary>
        private void ImpostaViewNameDestinazione2()
        {
            switch (Entity.TipoDocumentoDestinazione2)
            {
                case TipologiaDocumento.OrdineAFornitore:
                    ClasseNumerazione2.ViewName = "CodClasseOrdiniPassivi";
                    ClasseNumerazioneDefault2.ViewName = "CodClasseOrdiniPassivi";
                    ProprietaDestinazione2.ViewName = "ProprietaOrdiniAFornitore";
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    ClasseNumerazione2.ViewName = "CodClasseRichOfferteForn";
                    ClasseNumerazioneDefault2.ViewName = "CodClasseRichOfferteForn";
                    ProprietaDestinazione2.ViewName = "ProprietaRichOffertaAFornitore";
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    ClasseNumerazione2.ViewName = "CodClasseOrdiniLavTerzisti";
                    ClasseNumerazioneDefault2.ViewName = "CodClasseOrdiniLavTerzisti";
                    ProprietaDestinazione2.ViewName = "ProprietaOrdiniDiLavorazione";
                    break;
                default:
                    ProprietaDestinazione2.ViewName = "ProprietaOrdiniAFornitore";
                    break;
            }
        }
        /// <summary>
        /// Same mapping for the third document.
        /// </summary>
        private void ImpostaViewNameDestinazione3()
        {
            switch (Entity.TipoDocumentoDestinazione3)
            {
                case TipologiaDocumento.OrdineAFornitore:
                    ClasseNumerazione3.ViewName = "CodClasseOrdiniPassivi";
                    ClasseNumerazioneDefault3.ViewName = "CodClasseOrdiniPassivi";
                    ProprietaDestinazione3.ViewName = "ProprietaOrdiniAFornitore";
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    ClasseNumerazione3.ViewName = "CodClasseRichOfferteForn";
                    ClasseNumerazioneDefault3.ViewName = "CodClasseRichOfferteForn";
                    ProprietaDestinazione3.ViewName = "ProprietaRichOffertaAFornitore";
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    ClasseNumerazione3.ViewName = "CodClasseOrdiniLavTerzisti";
                    ClasseNumerazioneDefault3.ViewName = "CodClasseOrdiniLavTerzisti";
                    ProprietaDestinazione3.ViewName = "ProprietaOrdiniDiLavorazione";
                    break;
                default:
                    ProprietaDestinazione3.ViewName = "ProprietaOrdiniAFornitore";
                    break;
            }
        }

        /// <summary>
        /// Locks the supplier-type combo and resets the row-supplier flag and all three supplier
        /// types to Nessuno. Each of these writes can fire OnDataChanged, which sets DaRicalcolare.
        /// </summary>
        private void AzzeraTipoFornitore()
        {
            TipoFornitoreAcquisto.IsReadOnly = true;
            Entity.ConsideraFornitoreRigaOrdine = false;
            Entity.TipoFornitore1 = Pellarex.Enum.TipoFornitoreAcquisto.Nessuno;
            Entity.TipoFornitore2 = Pellarex.Enum.TipoFornitoreAcquisto.Nessuno;
            Entity.TipoFornitore3 = Pellarex.Enum.TipoFornitoreAcquisto.Nessuno;
        }

        /// <summary>
        /// Copies the stored data of the simulated document at index into the input fields. The
        /// index is 0-based and must be within DatiModificabili.
        /// </summary>
        private void LeggiDatiTrasporto(int index)
        {
            if (Entity.DatiModificabili != null)
            {
                mLeggiDatiModificabili = true;
                // The class is read before ProprietaInput is assigned. The ProprietaInput case of
                // OnDataChanged can overwrite the stored class with one derived from the property,
                // and the saved value is then restored as the input.
                string classeNumerazione = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = classeNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.DataRegistrazioneInput = Entity.DatiModificabili[index].DataRegistrazione;
                Entity.DataPresuntaConsegnaRichiestaInput = Entity.DatiModificabili[index].DataPresuntaConsegnaRichiesta;
                Entity.DataPresuntaConsegnaConfermataInput = Entity.DatiModificabili[index].DataPresuntaConsegnaConfermata;
            }
        }
    }
}
