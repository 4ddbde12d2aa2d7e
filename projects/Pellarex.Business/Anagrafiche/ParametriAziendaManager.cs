/*
 * Drives the company-parameters card by configuring lookup controls, keeping dependent controls
 * editable or read-only as flags change, and clearing values that lose meaning when their enabling
 * flag is turned off. OnInit binds each code control to a lookup view, a browser start point, an
 * account mask and a filter delegate. OnDataLoaded, OnAfterAction and the two change handlers then
 * reapply the same enable rules from the entity's current state. Edits to values the user context
 * depends on raise UserContextModificato, and any edit inside AltriDatiParametriAzienda clears its
 * Predefinito flag. Address deletions are checked on the server through the command that OnInit
 * creates.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Card manager built on UIManagerBase; it overrides the base lifecycle hooks and keeps its
    /// logic in Entity and in the control descriptors declared below.
    /// </summary>
    public class ParametriAziendaManager : UIManagerBase
    {
        #region Proprietà

        /// <summary>
        /// Typed view of the base field mEntity, which every handler here reads through. The direct
        /// cast throws InvalidCastException if the loaded entity is of another type.
        /// </summary>
        public Pellarex.Anagrafiche.ParametriAziendaEntity Entity
        {
            get { return (Pellarex.Anagrafiche.ParametriAziendaEntity)mEntity; }
        }

        #endregion Proprietà

        #region Service

        /// <summary>
        /// Created in OnInit and used by Indirizzi_BeforeDelete to ask the server whether an
        /// address is in use, so the deletion check depends on OnInit having run first.
        /// </summary>
        protected Pellarex.EstroAF.CardCommand mServerCommand;

        #endregion Service

        #region Costruttori

        /// <summary>
        /// Only chains to the base constructor; descriptor configuration is done in OnInit.
        /// </summary>
        public ParametriAziendaManager() : base() { }

        #endregion Costruttori

        #region ControlDescriptor

        #region Registrazioni Automatiche

        /// <summary>
        /// ImpostaVisibilitaRegistrazioniAutomatiche switches this group of automatic-registration
        /// controls between editable and read-only together, driven by AbilitaRegAutomatiche.
        /// </summary>
        public RadiolistControlDescriptor GestioneDateRegAutomatiche { get; protected set; }
        public CodeControlDescriptor CausaleRegAutomatiche { get; protected set; }
        public CodeControlDescriptor ContiRegAutomatiche { get; protected set; }
        public CodeControlDescriptor ProprietaPNRegAutomatiche { get; protected set; }
        public CodeControlDescriptor SezionaleRegAutomatiche { get; protected set; }

        #endregion Registrazioni Automatiche

        /// <summary>
        /// GestisciAbilitazioneControlliMagazzino locks this control together with ValCategoria
        /// while ValorizzaMagazzino is off, and in that state it also resets the stored valuation
        /// type.
        /// </summary>
        public ComboControlDescriptor TipoValorizzazione { get; protected set; }
        public ControlDescriptor ValCategoria { get; protected set; }

        /// <summary>
        /// Editable only while NoFiltroDepositoInCostoMedioUltimo is on; turning that flag off also
        /// clears EscludiDepositiNonFiscali.
        /// </summary>
        public ControlDescriptor EscludiDepNoFiscali { get; protected set; }

        /// <summary>
        /// Follows ConsideraDataPresuntaConsegnaFido. When that flag is off the control is locked
        /// and the stored number of days is set to zero.
        /// </summary>
        public ControlDescriptor GiorniPresuntaConsegna { get; protected set; }
        /// <summary>
        /// Locked on load once historical records exist and the history module is licensed. No code
        /// here unlocks it again.
        /// </summary>
        public ControlDescriptor StoricizzazioneAnagrafiche { get; protected set; }
        /// <summary>
        /// Configured through InizializzaControlDescriptorConti, so its lookup lists only
        /// sub-accounts whose TipoCliFor is TipoAnagrafica.Nessuno.
        /// </summary>
        public CodeControlDescriptor PianoDeiConti { get; protected set; }

        /// <summary>
        /// Checklist whose single items are locked by adding their property paths to
        /// ReadonlyValues; see AbilitaFlagDDT and AbilitaFlagOrdine.
        /// </summary>
        public ChecklistControlDescriptor Flag { get; protected set; }

        /// <summary>
        /// Set up inline in OnInit with the same mask, start point, filter and view that
        /// InizializzaControlDescriptorConti applies.
        /// </summary>
        public CodeControlDescriptor PianoDeiContiConai { get; protected set; }

        /// <summary>
        /// Looks up in the ContributiConai view.
        /// </summary>
        public CodeControlDescriptor MaterialeConai { get; protected set; }
        public CodeControlDescriptor RapportoConai { get; protected set; }

        /// <summary>
        /// Not configured or toggled by this manager.
        /// </summary>
        public ComboControlDescriptor PosizioneNote { get; protected set; }

        /// <summary>
        /// OnInit filters these two lookups to customer and supplier accounts.
        /// ImpostaViewNameContiClientiFornitori then switches their view between groups and
        /// sub-accounts.
        /// </summary>
        public CodeControlDescriptor ContiClienti { get; protected set; }
        public CodeControlDescriptor ContiFornitori { get; protected set; }

        /// <summary>
        /// These three text controls get a fixed input mask on load, but only when phone-field
        /// formatting is enabled.
        /// </summary>
        public TextControlDescriptor Telefono { get; protected set; }
        public TextControlDescriptor Telefono2 { get; protected set; }
        public TextControlDescriptor Fax { get; protected set; }

        /// <summary>
        /// The two controls are opposites: AbilitaDatiPersonaFisica makes one editable and the
        /// other read-only.
        /// </summary>
        public ControlDescriptor PersonaFisica { get; protected set; }
        public ControlDescriptor NaturaGiuridica { get; protected set; }

        /// <summary>
        /// Editable only when AziendaEsente is set; its lookup is narrowed by
        /// IvaEsente_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor IvaEsente { get; protected set; }

        /// <summary>
        /// Cash-register active IVA sezionale of the current application year, filtered by
        /// SezionaleAutofatture_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor SezionaleAutofatture { get; protected set; }
        public CodeControlDescriptor ClienteIntegrazione { get; protected set; }

        /// <summary>
        /// Both causale lookups use the CausaliContabili view but take disjoint filters on
        /// SegnoIVA.
        /// </summary>
        public CodeControlDescriptor CausaleIntegrazione { get; protected set; }
        public CodeControlDescriptor CausaleIntegrazioneNC { get; protected set; }
        public CodeControlDescriptor CodPagamentoIntegrazione { get; protected set; }

        /// <summary>
        /// Editable only while UsaCassaValoriBollatiVendite is on; switching that flag off empties
        /// the stored account.
        /// </summary>
        public CodeControlDescriptor ContoValoriBollati { get; protected set; }

        /// <summary>
        /// Editable only while RiepilogoIvaInIvaVendite is on; switching that flag off empties the
        /// stored sezionale.
        /// </summary>
        public CodeControlDescriptor SezionaleRiepilogoIva { get; protected set; }

        /// <summary>
        /// Each of these three lookups is editable only while its automatic-numbering flag is on.
        /// Turning a flag off also empties the matching default sezionale.
        /// </summary>
        public CodeControlDescriptor SezionaleIncassi { get; protected set; }
        public CodeControlDescriptor SezionalePagamenti { get; protected set; }
        public CodeControlDescriptor SezionaleEffetti { get; protected set; }

        /// <summary>
        /// DivisaBase and MaskConto are locked unless the entity's AbilitaDivisaBase or
        /// AbilitaMaskConto allows changes. A real change to either value marks the user context as
        /// modified.
        /// </summary>
        public CodeControlDescriptor DivisaBase { get; protected set; }
        public TextControlDescriptor MaskConto { get; protected set; }

        /// <summary>
        /// Address grid whose cell edits and row deletions pass through Indirizzi_BeforeDataEdit
        /// and Indirizzi_BeforeDelete.
        /// </summary>
        public GridControlDescriptor Indirizzi { get; protected set; }
        /// <summary>
        /// Grid column that Indirizzi_BeforeDataEdit leaves editable only on shipping-address rows.
        /// </summary>
        public CodeControlDescriptor Indirizzi_CausaleIntrastat { get; protected set; }

        /// <summary>
        /// Looks up depots; any change to MagazzinoDefault clears the stored default depot.
        /// </summary>
        public CodeControlDescriptor DepositoDefault { get; protected set; }

        /// <summary>
        /// Editable only while AbilitaCalcoloIndiciInserimentoMultiploProdotti is on; switching
        /// that off also clears this detailed flag.
        /// </summary>
        public ControlDescriptor AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato { get; protected set; }

        /// <summary>
        /// The three inventory causale lookups share the CausaliMagazzino view but each has its own
        /// filter.
        /// </summary>
        public CodeControlDescriptor CausaleTestaMovimentoInventario { get; protected set; }
        public CodeControlDescriptor CausaleCaricoRigheMovimentoInventario { get; protected set; }
        public CodeControlDescriptor CausaleScaricoRigheMovimentoInventario { get; protected set; }

        /// <summary>
        /// Limited to numbering classes of the entity's CodiceEsercizio.
        /// </summary>
        public CodeControlDescriptor ClasseDefaultCespiti { get; protected set; }
        /// <summary>
        /// Bound to the displayed serial number; it is editable only when general serial numbering
        /// is on.
        /// </summary>
        public ControlDescriptor UltimoNumeroSerieCespiti { get; protected set; }
        /// <summary>
        /// AbilitaGestioneMatricolato locks this control and Sigla as soon as any matricola exists.
        /// </summary>
        public ControlDescriptor FormatoMatricolaCespiti { get; protected set; }
        public ControlDescriptor Sigla { get; protected set; }

        /// <summary>
        /// Lookup limited to PianoDeiConti entries whose TipoConto is TipoConto.Gruppo.
        /// </summary>
        public CodeControlDescriptor Conti { get; protected set; }
        public ControlDescriptor Coefficiente { get; protected set; }
        public ControlDescriptor Incremento { get; protected set; }

        public CodeControlDescriptor CausaleCaricoSemilavorati { get; protected set; }
        public CodeControlDescriptor CausaleScaricoSemilavorati { get; protected set; }
        public CodeControlDescriptor CausaleScaricoMateriePrime { get; protected set; }

        /// <summary>
        /// Editable only while BloccoMovimentoGeneratoDaDocumento is on; otherwise it is locked and
        /// forced to false.
        /// </summary>
        public ControlDescriptor BloccoMovimentoGeneratoDaDocumentoBloccante { get; protected set; }
        /// <summary>
        /// Locked whenever a customer/supplier record already exists.
        /// </summary>
        public ControlDescriptor CreaContoCliFor { get; protected set; }
        /// <summary>
        /// Uses a sub-account view with the user's account mask and no extra filter.
        /// </summary>
        public CodeControlDescriptor GestioneRateiRisconti { get; protected set; }
        /// <summary>
        /// Editable only while RegistrazioniRateiDettagliate is on.
        /// </summary>
        public ControlDescriptor GestioneRateiRiscontiDettagli { get; protected set; }
        /// <summary>
        /// Editable only while PNGenerataDaDoc is on; switching that off also clears the blocking
        /// flag.
        /// </summary>
        public ControlDescriptor PNGenerataDaDocBloccante { get; protected set; }
        public CodeControlDescriptor ClasseOrdineLavorazione { get; protected set; }

        public CodeControlDescriptor ClasseDefaultMovimentiCDC { get; protected set; }
        public CodeControlDescriptor ContoPagamentoAnticipato { get; protected set; }

        /// <summary>
        /// These sezionale lookups are filtered to the entity's CodiceEsercizio through
        /// BrowserFilter.
        /// </summary>
        public CodeControlDescriptor SezionaleProvvisorio { get; protected set; }
        public CodeControlDescriptor SezionaleContabileDefinitivo { get; protected set; }
        public CodeControlDescriptor SezionaleContabile { get; protected set; }
        /// <summary>
        /// Editable only while SoggettoARitenutaAccontoAttiva is on.
        /// </summary>
        public CodeControlDescriptor PianoDeiContiRitenuta { get; protected set; }
        /// <summary>
        /// Address-type combo in which ImpostaTipoIndirizzi hides every value from 0 to 5 except
        /// the two enum members it keeps.
        /// </summary>
        public ComboControlDescriptor Indirizzi_TipoIndirizzo { get; protected set; }

        /// <summary>
        /// Becomes read-only on load once a separator is set and in use and the Magazzino module is
        /// licensed.
        /// </summary>
        public TextControlDescriptor GenerazioneArticoliSeparatore1 { get; protected set; }
        /// <summary>
        /// Mirrors of IvaBolliAcquisti and ContoBolliAcquisti, kept equal in both directions and
        /// locked when the Percipienti module is licensed.
        /// </summary>
        public CodeControlDescriptor IvaBolliPercipienti { get; protected set; }
        public CodeControlDescriptor PianoDeiContiBolliPercipienti { get; protected set; }
        public CodeControlDescriptor CodIva { get; protected set; }
        /// <summary>
        /// Editable only with automatic registrations on and separate activities off.
        /// </summary>
        public CodeControlDescriptor IvaAlMargine { get; protected set; }

        /// <summary>
        /// Anticipi settings; ClasseNumerazioneAnticipi is editable only with automatic anticipi
        /// numbering.
        /// </summary>
        public CodeControlDescriptor SezionaleAnticipi { get; protected set; }
        public CodeControlDescriptor ClasseNumerazioneAnticipi { get; protected set; }
        public CodeControlDescriptor CausaleAnticipi { get; protected set; }
        public CodeControlDescriptor ProprietaPNAnticipi { get; protected set; }

        /// <summary>
        /// Each coordinate lookup lists coordinates of its own axis plus those of type Tutte.
        /// </summary>
        public CodeControlDescriptor IdCoordinataXTerzista { get; protected set; }
        public CodeControlDescriptor IdCoordinataYTerzista { get; protected set; }
        public CodeControlDescriptor IdCoordinataZTerzista { get; protected set; }
        public CodeControlDescriptor IdCoordinataWTerzista { get; protected set; }

        /// <summary>
        /// Sort-order control that AbilitaFlagOrdinamento toggles from CriterioScaricoManuale.
        /// </summary>
        public ControlDescriptor Ordinamento { get; protected set; }

        /// <summary>
        /// OnInit hides the combo value 1 from this control.
        /// </summary>
        public ComboControlDescriptor TipologiaCommissioni { get; protected set; }

        public CodeControlDescriptor CodConto { get; protected set; }

        /// <summary>
        /// Limited to payment types whose Effetto column is false.
        /// </summary>
        public CodeControlDescriptor TipologiaPagamento { get; protected set; }
        /// <summary>
        /// Editable only while ControlliMagazzinoConferma is on; with that flag off the stored
        /// value is forced to false.
        /// </summary>
        public CodeControlDescriptor ControlloSottoscortaSalvataggio { get; protected set; }
        /// <summary>
        /// Locked when the RelazioniBancarie module is not licensed.
        /// </summary>
        public ControlDescriptor RiconcDett { get; protected set; }

        #endregion ControlDescriptor

        #region Eventi

        /// <summary>
        /// One-time setup. For each code control it gives the lookup view and, where needed, the
        /// browser start point, the user's account mask and a filter delegate that runs each time
        /// the lookup opens.
        /// </summary>
        public override void OnInit()
        {
            // Must be created before any address row is deleted, because Indirizzi_BeforeDelete
            // calls the server through it.
            mServerCommand = base.CreateCommand<CardCommand>();

            // Accrual lookup on a sub-account view that starts at the chart of accounts and uses
            // the current user's mask, with no type filter.
            GestioneRateiRisconti.ViewName = "PianoDeiContiSoloSottocontiP";
            GestioneRateiRisconti.BrowserStart = UIUtility.BrowserStartPDC;
            GestioneRateiRisconti.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            // Gives PianoDeiConti the shared account setup: mask, start point, TipoCliFor filter
            // and sub-account view.
            InizializzaControlDescriptorConti(PianoDeiConti);

            // This sub-account view is only the initial one; OnDataLoaded and the
            // CreaAutomaticamentePianoConti change switch it through
            // ImpostaViewNameContiClientiFornitori.
            ContiClienti.ViewName = "PianoDeiContiSoloSottoconti";
            ContiClienti.BrowserFilter = ContiClienti_BrowserFilter;
            ContiClienti.BrowserStart = UIUtility.BrowserStartPDC;
            ContiFornitori.ViewName = "PianoDeiContiSoloSottoconti";
            ContiFornitori.BrowserFilter = ContiFornitori_BrowserFilter;
            ContiFornitori.BrowserStart = UIUtility.BrowserStartPDC;

            MaterialeConai.ViewName = "ContributiConai";

            // The two IVA lookups share a view but not a filter: IvaEsente adds type and
            // stamp-duty conditions on top of the validity-date filter that both use.
            IvaEsente.ViewName = "AliquoteIva";
            IvaEsente.BrowserFilter = IvaEsente_BrowserFilter;
            CodIva.ViewName = "AliquoteIva";
            CodIva.BrowserFilter = CodIva_BrowserFilter;

            // Fiscal-integration defaults: a customer, the invoice and credit-note causali, and a
            // payment condition, each narrowed by its own filter.
            ClienteIntegrazione.ViewName = "AnagraficaClienti";
            CausaleIntegrazione.ViewName = "CausaliContabili";
            CausaleIntegrazione.BrowserFilter = Causale_BrowserFilter;
            CausaleIntegrazioneNC.ViewName = "CausaliContabili";
            CausaleIntegrazioneNC.BrowserFilter = CausaleNC_BrowserFilter;
            CodPagamentoIntegrazione.ViewName = "CondizioniPagamento";
            CodPagamentoIntegrazione.BrowserFilter = CodPagamentoIntegrazione_BrowserFilter;
            SezionaleAutofatture.ViewName = "SezionaliIvaAttivi";
            SezionaleAutofatture.BrowserFilter = SezionaleAutofatture_BrowserFilter;

            // Stamp-duty cash account lookup on sub-accounts, with the mask taken from the current
            // user context.
            ContoValoriBollati.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoValoriBollati.BrowserStart = UIUtility.BrowserStartPDC;
            ContoValoriBollati.ViewName = "PianoDeiContiSoloSottocontiP";

            SezionaleRiepilogoIva.ViewName = "SezionaliIvaAttivi";
            SezionaleRiepilogoIva.BrowserFilter = SezionaleRiepilogoIva_BrowserFilter;

            // The three distinta sezionali use different views but the same filter by
            // CodiceEsercizio.
            SezionaleIncassi.ViewName = "NumerazioneDistinteIncassi";
            SezionaleIncassi.BrowserFilter = SezionaleDistinte_BrowserFilter;
            SezionalePagamenti.ViewName = "NumerazioneDistintePagamenti";
            SezionalePagamenti.BrowserFilter = SezionaleDistinte_BrowserFilter;
            SezionaleEffetti.ViewName = "NumerazioneDistinteEffetti";
            SezionaleEffetti.BrowserFilter = SezionaleDistinte_BrowserFilter;

            // Hooks the grid's edit and delete events to the guards defined under Controllo.
            Indirizzi.BeforeDataEdit = Indirizzi_BeforeDataEdit;
            Indirizzi.BeforeDelete = Indirizzi_BeforeDelete;
            Indirizzi_CausaleIntrastat.ViewName = "CausaliIntra";

            DepositoDefault.ViewName = "Depositi";

            // Inventory causali: the header causale takes no counterpart and no value movement,
            // while the row causali are split into load and unload by the sign of the available
            // quantity.
            CausaleTestaMovimentoInventario.ViewName = "CausaliMagazzino";
            CausaleCaricoRigheMovimentoInventario.ViewName = "CausaliMagazzino";
            CausaleScaricoRigheMovimentoInventario.ViewName = "CausaliMagazzino";
            CausaleTestaMovimentoInventario.BrowserFilter = CausaleTestaMovimentoInventario_BrowserFilter;
            CausaleCaricoRigheMovimentoInventario.BrowserFilter = CausaleCaricoRigheMovimentoInventario_BrowserFilter;
            CausaleScaricoRigheMovimentoInventario.BrowserFilter = CausaleScaricoRigheMovimentoInventario_BrowserFilter;

            DivisaBase.ViewName = "Divise";

            // Default asset class is chosen among numbering classes of the entity's fiscal year.
            ClasseDefaultCespiti.ViewName = "NumerazioneCespiti";
            ClasseDefaultCespiti.BrowserFilter = ClasseDefault_BrowserFilter;

            // Account lookup that lists only group-level entries.
            Conti.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            Conti.BrowserStart = UIUtility.BrowserStartPDC;
            Conti.ViewName = "PianoDeiConti";
            Conti.BrowserFilter = Conti_BrowserFilter;

            // CONAI account: shared mask, start point and TipoCliFor filter on the sub-account
            // view.
            PianoDeiContiConai.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            PianoDeiContiConai.BrowserStart = UIUtility.BrowserStartPDC;
            PianoDeiContiConai.BrowserFilter = PianoDeiConti_BrowserFilter;
            PianoDeiContiConai.ViewName = "PianoDeiContiSoloSottoconti";

            // Advance-payment account: sub-account view and start point, with no mask and no
            // filter.
            ContoPagamentoAnticipato.ViewName = "PianoDeiContiSoloSottoconti";
            ContoPagamentoAnticipato.BrowserStart = UIUtility.BrowserStartPDC;

            // The three accounting sezionale lookups share BrowserFilter, which restricts them to
            // the current CodiceEsercizio.
            SezionaleContabileDefinitivo.ViewName = "SezionaliContabili";
            SezionaleProvvisorio.ViewName = "SezionaliContabiliProvv";
            SezionaleContabileDefinitivo.BrowserFilter = BrowserFilter;
            SezionaleProvvisorio.BrowserFilter = BrowserFilter;
            SezionaleContabile.ViewName = "SezionaliContabili";
            SezionaleContabile.BrowserFilter = BrowserFilter;

            // Withholding-tax account lookup; its filter matches the shared account filter.
            PianoDeiContiRitenuta.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            PianoDeiContiRitenuta.BrowserStart = UIUtility.BrowserStartPDC;
            PianoDeiContiRitenuta.BrowserFilter = PianoDeiContiRitenuta_BrowserFilter;
            PianoDeiContiRitenuta.ViewName = "PianoDeiContiSoloSottoconti";

            // Percipienti stamp-duty IVA lookup with no filter, while its account lookup uses the
            // shared account setup.
            IvaBolliPercipienti.ViewName = "AliquoteIva";
            PianoDeiContiBolliPercipienti.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            PianoDeiContiBolliPercipienti.BrowserStart = UIUtility.BrowserStartPDC;
            PianoDeiContiBolliPercipienti.BrowserFilter = PianoDeiConti_BrowserFilter;
            PianoDeiContiBolliPercipienti.ViewName = "PianoDeiContiSoloSottoconti";

            // Anticipi lookups. The numbering class reuses the distinta filter, and the sezionale
            // reuses BrowserFilter.
            CausaleAnticipi.ViewName = "CausaliContabili";
            CausaleAnticipi.BrowserFilter = CausaleAnticipi_BrowserFilter;
            ProprietaPNAnticipi.ViewName = "ProprietaPrimeNoteCont";
            ClasseNumerazioneAnticipi.ViewName = "NumerazioneDistinteAnticipi";
            ClasseNumerazioneAnticipi.BrowserFilter = SezionaleDistinte_BrowserFilter;
            SezionaleAnticipi.ViewName = "SezionaliContabili";
            SezionaleAnticipi.BrowserFilter = BrowserFilter;

            // Configures the automatic-registration lookups here; whether they are editable is
            // decided on load by ImpostaVisibilitaRegistrazioniAutomatiche.
            ImpostaViewNameRegistrazioniAutomatiche();

            // All four axes use the Coordinate view; each filter admits its own axis and the Tutte
            // type.
            IdCoordinataXTerzista.ViewName = "Coordinate";
            IdCoordinataYTerzista.ViewName = "Coordinate";
            IdCoordinataZTerzista.ViewName = "Coordinate";
            IdCoordinataWTerzista.ViewName = "Coordinate";
            IdCoordinataXTerzista.BrowserFilter = IdCoordinataXTerzista_BrowserFilter;
            IdCoordinataYTerzista.BrowserFilter = IdCoordinataYTerzista_BrowserFilter;
            IdCoordinataZTerzista.BrowserFilter = IdCoordinataZTerzista_BrowserFilter;
            IdCoordinataWTerzista.BrowserFilter = IdCoordinataWTerzista_BrowserFilter;

            // Removes the value 1 from the selectable commission types.
            TipologiaCommissioni.HiddenValues.Add(1);

            // Payment-type lookup that excludes types flagged as effects.
            TipologiaPagamento.ViewName = "TipologiePagamento";
            TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;

            // Account lookup on sub-accounts with the user's mask and no filter.
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto.ViewName = "PianoDeiContiSoloSottoconti";
        }

        /// <summary>
        /// Applies the standard sub-account setup to a code control: user mask, chart-of-accounts
        /// start, restriction to accounts with TipoCliFor equal to TipoAnagrafica.Nessuno, and the
        /// sub-account view.
        /// </summary>
        private void InizializzaControlDescriptorConti(CodeControlDescriptor conto)
        {
            conto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            conto.BrowserStart = UIUtility.BrowserStartPDC;
            conto.BrowserFilter = PianoDeiConti_BrowserFilter;
            conto.ViewName = "PianoDeiContiSoloSottoconti";
        }

        /// <summary>
        /// Runs after a record is loaded and brings every dependent control and derived value in
        /// line with the loaded data. Several steps also change entity values, such as forcing
        /// flags to false or clearing codes, when their enabling flag is off.
        /// </summary>
        protected override void OnDataLoaded()
        {
            // The base load runs first so that Entity holds the new record before any rule reads
            // it.
            base.OnDataLoaded();

            // Rebuilds the reference preview from the two reference flags.
            GeneraEsempioRiferimento();

            // Hint text for the account-mask syntax shown next to the mask field.
            Entity.CaratteriMask = new TextItem("A = Carattere, # = Numerico", -1);

            // The three phone fields get the same fixed mask only when formatting is enabled.
            // Nothing here resets the mask when it is disabled.
            if (Entity.AltriDatiParametriAzienda.UtilizzaFormattazioneCampiTelefonici)
            {
                Telefono.Mask = "#00000000000000";
                Telefono2.Mask = "#00000000000000";
                Fax.Mask = "#00000000000000";
            }

            // The history option is locked only when historical records exist and the module is
            // licensed; otherwise its read-only state is left as it was.
            if ((Entity.EsistonoStoricizzazioni) && (LicenseHelper.IsEnabled(Enum.ModuliGestionali.ModuloStoricizzazioneAnagrafiche)))
                StoricizzazioneAnagrafiche.IsReadOnly = true;

            // The separator is locked only when all three conditions hold: a non-blank separator,
            // the in-use flag, and a licensed Magazzino module.
            GenerazioneArticoliSeparatore1.IsReadOnly = (!string.IsNullOrWhiteSpace(Entity.AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1)) && (Entity.AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1Utilizzato) && (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Magazzino));
            // Picks group or sub-account views for the customer and supplier accounts from
            // CreaAutomaticamentePianoConti.
            ImpostaViewNameContiClientiFornitori();

            // Without BloccoMovimentoGeneratoDaDocumento the blocking variant makes no sense, so
            // it is locked and reset to false.
            if (Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumento)
                BloccoMovimentoGeneratoDaDocumentoBloccante.IsReadOnly = false;
            else
            {
                BloccoMovimentoGeneratoDaDocumentoBloccante.IsReadOnly = true;
                Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumentoBloccante = false;
            }

            // Once any customer/supplier record exists, the option to create their accounts can no
            // longer be changed.
            CreaContoCliFor.IsReadOnly = Entity.EsisteAnagraficaCliFor;

            // Same rule as the RegistrazioniRateiDettagliate change handler, applied to the loaded
            // values.
            GestioneRateiRiscontiDettagli.IsReadOnly = !Entity.RegistrazioniRateiDettagliate;
            PNGenerataDaDocBloccante.IsReadOnly = !Entity.AltriDatiParametriAzienda.PNGenerataDaDoc;

            // Withholding-account lookup is editable only for companies subject to active
            // withholding tax.
            if (Entity.AltriDatiParametriAzienda.SoggettoARitenutaAccontoAttiva)
                PianoDeiContiRitenuta.IsReadOnly = false;
            else
                PianoDeiContiRitenuta.IsReadOnly = true;

            // Restricts the address-type combo to the two types this card manages.
            ImpostaTipoIndirizzi();

            // Seeds the percipienti mirror fields from the purchase stamp-duty values, so both
            // pairs start equal before any edit.
            Entity.ContoBolliAcquistiPercipienti = Entity.ContoBolliAcquisti;
            Entity.IvaBolliAcquistiPercipienti = Entity.IvaBolliAcquisti;
            // With the Percipienti module licensed, the mirrored controls are shown read-only.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Percipienti))
            {
                IvaBolliPercipienti.IsReadOnly = true;
                PianoDeiContiBolliPercipienti.IsReadOnly = true;
            }
            // Detailed index calculation is editable only when the base option is on.
            AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato.IsReadOnly = !Entity.AltriDatiParametriAzienda.AbilitaCalcoloIndiciInserimentoMultiploProdotti;

            // Sets the automatic-registration controls' read-only state; with the feature off it
            // also clears all related codes.
            ImpostaVisibilitaRegistrazioniAutomatiche();
            // With automatic anticipi numbering off, this also empties ClasseNumerazioneAnticipi.
            AbilitaNumerazioneAutomaticaAnticipi();
            // Under-stock check at save time needs warehouse confirmation controls. Without them
            // the control is locked and the stored flag is ANDed down to false.
            ControlloSottoscortaSalvataggio.IsReadOnly = !Entity.ControlliMagazzinoConferma;
            Entity.AltriDatiParametriAzienda.ControlloSottoscortaSalvataggio = Entity.ControlliMagazzinoConferma && Entity.AltriDatiParametriAzienda.ControlloSottoscortaSalvataggio;

            // Applies the license check to RiconcDett.
            ControllaModuloRiconciliazione();
        }

        /// <summary>
        /// Locks the detailed reconciliation option when the RelazioniBancarie module is not
        /// licensed, and never unlocks it.
        /// </summary>
        private void ControllaModuloRiconciliazione()
        {
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.RelazioniBancarie))
            {
                RiconcDett.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Shared by OnDataLoaded and the NumerazioneDistinteAnticipiAutomatica change. The
        /// numbering class is editable only when automatic numbering is on.
        /// </summary>
        private void AbilitaNumerazioneAutomaticaAnticipi()
        {
            if (Entity.AltriDatiParametriAzienda.NumerazioneDistinteAnticipiAutomatica)
            {
                ClasseNumerazioneAnticipi.IsReadOnly = false;
            }
            else
            {
                ClasseNumerazioneAnticipi.IsReadOnly = true;

                // A class with no automatic numbering is meaningless, so it is cleared rather than
                // just locked.
                Entity.AltriDatiParametriAzienda.ClasseNumerazioneAnticipi = string.Empty;
            }
        }

        /// <summary>
        /// Reacts to single-property edits on the main entity, with e.Property holding the property
        /// name. Most cases toggle a dependent control and clear its value when the enabling flag
        /// goes off. Others set UserContextModificato, but only when the value differs from
        /// e.OldValue.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Turning off the no-filter option locks the non-fiscal exclusion and resets it to
                // false.
                case nameof(Entity.NoFiltroDepositoInCostoMedioUltimo):

                    EscludiDepNoFiscali.IsReadOnly = !Entity.NoFiltroDepositoInCostoMedioUltimo;

                    if (!Entity.NoFiltroDepositoInCostoMedioUltimo)
                        Entity.EscludiDepositiNonFiscali = false;
                    break;

                // Reapplies the valuation-related enable rules.
                case nameof(Entity.ValorizzaMagazzino):

                    GestisciAbilitazioneControlliMagazzino(); break;

                // Passes the new flag value, which locks the days field and zeroes it when the
                // flag is false.
                case (nameof(Entity.ConsideraDataPresuntaConsegnaFido)):
                    AbilitaGiorniPresuntaConsegnaFido(Entity.ConsideraDataPresuntaConsegnaFido);
                    break;

                case (nameof(Entity.IncludiDdtDaFatturareFido)):
                    AbilitaFlagDDT(Entity.IncludiDdtDaFatturareFido);
                    break;

                case (nameof(Entity.IncludiOrdiniDaEvadereFido)):
                    AbilitaFlagOrdine(Entity.IncludiOrdiniDaEvadereFido);
                    break;

                case (nameof(Entity.PersonaFisica)):
                    AbilitaDatiPersonaFisica(); break;

                // Both reference flags feed the same preview text, so either change regenerates
                // it.
                case (nameof(Entity.DataDocumentoInRiferimento)):
                case (nameof(Entity.NumerazioneInRiferimento)):
                    GeneraEsempioRiferimento();
                    break;

                case (nameof(Entity.AziendaEsente)):
                    AbilitaEsenteIva(); break;

                case (nameof(Entity.UsaCassaValoriBollatiVendite)):
                    AbilitaContoCassaValoriBollati();
                    break;

                case (nameof(Entity.RiepilogoIvaInIvaVendite)):
                    AbilitaRiepilogoIva();
                    break;

                // Each distinta numbering flag follows the same pattern: on unlocks its default
                // sezionale, off locks it and empties the stored code.
                case (nameof(Entity.NumerazioneDistinteIncassiAutomatico)):
                    if (Entity.NumerazioneDistinteIncassiAutomatico)
                        SezionaleIncassi.IsReadOnly = false;
                    else
                    {
                        SezionaleIncassi.IsReadOnly = true;
                        Entity.AltriDatiParametriAzienda.SezionaleDefaultIncassi = string.Empty;
                    }
                    break;

                case (nameof(Entity.NumerazioneDistintePagamentiAutomatico)):
                    if (Entity.NumerazioneDistintePagamentiAutomatico)
                        SezionalePagamenti.IsReadOnly = false;
                    else
                    {
                        SezionalePagamenti.IsReadOnly = true;
                        Entity.AltriDatiParametriAzienda.SezionaleDefaultPagamenti = string.Empty;
                    }
                    break;

                case (nameof(Entity.NumerazioneDistinteEffettiAutomatico)):
                    if (Entity.NumerazioneDistinteEffettiAutomatico)
                        SezionaleEffetti.IsReadOnly = false;
                    else
                    {
                        SezionaleEffetti.IsReadOnly = true;
                        Entity.AltriDatiParametriAzienda.SezionaleDefaultEffetti = string.Empty;
                    }

                    break;

                // Only a real change counts. For example, re-selecting the same currency leaves
                // UserContextModificato untouched.
                case (nameof(Entity.DivisaBase)):
                    if (Entity.DivisaBase != (string)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                // A mask change also sets MaskContoModificato, separately from the general context
                // flag.
                case (nameof(Entity.MaskConto)):
                    if (Entity.MaskConto != (string)e.OldValue)
                    {
                        Entity.UserContextModificato = true;
                        Entity.MaskContoModificato = true;
                    }
                    break;

                case nameof(Entity.RagioneSociale):
                    if (Entity.RagioneSociale != (string)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                // Switches the customer/supplier lookups between group and sub-account views and
                // warns that existing account handling must match the new setting.
                case nameof(Entity.CreaAutomaticamentePianoConti):
                    ImpostaViewNameContiClientiFornitori();

                    MessageList messages = new MessageList();
                    messages.Add(new MessageItem("Assicurarsi che la gestione dei conti cliente/fornitore sia coerente alla nuova impostazione", -1, MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);
                    break;

                // The old value arrives boxed and is cast to short for comparison; the user
                // context is flagged only when the precision actually changes.
                case (nameof(Entity.PrecisioneValoriMagazzino)):
                    if (Entity.PrecisioneValoriMagazzino != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.PrecisioneQta)):
                    if (Entity.PrecisioneQta != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                // With general numbering on, the displayed serial is seeded from the stored one.
                // With it off, the displayed serial becomes 0 while the stored
                // UltimoNumeroSerieCespiti is kept.
                case (nameof(Entity.NumerazioneMatricoleCespitiGenerale)):
                    if (Entity.NumerazioneMatricoleCespitiGenerale)
                    {
                        UltimoNumeroSerieCespiti.IsReadOnly = false;
                        Entity.UltimoNumeroSerieCespitiVisualizzato = Entity.UltimoNumeroSerieCespiti;
                    }
                    else
                    {
                        Entity.UltimoNumeroSerieCespitiVisualizzato = 0;
                        UltimoNumeroSerieCespiti.IsReadOnly = true;
                    }
                    break;

                // Either setting changes the format of the sample matricola, so the entity
                // rebuilds it.
                case (nameof(Entity.TipoGestioneMatricolaCespiti)):
                case (nameof(Entity.SiglaMatricolaCespiti)):
                    Entity.MostraEsempioCodiceMatricolaCespiti();
                    break;

                // Validates the new VAT number, showing a warning without rejecting the value, and
                // records that it changed.
                case (nameof(Entity.PartitaIva)):
                    {
                        CheckPartitaIva();
                        Entity.PartitaIvaCambiata = true;
                    }
                    break;

                case (nameof(Entity.CodiceFiscale)):
                    {
                        // Upper-cases before validation so the check runs on the normalised code.
                        Entity.CodiceFiscale = Entity.CodiceFiscale.ToUpper();
                        CheckCodiceFiscale();
                    }
                    break;

                // Turning detailed accrual registrations off locks their details and sets the
                // maximum number of rows to 0.
                case (nameof(Entity.RegistrazioniRateiDettagliate)):
                    GestioneRateiRiscontiDettagli.IsReadOnly = !Entity.RegistrazioniRateiDettagliate;
                    if (!Entity.RegistrazioniRateiDettagliate)
                        Entity.NumeroMassimoRigheRegistrazioneRatei = 0;
                    break;

                case (nameof(Entity.AbilitaRegAutomatiche)):
                    {
                        ImpostaVisibilitaRegistrazioniAutomatiche(); break;
                    }

                // These four cases keep each purchase stamp-duty field and its percipienti copy
                // equal, whichever of the two is edited.
                case (nameof(Entity.ContoBolliAcquisti)): Entity.ContoBolliAcquistiPercipienti = Entity.ContoBolliAcquisti; break;
                case (nameof(Entity.IvaBolliAcquisti)): Entity.IvaBolliAcquistiPercipienti = Entity.IvaBolliAcquisti; break;
                case (nameof(Entity.IvaBolliAcquistiPercipienti)): Entity.IvaBolliAcquisti = Entity.IvaBolliAcquistiPercipienti; break;
                case (nameof(Entity.ContoBolliAcquistiPercipienti)): Entity.ContoBolliAcquisti = Entity.ContoBolliAcquistiPercipienti; break;

                // Passes the previous account so the warning appears only when an account that was
                // already set is replaced.
                case nameof(Entity.ContoIvaDebito):
                case nameof(Entity.ContoIvaCorrispettivi):
                case nameof(Entity.ContoIvaCredito):
                    OnDataChanged_ContiIva((string)e.OldValue);
                    break;

                // Same rule as on load: without warehouse confirmation checks, the under-stock
                // check is locked and forced to false.
                case (nameof(Entity.ControlliMagazzinoConferma)):
                    ControlloSottoscortaSalvataggio.IsReadOnly = !Entity.ControlliMagazzinoConferma;
                    Entity.AltriDatiParametriAzienda.ControlloSottoscortaSalvataggio = Entity.ControlliMagazzinoConferma && Entity.AltriDatiParametriAzienda.ControlloSottoscortaSalvataggio;
                    break;
            }
        }

        /// <summary>
        /// Shows a warning about possible inconsistencies in document journal entries. When
        /// oldValue is null or empty, meaning the account is being set for the first time, nothing
        /// is shown.
        /// </summary>
        private void OnDataChanged_ContiIva(string oldValue)
        {
            if (!string.IsNullOrEmpty(oldValue))
            {
                ClientCommand.ShowUserMessage(new TextItem("ATTENZIONE: La modifica del conto, se già movimentato, potrebbe creare delle incongruenze nelle Prime Note Documenti", -1));
            }
        }

        /// <summary>
        /// Collects at most one warning and shows the dialog only if the list is not empty; the
        /// value is kept either way.
        /// </summary>
        private void CheckCodiceFiscale()
        {
            MessageList messages = new MessageList();

            if (!UtilityGestionale.IsCodiceFiscaleOk(Entity.CodiceFiscale))
            {
                messages.Add(new MessageItem("Codice Fiscale errato", -1, nameof(Entity.CodiceFiscale), MessageType.Warning));
            }
            if (!messages.IsEmpty)
                ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), messages);
        }

        /// <summary>
        /// Same pattern as CheckCodiceFiscale: an invalid VAT number produces a warning tied to the
        /// PartitaIva field.
        /// </summary>
        private void CheckPartitaIva()
        {
            MessageList messages = new MessageList();

            if (!UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva))
            {
                messages.Add(new MessageItem("Partita Iva Errata", -1, nameof(Entity.PartitaIva), MessageType.Warning));
            }


            if (!messages.IsEmpty)
                ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), messages);
        }

        /// <summary>
        /// Handles edits inside the entity's detail objects; only changes to
        /// AltriDatiParametriAzienda are acted on here.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // The base handler runs for every slave, including those this method then ignores.
            base.OnDataSlaveChanged(e);

            if (e.DataSlave != nameof(Entity.AltriDatiParametriAzienda))
                return;

            // Clears the default marker on every AltriDatiParametriAzienda edit, including
            // properties that have no case below.
            Entity.AltriDatiParametriAzienda.Predefinito = false;

            switch (e.Property)
            {
                // Changing the default warehouse invalidates the chosen depot, so it is emptied.
                case (nameof(Entity.AltriDatiParametriAzienda.MagazzinoDefault)):
                    Entity.DepositoDefault = string.Empty;
                    break;

                // Search and decode modes, and the precision settings below, feed the user
                // context; each one flags it only when the new value differs from the boxed old
                // value.
                case (nameof(Entity.AltriDatiParametriAzienda.TipoRicerca)):
                    if (Entity.AltriDatiParametriAzienda.TipoRicerca != (TipoRicerca)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.TipoDecodifica)):
                    if (Entity.AltriDatiParametriAzienda.TipoDecodifica != (TipoDecodifica)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;
                case (nameof(Entity.AltriDatiParametriAzienda.TipoDecodificaPianoDeiConti)):
                    if (Entity.AltriDatiParametriAzienda.TipoDecodificaPianoDeiConti != (TipoDecodifica)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.TipoRicercaPianoDeiConti)):
                    if (Entity.AltriDatiParametriAzienda.TipoRicercaPianoDeiConti != (TipoRicerca)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.PrecisionePercentualeSconto)):
                    if (Entity.AltriDatiParametriAzienda.PrecisionePercentualeSconto != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.PrecisionePeso)):
                    if (Entity.AltriDatiParametriAzienda.PrecisionePeso != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.PrecisioneQtaMagazzino)):
                    if (Entity.AltriDatiParametriAzienda.PrecisioneQtaMagazzino != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.PrecisioneQtaUnitaMisura)):
                    if (Entity.AltriDatiParametriAzienda.PrecisioneQtaUnitaMisura != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.PrecisioneCambio)):
                    if (Entity.AltriDatiParametriAzienda.PrecisioneCambio != (short)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                // Same rule as on load: without document-generated movement blocking, the blocking
                // variant is locked and reset.
                case (nameof(Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumento)):
                    if (Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumento)
                        BloccoMovimentoGeneratoDaDocumentoBloccante.IsReadOnly = false;
                    else
                    {
                        BloccoMovimentoGeneratoDaDocumentoBloccante.IsReadOnly = true;
                        Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumentoBloccante = false;
                    }
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.PNGenerataDaDoc)):
                    PNGenerataDaDocBloccante.IsReadOnly = !Entity.AltriDatiParametriAzienda.PNGenerataDaDoc;
                    if (!Entity.AltriDatiParametriAzienda.PNGenerataDaDoc)
                        Entity.AltriDatiParametriAzienda.PNGenerataDaDocBloccante = false;
                    break;

                // Flags a change of split-payment mode only when a previous mode existed. For
                // example, Nessuna to any mode gives false, mode A to mode B gives true, and back
                // to the old mode gives false.
                case (nameof(Entity.AltriDatiParametriAzienda.GestioneSplitPayment)):
                    if (Entity.AltriDatiParametriAzienda.OldGestioneSplitPayment != TipoGestioneSplitPayment.Nessuna
                        && Entity.AltriDatiParametriAzienda.GestioneSplitPayment != Entity.AltriDatiParametriAzienda.OldGestioneSplitPayment)
                    {
                        Entity.AltriDatiParametriAzienda.TipoSplitModificato = true;
                    }
                    else
                    {
                        Entity.AltriDatiParametriAzienda.TipoSplitModificato = false;
                    }
                    break;

                // Passive split payment follows the same rule, compared against
                // OldGestioneSplitPaymentPAS.
                case (nameof(Entity.AltriDatiParametriAzienda.GestioneSplitPaymentPassivo)):
                    if (Entity.AltriDatiParametriAzienda.OldGestioneSplitPaymentPAS != TipoGestioneSplitPayment.Nessuna
                        && Entity.AltriDatiParametriAzienda.GestioneSplitPaymentPassivo != Entity.AltriDatiParametriAzienda.OldGestioneSplitPaymentPAS)
                    {
                        Entity.AltriDatiParametriAzienda.TipoSplitPassivoModificato = true;
                    }
                    else
                    {
                        Entity.AltriDatiParametriAzienda.TipoSplitPassivoModificato = false;
                    }
                    break;

                // Switching withholding tax off locks its account and resets the percentage to 0
                // and both withholding codes to empty.
                case (nameof(Entity.AltriDatiParametriAzienda.SoggettoARitenutaAccontoAttiva)):
                    if (Entity.AltriDatiParametriAzienda.SoggettoARitenutaAccontoAttiva)
                    {
                        PianoDeiContiRitenuta.IsReadOnly = false;
                    }
                    else
                    {
                        PianoDeiContiRitenuta.IsReadOnly = true;

                        Entity.AltriDatiParametriAzienda.PercentualeRitenutaAccontoAttiva = 0;
                        Entity.AltriDatiParametriAzienda.CodRitenutaAccontoAttivaAccertata = string.Empty;
                        Entity.AltriDatiParametriAzienda.CodRitenutaAccontoAttivaDaAccertare = string.Empty;
                    }
                    break;

                // Cast to bool because the old value arrives boxed.
                case (nameof(Entity.AltriDatiParametriAzienda.ScontoAValoreUnitario)):
                    if (Entity.AltriDatiParametriAzienda.ScontoAValoreUnitario != (bool)e.OldValue)
                        Entity.UserContextModificato = true;
                    break;

                // Enabling separate activities shows a warning. In both branches, IvaAlMargine
                // follows AttivitaSeparate only while automatic registrations are on; otherwise it
                // keeps the lock set by ImpostaVisibilitaRegistrazioniAutomatiche.
                case (nameof(Entity.AltriDatiParametriAzienda.AttivitaSeparate)):
                    if (Entity.AltriDatiParametriAzienda.AttivitaSeparate)
                    {
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("Per la corretta gestione delle attività separate IVA occorre associare un Codice Attività ai Sezionali IVA dell'anno. Questa opzione può portare a incongruenze durante la gestione dell'Iva al Margine con Metodo Globale", -1, MessageType.Warning));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);

                        if (Entity.AbilitaRegAutomatiche)
                            IvaAlMargine.IsReadOnly = Entity.AltriDatiParametriAzienda.AttivitaSeparate;
                    }
                    else
                    {
                        if (Entity.AbilitaRegAutomatiche)
                            IvaAlMargine.IsReadOnly = Entity.AltriDatiParametriAzienda.AttivitaSeparate;
                    }

                    break;

                // NuovaAttivazioneDF is true when the previous code was null or empty, and false
                // when a code was already set.
                case (nameof(Entity.AltriDatiParametriAzienda.CodiceAziendaDF)):

                    if (e.OldValue != null)
                        Entity.AltriDatiParametriAzienda.NuovaAttivazioneDF = string.IsNullOrEmpty(e.OldValue.ToString());
                    else
                        Entity.AltriDatiParametriAzienda.NuovaAttivazioneDF = true;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.NumerazioneDistinteAnticipiAutomatica)):
                    AbilitaNumerazioneAutomaticaAnticipi();
                    break;

                // Enables or locks the sort-direction control according to the selected manual
                // unload criterion.
                case (nameof(Entity.AltriDatiParametriAzienda.CriterioScaricoManuale)):
                    AbilitaFlagOrdinamento();
                    break;

                // ConsideraRDA and ConsideraRDO exclude each other: turning one on clears the
                // other, while turning one off leaves the other unchanged.
                case (nameof(Entity.AltriDatiParametriAzienda.ConsideraRDA)):
                    if (Entity.AltriDatiParametriAzienda.ConsideraRDA)
                        Entity.AltriDatiParametriAzienda.ConsideraRDO = false;
                    break;

                case (nameof(Entity.AltriDatiParametriAzienda.ConsideraRDO)):
                    if (Entity.AltriDatiParametriAzienda.ConsideraRDO)
                        Entity.AltriDatiParametriAzienda.ConsideraRDA = false;
                    break;

                // Same warning as for the IVA accounts, shown only when an existing account is
                // replaced.
                case (nameof(Entity.AltriDatiParametriAzienda.CodContoIndetraibile)):
                    if (!string.IsNullOrEmpty((string)e.OldValue))
                        ClientCommand.ShowUserMessage(new TextItem("ATTENZIONE: La modifica del conto, se già movimentato, potrebbe creare delle incongruenze nelle Prime Note Documenti", -1));
                    break;

                // Turning the base option off locks the detailed variant and clears it.
                case (nameof(Entity.AltriDatiParametriAzienda.AbilitaCalcoloIndiciInserimentoMultiploProdotti)):
                    AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato.IsReadOnly = !Entity.AltriDatiParametriAzienda.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                    if (!Entity.AltriDatiParametriAzienda.AbilitaCalcoloIndiciInserimentoMultiploProdotti)
                        Entity.AltriDatiParametriAzienda.AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato = false;
                    break;

            }
        }

        /// <summary>
        /// After entering Modify or Insert mode, reapplies the enable rules that the change
        /// handlers keep in sync during editing, so the editable state matches the current values.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            if (action == "Modify" || action == "Insert")
            {
                GestisciAbilitazioneControlliMagazzino();
                // The flags are cast to bool; a false value locks the matching checklist item and
                // clears it.
                AbilitaFlagDDT((bool)Entity.IncludiDdtDaFatturareFido);
                AbilitaFlagOrdine((bool)Entity.IncludiOrdiniDaEvadereFido);

                // Only locks here; the days field is left as it is when the flag is on.
                if (!Entity.ConsideraDataPresuntaConsegnaFido)
                    GiorniPresuntaConsegna.IsReadOnly = true;

                AbilitaDatiPersonaFisica();
                AbilitaEsenteIva();
                AbilitaContoCassaValoriBollati();
                AbilitaRiepilogoIva();
                AbilitaMaskConto();
                AbilitaDivisaBase();

                // Distinta sezionali follow their numbering flags without clearing the stored
                // codes, unlike the change handlers.
                SezionaleIncassi.IsReadOnly = !Entity.NumerazioneDistinteIncassiAutomatico;
                SezionalePagamenti.IsReadOnly = !Entity.NumerazioneDistintePagamentiAutomatico;
                SezionaleEffetti.IsReadOnly = !Entity.NumerazioneDistinteEffettiAutomatico;

                // Refreshes the sample matricola and the lock state of the asset-numbering
                // controls.
                Entity.MostraEsempioCodiceMatricolaCespiti();
                AbilitaGestioneMatricolato();
            }
        }

        /// <summary>
        /// Before a save of a modified record, asks for confirmation when the matricola numbering
        /// mode changed and matricole already exist. If the answer is No, the old values are
        /// restored and a message is added to the returned list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            // The base result may be null, so the list is created later only when a message has to
            // be added.
            MessageList messages = base.OnBeforeAction(action);

            if (action == "Save" && Entity.EntityState == CardEntityState.Modified)
            {
                // Short-circuiting means the question is shown only when the mode changed and
                // matricole already exist.
                if ((Entity.NumerazioneMatricoleCespitiGenerale != Entity.OldNumerazioneMatricoleCespitiGenerale) && (Entity.EsisteMatricolaCespiti) &&
                ClientCommand.ShowUserMessage(new TextItem("Attenzione! Si sta cambiando la gestione della numerazione delle matricole.\n" +
                                                           "Sono già state generate alcune matricole: sarà necessario rigenerarle con\nil batch apposito impostando a true il flag di cancellazione.\n" +
                                                           "Si desidera Continuare?", -1), UserMessageButton.YesNo)
                    == UserMessageResult.No)
                {
                    // Restores both the numbering mode and the last serial number from the values
                    // saved at load.
                    Entity.NumerazioneMatricoleCespitiGenerale = Entity.OldNumerazioneMatricoleCespitiGenerale;
                    Entity.UltimoNumeroSerieCespiti = Entity.OldUltimoNumeroSerieCespiti;
                    if (messages == null)
                        messages = new MessageList();
                    messages.Add(new MessageItem("Salvataggio non effettuato"));
                }
            }

            return messages;
        }


        #endregion Eventi

        #region Metodi

        #region Controllo

        /// <summary>
        /// Refuses edits to CausaleIntrastat on address rows that are not of type SpedizioneMerce
        /// by setting CancelMessage; other columns and rows are not affected.
        /// </summary>
        private void Indirizzi_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaIndirizziAlternativi riga = arg.CurrentItem as RigaIndirizziAlternativi;

            if (arg.Property == nameof(riga.CausaleIntrastat))
            {

                if (riga.TipoIndirizzo != TipoIndirizzo.SpedizioneMerce)
                {
                    arg.CancelMessage = new TextItem("Campo non editabile: la tipologia di Indirizzo è Amministrativo e non di Consegna Merce",-1);
                }


            }

        }

        /// <summary>
        /// Before an address row is removed, asks the server whether the address is in use. Rows
        /// added in this session skip the check because they have not been stored yet.
        /// </summary>
        protected virtual void Indirizzi_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaIndirizziAlternativi riga = arg.CurrentItem as RigaIndirizziAlternativi;

            if (riga.State != EntityState.Added)
            {
                
                // The query takes the CliFor registry type as an int, the row's address type and
                // its id.
                CancellaIndirizzoCheck ret = mServerCommand.AlbeTor.GetCancellaIndirizzoCheck((int)RegAnaType.CliFor, riga.TipoIndirizzo, riga.IdIndirizzo);
                
                // The deletion is refused only for a valid answer that reports the address as
                // used. An invalid answer lets the deletion proceed.
                if (ret.IsValid && ret.Utilizzato)
                {
                    // The two main address types share one message, bank rows get a message about
                    // effects, and any other type is deleted without a message.
                    switch (riga.TipoIndirizzo)
                    {
                        case TipoIndirizzo.SedeAmministrativa:
                        case TipoIndirizzo.SpedizioneMerce:
                            arg.CancelMessage = new TextItem("L'indirizzo che si sta cercando di cancellare è stato utilizzato. Impossibile eseguire l'operazione.", -1);
                            return;
                        case TipoIndirizzo.Banca:
                            arg.CancelMessage = new TextItem("Sono state rilevate scadenze che hanno generato effetti. Impossibile eseguire l'operazione.", -1);
                            return;
                    }
                }
            }
        }

        #endregion Controllo

        #region Piano dei conti

        /// <summary>
        /// Shows only accounts whose TipoCliFor equals TipoAnagrafica.Nessuno.
        /// </summary>
        private void PianoDeiConti_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Double, Operator.Equal, TipoAnagrafica.Nessuno));
        }

        /// <summary>
        /// Same condition as PianoDeiConti_BrowserFilter.
        /// </summary>
        private void PianoDeiContiRitenuta_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Double, Operator.Equal, TipoAnagrafica.Nessuno));
        }

        /// <summary>
        /// Customer accounts only; ContiFornitori_BrowserFilter does the same for suppliers.
        /// </summary>
        private void ContiClienti_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Double, Operator.Equal, TipoAnagrafica.Cliente));
        }

        private void ContiFornitori_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Double, Operator.Equal, TipoAnagrafica.Fornitore));
        }

        /// <summary>
        /// Group-level entries only, matched on TipoConto.
        /// </summary>
        private void Conti_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoConto", "TipoConto", null, DataType.Double, Operator.Equal, TipoConto.Gruppo));
        }

        #endregion Piano dei conti

        #region Sezionali Iva

        /// <summary>
        /// Active IVA sezionali of the application date's year whose register type is
        /// TipoRegistro.Cassa.
        /// </summary>
        private void SezionaleAutofatture_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Double, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            filter.Filters.Add(new DataParameter("TiporegIva", "TiporegIva", null, DataType.Double, Operator.Equal, TipoRegistro.Cassa));
        }

        /// <summary>
        /// Same conditions as SezionaleAutofatture_BrowserFilter.
        /// </summary>
        private void SezionaleRiepilogoIva_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Double, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            filter.Filters.Add(new DataParameter("TiporegIva", "TiporegIva", null, DataType.Double, Operator.Equal, TipoRegistro.Cassa));
        }

        #endregion Sezionali Iva

        #region Sezionali Dinstinte

        /// <summary>
        /// Limits distinta numbering classes to the entity's fiscal-year code.
        /// </summary>
        private void SezionaleDistinte_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Double, Operator.Equal, Entity.CodiceEsercizio));
        }

        /// <summary>
        /// Same condition on CodEsercizio, used by the accounting sezionale lookups.
        /// </summary>
        private void BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Double, Operator.Equal, Entity.CodiceEsercizio));
        }

        #endregion Sezionali Dinstinte

        #region Plafond

        /// <summary>
        /// The parameter is named Effetti but matches the Effetto column, keeping only payment
        /// types where it is false.
        /// </summary>
        private void TipologiaPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Effetti", nameof(Pellarex.Tabelle.TipologiaPagamentoEntity.Effetto), null, DataType.Boolean, Operator.Equal, false));
        }

        #endregion Fido

        #region Inventario

        /// <summary>
        /// Header causali with no counterpart and no value movement.
        /// </summary>
        private void CausaleTestaMovimentoInventario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Double, Operator.Equal, TipoControparte.Nessuno));
            filter.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Row causali for loading require a positive available-quantity sign; the unload filter
        /// below requires a negative one.
        /// </summary>
        private void CausaleCaricoRigheMovimentoInventario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Double, Operator.Equal, TipoControparte.Nessuno));
            filter.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Double, Operator.Equal, Segno.Positivo));
        }

        private void CausaleScaricoRigheMovimentoInventario_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Double, Operator.Equal, TipoControparte.Nessuno));
            filter.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Double, Operator.Equal, Segno.Negativo));
        }

        #endregion Inventario

        #region Classi

        /// <summary>
        /// Numbering classes of the entity's fiscal year.
        /// </summary>
        protected void ClasseDefault_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Double, Operator.Equal, Entity.CodiceEsercizio));
        }

        /// <summary>
        /// This filter and CodClasseMPS_BrowserFilter restrict to the year of the application date.
        /// </summary>
        protected void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Double, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        protected void CodClasseMPS_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Double, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        #endregion Classi

        /// <summary>
        /// Filtra le causali cassa
        /// </summary>
        private void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            // Both integration causale filters require TipoRegistro.Cassa and a customer registry
            // type.
            arg.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", null, DataType.Double, Operator.Equal, TipoRegistro.Cassa));
            // This lookup keeps causali whose SegnoIVA differs from -1, while
            // CausaleNC_BrowserFilter keeps exactly those equal to -1, so the two sets never
            // overlap.
            arg.Filters.Add(new DataParameter("SegnoIVA", "SegnoIVA", null, DataType.Double, Operator.NotEqual, -1));
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", null, DataType.Double, Operator.Equal, TipoAnagraficaOperativa.Cliente));
        }

        private void CausaleNC_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", null, DataType.Double, Operator.Equal, TipoRegistro.Cassa));
            arg.Filters.Add(new DataParameter("SegnoIVA", "SegnoIVA", null, DataType.Double, Operator.Equal, -1));
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", null, DataType.Double, Operator.Equal, TipoAnagraficaOperativa.Cliente));
        }

        /// <summary>
        /// Payment conditions with automatic due-date closing off and NrRate equal to 1.
        /// </summary>
        private void CodPagamentoIntegrazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("ChiusuraAutomaticaScadenze", "ChiusuraAutomaticaScadenze", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("NrRate", "NrRate", null, DataType.Double, Operator.Equal, 1));
        }

        #region Registrazioni Automatiche

        /// <summary>
        /// Causali whose TipoRegIva equals 0; CausaleAnticipi_BrowserFilter applies the same
        /// condition.
        /// </summary>
        private void CausaleRegAutomatiche_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(nameof(TipologieAnagraficaPagamenti.TipoRegIva), nameof(TipologieAnagraficaPagamenti.TipoRegIva), null, DataType.Double, Operator.Equal, 0));
        }

        private void CausaleAnticipi_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(nameof(TipologieAnagraficaPagamenti.TipoRegIva), nameof(TipologieAnagraficaPagamenti.TipoRegIva), null, DataType.Double, Operator.Equal, 0));
        }

        #endregion Registrazioni Automatiche

        /// <summary>
        /// The pattern joins the two named parameters with OR. Both match the same TipoCoordinata
        /// column, one on this axis and one on Tutte, so coordinates of either kind are listed. The
        /// Y, Z and W filters differ only in the axis value.
        /// </summary>
        private void IdCoordinataXTerzista_BrowserFilter(BrowserFilterArg arg)
        {
            // Set before the parameters are added because it refers to them by name.
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter(nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.CoordinataX));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.Tutte));
        }

        private void IdCoordinataYTerzista_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter(nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.CoordinataY));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.Tutte));
        }

        private void IdCoordinataZTerzista_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter(nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.CoordinataZ));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.Tutte));
        }

        private void IdCoordinataWTerzista_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter(nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.CoordinataW));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", nameof(Pellarex.Magazzino.CoordinateEntity.TipoCoordinata), null, DataType.Double, Operator.Equal, TipoCoordinata.Tutte));
        }

        #region ControlliMagazzino

        /// <summary>
        /// Unlocks the sort-direction control for the ascending criteria. The decreasing criterion
        /// locks it and clears the descending flag, and values not listed leave the control
        /// unchanged.
        /// </summary>
        private void AbilitaFlagOrdinamento()
        {
            switch (Entity.AltriDatiParametriAzienda.CriterioScaricoManuale)
            {
                case CriterioScaricoManuale.OrdineLotto:
                case CriterioScaricoManuale.OrdineCoordinate:
                case CriterioScaricoManuale.OrdineCoordinateLotto:
                case CriterioScaricoManuale.OrdineGiacenzaDecrescente:
                case CriterioScaricoManuale.OrdineDataScadenza:
                    Ordinamento.IsReadOnly = false;
                    break;

                case CriterioScaricoManuale.OrdineCoordinateLottoDecrescente:
                    Entity.AltriDatiParametriAzienda.CriterioScaricoManualeDiscendente = false;
                    Ordinamento.IsReadOnly = true;
                    break;
            }
        }

        #endregion ControlliMagazzino

        /// <summary>
        /// Fixes the lookup views of the automatic-registration group. Only the causale gets a
        /// filter, and only the account lookups get a chart-of-accounts start point.
        /// </summary>
        private void ImpostaViewNameRegistrazioniAutomatiche()
        {
            ContiRegAutomatiche.ViewName = "PianoDeiContiSoloSottoconti";
            IvaAlMargine.ViewName = "PianoDeiContiSoloSottoconti";
            SezionaleRegAutomatiche.ViewName = "SezionaliContabili";
            ProprietaPNRegAutomatiche.ViewName = "ProprietaPrimeNoteCont";
            CausaleRegAutomatiche.ViewName = "CausaliContabili";
            CausaleRegAutomatiche.BrowserFilter = CausaleRegAutomatiche_BrowserFilter;
            ContiRegAutomatiche.BrowserStart = UIUtility.BrowserStartPDC;
            IvaAlMargine.BrowserStart = UIUtility.BrowserStartPDC;
        }

        /// <summary>
        /// With automatic registrations on, all controls in the group are unlocked, except
        /// IvaAlMargine, which stays locked under separate activities. With them off, every control
        /// is locked and every related code and flag is reset.
        /// </summary>
        private void ImpostaVisibilitaRegistrazioniAutomatiche()
        {
            if (Entity.AbilitaRegAutomatiche)
            {
                ContiRegAutomatiche.IsReadOnly = false;
                IvaAlMargine.IsReadOnly = false;
                SezionaleRegAutomatiche.IsReadOnly = false;
                GestioneDateRegAutomatiche.IsReadOnly = false;
                ProprietaPNRegAutomatiche.IsReadOnly = false;
                CausaleRegAutomatiche.IsReadOnly = false;
                // Overrides the unlock above, so IvaAlMargine ends up read-only whenever
                // AttivitaSeparate is set.
                IvaAlMargine.IsReadOnly = Entity.AltriDatiParametriAzienda.AttivitaSeparate;
            }
            else
            {
                ContiRegAutomatiche.IsReadOnly = true;
                IvaAlMargine.IsReadOnly = true;
                SezionaleRegAutomatiche.IsReadOnly = true;
                GestioneDateRegAutomatiche.IsReadOnly = true;
                ProprietaPNRegAutomatiche.IsReadOnly = true;
                CausaleRegAutomatiche.IsReadOnly = true;
                IvaAlMargine.IsReadOnly = true;

                // Clears every value that would otherwise feed automatic registrations: accounts,
                // sezionale, property, causale, the delta flag and the used-goods storno account.
                Entity.CodContoErario = string.Empty;
                Entity.CodContoInteressi = string.Empty;
                Entity.CodContoImposteDiverse = string.Empty;
                Entity.CodContoRimborso = string.Empty;
                Entity.CodContoErarioAcconto = string.Empty;
                Entity.CodContoCreditoAnnoPrec = string.Empty;
                Entity.SezionaleRegistrazioni = string.Empty;
                Entity.CodProprietaRegistrazioni = string.Empty;
                Entity.GestioneDelta = false;
                Entity.CausaleRegAutomatica = string.Empty;
                Entity.AltriDatiParametriAzienda.CodContoStornoIvaBeniUsati = string.Empty;
            }
        }

        /// <summary>
        /// Abilita/Disabilita il dati della persona fisica
        /// </summary>
        private void AbilitaDatiPersonaFisica()
        {
            // A natural person edits the personal-data group and not NaturaGiuridica, and a legal
            // entity the reverse.
            PersonaFisica.IsReadOnly = !Entity.PersonaFisica;
            NaturaGiuridica.IsReadOnly = Entity.PersonaFisica;

            // Whichever side becomes read-only is also reset: NaturaGiuridica to 0, or name,
            // birthplace and sex to empty or 0 and the birth date to the null-date value.
            if (Entity.PersonaFisica)
            {
                Entity.AltriDatiParametriAzienda.NaturaGiuridica = 0;
            }
            else
            {
                Entity.AltriDatiParametriAzienda.Cognome = "";
                Entity.AltriDatiParametriAzienda.Nome = "";
                Entity.LuogoNascita = "";
                Entity.ProvinciaNascita = "";
                Entity.DataNascita = DBHelper.NullDateValue;
                Entity.SessoRadio = 0;
            }
        }

        /// <summary>
        /// Locks and clears the delivery-note item of the Flag checklist when delivery notes are
        /// excluded from credit exposure; when they are included, removes the item from the
        /// read-only list.
        /// </summary>
        private void AbilitaFlagDDT(Boolean includiDdtDaFatturareFido)
        {
            if (!includiDdtDaFatturareFido)
            {

                // The checklist matches items by property path; this item sits directly on the
                // entity, so nameof is enough.
                Flag.ReadonlyValues.Add(nameof(Entity.IncludiDTTSoloSegueFattura));
                Entity.IncludiDTTSoloSegueFattura = false;
            }
            else
            {
                Flag.ReadonlyValues.Remove(nameof(Entity.IncludiDTTSoloSegueFattura));
            }
        }


        /// <summary>
        /// Same pattern for orders. The item lives on AltriDatiParametriAzienda, so its full path
        /// is written out.
        /// </summary>
        private void AbilitaFlagOrdine(Boolean includiOrdiniDaEvadereFido)
        {
            if (!includiOrdiniDaEvadereFido)
            {
                Flag.ReadonlyValues.Add("AltriDatiParametriAzienda.IncludiOrdiniSoloSegueFattura");
                Entity.AltriDatiParametriAzienda.IncludiOrdiniSoloSegueFattura = false;
            }
            else
            {
                Flag.ReadonlyValues.Remove("AltriDatiParametriAzienda.IncludiOrdiniSoloSegueFattura");
            }
        }

        /// <summary>
        /// Locks the days field when presumed delivery dates are ignored and zeroes the stored days
        /// in that case.
        /// </summary>
        private void AbilitaGiorniPresuntaConsegnaFido(Boolean consideraDataPresuntaConsegnaFido)
        {
            GiorniPresuntaConsegna.IsReadOnly = !consideraDataPresuntaConsegnaFido;

            if (!consideraDataPresuntaConsegnaFido)
                Entity.GiorniDataPresuntaConsegnaFido = 0;
        }

        /// <summary>
        /// Unlocks the exempt IVA code only for exempt companies; otherwise locks it and empties
        /// the stored code.
        /// </summary>
        private void AbilitaEsenteIva()
        {
            if (Entity.AziendaEsente)
            {
                IvaEsente.IsReadOnly = false;
            }
            else
            {
                IvaEsente.IsReadOnly = true;
                Entity.IvaEsente = string.Empty;
            }
        }

        /// <summary>
        /// Enables the summary sezionale only when the IVA summary goes into the sales register;
        /// otherwise locks and empties it.
        /// </summary>
        private void AbilitaRiepilogoIva()
        {
            if (Entity.RiepilogoIvaInIvaVendite)
            {
                SezionaleRiepilogoIva.IsReadOnly = false;
            }
            else
            {
                SezionaleRiepilogoIva.IsReadOnly = true;
                Entity.SezionaleIvaVenditePerRiepilogoIva = string.Empty;
            }
        }

        /// <summary>
        /// Enables the stamp-duty account only when the sales cash register is used for stamp duty;
        /// otherwise locks and empties it.
        /// </summary>
        private void AbilitaContoCassaValoriBollati()
        {
            if (Entity.UsaCassaValoriBollatiVendite)
            {
                ContoValoriBollati.IsReadOnly = false;
            }
            else
            {
                ContoValoriBollati.IsReadOnly = true;
                Entity.ContoValoriBollatiVendite = string.Empty;
            }
        }

        /// <summary>
        /// With stock valuation off, locks the valuation controls and resets the type to
        /// PerDepositoArticolo. With it on, both controls are unlocked.
        /// </summary>
        private void GestisciAbilitazioneControlliMagazzino()
        {
            if (!Entity.ValorizzaMagazzino)
            {
                TipoValorizzazione.IsReadOnly = true;
                Entity.TipoValorizzazione = TipoValorizzazioneMagazzino.PerDepositoArticolo;
                ValCategoria.IsReadOnly = true;
            }
            else
            {
                ValCategoria.IsReadOnly = false;
                // Inside this branch ValorizzaMagazzino is true, so the control becomes editable.
                TipoValorizzazione.IsReadOnly = !Entity.ValorizzaMagazzino;
            }

            // Only locks; the exclusion control is unlocked by the
            // NoFiltroDepositoInCostoMedioUltimo change handler.
            if (!Entity.NoFiltroDepositoInCostoMedioUltimo)
                EscludiDepNoFiscali.IsReadOnly = true;
        }

        /// <summary>
        /// Builds the sample reference text shown to the user. With both flags off the result is
        /// "Rif. DDT 0000020". Numbering adds a "1 " before the number, and the date flag appends a
        /// sample date.
        /// </summary>
        private void GeneraEsempioRiferimento()
        {
            var Esempio = "Rif. DDT";

            if (Entity.NumerazioneInRiferimento)
            {
                Esempio += " 1 0000020";
            }
            else
            {
                Esempio += " 0000020";
            }

            if (Entity.DataDocumentoInRiferimento)
            {
                Esempio += " 10/01/2015";
            }

            // The sample is wrapped in a TextItem before it is stored in EsempioRif.
            TextItem text = new TextItem(Esempio, -1);
            Entity.EsempioRif = text;
        }

        /// <summary>
        /// The mask is editable only when the entity allows it.
        /// </summary>
        private void AbilitaMaskConto()
        {
            MaskConto.IsReadOnly = !Entity.AbilitaMaskConto;
        }

        /// <summary>
        /// The base currency is editable only when the entity allows it.
        /// </summary>
        private void AbilitaDivisaBase()
        {
            DivisaBase.IsReadOnly = !Entity.AbilitaDivisaBase;
        }

        

        /// <summary>
        /// With automatic account creation, customer and supplier accounts are chosen among groups;
        /// otherwise among sub-accounts.
        /// </summary>
        private void ImpostaViewNameContiClientiFornitori()
        {
            if (Entity.CreaAutomaticamentePianoConti)
            {
                ContiClienti.ViewName = "PianoDeiContiSoloGruppi";
                ContiFornitori.ViewName = "PianoDeiContiSoloGruppi";
            }
            else
            {
                ContiClienti.ViewName = "PianoDeiContiSoloSottoconti";
                ContiFornitori.ViewName = "PianoDeiContiSoloSottoconti";
            }
        }

        /// <summary>
        /// Locks the format and prefix once matricole exist, and unlocks the last serial only under
        /// general numbering.
        /// </summary>
        private void AbilitaGestioneMatricolato()
        {
            FormatoMatricolaCespiti.IsReadOnly = Entity.EsisteMatricolaCespiti;
            Sigla.IsReadOnly = Entity.EsisteMatricolaCespiti;
            UltimoNumeroSerieCespiti.IsReadOnly = !Entity.NumerazioneMatricoleCespitiGenerale;
        }

        #region Iva

        /// <summary>
        /// With validity dates managed, the pattern keeps codes whose end date is on or after the
        /// application date or is null, plus the non-imponibile and stamp-duty conditions. The two
        /// Contains checks then add those two parameters when they are not already present.
        /// </summary>
        private void IvaEsente_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern names TipoIvaNonImp and ApplicaBolliAttiva before they exist; the
                // parameters added below give those names their conditions.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoIvaNonImp AND ApplicaBolliAttiva";
                arg.Filters.Add(new DataParameter("DataFineValidita",
                    nameof(STDIva.FineValidita),
                    "STDIva",
                    DataType.Date,
                    Operator.GreatEqual,
                    UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla",
                    nameof(STDIva.FineValidita),
                    "STDIva",
                    DataType.Date,
                    Operator.Equal,
                    null));
            }

            // Keeps codes whose TipoIva is not NonImponibile.
            if (!arg.Filters.Contains("TipoIvaNonImp"))
            {
                arg.Filters.Add(new DataParameter("TipoIvaNonImp", nameof(STDIva.TipoIva), null, DataType.Int, Operator.NotEqual, TipoIva.NonImponibile));
            }

            // Keeps only codes that apply stamp duty.
            if (!arg.Filters.Contains("ApplicaBolliAttiva"))
            {
                arg.Filters.Add(new DataParameter("ApplicaBolliAttiva", nameof(STDIva.ApplicaBolli), null, DataType.Boolean, Operator.Equal, true));
            }
        }

        /// <summary>
        /// Same validity-date window as IvaEsente_BrowserFilter, with no type conditions. Without
        /// date management it adds nothing.
        /// </summary>
        private void CodIva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita",
                    nameof(STDIva.FineValidita),
                    "STDIva",
                    DataType.Date,
                    Operator.GreatEqual,
                    UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla",
                    nameof(STDIva.FineValidita),
                    "STDIva",
                    DataType.Date,
                    Operator.Equal,
                    null));
            }
        }

        #endregion Iva

        /// <summary>
        /// Rebuilds the hidden set from scratch so repeated loads do not accumulate values, then
        /// hides every type from 0 to 5 except SedeAmministrativa and SpedizioneMerce.
        /// </summary>
        private void ImpostaTipoIndirizzi()
        {
            Indirizzi_TipoIndirizzo.HiddenValues.Clear();

            for (int i = 0; i < 6; i++)
            {
                // Compares on the integer value of each enum member, so only those two types stay
                // selectable.
                if (i == (int)TipoIndirizzo.SedeAmministrativa || i == (int)TipoIndirizzo.SpedizioneMerce)
                    continue;
                Indirizzi_TipoIndirizzo.HiddenValues.Add(i);
            }
        }
        #endregion Metodi
    }
}
