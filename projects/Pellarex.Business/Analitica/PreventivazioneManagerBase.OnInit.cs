/*
 * Configures the lookup fields, hidden choices, read-only flags and row-delete callbacks of the
 * cost and revenue grids on this estimate screen when it initializes. OnInit first lets the base
 * manager initialize and creates the server card command. Next it fills in lookup settings group
 * by group: items and services, workers, processing phases, analytic accounts, job and sub-job,
 * cost and revenue causals, and supplier or subcontractor names. Each lookup gets a view name, and
 * usually a filter method from the class that narrows the rows offered. Last, it attaches
 * after-delete callbacks to the labour and revenue grids and gives the hourly-regime field its
 * view.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public partial class PreventivazioneManagerBase : Pellarex.EstroAF.UIManagerBase
    {
        
        /// <summary>
        /// Runs once when the manager initializes and only assigns properties and callbacks; no
        /// data is loaded here. Because the filters and handlers are method groups, each assignment
        /// binds that method to the current instance. The filter methods therefore run later, when
        /// a user opens a lookup, and can read whatever state the row or header holds at that
        /// moment rather than at initialization.
        /// </summary>
        public override void OnInit()
        {
            // Called before any field is configured. If the base class assigns any of these same
            // properties, the values set below win, because they are written afterwards.
            base.OnInit();
            // The command is created through the manager's factory rather than with new, and kept
            // in a field so other code in this class can issue it after initialization.
            this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.CardCommand>();
            // The item and service columns open different views but share one filter method, so a
            // change to that method changes what both lookups offer.
            this.RigheMovimentoAnalitico_Articolo.ViewName = "AnagraficaArticoli";
            this.RigheMovimentoAnalitico_Articolo.BrowserFilter = this.RigheMovimentoAnalitico_ArticoloServizio_BrowserFilter; 
            this.RigheMovimentoAnalitico_Servizio.ViewName = "AnagraficaServizi";
            this.RigheMovimentoAnalitico_Servizio.BrowserFilter = this.RigheMovimentoAnalitico_ArticoloServizio_BrowserFilter;
            // The worker column on cost rows and the one on revenue rows both open the same view.
            // Each has its own filter method, so the two lists can be narrowed differently.
            this.RigheMovimentoAnalitico_Operaio.ViewName = "Operai";
            this.RigheMovimentoAnalitico_Operaio.BrowserFilter = this.RigheMovimentoAnalitico_Operaio_BrowserFilter;
            this.RigheMovimentoAnalitico_Operaio_Ricavo.ViewName = "Operai";
            this.RigheMovimentoAnalitico_Operaio_Ricavo.BrowserFilter = this.RigheMovimentoAnalitico_Operaio_Ricavo_BrowserFilter; 
            // Eight grids carry a processing-phase column: in-house labour, external labour,
            // internal processing and external processing, each in a cost and a revenue form. All
            // eight open the same view, but every one gets its own filter method. A grid added
            // later needs its own pair of assignments here, or its lookup stays unfiltered.
            this.RigheMovimentoAnaliticoManodopera_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoManodopera_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoManodopera_AnagraficaLavorazioni_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaRicavo_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoManodoperaRicavo_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoManodoperaRicavo_AnagraficaLavorazioni_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsterna_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoManodoperaEsterna_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoManodoperaEsterna_AnagraficaLavorazioni_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_AnagraficaLavorazioni_BrowserFilter;
            // The internal-processing cost and revenue grids follow the same pattern as the labour
            // grids above: one shared view, one filter per grid.
            this.RigheMovimentoAnaliticoLavIntCosto_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoLavIntCosto_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoLavIntCosto_AnagraficaLavorazioni_BrowserFilter;
            this.RigheMovimentoAnaliticoLavIntRicavo_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoLavIntRicavo_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoLavIntRicavo_AnagraficaLavorazioni_BrowserFilter;
            // The external-processing phase lookups complete the set of eight phase columns
            // configured in this block.
            this.RigheMovimentoAnaliticoLavEstCosto_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoLavEstCosto_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoLavEstCosto_AnagraficaLavorazioni_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstRicavo_AnagraficaLavorazioni.ViewName = "AnagraficaFasi";
            this.RigheMovimentoAnaliticoLavEstRicavo_AnagraficaLavorazioni.BrowserFilter = this.RigheMovimentoAnaliticoLavEstRicavo_AnagraficaLavorazioni_BrowserFilter;



            // Every grid from here to the services grids gets the same four settings on its
            // analytic-account column: the same view, one shared filter method, an input mask and
            // a browser start point. There are sixteen such columns, a cost and a revenue column
            // for each of the generic, in-house labour, external labour, materials, detected
            // materials, internal processing, external processing and services grids.
            this.RigheMovimentoAnaliticoGenericoCosto_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoGenericoCosto_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            // The mask comes from a helper that takes the current user context, so the format
            // depends on the user who opens the screen. It is fetched again on each of the sixteen
            // assignments rather than read once into a local variable.
            this.RigheMovimentoAnaliticoGenericoCosto_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            // The browser start point is read from a static member, so all sixteen
            // analytic-account lookups open from the same place.
            this.RigheMovimentoAnaliticoGenericoCosto_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            this.RigheMovimentoAnaliticoGenericoRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoGenericoRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoGenericoRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoGenericoRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // In-house labour cost and revenue grids receive the same account settings as the
            // generic grids above.
            this.RigheMovimentoAnaliticoManodopera_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoManodopera_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoManodopera_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoManodopera_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            this.RigheMovimentoAnaliticoManodoperaRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoManodoperaRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoManodoperaRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // External labour cost and revenue account columns get the same four settings.
            this.RigheMovimentoAnaliticoManodoperaEsterna_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoManodoperaEsterna_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsterna_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoManodoperaEsterna_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // Materials grids have a valuation-criterion column besides the account column. The
            // cost and revenue versions hide different sets of its values just below.
            this.RigheMovimentoAnaliticoMaterialiCosto_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoMaterialiCosto_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiCosto_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoMaterialiCosto_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // Values added to HiddenValues are left out of the choices this column offers. The
            // materials cost grid hides 2 and 4 only.
            this.RigheMovimentoAnaliticoMaterialiCosto_CriterioValorizzazione.HiddenValues.Add(2);
            this.RigheMovimentoAnaliticoMaterialiCosto_CriterioValorizzazione.HiddenValues.Add(4);

            // Materials revenue account column is configured like the other fifteen account
            // columns.
            this.RigheMovimentoAnaliticoMaterialiRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoMaterialiRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoMaterialiRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // The revenue grid hides more criteria than the cost grid: 2, 4, 6, 7 and 5. As a
            // result a row on the materials cost grid can still take criterion 5, 6 or 7, while
            // the same values are missing on the materials revenue grid. The order in which the
            // values are added does not change which ones are hidden.
            this.RigheMovimentoAnaliticoMaterialiRicavo_CriterioValorizzazione.HiddenValues.Add(2);
            this.RigheMovimentoAnaliticoMaterialiRicavo_CriterioValorizzazione.HiddenValues.Add(4);
            this.RigheMovimentoAnaliticoMaterialiRicavo_CriterioValorizzazione.HiddenValues.Add(6);
            this.RigheMovimentoAnaliticoMaterialiRicavo_CriterioValorizzazione.HiddenValues.Add(7);
            this.RigheMovimentoAnaliticoMaterialiRicavo_CriterioValorizzazione.HiddenValues.Add(5);

            // The detected-materials grids get the same account settings as the plain materials
            // grids.
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // The detected-materials cost grid hides the same two criteria as the materials cost
            // grid, 2 and 4.
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CriterioValorizzazione.HiddenValues.Add(2);
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CriterioValorizzazione.HiddenValues.Add(4);

            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // The detected-materials revenue grid hides the same five criteria as the materials
            // revenue grid: 2, 4, 6, 7 and 5.
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CriterioValorizzazione.HiddenValues.Add(2);
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CriterioValorizzazione.HiddenValues.Add(4);
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CriterioValorizzazione.HiddenValues.Add(6);
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CriterioValorizzazione.HiddenValues.Add(7);
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CriterioValorizzazione.HiddenValues.Add(5);

            // Internal-processing cost and revenue account columns get the same four settings,
            // with no valuation-criterion restriction added here.
            this.RigheMovimentoAnaliticoLavIntCosto_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoLavIntCosto_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoLavIntCosto_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoLavIntCosto_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            this.RigheMovimentoAnaliticoLavIntRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoLavIntRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoLavIntRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoLavIntRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // External-processing cost and revenue account columns are configured the same way.
            this.RigheMovimentoAnaliticoLavEstCosto_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoLavEstCosto_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstCosto_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoLavEstCosto_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            this.RigheMovimentoAnaliticoLavEstRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoLavEstRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoLavEstRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // The services grids close the account-column block.
            this.RigheMovimentoAnaliticoServiziCosto_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoServiziCosto_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoServiziCosto_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoServiziCosto_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            // Unlike materials, the services cost grid hides all five criteria, the same set as
            // its revenue counterpart. Services cost and services revenue therefore offer the same
            // remaining choices.
            this.RigheMovimentoAnaliticoServiziCosto_CriterioValorizzazione.HiddenValues.Add(2);
            this.RigheMovimentoAnaliticoServiziCosto_CriterioValorizzazione.HiddenValues.Add(4);
            this.RigheMovimentoAnaliticoServiziCosto_CriterioValorizzazione.HiddenValues.Add(6);
            this.RigheMovimentoAnaliticoServiziCosto_CriterioValorizzazione.HiddenValues.Add(7);
            this.RigheMovimentoAnaliticoServiziCosto_CriterioValorizzazione.HiddenValues.Add(5);
            // The services revenue account column gets the same settings as the services cost
            // column.
            this.RigheMovimentoAnaliticoServiziRicavo_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
            this.RigheMovimentoAnaliticoServiziRicavo_CodContoAnalitico.BrowserFilter = this.RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter;
            this.RigheMovimentoAnaliticoServiziRicavo_CodContoAnalitico.Mask = Pellarex.Common.CurrentUserContext.MaskContoAnalitica(Pellarex.EstroAF.UserContext.Current);
            this.RigheMovimentoAnaliticoServiziRicavo_CodContoAnalitico.BrowserStart = Pellarex.Common.UIUtility.BrowserStartPDCA;
            this.RigheMovimentoAnaliticoServiziRicavo_CriterioValorizzazione.HiddenValues.Add(2);
            this.RigheMovimentoAnaliticoServiziRicavo_CriterioValorizzazione.HiddenValues.Add(4);
            this.RigheMovimentoAnaliticoServiziRicavo_CriterioValorizzazione.HiddenValues.Add(6);
            this.RigheMovimentoAnaliticoServiziRicavo_CriterioValorizzazione.HiddenValues.Add(7);
            this.RigheMovimentoAnaliticoServiziRicavo_CriterioValorizzazione.HiddenValues.Add(5);
            this.RigheMovimentoAnaliticoLavEstRicavo_CriterioValorizzazione.HiddenValues.Add(2);

            // Each of the sixteen grids has a job column and a sub-job column. Every job column
            // opens the same view and is made read-only, so users cannot type into it. Its lookup
            // still receives a filter that depends on whether the grid holds costs or revenues.
            this.RigheMovimentoAnaliticoGenericoCosto_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoGenericoCosto_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            // Only the job column is set read-only here. The sub-job column next to it keeps
            // whatever editability it already had.
            this.RigheMovimentoAnaliticoGenericoCosto_CentroDiCostoCommessa.IsReadOnly = true;
            // Each sub-job column has its own filter method, one per grid. The job filters, by
            // contrast, come from only two shared methods, one for cost grids and one for revenue
            // grids.
            this.RigheMovimentoAnaliticoGenericoCosto_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoGenericoCosto_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoGenericoCosto_Sottocommessa_BrowserFilter;
            // The generic revenue grid uses the revenue variant of the job filter.
            this.RigheMovimentoAnaliticoGenericoRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoGenericoRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoRicavo_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoGenericoRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoGenericoRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoGenericoRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoGenericoRicavo_Sottocommessa_BrowserFilter;
            // In-house labour cost grid: the job column is read-only with the cost filter, and the
            // sub-job column has its own filter.
            this.RigheMovimentoAnaliticoManodopera_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoManodopera_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoManodopera_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoManodopera_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoManodopera_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoManodopera_Sottocommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoManodoperaRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoManodoperaRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoManodoperaRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoManodoperaRicavo_Sottocommessa_BrowserFilter;
            // External labour cost grid follows the same job and sub-job pattern.
            this.RigheMovimentoAnaliticoManodoperaEsterna_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoManodoperaEsterna_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsterna_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoManodoperaEsterna_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoManodoperaEsterna_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoManodoperaEsterna_Sottocommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoManodoperaEsternaRicavo_Sottocommessa_BrowserFilter;
            // Materials cost grid: the job column uses the cost filter and is read-only.
            this.RigheMovimentoAnaliticoMaterialiCosto_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoMaterialiCosto_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiCosto_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoMaterialiCosto_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoMaterialiCosto_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoMaterialiCosto_Sottocommessa_BrowserFilter;
            // Materials revenue grid: the job column uses the revenue filter and is read-only.
            this.RigheMovimentoAnaliticoMaterialiRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoMaterialiRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoRicavo_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoMaterialiRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoMaterialiRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoMaterialiRicavo_Sottocommessa_BrowserFilter;
            // Detected materials cost and revenue grids repeat the materials pattern.
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_Sottocommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoRicavo_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_Sottocommessa_BrowserFilter;
            // Services cost and revenue grids repeat the same pattern with their own sub-job
            // filters.
            this.RigheMovimentoAnaliticoServiziCosto_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoServiziCosto_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoServiziCosto_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoServiziCosto_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoServiziCosto_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoServiziCosto_Sottocommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoServiziRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoServiziRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoRicavo_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoServiziRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoServiziRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoServiziRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoServiziRicavo_Sottocommessa_BrowserFilter;
            // Internal-processing cost grid: the job column is read-only and the sub-job column
            // has its own filter.
            this.RigheMovimentoAnaliticoLavIntCosto_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoLavIntCosto_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoLavIntCosto_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoLavIntCosto_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoLavIntCosto_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoLavIntCosto_Sottocommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoLavIntRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoLavIntRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoLavIntRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoLavIntRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoLavIntRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoLavIntRicavo_Sottocommessa_BrowserFilter;
            // External-processing cost grid: the job column is read-only and the sub-job column
            // has its own filter.
            this.RigheMovimentoAnaliticoLavEstCosto_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoLavEstCosto_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstCosto_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoLavEstCosto_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoLavEstCosto_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoLavEstCosto_Sottocommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstRicavo_CentroDiCostoCommessa.ViewName = "Commesse";
            this.RigheMovimentoAnaliticoLavEstRicavo_CentroDiCostoCommessa.BrowserFilter = this.RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstRicavo_CentroDiCostoCommessa.IsReadOnly = true;
            this.RigheMovimentoAnaliticoLavEstRicavo_SottocentroSottocommessa.ViewName = "SottoCommesse";
            this.RigheMovimentoAnaliticoLavEstRicavo_SottocentroSottocommessa.BrowserFilter = this.RigheMovimentoAnaliticoLavEstRicavo_Sottocommessa_BrowserFilter;
            
            // The linked progress-report column gets a callback that runs before its item opens,
            // instead of a view and filter. It also has modal validation turned off and is pointed
            // at a named item.
            this.RigheMovimentoAnalitico_SALCollegato.BeforeOpen = this.RigheMovimentoAnalitico_SALCollegato_BeforeOpen;
            this.RigheMovimentoAnalitico_SALCollegato.ModalValidation = false;
            this.RigheMovimentoAnalitico_SALCollegato.ItemName = "PreventiviSelezioneSAL";
            // The header has separate cost and revenue causal fields. They open the same view but
            // use different filter methods, so each offers its own subset of causals.
            this.CodCausaleCosto.ViewName = "CausaliAnaMovCommesse";
            this.CodCausaleCosto.BrowserFilter = this.CodCausaleCosto_BrowserFilter;
            this.CodCausaleRicavo.ViewName = "CausaliAnaMovCommesse";
            this.CodCausaleRicavo.BrowserFilter = this.CodCausaleRicavo_BrowserFilter;
            // Eight grids have a company-name column. All eight share the cost variant of the name
            // filter, whatever grid they belong to.
            this.RigheMovimentoAnaliticoMaterialiCosto_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheMovimentoAnaliticoMaterialiCosto_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRicavo_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheMovimentoAnaliticoMaterialiRicavo_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheMovimentoAnaliticoMaterialiRilevatiCosto_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            // The external-processing grids look up names in a different view from the materials
            // and services grids, which use the supplier view.
            this.RigheMovimentoAnaliticoLavEstCosto_RagioneSociale.ViewName = "AnagraficaTerzisti";
            this.RigheMovimentoAnaliticoLavEstCosto_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            this.RigheMovimentoAnaliticoLavEstRicavo_RagioneSociale.ViewName = "AnagraficaTerzisti";
            this.RigheMovimentoAnaliticoLavEstRicavo_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            // The services cost and revenue grids also look up names in the supplier view.
            this.RigheMovimentoAnaliticoServiziCosto_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheMovimentoAnaliticoServiziCosto_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;
            this.RigheMovimentoAnaliticoServiziRicavo_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheMovimentoAnaliticoServiziRicavo_RagioneSociale.BrowserFilter = this.RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter;

            // The in-house and external labour cost grids each get their own after-delete
            // callback. The other cost grids get none in this method.
            this.RigheMovimentoAnaliticoManodopera.AfterDelete = this.RigheMovimentoAnaliticoManodopera_AfterDelete;
            this.RigheMovimentoAnaliticoManodoperaEsterna.AfterDelete = this.RigheMovimentoAnaliticoManodoperaEsterna_AfterDelete;
            // The eight revenue grids share one after-delete callback, so anything it does after a
            // row is removed happens the same way on each of them.
            this.RigheMovimentoAnaliticoGenericoRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoManodoperaRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoManodoperaEsternaRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoMaterialiRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoServiziRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoLavIntRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            this.RigheMovimentoAnaliticoLavEstRicavo.AfterDelete = this.RigheMovimentoAnaliticoRicavo_AfterDelete;
            
            // The hourly-regime field is given only a view name. No filter is assigned here, so
            // its lookup offers whatever that view returns.
            this.PersonaleRegimeOrario.ViewName = "RegimeOrario";
        }
    }
}
