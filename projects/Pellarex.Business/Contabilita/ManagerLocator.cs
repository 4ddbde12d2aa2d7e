/*
 * Collects the accounting area's manager objects in one holder, with each manager exposed as a
 * public auto-property so callers can reach it through a single locator instance. The class
 * creates none of these objects: its constructor is empty, so every property stays null until code
 * outside the class, or a derived class, assigns it. A read before that assignment returns null.
 * Every setter is public except the one for BudgetEconomico, which is protected. The properties do
 * not refer to one another and the class holds no other state, so the class itself puts no order
 * on the assignments.
 */
using System.Windows.Forms;



namespace Pellarex.Contabilita
{
    /// <summary>
    /// Every member below is an auto-property with its own compiler-generated backing field.
    /// Reading one returns only whatever reference was last stored in it, and the getters do no
    /// lazy creation and no null check.
    /// </summary>
    public class ManagerLocator
    {
        
        /// <summary>
        /// Each property is independent. Setting one leaves all the others as they were, and
        /// nothing stops two properties from holding the same instance or a property from being set
        /// again later.
        /// </summary>
        public AccontoIvaManager AccontoIva { get; set; }
        public AnnullaDistintaAnticipiManager AnnullaDistintaAnticipi { get; set; }
        public AssegnaBancaDittaManager AssegnaBancaDitta { get; set; }
        public AutorizzazionePagamentiManager AutorizzazionePagamenti { get; set; }
        public BilanciStoricizzatiManager BilanciStoricizzati { get; set; }
        public BilancioRiclassificatoManager BilancioRiclassificato { get; set; }
        public BilancioRiclassificatoVideoManager BilancioRiclassificatoVideo { get; set; }
        public BilancioVerificaManager BilancioVerifica { get; set; }
        public BilanciaValutariaManager BilanciaValutaria { get; set; }
        public CompensaPartiteManager CompensaPartite { get; set; }
        public ContabilizzazioneAnticipiPosticipiManager ContabilizzazioneAnticipiPosticipi { get; set; }
        public ContabilizzazioneProvvisorieManager ContabilizzazioneProvvisorie { get; set; }
        public ContabilizzazioneProvvisorieStandardManager ContabilizzazioneProvvisorieStandard { get; set; }
        public ContabilizzazioneProvvisorieOrdiniManager ContabilizzazioneProvvisorieOrdini { get; set; }
        public ContabilizzazioneRateiRiscontiManager ContabilizzazioneRateiRisconti { get; set; }
        public ContabilizzazioneRettificheManager ContabilizzazioneRettifiche { get; set; }
        public ContiNonMovimentatiManager ContiNonMovimentati { get; set; }
        public ControlloDatiSoggettiBLManager ControlloDatiSoggettiBL { get; set; }
        public ControlloRegistriIvaManager ControlloRegistriIva { get; set; }
        public ConvertiProprietaPrimeNoteManager ConvertiProprietaPrimeNote { get; set; }
        public CreditoIvaUtilizzatoDettaglioManager CreditoIvaUtilizzatoDettaglio { get; set; }
        public CruscottoDocumentiManager CruscottoDocumenti { get; set; }
        public CruscottoIvaPerCassaManager CruscottoIvaPerCassa { get; set; }
        public DatiRegistrazioneManager DatiRegistrazione { get; set; }
        public DatiSoggettiIvaConsumatoriFinaliReportManager DatiSoggettiIvaConsumatoriFinaliReport { get; set; }
        public DettaglioIvaMargineManager DettaglioIvaMargine { get; set; }
        public DettaglioLiquidazioneManager DettaglioLiquidazione { get; set; }
        
        /// <summary>
        /// This property's name ends in Report but its type is DdtEmessiNonFatturatiManager, so a
        /// search by type name will not find it under a matching property name.
        /// </summary>
        public DdtEmessiNonFatturatiManager DdtEmessiNonFatturatiReport { get; set; }

