/*
 * Groups the screen managers of the CRM area, including ticket, contract, warranty and product
 * screens, as settable properties of one class. The class has no logic of its own: it only holds
 * references that other code assigns and reads.
 */
namespace Pellarex.CRM
{
    /// <summary>
    /// Every property is a plain auto-property with no initializer, so each one is null until
    /// someone assigns it. The class never creates managers itself.
    /// </summary>
    public class ManagerLocator
    {
        public AttivitaCalendarioManager AttivitaCalendario { get; set; }

        public AttivitaCollegateManager AttivitaCollegate { get; set; }

        public AttivitaManager Attivita { get; set; }

        public CalendariManager Calendari { get; set; }

        public CalendarioAttivitaManager CalendarioAttivita { get; set; }

        public ConfermaAttivitaCalendarioManager ConfermaAttivitaCalendario { get; set; }

        /// <summary>
        /// Dashboard managers. CruscottoLead holds a CruscottoLeadManager, which derives from
        /// CruscottoControparteManager. The two properties are still independent and can refer to
        /// different instances.
        /// </summary>
        public CruscottoClienteManager CruscottoCliente { get; set; }

        public CruscottoControparteManager CruscottoControparte { get; set; }

        public CruscottoCRMAttivitaManager CruscottoCRMAttivita { get; set; }

        /// <summary>
        /// Holds the opportunity dashboard manager, whose OnInit binds the "Pipeline" and
        /// "TipologieOpportunita" lookup views.
        /// </summary>
        public CruscottoCRMOpportunitaManager CruscottoCRMOpportunita { get; set; }

        public CruscottoFornitoreManager CruscottoFornitore { get; set; }

        public CruscottoLeadManager CruscottoLead { get; set; }

        public EtichetteAttivitaManager EtichetteAttivita { get; set; }

        public FamiglieProfilazioneManager FamiglieProfilazione { get; set; }

        public FiltriCRMManager FiltriCRM { get; set; }

        public GestioneAttivitaManager GestioneAttivita { get; set; }

        public GruppiCRMManager GruppiCRM { get; set; }

        public ImportazioneLeadsManager ImportazioneLeads { get; set; }

        public InvioMailCRMManager InvioMailCRM { get; set; }

        public LeadsDuplicatiManager LeadsDuplicati { get; set; }

        public OperatoriCalendarioManager OperatoriCalendario { get; set; }

        public OpportunitaManager Opportunita { get; set; }

        public PianificazioneAttivitaManager PianificazioneAttivita { get; set; }

        public ProfilazioneManager Profilazione { get; set; }

        public ReminderAttivitaCalendarioManager ReminderAttivitaCalendario { get; set; }

        public RicorrenzeAttivitaCalendarioManager RicorrenzeAttivitaCalendario { get; set; }

        public RighePNCollegateManager RighePNCollegate { get; set; }

        public ScadenzeCollegateManager ScadenzeCollegate { get; set; }

        /// <summary>
        /// Status tables for activities, tickets and opportunities each have their own manager.
        /// StatiOpportunita is separate from the opportunity dashboard that filters states.
        /// </summary>
        public StatiAttivitaManager StatiAttivita { get; set; }

        public StatiTicketManager StatiTicket { get; set; }

        public StatiOpportunitaManager StatiOpportunita { get; set; }

        public TipologieProfilazioneManager TipologieProfilazione { get; set; }

        public ValoriProfilazioneManager ValoriProfilazione { get; set; }

        /// <summary>
        /// Ticket managers start here: types, activity categories and codes, the ticket itself,
        /// prefilled activities, ticket activities and descriptions.
        /// </summary>
        public TipologieTicketManager TipologieTicket { get; set; }

        public CategorieAttivitaTicketManager CategorieAttivitaTicket { get; set; }

        public CodiciAttivitaTicketManager CodiciAttivitaTicket { get; set; }

        public TicketManager Ticket { get; set; }

        public PrecompilazioneAttivitaTicketManager PrecompilazioneAttivitaTicket { get; set; }

        public AttivitaTicketManager AttivitaTicket { get; set; }

        public DescrizioneTicketManager DescrizioneTicket { get; set; }

        /// <summary>
        /// Supply conditions, the service dashboard, fees, contract types, warranties, contracts,
        /// products and their importer follow.
        /// </summary>
        public CondizioniGeneraliFornituraManager CondizioniGeneraliFornitura { get; set; }

        public CruscottoGestioneAssistenzaManager CruscottoGestioneAssistenza { get; set; }

        public CanoniManager Canoni { get; set; }

        public TipologieContrattiManager TipologieContratti { get; set; }

        public GaranzieManager Garanzie { get; set; }

        public GaranzieProduttoreManager GaranzieProduttore { get; set; }

        public ContrattiManager Contratti { get; set; }

        public ProdottiManager Prodotti { get; set; }

        public ContrattiSelezioneCanoniManager ContrattiSelezioneCanoni { get; set; }

        public ImportatoreProdottiManager ImportatoreProdotti { get; set; }

        public CruscottoContrattiManager CruscottoContratti { get; set; }

        public FincatoContrattoManager FincatoContratto { get; set; }

        public FincatoTicketManager FincatoTicket { get; set; }

        public DatiIstatManager DatiIstat { get; set; }

        public FiltriConfigurazioneRicercaManager FiltriConfigurazioneRicerca { get; set; }

        /// <summary>
        /// The pipeline and opportunity-type managers sit last. Their names match the lookup views
        /// bound in the opportunity dashboard.
        /// </summary>
        public PipelineManager Pipeline { get; set; }

        public TipologieOpportunitaManager TipologieOpportunita { get; set; }
    }
}
