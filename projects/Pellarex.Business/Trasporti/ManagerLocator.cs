
/*
 * Holds one reference per transport manager, so callers can reach each card's manager through a
 * single object. Every property is publicly settable and the constructor assigns none, so each
 * property stays null until something sets it.
 */
namespace Pellarex.Trasporti
{
    /// <summary>
    /// Localizzatore dei manager dell'applicazione.
    /// </summary>
    public class ManagerLocator
    {
        /// <summary>
        /// Accesso al manager della scheda VettoriProvincia.
        /// </summary>
        public VettoriProvinciaManager VettoriProvincia { get; set; }

        public CategorieCostiTrasportiManager CategorieCostiTrasporti { get; set; }

        public ServiziSpedizioneManager ServiziSpedizione { get; set; }

        public CategorieVettoriManager CategorieVettori { get; set; }

        public InviiEsportazioneVettoriManager InviiEsportazioneVettori { get; set; }

        public EsportazioneVettoriManager EsportazioneVettori { get; set; }
        /// <summary>
        /// The importer and borderaux report managers follow the same settable, initially null
        /// pattern.
        /// </summary>
        public ImportatorePerRitiriClienteManager ImportatorePerRitiriCliente { get; set; }
        public ImportatorePerRitiriFornitoreManager ImportatorePerRitiriFornitore { get; set; }
        public BorderauxReportManager BorderauxReport { get; set; }



        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public ManagerLocator()
        {
        }
    }
}
