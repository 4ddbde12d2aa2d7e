/*
 * Drives the edit form for the extended company parameters. It configures the lookup controls
 * exposed as descriptor properties and keeps their read-only state, and the entity values that
 * depend on them, in step with the flags the user edits. OnInit gives each lookup a view name and,
 * where needed, a filter callback, a browser start callback, an edit mask and hidden combo values,
 * and it applies the license-based locks once. OnDataLoaded and OnAfterAction run the Abilita*
 * helpers to derive read-only states from the current entity, and OnDataSlaveChanged reacts to
 * each edit by dispatching on the changed sub-object and property. Several rules (split payment,
 * analytic accounts, production details, distinta base) are kept by helpers shared between these
 * load, change and after-action paths, and all of them read and write the entity through the
 * Entity property.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Extends ParametriAziendaManager with descriptors for the ParametriAnalitica,
    /// ParametriProduzione, ParametriPrepagati, ParametriTerzisti, split-payment and timesheet
    /// settings. Every override here calls its base implementation before adding its own rules, so
    /// base setup and base change handling are already in place when these rules run. Some
    /// descriptors used below are declared on the base class and not in this class, for example
    /// Coefficiente, Incremento, CausaleCaricoSemilavorati and ClasseOrdineLavorazione.
    /// </summary>
    public class ParametriAziendaAvanzatiManager : ParametriAziendaManager
    {
        /// <summary>
        /// Typed view of the base field mEntity. The cast runs on every access and throws
        /// InvalidCastException if mEntity holds an unrelated type. A null mEntity yields null, and
        /// only the two ProprietaOrdine browser filters check for that case before using it.
        /// </summary>
        public ParametriAziendaAvanzatiEntity Entity => (ParametriAziendaAvanzatiEntity)mEntity;

        /// <summary>
        /// The constructor assigns none of the descriptor properties, yet OnInit dereferences them.
        /// They must therefore be populated before OnInit runs, or the first assignment there
        /// throws NullReferenceException.
        /// </summary>
        public ParametriAziendaAvanzatiManager()
        {
        }

        /// <summary>
        /// AbilitaGestionePianoDeiContiAnalitico locks this descriptor whenever
        /// ParametriAnalitica.EsisteRecordPianoDeiContiAnalitico is true. Once such records exist,
        /// the plan type can no longer be edited from this form.
        /// </summary>
        public ControlDescriptor PianoContiAnalitica { get; protected set; }

        /// <summary>
        /// This descriptor is read-only when analytic plan records exist or when
        /// TipoPianoContiAnalitica is Sincronizza_trasparente. In the transparent case, the
        /// TipoPianoContiAnalitica change handler copies Entity.MaskConto into MaskContoAnalitica,
        /// so the mask is derived from that value and not typed.
        /// </summary>
        public ControlDescriptor MaskAnalitica { get; protected set; }

        /// <summary>
        /// Browses NumMovCommesse and shares ClasseDefault_BrowserFilter with
        /// ClasseDefaultMovimentiCDC, ClasseMovimentiCommessa and ClasseMovimentiCdC. Any change to
        /// that single callback affects all four fields.
        /// </summary>
        public CodeControlDescriptor ClasseDefaultMovimentiCOM { get; protected set; }

        /// <summary>
        /// Each of the four TipoSpese* radio lists is editable only while the matching
        /// ParametriAnalitica.Spese* flag is true. When that flag goes false, the matching
        /// AbilitaGestioneSpese* method forces the stored type back to
        /// TipoContoSpeseAnalitica.NonGestito.
        /// </summary>
        public RadiolistControlDescriptor TipoSpeseVenInAnaCdc { get; protected set; }

        public RadiolistControlDescriptor TipoSpeseAcqInAnaCdc { get; protected set; }

        public RadiolistControlDescriptor TipoSpeseVenInAnaCom { get; protected set; }

        public RadiolistControlDescriptor TipoSpeseAcqInAnaCom { get; protected set; }

        /// <summary>
        /// Each of the four ContoSpese* lookups is read-only whenever the matching TipoContoSpese*
        /// value is NonGestito, and its stored account code is emptied at that moment. The two Cdc
        /// lookups browse PianoContiAnaliticoSottCdc with the validity-date filter, and the two Com
        /// lookups browse PianoContiAnaliticoSottCom.
        /// </summary>
        public CodeControlDescriptor ContoSpeseVenInAnaCdc { get; protected set; }

        public CodeControlDescriptor ContoSpeseAcqInAnaCdc { get; protected set; }

        public CodeControlDescriptor ContoSpeseVenInAnaCom { get; protected set; }

        public CodeControlDescriptor ContoSpeseAcqInAnaCom { get; protected set; }

        /// <summary>
        /// Browses PianoContiAnaliticoSottCom through DefaultContiAnalitici_BrowserFilter.
        /// ContoAnaliticaDefault is given the same view, filter, mask and browser start.
        /// </summary>
        public CodeControlDescriptor DefaultContiAnalitici { get; protected set; }

        /// <summary>
        /// The filter passes the year of UserContext.Current.DataApplicazione as a short. Only
        /// numbering entries of the application year are offered.
        /// </summary>
        public CodeControlDescriptor ClasseDefaultNumerazioneCom { get; protected set; }

        /// <summary>
        /// The browser list depends on ParametriAnalitica.TipoRipartoCausaleAnalitica, which is
        /// recomputed whenever CodCausaleComDefault changes. While that value is Nessuno, no filter
        /// is added and every centre is listed.
        /// </summary>
        public CodeControlDescriptor CentroDiCostoDefault { get; protected set; }

        /// <summary>
        /// Editable only when TipoPianoContiAnalitica is Sincronizza_trasparente. Both
        /// AbilitaForzaContoAnalitica and AbilitaAnalitica apply this rule.
        /// </summary>
        public ControlDescriptor ForzaContoAnalitico { get; protected set; }

        /// <summary>
        /// LineaProdotto and UnitaBusiness are editable only while GestisciLineaProdotto or
        /// GestisciUnitaBusiness respectively is true. Unticking either flag also empties the
        /// stored code, so no code survives with its flag off.
        /// </summary>
        public CodeControlDescriptor LineaProdotto { get; protected set; }

        public CodeControlDescriptor UnitaBusiness { get; protected set; }

        /// <summary>
        /// The DefaultValoreUnitario* combos receive fixed sets of hidden integer values in OnInit.
        /// OnDataSlaveChanged keeps each entity value behind them equal to its Preventivo twin.
        /// </summary>
        public ComboControlDescriptor DefaultValoreUnitario { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioServizi { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioRicavo { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioLavorazioniRicavo { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioServiziRicavo { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioMatRilevati { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioMatRilevatiRicavo { get; protected set; }

        /// <summary>
        /// These four causali browse the CausaliMagazzino view. Their filters constrain
        /// MovDaDepADep, FlagQtaDisponibile and TipoControparte using integer literals, where most
        /// other causale filters in this class use the Segno and TipoControparte enums.
        /// </summary>
        public CodeControlDescriptor CausaleCaricoVersamentoPF { get; protected set; }

        public CodeControlDescriptor CausaleCaricoPrelievoMP { get; protected set; }

        public CodeControlDescriptor CausaleScaricoPrelievoMP { get; protected set; }

        public CodeControlDescriptor CausaleScaricoMP { get; protected set; }

        /// <summary>
        /// The entity flag ParametriProduzione.GestioneSfrido, not this descriptor's own state,
        /// decides whether CausaleSfrido and DepositoSfrido are editable. When the flag is off,
        /// both stored codes are blanked.
        /// </summary>
        public ControlDescriptor GestioneSfrido { get; protected set; }

        public CodeControlDescriptor CausaleSfrido { get; protected set; }

        public CodeControlDescriptor DepositoSfrido { get; protected set; }

        public ControlDescriptor ValorizzaConsuntivoMP { get; protected set; }

        public ComboControlDescriptor TipoValorizzazioneConsuntivoPreliovoMP { get; protected set; }

        public CodeControlDescriptor CodClasse { get; protected set; }

        public CodeControlDescriptor CodClasseMPS { get; protected set; }

        /// <summary>
        /// Locked at true while ParametriProduzione.DettagliMovimentazioneObbligatoriTestaOP is
        /// set. Otherwise it is editable, but on a Valid entity any other production change resets
        /// it to false (see OnDataSlaveChanged).
        /// </summary>
        public ControlDescriptor CaricaDettagliAutomaticiTestaOP { get; protected set; }

        /// <summary>
        /// Follows the same rule as CaricaDettagliAutomaticiTestaOP, driven by
        /// DettagliMovimentazioneObbligatoriMateriePrime instead.
        /// </summary>
        public ControlDescriptor ScaricaDettagliAutomaticiMateriePrime { get; protected set; }

        /// <summary>
        /// The materie-prime causale lookups below use either CausaliMagMovimentiDepToDep or
        /// CausaliMagMovimentiNODepToDep. Their filters pair Segno.Positivo with the Carico and
        /// Entrata fields and Segno.Negativo with the Scarico and Uscita fields, always with
        /// TipoControparte.Nessuno.
        /// </summary>
        public CodeControlDescriptor CausaleUscitaMateriePrime { get; protected set; }

        public CodeControlDescriptor CausaleEntrataMateriePrime { get; protected set; }

        public CodeControlDescriptor CausaleCaricoProdottoFinito { get; protected set; }

        public CodeControlDescriptor CausaleScaricoMateriePrimeTerzisti { get; protected set; }

        public CodeControlDescriptor CausaleCaricoMateriePrimeDaReso { get; protected set; }

        public CodeControlDescriptor CausaleScaricoMateriePrimeDaReso { get; protected set; }

        public CodeControlDescriptor DepositoCaricoMateriePrimeDaReso { get; protected set; }

        public CodeControlDescriptor CausaleUtilizzoMaterialiPrelievo { get; protected set; }

        /// <summary>
        /// Editable only while ParametriProduzione.AvanzaFaseEsterte is true, and its browser lists
        /// only causali whose TipoFase is TipoFaseProduzione.Esterna.
        /// </summary>
        public CodeControlDescriptor CausaleAvanzamentoLavorazioneEsterna { get; protected set; }

        /// <summary>
        /// Browses ProprietaOrdineDaCliente limited to entries with both ConsideraPromozioni and
        /// DettagliMovimentazioneObbligatori false. ListinoIQCloud below has a view but no filter.
        /// </summary>
        public CodeControlDescriptor ProprietaIQCloud { get; protected set; }

        public CodeControlDescriptor ListinoIQCloud { get; protected set; }

        public ControlDescriptor RegistraOrdineCloud { get; protected set; }

        public ControlDescriptor NumeraDocumento { get; protected set; }

        public ControlDescriptor RegistraDocumento { get; protected set; }

        /// <summary>
        /// A sottoconto-only lookup whose mask comes from the $MaskConto formula. Its filter always
        /// requires NaturaConto.Economico and, when date validity is enabled, an end date that is
        /// still open.
        /// </summary>
        public CodeControlDescriptor CodContoPrepagato { get; protected set; }

        /// <summary>
        /// Grid of prepaid-service rows. On each row, Descrizione and CodDivisa are filled from the
        /// selected service and cannot be typed in directly.
        /// </summary>
        public GridControlDescriptor ParametriPrepagati { get; protected set; }

        public CodeControlDescriptor ParametriPrepagati_ServizioPrepagato { get; protected set; }

        public CodeControlDescriptor ParametriPrepagati_CodDivisa { get; protected set; }

        /// <summary>
        /// Read-only while ParametriAnalitica.CDCDefault is blank. Its browser lists only
        /// sub-centres whose CodCDC equals CDCDefault.
        /// </summary>
        public CodeControlDescriptor CodSottoCDC { get; protected set; }

        /// <summary>
        /// Editable only while AltriDatiParametriAzienda.GestisciPrimeNoteInfragruppo is true.
        /// Turning that flag off also empties AltriDatiParametriAzienda.CodAzienda.
        /// </summary>
        public CodeControlDescriptor DittaInfragruppo { get; protected set; }

        /// <summary>
        /// SplitPaymentPassivo, ContoDebitoFornitoreSplitPayment and
        /// CausaliContabiliSplitPaymentPassivo follow AziendaSplitPayment, and the last of them
        /// also follows the passive mode. See AbilitaSplitPaymentPassivo.
        /// </summary>
        public ControlDescriptor SplitPaymentPassivo { get; protected set; }

        public CodeControlDescriptor ContoDebitoFornitoreSplitPayment { get; protected set; }

        public CodeControlDescriptor ContoCreditoClienteSplitPayment { get; protected set; }

        public CodeControlDescriptor CausaliContabiliSplitPayment { get; protected set; }

        public CodeControlDescriptor CausaliContabiliSplitPaymentPassivo { get; protected set; }

        /// <summary>
        /// Filtered like CentroDiCostoDefault, but against ANACommesse.TipoRiparto.
        /// </summary>
        public CodeControlDescriptor Commessa { get; protected set; }

        /// <summary>
        /// The three CausaleDefaultFasi* lookups browse CausaliAvanzamentoFasi. Their filters on
        /// PRDCausaliFeedBack.TipoFase select Esterna, Interna and Attrezzaggio respectively.
        /// </summary>
        public CodeControlDescriptor CausaleDefaultFasiEsterne { get; protected set; }

        public CodeControlDescriptor CausaleDefaultFasiInterne { get; protected set; }

        public CodeControlDescriptor CausaleDefaultFasiAttrezzaggio { get; protected set; }

        /// <summary>
        /// No filter is set on this lookup. Its current value scopes the MacchinaDefault and
        /// OperaioDefault browsers, and they read it each time they run.
        /// </summary>
        public CodeControlDescriptor CentroDiLavoroDefault { get; protected set; }

        public CodeControlDescriptor MacchinaDefault { get; protected set; }

        public CodeControlDescriptor OperaioDefault { get; protected set; }

        /// <summary>
        /// Both ProprietaOrdine lookups browse ProprietaOrdineDaCliente and are split by
        /// TipoValoreUnitario, NonIvato for this one and Ivato for the next.
        /// </summary>
        public CodeControlDescriptor ProprietaOrdineNonIvato { get; protected set; }

        public CodeControlDescriptor ProprietaOrdineIvato { get; protected set; }

        /// <summary>
        /// Editable only when the license check for the "TimeSheet" key succeeds, and that check
        /// runs only in OnInit.
        /// </summary>
        public ControlDescriptor GeneraRigaRicavoAutoDaManodopera { get; protected set; }

        public CodeControlDescriptor CausaleScaricoChiusuraSaldo { get; protected set; }

        /// <summary>
        /// Both conto-lavoro causali are limited to TipoControparte.Fornitore, positive sign for
        /// the Carico field and negative for the Scarico field.
        /// </summary>
        public CodeControlDescriptor CausaleCaricoProdottiFinitiContoLavoro { get; protected set; }

        public CodeControlDescriptor CausaleScaricoMaterialiContoLavoro { get; protected set; }

        /// <summary>
        /// Browses ModelliInvioMail filtered on ItemName. The item name depends on
        /// Entity.TemplateFound (see IdTemplate_BrowserFilter).
        /// </summary>
        public CodeControlDescriptor IdTemplate { get; protected set; }

        /// <summary>
        /// Editable only while ParametriEsplosioneDistintaOP.ConsideraLivelli is true. Toggling
        /// that flag rewrites Livello to 1 or 0.
        /// </summary>
        public NumericControlDescriptor LivelloEsplosione { get; protected set; }

        /// <summary>
        /// Read-only unless the ModuliGestionali.Produzione module is licensed. OnDataLoaded
        /// evaluates this on every load.
        /// </summary>
        public ControlDescriptor EmailErroriComandoProduzione { get; protected set; }

        /// <summary>
        /// AttivaDettagliAnaliticaCdC, ANASegueCOGE and RecuperaAnaCdcAperture lock one another. On
        /// load, AbilitaAnaliticaSegueContabilita sets the rule, and the ANASegueCOGE change cases
        /// keep it afterwards.
        /// </summary>
        public ControlDescriptor AttivaDettagliAnaliticaCdC { get; protected set; }

        public ControlDescriptor ANASegueCOGE { get; protected set; }

        public ControlDescriptor RecuperaAnaCdcAperture { get; protected set; }

        /// <summary>
        /// Editable only while AutorizzazioniDistintaPagamenti is true. Its browser lists only
        /// entries with SoloGestioneDistintePagamenti set.
        /// </summary>
        public CodeControlDescriptor ClasseAutorizzazione { get; protected set; }

        /// <summary>
        /// Editable only while ParametriTerzisti.GeneraAnaliticaComTerz is true. Otherwise the
        /// stored TipoGenerazioneMovimentoAna is reset to Nessuna.
        /// </summary>
        public ControlDescriptor TipoGenerazioneMovimento { get; protected set; }

        public CodeControlDescriptor CodClassePreventiviDefault { get; protected set; }

        /// <summary>
        /// CodCausaleCosto and CodCausaleRicavo require GeneraMovCom true and TipoRipartizione
        /// equal to Costo or Ricavo. They are editable only when the CostiPrevisionali module is
        /// licensed.
        /// </summary>
        public CodeControlDescriptor CodCausaleCosto { get; protected set; }

        public CodeControlDescriptor CodCausaleRicavo { get; protected set; }

        public CodeControlDescriptor ContoAnaliticaDefault { get; protected set; }

        /// <summary>
        /// The eight Preventivi value combos are locked when CostiPrevisionali is licensed and
        /// editable otherwise, the exact opposite of CodCausaleCosto, CodCausaleRicavo,
        /// GeneraAnalitica and ContoAnaliticaDefault.
        /// </summary>
        public ComboControlDescriptor DefaultValoreUnitarioPreventivi { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioLavorazioniPreventivi { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioServiziPreventivi { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioPreventiviRicavo { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioLavorazioniPreventiviRicavo { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioServiziPreventiviRicavo { get; protected set; }

        public ControlDescriptor GeneraAnalitica { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioMatRilevatiPreventivi { get; protected set; }

        public ComboControlDescriptor DefaultValoreUnitarioMatRilevatiPreventiviRicavo { get; protected set; }

        /// <summary>
        /// Editable only while AltriDatiParametriAzienda.TimesheetMensile is true. Toggling that
        /// flag rewrites the stored day (see AbilitaGiornoChiusuraMese).
        /// </summary>
        public ControlDescriptor GiornoChiusuraMese { get; protected set; }

        /// <summary>
        /// The two causali, the two movement classes and the two TimeSheet code lookups are enabled
        /// or disabled together by AbilitaAnaliticaTimeSheet, according to
        /// AltriDatiParametriAzienda.GeneraAnalitica.
        /// </summary>
        public CodeControlDescriptor CausaleTimesheet { get; protected set; }

        public CodeControlDescriptor CausaleNoteSpese { get; protected set; }

        /// <summary>
        /// ClasseTimesheet, ClasseNotaSpese and ClasseTrasferta each browse their own numbering
        /// view, but all reuse CodClasse_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor ClasseTimesheet { get; protected set; }

        public CodeControlDescriptor ClasseNotaSpese { get; protected set; }

        public CodeControlDescriptor ClasseTrasferta { get; protected set; }

        public CodeControlDescriptor ClasseMovimentiCdC { get; protected set; }

        public CodeControlDescriptor ClasseMovimentiCommessa { get; protected set; }

        /// <summary>
        /// RegimeOrario has no filter. Calendario excludes entries whose TipoCalendario is
        /// CalendarioRisorsa.
        /// </summary>
        public CodeControlDescriptor RegimeOrario { get; protected set; }

        public CodeControlDescriptor Calendario { get; protected set; }

        public CodeControlDescriptor CompetenzaDaDocumentoTimeSheet { get; protected set; }

        public CodeControlDescriptor RegistrazioneDaDocumentoTimeSheet { get; protected set; }

        /// <summary>
        /// One-time setup of every lookup descriptor, run after base.OnInit so that inherited
        /// descriptors are already initialised when they are reconfigured here. Each lookup
        /// receives a ViewName, and optionally a BrowserFilter callback that adds DataParameter
        /// conditions to the BrowserFilterArg, a BrowserStart callback and a Mask. License-based
        /// read-only states are decided here once. States that depend on entity values are left to
        /// OnDataLoaded, OnAfterAction and OnDataSlaveChanged.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The inherited semilavorati and materie-prime causali browse CausaliMagazzino. Their
            // filters differ only in the MovDaDepADep and sign conditions.
            this.CausaleCaricoSemilavorati.ViewName = "CausaliMagazzino";
            this.CausaleCaricoSemilavorati.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoSemilavorati_BrowserFilter);
            this.CausaleScaricoSemilavorati.ViewName = "CausaliMagazzino";
            this.CausaleScaricoSemilavorati.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoSemilavorati_BrowserFilter);
            this.CausaleScaricoMateriePrime.ViewName = "CausaliMagazzino";
            this.CausaleScaricoMateriePrime.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoMateriePrime_BrowserFilter);
            this.ProprietaIQCloud.ViewName = "ProprietaOrdineDaCliente";
            this.ProprietaIQCloud.BrowserFilter = new Action<BrowserFilterArg>(this.ProprietaIQCloud_BrowserFilter);
            this.ListinoIQCloud.ViewName = "ListinoAziendaleCliente";
            // The filter limits ClasseOrdineLavorazione to entries whose Anno equals the
            // application year.
            this.ClasseOrdineLavorazione.ViewName = "NumerazioneOrdiniLavorazione";
            this.ClasseOrdineLavorazione.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseOrdineLavorazione_BrowserFilter);
            this.CausaleUscitaMateriePrime.ViewName = "CausaliMagMovimentiDepToDep";
            this.CausaleUscitaMateriePrime.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleUscitaMateriePrime_BrowserFilter);
            this.CausaleEntrataMateriePrime.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleEntrataMateriePrime.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleEntrataMateriePrime_BrowserFilter);
            this.CausaleCaricoProdottoFinito.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleCaricoProdottoFinito.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoProdottoFinito_BrowserFilter);
            this.CausaleScaricoMateriePrimeTerzisti.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleScaricoMateriePrimeTerzisti.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoMateriePrimeTerzisti_BrowserFilter);
            this.CausaleCaricoMateriePrimeDaReso.ViewName = "CausaliMagMovimentiDepToDep";
            this.CausaleCaricoMateriePrimeDaReso.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoMateriePrimeDaReso_BrowserFilter);
            this.CausaleScaricoMateriePrimeDaReso.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleScaricoMateriePrimeDaReso.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoMateriePrimeDaReso_BrowserFilter);
            this.DepositoCaricoMateriePrimeDaReso.ViewName = "Depositi";
            this.CausaleUtilizzoMaterialiPrelievo.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleUtilizzoMaterialiPrelievo.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleUtilizzoMaterialiPrelievo_BrowserFilter);
            this.CausaleAvanzamentoLavorazioneEsterna.ViewName = "CausaliAvanzamentoFasi";
            this.CausaleAvanzamentoLavorazioneEsterna.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleAvanzamentoLavorazioneEsterna_BrowserFilter);
            // These two numbering lookups, together with ClasseMovimentiCommessa and
            // ClasseMovimentiCdC further down, share the single ClasseDefault_BrowserFilter
            // callback.
            this.ClasseDefaultMovimentiCDC.ViewName = "NumMovCentriCosto";
            this.ClasseDefaultMovimentiCDC.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseDefault_BrowserFilter);
            this.ClasseDefaultMovimentiCOM.ViewName = "NumMovCommesse";
            this.ClasseDefaultMovimentiCOM.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseDefault_BrowserFilter);
            // For analytic account lookups, BrowserStart points at UIUtility.BrowserStartPDCA, and
            // Mask is computed once here from CurrentUserContext.MaskContoAnalitica for
            // UserContext.Current. Only the two Cdc lookups also get the validity-date filter.
            this.ContoSpeseAcqInAnaCdc.ViewName = "PianoContiAnaliticoSottCdc";
            this.ContoSpeseAcqInAnaCdc.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoSpeseAcqInAnaCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoSpeseAcqInAnaCdc.BrowserFilter = new Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);
            this.ContoSpeseVenInAnaCdc.ViewName = "PianoContiAnaliticoSottCdc";
            this.ContoSpeseVenInAnaCdc.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoSpeseVenInAnaCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoSpeseVenInAnaCdc.BrowserFilter = new Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);
            this.ContoSpeseVenInAnaCom.ViewName = "PianoContiAnaliticoSottCom";
            this.ContoSpeseVenInAnaCom.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoSpeseVenInAnaCom.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoSpeseAcqInAnaCom.ViewName = "PianoContiAnaliticoSottCom";
            this.ContoSpeseAcqInAnaCom.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoSpeseAcqInAnaCom.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            // DefaultContiAnalitici uses the PianoContiAnaliticoSottCom view like the Com spese
            // accounts, and adds its own date-validity filter.
            this.DefaultContiAnalitici.ViewName = "PianoContiAnaliticoSottCom";
            this.DefaultContiAnalitici.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.DefaultContiAnalitici.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.DefaultContiAnalitici.BrowserFilter = new Action<BrowserFilterArg>(this.DefaultContiAnalitici_BrowserFilter);
            this.ClasseDefaultNumerazioneCom.ViewName = "NumerazioniCommesse";
            this.ClasseDefaultNumerazioneCom.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseDefaultNumerazioneCom_BrowserFilter);
            this.CentroDiCostoDefault.ViewName = "CentriCosto";
            this.CentroDiCostoDefault.BrowserFilter = new Action<BrowserFilterArg>(this.CentroDiCostoDefault_BrowserFilter);
            // The CodSottoCDC filter reads CDCDefault each time it runs, so it always follows the
            // current default centre without being re-wired.
            this.CodSottoCDC.ViewName = "SottoCentriDiCosto";
            this.CodSottoCDC.BrowserFilter = new Action<BrowserFilterArg>(this.CodSottoCDC_BrowserFilter);
            this.Commessa.ViewName = "Commesse";
            this.Commessa.BrowserFilter = new Action<BrowserFilterArg>(this.Commessa_BrowserFilter);
            this.LineaProdotto.ViewName = "LineeProdotto";
            this.UnitaBusiness.ViewName = "UnitaBusiness";
            // DefaultValoreUnitario and MatRilevati hide 2 and 4. The Servizi, Ricavo,
            // ServiziRicavo and MatRilevatiRicavo combos also hide 5, 6 and 7, and
            // LavorazioniRicavo hides only 2. Every Preventivi combo whose twin is configured here
            // gets exactly the same set, so a value copied by the mirroring in OnDataSlaveChanged
            // is never hidden on the other side.
            this.DefaultValoreUnitario.HiddenValues.Add(2);
            this.DefaultValoreUnitario.HiddenValues.Add(4);
            this.DefaultValoreUnitarioServizi.HiddenValues.Add(2);
            this.DefaultValoreUnitarioServizi.HiddenValues.Add(4);
            this.DefaultValoreUnitarioServizi.HiddenValues.Add(6);
            this.DefaultValoreUnitarioServizi.HiddenValues.Add(7);
            this.DefaultValoreUnitarioServizi.HiddenValues.Add(5);
            this.DefaultValoreUnitarioRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioRicavo.HiddenValues.Add(4);
            this.DefaultValoreUnitarioRicavo.HiddenValues.Add(6);
            this.DefaultValoreUnitarioRicavo.HiddenValues.Add(7);
            this.DefaultValoreUnitarioRicavo.HiddenValues.Add(5);
            this.DefaultValoreUnitarioLavorazioniRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioServiziRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioServiziRicavo.HiddenValues.Add(4);
            this.DefaultValoreUnitarioServiziRicavo.HiddenValues.Add(6);
            this.DefaultValoreUnitarioServiziRicavo.HiddenValues.Add(7);
            this.DefaultValoreUnitarioServiziRicavo.HiddenValues.Add(5);
            this.DefaultValoreUnitarioMatRilevati.HiddenValues.Add(2);
            this.DefaultValoreUnitarioMatRilevati.HiddenValues.Add(4);
            this.DefaultValoreUnitarioMatRilevatiRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioMatRilevatiRicavo.HiddenValues.Add(4);
            this.DefaultValoreUnitarioMatRilevatiRicavo.HiddenValues.Add(6);
            this.DefaultValoreUnitarioMatRilevatiRicavo.HiddenValues.Add(7);
            this.DefaultValoreUnitarioMatRilevatiRicavo.HiddenValues.Add(5);
            // CodClassePreventiviDefault is filtered to the application year, and the two analytic
            // causali are filtered by movement type and ripartizione.
            this.CodClassePreventiviDefault.ViewName = "CodClassePreventiviCommessa";
            this.CodClassePreventiviDefault.BrowserFilter = new Action<BrowserFilterArg>(this.CodClassePreventiviDefault_BrowserFilter);
            this.CodCausaleCosto.ViewName = "CausaliAnaMovCommesse";
            this.CodCausaleCosto.BrowserFilter = new Action<BrowserFilterArg>(this.CodCausaleCosto_BrowserFilter);
            this.CodCausaleRicavo.ViewName = "CausaliAnaMovCommesse";
            this.CodCausaleRicavo.BrowserFilter = new Action<BrowserFilterArg>(this.CodCausaleRicavo_BrowserFilter);
            // Both order-property lookups share the ProprietaOrdineDaCliente view. Only their
            // TipoValoreUnitario filter differs.
            this.ProprietaOrdineNonIvato.ViewName = "ProprietaOrdineDaCliente";
            this.ProprietaOrdineIvato.ViewName = "ProprietaOrdineDaCliente";
            this.ProprietaOrdineNonIvato.BrowserFilter = new Action<BrowserFilterArg>(this.ProprietaOrdineNonIvato_BrowserFilter);
            this.ProprietaOrdineIvato.BrowserFilter = new Action<BrowserFilterArg>(this.ProprietaOrdineIvato_BrowserFilter);
            // ContoAnaliticaDefault gets the same four settings as DefaultContiAnalitici. Only the
            // order of the assignments differs.
            this.ContoAnaliticaDefault.ViewName = "PianoContiAnaliticoSottCom";
            this.ContoAnaliticaDefault.BrowserFilter = new Action<BrowserFilterArg>(this.DefaultContiAnalitici_BrowserFilter);
            this.ContoAnaliticaDefault.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoAnaliticaDefault.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.DefaultValoreUnitarioPreventivi.HiddenValues.Add(2);
            this.DefaultValoreUnitarioPreventivi.HiddenValues.Add(4);
            this.DefaultValoreUnitarioServiziPreventivi.HiddenValues.Add(2);
            this.DefaultValoreUnitarioServiziPreventivi.HiddenValues.Add(4);
            this.DefaultValoreUnitarioServiziPreventivi.HiddenValues.Add(6);
            this.DefaultValoreUnitarioServiziPreventivi.HiddenValues.Add(7);
            this.DefaultValoreUnitarioServiziPreventivi.HiddenValues.Add(5);
            this.DefaultValoreUnitarioPreventiviRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioPreventiviRicavo.HiddenValues.Add(4);
            this.DefaultValoreUnitarioPreventiviRicavo.HiddenValues.Add(6);
            this.DefaultValoreUnitarioPreventiviRicavo.HiddenValues.Add(7);
            this.DefaultValoreUnitarioPreventiviRicavo.HiddenValues.Add(5);
            this.DefaultValoreUnitarioLavorazioniPreventiviRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioServiziPreventiviRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioServiziPreventiviRicavo.HiddenValues.Add(4);
            this.DefaultValoreUnitarioServiziPreventiviRicavo.HiddenValues.Add(6);
            this.DefaultValoreUnitarioServiziPreventiviRicavo.HiddenValues.Add(7);
            this.DefaultValoreUnitarioServiziPreventiviRicavo.HiddenValues.Add(5);
            this.DefaultValoreUnitarioMatRilevatiPreventivi.HiddenValues.Add(2);
            this.DefaultValoreUnitarioMatRilevatiPreventivi.HiddenValues.Add(4);
            this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.HiddenValues.Add(2);
            this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.HiddenValues.Add(4);
            this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.HiddenValues.Add(6);
            this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.HiddenValues.Add(7);
            this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.HiddenValues.Add(5);
            // With the CostiPrevisionali module licensed, the eight Preventivi value combos are
            // locked and CodCausaleCosto, CodCausaleRicavo, GeneraAnalitica and
            // ContoAnaliticaDefault become editable. Without the module the roles are exactly
            // swapped. Nothing else in this class evaluates this again.
            if (LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali))
            {
                this.DefaultValoreUnitarioPreventivi.IsReadOnly = true;
                this.DefaultValoreUnitarioLavorazioniPreventivi.IsReadOnly = true;
                this.DefaultValoreUnitarioServiziPreventivi.IsReadOnly = true;
                this.DefaultValoreUnitarioPreventiviRicavo.IsReadOnly = true;
                this.DefaultValoreUnitarioLavorazioniPreventiviRicavo.IsReadOnly = true;
                this.DefaultValoreUnitarioServiziPreventiviRicavo.IsReadOnly = true;
                this.DefaultValoreUnitarioMatRilevatiPreventivi.IsReadOnly = true;
                this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.IsReadOnly = true;
                this.CodCausaleCosto.IsReadOnly = false;
                this.CodCausaleRicavo.IsReadOnly = false;
                this.GeneraAnalitica.IsReadOnly = false;
                this.ContoAnaliticaDefault.IsReadOnly = false;
            }
            else
            {
                this.DefaultValoreUnitarioPreventivi.IsReadOnly = false;
                this.DefaultValoreUnitarioLavorazioniPreventivi.IsReadOnly = false;
                this.DefaultValoreUnitarioServiziPreventivi.IsReadOnly = false;
                this.DefaultValoreUnitarioPreventiviRicavo.IsReadOnly = false;
                this.DefaultValoreUnitarioLavorazioniPreventiviRicavo.IsReadOnly = false;
                this.DefaultValoreUnitarioServiziPreventiviRicavo.IsReadOnly = false;
                this.DefaultValoreUnitarioMatRilevatiPreventivi.IsReadOnly = false;
                this.DefaultValoreUnitarioMatRilevatiPreventiviRicavo.IsReadOnly = false;
                this.CodCausaleCosto.IsReadOnly = true;
                this.CodCausaleRicavo.IsReadOnly = true;
                this.GeneraAnalitica.IsReadOnly = true;
                this.ContoAnaliticaDefault.IsReadOnly = true;
            }
            // Unlike the other license checks here, this one uses the string key "TimeSheet" and
            // not a ModuliGestionali value.
            if (LicenseHelper.IsEnabled("TimeSheet"))
                this.GeneraRigaRicavoAutoDaManodopera.IsReadOnly = false;
            else
                this.GeneraRigaRicavoAutoDaManodopera.IsReadOnly = true;
            // Production causali are wired to CausaliMagazzino, each through its own protected
            // filter with MovDaDepADep, sign and counterpart conditions.
            this.CausaleCaricoVersamentoPF.ViewName = "CausaliMagazzino";
            this.CausaleCaricoVersamentoPF.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoVersamentoPF_BrowserFilter);
            this.CausaleCaricoPrelievoMP.ViewName = "CausaliMagazzino";
            this.CausaleCaricoPrelievoMP.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoPrelievoMP_BrowserFilter);
            this.CausaleScaricoMP.ViewName = "CausaliMagazzino";
            this.CausaleScaricoMP.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoMP_BrowserFilter);
            this.CausaleScaricoPrelievoMP.ViewName = "CausaliMagazzino";
            this.CausaleScaricoPrelievoMP.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoPrelievoMP_BrowserFilter);
            this.CausaleSfrido.ViewName = "CausaliMagazzino";
            this.CausaleSfrido.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleSfrido_BrowserFilter);
            // DepositoSfrido offers only depots with GestisceUbicazioni false.
            this.DepositoSfrido.ViewName = "Depositi";
            this.DepositoSfrido.BrowserFilter = new Action<BrowserFilterArg>(this.DepositoSfrido_BrowserFilter);
            this.CodClasse.ViewName = "CodClasseOrdiniProduzione";
            this.CodClasse.BrowserFilter = new Action<BrowserFilterArg>(this.CodClasse_BrowserFilter);
            this.CodClasseMPS.ViewName = "CodClassePianiMPS";
            this.CodClasseMPS.BrowserFilter = new Action<BrowserFilterArg>(this.CodClasseMPS_BrowserFilter);
            // The three phase causali share the CausaliAvanzamentoFasi view and differ only in the
            // TipoFase value their filters require.
            this.CausaleDefaultFasiEsterne.ViewName = "CausaliAvanzamentoFasi";
            this.CausaleDefaultFasiEsterne.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleDefaultFasiEsterne_BrowserFilter);
            this.CausaleDefaultFasiInterne.ViewName = "CausaliAvanzamentoFasi";
            this.CausaleDefaultFasiInterne.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleDefaultFasiInterne_BrowserFilter);
            this.CausaleDefaultFasiAttrezzaggio.ViewName = "CausaliAvanzamentoFasi";
            this.CausaleDefaultFasiAttrezzaggio.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleDefaultFasiAttrezzaggio_BrowserFilter);
            // CentroDiLavoroDefault is not filtered. The MacchinaDefault and OperaioDefault
            // filters read the entity's CentroDiLavoroDefault on every call, so they follow the
            // current centre.
            this.CentroDiLavoroDefault.ViewName = "CentriLavoro";
            this.MacchinaDefault.ViewName = "Macchinari";
            this.MacchinaDefault.BrowserFilter = new Action<BrowserFilterArg>(this.MacchinaDefault_BrowserFilter);
            this.OperaioDefault.ViewName = "Operai";
            this.OperaioDefault.BrowserFilter = new Action<BrowserFilterArg>(this.OperaioDefault_BrowserFilter);
            // The (string) casts on ResolveFormula results pass null through unchanged, but they
            // throw InvalidCastException if the formula returns any other type.
            this.CodContoPrepagato.ViewName = "PianoDeiContiSoloSottoconti";
            this.CodContoPrepagato.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            this.CodContoPrepagato.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
            this.CodContoPrepagato.BrowserFilter = new Action<BrowserFilterArg>(this.CodContoPrepagato_BrowserFilter);
            this.ParametriPrepagati_ServizioPrepagato.ViewName = "AnagraficaServizi";
            this.ParametriPrepagati_ServizioPrepagato.BrowserFilter = new Action<BrowserFilterArg>(this.ParametriPrepagati_ServizioPrepagato_BrowserFilter);
            // BeforeDataEdit lets the grid veto edits cell by cell. Here it protects the two
            // columns copied from the service.
            this.ParametriPrepagati.BeforeDataEdit = new Action<BeforeDataEditArg>(this.ParametriPrepagati_BeforeDataEdit);
            this.ParametriPrepagati_CodDivisa.ViewName = "Divise";
            this.DittaInfragruppo.ViewName = "PerimetroConsolidamento";
            this.ContoDebitoFornitoreSplitPayment.ViewName = "PianoDeiContiSoloSottoconti";
            this.ContoDebitoFornitoreSplitPayment.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            this.ContoDebitoFornitoreSplitPayment.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
            this.ContoCreditoClienteSplitPayment.ViewName = "PianoDeiContiSoloSottoconti";
            this.ContoCreditoClienteSplitPayment.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            this.ContoCreditoClienteSplitPayment.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDC);
            // The active and passive split-payment causali both use
            // CausaliContabiliSplitPayment_BrowserFilter, so they offer the same list.
            this.CausaliContabiliSplitPayment.ViewName = "CausaliContabili";
            this.CausaliContabiliSplitPayment.BrowserFilter = new Action<BrowserFilterArg>(this.CausaliContabiliSplitPayment_BrowserFilter);
            this.CausaliContabiliSplitPaymentPassivo.ViewName = "CausaliContabili";
            this.CausaliContabiliSplitPaymentPassivo.BrowserFilter = new Action<BrowserFilterArg>(this.CausaliContabiliSplitPayment_BrowserFilter);
            // The timesheet and note-spese causali browse CausaliAnaMovCommesse. Only the
            // note-spese filter also requires GeneraMovCom.
            this.CausaleTimesheet.ViewName = "CausaliAnaMovCommesse";
            this.CausaleTimesheet.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleTimesheet_BrowserFilter);
            this.CausaleNoteSpese.ViewName = "CausaliAnaMovCommesse";
            this.CausaleNoteSpese.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleNoteSpese_BrowserFilter);
            this.ClasseMovimentiCommessa.ViewName = "NumMovCommesse";
            this.ClasseMovimentiCommessa.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseDefault_BrowserFilter);
            this.ClasseMovimentiCdC.ViewName = "NumMovCentriCosto";
            this.ClasseMovimentiCdC.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseDefault_BrowserFilter);
            // The timesheet, note-spese and trasferta numbering classes reuse
            // CodClasse_BrowserFilter, each with its own view.
            this.ClasseTimesheet.ViewName = "NumerazioneTimeSheet";
            this.ClasseTimesheet.BrowserFilter = new Action<BrowserFilterArg>(this.CodClasse_BrowserFilter);
            this.ClasseNotaSpese.ViewName = "NumerazioneNoteSpese";
            this.ClasseNotaSpese.BrowserFilter = new Action<BrowserFilterArg>(this.CodClasse_BrowserFilter);
            this.ClasseTrasferta.ViewName = "NumerazioneTrasferte";
            this.ClasseTrasferta.BrowserFilter = new Action<BrowserFilterArg>(this.CodClasse_BrowserFilter);
            this.RegimeOrario.ViewName = "RegimeOrario";
            this.Calendario.ViewName = "CalendarioFabbrica";
            this.Calendario.BrowserFilter = new Action<BrowserFilterArg>(this.Calendario_BrowserFilter);
            // Closing and conto-lavoro causali are all restricted by sign and counterpart, with no
            // MovDaDepADep condition on the conto-lavoro ones.
            this.CausaleScaricoChiusuraSaldo.ViewName = "CausaliMagazzino";
            this.CausaleScaricoChiusuraSaldo.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoChiusuraSaldo_BrowserFilter);
            this.CausaleCaricoProdottiFinitiContoLavoro.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleCaricoProdottiFinitiContoLavoro.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleCaricoProdottiFinitiContoLavoro_BrowserFilter);
            this.CausaleScaricoMaterialiContoLavoro.ViewName = "CausaliMagMovimentiNODepToDep";
            this.CausaleScaricoMaterialiContoLavoro.BrowserFilter = new Action<BrowserFilterArg>(this.CausaleScaricoMaterialiContoLavoro_BrowserFilter);
            // The IdTemplate filter depends on Entity.TemplateFound at the moment the browser
            // filter runs.
            this.IdTemplate.ViewName = "ModelliInvioMail";
            this.IdTemplate.BrowserFilter = new Action<BrowserFilterArg>(this.IdTemplate_BrowserFilter);
            this.ClasseAutorizzazione.ViewName = "ClasseAutorizzazione";
            this.ClasseAutorizzazione.BrowserFilter = new Action<BrowserFilterArg>(this.ClasseAutorizzazione_BrowserFilter);
        }

        /// <summary>
        /// Called after data is loaded. It runs base first, then the Abilita* helpers recompute
        /// read-only states from the loaded values. Some helpers also write to the entity:
        /// AbilitaParametriDistintaBase zeroes CoefficienteDefault under QtaFissa and
        /// IncrementoSequenza when automatic sequencing is off, and AbilitaParametriProduzione
        /// blanks causale and sfrido codes whose flags are off. Loading therefore normalises stored
        /// values and does not only read them.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Sets the hint text for the analytic mask characters again on every load.
            this.Entity.ParametriAnalitica.CaratteriMaskAnalitica = new TextItem("A = Carattere, # = Numerico", -1);
            this.AbilitaParametriDistintaBase();
            this.AbilitaParametriProduzione();
            this.AbilitaParametriAnalitica();
            this.AbilitaSplitPaymentPassivo();
            this.AbilitaSplitPaymentAttivo();
            this.AbilitaAnaliticaTimeSheet();
            this.AbilitaAnaliticaSegueContabilita();
            // These states are assigned directly here, not through their change cases, so on load
            // no dependent value is cleared or defaulted. For example, GiornoChiusuraMese keeps
            // its stored day, whereas AbilitaGiornoChiusuraMese would overwrite it with 0 or 31.
            this.DittaInfragruppo.IsReadOnly = !Entity.AltriDatiParametriAzienda.GestisciPrimeNoteInfragruppo;
            this.LivelloEsplosione.IsReadOnly = !Entity.ParametriEsplosioneDistintaOP.ConsideraLivelli;
            this.EmailErroriComandoProduzione.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Produzione);
            this.ClasseAutorizzazione.IsReadOnly = !Entity.AltriDatiParametriAzienda.AutorizzazioniDistintaPagamenti;
            this.GiornoChiusuraMese.IsReadOnly = !Entity.AltriDatiParametriAzienda.TimesheetMensile;
            // TipoGenerazioneMovimento follows GeneraAnaliticaComTerz here without resetting
            // TipoGenerazioneMovimentoAna. The ParametriTerzisti change case does reset it.
            this.TipoGenerazioneMovimento.IsReadOnly = !this.Entity.ParametriTerzisti.GeneraAnaliticaComTerz;
        }

        /// <summary>
        /// Central change handler. e.DataSlave names the sub-object that changed, and e.Property
        /// names its member, while e.OldValue and e.CurrentItem carry the previous value and the
        /// affected grid row. The outer switch picks the sub-object and an inner switch the
        /// property. Each case toggles descriptor read-only states, clears or defaults values that
        /// the new setting makes meaningless, or copies data from a looked-up record. Sub-objects
        /// with no case here get only the base handling.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            string dataSlave = e.DataSlave;
            switch (dataSlave)
            {
                case "AltriDatiParametriAzienda":
                    // Every change in AltriDatiParametriAzienda clears its Predefinito flag before
                    // the property-specific handling runs, whichever property changed.
                    this.Entity.AltriDatiParametriAzienda.Predefinito = false;
                    switch (e.Property)
                    {
                        // For the search, decode and precision settings, UserContextModificato is
                        // raised only when the current value differs from e.OldValue, and nothing
                        // here clears it again. Each cast unboxes e.OldValue, so the old value
                        // must be boxed as exactly that enum or short. A boxed int on a precision
                        // property would throw InvalidCastException.
                        case "TipoRicerca":
                            if (Entity.AltriDatiParametriAzienda.TipoRicerca == (TipoRicerca)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        case "TipoDecodifica":
                            if (Entity.AltriDatiParametriAzienda.TipoDecodifica == (TipoDecodifica)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        case "TipoDecodificaPianoDeiConti":
                            if (Entity.AltriDatiParametriAzienda.TipoDecodificaPianoDeiConti == (TipoDecodifica)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        case "TipoRicercaPianoDeiConti":
                            if (Entity.AltriDatiParametriAzienda.TipoRicercaPianoDeiConti == (TipoRicerca)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        // Precision values are compared as short, matching the short type these
                        // properties hold.
                        case "PrecisionePercentualeSconto":
                            if (Entity.AltriDatiParametriAzienda.PrecisionePercentualeSconto == (short)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        case "PrecisioneQtaMagazzino":
                            if (Entity.AltriDatiParametriAzienda.PrecisioneQtaMagazzino == (short)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        case "PrecisioneQtaUnitaMisura":
                            if (Entity.AltriDatiParametriAzienda.PrecisioneQtaUnitaMisura == (short)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        case "PrecisionePeso":
                            if (Entity.AltriDatiParametriAzienda.PrecisionePeso == (short)e.OldValue)
                            {
                                break;
                            }
                            this.Entity.UserContextModificato = true;
                            break;
                        // The Bloccante option is editable only while
                        // BloccoMovimentoGeneratoDaDocumento is on. Switching the main flag off
                        // also forces the Bloccante value to false, so the disabled option cannot
                        // stay active.
                        case "BloccoMovimentoGeneratoDaDocumento":
                            if (Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumento)
                            {
                                this.BloccoMovimentoGeneratoDaDocumentoBloccante.IsReadOnly = false;
                                break;
                            }
                            this.BloccoMovimentoGeneratoDaDocumentoBloccante.IsReadOnly = true;
                            Entity.AltriDatiParametriAzienda.BloccoMovimentoGeneratoDaDocumentoBloccante = false;
                            break;
                        // Applies the same dependent-flag rule, written as a single negated
                        // assignment followed by clearing PNGenerataDaDocBloccante whenever
                        // PNGenerataDaDoc is false.
                        case "PNGenerataDaDoc":
                            this.PNGenerataDaDocBloccante.IsReadOnly = !Entity.AltriDatiParametriAzienda.PNGenerataDaDoc;
                            if (Entity.AltriDatiParametriAzienda.PNGenerataDaDoc)
                            {
                                break;
                            }
                            Entity.AltriDatiParametriAzienda.PNGenerataDaDocBloccante = false;
                            break;
                        // Editability is recomputed first. Then
                        // OnDataSlaveChanged_GestioneSplitPayment resets the account and causale
                        // values the new mode requires.
                        case "GestioneSplitPayment":
                            this.AbilitaSplitPaymentAttivo();
                            this.OnDataSlaveChanged_GestioneSplitPayment();
                            break;
                        // Turning AziendaSplitPayment off resets the whole passive block: the mode
                        // becomes Nessuna, the start date DBHelper.NullDateValue, and the account
                        // and causale codes empty strings. Turning it on changes only editability.
                        case "AziendaSplitPayment":
                            this.AbilitaSplitPaymentPassivo();
                            if (Entity.AltriDatiParametriAzienda.AziendaSplitPayment)
                            {
                                break;
                            }
                            Entity.AltriDatiParametriAzienda.GestioneSplitPaymentPassivo = TipoGestioneSplitPayment.Nessuna;
                            Entity.AltriDatiParametriAzienda.DataInizioSplitPayment = DBHelper.NullDateValue;
                            Entity.AltriDatiParametriAzienda.ContoDebitoFornitoreSplitPayment = string.Empty;
                            Entity.AltriDatiParametriAzienda.CausaleContabileSplitPaymentPassivo = string.Empty;
                            break;
                        // Passive counterpart of the GestioneSplitPayment case: editability first,
                        // then the per-mode value reset.
                        case "GestioneSplitPaymentPassivo":
                            this.AbilitaSplitPaymentPassivo();
                            this.OnDataSlaveChanged_GestioneSplitPaymentPassivo();
                            break;
                        // The check reads the descriptor's new read-only state rather than the
                        // flag itself. CodAzienda is emptied only when the field has just become
                        // read-only.
                        case "GestisciPrimeNoteInfragruppo":
                            this.DittaInfragruppo.IsReadOnly = !Entity.AltriDatiParametriAzienda.GestisciPrimeNoteInfragruppo;
                            if (!this.DittaInfragruppo.IsReadOnly)
                            {
                                break;
                            }
                            Entity.AltriDatiParametriAzienda.CodAzienda = string.Empty;
                            break;
                        // Toggling TimesheetMensile always rewrites GiornoChiusuraMese, to 0 when
                        // the flag is off and to 31 when it is on, discarding any custom day.
                        case "TimesheetMensile":
                            this.AbilitaGiornoChiusuraMese();
                            break;
                        case "GeneraAnalitica":
                            this.AbilitaAnaliticaTimeSheet();
                            break;
                        // Both split-payment accounts share this warning. It appears only when a
                        // non-empty previous account is replaced, so the first assignment from
                        // null or empty is silent. The new value is kept either way.
                        case "CodContoSplitPayment":
                        case "ContoDebitoFornitoreSplitPayment":
                            if (string.IsNullOrEmpty((string)e.OldValue))
                            {
                                break;
                            }
                            this.ClientCommand.ShowUserMessage(new TextItem("ATTENZIONE: La modifica del conto, se già movimentato, potrebbe creare delle incongruenze nelle Prime Note Documenti", -1));
                            break;
                        // When ANASegueCOGE is on, AttivaDettagliAnaliticaCdC is forced to true
                        // and locked, and RecuperaAnaCdcAperture is unlocked. When it is off, the
                        // reverse applies and RecuperaAnaCdcAperture is also reset to false.
                        case "ANASegueCOGE":
                            if (Entity.AltriDatiParametriAzienda.ANASegueCOGE)
                            {
                                this.Entity.ParametriAnalitica.AttivaDettagliAnaliticaCdC = true;
                                this.AttivaDettagliAnaliticaCdC.IsReadOnly = true;
                                this.RecuperaAnaCdcAperture.IsReadOnly = false;
                                break;
                            }
                            this.AttivaDettagliAnaliticaCdC.IsReadOnly = false;
                            this.RecuperaAnaCdcAperture.IsReadOnly = true;
                            Entity.AltriDatiParametriAzienda.RecuperaAnaCdcAperture = false;
                            break;
                        // Enabling AutorizzazioniDistintaPagamenti unlocks ClasseAutorizzazione.
                        // Disabling it locks the field and empties ClasseAutorizzazioneDefault.
                        case "AutorizzazioniDistintaPagamenti":
                            if (Entity.AltriDatiParametriAzienda.AutorizzazioniDistintaPagamenti)
                            {
                                this.ClasseAutorizzazione.IsReadOnly = false;
                                break;
                            }
                            this.ClasseAutorizzazione.IsReadOnly = true;
                            Entity.AltriDatiParametriAzienda.ClasseAutorizzazioneDefault = string.Empty;
                            break;
                    }
                    break;
                case "ParametriDistintaBase":
                    switch (e.Property)
                    {
                        case "CausaleCaricoSemilavorati":
                            // Looks up the chosen causale through the server factory and stores
                            // its MovimentoDaDepositoADeposito flag next to the code, so the flag
                            // always reflects the latest selection.
                            Pellarex.Common.CausaliMagazzino causaliMagazzino = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino((EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.ParametriDistintaBase.CausaleCaricoSemilavorati);
                            this.Entity.ParametriDistintaBase.CausaleCaricoSemilavorati_MovimentoDepADep = causaliMagazzino.MovimentoDaDepositoADeposito;
                            break;
                        case "CausaleScaricoSemilavorati":
                            Pellarex.Common.CausaliMagazzino entity = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino((EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.ParametriDistintaBase.CausaleScaricoSemilavorati);
                            this.Entity.ParametriDistintaBase.CausaleScaricoSemilavorati_MovimentoDepADep = entity.MovimentoDaDepositoADeposito;
                            break;
                        // Per-property form of the AbilitaParametriDistintaBase rule. QtaFissa
                        // locks Coefficiente and zeroes CoefficienteDefault. Any other quantity
                        // type unlocks it without restoring a value.
                        case "TipoQuantitaDistinta":
                            if (this.Entity.ParametriDistintaBase.TipoQuantitaDistinta == TipoQuantitaDistinta.QtaFissa)
                            {
                                this.Coefficiente.IsReadOnly = true;
                                this.Entity.ParametriDistintaBase.CoefficienteDefault = Decimal.Zero;
                                break;
                            }
                            this.Coefficiente.IsReadOnly = false;
                            break;
                        // Automatic sequencing unlocks Incremento. Turning it off locks Incremento
                        // and sets IncrementoSequenza to 0.
                        case "IncrementoSeqAutomatico":
                            if (this.Entity.ParametriDistintaBase.IncrementoSeqAutomatico)
                            {
                                this.Incremento.IsReadOnly = false;
                                break;
                            }
                            this.Incremento.IsReadOnly = true;
                            this.Entity.ParametriDistintaBase.IncrementoSequenza = (short)0;
                            break;
                    }
                    break;
                case "ParametriAnalitica":
                    // Every ParametriAnalitica change clears that sub-object's own Predefinito
                    // flag before the dispatch.
                    this.Entity.ParametriAnalitica.Predefinito = false;
                    switch (e.Property)
                    {
                        // Recomputes plan and mask editability and ForzaContoAnalitico. For
                        // Sincronizza_trasparente the analytic mask is then copied from
                        // Entity.MaskConto, overwriting any typed mask. This is also the case in
                        // which MaskAnalitica has just become read-only.
                        case "TipoPianoContiAnalitica":
                            this.AbilitaGestionePianoDeiContiAnalitico();
                            this.AbilitaForzaContoAnalitica();
                            if (this.Entity.ParametriAnalitica.TipoPianoContiAnalitica != TipoContoAnalitico.Sincronizza_trasparente)
                                break;
                            this.Entity.ParametriAnalitica.MaskContoAnalitica = this.Entity.MaskConto;
                            break;
                        // Each Spese* flag calls its AbilitaGestioneSpese* helper, and each
                        // TipoContoSpese* value calls its AbilitaContoSpese* helper. The first
                        // kind can reset the type, and the second only the account.
                        case "SpeseVenInAnaCdc":
                            this.AbilitaGestioneSpeseVenInAnaCdc();
                            break;
                        case "SpeseAcqInAnaCdc":
                            this.AbilitaGestioneSpeseAcqInAnaCdc();
                            break;
                        case "SpeseVenInAnaCom":
                            this.AbilitaGestioneSpeseVenInAnaCom();
                            break;
                        case "SpeseAcqInAnaCom":
                            this.AbilitaGestioneSpeseAcqInAnaCom();
                            break;
                        case "TipoContoSpeseAnaCdcVen":
                            this.AbilitaContoSpeseVenInAnaCdc();
                            break;
                        case "TipoContoSpeseAnaCdcAcq":
                            this.AbilitaContoSpeseAcqInAnaCdc();
                            break;
                        case "TipoContoSpeseAnaComVen":
                            this.AbilitaContoSpeseVenInAnaCom();
                            break;
                        case "TipoContoSpeseAnaComAcq":
                            this.AbilitaContoSpeseAcqInAnaCom();
                            break;
                        // Locks LineaProdotto whenever GestisciLineaProdotto is false and empties
                        // CodLineaProdotto in that case. UnitaBusiness below follows the same
                        // pattern.
                        case "GestisciLineaProdotto":
                            this.LineaProdotto.IsReadOnly = !this.Entity.ParametriAnalitica.GestisciLineaProdotto;
                            if (this.Entity.ParametriAnalitica.GestisciLineaProdotto)
                                break;
                            this.Entity.ParametriAnalitica.CodLineaProdotto = string.Empty;
                            break;
                        case "GestisciUnitaBusiness":
                            this.UnitaBusiness.IsReadOnly = !this.Entity.ParametriAnalitica.GestisciUnitaBusiness;
                            if (this.Entity.ParametriAnalitica.GestisciUnitaBusiness)
                                break;
                            this.Entity.ParametriAnalitica.CodUnitaBusiness = string.Empty;
                            break;
                        case "ANASegueCOGE":
                            if (Entity.AltriDatiParametriAzienda.ANASegueCOGE)
                            {
                                this.Entity.ParametriAnalitica.AttivaDettagliAnaliticaCdC = true;
                                this.AttivaDettagliAnaliticaCdC.IsReadOnly = true;
                                this.RecuperaAnaCdcAperture.IsReadOnly = false;
                                break;
                            }
                            this.AttivaDettagliAnaliticaCdC.IsReadOnly = false;
                            this.RecuperaAnaCdcAperture.IsReadOnly = true;
                            break;
                        // Every value-type setting has a Preventivo twin. Whichever side changes,
                        // the other is overwritten, so the pair always ends equal. Example:
                        // setting TipoDefaultValoreUnitarioServizi to X copies X into
                        // TipoDefaultValoreUnitarioServiziPreventivo. If that assignment raises
                        // its own notification, the reverse case copies the same X back, which
                        // changes nothing.
                        case "TipoDefaultValoreUnitario":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioPreventivo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitario;
                            break;
                        case "TipoDefaultValoreUnitarioPreventivo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitario = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioPreventivo;
                            break;
                        case "TipoDefaultValoreUnitarioLavorazioni":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniPreventivo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioni;
                            break;
                        case "TipoDefaultValoreUnitarioLavorazioniPreventivo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioni = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniPreventivo;
                            break;
                        case "TipoDefaultValoreUnitarioServizi":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziPreventivo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServizi;
                            break;
                        case "TipoDefaultValoreUnitarioServiziPreventivo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServizi = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziPreventivo;
                            break;
                        case "TipoDefaultValoreUnitarioMatRilevati":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiPreventivo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevati;
                            break;
                        case "TipoDefaultValoreUnitarioMatRilevatiPreventivo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevati = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiPreventivo;
                            break;
                        case "TipoDefaultValoreUnitarioRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioPreventivoRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioPreventivoRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioPreventivoRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioMatRilevatiRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioLavorazioniRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioServiziRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziPreventivoRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziRicavo;
                            break;
                        case "TipoDefaultValoreUnitarioServiziPreventivoRicavo":
                            this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziRicavo = this.Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziPreventivoRicavo;
                            break;
                        // Looks up the analytic movement causale. A valid one supplies
                        // TipoRipartoCausaleAnalitica, and a blank or unknown code falls back to
                        // Nessuno. The CentroDiCostoDefault and Commessa browser filters read this
                        // value.
                        case "CodCausaleComDefault":
                            Pellarex.Analitica.CausaleMovimentoAnalitico causaleMovimentoAnalitico = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico((EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.ParametriAnalitica.CodCausaleComDefault);
                            if (causaleMovimentoAnalitico.IsValid)
                            {
                                this.Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica = causaleMovimentoAnalitico.TipoRipartizione;
                                break;
                            }
                            this.Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
                            break;
                        // Default centre and commessa changes refresh the values derived from them
                        // (see OnDataChanged_CentroDiCosto and OnDataChanged_Commessa).
                        case "CDCDefault":
                            this.OnDataChanged_CentroDiCosto();
                            break;
                        case "CommessaDefault":
                            this.OnDataChanged_Commessa();
                            break;
                    }
                    break;
                case "ParametriProduzione":
                    switch (e.Property)
                    {
                        // Locks the external-phase causale when AvanzaFaseEsterte is off and
                        // blanks it in that case. When the flag is on, the current value is kept.
                        case "AvanzaFaseEsterte":
                            this.CausaleAvanzamentoLavorazioneEsterna.IsReadOnly = !this.Entity.ParametriProduzione.AvanzaFaseEsterte;
                            if (this.Entity.ParametriProduzione.AvanzaFaseEsterte)
                                break;
                            this.Entity.ParametriProduzione.CausaleAvanzamentoLavorazioneEsterna = "";
                            break;
                        // Both sfrido fields follow GestioneSfrido. Turning it off blanks
                        // CausaleCaricoSfrido and DepositoCaricoSfrido together.
                        case "GestioneSfrido":
                            this.CausaleSfrido.IsReadOnly = !this.Entity.ParametriProduzione.GestioneSfrido;
                            this.DepositoSfrido.IsReadOnly = !this.Entity.ParametriProduzione.GestioneSfrido;
                            if (this.Entity.ParametriProduzione.GestioneSfrido)
                                break;
                            this.Entity.ParametriProduzione.CausaleCaricoSfrido = "";
                            this.Entity.ParametriProduzione.DepositoCaricoSfrido = "";
                            break;
                    }
                    // This block runs after the property switch for every ParametriProduzione
                    // change, whatever the property. While
                    // DettagliMovimentazioneObbligatoriTestaOP is true, the automatic-load flag is
                    // forced to true and locked.
                    if (this.Entity.ParametriProduzione.DettagliMovimentazioneObbligatoriTestaOP)
                    {
                        this.Entity.ParametriProduzione.CaricaDettagliAutomaticiTestaOP = true;
                        this.CaricaDettagliAutomaticiTestaOP.IsReadOnly = true;
                    }
                    else
                    {
                        this.CaricaDettagliAutomaticiTestaOP.IsReadOnly = false;
                        // Otherwise the flag is unlocked. On an entity whose EntityState is Valid,
                        // a change to any other ParametriProduzione property resets it to false.
                        // Only a change to CaricaDettagliAutomaticiTestaOP itself leaves it as the
                        // user set it.
                        if (((AbstractCardEntity)this.Entity).EntityState == CardEntityState.Valid && e.Property != "CaricaDettagliAutomaticiTestaOP")
                            this.Entity.ParametriProduzione.CaricaDettagliAutomaticiTestaOP = false;
                    }
                    // Same rule for the materie-prime flag. This branch leaves the outer case
                    // directly after locking.
                    if (this.Entity.ParametriProduzione.DettagliMovimentazioneObbligatoriMateriePrime)
                    {
                        this.Entity.ParametriProduzione.ScaricaDettagliAutomaticiMateriePrime = true;
                        this.ScaricaDettagliAutomaticiMateriePrime.IsReadOnly = true;
                        break;
                    }
                    this.ScaricaDettagliAutomaticiMateriePrime.IsReadOnly = false;
                    // Written as a negated test: the flag is left unchanged unless the entity is
                    // Valid and the changed property is not ScaricaDettagliAutomaticiMateriePrime.
                    // In that case it is set to false.
                    if (((AbstractCardEntity)this.Entity).EntityState != CardEntityState.Valid || !(e.Property != "ScaricaDettagliAutomaticiMateriePrime"))
                        break;
                    this.Entity.ParametriProduzione.ScaricaDettagliAutomaticiMateriePrime = false;
                    break;
                case "ParametriEsplosioneDistintaOP":
                    // Only the ConsideraLivelli property is handled for this sub-object.
                    if (!(e.Property == "ConsideraLivelli"))
                        break;
                    // Toggling ConsideraLivelli resets Livello to 1 when it is on and to 0 when it
                    // is off, discarding any level typed before.
                    this.LivelloEsplosione.IsReadOnly = !this.Entity.ParametriEsplosioneDistintaOP.ConsideraLivelli;
                    if (!this.Entity.ParametriEsplosioneDistintaOP.ConsideraLivelli)
                    {
                        this.Entity.ParametriEsplosioneDistintaOP.Livello = (short)0;
                        break;
                    }
                    this.Entity.ParametriEsplosioneDistintaOP.Livello = (short)1;
                    break;
                case "ParametriPrepagati":
                    // Only a change of ServizioPrepagato on a grid row is handled. e.CurrentItem
                    // is that row, and the row is updated in place.
                    if (!(e.Property == "ServizioPrepagato"))
                        break;
                    ParametriPrepagati currentItem = e.CurrentItem as ParametriPrepagati;
                    // A blank or whitespace-only service empties both derived columns instead of
                    // looking anything up.
                    if (string.IsNullOrWhiteSpace(currentItem.ServizioPrepagato))
                    {
                        currentItem.Descrizione = string.Empty;
                        currentItem.CodDivisa = string.Empty;
                        break;
                    }
                    // Copies Descrizione and CodDivisa from the service record.
                    // ParametriPrepagati_BeforeDataEdit protects these columns from direct
                    // editing.
                    Pellarex.Common.ProdottiServizi prodottiServizi = Pellarex.Common.AlbeTorCommon.GetProdottiServizi((EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, currentItem.ServizioPrepagato);
                    currentItem.Descrizione = prodottiServizi.Descrizione;
                    currentItem.CodDivisa = prodottiServizi.CodDivisa;
                    break;
                case "ParametriTerzisti":
                    // Any ParametriTerzisti change re-evaluates this lock. When
                    // GeneraAnaliticaComTerz is off, TipoGenerazioneMovimentoAna is reset to
                    // Nessuna.
                    this.TipoGenerazioneMovimento.IsReadOnly = !this.Entity.ParametriTerzisti.GeneraAnaliticaComTerz;
                    if (this.Entity.ParametriTerzisti.GeneraAnaliticaComTerz)
                        break;
                    this.Entity.ParametriTerzisti.TipoGenerazioneMovimentoAna = TipoGenerazioneMovimentoAna.Nessuna;
                    break;
            }
        }

        /// <summary>
        /// Unlocks ForzaContoAnalitico only under Sincronizza_trasparente. Both Forza flags are
        /// cleared only for NonGestito. For any other non-transparent type the field is locked but
        /// keeps its values. Example: switching to NonGestito clears
        /// ForzaContoAnaliticoSeNonValorizzato and its Com twin, while switching to a third type
        /// just locks the field.
        /// </summary>
        private void AbilitaForzaContoAnalitica()
        {
            this.ForzaContoAnalitico.IsReadOnly = !(this.Entity.ParametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente);
            if (this.Entity.ParametriAnalitica.TipoPianoContiAnalitica != TipoContoAnalitico.NonGestito)
                return;
            this.Entity.ParametriAnalitica.ForzaContoAnaliticoSeNonValorizzato = false;
            this.Entity.ParametriAnalitica.ForzaContoAnaliticoSeNonValorizzatoCom = false;
        }

        /// <summary>
        /// After the "Modify" or "Insert" action (exact string match) this recomputes analytic
        /// editability through AbilitaAnalitica. Any other action leaves the descriptors untouched
        /// here.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (!(action == "Modify") && !(action == "Insert"))
                return;
            this.AbilitaAnalitica();
        }

        /// <summary>
        /// Applies only when AbilitaGestioneDateValidita is on. The ForceWherePattern text names
        /// the two parameters added next and joins them with OR, so an account is offered if its
        /// ANAPianoConti.FineValidita lies after the application date or is null. The parameter
        /// names must match the pattern text exactly.
        /// </summary>
        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (!((ParametriAziendaEntity)this.Entity).AbilitaGestioneDateValidita)
                return;
            arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
            arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
        }

        /// <summary>
        /// Lists only authorisation classes flagged SoloGestioneDistintePagamenti.
        /// </summary>
        private void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("ClasseAutorizzazione", "SoloGestioneDistintePagamenti", null, DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// Passes the application year as an int. ClasseDefaultNumerazioneCom_BrowserFilter passes
        /// the same year as a short.
        /// </summary>
        private void CodClassePreventiviDefault_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Offers causali that generate commessa movements and have ripartizione Costo. The Ricavo
        /// filter below differs only in the TipoRipartoAnalitico value.
        /// </summary>
        private void CodCausaleCosto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
        }

        private void CodCausaleRicavo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Ricavo));
        }

        /// <summary>
        /// No filter is added when TipoRipartoCausaleAnalitica is Nessuno. Otherwise the pattern
        /// ORs two conditions on ANACentriCosto.TipoRiparto. Example: Costo lists centres marked
        /// Costi or Entrambi. Any other value, such as Ricavo, lists Ricavi or Entrambi.
        /// </summary>
        private void CentroDiCostoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Nessuno)
                return;
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, this.Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? (object)TipoRipartoCdcCom.Costi : (object)TipoRipartoCdcCom.Ricavi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }

        /// <summary>
        /// Same mapping as CentroDiCostoDefault_BrowserFilter, applied to ANACommesse.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Nessuno)
                return;
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, this.Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? (object)TipoRipartoCdcCom.Costi : (object)TipoRipartoCdcCom.Ricavi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }

        /// <summary>
        /// Passes CDCDefault as it stands. While CDCDefault is blank, CodSottoCDC is read-only, so
        /// this filter matters once a centre is set.
        /// </summary>
        private void CodSottoCDC_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, this.Entity.ParametriAnalitica.CDCDefault));
        }

        /// <summary>
        /// Keeps the sub-centre consistent with CDCDefault. When it is blank, CodSottoCDC is locked
        /// and SottoCD emptied. When it is set and valid, TipoRipartoCdc is copied and SottoCD
        /// replaced by the centre's SottoCentroDefault, or emptied if it has none. When it is set
        /// but invalid, only the lock changes, and SottoCD and TipoRipartoCdc keep their previous
        /// values.
        /// </summary>
        private void OnDataChanged_CentroDiCosto()
        {
            this.CodSottoCDC.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.ParametriAnalitica.CDCDefault);
            if (!string.IsNullOrWhiteSpace(this.Entity.ParametriAnalitica.CDCDefault))
            {
                Pellarex.Analitica.CentroDiCosto centroDiCosto = Pellarex.Analitica.AlbeTorAnalitica.GetCentroDiCosto((EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.ParametriAnalitica.CDCDefault);
                if (centroDiCosto.IsValid)
                {
                    this.Entity.ParametriAnalitica.TipoRipartoCdc = centroDiCosto.TipoRiparto;
                    if (!string.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
                    {
                        this.Entity.ParametriAnalitica.SottoCD = centroDiCosto.SottoCentroDefault;
                        return;
                    }
                    this.Entity.ParametriAnalitica.SottoCD = string.Empty;
                    return;
                }
            }
            else
                this.Entity.ParametriAnalitica.SottoCD = string.Empty;
        }

        /// <summary>
        /// A blank or invalid commessa leaves TipoRipartoCommessa unchanged. Only a valid one
        /// copies its TipoRiparto.
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            if (string.IsNullOrWhiteSpace(this.Entity.ParametriAnalitica.CommessaDefault))
                return;
            Pellarex.Analitica.Commessa commessa = Pellarex.Analitica.AlbeTorAnalitica.GetCommessa((EDIAbstractFactoryBase)this.mServerCommand.AlbeTor, this.Entity.ParametriAnalitica.CommessaDefault);
            if (!commessa.IsValid)
                return;
            this.Entity.ParametriAnalitica.TipoRipartoCommessa = commessa.TipoRiparto;
        }

        /// <summary>
        /// The load causale must move stock between depots with positive sign. The two unload
        /// filters below instead require a non-depot movement with negative sign.
        /// </summary>
        private void CausaleCaricoSemilavorati_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
        }

        private void CausaleScaricoSemilavorati_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
        }

        private void CausaleScaricoMateriePrime_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
        }

        /// <summary>
        /// Same as the materie-prime unload filter, with TipoControparte.Nessuno added.
        /// </summary>
        private void CausaleScaricoChiusuraSaldo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        /// <summary>
        /// Excludes order properties that apply promotions or require movement details.
        /// </summary>
        private void ProprietaIQCloud_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("ConsideraPromozioni", "ConsideraPromozioni", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("DettagliMovimentazioneObbligatori", "DettagliMovimentazioneObbligatori", null, DataType.Boolean, Operator.Equal, false));
        }

        private void ClasseOrdineLavorazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// The materie-prime, finished-product and reso filters below all add a sign condition
        /// together with TipoControparte.Nessuno and differ only in the sign.
        /// </summary>
        private void CausaleUscitaMateriePrime_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        private void CausaleEntrataMateriePrime_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        private void CausaleCaricoProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        private void CausaleScaricoMateriePrimeTerzisti_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        private void CausaleCaricoMateriePrimeDaReso_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        private void CausaleScaricoMateriePrimeDaReso_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
        }

        /// <summary>
        /// The conto-lavoro filters require TipoControparte.Fornitore. The Carico one uses positive
        /// sign and the Scarico one negative.
        /// </summary>
        private void CausaleCaricoProdottiFinitiContoLavoro_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Fornitore));
        }

        private void CausaleScaricoMaterialiContoLavoro_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Fornitore));
        }

        /// <summary>
        /// Without a default work centre the machine list is unfiltered. Otherwise it is restricted
        /// to PRDMacchinari rows whose CodCentro equals that centre.
        /// </summary>
        private void MacchinaDefault_BrowserFilter(BrowserFilterArg arg)
        {
            if (string.IsNullOrWhiteSpace(this.Entity.ParametriProduzione.CentroDiLavoroDefault))
                return;
            arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, this.Entity.ParametriProduzione.CentroDiLavoroDefault));
        }

        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            if (string.IsNullOrWhiteSpace(this.Entity.ParametriProduzione.OperaioDefault))
                return;
            arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, this.Entity.ParametriProduzione.OperaioDefault));
        }

        /// <summary>
        /// Always excludes disabled operators (Disattivo equal to false). The centre condition is
        /// added on top only when CentroDiLavoroDefault is set.
        /// </summary>
        private void OperaioDefault_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
            if (string.IsNullOrWhiteSpace(this.Entity.ParametriProduzione.CentroDiLavoroDefault))
                return;
            arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, this.Entity.ParametriProduzione.CentroDiLavoroDefault));
        }

        /// <summary>
        /// Each of these three filters pins PRDCausaliFeedBack.TipoFase to a single
        /// TipoFaseProduzione value.
        /// </summary>
        private void CausaleDefaultFasiEsterne_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, TipoFaseProduzione.Esterna));
        }

        private void CausaleDefaultFasiInterne_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, TipoFaseProduzione.Interna));
        }

        private void CausaleDefaultFasiAttrezzaggio_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoFase", "TipoFase", "PRDCausaliFeedBack", DataType.Int, Operator.Equal, TipoFaseProduzione.Attrezzaggio));
        }

        /// <summary>
        /// The year is cast to short before boxing, so the parameter value is a boxed short while
        /// its declared DataType is Int.
        /// </summary>
        private void ClasseDefaultNumerazioneCom_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", "ANAProgressivoCommessa", DataType.Int, Operator.Equal, (object)(short)UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Both branches restrict the list to NaturaConto.Economico. With date validity on, the
        /// pattern ORs the two date parameters and ANDs Natura, so it lists economic accounts still
        /// valid at the application date or with no end date.
        /// </summary>
        private void CodContoPrepagato_BrowserFilter(BrowserFilterArg arg)
        {
            if (((ParametriAziendaEntity)this.Entity).AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND Natura";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("Natura", "Natura", "STDPianoDeiConti", DataType.Int, Operator.Equal, NaturaConto.Economico));
            }
            else
                arg.Filters.Add(new DataParameter("Natura", "Natura", "STDPianoDeiConti", DataType.Int, Operator.Equal, NaturaConto.Economico));
        }

        /// <summary>
        /// Limits both split-payment causali to entries whose TipoRegIva equals the literal 0.
        /// </summary>
        private void CausaliContabiliSplitPayment_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, 0));
        }

        /// <summary>
        /// Limits prepaid services to entries whose TipoServizioPrepagato equals the literal 1.
        /// </summary>
        private void ParametriPrepagati_ServizioPrepagato_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", null, DataType.Int, Operator.Equal, 1));
        }

        /// <summary>
        /// Negative sign with Fornitore as counterpart, the same pair used by the conto-lavoro
        /// unload filter.
        /// </summary>
        private void CausaleUtilizzoMaterialiPrelievo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Fornitore));
        }

        /// <summary>
        /// These protected filters each constrain the same three columns, writing the flag and
        /// counterpart values mostly as integer literals (1, -1, 0) where the private filters use
        /// enums.
        /// </summary>
        protected void CausaleCaricoVersamentoPF_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Fornitore));
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, 1));
        }

        protected void CausaleCaricoPrelievoMP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, 1));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, 0));
        }

        protected void CausaleScaricoMP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, -1));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, 0));
        }

        protected void CausaleScaricoPrelievoMP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, -1));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, 0));
        }

        protected void CausaleSfrido_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, 1));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, 0));
        }

        /// <summary>
        /// Offers only depots with GestisceUbicazioni false.
        /// </summary>
        protected void DepositoSfrido_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("GestisceUbicazioni", "GestisceUbicazioni", null, DataType.Boolean, Operator.Equal, false));
        }

        protected void CausaleAvanzamentoLavorazioneEsterna_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoFase", "TipoFase", null, DataType.Int, Operator.Equal, TipoFaseProduzione.Esterna));
        }

        /// <summary>
        /// Same date-validity rule as ContoAnalitico_BrowserFilter, with the null-date parameter
        /// named FineValiditaNulla and the pattern text matching that name.
        /// </summary>
        private void DefaultContiAnalitici_BrowserFilter(BrowserFilterArg arg)
        {
            if (!((ParametriAziendaEntity)this.Entity).AbilitaGestioneDateValidita)
                return;
            arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
        }

        /// <summary>
        /// Requires only ripartizione Costo. CausaleNoteSpese_BrowserFilter also requires
        /// GeneraMovCom.
        /// </summary>
        private void CausaleTimesheet_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
        }

        private void CausaleNoteSpese_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
        }

        /// <summary>
        /// These two filters check Entity for null before adding the TipoValoreUnitario condition,
        /// and add nothing when it is null.
        /// </summary>
        private void ProprietaOrdineNonIvato_BrowserFilter(BrowserFilterArg filters)
        {
            if (this.Entity == null)
                return;
            filters.Filters.Add(new DataParameter("TipoValUnitario", "TipoValoreUnitario", null, DataType.Int, Operator.Equal, TipoValoreUnitario.NonIvato));
        }

        private void ProprietaOrdineIvato_BrowserFilter(BrowserFilterArg filters)
        {
            if (this.Entity == null)
                return;
            filters.Filters.Add(new DataParameter("TipoValUnitario", "TipoValoreUnitario", null, DataType.Int, Operator.Equal, TipoValoreUnitario.Ivato));
        }

        /// <summary>
        /// Uses Operator.NotEqual, so every calendar type except CalendarioRisorsa is listed.
        /// </summary>
        private void Calendario_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoCalendario", "TipoCalendario", null, DataType.Int, Operator.NotEqual, TipoCalendarioProduzione.CalendarioRisorsa));
        }

        /// <summary>
        /// Virtual, so a derived manager can change the template lookup. It filters on
        /// "AutorizzazioneDocumenti" while Entity.TemplateFound is true and falls back to "Root"
        /// otherwise.
        /// </summary>
        protected virtual void IdTemplate_BrowserFilter(BrowserFilterArg arg)
        {
            string str = "AutorizzazioneDocumenti";
            if (!this.Entity.TemplateFound)
                str = "Root";
            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, str));
        }

        /// <summary>
        /// Resets the active split-payment values for the selected mode. Nessuna empties both
        /// account and causale. TuttiGliAcquisti empties only the causale. SoloGiroConto sets the
        /// causale to "GC". Any other mode leaves both values as they are.
        /// </summary>
        private void OnDataSlaveChanged_GestioneSplitPayment()
        {
            switch (((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.GestioneSplitPayment)
            {
                case TipoGestioneSplitPayment.Nessuna:
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CodContoSplitPayment = string.Empty;
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CausaleContabileSplitPayment = string.Empty;
                    break;
                case TipoGestioneSplitPayment.TuttiGliAcquisti:
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CausaleContabileSplitPayment = string.Empty;
                    break;
                case TipoGestioneSplitPayment.SoloGiroConto:
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CausaleContabileSplitPayment = "GC";
                    break;
            }
        }

        /// <summary>
        /// Passive counterpart: the same three cases applied to ContoDebitoFornitoreSplitPayment
        /// and CausaleContabileSplitPaymentPassivo.
        /// </summary>
        private void OnDataSlaveChanged_GestioneSplitPaymentPassivo()
        {
            switch (((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.GestioneSplitPaymentPassivo)
            {
                case TipoGestioneSplitPayment.Nessuna:
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.ContoDebitoFornitoreSplitPayment = string.Empty;
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CausaleContabileSplitPaymentPassivo = string.Empty;
                    break;
                case TipoGestioneSplitPayment.TuttiGliAcquisti:
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CausaleContabileSplitPaymentPassivo = string.Empty;
                    break;
                case TipoGestioneSplitPayment.SoloGiroConto:
                    ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.CausaleContabileSplitPaymentPassivo = "GC";
                    break;
            }
        }

        /// <summary>
        /// The causale test reduces to: locked unless AziendaSplitPayment is true and the passive
        /// mode is SoloGiroConto. Example: company flag on with mode SoloGiroConto makes the
        /// causale editable. Flag on with TuttiGliAcquisti locks it, and flag off locks all three
        /// fields.
        /// </summary>
        private void AbilitaSplitPaymentPassivo()
        {
            this.SplitPaymentPassivo.IsReadOnly = !((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.AziendaSplitPayment;
            this.ContoDebitoFornitoreSplitPayment.IsReadOnly = !((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.AziendaSplitPayment;
            this.CausaliContabiliSplitPaymentPassivo.IsReadOnly = !((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.AziendaSplitPayment || ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.AziendaSplitPayment && ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.GestioneSplitPaymentPassivo != TipoGestioneSplitPayment.SoloGiroConto;
        }

        /// <summary>
        /// The credit account is editable for any mode except Nessuna. The causale is editable only
        /// for SoloGiroConto, the mode that presets it to "GC".
        /// </summary>
        private void AbilitaSplitPaymentAttivo()
        {
            this.ContoCreditoClienteSplitPayment.IsReadOnly = ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.GestioneSplitPayment == TipoGestioneSplitPayment.Nessuna;
            this.CausaliContabiliSplitPayment.IsReadOnly = ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.GestioneSplitPayment != TipoGestioneSplitPayment.SoloGiroConto;
        }

        /// <summary>
        /// Used after Modify and Insert. Unlike AbilitaForzaContoAnalitica, it only sets the
        /// ForzaContoAnalitico lock and never clears the Forza flags. The four
        /// AbilitaGestioneSpese* calls can still reset spese types and accounts.
        /// </summary>
        private void AbilitaAnalitica()
        {
            this.AbilitaGestionePianoDeiContiAnalitico();
            this.AbilitaGestioneSpeseVenInAnaCdc();
            this.AbilitaGestioneSpeseAcqInAnaCdc();
            this.AbilitaGestioneSpeseVenInAnaCom();
            this.AbilitaGestioneSpeseAcqInAnaCom();
            this.ForzaContoAnalitico.IsReadOnly = !(this.Entity.ParametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente);
        }

        /// <summary>
        /// Load-time locks for sub-centre, product line and business unit. Unlike the change
        /// handlers, it does not empty any stored code.
        /// </summary>
        private void AbilitaParametriAnalitica()
        {
            this.CodSottoCDC.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.ParametriAnalitica.CDCDefault);
            this.LineaProdotto.IsReadOnly = !this.Entity.ParametriAnalitica.GestisciLineaProdotto;
            this.UnitaBusiness.IsReadOnly = !this.Entity.ParametriAnalitica.GestisciUnitaBusiness;
        }

        /// <summary>
        /// ANASegueCOGE is locked once EsisteMovimentoAnaliticoCDCDettagli is true.
        /// AttivaDettagliAnaliticaCdC is locked only when that flag and ANASegueCOGE both hold.
        /// RecuperaAnaCdcAperture is editable only with ANASegueCOGE on, and it is reset to false
        /// whenever ANASegueCOGE is off.
        /// </summary>
        private void AbilitaAnaliticaSegueContabilita()
        {
            this.ANASegueCOGE.IsReadOnly = ((ParametriAziendaEntity)this.Entity).EsisteMovimentoAnaliticoCDCDettagli;
            this.AttivaDettagliAnaliticaCdC.IsReadOnly = ((ParametriAziendaEntity)this.Entity).EsisteMovimentoAnaliticoCDCDettagli && ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.ANASegueCOGE;
            this.RecuperaAnaCdcAperture.IsReadOnly = !((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.ANASegueCOGE;
            if (((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.ANASegueCOGE)
                return;
            ((ParametriAziendaEntity)this.Entity).AltriDatiParametriAzienda.RecuperaAnaCdcAperture = false;
        }

        /// <summary>
        /// The plan type is locked once plan records exist. The mask is locked in that case too,
        /// and additionally under Sincronizza_trasparente, where it is derived from MaskConto.
        /// </summary>
        private void AbilitaGestionePianoDeiContiAnalitico()
        {
            this.PianoContiAnalitica.IsReadOnly = this.Entity.ParametriAnalitica.EsisteRecordPianoDeiContiAnalitico;
            this.MaskAnalitica.IsReadOnly = this.Entity.ParametriAnalitica.EsisteRecordPianoDeiContiAnalitico || this.Entity.ParametriAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente;
        }

        /// <summary>
        /// Order matters here. The type is reset before ContoSpeseVenInAnaCdc's lock is computed,
        /// so turning SpeseVenInAnaCdc off also locks the account. Example: flag off gives type
        /// NonGestito, an empty account and both fields locked. Flag on leaves the type as it is,
        /// with the account editable unless the type is NonGestito.
        /// </summary>
        private void AbilitaGestioneSpeseVenInAnaCdc()
        {
            this.TipoSpeseVenInAnaCdc.IsReadOnly = !this.Entity.ParametriAnalitica.SpeseVenInAnaCdc;
            if (!this.Entity.ParametriAnalitica.SpeseVenInAnaCdc)
            {
                this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcVen = TipoContoSpeseAnalitica.NonGestito;
                this.Entity.ParametriAnalitica.ContoAnaliticoCdcSpeseVendite = string.Empty;
            }
            this.ContoSpeseVenInAnaCdc.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcVen == TipoContoSpeseAnalitica.NonGestito;
        }

        /// <summary>
        /// Same ordered reset as the Ven Cdc helper, applied to the acquisti Cdc fields.
        /// </summary>
        private void AbilitaGestioneSpeseAcqInAnaCdc()
        {
            this.TipoSpeseAcqInAnaCdc.IsReadOnly = !this.Entity.ParametriAnalitica.SpeseAcqInAnaCdc;
            if (!this.Entity.ParametriAnalitica.SpeseAcqInAnaCdc)
            {
                this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcAcq = TipoContoSpeseAnalitica.NonGestito;
                this.Entity.ParametriAnalitica.ContoAnaliticoCdcSpeseAcquisti = string.Empty;
            }
            this.ContoSpeseAcqInAnaCdc.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcAcq == TipoContoSpeseAnalitica.NonGestito;
        }

        /// <summary>
        /// Same ordered reset as the Ven Cdc helper, applied to the vendite Com fields.
        /// </summary>
        private void AbilitaGestioneSpeseVenInAnaCom()
        {
            this.TipoSpeseVenInAnaCom.IsReadOnly = !this.Entity.ParametriAnalitica.SpeseVenInAnaCom;
            if (!this.Entity.ParametriAnalitica.SpeseVenInAnaCom)
            {
                this.Entity.ParametriAnalitica.TipoContoSpeseAnaComVen = TipoContoSpeseAnalitica.NonGestito;
                this.Entity.ParametriAnalitica.ContoAnaliticoComSpeseVendite = string.Empty;
            }
            this.ContoSpeseVenInAnaCom.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaComVen == TipoContoSpeseAnalitica.NonGestito;
        }

        /// <summary>
        /// Same ordered reset as the Ven Cdc helper, applied to the acquisti Com fields.
        /// </summary>
        private void AbilitaGestioneSpeseAcqInAnaCom()
        {
            this.TipoSpeseAcqInAnaCom.IsReadOnly = !this.Entity.ParametriAnalitica.SpeseAcqInAnaCom;
            if (!this.Entity.ParametriAnalitica.SpeseAcqInAnaCom)
            {
                this.Entity.ParametriAnalitica.TipoContoSpeseAnaComAcq = TipoContoSpeseAnalitica.NonGestito;
                this.Entity.ParametriAnalitica.ContoAnaliticoComSpeseAcquisti = string.Empty;
            }
            this.ContoSpeseAcqInAnaCom.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaComAcq == TipoContoSpeseAnalitica.NonGestito;
        }

        /// <summary>
        /// Reacts to the type alone: NonGestito locks the account and empties
        /// ContoAnaliticoCdcSpeseVendite, and any other type unlocks it. The three helpers below do
        /// the same for their own fields.
        /// </summary>
        private void AbilitaContoSpeseVenInAnaCdc()
        {
            this.ContoSpeseVenInAnaCdc.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcVen == TipoContoSpeseAnalitica.NonGestito;
            if (this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcVen != TipoContoSpeseAnalitica.NonGestito)
                return;
            this.Entity.ParametriAnalitica.ContoAnaliticoCdcSpeseVendite = string.Empty;
        }

        private void AbilitaContoSpeseAcqInAnaCdc()
        {
            this.ContoSpeseAcqInAnaCdc.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcAcq == TipoContoSpeseAnalitica.NonGestito;
            if (this.Entity.ParametriAnalitica.TipoContoSpeseAnaCdcAcq != TipoContoSpeseAnalitica.NonGestito)
                return;
            this.Entity.ParametriAnalitica.ContoAnaliticoCdcSpeseAcquisti = string.Empty;
        }

        private void AbilitaContoSpeseVenInAnaCom()
        {
            this.ContoSpeseVenInAnaCom.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaComVen == TipoContoSpeseAnalitica.NonGestito;
            if (this.Entity.ParametriAnalitica.TipoContoSpeseAnaComVen != TipoContoSpeseAnalitica.NonGestito)
                return;
            this.Entity.ParametriAnalitica.ContoAnaliticoComSpeseVendite = string.Empty;
        }

        private void AbilitaContoSpeseAcqInAnaCom()
        {
            this.ContoSpeseAcqInAnaCom.IsReadOnly = this.Entity.ParametriAnalitica.TipoContoSpeseAnaComAcq == TipoContoSpeseAnalitica.NonGestito;
            if (this.Entity.ParametriAnalitica.TipoContoSpeseAnaComAcq != TipoContoSpeseAnalitica.NonGestito)
                return;
            this.Entity.ParametriAnalitica.ContoAnaliticoComSpeseAcquisti = string.Empty;
        }

        /// <summary>
        /// Applies on load the same two rules as the ParametriDistintaBase change cases, including
        /// zeroing CoefficienteDefault and IncrementoSequenza when their controls are locked.
        /// </summary>
        private void AbilitaParametriDistintaBase()
        {
            if (this.Entity.ParametriDistintaBase.TipoQuantitaDistinta == TipoQuantitaDistinta.QtaFissa)
            {
                this.Coefficiente.IsReadOnly = true;
                this.Entity.ParametriDistintaBase.CoefficienteDefault = Decimal.Zero;
            }
            else
                this.Coefficiente.IsReadOnly = false;
            if (this.Entity.ParametriDistintaBase.IncrementoSeqAutomatico)
            {
                this.Incremento.IsReadOnly = false;
            }
            else
            {
                this.Incremento.IsReadOnly = true;
                this.Entity.ParametriDistintaBase.IncrementoSequenza = (short)0;
            }
        }

        /// <summary>
        /// Blanks the external-phase causale and the sfrido codes whose flags are off. For the two
        /// automatic-detail flags it only sets the lock from the Obbligatori settings and, unlike
        /// the change handler, does not force them to true.
        /// </summary>
        private void AbilitaParametriProduzione()
        {
            if (!this.Entity.ParametriProduzione.AvanzaFaseEsterte)
            {
                this.CausaleAvanzamentoLavorazioneEsterna.IsReadOnly = true;
                this.Entity.ParametriProduzione.CausaleAvanzamentoLavorazioneEsterna = "";
            }
            else
                this.CausaleAvanzamentoLavorazioneEsterna.IsReadOnly = false;
            if (!this.Entity.ParametriProduzione.GestioneSfrido)
            {
                this.CausaleSfrido.IsReadOnly = true;
                this.DepositoSfrido.IsReadOnly = true;
                this.Entity.ParametriProduzione.CausaleCaricoSfrido = "";
                this.Entity.ParametriProduzione.DepositoCaricoSfrido = "";
            }
            else
            {
                this.CausaleSfrido.IsReadOnly = false;
                this.DepositoSfrido.IsReadOnly = false;
            }
            this.CaricaDettagliAutomaticiTestaOP.IsReadOnly = this.Entity.ParametriProduzione.DettagliMovimentazioneObbligatoriTestaOP;
            this.ScaricaDettagliAutomaticiMateriePrime.IsReadOnly = this.Entity.ParametriProduzione.DettagliMovimentazioneObbligatoriMateriePrime;
        }

        /// <summary>
        /// Cancels edits of the Descrizione and CodDivisa columns by setting CancelMessage, since
        /// those values come from the selected service. Edits of any other column pass through.
        /// </summary>
        private void ParametriPrepagati_BeforeDataEdit(BeforeDataEditArg args)
        {
            if (!(args.Property == "Descrizione") && !(args.Property == "CodDivisa"))
                return;
            args.CancelMessage = new TextItem("Campo non editabile ", -1);
        }

        /// <summary>
        /// Called only from the TimesheetMensile change. Besides the lock, it always overwrites the
        /// stored day: 0 when monthly timesheets are off, 31 when they are on.
        /// </summary>
        private void AbilitaGiornoChiusuraMese()
        {
            this.GiornoChiusuraMese.IsReadOnly = !this.Entity.AltriDatiParametriAzienda.TimesheetMensile;
            if (!this.Entity.AltriDatiParametriAzienda.TimesheetMensile)
            {
                this.Entity.AltriDatiParametriAzienda.GiornoChiusuraMese = (short)0;
            }
            else
            {
                this.Entity.AltriDatiParametriAzienda.GiornoChiusuraMese = (short)31;
            }
        }

        /// <summary>
        /// Only toggles the read-only state of the six timesheet analytic fields. Turning
        /// GeneraAnalitica off keeps their stored values.
        /// </summary>
        private void AbilitaAnaliticaTimeSheet()
        {
            if (this.Entity.AltriDatiParametriAzienda.GeneraAnalitica)
            {
                this.ClasseMovimentiCdC.IsReadOnly = false;
                this.ClasseMovimentiCommessa.IsReadOnly = false;
                this.CausaleTimesheet.IsReadOnly = false;
                this.CausaleNoteSpese.IsReadOnly = false;
                this.CompetenzaDaDocumentoTimeSheet.IsReadOnly = false;
                this.RegistrazioneDaDocumentoTimeSheet.IsReadOnly = false;
            }
            else
            {
                this.ClasseMovimentiCdC.IsReadOnly = true;
                this.ClasseMovimentiCommessa.IsReadOnly = true;
                this.CausaleTimesheet.IsReadOnly = true;
                this.CausaleNoteSpese.IsReadOnly = true;
                this.CompetenzaDaDocumentoTimeSheet.IsReadOnly = true;
                this.RegistrazioneDaDocumentoTimeSheet.IsReadOnly = true;
            }
        }
    }
}
