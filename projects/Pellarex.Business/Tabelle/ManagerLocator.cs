/*
 * Holds references to the manager objects of this table area, usually an edit manager paired with
 * a report manager. Every property is a public auto-implemented get/set, starts as null, and has
 * no validation or creation logic. Whoever owns the locator must assign a manager before reading
 * it, or callers get null. Assigning a property just replaces the reference.
 */
namespace Pellarex.Tabelle
{
	/// <summary>
	/// No constructor or methods are declared, so an instance created with new has every property
	/// null.
	/// </summary>
	public class ManagerLocator
	{

		#region AggiornaBancheAbiCab    
		/// <summary>
		/// Like every property here, it is a plain field-backed reference that any caller can read
		/// or overwrite.
		/// </summary>
		public AggiornaBancheAbiCabManager AggiornaBancheAbiCab 
		{
			get;
			set;
		}
		#endregion 

		#region AliquoteIva    
		/// <summary>
		/// Edit-screen manager. The following property holds the report manager of the same name.
		/// </summary>
		public AliquoteIvaManager AliquoteIva 
		{
			get;
			set;
		}
		#endregion 

		#region AliquoteIvaReport    
		public AliquoteIvaReportManager AliquoteIvaReport 
		{
			get;
			set;
		}
		#endregion 

		#region Aree    
		public AreeManager Aree 
		{
			get;
			set;
		}
		#endregion 

		#region AreeReport    
		/// <summary>
		/// AreeReportManager.OnInit needs Codici already set, then binds it to view "Aree".
		/// </summary>
		public AreeReportManager AreeReport 
		{
			get;
			set;
		}
		#endregion 

		#region BancheAbiCabReport    
		/// <summary>
		/// BancheAbiCabReportManager only creates a ReportCommand and configures no lookup.
		/// </summary>
		public BancheAbiCabReportManager BancheAbiCabReport 
		{
			get;
			set;
		}
		#endregion 

		#region BancheDitta    
		/// <summary>
		/// Edit manager for company banks. The report manager comes next.
		/// </summary>
		public BancheDittaManager BancheDitta 
		{
			get;
			set;
		}
		#endregion 

		#region BancheDittaReport    
		/// <summary>
		/// BancheDittaReportManager binds CodiceBanca to view "BancheDitta", the same view
		/// LineeCreditoManager filters for Banca.
		/// </summary>
		public BancheDittaReportManager BancheDittaReport 
		{
			get;
			set;
		}
		#endregion 

		#region Banche    
		public BancheManager Banche 
		{
			get;
			set;
		}
		#endregion 

		#region CambiGiornalieri    
		public CambiGiornalieriManager CambiGiornalieri 
		{
			get;
			set;
		}
		#endregion 

