/*
 * Holds one public settable property for each Analitica UI manager so that a manager can be
 * reached through a single object by property name. Each member is an auto-property with no
 * initializer, so it stays null until something assigns it. The class has no logic and does not
 * create, link or check the managers it holds.
 */
namespace Pellarex.Analitica
{
	using Pellarex.EstroAF;

	public class ManagerLocator
	{
		public AnalisiCentriDiCostoManager AnalisiCentriDiCosto { get; set; }

		public AnalisiCdcManager AnalisiCdc { get; set; }

		public AnalisiCommesseManager AnalisiCommesse { get; set; }

		public AnalisiComManager AnalisiCom { get; set; }

		public AnalisiCdcLineaProdottoManager AnalisiCdcLineaProdotto { get; set; }

		public AnalisiCdcLineaBusinessManager AnalisiCdcLineaBusiness { get; set; }

		public AnalisiComLineaProdottoManager AnalisiComLineaProdotto { get; set; }

		public AnalisiComLineaBusinessManager AnalisiComLineaBusiness { get; set; }

		public BilancioAnaliticoManager BilancioAnalitico { get; set; }

		public BilancioAnaliticoCdcComparatoManager BilancioAnaliticoCdcComparato { get; set; }

		public BilancioAnaliticoCdcSempliceManager BilancioAnaliticoCdcSemplice { get; set; }

		public BilancioAnaliticoComComparatoManager BilancioAnaliticoComComparato { get; set; }

		public BilancioAnaliticoComSempliceManager BilancioAnaliticoComSemplice { get; set; }

		public CausaliAnaMovCommesseManager CausaliAnaMovCommesse { get; set; }

		public CausaliMovimentiAnaliticiComReportManager CausaliMovimentiAnaliticiComReport { get; set; }

		public CentriDiCostoManager CentriDiCosto { get; set; }

		public CentriDiCostoReportManager CentriDiCostoReport { get; set; }

		public CommesseManager Commesse { get; set; }

		public CommesseReportManager CommesseReport { get; set; }

		/// <summary>
		/// Manager of the account-selection dialog whose Ok keeps only the selected RigheConti rows
		/// as Result.
		/// </summary>
		public ContiModelloDiRipartoManager ContiModelloDiRiparto { get; set; }

		public ImportazioneContiAnaliticiManager ImportazioneContiAnalitici { get; set; }

		public LavorazioniAnaliticheManager LavorazioniAnalitiche { get; set; }

		public LavorazioniAnaliticheReportManager LavorazioniAnaliticheReport { get; set; }

		public LineeProdottoManager LineeProdotto { get; set; }

		public LineeProdottoReportManager LineeProdottoReport { get; set; }

		public ModelliDiRipartoManager ModelliDiRiparto { get; set; }

		public ModelliDiRipartoReportManager ModelliDiRipartoReport { get; set; }

		public MovimentiAnaliticiManager MovimentiAnalitici { get; set; }

		public MovimentiCentriDiCostoCollegatiManager MovimentiCentriDiCostoCollegati { get; set; }

		public MovimentiCentriDiCostoManager MovimentiCentriDiCosto { get; set; }

		public MovimentiCentriDiCostoReportManager MovimentiCentriDiCostoReport { get; set; }

		public MovimentiCommesseReportManager MovimentiCommesseReport { get; set; }

		public MovimentiCentriDiCostoScollegatiManager MovimentiCentriDiCostoScollegati { get; set; }

		public MovimentiCommesseCollegatiManager MovimentiCommesseCollegati { get; set; }

		public MovimentiCommesseManager MovimentiCommesse { get; set; }

		public MovimentiCommesseScollegatiManager MovimentiCommesseScollegati { get; set; }

		public SottoCentriDiCostoManager SottoCentriDiCosto { get; set; }

		public SottoCentriDiCostoReportManager SottoCentriDiCostoReport { get; set; }

		public SottocommesseManager Sottocommesse { get; set; }

		public SottoCommesseReportManager SottoCommesseReport { get; set; }

		public StatiCommesseManager StatiCommesse { get; set; }

		public UnitaBusinessManager UnitaBusiness { get; set; }

		public CruscottoOperativoCommessaManager CruscottoOperativoCommessa { get; set; }

		public LineeBusinessReportManager LineeBusinessReport { get; set; }

		public SchedaContabileAnaliticaManager SchedaContabileAnalitica { get; set; }

		/// <summary>
		/// Dashboard manager: its Refresh action queries the server, and choosing a list row opens
		/// the source document.
		/// </summary>
		public CruscottoOperativoCdcManager CruscottoOperativoCdc { get; set; }

		public PianiRibaltamentoManager PianiRibaltamento { get; set; }

		public RibaltamentoAutomaticoManager RibaltamentoAutomatico { get; set; }

		public PianiRibaltamentoReportManager PianiRibaltamentoReport { get; set; }

		public PianoDeiContiAnaliticoReportManager PianoDeiContiAnaliticoReport { get; set; }

		/// <summary>
		/// The property name differs from the type name, so lookups by name must use
		/// MovimentiCentriDiCostoDettaglioCollegati.
		/// </summary>
		public MovimentiCentriDiCostoCollegatiDettManager MovimentiCentriDiCostoDettaglioCollegati { get; set; }

		public PreventiviPerCommessaManager PreventiviPerCommessa { get; set; }
		/// <summary>
		/// Declared with the PreventivazioneManagerBase type, so an instance of any class derived
		/// from it can be stored here.
		/// </summary>
		public PreventivazioneManagerBase PreventivazioneBase { get; set; }

		public TipologiePreventiviManager TipologiePreventivi { get; set; }

		/// <summary>
		/// Picker that returns the chosen row's IdRiga as Result.
		/// </summary>
		public PreventiviSelezioneSALManager PreventiviSelezioneSAL { get; set; }
		public AnalisiRedditivitaCommessaManager AnalisiRedditivitaCommessa { get; set; }

		public SelezioneFileAnalisiRedditivitaManager SelezioneFileAnalisiRedditivita { get; set; }

		public AnalisiRedditivitaPreventivoManager AnalisiRedditivitaPreventivo { get; set; }
		/// <summary>
		/// Billing-plan line editor that keeps percentage and amount in step and blocks changes to
		/// lines already ordered.
		/// </summary>
		public DettaglioPianoFatturazioneManager DettaglioPianoFatturazione { get; set; }

		public FincatoPreventivoManager FincatoPreventivo { get; set; }

		public BudgetCdcManager BudgetCdc { get; set; }

		/// <summary>
		/// Budget dialog whose tree checks spread down to child nodes and up to parent nodes.
		/// </summary>
		public InserimentoBudgetCdcManager InserimentoBudgetCdc { get; set; }

		public SelezioneFileBudgetCdcManager SelezioneFileBudgetCdc { get; set; }

		public AnalisiRedditivitaCdcManager AnalisiRedditivitaCdc { get; set; }

		public CruscottoOperativoCommessaAvanzatoManager CruscottoOperativoCommessaAvanzato { get; set; }
	}
}
