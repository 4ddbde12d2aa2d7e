/*
 * Holds references to the managers behind the production screens, reports and modals, as plain
 * auto-implemented properties. The class has no constructor, logic or checks. Each getter returns
 * whatever was last assigned through its public setter, and nothing here creates, caches or
 * releases a manager. Code that reads a property must run after whatever assigns it, and must
 * handle null for any property that has not been set yet. Each property sits in a region named
 * after its screen, but a region name does not always match its property name.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

using Pellarex.Anagrafiche;
using Pellarex.Tabelle;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Vendite;

using Pellarex.Produzione;
using Pellarex.EstroAF;
using Pellarex.DistintaBase;

using Pellarex.Magazzino;

namespace Pellarex.Produzione
{
    /// <summary>
    /// One settable property per production screen manager. None has an initializer, so each stays
    /// null until something assigns it.
    /// </summary>
    public class ManagerLocator
    {
        #region CausaliAvanzamentoFasi

        public CausaliAvanzamentoFasiManager CausaliAvanzamentoFasi
        {
            get;
            set;
        }
        #endregion

        #region CausaliAvanzamentoFasiRpt

        /// <summary>
        /// The region is named CausaliAvanzamentoFasiRpt but the property ends in Report, so
        /// searching for the region name will not find the property.
        /// </summary>
        public CausaliAvanzamentoFasiReportManager CausaliAvanzamentoFasiReport
        {
            get;
            set;
        }
        #endregion

        #region OrdineProduzione

        public OrdineProduzioneManager OrdineProduzione
        {
            get;
            set;
        }
        #endregion

        #region PrelievoMateriali

        public PrelievoMaterialiManager PrelievoMateriali
        {
            get;
            set;
        }
        #endregion

        #region VersamentoProdottiFiniti

        public VersamentoProdottiFinitiManager VersamentoProdottiFiniti
        {
            get;
            set;
        }
        #endregion

        #region VersamentoLavorato

        public VersamentoLavoratoManager VersamentoLavorato
        {
            get;
            set;
        }
        #endregion

        #region AvanzamentoFasi

        public AvanzamentoFasiManager AvanzamentoFasi
        {
            get;
            set;
        }
        #endregion

        #region ConfermaDocumento

        /// <summary>
        /// This holds the confirmation modal shown in this document. Its Ok action sets the
        /// entity's Result to the entity itself, and Close leaves Result unset.
        /// </summary>
        public ConfermaDocumentoManager ConfermaDocumento
        {
            get;
            set;
        }
        #endregion

        #region AnalisiScostamentoCostiReport

        public AnalisiScostamentoCostiReportManager AnalisiScostamentoCostiReport
        {
            get;
            set;
        }
        #endregion

        #region AnalisiScostamentoTempiReport

        public AnalisiScostamentoTempiReportManager AnalisiScostamentoTempiReport
        {
            get;
            set;
        }
        #endregion

        #region MovimentiAvanzamentoFasiReport

        public MovimentiAvanzamentoFasiReportManager MovimentiAvanzamentoFasiReport
        {
            get;
            set;
        }
        #endregion

        #region FoglioLavorazione

        /// <summary>
        /// The region is named FoglioLavorazione, and the next one ListaPrelievo, while both
        /// properties add Report to those names.
        /// </summary>
        public FoglioLavorazioneReportManager FoglioLavorazioneReport
        {
            get;
            set;
        }
        #endregion

        #region ListaPrelievo

        public ListaPrelievoReportManager ListaPrelievoReport
        {
            get;
            set;
        }
        #endregion

        #region MaterialiMancanti

        public MaterialiMancantiReportManager MaterialiMancantiReport
        {
            get;
            set;
        }
        #endregion

        #region ElencoOrdineProduzione

        public ElencoOrdineProduzioneReportManager ElencoOrdineProduzioneReport
        {
            get;
            set;
        }
        #endregion

        #region SituazioneOrdiniProduzione

        public SituazioneOrdiniProduzioneReportManager SituazioneOrdiniProduzioneReport
        {
            get;
            set;
        }
        #endregion

        #region GenerazioneOrdini

        public GenerazioneOrdiniManager GenerazioneOrdini
        {
            get;
            set;
        }

        /// <summary>
        /// ChiudiProduzione sits in the GenerazioneOrdini region with GenerazioneOrdini, not in a
        /// region of its own.
        /// </summary>
        public ChiudiProduzioneManager ChiudiProduzione
        {
            get;
            set;
        }
        #endregion

        #region AnalisiFabbisogni

        public AnalisiFabbisogniManager AnalisiFabbisogni
        {
            get;
            set;
        }
        #endregion

        #region AnalisiFabbisogniReport

        public AnalisiFabbisogniReportManager AnalisiFabbisogniReport
        {
            get;
            set;
        }
        #endregion

        #region PianoMPS

        /// <summary>
        /// Callers must use the exact spelling PIanoMPS. Member names in C# are case-sensitive, so
        /// any other casing will not compile.
        /// </summary>
        public PianoMPSManager PIanoMPS
        {
            get;
            set;
        }
        #endregion

        #region CalendarioFabbrica

        public CalendarioFabbricaManager CalendarioFabbrica
        {
            get;
            set;
        }
        #endregion 

        #region GeneraOrdiniProduzionePreventivi
        public GeneraOrdiniProduzionePreventiviManager GeneraOrdiniProduzionePreventivi
        {
            get;
            set;
        }
        #endregion

        #region AvanzamentoMultiploFasi
        public AvanzamentoMultiploFasiManager AvanzamentoMultiploFasi
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The last three managers are declared outside any region. They back the impegni link,
        /// order generation and withdrawal file import modals.
        /// </summary>
        public AssociaOrdineProduzioneImpegniManager AssociaOrdineProduzioneImpegni
        {
            get;
            set;
        }
        public GeneraOrdineProduzioneManager GeneraOrdineProduzione
        {
            get;
            set;
        }
        /// <summary>
        /// The property has the same name as its manager type without the Manager suffix, as the
        /// other properties here do.
        /// </summary>
        public SelezioneSchemaImportazioneFilePrelievoMaterialiManager SelezioneSchemaImportazioneFilePrelievoMateriali
        {
            get;
            set;
        }
    }
}