		#region CambiGiornalieriReport    
		public CambiGiornalieriReportManager CambiGiornalieriReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClassificazioniClientiMacro    
		/// <summary>
		/// First of three related classification managers for customers, followed by the base and
		/// sub-level managers.
		/// </summary>
		public CategorieClassificazioniClientiMacroManager CategorieClassificazioniClientiMacro 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClassificazioniClienti    
		public CategorieClassificazioniClientiManager CategorieClassificazioniClienti 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClassificazioniClientiSotto    
		public CategorieClassificazioniClientiSottoManager CategorieClassificazioniClientiSotto 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClassificazioniFornitoriMacro    
		/// <summary>
		/// The supplier set of the same three-level classification managers.
		/// </summary>
		public CategorieClassificazioniFornitoriMacroManager CategorieClassificazioniFornitoriMacro 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClassificazioniFornitori    
		public CategorieClassificazioniFornitoriManager CategorieClassificazioniFornitori 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClassificazioniFornitoriSotto    
		public CategorieClassificazioniFornitoriSottoManager CategorieClassificazioniFornitoriSotto 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClienti    
		public CategorieClientiManager CategorieClienti 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieClientiReport    
		/// <summary>
		/// CategorieClientiReportManager binds Codici to view "CategorieClienti".
		/// </summary>
		public CategorieClientiReportManager CategorieClientiReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieFornitori    
		public CategorieFornitoriManager CategorieFornitori 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieFornitoriReport    
		/// <summary>
		/// CategorieFornitoriReportManager binds Codici to view "CategorieFornitori".
		/// </summary>
		public CategorieFornitoriReportManager CategorieFornitoriReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieScontiArticoliClienteReport    
		/// <summary>
		/// Its Entity accessor uses "as", so it returns null on a type mismatch.
		/// </summary>
		public CategorieScontiArticoliClienteReportManager CategorieScontiArticoliClienteReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieScontiArticoliFornitoreReport    
		/// <summary>
		/// Binds Codici to view "CategorieScontiArtFornitore". Its Entity also uses "as".
		/// </summary>
		public CategorieScontiArticoliFornitoreReportManager CategorieScontiArticoliFornitoreReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieScontiClientiReport    
		/// <summary>
		/// CategorieScontiClientiReportManager binds Codici to view "CategorieSconti".
		/// </summary>
		public CategorieScontiClientiReportManager CategorieScontiClientiReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieScontiFornitoriReport    
		public CategorieScontiFornitoriReportManager CategorieScontiFornitoriReport 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieSconti    
		/// <summary>
		/// Edit manager whose property name matches the view used by
		/// CategorieScontiClientiReportManager.
		/// </summary>
		public CategorieScontiManager CategorieSconti 
		{
			get;
			set;
		}
		#endregion 

		#region CategorieScontoArticolo    
		/// <summary>
		/// Its property name matches the view used by CategorieScontiArticoliClienteReportManager.
		/// </summary>
		public CategorieScontoArticoloManager CategorieScontoArticolo 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliContabili    
		public CausaliContabiliManager CausaliContabili 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliContabiliReport    
		public CausaliContabiliReportManager CausaliContabiliReport 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliIntrastat    
		public CausaliIntrastatManager CausaliIntrastat 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliIntrastatReport    
		public CausaliIntrastatReportManager CausaliIntrastatReport 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliTrasporto    
		public CausaliTrasportoManager CausaliTrasporto 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliTrasportoReport    
		public CausaliTrasportoReportManager CausaliTrasportoReport 
		{
			get;
			set;
		}
		#endregion 

		#region CentriLavoro    
		public CentriLavoroManager CentriLavoro 
		{
			get;
			set;
		}
		#endregion 

		#region CentriLavoroReport    
		public CentriLavoroReportManager CentriLavoroReport 
		{
			get;
			set;
		}
		#endregion 

		#region CondizioniConsegnaIntra    
		public CondizioniConsegnaIntraManager CondizioniConsegnaIntra 
		{
			get;
			set;
		}
		#endregion 

		#region CondizioniConsegnaIntraReport    
		public CondizioniConsegnaIntraReportManager CondizioniConsegnaIntraReport 
		{
			get;
			set;
		}
		#endregion 

		#region CondizioniPagamento    
		public CondizioniPagamentoManager CondizioniPagamento 
		{
			get;
			set;
		}
		#endregion 

		#region CondizioniPagamentoReport    
		public CondizioniPagamentoReportManager CondizioniPagamentoReport 
		{
			get;
			set;
		}
		#endregion 

		#region CriteriTrasformazione    
		public CriteriTrasformazioneManager CriteriTrasformazione 
		{
			get;
			set;
		}
		#endregion 

		#region CriteriTrasformazioneReport    
		public CriteriTrasformazioneReportManager CriteriTrasformazioneReport 
		{
			get;
			set;
		}
		#endregion 

		#region Divise    
		public DiviseManager Divise 
		{
			get;
			set;
		}
		#endregion 

		#region DiviseReport    
		public DiviseReportManager DiviseReport 
		{
			get;
			set;
		}
		#endregion 

