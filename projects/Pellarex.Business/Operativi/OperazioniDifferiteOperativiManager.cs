/*
 * Drives a form that runs deferred operations over a range of documents. The user picks a document
 * type, counterparty, property, numbering series, commessa and date or number bounds, and the
 * manager keeps the related controls, lookup views and flag checkboxes consistent with that
 * choice. OnInit creates the server command and wires view names, browser filters and
 * row-selection handlers onto the control descriptors. OnDataLoaded and OnDataChanged then
 * recompute read-only states and the OperazioniDocumenti defaults as the entity changes. The
 * document type is the central switch: changing it clears dependent fields and flags, rebuilds
 * OperazioniDocumenti, and only then sets read-only rules and the property and numbering views.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pellarex.Operativi
{
    /// <summary>
    /// Form state lives in the base class's mEntity and is read through Entity. The descriptor
    /// properties below are the form's controls. Nothing in this class assigns them, yet OnInit
    /// dereferences them, so they must already be non-null when OnInit runs.
    /// </summary>
    public class OperazioniDifferiteOperativiManager : UIManagerBase
	{
        /// <summary>
        /// Created in OnInit; used here to reach AlbeTor for property and job lookups.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Document type lookup over the TipologieDocumento view. TipoDocumento_BrowserFilter
        /// narrows it by the entity's document family.
        /// </summary>
        public CodeControlDescriptor TipoDocumento { get; protected set; }
        /// <summary>
        /// Counterparty lookup. OnInit starts it on Anagrafiche, and the Proprieta handler switches
        /// it for fiscal receipts. It is read-only when the type is Nessuno or RichiestaDiAcquisto.
        /// </summary>
        public CodeControlDescriptor Controparte { get; protected set; }
        /// <summary>
        /// Property lookup whose view ImpostaViewNameProprieta picks from the document type. It is
        /// read-only while the type is Nessuno.
        /// </summary>
        public CodeControlDescriptor ProprietaDocumento { get; protected set; }
        /// <summary>
        /// Numbering lookup. OnInit starts it on SezionaliIva and ImpostaViewNameNumerazione
        /// replaces that per type. Its current ViewName is also read by Numerazione_BrowserFilter
        /// to choose between year and register filters or the fiscal-year filter, so the two
        /// methods must stay in step.
        /// </summary>
        public CodeControlDescriptor Numerazione { get; protected set; }
        /// <summary>
        /// Document rows list. Selecting a row opens the document card. ImpostaViewNameNumerazione
        /// hides the numbering columns that do not apply to the current type.
        /// </summary>
        public ListViewControlDescriptor RigheDocumenti { get; protected set; }
        /// <summary>
        /// Counterparty header list. Selecting a row opens the counterparty card rather than
        /// closing the window.
        /// </summary>
        public ListViewControlDescriptor TesteDocumenti { get; protected set; }
        /// <summary>
        /// Read-only only while the document type is Nessuno.
        /// </summary>
        public ControlDescriptor EscludiGiaRegistrati { get; protected set; }
        /// <summary>
        /// Read-only only while the document type is Nessuno.
        /// </summary>
        public ControlDescriptor AbilitazioneControlli { get; protected set; }
        /// <summary>
        /// Checkbox bound to Entity.NumerazioneDocumento. ImpostaReadOnlyValue locks it when
        /// closing is on or when NumeraDocumento is listed in OperazioniDocumenti.ReadOnlyValues.
        /// </summary>
        public ControlDescriptor NumerazioneDocumento { get; protected set; }
        /// <summary>
        /// Checkbox bound to Entity.RegistrazioneDocumento. It is locked when closing is on or when
        /// RegistraDocumento is listed in ReadOnlyValues.
        /// </summary>
        public ControlDescriptor RegistrazioneDocumento { get; protected set; }
        /// <summary>
        /// Checkbox for Entity.RegistrazioneMagazzino. It is locked when closing is on or when
        /// RegistraMagazzino is listed in ReadOnlyValues.
        /// </summary>
        public ControlDescriptor RegistraMagazzino { get; protected set; }
        /// <summary>
        /// Sub-commessa lookup. It is read-only while no commessa is set, and it is filtered to the
        /// chosen commessa by Sottocommessa_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        /// <summary>
        /// Editable only for sales offers, customer orders, supplier offer requests and supplier
        /// orders, and only while all three operation flags are off. AbilitaChiusuraDocumento
        /// enforces this.
        /// </summary>
        public CodeControlDescriptor ChiusuraDocumento { get; protected set; }
        /// <summary>
        /// Outcome control with positive and negative lists. ImpostaViewNameNumerazione gives both
        /// lists the same hidden columns as RigheDocumenti, and a selection in the positive list
        /// opens the document card.
        /// </summary>
        public OperationResultControlDescriptor Esito { get; protected set; }

        /// <summary>
        /// Typed view of the base entity. The cast throws InvalidCastException if mEntity holds any
        /// other type.
        /// </summary>
        public OperazioniDifferiteOperativiEntity Entity
		{
            get { return (OperazioniDifferiteOperativiEntity)mEntity; }
		}
        public OperazioniDifferiteOperativiManager()
		{}

		/// <summary>
		/// Wiring happens once. Each handler is a lambda that calls back into this instance, so it
		/// reads Entity when the user acts, not when the handler is attached.
		/// </summary>
		public override void OnInit()
		{
            // Must be created before any data-change handling, because the Proprieta and Commessa
            // cases reach AlbeTor through this command.
            mServerCommand = CreateCommand<WizardCommand>();

            Sottocommessa.ViewName = "SottoCommesse";

            // Only offers sub-commesse of the current commessa; see Sottocommessa_BrowserFilter.
            Sottocommessa.BrowserFilter = (arg) => this.Sottocommessa_BrowserFilter(arg);

            TipoDocumento.ViewName = "TipologieDocumento";

            // Restricts selectable document types to the entity's family.
            TipoDocumento.BrowserFilter = arg => this.TipoDocumento_BrowserFilter(arg);

            Controparte.ViewName = "Anagrafiche";

            Numerazione.ViewName = "SezionaliIva";

            // The year filter is computed from the date bounds each time the browser opens, so
            // changing dates after setup still takes effect.
            Numerazione.BrowserFilter = arg => Numerazione_BrowserFilter(arg);

            // Both lists and the positive outcome list reuse the same pattern: keep the window
            // open and show a card for the selected item.
            RigheDocumenti.UserSelect = arg => this.RigheDocumenti_UserSelect(arg);

            TesteDocumenti.UserSelect = arg => this.TesteDocumenti_UserSelect(arg);

            Esito.PositiveControlDescriptor.UserSelect = (arg) => Esito_PositiveControlDescriptor_UserSelect(arg);
        }

        /// <summary>
        /// Runs after the entity is loaded. The sub-commessa lock is set first, then AbilitaCampi,
        /// then OperazioniDocumenti is rebuilt. AbilitaCampi also decides whether ChiusuraDocumento
        /// is editable, using the three flags as they were loaded.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Blank or whitespace-only commessa counts as none, so the sub-commessa cannot be
            // edited without a parent.
            Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);

            AbilitaCampi();

            // A fresh OperazioniDocumenti is built from defaults derived from the current type and
            // flags, so a loaded entity never keeps a stale instance.
            OperazioniDocumenti docOperazioni = new OperazioniDocumenti();

            docOperazioni.SetDefaultOperazioni(this.ImpostaOperazioniDocumentiParamEntity());

            Entity.OperazioniDocumenti = docOperazioni;

            // The new instance is stored on the entity and also passed to SetOperazioniDocumenti,
            // so the entity can apply it to its own fields. Both steps are repeated whenever the
            // type changes.
            Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
        }

        /// <summary>
        /// Only the LastPhase action is refused; every other action name is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "LastPhase")
                return false;

            return true;
        }

        /// <summary>
        /// The base handler runs first. Dispatch then compares e.Property against nameof of the
        /// entity members, so renaming a property keeps the match.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(Entity.TipoDocumento):
                    TipoDocumento_DataChanged();
                    break;

                case nameof(Entity.Proprieta):
                    // Only fiscal receipts and their proforma switch the counterparty view. For
                    // every other type this case leaves the view as it was.
                    if ((Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscale) || (Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscaleProforma))
                    {
                        // Fetches the sales document property and casts it to
                        // ProprietaDocumentoOperativo. A cash-register anagrafica type on its EDI
                        // accounting causal selects the cash registers view; anything else selects
                        // the customer registry.
                        if (((ProprietaDocumentoOperativo)this.mServerCommand.AlbeTor.GetProprietaDocumentoVendita(Entity.Proprieta)).CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi)
                            this.Controparte.ViewName = "CasseCorrispettivi";
                        else
                            this.Controparte.ViewName = "AnagraficaClienti";
                    }
                    break;

                case nameof(Entity.Commessa):
                    // Re-evaluated on every commessa change so the lock follows the parent field.
                    Sottocommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);

                    if (!String.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        // The commessa is looked up by code so its default sub-commessa can be
                        // copied in.
                        Commessa commessa = this.mServerCommand.AlbeTor.GetCommessa(Entity.Commessa);
                        OnDataChanged_Commessa(commessa);
                    }
                    else
                    {
                        // Clearing the commessa clears the sub-commessa as well, so no
                        // sub-commessa outlives its parent.
                        Entity.Sottocommessa = String.Empty;
                    }
                    break;

                case nameof(Entity.ChiusuraDocumento):
                    // Turning closing on clears the three operation flags. Turning it off rebuilds
                    // the operations from the current type and flags.
                    if (Entity.ChiusuraDocumento)
                    {
                        Entity.NumerazioneDocumento = false;
                        Entity.RegistrazioneDocumento = false;
                        Entity.RegistrazioneMagazzino = false;
                    }
                    else
                    {
                        // con chiusura documento a false reimposto i valori eventualmente cambiati
                        Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.OnIniData);

                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    }

                    // Runs after both branches, because closing locks all three checkboxes while
                    // the off branch may leave some of them listed as read-only.
                    this.ImpostaReadOnlyValue();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the commessa's default sub-commessa. A null, empty or whitespace default becomes
        /// an empty string, which clears any earlier choice.
        /// </summary>
        private void OnDataChanged_Commessa(Commessa commessa)
        {
            if (!String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                Entity.Sottocommessa = commessa.SottoCommessaDefault;
            else
                Entity.Sottocommessa = String.Empty;
        }

        /// <summary>
        /// Resets everything that depends on the document type, then rebuilds. The flags are
        /// cleared before the parameter entity is built, so the defaults start from all-off flags.
        /// OperazioniDocumenti is replaced before ImpostaReadOnlyValue, which reads its
        /// ReadOnlyValues. AbilitaCampi then sees all flags off, so switching to OrdineDaCliente
        /// leaves ChiusuraDocumento editable. View names are set last. The method is virtual so
        /// derived managers can extend the reset.
        /// </summary>
        protected virtual void TipoDocumento_DataChanged()
        {
            // svuoto i campi pringipali 
            Entity.Controparte = 0;
            Entity.Proprieta = string.Empty;
            Entity.Numerazione = string.Empty;

            // sbianco le checkbox 
            Entity.NumerazioneDocumento = false;
            Entity.RegistrazioneDocumento = false;
            Entity.RegistrazioneMagazzino = false;
            // The exclude-already-numbered option is reset too, so it does not carry over from the
            // previous type.
            Entity.EscludiGiaNumerati = false;
            
            OperazioniDocumenti docOperazioni = new OperazioniDocumenti();

            docOperazioni.SetDefaultOperazioni(this.ImpostaOperazioniDocumentiParamEntity());

            Entity.OperazioniDocumenti = docOperazioni;

            Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);

            ImpostaReadOnlyValue();

            AbilitaCampi();

            this.ImpostaViewNameProprieta();

            this.ImpostaViewNameNumerazione();

        }

        /// <summary>
        /// Closing on locks all three checkboxes. Closing off first unlocks all three, then relocks
        /// each one whose OperazioniDocumenti member name appears in ReadOnlyValues. For example,
        /// if ReadOnlyValues contains only "NumeraDocumento", just NumerazioneDocumento ends up
        /// locked. Names that match none of the three cases are ignored.
        /// </summary>
        protected virtual void ImpostaReadOnlyValue()
        {
            if (Entity.ChiusuraDocumento)
            {
                this.RegistrazioneDocumento.IsReadOnly = true;
                this.NumerazioneDocumento.IsReadOnly = true;
                this.RegistraMagazzino.IsReadOnly = true;
            }
            else
            {
                this.RegistrazioneDocumento.IsReadOnly = false;
                this.NumerazioneDocumento.IsReadOnly = false;
                this.RegistraMagazzino.IsReadOnly = false;
                // Matching is by exact member name through nameof, so entries must spell the
                // OperazioniDocumenti property names exactly.
                foreach (string strValue in Entity.OperazioniDocumenti.ReadOnlyValues)
                    switch (strValue)
                    {
                        case nameof(Entity.OperazioniDocumenti.RegistraDocumento):
                            this.RegistrazioneDocumento.IsReadOnly = true;
                            break;
                        case nameof(Entity.OperazioniDocumenti.NumeraDocumento):
                            this.NumerazioneDocumento.IsReadOnly = true;
                            break;
                        case nameof(Entity.OperazioniDocumenti.RegistraMagazzino):
                            this.RegistraMagazzino.IsReadOnly = true;
                            break;
                    }
            }
        }

        /// <summary>
        /// Decides whether closing may be chosen. For the four listed types it is editable only
        /// while numbering, registration and warehouse flags are all off. If any flag is on, it is
        /// locked and forced to false; for example, OrdineAFornitore with RegistrazioneMagazzino on
        /// gives a locked, unchecked box. Every other type always gets a locked, false box. The
        /// method is virtual, so derived managers can widen the set of types.
        /// </summary>
        protected virtual void AbilitaChiusuraDocumento()
        {
            // abilitazione anche per le richieste di offerta a fornitore e per gli ordini passivi
            if ((Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita) 
                || (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente) 
                || (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
                || (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore))
            {
                if (!Entity.NumerazioneDocumento && !Entity.RegistrazioneDocumento && !Entity.RegistrazioneMagazzino)
                    this.ChiusuraDocumento.IsReadOnly = false;
                else
                {
                    this.ChiusuraDocumento.IsReadOnly = true;
                    Entity.ChiusuraDocumento = false;
                }
            }
            else
            {
                this.ChiusuraDocumento.IsReadOnly = true;
                // negli altri casi il campo DEVE essere a false
                Entity.ChiusuraDocumento = false;
            }
        }

        /// <summary>
        /// Sets read-only states from the document type, then, when the type is Nessuno, resets the
        /// search fields. AbilitaChiusuraDocumento runs last, so it always evaluates the state left
        /// by this reset.
        /// </summary>
        protected void AbilitaCampi()
        {
            // The counterparty is locked for RichiestaDiAcquisto as well as Nessuno.
            // ImpostaViewNameNumerazione also hides the RagioneSociale column for that type.
            Controparte.IsReadOnly = ((Entity.TipoDocumento == TipologiaDocumento.Nessuno) || (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiAcquisto));

            ProprietaDocumento.IsReadOnly = (Entity.TipoDocumento == TipologiaDocumento.Nessuno);

            Numerazione.IsReadOnly = (Entity.TipoDocumento == TipologiaDocumento.Nessuno);

            AbilitazioneControlli.IsReadOnly = (Entity.TipoDocumento == TipologiaDocumento.Nessuno);

            EscludiGiaRegistrati.IsReadOnly = (Entity.TipoDocumento == TipologiaDocumento.Nessuno);

            // With no type selected, the counterparty, numbering, property and document number
            // bounds are emptied.
            if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                Entity.Controparte = 0;

                // The date bounds are reset to the whole month of the application date:
                // UltimoGiornoMese gives the upper bound here and PrimoGiornoMese the lower bound
                // below. An application date in mid-month therefore yields that month's first and
                // last days.
                Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

                Entity.ANumeroDocumento = string.Empty;

                Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);

                Entity.DaNumeroDocumento = string.Empty;

                Entity.Numerazione = string.Empty;

                Entity.Proprieta = String.Empty;
            }

            // Called after the read-only and reset steps so the closing rule sees the final type
            // and flags.
            AbilitaChiusuraDocumento();
        }

        /// <summary>
        /// Maps each document type to its property lookup view. Types with no case, such as Nessuno
        /// and OrdineLavorazione, leave ProprietaDocumento.ViewName at its previous value.
        /// </summary>
        protected void ImpostaViewNameProprieta()
        {
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    ProprietaDocumento.ViewName = "ProprietaOfferteDiVendita";
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    ProprietaDocumento.ViewName = "ProprietaOrdineDaCliente";
                    break;
                case TipologiaDocumento.DDTEmesso:
                    ProprietaDocumento.ViewName = "ProprietaDdtEmessi";
                    break;
                case TipologiaDocumento.DDTEmessoAFornitore:
                    ProprietaDocumento.ViewName = "ProprietaDdtEmessiAFornitore";
                    break;
                case TipologiaDocumento.FatturaEmessa:
                    ProprietaDocumento.ViewName = "ProprietaFattureEmesse";
                    break;
                case TipologiaDocumento.FatturaProforma:
                    ProprietaDocumento.ViewName = "ProprietaFattureEmesseProvv";
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoEmesse";
                    break;
                case TipologiaDocumento.NotaDiCreditoProForma:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoEmeProvv";
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                    ProprietaDocumento.ViewName = "ProprietaRicevuteFiscali";
                    break;
                case TipologiaDocumento.RicevutaFiscaleProforma:
                    ProprietaDocumento.ViewName = "ProprietaRicevuteFiscaliProvv";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    ProprietaDocumento.ViewName = "ProprietaOrdiniAFornitore";
                    break;
                case TipologiaDocumento.DDTRicevuto:
                    ProprietaDocumento.ViewName = "ProprietaDdtRicevuti";
                    break;
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    ProprietaDocumento.ViewName = "ProprietaDdtRicevutiDaCliente";
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    ProprietaDocumento.ViewName = "ProprietaFattureRicevute";
                    break;
                case TipologiaDocumento.FatturaRicevutaProForma:
                    ProprietaDocumento.ViewName = "ProprietaFattureRicevuteProvv";
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicevute";
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevutaProForma:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicProvv";
                    break;
                case TipologiaDocumento.RichiestaDiAcquisto:
                    ProprietaDocumento.ViewName = "ProprietaRichDiAcquisto";
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    ProprietaDocumento.ViewName = "ProprietaRichOffertaAFornitore";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The hidden-column lists of the three grids are cleared first, so columns hidden for a
        /// previous type do not pile up across type changes. Each case then picks the numbering
        /// view and hides the two numbering columns that do not apply, leaving one of Classe,
        /// Bollettario or SezionaleIva visible. For example, DDTEmesso shows Bollettario and hides
        /// Classe and SezionaleIva. Types with no case keep the old numbering view and hide
        /// nothing.
        /// </summary>
        protected void ImpostaViewNameNumerazione()
        {
            RigheDocumenti.HiddenColumns.Clear();
            Esito.PositiveControlDescriptor.HiddenColumns.Clear();
            Esito.NegativeControlDescriptor.HiddenColumns.Clear();
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    // Offers are numbered by class, so only Classe stays visible.
                    Numerazione.ViewName = "CodClasseOfferteVendita";

                    RigheDocumenti.HiddenColumns.Add("Bollettario");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    break;
                
                case TipologiaDocumento.OrdineDaCliente:
                    Numerazione.ViewName = "CodClasseOrdiniAttivi";

                    RigheDocumenti.HiddenColumns.Add("Bollettario");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    break;
                
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.DDTEmessoAFornitore:
                    // Sent and received transport documents use booklets (Bollettario), so Classe
                    // and SezionaleIva are hidden.
                    Numerazione.ViewName = "CodBollettariVendita";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    break;
                
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    // Issued invoices and credit notes use VAT sections, so only SezionaleIva
                    // stays visible.
                    Numerazione.ViewName = "SezionaliIvaAttivi";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;
                
                case TipologiaDocumento.RicevutaFiscale:
                    Numerazione.ViewName = "SezionaliIvaCorrispettivi";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;
                
                case TipologiaDocumento.OrdineAFornitore:
                    Numerazione.ViewName = "CodClasseOrdiniPassivi";

                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;
                
                case TipologiaDocumento.DDTRicevuto:
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    Numerazione.ViewName = "CodBollettariAcquisto";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    break;
                
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    Numerazione.ViewName = "SezionaliIvaPassivi";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;
                
                case TipologiaDocumento.RichiestaDiAcquisto:
                    // Purchase requests also hide RagioneSociale, matching the locked counterparty
                    // set by AbilitaCampi.
                    Numerazione.ViewName = "CodClasseRichiesteDiAcquisto";

                    RigheDocumenti.HiddenColumns.Add("RagioneSociale");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("RagioneSociale");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("RagioneSociale");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;
                
                case TipologiaDocumento.OrdineLavorazione:
                    Numerazione.ViewName = "CodClasseOrdiniLavTerzisti";

                    RigheDocumenti.HiddenColumns.Add("Bollettario");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    break;
                
                case TipologiaDocumento.FatturaProforma:
                case TipologiaDocumento.NotaDiCreditoProForma:
                case TipologiaDocumento.RicevutaFiscaleProforma:
                    // Proforma types use SezionaliContabiliProvv. Numerazione_BrowserFilter
                    // recognises that name and filters by fiscal year instead of by year and
                    // register type.
                    Numerazione.ViewName = "SezionaliContabiliProvv";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;

                case TipologiaDocumento.FatturaRicevutaProForma:
                case TipologiaDocumento.NotaDiCreditoRicevutaProForma:
                    Numerazione.ViewName = "SezionaliContabiliProvv";

                    RigheDocumenti.HiddenColumns.Add("Classe");
                    RigheDocumenti.HiddenColumns.Add("Bollettario");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Classe");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    break;

                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    Numerazione.ViewName = "CodClasseRichOfferteForn";

                    RigheDocumenti.HiddenColumns.Add("Bollettario");
                    RigheDocumenti.HiddenColumns.Add("SezionaleIva");

                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("SezionaleIva");

                    Esito.NegativeControlDescriptor.HiddenColumns.Add("Bollettario");
                    Esito.NegativeControlDescriptor.HiddenColumns.Add("SezionaleIva");
                    break;                
            }
        }

        /// <summary>
        /// Builds a new parameter object on each call from the current type and the three operation
        /// flags. Every status flag is false and FromOperazioniDifferite is true, so the result
        /// reflects the entity at the moment of the call.
        /// </summary>
        protected virtual OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity() => new OperazioniDocumentiParamEntity()
        {
            TipoDocumento = Entity.TipoDocumento,
            DocumentoEmesso = false,
            DocumentoRegistrato = false,
            DocumentoRegistratoMagazzino = false,
            DocumentoStampato = false,
            AggiornaValoriMagazzino = false,
            NumeraDocumento = Entity.NumerazioneDocumento,
            RegistraDocumento = Entity.RegistrazioneDocumento,
            RegistraMagazzino = Entity.RegistrazioneMagazzino,
            StampaDocumento = false,
            FromPickingFatturazione = false,
            FromOperazioniDifferite = true
        };

        /// <summary>
        /// Adds an equality filter on CodCommessa in ANAMatriceCommesse only when a commessa is
        /// set. With no commessa the browser is unfiltered, but the control is then read-only
        /// anyway.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!String.IsNullOrWhiteSpace(Entity.Commessa))
                arg.Filters.Add(
                    new DataParameter(parameterName: "CodCommessa", fieldName: "CodCommessa", tableName: "ANAMatriceCommesse", fieldType: DataType.String, opType: Operator.Equal, value: Entity.Commessa)
                    );
        }

        /// <summary>
        /// A Multitipo family offers types from both the active and passive cycles through an IN
        /// filter over their integer codes. Any other family filters on an exact match.
        /// </summary>
        protected void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Multitipo)
            {
                List<int> listFamiglia = new List<int>()
                {
                    (int) TipoFamigliaDocumento.CicloAttivo,
                    (int) TipoFamigliaDocumento.CicloPassivo
                };

                arg.Filters.Add(
                    new DataParameter(
                        parameterName: "Famiglia",
                        fieldName: "Famiglia",
                        tableName: "STDTipologieDocumento",
                        fieldType: DataType.Int,
                        opType: Operator.In,
                        value: listFamiglia.ToArray()
                        )
                    );
            }
            else
            {
                arg.Filters.Add(
                new DataParameter(
                    parameterName: "Famiglia",
                    fieldName: "Famiglia",
                    tableName: "STDTipologieDocumento",
                    fieldType: DataType.Int,
                    opType: Operator.Equal,
                    value: Entity.TipoFamiglia)
                );

                // In the passive cycle, purchase requests are removed from the list of selectable
                // types.
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    arg.Filters.Add(
                    new DataParameter(
                        parameterName: "TipoDocumento",
                        fieldName: "TipoDocumento",
                        tableName: "STDTipologieDocumento",
                        fieldType: DataType.Int,
                        opType: Operator.NotEqual,
                        value: TipologiaDocumento.RichiestaDiAcquisto)
                    );
                }
            }
        }

        /// <summary>
        /// Does nothing when no row is selected or the type is Nessuno. Otherwise the window stays
        /// open and the card for the current document type is opened with the row's IdDoc.
        /// </summary>
        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null && Entity.TipoDocumento != TipologiaDocumento.Nessuno)
            {
                arg.CloseWindow = false;

                var item = arg.CurrentItem as OperazioniDifferiteRiga;

                // Effettua la show card dell'item selezionato
                ClientCommand.ShowCard(ItemName.GetItemName(Entity.TipoDocumento), item.IdDoc);
            }
        }


        /// <summary>
        /// Same behaviour as the positive outcome list: the document card is resolved from the
        /// current type through ItemName.GetItemName and keyed by IdDoc.
        /// </summary>
        protected void RigheDocumenti_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null && Entity.TipoDocumento != TipologiaDocumento.Nessuno)
            {
                arg.CloseWindow = false;

                var item = arg.CurrentItem as OperazioniDifferiteRiga;

                // Effettua la show card dell'item selezionato
                ClientCommand.ShowCard(ItemName.GetItemName(Entity.TipoDocumento), item.IdDoc);
            }
        }

        /// <summary>
        /// Header rows are counterparties, so the card opened is always AnagraficaClienti, keyed by
        /// the row's IdAnagrafica.
        /// </summary>
        protected void TesteDocumenti_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null && Entity.TipoDocumento != TipologiaDocumento.Nessuno)
            {
                arg.CloseWindow = false;

                var item = arg.CurrentItem as OperazioniDifferiteTestaControparte;

                // Effettua la show card dell'item selezionato
                ClientCommand.ShowCard("AnagraficaClienti", item.IdAnagrafica);
            }
        }

        /// <summary>
        /// The year comes from DaDataDocumento when that is set, otherwise from
        /// DaDataRegistrazione, otherwise it is 0. For example, a null DaDataDocumento with
        /// DaDataRegistrazione in year Y gives anno = Y.
        /// </summary>
        private void Numerazione_BrowserFilter(BrowserFilterArg arg)
        {
            //Leggo l'anno dalla dalle date documenti.
            int anno = (DBHelper.IsNullDate(Entity.DaDataDocumento)) ? (DBHelper.IsNullDate(Entity.DaDataRegistrazione)) ? 0 : Entity.DaDataRegistrazione.Year : Entity.DaDataDocumento.Year;

            // With no usable date the numbering browser gets no filter at all.
            if (anno != 0)
            {
                switch (Entity.TipoDocumento)
                {
                    // Requests and offers are filtered on Anno equal to the computed year. The
                    // null table name leaves the field unqualified.
                    case TipologiaDocumento.RichiestaDiAcquisto:
                    case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    case TipologiaDocumento.OffertaDiVendita:
                        {
                            arg.Filters.Add(
                                new DataParameter(
                                    parameterName: "Anno",
                                    fieldName: "Anno",
                                    tableName: null,
                                    fieldType: DataType.Int,
                                    opType: Operator.Equal,
                                    value: anno)
                                );
                            break;
                        }
                    // Orders use the same single Anno filter.
                    case TipologiaDocumento.OrdineDaCliente:
                    case TipologiaDocumento.OrdineLavorazione:
                    case TipologiaDocumento.OrdineAFornitore:
                        {
                            arg.Filters.Add(
                                new DataParameter(
                                    parameterName: "Anno",
                                    fieldName: "Anno",
                                    tableName: null,
                                    fieldType: DataType.Int,
                                    opType: Operator.Equal,
                                    value: anno)
                                );
                            break;
                        }
                    // Transport documents, both sent and received, use the same single Anno
                    // filter.
                    case TipologiaDocumento.DDTEmesso:
                    case TipologiaDocumento.DDTEmessoAFornitore:
                    case TipologiaDocumento.DDTRicevutoDaCliente:
                    case TipologiaDocumento.DDTRicevuto:
                        {
                            arg.Filters.Add(
                                new DataParameter(
                                            parameterName: "Anno",
                                            fieldName: "Anno",
                                            tableName: null,
                                            fieldType: DataType.Int,
                                            opType: Operator.Equal,
                                            value: anno)
                                );
                            break;
                        }
                    case TipologiaDocumento.FatturaEmessa:
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                    case TipologiaDocumento.FatturaProforma:
                    case TipologiaDocumento.NotaDiCreditoProForma:
                        {
                            // The branch depends on the view ImpostaViewNameNumerazione set.
                            // FatturaEmessa and NotaDiCreditoEmessa get SezionaliIvaAttivi and
                            // take the year plus register-type branch. The proforma types get
                            // SezionaliContabiliProvv and take the fiscal-year branch.
                            if (Numerazione.ViewName != "SezionaliContabili" && Numerazione.ViewName != "SezionaliContabiliProvv")
                            {
                                arg.Filters.Add(
                                    new DataParameter(
                                                parameterName: "Anno",
                                                fieldName: "Anno",
                                                tableName: null,
                                                fieldType: DataType.Int,
                                                opType: Operator.Equal,
                                                value: anno)
                                    );

                                // Also fixes the register type to 2 for this group. Receipts use 3
                                // and received invoices use 1 in the cases below.
                                arg.Filters.Add(
                                    new DataParameter(
                                                parameterName: "TipoRegistro",
                                                fieldName: "TipoRegIva",
                                                tableName: null,
                                                fieldType: DataType.Int,
                                                opType: Operator.Equal,
                                                value: 2)
                                    );
                            }
                            else
                            {
                                // Accounting sections are keyed by fiscal year, so the year is
                                // matched against CodEsercizio instead.
                                arg.Filters.Add(
                                new DataParameter(
                                            parameterName: "CodEsercizio",
                                            fieldName: "CodEsercizio",
                                            tableName: null,
                                            fieldType: DataType.Int,
                                            opType: Operator.Equal,
                                            value: anno)
                                );
                            }

                            break;
                        }
                    case TipologiaDocumento.RicevutaFiscale:
                    case TipologiaDocumento.RicevutaFiscaleProforma:
                        {
                            // RicevutaFiscale has SezionaliIvaCorrispettivi and gets the year and
                            // register-type filters. RicevutaFiscaleProforma has
                            // SezionaliContabiliProvv and gets the fiscal-year filter.
                            if (Numerazione.ViewName != "SezionaliContabili" && Numerazione.ViewName != "SezionaliContabiliProvv")
                            {
                                arg.Filters.Add(
                                    new DataParameter(
                                                parameterName: "Anno",
                                                fieldName: "Anno",
                                                tableName: null,
                                                fieldType: DataType.Int,
                                                opType: Operator.Equal,
                                                value: anno)
                                    );

                                arg.Filters.Add(
                                    new DataParameter(
                                                parameterName: "TipoRegistro",
                                                fieldName: "TipoRegIva",
                                                tableName: null,
                                                fieldType: DataType.Int,
                                                opType: Operator.Equal,
                                                value: 3)
                                    );
                            }
                            else
                            {
                                arg.Filters.Add(
                                new DataParameter(
                                            parameterName: "CodEsercizio",
                                            fieldName: "CodEsercizio",
                                            tableName: null,
                                            fieldType: DataType.Int,
                                            opType: Operator.Equal,
                                            value: anno)
                                );
                            }

                            break;
                        }
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.NotaDiCreditoRicevuta:
                    case TipologiaDocumento.FatturaRicevutaProForma:
                    case TipologiaDocumento.NotaDiCreditoRicevutaProForma:
                        {
                            // Received invoices and credit notes use SezionaliIvaPassivi and take
                            // the year and register-type branch. Their proforma types use
                            // SezionaliContabiliProvv and take the fiscal-year branch.
                            if (Numerazione.ViewName != "SezionaliContabili" && Numerazione.ViewName != "SezionaliContabiliProvv")
                            {
                                arg.Filters.Add(
                                    new DataParameter(
                                                parameterName: "Anno",
                                                fieldName: "Anno",
                                                tableName: null,
                                                fieldType: DataType.Int,
                                                opType: Operator.Equal,
                                                value: anno)
                                    );

                                arg.Filters.Add(
                                   new DataParameter(
                                               parameterName: "TipoRegistro",
                                               fieldName: "TipoRegIva",
                                               tableName: null,
                                               fieldType: DataType.Int,
                                               opType: Operator.Equal,
                                               value: 1)
                                   );                                
                            }
                            else
                            {
                            // Same fiscal-year filter as the other proforma groups.
                            arg.Filters.Add(
                            new DataParameter(
                                        parameterName: "CodEsercizio",
                                        fieldName: "CodEsercizio",
                                        tableName: null,
                                        fieldType: DataType.Int,
                                        opType: Operator.Equal,
                                        value: (int)anno)
                            );
                            }

                            break;
                        }
                    // Types with no case, such as Nessuno, add no filter even when a year is
                    // known.
                    default:
                        break;
                }
            }
        }
	
}
}
