/*
 * Groups the Anagrafiche managers in one object, so callers reach each of them through a single
 * reference. Every member is an auto-property with a public getter and setter and no initializer,
 * so the locator creates nothing itself. Whoever builds it must assign the managers that will be
 * used, and any manager not assigned stays null. The class holds no logic, calls no manager and
 * neither checks nor orders the assignments. Setting a property simply replaces the stored
 * reference.
 */
namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Each property is named after its type with the Manager suffix dropped:
	/// AnagraficaAgentiManager becomes AnagraficaAgenti, and AnagraficaManager becomes Anagrafica.
	/// A manager added here should keep the same pattern.
	/// </summary>
	public class ManagerLocator
	{
		/// <summary>
		/// Readers of these properties must expect null for any manager that the creating code did
		/// not assign, because nothing here sets a default.
		/// </summary>
		public AnagraficaAgentiManager AnagraficaAgenti { get; set; }
		public AnagraficaArticoliManager AnagraficaArticoli { get; set; }
		/// <summary>
		/// List managers and their report counterparts are distinct types held in distinct
		/// properties, as with AnagraficaArticoli and AnagraficaArticoliReport. Assigning one
		/// leaves the other unset.
		/// </summary>
		public AnagraficaArticoliReportManager AnagraficaArticoliReport { get; set; }
		public AnagraficaCaricatoriManager AnagraficaCaricatori { get; set; }
		public AnagraficaClientiManager AnagraficaClienti { get; set; }
		public AnagraficaControparteManager AnagraficaControparte { get; set; }
		public AnagraficaCostiManager AnagraficaCosti { get; set; }
		public AnagraficaCostiReportManager AnagraficaCostiReport { get; set; }
		public AnagraficaFasiManager AnagraficaFasi { get; set; }
		public AnagraficaFasiReportManager AnagraficaFasiReport { get; set; }
		public AnagraficaFornitoriManager AnagraficaFornitori { get; set; }
		public AnagraficaLeadsManager AnagraficaLeads { get; set; }
		public AnagraficaLottiManager AnagraficaLotti { get; set; }
		public AnagraficaManager Anagrafica { get; set; }
		public AnagraficaMatricoleManager AnagraficaMatricole { get; set; }
		public AnagraficaOperativaManager AnagraficaOperativa { get; set; }
		public AnagraficaProdottiOperativiManager AnagraficaProdottiOperativi { get; set; }
		public AnagraficaServiziManager AnagraficaServizi { get; set; }
		public AnagraficaServiziReportManager AnagraficaServiziReport { get; set; }
		public AnagraficaVariantiManager AnagraficaVarianti { get; set; }
		public AnagraficaVettoriManager AnagraficaVettori { get; set; }
		public AnagraficheInvioMailManager AnagraficheInvioMail { get; set; }
		public CancellazioneStoricizzazioneManager CancellazioneStoricizzazione { get; set; }
		public CasseCorrispettiviManager CasseCorrispettivi { get; set; }
		public CasseCorrispettiviReportManager CasseCorrispettiviReport { get; set; }
		public DescrizioneLinguaManager DescrizioneLingua { get; set; }
		public EtichetteClientiFornitoriAnaliticaReportManager EtichetteClientiFornitoriAnaliticaReport { get; set; }
		public EtichetteClientiReportManager EtichetteClientiReport { get; set; }
		public EtichetteFornitoriReportManager EtichetteFornitoriReport { get; set; }
		public LinguaProdottiReportManager LinguaProdottiReport { get; set; }
		public OperazioniAnagraficaManager OperazioniAnagrafica { get; set; }
		public ParametriAziendaManager ParametriAzienda { get; set; }
		public ParametriAziendaAvanzatiManager ParametriAziendaAvanzati { get; set; }
		public ParametriBLManager ParametriBL { get; set; }
		public ParametriCRMManager ParametriCRM { get; set; }
		public ParametriFileBLManager ParametriFileBL { get; set; }
		public ParametriIntrastatManager ParametriIntrastat { get; set; }
		public ModelliInvioMailManager ModelliInvioMail { get; set; }
		public ParametriIvaManager ParametriIva { get; set; }
		public ParametriIntegrazioniManager ParametriIntegrazioni { get; set; }
		public ParametriLottiManager ParametriLotti { get; set; }
		public ParametriLottiMatricoleBaseManager ParametriLottiMatricoleBase { get; set; }
		public ParametriMatricoleManager ParametriMatricole { get; set; }
		/// <summary>
		/// Personale holds the PersonaleManager defined in this namespace, whose handlers depend on
		/// its OnInit having run. The locator only stores the instance and never calls OnInit, so
		/// that step stays with the code that sets up the manager.
		/// </summary>
		public PersonaleManager Personale { get; set; }
		public PersonaleReportManager PersonaleReport { get; set; }
		public RubricaClientiReportManager RubricaClientiReport { get; set; }
		public RubricaFornitoriReportManager RubricaFornitoriReport { get; set; }
		public RubricaLeadsReportManager RubricaLeadsReport { get; set; }
		public RubricaVettoriReportManager RubricaVettoriReport { get; set; }
		public RubricheReportManager RubricheReport { get; set; }
		public StoricoAnagraficheManager StoricoAnagrafiche { get; set; }
		public VerificaEsistenzaAnagraficaManager VerificaEsistenzaAnagrafica { get; set; }
        public TrasformazioneLeadsManager TrasformazioneLeads { get; set; }
        public RegistroAnagraficaRuoliManager RegistroAnagraficaRuoli { get; set; }
		public RegistroTrattamentiManager RegistroTrattamenti { get; set; }
		public GenerazioneCodiciArticoloManager GenerazioneCodiciArticolo { get; set; }
		public RegoleConfigurazioneManager RegoleConfigurazione { get; set; }
		public ParametriAgentiManager ParametriAgenti { get; set; }
		public DettaglioQuoteMandatiManager DettaglioQuoteMandati { get; set; }
		public ParametriScontriniManager ParametriScontrini { get; set; }
		public AnagraficaAttributiManager AnagraficaAttributi { get; set; }
		public AnagraficaLiberaManager AnagraficaLibera { get; set; }
		public InformazioniAggiuntiveRubricaAziendaleManager InformazioniAggiuntiveRubricaAziendale { get; set; }
		public ParametriAziendaQualitaManager ParametriAziendaQualita { get; set; }
		public ParametriBDGEconomicoManager ParametriBDGEconomico { get; set; }
		/// <summary>
		/// The QuickInsert managers are separate from the full managers with matching names, such
		/// as QuickInsertAnagraficaControparte and AnagraficaControparte. Each one needs its own
		/// assignment.
		/// </summary>
		public QuickInsertAnagraficaProdottiManager QuickInsertAnagraficaProdotti { get; set; }
		public QuickInsertAnagraficaLavorazioniManager QuickInsertAnagraficaLavorazioni { get; set; }
		public QuickInsertAnagraficaCostiManager QuickInsertAnagraficaCosti { get; set; }
		public QuickInsertAnagraficaControparteManager QuickInsertAnagraficaControparte { get; set; }
		public DigitalHubServicesManager DigitalHubServices { get; set; }
		public AnticipayManager Anticipay { get; set; }
		public CentraleRischiManager CentraleRischi { get; set; }
		public AggiornaAnagraficaAnticipayManager AggiornaAnagraficaAnticipay { get; set; }
		public CruscottoCreditScoreManager CruscottoCreditScore { get; set; }
		public CausaliResiManager CausaliResi { get; set; }
		public CausaliGiacenzeTrasportiManager CausaliGiacenzeTrasporti { get; set; }
		public ServiziSpedizioneIndirizzoClienteManager ServiziSpedizioneIndirizzoCliente { get; set; }
		public AggiornaCreditScoreManager AggiornaCreditScore { get; set; }
	}
}