		#region FinalitaTransazioni    
		public FinalitaTransazioniManager FinalitaTransazioni 
		{
			get;
			set;
		}
		#endregion 

		#region FinalitaTransazioniReport    
		public FinalitaTransazioniReportManager FinalitaTransazioniReport 
		{
			get;
			set;
		}
		#endregion 

		#region Lingue    
		public LingueManager Lingue 
		{
			get;
			set;
		}
		#endregion 

		#region LingueReport    
		public LingueReportManager LingueReport 
		{
			get;
			set;
		}
		#endregion 

		#region Macchinari    
		public MacchinariManager Macchinari 
		{
			get;
			set;
		}
		#endregion 

		#region MacchinariReport    
		public MacchinariReportManager MacchinariReport 
		{
			get;
			set;
		}
		#endregion 

		#region MatriceScontiClienteReport    
		public MatriceScontiClienteReportManager MatriceScontiClienteReport 
		{
			get;
			set;
		}
		#endregion 

		#region MatriceScontiClienti    
		public MatriceScontiClientiManager MatriceScontiClienti 
		{
			get;
			set;
		}
		#endregion 

		#region MatriceScontiFornitori    
		/// <summary>
		/// The property is named MatriceScontiFornitore, in the singular, while its type and region
		/// use the plural, so callers must use the singular name.
		/// </summary>
		public MatriceScontiFornitoriManager MatriceScontiFornitore 
		{
			get;
			set;
		}
		#endregion 

		#region MatriceScontiFornitoreReport    
		/// <summary>
		/// Report manager for the supplier discount matrix, stored separately from the edit manager
		/// above.
		/// </summary>
		public MatriceScontiFornitoreReportManager MatriceScontiFornitoreReport 
		{
			get;
			set;
		}
		#endregion 

		#region ModiTrasportoIntra    
		public ModiTrasportoIntraManager ModiTrasportoIntra 
		{
			get;
			set;
		}
		#endregion 

		#region ModiTrasportoIntraReport    
		public ModiTrasportoIntraReportManager ModiTrasportoIntraReport 
		{
			get;
			set;
		}
		#endregion 

		#region NaturaTransazioniIntra    
		public NaturaTransazioniIntraManager NaturaTransazioniIntra 
		{
			get;
			set;
		}
		#endregion 

		#region NaturaTransazioniIntraReport    
		public NaturaTransazioniIntraReportManager NaturaTransazioniIntraReport 
		{
			get;
			set;
		}
		#endregion 

		#region Nazioni    
		public NazioniManager Nazioni 
		{
			get;
			set;
		}
		#endregion 

		#region NazioniReport    
		public NazioniReportManager NazioniReport 
		{
			get;
			set;
		}
		#endregion 

		#region NomenclatureIntra    
		public NomenclatureIntraManager NomenclatureIntra 
		{
			get;
			set;
		}
		#endregion 

		#region NomenclatureIntraReport    
		public NomenclatureIntraReportManager NomenclatureIntraReport 
		{
			get;
			set;
		}
		#endregion 

		#region PianoDeiContiAnalitico    
		public PianoDeiContiAnaliticoManager PianoDeiContiAnalitico 
		{
			get;
			set;
		}
		#endregion 

		#region PianoDeiContiContabile    
		public PianoDeiContiContabileManager PianoDeiContiContabile 
		{
			get;
			set;
		}
		#endregion 

		#region PianoDeiConti    
		/// <summary>
		/// Third of the chart-of-accounts managers, after the analytic and accounting variants.
		/// </summary>
		public PianoDeiContiManager PianoDeiConti 
		{
			get;
			set;
		}
		#endregion 

		#region PianoDeiContiReport    
		public PianoDeiContiReportManager PianoDeiContiReport 
		{
			get;
			set;
		}
		#endregion 

		#region Porti    
		public PortiManager Porti 
		{
			get;
			set;
		}
		#endregion 

		#region PortiReport    
		public PortiReportManager PortiReport 
		{
			get;
			set;
		}
		#endregion 

