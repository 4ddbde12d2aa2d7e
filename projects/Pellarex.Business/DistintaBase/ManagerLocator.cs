/*
 * Plain holder with a public get/set property for each distinta base manager, covering
 * confirmation, explosion, management, report, revision and valuation screens. Nothing here
 * creates or wires these managers. After the empty constructor every property is null until code
 * outside assigns it.
 */
namespace Pellarex.DistintaBase
{
    public class ManagerLocator
    {
        #region Properties

        public ConfermaDistintaManager ConfermaDistinta { get; set; }
        public DistintaBaseStrutturaReportManager DistintaBaseStrutturaReport { get; set; }
        public EreditaElementiDistintaBaseManager EreditaElementiDistintaBase { get; set; }
        public EsplosioneDistintaBaseCommonManager EsplosioneDistintaBaseCommon { get; set; }
        public EsplosioneDistintaBaseBundleManager EsplosioneDistintaBaseBundle { get; set; }
        public EsplosioneDistintaBaseKitManager EsplosioneDistintaBaseKit { get; set; }
        /// <summary>
        /// Base-typed properties such as this one can hold an instance of any derived manager.
        /// </summary>
        public EsplosioneDistintaBaseManagerBase EsplosioneDistintaBaseBase { get; set; }
        public GestioneDistintaBaseManagerBase GestioneDistintaBaseBase { get; set; }
        public GestioneDistintaBaseRealeManager GestioneDistintaBaseReale { get; set; }
        public GestioneDistintaBaseNeutraManager GestioneDistintaBaseNeutra { get; set; }
        public GestioneDistintaBaseKitManager GestioneDistintaBaseKit { get; set; }
        public GestioneDistintaBaseBundleManager GestioneDistintaBaseBundle { get; set; }
        public ImplosioneDistintaBaseReportManager ImplosioneDistintaBaseReport { get; set; }
        public ImportaRevisioneManager ImportaRevisione { get; set; }
        public ValorizzazioneDistintaBaseManager ValorizzazioneDistintaBase { get; set; }
        public RevisioneDistintaBaseManager RevisioneDistintaBase { get; set; }
        public FaseCollegataManager FaseCollegata { get; set; }
        public ValorizzaDistintaBaseManager ValorizzaDistintaBase { get; set; }
        #endregion

        #region Constructors
        public ManagerLocator()
        {

        }
        #endregion
    }

}
