/*
 * Groups one settable property for each manager of the purchasing area, from documents such as
 * supplier orders, received invoices and credit notes to listings, printed forms, reorder tools
 * and return handling. The class holds no logic of its own: it only exposes the references.
 * Nothing shown here fills them, so each property stays null until other code assigns it.
 */
namespace Pellarex.Acquisti
{
	/// <summary>
	/// Each property is typed to a concrete manager class, so a caller reaches that manager's own
	/// members, such as its typed Entity, without casting.
	/// </summary>
	public class ManagerLocator
	{
		public AcquistatoFornitoreManager AcquistatoPerFornitore { get; set; }
		public AcquistatoProdottoManager AcquistatoPerProdotto { get; set; }
		public DDTRicevutoDaClienteManager DDTRicevutoDaCliente { get; set; }
		public DDTRicevutoManager DDTRicevuto { get; set; }
		public DocumentoAcquistoManager DocumentoAcquisto { get; set; }
		public ElencoDDTRicevutiDaClienteReportManager ElencoDDTRicevutiDaClienteReport { get; set; }
		public ElencoDDTRicevutoReportManager ElencoDDTRicevutoReport { get; set; }
		public ElencoDocumentiRicevutiReportManager ElencoDocumentiRicevutiReport { get; set; }
		public ElencoFattureRicevuteReportManager ElencoFattureRicevuteReport { get; set; }
		public ElencoNoteDiCreditoRicevuteReportManager ElencoNoteDiCreditoRicevuteReport { get; set; }
		public ElencoOrdiniFornitoreReportManager ElencoOrdiniFornitoreReport { get; set; }
		public ElencoRichiestaDiOffertaFornitoreReportManager ElencoRichiestaDiOffertaFornitoreReport { get; set; }
		public FatturaRicevutaManager FatturaRicevuta { get; set; }
		public FatturaRicevutaProvvisoriaManager FatturaRicevutaProvvisoria { get; set; }
		public FincatoDDTRicevutoManager FincatoDDTRicevuto { get; set; }
		public FincatoDocumentiAcquistoManager FincatoDocumentiAcquisto { get; set; }
		public FincatoDocumentiRicevutiManager FincatoDocumentiRicevuti { get; set; }
		public FincatoOrdineAFornitoreManager FincatoOrdineAFornitore { get; set; }
		public FincatoOrdineDiLavorazioneManager FincatoOrdineDiLavorazione { get; set; }
		public FincatoRichiestaDiOffertaManager FincatoRichiestaDiOfferta { get; set; }
		public InvioMailAcquistiManager InvioMailAcquisti { get; set; }
		public NotaDiCreditoRicevutaManager NotaDiCreditoRicevuta { get; set; }
		public NotaDiCreditoRicevutaProvvisoriaManager NotaDiCreditoRicevutaProvvisoria { get; set; }
		public OperazioniDifferiteAcquistiManager OperazioniDifferiteAcquisti { get; set; }
		/// <summary>
		/// Holds the supplier-order manager, which derives from the DocumentoAcquistoManager type
		/// exposed just above.
		/// </summary>
		public OrdineAFornitoreManager OrdineAFornitore { get; set; }
		public ProprietaAcquistoManager ProprietaAcquisto { get; set; }
		public ProprietaAcquistoReportManager ProprietaAcquistoReport { get; set; }
		public RicevutoManager Ricevuto { get; set; }
		public RichiestaDiOffertaFornitoreManager RichiestaDiOffertaFornitore { get; set; }
		public RiordinoArticoliManager RiordinoArticoli { get; set; }
		public RiordinoArticoliDaSottoScortaManager RiordinoArticoliDaSottoScorta { get; set; }
		public SituazioneStatoOfferteManager SituazioneStatoOfferte { get; set; }
		/// <summary>
		/// Five properties for supplier-order prints follow, each with its own manager type.
		/// </summary>
		public StampeOrdiniFornitoriAnalisiDataConsegnaManager StampeOrdiniFornitoriAnalisiDataConsegna { get; set; }
		public StampeOrdiniFornitoriDateManager StampeOrdiniFornitoriDate { get; set; }
		public StampeOrdiniFornitoriManager StampeOrdiniFornitori { get; set; }
		public StampeOrdiniFornitoriRitardoConsegneManager StampeOrdiniFornitoriRitardoConsegne { get; set; }
		public StampeOrdiniFornitoriSituazioneOrdiniManager StampeOrdiniFornitoriSituazioneOrdini { get; set; }
		public TrasformazioneRichiesteOfferteManager TrasformazioneRichiesteOfferte { get; set; }
        public RichiestaDiAcquistoManager RichiestaDiAcquisto { get; set; }
        public FincatoRichiestaDiAcquistoManager FincatoRichiestaDiAcquisto { get; set; }
        public RiordinoArticoliDaRDAManager RiordinoArticoliDaRDA { get; set; }
        /// <summary>
        /// Holds the multi-insert manager whose Ok action copies the server's RigheResult list onto
        /// its entity.
        /// </summary>
        public InserimentoMultiploProdottiAcquistiManager InserimentoMultiploProdottiAcquisti { get; set; }
        public ElencoOrdiniDaFattureDdtReportManager ElencoOrdiniDaFattureDdtReport { get; set; }
		/// <summary>
		/// Holds the return manager whose importer action needs the Acquisti licence and an added
		/// or modified record.
		/// </summary>
		public DocumentoResoAcquistiManager DocumentoResoAcquisti { get; set; }
		public GeneraDocumentiDaResiAcquistiManager GeneraDocumentiDaResiAcquisti { get; set; }
    }
}