		#region Regioni    
		/// <summary>
		/// RegioniManager only creates a CardCommand in OnInit and adds no screen logic.
		/// </summary>
		public RegioniManager Regioni 
		{
			get;
			set;
		}
		#endregion 

		#region RegioniReport    
		public RegioniReportManager RegioniReport 
		{
			get;
			set;
		}
		#endregion 

		#region RepartiAziendali    
		public RepartiAziendaliManager RepartiAziendali 
		{
			get;
			set;
		}
		#endregion 

		#region RepartiProduzione    
		public RepartiProduzioneManager RepartiProduzione 
		{
			get;
			set;
		}
		#endregion 

		#region RepartiProduzioneReport    
		public RepartiProduzioneReportManager RepartiProduzioneReport 
		{
			get;
			set;
		}
		#endregion 

		#region RicalcolaRate    
		/// <summary>
		/// A standalone manager with no report counterpart in this locator.
		/// </summary>
		public RicalcolaRateManager RicalcolaRate 
		{
			get;
			set;
		}
		#endregion 

		#region RicercaAbicab    
		public RicercaAbicabManager RicercaAbicab 
		{
			get;
			set;
		}
		#endregion 

		#region RuoliPersonale    
		public RuoliPersonaleManager RuoliPersonale 
		{
			get;
			set;
		}
		#endregion 

		#region RuoliPersonaleReport    
		public RuoliPersonaleReportManager RuoliPersonaleReport 
		{
			get;
			set;
		}
		#endregion 

		#region ServiziCPA    
		public ServiziCPAManager ServiziCPA 
		{
			get;
			set;
		}
		#endregion 

		#region ServiziCPAReport    
		public ServiziCPAReportManager ServiziCPAReport 
		{
			get;
			set;
		}
		#endregion 

		#region StatoOfferta    
		/// <summary>
		/// Has no report counterpart here, unlike StatoOrdine below.
		/// </summary>
		public StatoOffertaManager StatoOfferta 
		{
			get;
			set;
		}
		#endregion 

		#region StatoOrdine    
		public StatoOrdineManager StatoOrdine 
		{
			get;
			set;
		}
		#endregion 

		#region StatoOrdineReport    
		public StatoOrdineReportManager StatoOrdineReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipiMovimentiContabili    
		public TipiMovimentiContabiliManager TipiMovimentiContabili 
		{
			get;
			set;
		}
		#endregion 

		#region TipiMovimentiContabiliReport    
		public TipiMovimentiContabiliReportManager TipiMovimentiContabiliReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipiRiferimenti    
		public TipiRiferimentiManager TipiRiferimenti 
		{
			get;
			set;
		}
		#endregion 

		#region TipiRiferimentiReport    
		public TipiRiferimentiReportManager TipiRiferimentiReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipiTrasportatore    
		public TipiTrasportatoreManager TipiTrasportatore 
		{
			get;
			set;
		}
		#endregion 

		#region TipiTrasportatoreReport    
		public TipiTrasportatoreReportManager TipiTrasportatoreReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipologiaBloccoClienteReport    
		public TipologiaBloccoClienteReportManager TipologiaBloccoClienteReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipologiaBloccoFornitoreReport    
		public TipologiaBloccoFornitoreReportManager TipologiaBloccoFornitoreReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipologiaBlocco    
		/// <summary>
		/// Edit manager for block types. Customer and supplier report variants are held in the two
		/// properties above.
		/// </summary>
		public TipologiaBloccoManager TipologiaBlocco 
		{
			get;
			set;
		}
		#endregion 

		#region TipologiaBloccoReport    
		public TipologiaBloccoReportManager TipologiaBloccoReport 
		{
			get;
			set;
		}
		#endregion 

		#region TipologiaPagamento    
		public TipologiaPagamentoManager TipologiaPagamento 
		{
			get;
			set;
		}
		#endregion 

