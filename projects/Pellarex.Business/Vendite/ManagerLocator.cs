/*
 * Holds one settable reference per sales manager so other code can reach them through a single
 * object. The class has no constructor and no logic. Every property starts null and holds only
 * what a caller assigns, and any caller can replace it at any time. Property names mostly drop the
 * "Manager" suffix of their type. Where they differ from the type name, the property name is the
 * one callers use.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
  public class ManagerLocator
  {
    /// <summary>
    /// A plain auto-property like all the others here, with no null check or change notification.
    /// </summary>
    public ConfigurazioneSchemaPAManager ConfigurazioneSchemaPA { get; set; }
    public ConsegnatoManager Consegnato { get; set; }
    public ContributiConaiReportManager ContributiConaiReport { get; set; }
    public ContributoConaiManager ContributoConai { get; set; }
    public DDTEmessoAFornitoreManager DDTEmessoAFornitore { get; set; }
    public DDTEmessoManager DDTEmesso { get; set; }
    /// <summary>
    /// The DettaglioConaiManager held here is the one that recalculates CONAI quantity and amounts
    /// on edit.
    /// </summary>
    public DettaglioConaiManager DettaglioConai { get; set; }
    public DichiarazionePeriodicaConaiManager DichiarazionePeriodicaConai { get; set; }
    public DocumentoVenditaManager DocumentoVendita { get; set; }
    public ElencoDDTEmessoAFornitoreReportManager ElencoDDTEmessoAFornitoreReport { get; set; }
    public ElencoDDTEmessoReportManager ElencoDDTEmessoReport { get; set; }
    public ElencoDocumentiEmessiReportManager ElencoDocumentiEmessiReport { get; set; }
    public ElencoFatturaEmessaReportManager ElencoFatturaEmessaReport { get; set; }
    public ElencoNotaDiCreditoEmessaReportManager ElencoNotaDiCreditoEmessaReport { get; set; }
    public ElencoOffertaDiVenditaReportManager ElencoOffertaDiVenditaReport { get; set; }
    public ElencoOrdineDaClienteReportManager ElencoOrdineDaClienteReport { get; set; }
    public ElencoRicevutaFiscaleReportManager ElencoRicevutaFiscaleReport { get; set; }
    /// <summary>
    /// Definitive and provisional documents have separate properties and separate manager types,
    /// here and for credit notes and receipts.
    /// </summary>
    public FatturaEmessaManager FatturaEmessa { get; set; }
    public FatturaEmessaProvvisoriaManager FatturaEmessaProvvisoria { get; set; }
    /// <summary>
    /// The property names add "Per" that the type names lack: FatturatoPerCliente holds a
    /// FatturatoClienteManager and FatturatoPerProdotto a FatturatoProdottoManager.
    /// </summary>
    public FatturatoClienteManager FatturatoPerCliente { get; set; }
    public FatturatoProdottoManager FatturatoPerProdotto { get; set; }
    public FatturazioneDifferitaManager FatturazioneDifferita { get; set; }
    /// <summary>
    /// The Fincato managers are grouped from here to FincatoAutofattura, but FincatoIntervento is
    /// declared separately further down.
    /// </summary>
    public FincatoDDTEmessoManager FincatoDDTEmesso { get; set; }
    public FincatoDocumentiEmessiManager FincatoDocumentiEmessi { get; set; }
    public FincatoDocumentiVenditaManager FincatoDocumentiVendita { get; set; }
    public FincatoOffertaDiVenditaManager FincatoOffertaDiVendita { get; set; }
    public FincatoOrdineDaClienteManager FincatoOrdineDaCliente { get; set; }
    public FincatoPackingListManager FincatoPackingList { get; set; }
    public FincatoSchedaDiTrasportoManager FincatoSchedaDiTrasporto { get; set; }
    public FincatoAutofatturaManager FincatoAutofattura { get; set; }
    public InvioMailVenditeManager InvioMailVendite { get; set; }
    /// <summary>
    /// ArchiviazionePelderoVendite and ArchiviazioneVenditePeldero further down are distinct types
    /// and distinct properties. Assigning one does not fill the other.
    /// </summary>
    public ArchiviazionePelderoVenditeManager ArchiviazionePelderoVendite { get; set; }
    public ManutenzioneOfferteManager ManutenzioneOfferte { get; set; }
    public ManutenzioneStatoOfferteManager ManutenzioneStatoOfferte { get; set; }
    public ModificheImpegniClientiManager ModificheImpegniClienti { get; set; }
    public NotaDiCreditoEmessaManager NotaDiCreditoEmessa { get; set; }
    public NotaDiCreditoEmessaProvvisoriaManager NotaDiCreditoEmessaProvvisoria { get; set; }
    public OffertaDiVenditaManager OffertaDiVendita { get; set; }
    public OperazioniDifferiteVenditeManager OperazioniDifferiteVendite { get; set; }
    public OrdineDaClienteManager OrdineDaCliente { get; set; }
    public PickingListManager PickingList { get; set; }
    public PickingListReportManager PickingListReport { get; set; }
    public ProprietaVenditaManager ProprietaVendita { get; set; }
    public ProprietaVenditaReportManager ProprietaVenditaReport { get; set; }
    public RicevutaFiscaleManager RicevutaFiscale { get; set; }
    public RicevutaFiscaleProvvisoriaManager RicevutaFiscaleProvvisoria { get; set; }
    public SituazioneStatoOfferteManager SituazioneStatoOfferte { get; set; }
    /// <summary>
    /// The five StampeOrdiniClienti variants are distinct types, each with its own property.
    /// </summary>
    public StampeOrdiniClientiAnalisiDataConsegnaManager StampeOrdiniClientiAnalisiDataConsegna { get; set; }
    public StampeOrdiniClientiDateManager StampeOrdiniClientiDate { get; set; }
    public StampeOrdiniClientiManager StampeOrdiniClienti { get; set; }
    public StampeOrdiniClientiRitardoConsegneManager StampeOrdiniClientiRitardoConsegne { get; set; }
    public StampeOrdiniClientiSituazioneOrdiniManager StampeOrdiniClientiSituazioneOrdini { get; set; }
    public TipologiaFatturazioneManager TipologiaFatturazione { get; set; }
    public TipologieFatturazioneReportManager TipologieFatturazioneReport { get; set; }
    public TrasformazioneOfferteVenditaManager TrasformazioneOfferteVendita { get; set; }
    public TrasformaOpportunitaManager TrasformaOpportunita { get; set; }
    /// <summary>
    /// Intervento, AssociazioneTicket, FincatoIntervento and FatturazioneInterventi sit together
    /// here. The ticket-based document generator is declared lower down.
    /// </summary>
    public InterventoManager Intervento { get; set; }
    /// <summary>
    /// Holds the AssociazioneTicketManager, whose "Ok" result is null unless the server returns
    /// RigheAssociazioneTicketResult.
    /// </summary>
    public AssociazioneTicketManager AssociazioneTicket { get; set; }
    public FincatoInterventoManager FincatoIntervento { get; set; }
    public FatturazioneInterventiManager FatturazioneInterventi { get; set; }
    public AnalisiRitenutaAccontoAttivaManager AnalisiRitenutaAccontoAttiva { get; set; }
    public FatturazioneOrdiniManager FatturazioneOrdini { get; set; }
    public GenerazioneOrdiniFatturazioneManager GenerazioneOrdiniFatturazione { get; set; }
    public CreaFatturaPrepagatoDaContrattoManager CreaFatturaPrepagatoDaContratto { get; set; }
    /// <summary>
    /// Holds the AllegatoPDFManager, whose "Ok" either calls the server or returns just the
    /// selected row's description.
    /// </summary>
    public AllegatoPDFManager AllegatoPDF { get; set; }
    public GenerazioneOrdiniFatturazionePreventiviManager GenerazioneOrdiniFatturazionePreventivi { get; set; }
    public TrasformaScontrinoManager TrasformaScontrino { get; set; }
    public ConfiguratoreProdottoManager ConfiguratoreProdotto { get; set; }
    public ConfigurazioneProdottoManager ConfigurazioneProdotto { get; set; }
    public InserimentoMultiploProdottiVenditeManager InserimentoMultiploProdottiVendite { get; set; }
    public FatturazioneScontriniManager FatturazioneScontrini { get; set; }
    public AggiornaValoriIstatManager AggiornaValoriIstat { get; set; }
    /// <summary>
    /// The packing-list managers run from here through SpostamentoArticoloPackingList.
    /// PackingListReport is not among them; it sits near PickingList instead.
    /// </summary>
    public PackingListManager PackingList { get; set; }
    public GenerazionePackingListManager GenerazionePackingList { get; set; }
    public AssegnazioneColliPackingListManager AssegnazioneColliPackingList { get; set; }
    public CreazioneColloPackingListManager CreazioneColloPackingList { get; set; }
    public SelezioneColloPackingListManager SelezioneColloPackingList { get; set; }
    public ManutenzioneColliPackingListManager ManutenzioneColliPackingList { get; set; }
    public GenerazioneDocumentiDaPackingListManager GenerazioneDocumentiDaPackingList { get; set; }
    public SpostamentoArticoloPackingListManager SpostamentoArticoloPackingList { get; set; }
    public GenerazioneDocumentoDaTicketManager GenerazioneDocumentoDaTicket { get; set; }
    public ArchiviazioneVenditePelderoManager ArchiviazioneVenditePeldero { get; set; }
    /// <summary>
    /// The returns-related managers close the list, with properties named exactly as their types
    /// minus "Manager".
    /// </summary>
    public ProprietaDocumentiResiManager ProprietaDocumentiResi { get; set; }
    public DocumentoResoVenditeManager DocumentoResoVendite { get; set; }
    public GeneraDocumentiDaResiVenditeManager GeneraDocumentiDaResiVendite { get; set; }
  }
}
