/*
 * Drives the editing card for a document-type property entity: at init it binds lookup views and
 * filter callbacks to the code fields, and afterwards it recomputes read-only flags, hidden combo
 * values and visible dynamic containers on each load, field change, slave change and toolbar
 * action, sometimes clearing entity fields so they stay consistent with what can be edited.
 * Entity.TipoDocumento is the main switch, with Entity.TipoFamiglia second.
 * OnDataChanged_TipoDocumento is the central routine: DisabilitaControlli hides every
 * document-specific container, AbilitaDynamicContainer reveals the ones for the current type, and
 * then combos and fields are set. mTipoDocumentoPrecedente is shared by OnDataLoaded and
 * OnDataChanged_TipoDocumento to decide when containers go back to their defaults.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    /// <summary>
    /// UI manager for the card; the entity it edits is reached through Entity, and every descriptor
    /// property below is read and changed by the handlers in this class.
    /// </summary>
    public class ProprietaOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Command created in OnInit; OnDataChanged passes its AlbeTor member to
        /// AlbeTorCommon.GetCausaliContabili when CausaleContabile changes, so a change of that
        /// field before OnInit has run would dereference null.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// Document type seen on the previous load or type change; comparing it with the current
        /// type decides whether DynamicContainers.ShowDefault runs.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoPrecedente;
        /// <summary>
        /// Casts the base mEntity on every read, so the card must be bound to a
        /// ProprietaDocumentoOperativoEntity or each access throws InvalidCastException.
        /// </summary>
        public ProprietaDocumentoOperativoEntity Entity
        {
            get { return (ProprietaDocumentoOperativoEntity)this.mEntity; }
        }
        /// <summary>
        /// The descriptor properties are never assigned in this class; OnInit and the handlers
        /// dereference them directly, so they have to be populated before OnInit runs.
        /// </summary>
        public ComboControlDescriptor TipoPrezzoProdotto { get; protected set; }
        public ComboControlDescriptor TipoSconto { get; protected set; }
        public ControlDescriptor ConsideraInStatistiche { get; protected set; }
        public ControlDescriptor MostraPesiColliCubaggio { get; protected set; }
        public ControlDescriptor CalcoliSuImponibile { get; protected set; }
        public ControlDescriptor AggUltCostoLavTerzista { get; protected set; }
        public ControlDescriptor GestioneDescrizioni { get; protected set; }
        public ControlDescriptor GestisciDescrizioniAggiuntive { get; protected set; }
        public ControlDescriptor DettagliMovimentazioneObbligatori { get; protected set; }
        public CodeControlDescriptor CodClasseOfferta { get; protected set; }
        public CodeControlDescriptor TipoDocumento { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }
        public CodeControlDescriptor CodBollettario { get; protected set; }
        public ComboControlDescriptor TipoPrimaNotaDocCont { get; protected set; }
        public CodeControlDescriptor CodCausaleCont { get; protected set; }
        public CodeControlDescriptor ProprietaPN { get; protected set; }
        public CodeControlDescriptor CodClasse { get; protected set; }
        public CodeControlDescriptor CodCausaleMag { get; protected set; }
        public CodeControlDescriptor CodDep { get; protected set; }
        public CodeControlDescriptor CodContropartita { get; protected set; }
        public CodeControlDescriptor TipoContropartita { get; protected set; }
        public CodeControlDescriptor CodCausIntra { get; protected set; }
        public CodeControlDescriptor SchemaImportazione { get; protected set; }
        public CodeControlDescriptor SchemaImportazioneXls { get; protected set; }
        public ComboControlDescriptor TipoControllo { get; protected set; }
        public ControlDescriptor ControlloSalvataggio { get; protected set; }
        /// <summary>
        /// Checklist of options; ImpostaControlli clears its hidden values and
        /// OnDataChanged_TipoDocumento toggles the read-only state of its "ConsideraPromozioni"
        /// entry.
        /// </summary>
        public ChecklistControlDescriptor Opzioni { get; protected set; }
        /// <summary>
        /// Checklist whose three duplication entries are locked by ImpostaControlli for documents
        /// that UtilityGestionale.DocumentoContabile rejects.
        /// </summary>
        public ChecklistControlDescriptor Duplicazione { get; protected set; }
        public ControlDescriptor ChiusuraAValore { get; protected set; }
        public ControlDescriptor ValorizzaPF { get; protected set; }
        public ControlDescriptor ReadOnlyMagazzino { get; protected set; }
        public ControlDescriptor ConsideraLivelli { get; protected set; }
        /// <summary>
        /// Bounded in OnInit to the range 0 to Int16.MaxValue (32767); the handlers only ever write
        /// 0 or 1 into the matching Livello value.
        /// </summary>
        public NumericControlDescriptor LivelloEsplosione { get; protected set; }
        public CodeControlDescriptor CausaleAnaliticaCommesseDefault { get; protected set; }
        public CodeControlDescriptor ClasseDefaultMovimentiCOM { get; protected set; }
        public CodeControlDescriptor ClasseDefaultMovimentiCDC { get; protected set; }
        public ComboControlDescriptor ValoreUnitarioLavorazioni { get; protected set; }
        public ComboControlDescriptor ScontoLavorazioni { get; protected set; }
        public ComboControlDescriptor ValoreUnitarioLavorazioni3 { get; protected set; }
        public ComboControlDescriptor ScontoLavorazioni3 { get; protected set; }
        public CodeControlDescriptor SezionaleProvv { get; protected set; }
        /// <summary>
        /// Read-only unless the family is CicloAttivo or Documenti_su_WMS; OnDataLoaded adds or
        /// removes hidden TipoControparte values depending on the document type.
        /// </summary>
        public ComboControlDescriptor TipoOrdine { get; protected set; }

        public ControlDescriptor RicalcolaImportazione { get; protected set; }
        public ControlDescriptor ScaricaDettagliAutomatici { get; protected set; }

        public ComboControlDescriptor TipoFornitoreAcquistoCD { get; protected set; }

        public ComboControlDescriptor TipoValoreUnitario { get; protected set; }
        public ControlDescriptor CaricaDettagliAutomatici { get; protected set; }

        public CodeControlDescriptor ClasseAutorizzazione { get; protected set; }

        /// <summary>
        /// Starting from Nessuno means the first load of any real document type counts as a change
        /// of type.
        /// </summary>
        public ProprietaOperativoManager()
            : base()
        {
            this.mTipoDocumentoPrecedente = TipologiaDocumento.Nessuno;
        }
        /// <summary>
        /// Binds lookup views, browser filters and value ranges once per card; the filters are
        /// callbacks, so they read the entity state at the moment the lookup opens, not at init.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Created after base.OnInit so the base infrastructure the command factory needs is
            // already in place.
            this.mServerCommand = base.CreateCommand<CardCommand>();

            TipoDocumento.ViewName = "TipologieDocumento";
            // The filter restricts the list to the entity's family and, for new records, to
            // licensed types.
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;
          
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

            CodBollettario.BrowserFilter = CodBollettario_BrowserFilter;

            CodCausaleCont.ViewName = "CausaliContabili";
            CodCausaleCont.BrowserFilter = CodCausaleCont_BrowserFilter;

            ProprietaPN.ViewName = "ProprietaPrimeNoteDoc";

            CodCausaleMag.ViewName = "CausaliMagazzino";
            CodCausaleMag.BrowserFilter = CodCausaleMag_BrowserFilter;

            CodContropartita.ViewName = "PianoDeiContiSoloSottoconti";
            // Starts the chart-of-accounts browser at the shared PDC start point and applies the
            // current user's account mask to the input.
            CodContropartita.BrowserStart = UIUtility.BrowserStartPDC;
            CodContropartita.BrowserFilter = CodContropartita_BrowserFilter;
            CodContropartita.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            CodDep.ViewName = "Depositi";

            CodClasseOfferta.BrowserFilter = CodClasseOfferta_BrowserFilter;

            SchemaImportazione.ViewName = "SchemiImportazioneFile";
            SchemaImportazione.BrowserFilter = SchemaImportazione_BrowserFilter;

            SchemaImportazioneXls.ViewName = "SchemiImportazioneFile";
            SchemaImportazioneXls.BrowserFilter = SchemaImportazioneXls_BrowserFilter;

            // Both analytic class lookups share one filter that limits rows to the exercise equal
            // to the year of the application date.
            ClasseDefaultMovimentiCDC.ViewName = "NumMovCentriCosto";
            ClasseDefaultMovimentiCDC.BrowserFilter = ClasseDefaultMovimentiAnalitica_BrowserFilter;

            ClasseDefaultMovimentiCOM.ViewName = "NumMovCommesse";
            ClasseDefaultMovimentiCOM.BrowserFilter = ClasseDefaultMovimentiAnalitica_BrowserFilter;

            CausaleAnaliticaCommesseDefault.ViewName = "CausaliAnaMovCommesse";

            CodCausIntra.ViewName = "CausaliIntra";

            // No ViewName is set here for SezionaleIva; ImpostaViewNameSezionale assigns it on
            // load and when the accounting causal changes, and the filter adapts to whichever view
            // is current.
            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
            SezionaleProvv.ViewName = "SezionaliContabiliProvv";
            SezionaleProvv.BrowserFilter = SezionaleProvv_BrowserFilter;

            // Hides the Nessuna entry so the user cannot pick it from the prima nota type combo.
            TipoPrimaNotaDocCont.HiddenValues.Add((int)TipoPrimaNotaContabileDoc.Nessuna);

            ClasseAutorizzazione.ViewName = "ClasseAutorizzazione";
            ClasseAutorizzazione.BrowserFilter = ClasseAutorizzazione_BrowserFilter;

            // Matches the signed 16-bit range, so values above 32767 are rejected by the control.
            LivelloEsplosione.MinValue = 0;
            LivelloEsplosione.MaxValue = Int16.MaxValue;
        }

      

        /// <summary>
        /// Runs after the entity is read: resets containers when the type differs from the last one
        /// seen, reapplies the type-driven layout without clearing values, then sets rules that
        /// depend on the family.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // ShowDefault is skipped when nothing is hidden; when the type is Nessuno it runs
            // every time, so an empty type always shows the default layout.
            if (this.mTipoDocumentoPrecedente != this.Entity.TipoDocumento || this.Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                if (this.DynamicContainers.HiddenContainers.Count > 0)
                {
                    this.DynamicContainers.ShowDefault();
                }
            }
            // Updated before OnDataChanged_TipoDocumento is called, so inside that call the
            // comparison sees no change and ShowDefault there runs only for Nessuno.
            this.mTipoDocumentoPrecedente = this.Entity.TipoDocumento;

            // Editable only for OrdineProduzione or when ValorizzaProdottoFinito is set;
            // OnDataChanged_TipoDocumento recomputes the same outcome at its end.
            ValorizzaPF.IsReadOnly = !(Entity.TipoDocumento == TipologiaDocumento.OrdineProduzione || Entity.CodaParametriEsplosioneDB.ValorizzaProdottoFinito);
            // A null argument marks a load rather than a user edit: ImpostaControlli(true) is
            // skipped so stored values survive, and OrdineProduzione does not force
            // ConsideraLivelli and Livello.
            this.OnDataChanged_TipoDocumento(null);
            this.ImpostaDettagliMagazzinoObbligatori();
            // Reapplies control states without resetting the entity, after the type-driven pass
            // has set CodCausaleMag and the others.
            this.ImpostaControlli(false);
            this.ImpostaViewNameProprietaPN();
            this.ImpostaViewNameSezionale();
            // For active-cycle and WMS documents the "complessivo" price and discount choices are
            // hidden from the processing combos and the third pair is locked; every other family
            // gets them back and may edit the third pair.
            if ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo) || (Entity.TipoFamiglia == TipoFamigliaDocumento.Documenti_su_WMS))
            {   
                this.ValoreUnitarioLavorazioni.HiddenValues.Add((int)Pellarex.Enum.TipoPrezzoProdotto.ValoreUnitarioComplessivo);
                this.ScontoLavorazioni.HiddenValues.Add((int)TipoScontoProdotto.ScontoComplessivo);
                this.ValoreUnitarioLavorazioni3.IsReadOnly = true;
                this.ScontoLavorazioni3.IsReadOnly = true;
            }
            else
            {
                this.ValoreUnitarioLavorazioni.HiddenValues.Remove((int)Pellarex.Enum.TipoPrezzoProdotto.ValoreUnitarioComplessivo);
                this.ScontoLavorazioni.HiddenValues.Remove((int)TipoScontoProdotto.ScontoComplessivo);
                this.ValoreUnitarioLavorazioni3.IsReadOnly = false;
                this.ScontoLavorazioni3.IsReadOnly = false;
            }

            // Locked by default; only the two families below unlock it and adjust which
            // counterpart types can be chosen.
            this.TipoOrdine.IsReadOnly = true;
            if ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo) || (Entity.TipoFamiglia == TipoFamigliaDocumento.Documenti_su_WMS))
            {
                this.TipoOrdine.IsReadOnly = false;
                // OrdineDaCliente and RapportoIntervento hide Fornitore, emitted invoices and
                // credit notes show it again, Contratto_fornitore hides both Fornitore and
                // Cliente, and other types leave the hidden set as it already is.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.OrdineDaCliente:
                    case TipologiaDocumento.RapportoIntervento:
                        this.TipoOrdine.HiddenValues.Add((int)TipoControparte.Fornitore);
                        break;
                    case TipologiaDocumento.FatturaEmessa:
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                        this.TipoOrdine.HiddenValues.Remove((int)TipoControparte.Fornitore);
                        break;
                    case TipologiaDocumento.Contratto_fornitore:
                        this.TipoOrdine.HiddenValues.Add((int)TipoControparte.Fornitore);
                        this.TipoOrdine.HiddenValues.Add((int)TipoControparte.Cliente);
                        break;
                    default:
                        break;
                }
            }
         }

        /// <summary>
        /// Reacts to single-property edits by name; the strings must match the entity property
        /// names exactly, and unknown names fall through with no effect beyond the base handler.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            String prop = e.Property;
            switch (prop)
            {
                // A type change rebuilds the whole layout and resets values, because e is not null
                // here.
                case "TipoDocumento":
                    this.OnDataChanged_TipoDocumento(e);
                    this.ImpostaDettagliMagazzinoObbligatori();
                    break;
                // For OrdineProduzione the deposit stays editable but is cleared on every causal
                // change; for other types it is editable only with a non-blank causal, and the
                // current deposit is kept only while editable.
                case "CausaleMagazzino":
                    if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineProduzione)
                    {
                        this.CodDep.IsReadOnly = false;
                        this.Entity.Deposito = String.Empty;
                    }
                    else
                    {
                        this.CodDep.IsReadOnly = String.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino);
                        this.Entity.Deposito = this.CodDep.IsReadOnly ? String.Empty : this.Entity.Deposito;
                    }
                    // Applies to every type, so a blank causal always leaves Deposito empty,
                    // including OrdineProduzione where the field remains editable.
                    if (String.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino))
                    {
                        this.Entity.Deposito = String.Empty;
                    }
                    break;
                // Same rule that ImpostaControlli applies on load: TipoControllo can be edited
                // only while ControlliMagazzinoConferma is true.
                case "ControlliMagazzinoConferma":
                    this.TipoControllo.IsReadOnly = !this.Entity.ControlliMagazzinoConferma;
                    break;
                case "GestisciDescrizioniAggiuntive":
                    // Mirrors ImpostaControlli: turning the flag off locks GestioneDescrizioni and
                    // resets TipoGestioneDescrizioni to Nessuno so no stale mode remains.
                    if (this.Entity.GestisciDescrizioniAggiuntive == true)
                    {
                        this.GestioneDescrizioni.IsReadOnly = false;                        
                    }
                    else
                    {
                        this.GestioneDescrizioni.IsReadOnly = true;
                        this.Entity.TipoGestioneDescrizioni = TipoGestioneDescrizioni.Nessuno;
                    }
                    break;
                // Only the ten invoice, credit-note and receipt types react; for every other type
                // the flag change has no effect here.
                case "Accompagnatoria":
                    if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa ||
                        this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
                        this.Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscale ||
                        this.Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                        this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta ||
                        this.Entity.TipoDocumento == TipologiaDocumento.Fattura_di_costo ||
                        this.Entity.TipoDocumento == TipologiaDocumento.Nota_di_credito_costo ||
                        this.Entity.TipoDocumento == TipologiaDocumento.Ricevuta_fiscale_di_costo ||
                        this.Entity.TipoDocumento == TipologiaDocumento.Fattura_ricevuta_di_vendita ||
                        this.Entity.TipoDocumento == TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita)
                    {
                        // An accompanying document moves goods, so movement details are forced on
                        // and locked while the warehouse causal and deposit become editable.
                        if (this.Entity.Accompagnatoria)
                        {
                            this.Entity.DettagliMovimentazioneObbligatori = true;
                            this.DettagliMovimentazioneObbligatori.IsReadOnly = true;
                            this.CodCausaleMag.IsReadOnly = false;
                            this.CodDep.IsReadOnly = false;
                        }
                        else
                        {
                            // Without accompaniment, FatturaEmessa and FatturaRicevuta force the
                            // details flag off and lock it; the other eight types unlock it and
                            // keep its current value, then causal and deposit are locked and
                            // cleared.
                            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa ||
                                this.Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
                            {
                                this.Entity.DettagliMovimentazioneObbligatori = false;
                                this.DettagliMovimentazioneObbligatori.IsReadOnly = true;
                            }
                            else this.DettagliMovimentazioneObbligatori.IsReadOnly = false;

                            this.CodCausaleMag.IsReadOnly = true;
                            this.CodDep.IsReadOnly = true;
                            this.Entity.CausaleMagazzino = String.Empty;
                            this.Entity.Deposito = String.Empty;
                        }
                    }
                    break;
                // Defaults are reset first, then the causal and sezionale controls are enabled
                // from Entity.ProprietaPN as it stands after SetDefaultContabili, and the
                // ProprietaPN lookup switches between the Doc and Cont views.
                case "TipoPrimaNota":
                    this.Entity.SetDefaultContabili(false);
                    this.AbilitaControlliPrimaNota();
                    this.ImpostaViewNameProprietaPN();
                    break;
                case "ProprietaPN":
                    this.AbilitaControlliPrimaNota();
                    break;
                // Loads the causal record through the server command and stores it on the entity
                // before ImpostaViewNameSezionale runs, so the sezionale view is picked from the
                // entity as updated by SetCausaleContabile.
                case "CausaleContabile":
                    this.Entity.SetCausaleContabile(AlbeTorCommon.GetCausaliContabili(this.mServerCommand.AlbeTor, this.Entity.CausaleContabile));
                    this.ImpostaViewNameSezionale();
                    break;
            }
        }

        /// <summary>
        /// Handles edits inside the CodaParametriEsplosioneDB slave only; changes to any other
        /// slave are passed to the base and ignored here.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "CodaParametriEsplosioneDB")
            {
                var prop = e.Property;
                switch (prop)
                {
                    case "ValorizzaProdottoFinito":
                        // Same rule as on load: editable for OrdineProduzione or while
                        // ValorizzaProdottoFinito is true.
                        this.ValorizzaPF.IsReadOnly = !(Entity.TipoDocumento == TipologiaDocumento.OrdineProduzione || Entity.CodaParametriEsplosioneDB.ValorizzaProdottoFinito);
                        break;

                    case "ConsideraLivelli":
                        // The level is editable only when ConsideraLivelli is on and the type is
                        // not OrdineProduzione; toggling resets the level, e.g. turning it on
                        // after a level of 3 stores 1, turning it off stores 0.
                        this.LivelloEsplosione.IsReadOnly = !Entity.CodaParametriEsplosioneDB.ConsideraLivelli || Entity.TipoDocumento == TipologiaDocumento.OrdineProduzione;
                        if (!Entity.CodaParametriEsplosioneDB.ConsideraLivelli)
                        {
                            Entity.CodaParametriEsplosioneDB.Livello = 0;
                        }
                        else
                        {
                            Entity.CodaParametriEsplosioneDB.Livello = 1;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the lock on the document type after toolbar actions: only a new record may choose
        /// its type; duplicated and modified records keep theirs.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "Insert":
                    this.TipoDocumento.IsReadOnly = false;
                    break;
                case "Duplicate":
                    this.TipoDocumento.IsReadOnly = true;
                    break;
                case "Modify":
                    this.TipoDocumento.IsReadOnly = true;
                    // Modify reapplies the control rules without clearing values, so entering edit
                    // mode reflects the stored flags such as ProprietaUtilizzata.
                    this.ImpostaControlli(false);
                    break;
                case "Cancel":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// e is null when called from OnDataLoaded and non-null for a user edit of TipoDocumento;
        /// only a user edit resets values and forces the OrdineProduzione explosion defaults.
        /// </summary>
        protected virtual void OnDataChanged_TipoDocumento(DataChangedEventArgs e)
        {
            // Order matters: DisabilitaControlli adds every document container to the hidden set,
            // then AbilitaDynamicContainer removes the ones for the current type; reversed, every
            // container would end hidden.
            this.DisabilitaControlli();
            this.AbilitaDynamicContainer();

            if (e != null)
            {
                // Runs before the type switch below, so the switch can override the CodDep and
                // description locks that ImpostaControlli sets.
                this.ImpostaControlli(true);
            }

            this.ImpostaEsCombo();

            // From OnDataLoaded the previous type was already updated, so this fires only for
            // Nessuno; on a user edit it fires whenever the type actually changes.
            if (this.mTipoDocumentoPrecedente != this.Entity.TipoDocumento || this.Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                this.DynamicContainers.ShowDefault();
            }
            this.mTipoDocumentoPrecedente = this.Entity.TipoDocumento;

            switch (Entity.TipoDocumento)
            {
                // For the ten fiscal types the warehouse causal and deposit depend on
                // Accompagnatoria, and the causal and sezionale controls then follow ProprietaPN.
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.Fattura_di_costo:
                case TipologiaDocumento.Nota_di_credito_costo:
                case TipologiaDocumento.Ricevuta_fiscale_di_costo:
                case TipologiaDocumento.Fattura_ricevuta_di_vendita:
                case TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita:
                    if (this.Entity.Accompagnatoria)
                    {
                        this.CodCausaleMag.IsReadOnly = false;
                        this.CodDep.IsReadOnly = false;
                    }
                    else
                    {
                        this.CodCausaleMag.IsReadOnly = true;
                        this.CodDep.IsReadOnly = true;
                        this.Entity.CausaleMagazzino = String.Empty;
                        this.Entity.Deposito = String.Empty;
                    }
                    this.AbilitaControlliPrimaNota();
                    break;
                // Orders, offers and requests enable the accounting causal and sezionale;
                // PropostaDiAcquisto also forces Costo_standard and locks the file-import
                // controls.
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.PropostaDiAcquisto:
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    this.CodCausaleCont.IsReadOnly = false;
                    this.SezionaleIva.IsReadOnly = false;
                    if (Entity.TipoDocumento == TipologiaDocumento.PropostaDiAcquisto)
                    {
                        Entity.TipoValoreUnitario = Pellarex.Enum.TipoValoreUnitario.Costo_standard;
                        SchemaImportazione.IsReadOnly = true;
                        SchemaImportazioneXls.IsReadOnly = true;
                        RicalcolaImportazione.IsReadOnly = true;
                    }      
                    // All five types of this case are in the AbilitaCausaleMagazzino list, so the
                    // call unlocks CodCausaleMag and leaves CodDep as ImpostaControlli set it.
                    this.AbilitaCausaleMagazzino();
                    break;
                // Production orders lock the explosion level controls and the ConsideraPromozioni
                // option; on a user edit the stored parameters become ConsideraLivelli true and
                // Livello 1, while a load keeps the saved values.
                case TipologiaDocumento.OrdineProduzione:
                    this.ConsideraLivelli.IsReadOnly = true;
                    this.LivelloEsplosione.IsReadOnly = true;
                    this.Opzioni.ReadonlyValues.Add("ConsideraPromozioni");
                    this.CodCausaleCont.IsReadOnly = false;
                    this.SezionaleIva.IsReadOnly = false;
                    if (e != null)
                    {
                        Entity.CodaParametriEsplosioneDB.ConsideraLivelli = true;
                        Entity.CodaParametriEsplosioneDB.Livello = 1;
                    }
                    break;
                // Intervention reports lock file import and both description controls, overriding
                // what ImpostaControlli set just before.
                case TipologiaDocumento.RapportoIntervento:
                    this.SchemaImportazione.IsReadOnly = true;
                    this.SchemaImportazioneXls.IsReadOnly = true;
                    this.RicalcolaImportazione.IsReadOnly = true;
                    GestioneDescrizioni.IsReadOnly = true;
                    GestisciDescrizioniAggiuntive.IsReadOnly = true;
                    break;
                // The four warehouse movement types are all in the AbilitaCausaleMagazzino list,
                // so they unlock the causal only.
                case TipologiaDocumento.Scarico:
                case TipologiaDocumento.Resa:
                case TipologiaDocumento.Carico:
                case TipologiaDocumento.Carico_da_cliente:
                    this.AbilitaCausaleMagazzino();
                    break;
                // Extra-accounting movements unlock both causal and deposit directly, without the
                // non-blank causal rule.
                case TipologiaDocumento.Movimento_extracontabile:
                    this.CodCausaleMag.IsReadOnly = false;
                    this.CodDep.IsReadOnly = false;
                    break;
                // Any other type, including Nessuno and Contratto_fornitore, enables the
                // accounting causal and sezionale.
                default:
                    this.CodCausaleCont.IsReadOnly = false;
                    this.SezionaleIva.IsReadOnly = false;
                    break;
            }
            // Undoes the OrdineProduzione locks for every other type, so switching away from a
            // production order unlocks ConsideraLivelli and the promotions option and recomputes
            // the level and ValorizzaPF locks from the stored flags.
            if (this.Entity.TipoDocumento != TipologiaDocumento.OrdineProduzione)
            {
                this.LivelloEsplosione.IsReadOnly = !this.Entity.CodaParametriEsplosioneDB.ConsideraLivelli;
                this.ConsideraLivelli.IsReadOnly = false;
                this.ValorizzaPF.IsReadOnly = !Entity.CodaParametriEsplosioneDB.ValorizzaProdottoFinito;
                this.Opzioni.ReadonlyValues.Remove("ConsideraPromozioni");
            }
            else
            {
                this.ValorizzaPF.IsReadOnly = false;

            }

            // Runs last because for order types in Added state it copies CodCausaleMag.IsReadOnly,
            // which the switch above has just set.
            this.ImpostaDettagliMagazzinoObbligatori();
        }

        /// <summary>
        /// Sets the price and discount combos from the type; for Resa and Carico_da_cliente it
        /// clears all four price kinds and all six discount kinds every time it runs, including on
        /// load, so such records never keep stored values there.
        /// </summary>
        protected virtual void ImpostaEsCombo()
        {
            if (Entity.TipoDocumento == TipologiaDocumento.Resa ||
                Entity.TipoDocumento == TipologiaDocumento.PropostaDiAcquisto ||
                Entity.TipoDocumento == TipologiaDocumento.Carico_da_cliente)
            {
                // PropostaDiAcquisto keeps its price kinds and leaves the price combo lock
                // unchanged, but like the other two types loses all discounts and gets the
                // discount combo locked.
                if (Entity.TipoDocumento != TipologiaDocumento.PropostaDiAcquisto)
                {
                    this.TipoPrezzoProdotto.IsReadOnly = true;
                    this.Entity.ValoreUnitario1 = Pellarex.Enum.TipoPrezzoProdotto.Nessuno;
                    this.Entity.ValoreUnitario2 = Pellarex.Enum.TipoPrezzoProdotto.Nessuno;
                    this.Entity.ValoreUnitario3 = Pellarex.Enum.TipoPrezzoProdotto.Nessuno;
                    this.Entity.ValoreUnitario4 = Pellarex.Enum.TipoPrezzoProdotto.Nessuno;
                }
                this.TipoSconto.IsReadOnly = true;
                this.Entity.Sconto1 = TipoScontoProdotto.Nessuno;
                this.Entity.Sconto2 = TipoScontoProdotto.Nessuno;
                this.Entity.Sconto3 = TipoScontoProdotto.Nessuno;
                this.Entity.Sconto4 = TipoScontoProdotto.Nessuno;
                this.Entity.Sconto5 = TipoScontoProdotto.Nessuno;
                this.Entity.Sconto6 = TipoScontoProdotto.Nessuno;
            }
            else
                    if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                this.TipoPrezzoProdotto.IsReadOnly = true;
                this.TipoSconto.IsReadOnly = true;
            }
            else
            {
                this.TipoPrezzoProdotto.IsReadOnly = false;
                this.TipoSconto.IsReadOnly = false;
            }
        }
        /// <summary>
        /// Applies field locks that depend on flags rather than only on the type; azzeraValori true
        /// (a user change of type) also resets checkboxes and entity fields to their defaults.
        /// </summary>
        protected virtual void ImpostaControlli(bool azzeraValori)
        {
            // The option hidden set is emptied on each call, so nothing hidden earlier carries
            // over to the new type.
            this.Opzioni.HiddenValues.Clear();

            this.TipoControllo.IsReadOnly = !this.Entity.ControlliMagazzinoConferma;

            if (this.Entity.GestisciDescrizioniAggiuntive == true)
            {
                this.GestioneDescrizioni.IsReadOnly = false;
            }
            else
            {
                this.GestioneDescrizioni.IsReadOnly = true;
                this.Entity.TipoGestioneDescrizioni = TipoGestioneDescrizioni.Nessuno;
            }

            if (azzeraValori)
            {
                // ResetCheckBox, ResetCampiEntita and SetDefaultContabili(true) run in this order,
                // and ResetCampiEntita itself also ends with SetDefaultContabili(true).
                this.ResetCheckBox();
                this.ResetCampiEntita();
                this.Entity.SetDefaultContabili(true);
            }


            // Production orders always allow a deposit; other types allow it only once a warehouse
            // causal is filled in, e.g. a blank CausaleMagazzino locks CodDep.
            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineProduzione)
            {
                this.CodDep.IsReadOnly = false;
            }
            else
            {
                this.CodDep.IsReadOnly = String.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino);
            }
            this.ImpostaEsCombo();


            // Cleared first so a type that is accounting-relevant again gets all duplication
            // entries back; non-accounting types lock the entries for scadenze, intrastat and
            // fiscalita.
            this.Duplicazione.ReadonlyValues.Clear();
            if (!UtilityGestionale.DocumentoContabile(this.Entity.TipoDocumento))
            {
                this.Duplicazione.ReadonlyValues.Add("DuplicaScadenze");
                this.Duplicazione.ReadonlyValues.Add("DuplicaIntrastat");
                this.Duplicazione.ReadonlyValues.Add("DuplicaFiscalita");
            }

            // Only ever adds a lock: once ProprietaUtilizzata is true the details flag cannot be
            // unlocked here, but an already locked control is never unlocked by this block.
            if (!this.DettagliMovimentazioneObbligatori.IsReadOnly)
            {
                if (this.Entity.ProprietaUtilizzata)
                {
                    this.DettagliMovimentazioneObbligatori.IsReadOnly = true;
                }
            }
            // Locked only when all three hold: the entity is Unchanged, the type is
            // OrdineAFornitore and the property is already in use; any other combination leaves it
            // editable.
            this.ChiusuraAValore.IsReadOnly = this.Entity.State == EntityState.Unchanged && this.Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore && this.Entity.ProprietaUtilizzata;
        }

        /// <summary>
        /// Clears fields tied to a specific type after the user changes it; the deposit is kept
        /// only while a warehouse causal is present, and the three offer states go back to 0.
        /// </summary>
        private void ResetCampiEntita()
        {
            this.Entity.TipoValoreUnitario = Pellarex.Enum.TipoValoreUnitario.Costo_standard;
            this.Entity.Bollettario = String.Empty;
            this.Entity.Deposito = String.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino) ? String.Empty : this.Entity.Deposito;
            this.Entity.ClasseOrdine = String.Empty;
            this.Entity.StatoOffertaEmissione = 0;
            this.Entity.StatoOffertaTrasformazione = 0;
            this.Entity.StatoOffertaTrasformazioneParz = 0;
            this.Entity.ClasseOfferta = String.Empty;
            this.Entity.SetDefaultContabili(true);
        }

        /// <summary>
        /// Listed types unlock the causal and leave CodDep unchanged; any other type gets causal
        /// and deposit locked and both entity values cleared.
        /// </summary>
        private void AbilitaCausaleMagazzino()
        {
            if (this.Entity.TipoDocumento == TipologiaDocumento.Scarico ||
                this.Entity.TipoDocumento == TipologiaDocumento.Resa ||
                this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente ||
                this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita ||
                this.Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore ||
                this.Entity.TipoDocumento == TipologiaDocumento.Carico ||
                this.Entity.TipoDocumento == TipologiaDocumento.Carico_da_cliente ||
                this.Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore ||
                this.Entity.TipoDocumento == TipologiaDocumento.PropostaDiAcquisto)
            {
                this.CodCausaleMag.IsReadOnly = false;
            }
            else
            {
                this.CodCausaleMag.IsReadOnly = true;
                this.Entity.CausaleMagazzino = String.Empty;
                this.CodDep.IsReadOnly = true;
                this.Entity.Deposito = String.Empty;
            }
        }

        /// <summary>
        /// Excludes authorization classes whose SoloGestioneScadenze or
        /// SoloGestioneDistintePagamenti flag equals true.
        /// </summary>
        protected virtual void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("SoloGestioneScadenze", "SoloGestioneScadenze", null, DataType.Int, Operator.NotEqual, true));
            arg.Filters.Add(new DataParameter("SoloGestioneDistintePagamenti", "SoloGestioneDistintePagamenti", null, DataType.Int, Operator.NotEqual, true));
        }

        /// <summary>
        /// Limits the analytic numbering classes to the exercise equal to the year of the
        /// application date, evaluated each time the lookup opens.
        /// </summary>
        private void ClasseDefaultMovimentiAnalitica_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Shows only accounts whose TipoCliFor equals ClientiEFornitori.
        /// </summary>
        private void CodContropartita_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new Pellarex.EstroAF.DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagrafica.ClientiEFornitori));
        }

        /// <summary>
        /// Builds the warehouse-causal lookup filter: one TipoControparte condition, at most one
        /// IncrementaBollettario condition, and always the last two conditions; e.g. a
        /// FatturaEmessa in CicloAttivo gets TipoControparte Fornitore, IncDDT CicloAttivo,
        /// MovimentoAValore false and FlagQtaDisponibile other than 0.
        /// </summary>
        protected void CodCausaleMag_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || this.Entity.TipoFamiglia == TipoFamigliaDocumento.Documenti_su_WMS || this.Entity.TipoDocumento == TipologiaDocumento.Movimento_extracontabile)
            {
                // Within active-cycle, WMS and extra-accounting types, Resa filters on Cliente and
                // every other type on Fornitore, except RicevutaFiscale described below.
                if (this.Entity.TipoDocumento == TipologiaDocumento.Resa)
                {
                    arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Cliente));
                }
                else if (this.Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscale)
                {
                    // RicevutaFiscale takes the counterpart kind from the linked accounting causal
                    // when one is set and its kind is not Nessuna; otherwise it falls back to
                    // Fornitore.
                    if (this.Entity.CausaleContabileEDI != null && this.Entity.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
                    {
                        arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, this.Entity.CausaleContabileEDI.TipoAnagrafica));
                    }
                    else
                    {
                        arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Fornitore));
                    }
                }
                else
                {
                    arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Fornitore));
                    // Accompanying emitted credit notes look for causals that increment the
                    // passive-cycle bollettario; they are excluded from the generic IncDDT filter
                    // further down, so this is their only one.
                    if (this.Entity.Accompagnatoria && (this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == TipologiaDocumento.Nota_di_credito_costo))
                    {
                        arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.CicloPassivo));
                    }
                }
            }
            else if (this.Entity.TipoDocumento == TipologiaDocumento.Carico_da_cliente)
            {
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Fornitore));
            }
            else
            {
                // All other types filter on Cliente; accompanying received credit notes add the
                // active-cycle IncDDT condition, which is their only one because the block below
                // skips credit notes.
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Cliente));
                if (this.Entity.Accompagnatoria)
                {
                    if (this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta || this.Entity.TipoDocumento == TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita)
                    {
                        arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.CicloAttivo));
                    }
                }
            }

            // Non-credit-note types get exactly one IncDDT condition: CicloAttivo for WMS and
            // extra-accounting movements, otherwise the entity's own family.
            if (this.Entity.TipoDocumento != TipologiaDocumento.NotaDiCreditoRicevuta &&
                this.Entity.TipoDocumento != TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita &&
                this.Entity.TipoDocumento != TipologiaDocumento.NotaDiCreditoEmessa &&
                this.Entity.TipoDocumento != TipologiaDocumento.Nota_di_credito_costo)
            {
                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.Documenti_su_WMS || this.Entity.TipoDocumento == TipologiaDocumento.Movimento_extracontabile)
                {
                    arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.CicloAttivo));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, this.Entity.TipoFamiglia));
                }
            }
            arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.NotEqual, 0));
        }

        /// <summary>
        /// The non-spreadsheet schema lookup: CicloAttivo maps to the active schema family and
        /// every other family, WMS included, to the passive one; Xls files are excluded.
        /// </summary>
        private void SchemaImportazione_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? TipoFamigliaSchemaImportazioneFile.CicloAttivo : TipoFamigliaSchemaImportazioneFile.CicloPassivo));
            filter.Filters.Add(new DataParameter("TipoFile", "TipoFile", null, DataType.Int, Operator.NotEqual, TipoEstensioneFileImportazione.Xls));
        }
        /// <summary>
        /// Same family mapping as the schema filter above, but only Xls files are listed.
        /// </summary>
        private void SchemaImportazioneXls_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? TipoFamigliaSchemaImportazioneFile.CicloAttivo : TipoFamigliaSchemaImportazioneFile.CicloPassivo));
            filter.Filters.Add(new DataParameter("TipoFile", "TipoFile", null, DataType.Int, Operator.Equal, TipoEstensioneFileImportazione.Xls));
        }

        /// <summary>
        /// Classes of the application-date year; any family other than CicloPassivo filters
        /// TipoOrdine on Fornitore, while in CicloPassivo only OrdineAFornitore and
        /// RichiestaDiOffertaFornitore add a filter, on Cliente, and other passive types get none.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg filter)
        {

            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            if (this.Entity.TipoFamiglia != TipoFamigliaDocumento.CicloPassivo)
            {
                filter.Filters.Add(new DataParameter("TipoOrdine", "TipoOrdine", null, DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Fornitore));
            }
            else
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || this.Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
                {
                    filter.Filters.Add(new DataParameter("TipoOrdine", "TipoOrdine", null, DataType.Int, Operator.Equal, TipoControparte.Cliente));
                }
            }
        }

        /// <summary>
        /// Offer classes of the application-date year whose TipoOfferta equals the entity's family
        /// value.
        /// </summary>
        private void CodClasseOfferta_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            filter.Filters.Add(new DataParameter("TipoOfferta", "TipoOfferta", null, DataType.Int, Operator.Equal, this.Entity.TipoFamiglia));
        }

        /// <summary>
        /// Always limits types to the entity's family; for a new record outside WMS it also removes
        /// types whose module is not licensed, and families other than the two cycles may pick only
        /// Movimento_extracontabile.
        /// </summary>
        private void TipoDocumento_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Famiglia", "Famiglia", null, DataType.Int, Operator.Equal, this.Entity.TipoFamiglia));
            // Existing records skip the license rules, so a type already saved still appears even
            // when its module is no longer enabled.
            if (this.Entity.EntityState == CardEntityState.Added && this.Entity.TipoFamiglia != TipoFamigliaDocumento.Documenti_su_WMS)
            {
                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    if (!LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
                    {
                        filter.Filters.Add(new DataParameter("TipoDocumentoOff", "TipoDocumento", null, DataType.Int, Operator.NotEqual, TipologiaDocumento.OffertaDiVendita));
                    }
                }
                else if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    // Without the Acquisti module both PropostaDiAcquisto and
                    // RichiestaDiOffertaFornitore are removed; without Terzisti, OrdineProduzione
                    // is removed; each condition has its own parameter name.
                    if (!LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
                    {
                        filter.Filters.Add(new DataParameter("TipoDocumentoRda", "TipoDocumento", null, DataType.Int, Operator.NotEqual, TipologiaDocumento.PropostaDiAcquisto));
                    }

                    if (!LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
                    {
                        filter.Filters.Add(new DataParameter("TipoDocumentoRoaf", "TipoDocumento", null, DataType.Int, Operator.NotEqual, TipologiaDocumento.RichiestaDiOffertaFornitore));
                    }

                    if (!LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                    {
                        filter.Filters.Add(new DataParameter("TipoDocumentoTerz", "TipoDocumento", null, DataType.Int, Operator.NotEqual, TipologiaDocumento.OrdineProduzione));
                    }
                }
                else
                {
                    // The branches are exclusive, so the parameter name used here never appears
                    // twice in one filter.
                    filter.Filters.Add(new DataParameter("TipoDocumentoOff", "TipoDocumento", null, DataType.Int, Operator.Equal, TipologiaDocumento.Movimento_extracontabile));
                }
            }
        }

        /// <summary>
        /// The column holding the year differs by view: the two SezionaliContabili views filter
        /// CodEsercizio, the IVA sezionale views filter Anno, both set to the application-date
        /// year.
        /// </summary>
        protected virtual void SezionaleIva_BrowserFilter(BrowserFilterArg filter)
        {
            if (this.SezionaleIva.ViewName == "SezionaliContabili" || this.SezionaleIva.ViewName == "SezionaliContabiliProvv")
            {
                filter.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            }
            else
            {
                filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            }
        }

        /// <summary>
        /// Provisional sezionali of the application-date exercise.
        /// </summary>
        private void SezionaleProvv_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Bollettari of the application-date year.
        /// </summary>
        protected void CodBollettario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// With a Standard prima nota the causal list is narrowed by VAT register, VAT sign and
        /// operation derived from the type; any other prima nota kind shows only causals with
        /// TipoRegIva 0.
        /// </summary>
        private void CodCausaleCont_BrowserFilter(BrowserFilterArg filter)
        {
            if (this.Entity.TipoPrimaNota == TipoPrimaNotaContabileDoc.Standard)
            {
                // Types not matched by the switch keep these starting values, so they filter on
                // register Nessuno, sign Nessuno and operation Tutti.
                OperazioneContabile TMC = OperazioneContabile.Tutti;
                TipoRegistro tipoReg = TipoRegistro.Nessuno;
                Segno sm = Segno.Nessuno;
                switch (this.Entity.TipoDocumento)
                {
                    case TipologiaDocumento.FatturaEmessa:
                        sm = Segno.Positivo;
                        tipoReg = TipoRegistro.Vendite;
                        TMC = OperazioneContabile.Normale;
                        break;
                    case TipologiaDocumento.Fattura_di_costo:
                        sm = Segno.Positivo;
                        tipoReg = TipoRegistro.Vendite;
                        TMC = OperazioneContabile.Normale;
                        break;
                    // e.g. NotaDiCreditoEmessa yields sign Negativo, register Vendite and
                    // operation Storno, so only causals with those three values remain.
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                        sm = Segno.Negativo;
                        tipoReg = TipoRegistro.Vendite;
                        TMC = OperazioneContabile.Storno;
                        break;
                    case TipologiaDocumento.Nota_di_credito_costo:
                        sm = Segno.Negativo;
                        tipoReg = TipoRegistro.Vendite;
                        TMC = OperazioneContabile.Storno;
                        break;
                    case TipologiaDocumento.RicevutaFiscale:
                        sm = Segno.Positivo;
                        tipoReg = TipoRegistro.Corrispettivi;
                        TMC = OperazioneContabile.Normale;
                        break;
                    case TipologiaDocumento.Ricevuta_fiscale_di_costo:
                        sm = Segno.Positivo;
                        tipoReg = TipoRegistro.Corrispettivi;
                        TMC = OperazioneContabile.Normale;
                        break;
                    case TipologiaDocumento.FatturaRicevuta:
                        sm = Segno.Positivo;
                        tipoReg = TipoRegistro.Acquisti;
                        TMC = OperazioneContabile.Storno;
                        break;
                    case TipologiaDocumento.Fattura_ricevuta_di_vendita:
                        sm = Segno.Positivo;
                        tipoReg = TipoRegistro.Acquisti;
                        TMC = OperazioneContabile.Storno;
                        break;
                    case TipologiaDocumento.NotaDiCreditoRicevuta:
                        sm = Segno.Negativo;
                        tipoReg = TipoRegistro.Acquisti;
                        TMC = OperazioneContabile.Normale;
                        break;
                    case TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita:
                        sm = Segno.Negativo;
                        tipoReg = TipoRegistro.Acquisti;
                        TMC = OperazioneContabile.Normale;
                        break;
                }
                // The third argument binds the conditions to the COGViewCausaliContabili source.
                filter.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGViewCausaliContabili", DataType.Int, Operator.Equal, tipoReg));
                filter.Filters.Add(new DataParameter("SegnoIva", "SegnoIva", "COGViewCausaliContabili", DataType.Int, Operator.Equal, sm));
                filter.Filters.Add(new DataParameter("Operazione", "Operazione", "COGViewCausaliContabili", DataType.Int, Operator.Equal, TMC));
                // Fiscal receipts also exclude causals whose TipoVentilazione is Ventilabile.
                if (this.Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscale)
                {
                    filter.Filters.Add(new DataParameter("TipoVentilazione", "TipoVentilazione", "COGViewCausaliContabili", DataType.Int, Operator.NotEqual, TipoCorrispettivo.Ventilabile));
                }
            }
            else
            {
                filter.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, 0));
            }
        }

        #region Metodi di utility
        /// <summary>
        /// The accounting causal and the sezionale are editable only when ProprietaPN holds a
        /// non-blank code; blank or whitespace locks both.
        /// </summary>
        protected void AbilitaControlliPrimaNota()
        {
            var disabilitaControlli = string.IsNullOrWhiteSpace(Entity.ProprietaPN);
            CodCausaleCont.IsReadOnly = disabilitaControlli;
            SezionaleIva.IsReadOnly = disabilitaControlli;
        }

        /// <summary>
        /// Avanzata prima nota uses the Cont properties view; every other kind, Standard included,
        /// uses the Doc view.
        /// </summary>
        private void ImpostaViewNameProprietaPN()
        {
            if (this.Entity.TipoPrimaNota == TipoPrimaNotaContabileDoc.Avanzata)
            {
                ProprietaPN.ViewName = "ProprietaPrimeNoteCont";
            }
            else ProprietaPN.ViewName = "ProprietaPrimeNoteDoc";
        }

        /// <summary>
        /// Chooses the sezionale view: cost-side and received-sale documents use provisional
        /// sezionali, OrdineDaCliente and RapportoIntervento the active IVA sezionali, and other
        /// types follow the linked causal's register or, without a valid causal, the family.
        /// </summary>
        private void ImpostaViewNameSezionale()
        {
            switch (this.Entity.TipoDocumento)
            {
                case TipologiaDocumento.Fattura_di_costo:
                case TipologiaDocumento.Nota_di_credito_costo:
                case TipologiaDocumento.Ricevuta_fiscale_di_costo:
                case TipologiaDocumento.Fattura_ricevuta_di_vendita:
                case TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita:
                    this.SezionaleIva.ViewName = "SezionaliContabiliProvv";
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.RapportoIntervento:
                    this.SezionaleIva.ViewName = "SezionaliIvaAttivi";
                    break;

                default:
                    // With a valid causal the register decides, e.g. Acquisti gives
                    // SezionaliIvaPassivi and Corrispettivi gives SezionaliIvaCorrispettivi; any
                    // other register gives SezionaliContabili.
                    if (this.Entity.CausaleContabileEDI.IsValid)
                    {
                        switch (this.Entity.CausaleContabileEDI.TipoRegistro)
                        {
                            case TipoRegistro.Acquisti:
                                this.SezionaleIva.ViewName = "SezionaliIvaPassivi";
                                break;
                            case TipoRegistro.Vendite:
                                this.SezionaleIva.ViewName = "SezionaliIvaAttivi";
                                break;
                            case TipoRegistro.Corrispettivi:
                                this.SezionaleIva.ViewName = "SezionaliIvaCorrispettivi";
                                break;
                            default:
                                this.SezionaleIva.ViewName = "SezionaliContabili";
                                break;
                        }
                    }
                    else
                    {
                        // Without a valid causal the default is SezionaliContabili, replaced by
                        // the active or passive IVA view for the two cycle families.
                        this.SezionaleIva.ViewName = "SezionaliContabili";
                        if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        {
                            this.SezionaleIva.ViewName = "SezionaliIvaAttivi";
                        }

                        if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                        {
                            this.SezionaleIva.ViewName = "SezionaliIvaPassivi";
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the bollettario lock for orders and warehouse movements, leaving it unchanged for
        /// other types, then hides every document-specific container so AbilitaDynamicContainer can
        /// reveal only the current one.
        /// </summary>
        protected void DisabilitaControlli()
        {
            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || this.Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
            {
                this.CodBollettario.IsReadOnly = true;
            }
            else if (this.Entity.TipoDocumento == TipologiaDocumento.Carico || this.Entity.TipoDocumento == TipologiaDocumento.Carico_da_cliente ||
              this.Entity.TipoDocumento == TipologiaDocumento.Scarico || this.Entity.TipoDocumento == TipologiaDocumento.Resa)
            {
                this.CodBollettario.IsReadOnly = false;
            }

            this.DynamicContainers.HiddenContainers.Add("Doc_OrdFor");
            this.DynamicContainers.HiddenContainers.Add("Doc_DdtRicevuto");
            this.DynamicContainers.HiddenContainers.Add("Doc_DdtRicevutoCliente");
            this.DynamicContainers.HiddenContainers.Add("Doc_FattRicevute");
            this.DynamicContainers.HiddenContainers.Add("Doc_NoteCredRicevute");
            this.DynamicContainers.HiddenContainers.Add("Doc_RichiesteAcquisti");
            this.DynamicContainers.HiddenContainers.Add("Doc_OrdineLavorazione");
            this.DynamicContainers.HiddenContainers.Add("Doc_RichiestaOffertaFornitore");
            this.DynamicContainers.HiddenContainers.Add("Doc_OffVen");
            this.DynamicContainers.HiddenContainers.Add("Doc_OrdCli");
            this.DynamicContainers.HiddenContainers.Add("Doc_DdtEmesso");
            this.DynamicContainers.HiddenContainers.Add("Doc_FattEmesse");
            this.DynamicContainers.HiddenContainers.Add("Doc_NoteCredEmesse");
            this.DynamicContainers.HiddenContainers.Add("Doc_RicFis");
            this.DynamicContainers.HiddenContainers.Add("Doc_DdtEmessoFornitore");
            this.DynamicContainers.HiddenContainers.Add("DefaultPercipienti");
            this.DynamicContainers.HiddenContainers.Add("Doc_Cont");
            this.DynamicContainers.HiddenContainers.Add("Doc_Intervento");
            this.DynamicContainers.HiddenContainers.Add("Doc_Contratto");
            this.DynamicContainers.HiddenContainers.Add("Doc_PackingList");
            // Uses the family that UtilityGestionale derives from the type, not
            // Entity.TipoFamiglia; passive or undefined types hide Acquisto and unhide
            // Contropartita, Analitica and ParametriEsplosioneDistintaBase.
            if (UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo || UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == TipoFamigliaDocumento.Nessuno)
            {
                this.DynamicContainers.HiddenContainers.Add("Acquisto");
                this.DynamicContainers.HiddenContainers.Remove("Contropartita");
                this.DynamicContainers.HiddenContainers.Remove("Analitica");
                this.DynamicContainers.HiddenContainers.Remove("ParametriEsplosioneDistintaBase");
            }
            else
            {
                this.DynamicContainers.HiddenContainers.Remove("Acquisto");
            }

        }

        /// <summary>
        /// Must run after DisabilitaControlli: PrezziSconti is unhidden first, then the current
        /// type's container is removed from the hidden set and some types hide extra sections.
        /// </summary>
        protected void AbilitaDynamicContainer()
        {
            this.DynamicContainers.HiddenContainers.Remove("PrezziSconti");
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.Nessuno:
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_OrdFor");
                    this.DynamicContainers.HiddenContainers.Remove("DefaultPercipienti");
                    break;
                case TipologiaDocumento.Carico:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_DdtRicevuto");
                    this.DynamicContainers.HiddenContainers.Remove("DefaultPercipienti");
                    break;
                case TipologiaDocumento.Carico_da_cliente:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_DdtRicevutoCliente");
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.Fattura_ricevuta_di_vendita:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_FattRicevute");
                    this.DynamicContainers.HiddenContainers.Remove("DefaultPercipienti");
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_NoteCredRicevute");
                    this.DynamicContainers.HiddenContainers.Remove("DefaultPercipienti");
                    break;
                // Purchase proposals show their own container and Acquisto but hide prices,
                // counterpart account and bill-of-materials parameters.
                case TipologiaDocumento.PropostaDiAcquisto:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_RichiesteAcquisti");
                    this.DynamicContainers.HiddenContainers.Remove("Acquisto");
                    this.DynamicContainers.HiddenContainers.Add("PrezziSconti");
                    this.DynamicContainers.HiddenContainers.Add("Contropartita");
                    this.DynamicContainers.HiddenContainers.Add("ParametriEsplosioneDistintaBase");
                    break;
                case TipologiaDocumento.OrdineProduzione:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_OrdineLavorazione");
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_RichiestaOffertaFornitore");
                    break;
                case TipologiaDocumento.OffertaDiVendita:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_OffVen");
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_OrdCli");
                    this.DynamicContainers.HiddenContainers.Remove("Doc_Cont");
                    break;
                case TipologiaDocumento.Scarico:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_DdtEmesso");
                    break;
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.Fattura_di_costo:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_FattEmesse");
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.Nota_di_credito_costo:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_NoteCredEmesse");
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.Ricevuta_fiscale_di_costo:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_RicFis");
                    break;
                case TipologiaDocumento.Resa:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_DdtEmessoFornitore");
                    break;
                // Intervention reports hide several sections and show Analitica only when
                // GestioneAnaliticaInterventi is set.
                case TipologiaDocumento.RapportoIntervento:
                    this.DynamicContainers.HiddenContainers.Add("Lavorazioni");
                    this.DynamicContainers.HiddenContainers.Add("Agenti");
                    this.DynamicContainers.HiddenContainers.Add("SchedaTrasporto");
                    this.DynamicContainers.HiddenContainers.Add("ParametriEsplosioneDistintaBase");
                    this.DynamicContainers.HiddenContainers.Add("Acquisto");
                    this.DynamicContainers.HiddenContainers.Remove("Doc_Intervento");
                    if (this.Entity.GestioneAnaliticaInterventi)
                    {
                        this.DynamicContainers.HiddenContainers.Remove("Analitica");
                    }
                    else
                    {
                        this.DynamicContainers.HiddenContainers.Add("Analitica");
                    }
                    break;
                case TipologiaDocumento.Contratto_fornitore:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_Contratto");
                    this.DynamicContainers.HiddenContainers.Add("Magazzino");
                    this.DynamicContainers.HiddenContainers.Add("Lavorazioni");
                    this.DynamicContainers.HiddenContainers.Add("Agenti");
                    this.DynamicContainers.HiddenContainers.Add("SchedaTrasporto");
                    this.DynamicContainers.HiddenContainers.Add("ParametriEsplosioneDistintaBase");
                    this.DynamicContainers.HiddenContainers.Add("Acquisto");
                    this.DynamicContainers.HiddenContainers.Add("Impostazioni");
                    break;
                // Extra-accounting movements show only the packing-list container among the
                // document ones and hide most other sections, including prices and counterpart
                // account.
                case TipologiaDocumento.Movimento_extracontabile:
                    this.DynamicContainers.HiddenContainers.Remove("Doc_PackingList");
                    this.DynamicContainers.HiddenContainers.Add("Magazzino");
                    this.DynamicContainers.HiddenContainers.Add("Lavorazioni");
                    this.DynamicContainers.HiddenContainers.Add("Agenti");
                    this.DynamicContainers.HiddenContainers.Add("SchedaTrasporto");
                    this.DynamicContainers.HiddenContainers.Add("ParametriEsplosioneDistintaBase");
                    this.DynamicContainers.HiddenContainers.Add("Acquisto");
                    this.DynamicContainers.HiddenContainers.Add("Impostazioni");
                    this.DynamicContainers.HiddenContainers.Add("Analitica");
                    this.DynamicContainers.HiddenContainers.Add("PrezziSconti");
                    this.DynamicContainers.HiddenContainers.Add("Contropartita");

                    break;
                default:
                    break;
            }

            // Outside WMS, Lavorazioni is hidden for the listed types and shown for all others,
            // and ValoriAcquisto is shown only for active-cycle types other than Resa.
            if (this.Entity.TipoFamiglia != TipoFamigliaDocumento.Documenti_su_WMS)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.Carico || this.Entity.TipoDocumento == TipologiaDocumento.Carico_da_cliente ||
                    this.Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore || this.Entity.TipoDocumento == TipologiaDocumento.PropostaDiAcquisto ||
                    this.Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || this.Entity.TipoDocumento == TipologiaDocumento.Movimento_extracontabile)
                {
                    this.DynamicContainers.HiddenContainers.Add("Lavorazioni");
                }
                else
                {
                    this.DynamicContainers.HiddenContainers.Remove("Lavorazioni");
                }

                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoDocumento != TipologiaDocumento.Resa)
                {
                    this.DynamicContainers.HiddenContainers.Remove("ValoriAcquisto");
                }
                else
                {
                    this.DynamicContainers.HiddenContainers.Add("ValoriAcquisto");
                }
            }
        }

        /// <summary>
        /// Clears the three calculation checkboxes after a user change of type.
        /// </summary>
        protected void ResetCheckBox()
        {
            this.Entity.ControllaCodiceIvaConto = false;
            this.Entity.CalcoliSuImponibile = false;
            this.Entity.RicalcolaValoriRighe = false;
        }

        /// <summary>
        /// Sets the movement-details flag and the automatic load and unload controls from the type
        /// and Accompagnatoria, after the causal lock has been decided elsewhere.
        /// </summary>
        private void ImpostaDettagliMagazzinoObbligatori()
        {
            //Imposto l'abilitazione a seconda del tipo documento scelto
            switch (this.Entity.TipoDocumento)
            {
                // With no type the flag is cleared but left editable, and both automatic-detail
                // controls are locked.
                case TipologiaDocumento.Nessuno:
                    this.Entity.DettagliMovimentazioneObbligatori = false;
                    this.DettagliMovimentazioneObbligatori.IsReadOnly = false;
                    this.CaricaDettagliAutomatici.IsReadOnly = true;
                    this.ScaricaDettagliAutomatici.IsReadOnly = true;
                    break;
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.Fattura_di_costo:
                case TipologiaDocumento.Nota_di_credito_costo:
                case TipologiaDocumento.Ricevuta_fiscale_di_costo:
                case TipologiaDocumento.Fattura_ricevuta_di_vendita:
                case TipologiaDocumento.Nota_di_credito_ricevuta_di_vendita:

                    // For the ten fiscal types the flag equals Accompagnatoria and stays locked
                    // either way; the automatic-detail controls are not touched in this case.
                    if (this.Entity.Accompagnatoria)
                    {
                        this.Entity.DettagliMovimentazioneObbligatori = true;
                        this.DettagliMovimentazioneObbligatori.IsReadOnly = true;
                    }
                    else
                    {
                        this.Entity.DettagliMovimentazioneObbligatori = false;
                        this.DettagliMovimentazioneObbligatori.IsReadOnly = true;
                    }
                    break;
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.PropostaDiAcquisto:
                case TipologiaDocumento.OrdineProduzione:
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    // Order-like types change only while the record is new: the flag is cleared
                    // and the three controls take the lock state of CodCausaleMag, so a causal
                    // that can be set also allows details; existing records keep their values.
                    if (this.Entity.EntityState == CardEntityState.Added)
                    {
                        this.Entity.DettagliMovimentazioneObbligatori = false;
                        this.DettagliMovimentazioneObbligatori.IsReadOnly = this.CodCausaleMag.IsReadOnly;
                        this.CaricaDettagliAutomatici.IsReadOnly = this.CodCausaleMag.IsReadOnly;
                        this.ScaricaDettagliAutomatici.IsReadOnly = this.CodCausaleMag.IsReadOnly;
                    }
                    break;
                default:
                    if (this.Entity.TipoDocumento == TipologiaDocumento.Nessuno)
                    {
                        this.Entity.DettagliMovimentazioneObbligatori = false;
                        this.DettagliMovimentazioneObbligatori.IsReadOnly = false;
                        this.CaricaDettagliAutomatici.IsReadOnly = true;
                        this.ScaricaDettagliAutomatici.IsReadOnly = true;
                    }
                    else
                    {
                        // Any other real type gets details forced on and locked, and both
                        // automatic-detail controls locked.
                        this.Entity.DettagliMovimentazioneObbligatori = true;
                        this.DettagliMovimentazioneObbligatori.IsReadOnly = true;
                        this.CaricaDettagliAutomatici.IsReadOnly = true;
                        this.ScaricaDettagliAutomatici.IsReadOnly = true;
                    }
                    break;
            }
        }

        #endregion

    }
}