		#region TipologiePagamentoReport    
		/// <summary>
		/// The property name uses the plural TipologiePagamento, unlike the edit manager
		/// TipologiaPagamento above.
		/// </summary>
		public TipologiePagamentoReportManager TipologiePagamentoReport 
		{
			get;
			set;
		}
		#endregion 

		#region TributiIva    
		/// <summary>
		/// TributiIvaManager creates no command and only exposes Entity.
		/// </summary>
		public TributiIvaManager TributiIva 
		{
			get;
			set;
		}
		#endregion 

		#region TributiIvaReport    
		public TributiIvaReportManager TributiIvaReport 
		{
			get;
			set;
		}
		#endregion 

		#region VariazioniIvaReport    
		public VariazioniIvaReportManager VariazioniIvaReport 
		{
			get;
			set;
		}
		#endregion 

		#region Variazioni    
		/// <summary>
		/// VariazioniManager only creates a CardCommand in OnInit.
		/// </summary>
		public VariazioniManager Variazioni 
		{
			get;
			set;
		}
		#endregion 

		#region MailingList    
		public MailingListManager MailingList 
		{
			get;
			set;
		}
		#endregion 

		#region AttivitaSeparateReport    
		/// <summary>
		/// AttivitaSeparateReportManager calls base.OnInit, then binds CodAttivita to view
		/// "AttivitaSeparate".
		/// </summary>
		public AttivitaSeparateReportManager AttivitaSeparateReport 
		{
			get;
			set;
		}
		#endregion 

		#region FamigliaAttributi    
		public FamigliaAttributiManager FamigliaAttributi 
		{
			get;
			set;
		}
		#endregion 

		#region VociFinanziarie    
		/// <summary>
		/// VociFinanziarieManager only creates a CardCommand.
		/// </summary>
		public VociFinanziarieManager VociFinanziarie 
		{
			get;
			set;
		}
		#endregion 

		#region Rating    
		public RatingManager Rating 
		{
			get;
			set;
		}
		#endregion 

		#region AssociaNatureAliquote    
		public AssociaNatureAliquoteManager AssociaNatureAliquote 
		{
			get;
			set;
		}
		#endregion 

		#region AssociaTDCausaliContabili    
		public AssociaTDCausaliContabiliManager AssociaTDCausaliContabili 
		{
			get;
			set;
		}
		#endregion 

		#region TipologieConfezioni    
		/// <summary>
		/// TipologieConfezioniManager locks Volume on load when the packaging type is already used.
		/// </summary>
		public TipologieConfezioniManager TipologieConfezioni 
		{
			get;
			set;
		}
		#endregion 

		#region LineeCredito    
		/// <summary>
		/// LineeCreditoManager filters its Banca lookup by relationship type, currency and
		/// end-of-validity date.
		/// </summary>
		public LineeCreditoManager LineeCredito 
		{
			get;
			set;
		}
		#endregion 

		#region ClasseAutorizzazione    
		/// <summary>
		/// ClasseAutorizzazioneManager holds the mode, threshold and user-row logic of the
		/// authorization classes.
		/// </summary>
		public ClasseAutorizzazioneManager ClasseAutorizzazione 
		{
			get;
			set;
		}
		#endregion 

		#region CausaliCBI    
		public CausaliCBIManager CausaliCBI 
		{
			get;
			set;
		}
		#endregion 

		#region CodiciMotivazioniAnomalie    
		public CodiciMotivazioniAnomalieManager CodiciMotivazioniAnomalie 
		{
			get;
			set;
		}
		#endregion 

		#region NumerazioneRimborsi    
		/// <summary>
		/// The last two properties hold separate managers for refund and withdrawal numbering.
		/// </summary>
		public NumerazioneRimborsiManager NumerazioneRimborsi 
		{
			get;
			set;
		}
		#endregion 

		#region NumerazioneRitiri    
		public NumerazioneRitiriManager NumerazioneRitiri 
		{
			get;
			set;
		}
		#endregion 
	}
	
}