        public DichiarazioneIvaAnnualeManager DichiarazioneIvaAnnuale { get; set; }
        public DichiarazioneIvaReportManager DichiarazioneIvaReport { get; set; }
        public ElencoBilanciCeeReportManager ElencoBilanciCeeReport { get; set; }
        public ElencoDocumentiMargineEsclusiManager ElencoDocumentiMargineEsclusi { get; set; }
        public EliminazioneIncassiOrdiniManager EliminazioneIncassiOrdini { get; set; }
        public GeneraScrittureExtraContabiliManager GeneraScrittureExtraContabili { get; set; }
        public IvaFuoriPeriodoManager IvaFuoriPeriodo { get; set; }
        public LibroGiornaleManager LibroGiornale { get; set; }
        public LiquidazioneIvaAnnualeManager LiquidazioneIvaAnnuale { get; set; }
        /// <summary>
        /// The property named LiquidazioneIva holds a LiquidazioneIvaBaseManager, while
        /// LiquidazioneIvaManager sits two lines below under the name LiquidazioneIvaPeriodica.
        /// Code that expects the LiquidazioneIvaManager type must read LiquidazioneIvaPeriodica.
        /// </summary>
        public LiquidazioneIvaBaseManager LiquidazioneIva { get; set; }
        public LiquidazioniEffettuateManager LiquidazioniEffettuate { get; set; }
        /// <summary>
        /// This is the slot for LiquidazioneIvaManager. Its property name is not LiquidazioneIva,
        /// because that name already holds the base manager type.
        /// </summary>
        public LiquidazioneIvaManager LiquidazioneIvaPeriodica { get; set; }
        public ListaAliquoteManager ListaAliquote { get; set; }
        public ListaContabileManager ListaContabile { get; set; }
        public ListaDocumentiIvaPerCassaApertiManager ListaDocumentiIvaPerCassaAperti { get; set; }
        
        public ListaDistinteAnticipiManager ListaDistinteAnticipi { get; set; }
        public ManutenzioneScadenzeManager ManutenzioneScadenze { get; set; }
        public ModificaScadenzeManager ModificaScadenze { get; set; }
        public PlafondDettaglioManager PlafondDettaglio { get; set; }
        public PrimeNoteContabiliManager PrimeNoteContabili { get; set; }
        public PrimeNoteDocumentiManager PrimeNoteDocumenti { get; set; }
        /// <summary>
        /// The PrimeNote, PrimeNoteContabili and PrimeNoteDocumenti variants, with their Def, Provv
        /// and Rett forms, are separate slots of separate types. Assigning the general PrimeNote
        /// manager fills none of the more specific ones.
        /// </summary>
        public PrimeNoteManager PrimeNote { get; set; }
        public PrimeNoteContabiliRettManager PrimeNoteContabiliRett { get; set; }
        public PrimeNoteContabiliDefManager PrimeNoteContabiliDef { get; set; }
        public PrimeNoteContabiliProvvManager PrimeNoteContabiliProvv { get; set; }
        public PrimeNoteDocumentiDefManager PrimeNoteDocumentiDef { get; set; }
        public PrimeNoteDocumentiProvvManager PrimeNoteDocumentiProvv { get; set; }
        public ProprietaPrimeNoteDocManager ProprietaPrimeNoteDoc { get; set; }
        public ProprietaPrimeNoteContManager ProprietaPrimeNoteCont { get; set; }
        /// <summary>
        /// The ProprietaPrimeNote variants follow the same pattern: the Doc, Cont, Report and
        /// general forms each need their own assignment.
        /// </summary>
        public ProprietaPrimeNoteManager ProprietaPrimeNote { get; set; }
        public ProprietaPrimeNoteReportManager ProprietaPrimeNoteReport { get; set; }
        
        public QuadraturaRettificheManager QuadraturaRettifiche { get; set; }
        /// <summary>
        /// The property drops the Report suffix of its type: RegistroIvaAlMargine holds a
        /// RegistroIvaAlMargineReportManager, and the Globale property on the next line does the
        /// same.
        /// </summary>
        public RegistroIvaAlMargineReportManager RegistroIvaAlMargine { get; set; }
        public RegistroIvaAlMargineGlobaleReportManager RegistroIvaAlMargineGlobale { get; set; }
        /// <summary>
        /// The names cross over here as well: RegistriBollatiIva holds RegistriBollatiManager,
        /// while the plain name RegistriBollati on the next line holds RegistriBollatiBaseManager.
        /// </summary>
        public RegistriBollatiManager RegistriBollatiIva { get; set; }
        public RegistriBollatiBaseManager RegistriBollati { get; set; }
        public RiclassificazioneBilancioContiManager RiclassificazioneBilancioConti { get; set; }
        public RiclassificazioneBilancioEsportaStrutturaManager RiclassificazioneBilancioEsportaStruttura { get; set; }
        /// <summary>
        /// The RiclassificazioneBilancio family spans seven slots, from the general manager to Riga
        /// and RigaTotale. Each must be assigned on its own.
        /// </summary>
        public RiclassificazioneBilancioManager RiclassificazioneBilancio { get; set; }
        public RiclassificazioneBilancioPeriodoManager RiclassificazioneBilancioPeriodo { get; set; }
        public RiclassificazioneBilancioReportManager RiclassificazioneBilancioReport { get; set; }
        public RiclassificazioneBilancioRigaManager RiclassificazioneBilancioRiga { get; set; }
        public RiclassificazioneBilancioRigaTotaleManager RiclassificazioneBilancioRigaTotale { get; set; }
        public RiferimentiContabiliXMLManager RiferimentiContabiliXML { get; set; }
        public RiepilogoAnnualeManager RiepilogoAnnuale { get; set; }
        public RiepilogoImmediateManager RiepilogoImmediate { get; set; }
        public RiepilogoIvaSospensioneManager RiepilogoIvaSospensione { get; set; }
        public RiepilogoRegistriIvaManager RiepilogoRegistriIva { get; set; }
        public RiepilogoAnnualeAliquoteSezionaliManager RiepilogoAnnualeAliquoteSezionali { get; set; }
        public SchedaContabileManager SchedaContabile { get; set; }
        public SchedaContabileVideoManager SchedaContabileVideo { get; set; }
        public SpuntaPeriodoCompetenzaManager SpuntaPeriodoCompetenza { get; set; }
        public ScrittureExtraContabiliManager ScrittureExtraContabili { get; set; }
        public StampaF24Manager StampaF24 { get; set; }
        public TipologieScrittureExtraContabiliManager TipologieScrittureExtraContabili { get; set; }
        public TipologieScrittureExtraReportManager TipologieScrittureExtraReport { get; set; }
        public UtilizzoPlafondReportManager UtilizzoPlafondReport { get; set; }
        public VersamentiIvaManager VersamentiIva { get; set; }
        public VersamentiLiquidazioniEffettuatiManager VersamentiLiquidazioniEffettuati { get; set; }
        public EstraiDatiEstrattoContoManager EstraiDatiEstrattoConto { get; set; }
        public EstrattoContoPrevisionaleManager EstrattoContoPrevisionale { get; set; }
        public RapportiCassaManager RapportiCassa { get; set; }
        public ImportazioneRiclassificazioneBilanciManager ImportazioneRiclassificazioneBilanci { get; set; }
        public VerificaLiquidazioneReportManager VerificaLiquidazioneReport { get; set; }

