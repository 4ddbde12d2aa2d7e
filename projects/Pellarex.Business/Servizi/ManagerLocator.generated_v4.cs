/*
 * Groups one settable property per UI manager so that callers can reach each manager through a
 * single object. Every property is an automatic property with a public getter and setter and no
 * initializer, and the class adds no constructor logic. Each property therefore starts as null and
 * holds whatever instance was last assigned; nothing here creates, checks or releases the
 * managers. Several managers defined in this document, such as ConservazioneSostitutivaManager and
 * AggiornaPregressoDMSManager, are reached through these properties.
 */
using Pellarex.EstroAF;
 
namespace Pellarex.Servizi
{
    /// <summary>
    /// Only references are held. Two properties may point to the same instance, and assigning one
    /// property leaves the others unchanged.
    /// </summary>
    public class ManagerLocator
    {
		/// <summary>
		/// The properties are not in alphabetical order, so find one by its type or name rather
		/// than by its position.
		/// </summary>
		public AggiornamentoEsercizioTemporaneoManager AggiornamentoEsercizioTemporaneo { get; set; }

		public AttivazioneFunzionalitaManager AttivazioneFunzionalita { get; set; }

		public BollettariManager Bollettari { get; set; }

		public BollettarioReportManager BollettarioReport { get; set; }

		public ChiusureContabiliManager ChiusureContabili { get; set; }

		public ChiusureMagazzinoManager ChiusureMagazzino { get; set; }

		public CategorieClassiDocumentaliManager CategorieClassiDocumentali { get; set; }

		public ClassiDocumentaliManager ClassiDocumentali { get; set; }

		public CongruenzaScadenzeManager CongruenzaScadenze { get; set; }

		public FlussiDocFinanceManager FlussiDocFinance { get; set; }

		public FlussiAGOManager FlussiAGO { get; set; }

		public DichiarazioniIntentoManager DichiarazioniIntento { get; set; }

		public DichiarazioneIntentoReportManager DichiarazioneIntentoReport { get; set; }

		public EserciziManager Esercizi { get; set; }

		public EserciziReportManager EserciziReport { get; set; }

		public FincatoDichiarazioniIntentoManager FincatoDichiarazioniIntento { get; set; }

		public GeneraDichiarazioniIntentoManager GeneraDichiarazioniIntento { get; set; }

		/// <summary>
		/// Each Numerazione property has its own manager type. The Report-suffixed ones are
		/// distinct types from their non-report counterparts, so each of the two must be assigned
		/// separately.
		/// </summary>
		public NumerazioneAnagraficaCespitiManager NumerazioneAnagraficaCespiti { get; set; }

		public NumerazioneAnagraficaCespitiReportManager NumerazioneAnagraficaCespitiReport { get; set; }

		public NumerazioneDistinteManager NumerazioneDistinte { get; set; }

		public NumerazioneDistinteReportManager NumerazioneDistinteReport { get; set; }

		public NumerazioneMovimentiAnaliticiManager NumerazioneMovimentiAnalitici { get; set; }

		public NumerazioneMovimentiCespitiManager NumerazioneMovimentiCespiti { get; set; }

		public NumerazioneMovimentiCespitiReportManager NumerazioneMovimentiCespitiReport { get; set; }

		public NumerazioneOfferteManager NumerazioneOfferte { get; set; }

		public NumerazioneOrdiniLavorazioneManager NumerazioneOrdiniLavorazione { get; set; }

		public NumerazioneOrdiniManager NumerazioneOrdini { get; set; }

		public NumerazioneOrdiniProduzioneManager NumerazioneOrdiniProduzione { get; set; }

		public NumerazioneOrdiniReportManager NumerazioneOrdiniReport { get; set; }

		public NumerazioniCommesseManager NumerazioniCommesse { get; set; }

		public NumerazioniContabiliManager NumerazioniContabili { get; set; }

		public NumerazioniContabiliReportManager NumerazioniContabiliReport { get; set; }

		public NumerazioniIvaManager NumerazioniIva { get; set; }

		public NumerazioniIvaReportManager NumerazioniIvaReport { get; set; }

		public NumerazioneNoteSpeseManager NumerazioneNoteSpese { get; set; }

		public NumerazioneTrasferteManager NumerazioneTrasferte { get; set; }

		public NumerazioneTimeSheetManager NumerazioneTimeSheet { get; set; }

		public RegistroDichiarazioniIntentoManager RegistroDichiarazioniIntento { get; set; }

		public RicalcoloDatiManager RicalcoloDati { get; set; }

		/// <summary>
		/// The report manager's type name uses the singular Schema while its siblings use Schemi,
		/// so a text search for one form misses the other.
		/// </summary>
		public SchemaImportazioneFileReportManager SchemaImportazioneFileReport { get; set; }

		public SchemiImportazioneFileManager SchemiImportazioneFile { get; set; }

		public SchemiImportazioneBarCodeManager SchemiImportazioneBarCode { get; set; }

		public SchemiImportazioneLeadsManager SchemiImportazioneLeads { get; set; }

		public SchemiImportazioneListiniManager SchemiImportazioneListini { get; set; }

		public SelezioneFileSchemaImportazioneLeadsManager SelezioneFileSchemaImportazioneLeads { get; set; }

		public ModificaEMailManager ModificaEMail { get; set; }

