using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Holds one manager per screen of the asset module. Each property is a plain auto-property, so
    /// the locator creates no instance and every entry stays null until assigned. Screens with a
    /// report variant come in pairs such as CausaliCespiti and CausaliCespitiReport.
    /// </summary>
    public class ManagerLocator
    {
        /// <summary>
        /// AmmortamentoCespitiReport property
        /// </summary>
        public AmmortamentoCespitiReportManager AmmortamentoCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// AnagraficaCespiti property
        /// </summary>
        public AnagraficaCespitiManager AnagraficaCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// AnagraficaCespitiReport property
        /// </summary>
        public AnagraficaCespitiReportManager AnagraficaCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// CategorieCespiti property
        /// </summary>
        public CategorieCespitiManager CategorieCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// CategorieCespitiReport property
        /// </summary>
        public CategorieCespitiReportManager CategorieCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// CausaliCespiti property
        /// </summary>
        public CausaliCespitiManager CausaliCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// CausaliCespitiReport property
        /// </summary>
        public CausaliCespitiReportManager CausaliCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// CespitiInAmmortamento property
        /// </summary>
        public CespitiInAmmortamentoManager CespitiInAmmortamento
        {
            get;
            set;
        }

        /// <summary>
        /// CespitiInAmmortamentoReport property
        /// </summary>
        public CespitiInAmmortamentoReportManager CespitiInAmmortamentoReport
        {
            get;
            set;
        }

        /// <summary>
        /// ClasseCespiti property
        /// </summary>
        public ClasseCespitiManager ClasseCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// ClasseCespitiReport property
        /// </summary>
        public ClasseCespitiReportManager ClasseCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// ConfrontoValoriCivFiscCespiteReport property
        /// </summary>
        public ConfrontoValoriCivFiscCespiteReportManager ConfrontoValoriCivFiscCespiteReport
        {
            get;
            set;
        }

        /// <summary>
        /// ConfrontoValoriCivFiscEsercizioReport property
        /// </summary>
        public ConfrontoValoriCivFiscEsercizioReportManager ConfrontoValoriCivFiscEsercizioReport
        {
            get;
            set;
        }

        /// <summary>
        /// ConfrontoValoriCivilisticiFiscaliReport property
        /// </summary>
        public ConfrontoValoriCivilisticiFiscaliReportManager ConfrontoValoriCivilisticiFiscaliReport
        {
            get;
            set;
        }

        /// <summary>
        /// ContabilizzazioneQuote property
        /// </summary>
        public ContabilizzazioneQuoteManager ContabilizzazioneQuote
        {
            get;
            set;
        }

        /// <summary>
        /// DatiAmmortamentoCespiti property
        /// </summary>
        public DatiAmmortamentoCespitiManager DatiAmmortamentoCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// DatiAnagraficiCespiti property
        /// </summary>
        public DatiAnagraficiCespitiManager DatiAnagraficiCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// DeducibilitaQuoteAmmtoReport property
        /// </summary>
        public DeducibilitaQuoteAmmtoReportManager DeducibilitaQuoteAmmtoReport
        {
            get;
            set;
        }

        /// <summary>
        /// DeterminazioneQuote property
        /// </summary>
        public DeterminazioneQuoteManager DeterminazioneQuote
        {
            get;
            set;
        }

        /// <summary>
        /// DeterminazioneQuoteReport property
        /// </summary>
        public DeterminazioneQuoteReportManager DeterminazioneQuoteReport
        {
            get;
            set;
        }

        /// <summary>
        /// DismissioneCespiti property
        /// </summary>
        public DismissioneCespitiManager DismissioneCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// DismissioneCespitiReport property
        /// </summary>
        public DismissioneCespitiReportManager DismissioneCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// DismissioneMatricoleCespiti property
        /// </summary>
        public DismissioneMatricoleCespitiManager DismissioneMatricoleCespiti
        {
            // Its name matches the modal name that MovimentiCespitiManager passes to ShowModal for
            // serial disposal.
            get;
            set;
        }

        /// <summary>
        /// EtichetteCespitiReport property
        /// </summary>
        public EtichetteCespitiReportManager EtichetteCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// GenerazioneMatricole property
        /// </summary>
        public GenerazioneMatricoleManager GenerazioneMatricole
        {
            get;
            set;
        }

        /// <summary>
        /// InventarioCespiti property
        /// </summary>
        public InventarioCespitiManager InventarioCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// LibroCespiti property
        /// </summary>
        public LibroCespitiManager LibroCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// ListaMovimentiCespitiReport property
        /// </summary>
        public ListaMovimentiCespitiReportManager ListaMovimentiCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// MovimentiCespiti property
        /// </summary>
        public MovimentiCespitiManager MovimentiCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// PregressoCespiti property
        /// </summary>
        public PregressoCespitiManager PregressoCespiti
        {
            get;
            set;
        }

        /// <summary>
        /// PregressoCespitiReport property
        /// </summary>
        public PregressoCespitiReportManager PregressoCespitiReport
        {
            get;
            set;
        }

        /// <summary>
        /// PregressoSpese property
        /// </summary>
        public PregressoSpeseManager PregressoSpese
        {
            get;
            set;
        }

        /// <summary>
        /// PregressoSpeseReport property
        /// </summary>
        public PregressoSpeseReportManager PregressoSpeseReport
        {
            get;
            set;
        }

        /// <summary>
        /// QuadraturaCespitiContabilita property
        /// </summary>
        public QuadraturaCespitiContabilitaManager QuadraturaCespitiContabilita
        {
            get;
            set;
        }

        /// <summary>
        /// QuoteAmmortamento property
        /// </summary>
        public QuoteAmmortamentoManager QuoteAmmortamento
        {
            get;
            set;
        }

        /// <summary>
        /// SchedaAmmortamentoDismissioneReport property
        /// </summary>
        public SchedaAmmortamentoDismissioneReportManager SchedaAmmortamentoDismissioneReport
        {
            get;
            set;
        }

        /// <summary>
        /// SimulazioneAmmortamentoReport property
        /// </summary>
        public SimulazioneAmmortamentoReportManager SimulazioneAmmortamentoReport
        {
            get;
            set;
        }

        /// <summary>
        /// SpeseManStraord property
        /// </summary>
        public SpeseManStraordManager SpeseManStraord
        {
            get;
            set;
        }

        /// <summary>
        /// QuickInsertAnagraficaCespiti property
        /// </summary>
        public QuickInsertAnagraficaCespitiManager QuickInsertAnagraficaCespiti
        {
            // Dialog used to add an asset without leaving the calling screen.
            get;
            set;
        }

    }
}