        public LibroInventariManager LibroInventari { get; set; }
        public DistinteAnticipiManager DistinteAnticipi { get; set; }
        public ImportaDocumentiDistintaAnticipiManager ImportaDocumentiDistintaAnticipi { get; set; }
        public ConfermaDistintaAnticipiManager ConfermaDistintaAnticipi { get; set; }
        public DistinteAnticipiReportManager DistinteAnticipiReport { get; set; }
        /// <summary>
        /// DistinteAnticipiReport and DistinteAnticipiReportBase are two distinct slots of two
        /// distinct types. Filling one leaves the other null.
        /// </summary>
        public DistinteAnticipiReportBaseManager DistinteAnticipiReportBase { get; set; }
        public EstinzioneAnticipiManager EstinzioneAnticipi { get; set; }
        public PortafoglioBancheAnticipiManager PortafoglioBancheAnticipi { get; set; }
        public NatureFornitoreManager NatureFornitore { get; set; }
        public CruscottoScadenzeManager CruscottoScadenze { get; set; }
        public AttivitaSeparateManager AttivitaSeparate { get; set; }
        /// <summary>
        /// This setter is protected, so only ManagerLocator or a class derived from it can assign
        /// BudgetEconomico. Outside code can read it but cannot set it, and because the constructor
        /// is empty, it stays null unless a derived class sets it.
        /// </summary>
        public BudgetEconomicoManager BudgetEconomico { get; protected set; }
        public GestioneStanziamentoManager GestioneStanziamento { get; set; }
        public TipoRettificaBDGEconomicoManager TipoRettificaBDGEconomico { get; set; }
        public DettaglioRigaBudgetEconomicoManager DettaglioRigaBudgetEconomico { get; set; }
        public StanziamentoBDGEconomicoDaContrattiManager StanziamentoBDGEconomicoDaContratti { get; set; }
        public DettaglioCreditoMargineManager DettaglioCreditoMargine { get; set; }        
        public AnalisiBudgetEconomicoManager AnalisiBudgetEconomico { get; set; }
        public SelezioneFileAnalisiBudgetEconomicoManager SelezioneFileAnalisiBudgetEconomico { get; set; }
        public SelezioneFileBudgetEconomicoManager SelezioneFileBudgetEconomico { get; set; }
        public RicalcolaFixingManager RicalcolaFixing { get; set; }
        public ScorporoIvaScontriniFatturatiManager ScorporoIvaScontriniFatturati { get; set; }
        public GestioneScrittureVerificateManager GestioneScrittureVerificate { get; set; }
        public AnalisiRitardiIncassiPagamentiManager AnalisiRitardiIncassiPagamenti { get; set; }
        public AnalisiRitardiDettaglioManager AnalisiRitardiDettaglio { get; set; }
        public AnalisiFlussiBancaManager AnalisiFlussiBanca { get; set; }
        /// <summary>
        /// The constructor sets nothing, so a new ManagerLocator has all its manager properties
        /// null. Whoever creates the instance is responsible for filling the properties before
        /// callers read them.
        /// </summary>
        public ManagerLocator()
        {
        }
    }
}