		/// <summary>
		/// Unlike its neighbours, this property keeps the Manager suffix in its name, so code that
		/// reads it must use ErroreEMailManager rather than ErroreEMail. The ErroreEMailManager
		/// class defined in this document is reached through it.
		/// </summary>
		public ErroreEMailManager ErroreEMailManager { get; set; }

		public StatoDocumentiBLManager StatoDocumentiBL { get; set; }

		public StatoDocumentiManager StatoDocumenti { get; set; }

		public StatoStampeBollatiManager StatoStampeBollati { get; set; }

		public VisualizzaErroreImportazioneManager VisualizzaErroreImportazione { get; set; }

		public CruscottoInvioEMailManager CruscottoInvioEMail { get; set; }

		public NumerazioneInterventiManager NumerazioneInterventi { get; set; }

		public SimulazioneInvioMailManager SimulazioneInvioMail { get; set; }

		public NumerazionePianiMPSManager NumerazionePianiMPS { get; set; }

		public NumerazioneRichiesteDiAcquistoManager NumerazioneRichiesteDiAcquisto { get; set; }

        /// <summary>
        /// The property name and the type name differ here (DichiarazioneIntento versus
        /// DichIntento), so searching by one does not find the other.
        /// </summary>
        public ProgressivoUtilizzoDichIntentoManager ProgressivoUtilizzoDichiarazioneIntento { get; set; }

        public NumerazioneContrattiManager NumerazioneContratti { get; set; }

        public CaricamentoImmaginiArticoloManager CaricamentoImmaginiArticolo { get; set; }

        public ModificheMassiveAnagraficheManager ModificheMassiveAnagrafiche { get; set; }

        public ModificheMassiveProdottiManager ModificheMassiveProdotti { get; set; }

        public NumerazionePreventiviCommessaManager NumerazionePreventiviCommessa { get; set; }

        public CancellazioneImmaginiArticoloManager CancellazioneImmaginiArticolo { get; set; }
        public CruscottoSchedulazioneReportManager CruscottoSchedulazioneReport { get; set; }

        /// <summary>
        /// Holds the ErroreSchedulazioneReportManager from this document. Unlike ErroreEMailManager
        /// above, its property name drops the Manager suffix.
        /// </summary>
        public ErroreSchedulazioneReportManager ErroreSchedulazioneReport { get; set; }

        public NumerazioneScontriniManager NumerazioneScontrini { get; set; }

		public AggiornaRegIvaMargineManager AggiornaRegIvaMargine { get; set; }

		public ModificaRegIvaMargineManager ModificaRegIvaMargine { get; set; }

		public RicalcolaPlafondDichiarazioneManager RicalcolaPlafondDichiarazione { get; set; }

		public SchemiImportazioneCopiaIncollaManager SchemiImportazioneCopiaIncolla { get; set; }

		public SchemiImportazioneRiclassificazioneBilancioManager SchemiImportazioneRiclassificazioneBilancio { get; set; }
        
		public ImportazioneDatiAziendaManager ImportazioneDatiAzienda { get; set; }

		public StartupAziendaManager StartupAzienda { get; set; }

		public ModificaMassivaParamIntraManager ModificaMassivaParamIntra { get; set; }

		public NumerazionePackingListManager NumerazionePackingList { get; set; }

		public NumerazioneRapportiCollaudoManager NumerazioneRapportiCollaudo { get; set; }

        public NumerazioneSegnalazioneDifettiNonConformitaManager NumerazioneSegnalazioneDifettiNonConformita { get; set; }

        public NumerazioneGestioneStanziamentoManager NumerazioneGestioneStanziamento { get; set; }

		/// <summary>
		/// Tilby has both a configuration manager and a dashboard manager in this class, while
		/// Fluida has only a dashboard one.
		/// </summary>
		public ConfigurazioneConnettoreTilbyManager ConfigurazioneConnettoreTilby { get; set; }

		public CruscottoConnettoreTilbyManager CruscottoConnettoreTilby { get; set; }

		public CruscottoConnettoreFluidaManager CruscottoConnettoreFluida { get; set; }

        public AcquisizioneScontriniManager AcquisizioneScontrini { get; set; }

        /// <summary>
        /// Holds the ConservazioneSostitutivaManager, whose wizard in this document switches result
        /// columns by TipoAzioneConservazione.
        /// </summary>
        public ConservazioneSostitutivaManager ConservazioneSostitutiva { get; set; }

        public PregressoAnaliticaManager PregressoAnalitica { get; set; }
        public FlussiAnticipayManager FlussiAnticipay { get; set; }

        /// <summary>
        /// AggiornaPregressoDMS and PregressoAnalitica hold the two wizard managers in this
        /// document that refuse going back from the Esito step.
        /// </summary>
        public AggiornaPregressoDMSManager AggiornaPregressoDMS { get; set; }
        public BloccoScrittureMensileManager BloccoScrittureMensile { get; set; }
        public ImportEstrattiContoBancaManager ImportEstrattiContoBanca { get; set; }
		public RiconciliazioneEstrattiContoBancaManager RiconciliazioneEstrattiContoBanca { get; set; }
        /// <summary>
        /// Holds the modal manager that opens the PrimeNoteContabili card for the selected row.
        /// </summary>
        public ApriPrimaNotaEstrattoContoManager ApriPrimaNotaEstrattoConto { get; set; }
    }
}
