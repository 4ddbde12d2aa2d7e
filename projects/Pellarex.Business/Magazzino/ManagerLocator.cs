/*
 * Holds one settable property for each warehouse screen manager, so each can be reached by name.
 * Nothing here creates instances, so every property stays null until something assigns it. Each
 * property is an independent auto-property; setting one never affects another.
 */
namespace Pellarex.Magazzino
{
    public class ManagerLocator
    {

        /// <summary>
        /// Holds the manager for the dialog that adds new article rows to an inventory.
        /// </summary>
        public AggiungiArticoliInventarioManager AggiungiArticoliInventario
        {
            get;
            set;
        }
        public ArticoliClientiFornitoriManager ArticoliClientiFornitori
        {
            get;
            set;
        }
        public ArticoliEquivalentiManager ArticoliEquivalenti
        {
            get;
            set;
        }
        public ArticoliNonInventariatiManager ArticoliNonInventariati
        {
            get;
            set;
        }
        public ArticoliNonMovimentatiManager ArticoliNonMovimentati
        {
            get;
            set;
        }
        public CategorieMerceologicheManager CategorieMerceologiche
        {
            get;
            set;
        }
        public CategorieLifoManager CategorieLifo
        {
            get;
            set;
        }
        public CategorieMerceologicheReportManager CategorieMerceologicheReport
        {
            get;
            set;
        }
        public CategorieStatisticheManager CategorieStatistiche
        {
            get;
            set;
        }
        public CategorieStatisticheReportManager CategorieStatisticheReport
        {
            get;
            set;
        }
        public CategorieValorizzazioneManager CategorieValorizzazione
        {
            get;
            set;
        }
        public CategorieValorizzazioneReportManager CategorieValorizzazioneReport
        {
            get;
            set;
        }
        public CausaliMagazzinoManager CausaliMagazzino
        {
            get;
            set;
        }
        public CausaliMagazzinoReportManager CausaliMagazzinoReport
        {
            get;
            set;
        }
        public ClasseArticoliManager ClasseArticoli
        {
            get;
            set;
        }
        public ClasseArticoliReportManager ClasseArticoliReport
        {
            get;
            set;
        }
        public CoordinateManager Coordinate
        {
            get;
            set;
        }
        /// <summary>
        /// This property name is the same string that CruscottoArticoliDettagliManager sets as its
        /// DetailItemName.
        /// </summary>
        public CruscottoArticoliIndiciManager CruscottoArticoliIndici
        {
            get;
            set;
        }
        public CruscottoArticoliManager CruscottoArticoli
        {
            get;
            set;
        }
        public CruscottoArticoliMultiploManager CruscottoArticoliMultiplo
        {
            get;
            set;
        }
        public DepositiManager Depositi
        {
            get;
            set;
        }
        public DepositiReportManager DepositiReport
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike the other properties, this name does not follow its type name, so search for
        /// DisponibilitaArticoliManager under the name Disponibile.
        /// </summary>
        public DisponibilitaArticoliManager Disponibile
        {
            get;
            set;
        }
        public FamiglieManager Famiglie
        {
            get;
            set;
        }
        public FamiglieReportManager FamiglieReport
        {
            get;
            set;
        }
        public GiornaleMagazzinoManager GiornaleMagazzino
        {
            get;
            set;
        }
        public IndiciMagazzinoManager IndiciMagazzino
        {
            get;
            set;
        }
        public InventariMagazzinoManager InventariMagazzino
        {
            get;
            set;
        }
        public InventarioMagazzinoManager InventarioMagazzino
        {
            get;
            set;
        }
        public ListaArticoliInventarioManager ListaArticoliInventario
        {
            get;
            set;
        }
        public ListaMovimentiPerDataManager ListaMovimentiPerData
        {
            get;
            set;
        }
        public LottiMatricoleArticoliManager LottiMatricoleArticoli
        {
            get;
            set;
        }
        public LottiMatricoleInScadenzaManager LottiMatricoleInScadenza
        {
            get;
            set;
        }
        public MagazziniManager Magazzini
        {
            get;
            set;
        }
        public MagazziniReportManager MagazziniReport
        {
            get;
            set;
        }
        public MarcheManager Marche
        {
            get;
            set;
        }
        public MarcheReportManager MarcheReport
        {
            get;
            set;
        }
        public MarginiMagazzinoManager MarginiMagazzino
        {
            get;
            set;
        }
        public ModelliManager Modelli
        {
            get;
            set;
        }
        public ModelliReportManager ModelliReport
        {
            get;
            set;
        }
        public MovimentiMagazzinoManager MovimentiMagazzino
        {
            get;
            set;
        }
        public MovimentiPerCausaleManager MovimentiPerCausale
        {
            get;
            set;
        }
        public NaturaArticoliManager NaturaArticoli
        {
            get;
            set;
        }
        public NaturaArticoliReportManager NaturaArticoliReport
        {
            get;
            set;
        }
        public NumerazioniInventariManager NumerazioniInventari
        {
            get;
            set;
        }
        public NumerazioniMovMagManager NumerazioniMovMag
        {
            get;
            set;
        }
        public RepartiManager Reparti
        {
            get;
            set;
        }
        public RepartiReportManager RepartiReport
        {
            get;
            set;
        }
        public SaveStateInvManager SaveStateInv
        {
            get;
            set;
        }
        public SchedaMovimentiArticoloManager SchedaMovimentiArticolo
        {
            get;
            set;
        }
        public SituazioneEntrateUsciteManager SituazioneEntrateUscite
        {
            get;
            set;
        }
        public SituazioneInizialeDepositiManager SituazioneInizialeDepositi
        {
            get;
            set;
        }
        public SituazioneLottiMatricoleManager SituazioneLottiMatricole
        {
            get;
            set;
        }
        public SituazioneVariantiManager SituazioneVarianti
        {
            get;
            set;
        }
        public TipologieProdottiManager TipologieProdotti
        {
            get;
            set;
        }
        public TipologieProdottiReportManager TipologieProdottiReport
        {
            get;
            set;
        }
        public TracciabilitaLottiMatricoleManager TracciabilitaLottiMatricole
        {
            get;
            set;
        }
        public UnitaMisuraDefaultManager UnitaMisuraDefault
        {
            get;
            set;
        }
        public UnitaMisuraManager UnitaMisura
        {
            get;
            set;
        }
        public UnitaMisuraReportManager UnitaMisuraReport
        {
            get;
            set;
        }
        public ValoriLifoManager ValoriLifo
        {
            get;
            set;
        }
        public ValoriCategorieLifoManager ValoriCategorieLifo
        {
            get;
            set;
        }
        public ValoriLifoReportManager ValoriLifoReport
        {
            get;
            set;
        }
        public ValorizzazioneMagazzinoManager ValorizzazioneMagazzino
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the manager for the availability list whose detail panel is filled with
        /// CruscottoArticoliIndiciEntity values.
        /// </summary>
        public CruscottoArticoliDettagliManager CruscottoArticoliDettagli
        {
            get;
            set;
        }
        public StampaEtichetteBarCodeManager StampaEtichetteBarCode
        {
            get;
            set;
        }
        public StampaEtichetteBarCodeDocumentiManager StampaEtichetteBarCodeDocumenti
        {
            get;
            set;
        }
        public StampaEtichetteProtocolloManager StampaEtichetteProtocollo
        {
            get;
            set;
        }
        public CategorieServiziManager CategorieServizi
        {
            get;
            set;
        }
        public TracciabilitaMatricoleManager TracciabilitaMatricole
        {
            get;
            set;
        }
        public CalcoloArticoliTrascurabiliDaGiornaleMagazzinoManager CalcoloArticoliTrascurabiliDaGiornaleMagazzino
        {
            get;
            set;
        }
        /// <summary>
        /// Scontrino and StampaScontrino are separate properties holding two distinct manager
        /// types.
        /// </summary>
        public ScontrinoManager Scontrino
        {
            get;
            set;
        }
        public StampaScontrinoManager StampaScontrino
        {
            get;
            set;
        }
        /// <summary>
        /// Its type derives from InserimentoMultiploProdottiManager and overrides only the Ok
        /// handling.
        /// </summary>
        public InserimentoMultiploProdottiMagazzinoManager InserimentoMultiploProdottiMagazzino
        {
            get;
            set;
        }
        /// <summary>
        /// Import and export schema selection use separate manager types with different base
        /// classes, so each needs its own property.
        /// </summary>
        public SelezioneSchemaImportazioneFileInventarioManager SelezioneSchemaImportazioneFileInventario
        {
            get;
            set;
        }
        public SelezioneSchemaEsportazioneFileInventarioManager SelezioneSchemaEsportazioneFileInventario
        {
            get;
            set;
        }
        public TipoEtichetteBarCodeManager TipoEtichetteBarCode
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the manager for the two-part receipt payment dialog.
        /// </summary>
        public ImpostaPagamentoScontrinoManager ImpostaPagamentoScontrino
        {
            get;
            set;

        }
        /// <summary>
        /// This type comes from the Pellarex.Common namespace rather than Pellarex.Magazzino, so it
        /// is written fully qualified.
        /// </summary>
        public Pellarex.Common.EsportazioneTemplateXlsMovimentoMagazzinoManager EsportazioneTemplateXlsMovimentoMagazzino
        {
            get;
            set;
        }
    }
}
