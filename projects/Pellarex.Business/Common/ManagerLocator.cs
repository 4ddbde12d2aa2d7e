/*
 * Groups references to manager objects behind named properties, so code holding a ManagerLocator
 * can reach each manager by name. The properties do no lookup, creation or checking: each returns
 * whatever object was last assigned to it, and any caller can replace that object at any time
 * through the public setter.
 */
namespace Pellarex.Common
{
    /// <summary>
    /// Classe Manager Locator.
    /// </summary>
    public partial class ManagerLocator
    {
        #region Constructors
        /// <summary>
        /// Assigns nothing. Every manager property stays null until set through its public setter.
        /// </summary>
        public ManagerLocator()
        {
        }
        #endregion

        #region Managers

        /// <summary>
        /// One property per screen controller, named after its type without the Manager suffix. The
        /// exception is CategorieArticoli, which holds a CategorieArticoliRptManager.
        /// </summary>
        public ArticoliEquivalentiModalManager ArticoliEquivalentiModal { get; set; }

        public AssociazioneElementiManager AssociazioneElementi { get; set; }

        /// <summary>
        /// Unlike its neighbours, this name drops Rpt as well as Manager, so the type cannot be
        /// rebuilt from the property name by adding Manager.
        /// </summary>
        public CategorieArticoliRptManager CategorieArticoli { get; set; }

        public ChiusuraAutomaticaManager ChiusuraAutomatica { get; set; }

        public DatiCespitiManager DatiCespiti { get; set; }

        public DatiFiscalitaAgevolataManager DatiFiscalitaAgevolata { get; set; }

        public DefinizioneDatiParcellaManager DefinizioneDatiParcella { get; set; }

        public DefinizioneRateiRiscontiManager DefinizioneRateiRisconti { get; set; }

        public DocumentMorphingManager DocumentMorphing { get; set; }

        public DocumentMorphingSaveStateManager DocumentMorphingSaveState { get; set; }

        public InvioMailManager InvioMail { get; set; }

        /// <summary>
        /// MovimentiAnaliticiCDC, MovimentoAnaliticoCom and MovimentoAnaliticoCdcDettagli are
        /// separate properties of separate types; assigning one leaves the others unchanged.
        /// </summary>
        public MovimentiAnaliticiCDCManager MovimentiAnaliticiCDC { get; set; }

        public MovimentoAnaliticoComManager MovimentoAnaliticoCom { get; set; }

        public PrezziScontiArticoloManager PrezziScontiArticolo { get; set; }

        public ProdottiClientiFornitoriManager ProdottiClientiFornitori { get; set; }

        public SelezioneSchemaImportazioneFileManager SelezioneSchemaImportazioneFile { get; set; }

        public DatiAnaliticaManager DatiAnalitica { get; set; }

        public SelezioneSchemaImportazioneBarCodeManager SelezioneSchemaImportazioneBarCode { get; set; }

        public MovimentoAnaliticoCdcDettagliManager MovimentoAnaliticoCdcDettagli { get; set; }

        /// <summary>
        /// Saving and loading pivot layouts use two properties of different types, so each must be
        /// assigned on its own.
        /// </summary>
        public SaveLayoutPivotManager SaveLayoutPivot { get; set; }

        public LoadLayoutPivotManager LoadLayoutPivot { get; set; }

        public InserimentoMultiploProdottiManager InserimentoMultiploProdotti { get; set; }

        public AttribuzioneMatricoleManager AttribuzioneMatricole { get; set; }

        public AggiornaAnagraficaDigitalHubManager AggiornaAnagraficaDigitalHub { get; set; }

        public RegistrazioniMargineGlobaleManager RegistrazioniMargineGlobale { get; set; }

        /// <summary>
        /// Xls import, template export and export are three distinct managers, each assigned
        /// separately.
        /// </summary>
        public ImportazioneXlsManager ImportazioneXls { get; set; }

        public EsportazioneTemplateXlsManager EsportazioneTemplateXls { get; set; }

        public EsportazioneXlsManager EsportazioneXls { get; set; }

        public ImportazioneNoteFileManager ImportazioneNoteFile { get; set; }

        /// <summary>
        /// The names CreazionePraticaSignBook and DettagliPraticaSignBook match the item names
        /// GestionePraticheSignBookManager passes to ShowModal and DetailItemName.
        /// </summary>
        public CreazionePraticaSignBookManager CreazionePraticaSignBook { get; set; }

        /// <summary>
        /// The three SignBook properties are independent references. Renaming
        /// CreazionePraticaSignBook or DettagliPraticaSignBook would break their match with the
        /// names GestionePraticheSignBookManager uses.
        /// </summary>
        public GestionePraticheSignBookManager GestionePraticheSignBook { get; set; }

        public DettagliPraticaSignBookManager DettagliPraticaSignBook { get; set; }

        public SelezioneModelloRipartoManager SelezioneModelloRiparto { get; set; }

        #endregion
    }
}
