/*
 * Builds the behaviour of a production progress control screen. OnInit sets up lookup fields and a
 * set of master/detail list views, and creates the server command that every later server read
 * uses. After each data load, the revision columns are shown or hidden, read-only states are
 * recomputed and the three status filters are switched on. User actions and row selections open
 * order cards, wizards or the article dashboard through ClientCommand, and they are enabled only
 * when the matching grid has a suitable selection. Detail drill-downs first ask the production
 * business layer whether the order head or row is handled by details or variants; they then either
 * set a cancel message or load a DettagliMovimentazione entity. The IC, OPI and MPS flags are kept
 * mutually exclusive, and AbilitaControlli derives field editability from them.
 */
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using Pellarex.ProduzioneAvanzata;
using System;
using Pellarex.Common;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Apart from mServerCommand and the control descriptors, the class holds no state of its own;
    /// every filter value and flag is read from or written to the typed Entity.
    /// </summary>
    public class ControlloAvanzamentoProduzioneManager : UIManagerBase
    {
        #region members

        /// <summary>
        /// Created in OnInit and null until then. Every server call in this class goes through it:
        /// ExecuteAction for Refresh, GetEntity for wizards and details, and the AlbeTor handle
        /// passed to the AlbeTorProduzione and AlbeTorDistintaBase helpers.
        /// </summary>
        protected DataViewCommand mServerCommand;

        #endregion members

        #region constructors

        public ControlloAvanzamentoProduzioneManager() : base() { }
        #endregion constructors


        #region properties
        /// <summary>
        /// Hides the base Entity with a typed view over mEntity. The direct cast returns null when
        /// mEntity is null and throws when mEntity holds another type.
        /// </summary>
        public new ControlloAvanzamentoProduzioneEntity Entity
        {
            get { return (ControlloAvanzamentoProduzioneEntity)mEntity; }
        }

        //anagrafiche
        public ControlDescriptor Filtri { get; protected set; }
        /// <summary>
        /// Customer lookup over AnagraficaClienti. AbilitaControlli makes it read-only while
        /// Entity.OPI or Entity.MPS is set.
        /// </summary>
        public CodeControlDescriptor Cliente { get; protected set; }
        /// <summary>
        /// Sub-order lookup. When Entity.Commessa is not blank, its browser is narrowed by
        /// Sottocommessa_BrowserFilter to that order.
        /// </summary>
        public CodeControlDescriptor Sottocommessa { get; protected set; }

        //testata ordini
        public ListViewControlDescriptor ElencoOrdini { get; protected set; }
        /// <summary>
        /// Master grids such as this one hold TestaOrdiniProduzione heads, and their Slave partners
        /// hold row types, as the casts in OnAllowAction and OnAction show. The action names carry
        /// a suffix naming the grid whose selection they use.
        /// </summary>
        public ListViewControlDescriptor PrelievoMateriali { get; protected set; }
        public ListViewControlDescriptor PrelievoMaterialiSlave { get; protected set; }
        /// <summary>
        /// Holds RigaTesteMovimentiMagazzino items; selecting one opens the MovimentiMagazzino card
        /// for its IdMovMag.
        /// </summary>
        public ListViewControlDescriptor PrelievoMateriali_MovimentiMagazzino_Slave { get; protected set; }
        public ListViewControlDescriptor AvanzamentoFasi { get; protected set; }
        public ListViewControlDescriptor AvanzamentoFasiSlave { get; protected set; }
        public ListViewControlDescriptor Versamento { get; protected set; }
        public ListViewControlDescriptor VersamentoSlave { get; protected set; }
        public ListViewControlDescriptor Versamento_MovimentiMagazzino_Slave { get; protected set; }
        public ListViewControlDescriptor MaterialiMancanti { get; protected set; }
        public ListViewControlDescriptor MaterialiMancantiSlave { get; protected set; }
        /// <summary>
        /// The ReadyToMadeSlave rows are RigaMateriali, and CMCruscottoArticoliReadyToMade is
        /// enabled only for a row whose TipoFiglio is 2 or 3.
        /// </summary>
        public ListViewControlDescriptor ReadyToMade { get; protected set; }
        public ListViewControlDescriptor ReadyToMadeSlave { get; protected set; }
        /// <summary>
        /// Its selection opens the OrdineLavorazione card through OrdineTerzista_IdDocumento
        /// instead of the production order card.
        /// </summary>
        public ListViewControlDescriptor OrdiniTerzista { get; protected set; }
        public ListViewControlDescriptor OrdiniTerzistaSlave { get; protected set; }
        /// <summary>
        /// Its selection opens the OrdiniFornitore card through OrdineFornitore_IdDocumento.
        /// </summary>
        public ListViewControlDescriptor OrdiniFornitore { get; protected set; }
        public ListViewControlDescriptor OrdiniFornitoreSlave { get; protected set; }

        //ordini di produzione virtuali
        public CodeControlDescriptor ProdottoFinito { get; protected set; }
        /// <summary>
        /// Revision lookup for the finished product. It is editable only after OnDataChanged finds
        /// a valid revision for ProdottoFinito, and it is locked again after every data load.
        /// </summary>
        public CodeControlDescriptor IdRevisioneProdottoFinito { get; protected set; }

        /// <summary>
        /// Business line lookup over UnitaBusiness. It is editable only while Entity.IC is true.
        /// </summary>
        public CodeControlDescriptor CodLineaBusinnes { get; protected set; }
        #endregion properties

        #region override
        /// <summary>
        /// base.OnInit runs first. Every descriptor property is dereferenced right after it, so
        /// they must all be assigned by then or this method throws NullReferenceException.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Must be created before any handler below can run, because the detail, wizard and
            // DataChanged paths all call it.
            this.mServerCommand = CreateCommand<DataViewCommand>();
            this.Cliente.ViewName = "AnagraficaClienti";
            this.Sottocommessa.ViewName = "SottoCommesse";
            this.Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            // Master grids wired to TesteOrdini_UserSelect open the production order card for the
            // selected head while keeping the list window open.
            this.ElencoOrdini.AllowFilterBar = true;
            this.ElencoOrdini.UserSelect = this.TesteOrdini_UserSelect;
            this.PrelievoMateriali.AllowFilterBar = true;
            this.PrelievoMateriali.UserSelect = this.TesteOrdini_UserSelect;
            // DetailItemName names the detail view to open, and OnDetailGetEntity fills in its
            // input entity or a cancel message before the detail is shown.
            this.PrelievoMateriali.DetailItemName = "DettagliMovimentazione";
            this.PrelievoMateriali.OnDetailGetEntity = this.PrelievoMateriali_OnDetailGetEntity;

            this.PrelievoMaterialiSlave.AllowFilterBar = true;
            this.PrelievoMaterialiSlave.DetailItemName = "DettagliMovimentazione";
            this.PrelievoMaterialiSlave.OnDetailGetEntity = this.PrelievoMaterialiSlave_OnDetailGetEntity;

            this.PrelievoMateriali_MovimentiMagazzino_Slave.AllowFilterBar = true;
            this.PrelievoMateriali_MovimentiMagazzino_Slave.UserSelect = this.PrelievoMateriali_MovimentiMagazzino_Slave_UserSelect;

            this.AvanzamentoFasi.AllowFilterBar = true;
            this.AvanzamentoFasi.UserSelect = this.TesteOrdini_UserSelect;
            // This slave opens a ControlloAvanzamentoFasi detail instead of
            // DettagliMovimentazione; AvanzamentoFasiSlave_OnDetailGetEntity supplies the entity.
            this.AvanzamentoFasiSlave.DetailItemName = "ControlloAvanzamentoFasi";
            this.AvanzamentoFasiSlave.AllowFilterBar = true;
            this.AvanzamentoFasiSlave.OnDetailGetEntity = this.AvanzamentoFasiSlave_OnDetailGetEntity;

            this.Versamento.AllowFilterBar = true;
            this.Versamento.UserSelect = this.TesteOrdini_UserSelect;
            this.Versamento.DetailItemName = "DettagliMovimentazione";
            this.Versamento.OnDetailGetEntity = this.Versamento_OnDetailGetEntity;

            this.VersamentoSlave.AllowFilterBar = true;
            this.VersamentoSlave.DetailItemName = "DettagliMovimentazione";
            this.VersamentoSlave.OnDetailGetEntity = this.VersamentoSlave_OnDetailGetEntity;

            this.Versamento_MovimentiMagazzino_Slave.AllowFilterBar = true;
            this.Versamento_MovimentiMagazzino_Slave.UserSelect = this.Versamento_MovimentiMagazzino_Slave_UserSelect;

            // The MaterialiMancanti and ReadyToMade slaves get a filter bar but no selection or
            // detail hooks; their rows are used only by the CMCruscottoArticoli actions.
            this.MaterialiMancanti.AllowFilterBar = true;
            this.MaterialiMancanti.UserSelect = this.TesteOrdini_UserSelect;
            this.MaterialiMancantiSlave.AllowFilterBar = true;
            this.ReadyToMade.AllowFilterBar = true;
            this.ReadyToMade.UserSelect = this.TesteOrdini_UserSelect;
            this.ReadyToMadeSlave.AllowFilterBar = true;

            // The subcontractor and supplier masters have their own select handlers, because their
            // heads are different types with their own document id properties.
            this.OrdiniTerzista.AllowFilterBar = true;
            this.OrdiniTerzista.UserSelect = this.OrdiniTerzista_UserSelect;
            this.OrdiniTerzistaSlave.AllowFilterBar = true;

            this.OrdiniFornitore.AllowFilterBar = true;
            this.OrdiniFornitore.UserSelect = this.OrdiniFornitore_UserSelect;
            this.OrdiniFornitoreSlave.AllowFilterBar = true;

            this.ProdottoFinito.ViewName = "AnagraficaArticoli";
            // The finished product browser is restricted by ProdottoFinito_BrowserFilter to
            // production finished articles, and optionally to those still valid.
            this.ProdottoFinito.BrowserFilter = ProdottoFinito_BrowserFilter;

            this.IdRevisioneProdottoFinito.ViewName = "RevisioneDistintaBase";
            // The revision browser lists only the bill of materials whose CodDistinta equals the
            // chosen ProdottoFinito.
            this.IdRevisioneProdottoFinito.BrowserFilter = IdRevisioneDistintaBase_BrowserFilter;
            this.CodLineaBusinnes.ViewName = "UnitaBusiness";        
            // Starts read-only; AbilitaControlli recomputes it after each load and whenever IC,
            // OPI or MPS change.
            this.CodLineaBusinnes.IsReadOnly = true;    
        }
        /// <summary>
        /// After the base load, this adjusts the grids and controls to the loaded entity. The three
        /// status flags are set to true on every load, so any values loaded for Aperti,
        /// ParzialmenteAperti and Chiusi are overwritten.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Must run after base.OnDataLoaded, because it reads Entity.GestioneRevisioni from the
            // freshly loaded entity.
            this.VisualizzaColonneRevisione();
            this.AbilitaControlli();
            this.Entity.Aperti = true;
            this.Entity.ParzialmenteAperti = true;
            this.Entity.Chiusi = true;

            // The field stays locked even when ProdottoFinito already holds a value; it unlocks
            // only when a ProdottoFinito change triggers OnDataChanged and a valid revision is
            // found.
            this.IdRevisioneProdottoFinito.IsReadOnly = true;
        }

        /// <summary>
        /// Enables or disables each menu action from the current selection of the grid named by the
        /// action's suffix. CMPrelievoMateriale* needs a selected head with PrelievoWIP true.
        /// CMAvanzamentoMultiploFasi* and CMVersamentoProdottoFinito* need only a selected head.
        /// CMCruscottoArticoli* needs a slave row of a qualifying TipoFiglio. Any other action is
        /// decided by the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            var testaOrdineProduzioneCurrentItem = this.ElencoOrdini.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_PrelievoMateriali = this.PrelievoMateriali.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_AvanzamentoFasi = this.AvanzamentoFasi.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_Versamento = this.Versamento.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_MaterialiMancanti = this.MaterialiMancanti.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_ReadyToMade = this.ReadyToMade.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_OrdiniTerzista = this.OrdiniTerzista.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_OrdiniFornitore = this.OrdiniFornitore.CurrentItem as TestaOrdiniProduzione;

            // The `as` casts yield null when nothing is selected or the item is another type, so
            // every check below starts with a null test.
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_AvanzamentoFasi = this.AvanzamentoFasiSlave.CurrentItem as RigaAvanzamentoFasi;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_MaterialiMancanti = this.MaterialiMancantiSlave.CurrentItem as RigaMateriali;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_ReadyToMade = this.ReadyToMadeSlave.CurrentItem as RigaMateriali;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista = this.OrdiniTerzistaSlave.CurrentItem as RigaOrdiniTerzisti;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore = this.OrdiniFornitoreSlave.CurrentItem as RigaOrdiniFornitore;

            switch (action)
            {
                // Example: a selected ElencoOrdini head with PrelievoWIP false disables
                // CMPrelievoMateriale but leaves CMAvanzamentoMultiploFasi and
                // CMVersamentoProdottoFinito enabled.
                case "CMPrelievoMateriale":
                    return testaOrdineProduzioneCurrentItem != null && testaOrdineProduzioneCurrentItem.PrelievoWIP;
                case "CMAvanzamentoMultiploFasi":
                case "CMVersamentoProdottoFinito":
                    return testaOrdineProduzioneCurrentItem != null;
                case "CMPrelievoMateriale_Prelievo":
                    return testaOrdineProduzioneCurrentItem_PrelievoMateriali != null && testaOrdineProduzioneCurrentItem_PrelievoMateriali.PrelievoWIP;
                case "CMAvanzamentoMultiploFasi_Prelievo":
                case "CMVersamentoProdottoFinito_Prelievo":
                    return testaOrdineProduzioneCurrentItem_PrelievoMateriali != null;
                case "CMPrelievoMateriale_AvanzamentoFasi":
                    return testaOrdineProduzioneCurrentItem_AvanzamentoFasi != null && testaOrdineProduzioneCurrentItem_AvanzamentoFasi.PrelievoWIP;
                case "CMAvanzamentoMultiploFasi_AvanzamentoFasi":
                case "CMVersamentoProdottoFinito_AvanzamentoFasi":
                    return testaOrdineProduzioneCurrentItem_AvanzamentoFasi != null;
                case "CMPrelievoMateriale_Versamento":
                    return testaOrdineProduzioneCurrentItem_Versamento != null && testaOrdineProduzioneCurrentItem_Versamento.PrelievoWIP;
                case "CMAvanzamentoMultiploFasi_Versamento":
                case "CMVersamentoProdottoFinito_Versamento":
                    return testaOrdineProduzioneCurrentItem_Versamento != null;
                case "CMPrelievoMateriale_MaterialiMancanti":
                    return testaOrdineProduzioneCurrentItem_MaterialiMancanti != null && testaOrdineProduzioneCurrentItem_MaterialiMancanti.PrelievoWIP;
                case "CMAvanzamentoMultiploFasi_MaterialiMancanti":
                case "CMVersamentoProdottoFinito_MaterialiMancanti":
                    return testaOrdineProduzioneCurrentItem_MaterialiMancanti != null;
                case "CMPrelievoMateriale_ReadyToMade":
                    return testaOrdineProduzioneCurrentItem_ReadyToMade != null && testaOrdineProduzioneCurrentItem_ReadyToMade.PrelievoWIP;
                case "CMAvanzamentoMultiploFasi_ReadyToMade":
                case "CMVersamentoProdottoFinito_ReadyToMade":
                    return testaOrdineProduzioneCurrentItem_ReadyToMade != null;
                // The ReadyToMade and MaterialiMancanti rows are tested against the literal values
                // 2 and 3. The subcontractor and supplier rows below are tested against four named
                // TipoFiglio_MorphingRigheMateriali members.
                case "CMCruscottoArticoliReadyToMade":
                    return rigoOrdineProduzioneControlloAvanzamentoCurrentItem_ReadyToMade != null
                        && (rigoOrdineProduzioneControlloAvanzamentoCurrentItem_ReadyToMade.TipoFiglio == 2
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_ReadyToMade.TipoFiglio == 3);
                case "CMCruscottoArticoliMaterialiMancanti":
                    return rigoOrdineProduzioneControlloAvanzamentoCurrentItem_MaterialiMancanti != null
                        && (rigoOrdineProduzioneControlloAvanzamentoCurrentItem_MaterialiMancanti.TipoFiglio == 2
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_MaterialiMancanti.TipoFiglio == 3);
                // A row with any TipoFiglio other than the four listed members, or no selected
                // row, disables the dashboard action for the subcontractor grid.
                case "CMCruscottoArticoliOrdiniTerzista":
                    return rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista != null 
                        && (rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigli
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigliMistiAObico
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigliMistiEObico
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigliRifRigheUtilizzo);
                case "CMCruscottoArticoliOrdiniFornitore":
                    return rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore != null 
                        && (rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigli
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigliMistiAObico
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigliMistiEObico
                        || rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore.TipoFiglio == (int)TipoFiglio_MorphingRigheMateriali.DistintaFigliRifRigheUtilizzo);
                default:
                    return base.OnAllowAction(action);
            }
        }
       
        /// <summary>
        /// Pre-check for ExportProject. While Entity.TesteOrdiniProduzione is null, the export is
        /// stopped with a Warning asking for an update first. A non-null list, even an empty one,
        /// passes on to the base check, as do all other actions.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if(action == "ExportProject")
            {
                if(Entity.TesteOrdiniProduzione == null)
                {
                    return new MessageList
                    {
                        new MessageItem("Occorre effettuare un aggiornamento prima di procedere con l'esportazione degli Ordini di Produzione.", -1, MessageType.Warning)
                    };
                }

                return base.OnBeforeAction(action);
            }

            return base.OnBeforeAction(action);
        }
        /// <summary>
        /// Carries out the action chosen by the user, using the current item of the grid named by
        /// the action. PrelievoMateriale, AvanzamentoMultiploFasi and VersamentoProdottoFinito
        /// dereference the head without a null check, so those actions require a selected head,
        /// which is what OnAllowAction tests.
        /// </summary>
        protected override void OnAction(string action)
        {
            var testaOrdineProduzioneCurrentItem = this.ElencoOrdini.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_PrelievoMateriali = this.PrelievoMateriali.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_AvanzamentoFasi = this.AvanzamentoFasi.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_Versamento = this.Versamento.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_MaterialiMancanti = this.MaterialiMancanti.CurrentItem as TestaOrdiniProduzione;
            var testaOrdineProduzioneCurrentItem_ReadyToMade = this.ReadyToMade.CurrentItem as TestaOrdiniProduzione;
            // The subcontractor and supplier heads are cast to their own types here. Only
            // VisualizzaOPI receives them, and it skips a null head.
            var testaOrdineProduzioneCurrentItem_OrdiniTerzista = this.OrdiniTerzista.CurrentItem as TestaOrdiniTerzisti;
            var testaOrdineProduzioneCurrentItem_OrdiniFornitore = this.OrdiniFornitore.CurrentItem as TestaOrdiniFornitore;

            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem__MaterialiMancanti = this.MaterialiMancantiSlave.CurrentItem as RigaMateriali;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_ReadyToMade = this.ReadyToMadeSlave.CurrentItem as RigaMateriali;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista = this.OrdiniTerzistaSlave.CurrentItem as RigaOrdiniTerzisti;
            var rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore = this.OrdiniFornitoreSlave.CurrentItem as RigaOrdiniFornitore;

            switch (action)
            {
                // Refresh is delegated entirely to the server command, which is given the whole
                // Entity with its current filters.
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;

                // Every CMVisualizzaOrdine* case opens the production order card for the head of
                // its grid. CMVisualizzaOrdineVERSMAG uses the ElencoOrdini head, and a null head
                // opens nothing.
                case "CMVisualizzaOrdineOPI":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem);
                    break;
                case "CMVisualizzaOrdinePREL":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_PrelievoMateriali);
                    break;
                case "CMVisualizzaOrdineFASI":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_AvanzamentoFasi);
                    break;
                case "CMVisualizzaOrdineVERS":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_Versamento);
                    break;
                case "CMVisualizzaOrdineMANC":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_MaterialiMancanti);
                    break;
                case "CMVisualizzaOrdineREADY":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_ReadyToMade);
                    break;
                case "CMVisualizzaOrdineVERSMAG":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem);
                    break;
                case "CMVisualizzaOrdineProduzioneFromOrdiniTerzista":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_OrdiniTerzista);
                    break;
                case "CMVisualizzaOrdineProduzioneFromOrdiniFornitore":
                    VisualizzaOPI(testaOrdineProduzioneCurrentItem_OrdiniFornitore);
                    break;
                // Every dashboard case passes the slave row to the RigaMateriali overload of
                // VisualizzaCruscottoArticoli, which does nothing for a null row.
                case "CMCruscottoArticoliReadyToMade":
                    this.VisualizzaCruscottoArticoli(rigoOrdineProduzioneControlloAvanzamentoCurrentItem_ReadyToMade);
                    break;
                case "CMCruscottoArticoliMaterialiMancanti":
                    this.VisualizzaCruscottoArticoli(rigoOrdineProduzioneControlloAvanzamentoCurrentItem__MaterialiMancanti);
                    break;
                case "CMCruscottoArticoliOrdiniTerzista":
                    this.VisualizzaCruscottoArticoli(rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniTerzista);
                    break;
                case "CMCruscottoArticoliOrdiniFornitore":
                    this.VisualizzaCruscottoArticoli(rigoOrdineProduzioneControlloAvanzamentoCurrentItem_OrdiniFornitore);
                    break;

                //prelievo materiali
                case "CMPrelievoMateriale":
                    // Each CMPrelievoMateriale* case opens the PrelievoMateriali wizard, narrowed
                    // to the head selected in its grid.
                    PrelievoMateriale(testaOrdineProduzioneCurrentItem);
                    break;
                case "CMPrelievoMateriale_Prelievo":
                    PrelievoMateriale(testaOrdineProduzioneCurrentItem_PrelievoMateriali);
                    break;
                case "CMPrelievoMateriale_AvanzamentoFasi":
                    PrelievoMateriale(testaOrdineProduzioneCurrentItem_AvanzamentoFasi);
                    break;
                case "CMPrelievoMateriale_Versamento":
                    PrelievoMateriale(testaOrdineProduzioneCurrentItem_Versamento);
                    break;
                case "CMPrelievoMateriale_MaterialiMancanti":
                    PrelievoMateriale(testaOrdineProduzioneCurrentItem_MaterialiMancanti);
                    break;
                case "CMPrelievoMateriale_ReadyToMade":
                    PrelievoMateriale(testaOrdineProduzioneCurrentItem_ReadyToMade);
                    break;

                //avanzamento multiplo
                case "CMAvanzamentoMultiploFasi":
                    // Each CMAvanzamentoMultiploFasi* case opens the AvanzamentoMultiploFasi
                    // wizard, narrowed to the head selected in its grid.
                    AvanzamentoMultiploFasi(testaOrdineProduzioneCurrentItem);
                    break;
                case "CMAvanzamentoMultiploFasi_Prelievo":
                    AvanzamentoMultiploFasi(testaOrdineProduzioneCurrentItem_PrelievoMateriali);
                    break;
                case "CMAvanzamentoMultiploFasi_AvanzamentoFasi":
                    AvanzamentoMultiploFasi(testaOrdineProduzioneCurrentItem_AvanzamentoFasi);
                    break;
                case "CMAvanzamentoMultiploFasi_Versamento":
                    AvanzamentoMultiploFasi(testaOrdineProduzioneCurrentItem_Versamento);
                    break;
                case "CMAvanzamentoMultiploFasi_MaterialiMancanti":
                    AvanzamentoMultiploFasi(testaOrdineProduzioneCurrentItem_MaterialiMancanti);
                    break;
                case "CMAvanzamentoMultiploFasi_ReadyToMade":
                    AvanzamentoMultiploFasi(testaOrdineProduzioneCurrentItem_ReadyToMade);
                    break;

                //versamento PF
                case "CMVersamentoProdottoFinito":
                    // Each CMVersamentoProdottoFinito* case opens the VersamentoProdottiFiniti
                    // wizard, narrowed to the head selected in its grid.
                    VersamentoProdottoFinito(testaOrdineProduzioneCurrentItem);
                    break;
                case "CMVersamentoProdottoFinito_Prelievo":
                    VersamentoProdottoFinito(testaOrdineProduzioneCurrentItem_PrelievoMateriali);
                    break;
                case "CMVersamentoProdottoFinito_AvanzamentoFasi":
                    VersamentoProdottoFinito(testaOrdineProduzioneCurrentItem_AvanzamentoFasi);
                    break;
                case "CMVersamentoProdottoFinito_Versamento":
                    VersamentoProdottoFinito(testaOrdineProduzioneCurrentItem_Versamento);
                    break;
                case "CMVersamentoProdottoFinito_MaterialiMancanti":
                    VersamentoProdottoFinito(testaOrdineProduzioneCurrentItem_MaterialiMancanti);
                    break;
                case "CMVersamentoProdottoFinito_ReadyToMade":
                    VersamentoProdottoFinito(testaOrdineProduzioneCurrentItem_ReadyToMade);
                    break;
                // Unknown actions are ignored here; their handling is left to the base pipeline.
                default:
                    break;
            }
        }

        /// <summary>
        /// A null currentItem opens nothing.
        /// </summary>
        private void VisualizzaOPI(TestaOrdiniProduzione currentItem)
        {
            if (currentItem != null)
                this.ClientCommand.ShowCard("OrdineProduzione", currentItem.IdDocumento);
        }

        /// <summary>
        /// Reacts to field edits after the base handling. A ProdottoFinito change recomputes the
        /// revision and the lock on its field, and each of IC, OPI and MPS clears the other two
        /// when it is turned on.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "ProdottoFinito":

                    // Three outcomes. A blank product gives revision 0 and a locked field. A
                    // product with a valid revision result takes its IdRevisione and an editable
                    // field. A product without a valid result gets revision 1 and a locked field.
                    if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinito))
                    {
                        var info = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.mServerCommand.AlbeTor, Entity.ProdottoFinito);
                        if(info.IsValid)
                        {
                            Entity.IdRevisioneDistinta = info.IdRevisione;
                            IdRevisioneProdottoFinito.IsReadOnly = false;
                        }
                        else
                        {
                            Entity.IdRevisioneDistinta = 1;
                            IdRevisioneProdottoFinito.IsReadOnly = true;
                        }
                    }
                    else
                    {
                        Entity.IdRevisioneDistinta = 0;
                        IdRevisioneProdottoFinito.IsReadOnly = true;
                    }

                    break;
                // Example: with IC true, setting OPI to true clears IC and MPS. Setting any flag
                // to false leaves the others unchanged, so all three may end up false.
                case "IC":
                    if(Entity.IC)
                    {
                        Entity.MPS = false;
                        Entity.OPI = false;
                    }

                    // Called on every flag change, including when a flag is cleared, so the
                    // read-only states of CodLineaBusinnes, Filtri and Cliente always follow the
                    // current flags.
                    this.AbilitaControlli();
                    break;
                case "OPI":
                    if (Entity.OPI)
                    {
                        Entity.IC = false;
                        Entity.MPS = false;
                    }

                    this.AbilitaControlli();
                    break;
                case "MPS":
                    if (Entity.MPS)
                    {
                        Entity.IC = false;
                        Entity.OPI = false;
                    }

                    this.AbilitaControlli();
                    break;

                default:
                    break;
            }

             
        }

        /// <summary>
        /// Reads the head from the grid's own CurrentItem, not from arg. With no head selected, arg
        /// is left untouched.
        /// </summary>
        private void PrelievoMateriali_OnDetailGetEntity(OpenDetailArg arg)
        {
            TestaOrdiniProduzione testa = null;
            testa = this.PrelievoMateriali.CurrentItem as TestaOrdiniProduzione;
            if (testa != null)
            {
                LeggiDettagli(arg, testa);
            }
        }
        private void Versamento_OnDetailGetEntity(OpenDetailArg arg)
        {
            TestaOrdiniProduzione testa = null;
            testa = this.Versamento.CurrentItem as TestaOrdiniProduzione;
            if (testa != null)
            {

                LeggiDettagli(arg, testa);
            }
        }
        /// <summary>
        /// Asks AlbeTorProduzione for the head's result by IdDocumento. An invalid result leaves
        /// arg untouched. Otherwise the head check either sets a cancel message or allows the
        /// DettagliMovimentazione entity to be loaded from the server, with the variant category
        /// codes passed as the client parameter.
        /// </summary>
        private void LeggiDettagli(OpenDetailArg arg, TestaOrdiniProduzione testa)
        {
            // Richiamo la business per verificare se il dettaglio deve essere aperto
            TestaOrdineControlloAvanzamentoProduzioneResult result =
                 AlbeTorProduzione.GetTestaOrdineControlloAvanzamentoProduzioneResult(mServerCommand.AlbeTor, testa.IdDocumento);

            if (result.IsValid)
            {
                // A non-null message cancels the detail opening. The check returns null when the
                // head is handled by details, locations or variants, or when the head is null.
                arg.CancelMessage = GetMessaggioAbilitazioneDettagli(result.TestaDocumento);

                if (arg.CancelMessage == null)
                {
                    // Creo il parametro per leggere il dettaglio
                    ParametriDettagli param = Entity.GeneraParametriDettagli(result.TestaDocumento, result.DettagliMovimentazione);

                    // visualizzo il dettaglio, leggendo i dati dal server
                    DettagliMovimentazioneModalEntity dettagli = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", param);

                    // The loaded entity becomes the detail's input, and CodiciCategorieVarianti
                    // goes along as ClientParam for the client side.
                    arg.InputEntity = dettagli;
                    arg.ClientParam = dettagli.CodiciCategorieVarianti;
                }
            }
        }

        /// <summary>
        /// Row-level counterpart of PrelievoMateriali_OnDetailGetEntity. It tags the request as
        /// TipoAvanzamento.Prelievo so the business layer reads the pick side of the row.
        /// </summary>
        private void PrelievoMaterialiSlave_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaMateriali riga = null;
            riga = this.PrelievoMaterialiSlave.CurrentItem as RigaMateriali;
            if (riga != null)
            {
                LeggiDettagliRiga(arg, riga, TipoAvanzamento.Prelievo);
            }
        }

        /// <summary>
        /// Same as the pick detail, but tagged TipoAvanzamento.Versamento for the deposit side of
        /// the row.
        /// </summary>
        private void VersamentoSlave_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaMateriali riga = null;
            riga = this.VersamentoSlave.CurrentItem as RigaMateriali;
            if (riga != null)
            {

                LeggiDettagliRiga(arg, riga, TipoAvanzamento.Versamento);
            }
        }
        /// <summary>
        /// Like LeggiDettagli, but the business result is keyed by IdDocumento, IdRiga and the
        /// movement type. GeneraParametriDettagliRiga receives the whole result together with that
        /// type, and the row check decides whether the detail may open.
        /// </summary>
        private void LeggiDettagliRiga(OpenDetailArg arg, RigaMateriali riga, TipoAvanzamento tipoAvanzamento)
        {
            // Richiamo la business per verificare se il dettaglio deve essere aperto
            RigaOrdineControlloAvanzamentoProduzioneResult result =
                 AlbeTorProduzione.GetRigaOrdineControlloAvanzamentoProduzioneResult(mServerCommand.AlbeTor, riga.IdDocumento, riga.IdRiga, tipoAvanzamento);

            if (result.IsValid)
            {
                arg.CancelMessage = GetMessaggioAbilitazioneDettagliRiga(result.RigaDocumento);

                if (arg.CancelMessage == null)
                {
                    // Creo il parametro per leggere il dettaglio
                    ParametriDettagli param = Entity.GeneraParametriDettagliRiga(result, tipoAvanzamento);

                    // visualizzo il dettaglio, leggendo i dati dal server

                    DettagliMovimentazioneModalEntity dettagli = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", param);

                    arg.InputEntity = dettagli;
                    arg.ClientParam = dettagli.CodiciCategorieVarianti;
                }
            }
        }



        /// <summary>
        /// CloseWindow false keeps the list open while the production order card opens. A selected
        /// item that is not a TestaOrdiniProduzione leaves arg unchanged.
        /// </summary>
        private void TesteOrdini_UserSelect(UserSelectArg arg)
        {

            var currentItem = arg.CurrentItem as TestaOrdiniProduzione;
            if (currentItem != null)
            {
                arg.CloseWindow = false;
                this.ClientCommand.ShowCard("OrdineProduzione", currentItem.IdDocumento);
            }
        }
        /// <summary>
        /// Opens the work order card by OrdineTerzista_IdDocumento and keeps the list open; items
        /// of another type are ignored.
        /// </summary>
        private void OrdiniTerzista_UserSelect(UserSelectArg arg)
        {

            var currentItem = arg.CurrentItem as TestaOrdiniTerzisti;
            if (currentItem != null)
            {
                arg.CloseWindow = false;
                this.ClientCommand.ShowCard("OrdineLavorazione", currentItem.OrdineTerzista_IdDocumento);
            }
        }
        /// <summary>
        /// Opens the supplier order card by OrdineFornitore_IdDocumento and keeps the list open;
        /// items of another type are ignored.
        /// </summary>
        private void OrdiniFornitore_UserSelect(UserSelectArg arg)
        {

            var currentItem = arg.CurrentItem as TestaOrdiniFornitore;
            if (currentItem != null)
            {
                arg.CloseWindow = false;
                this.ClientCommand.ShowCard("OrdiniFornitore", currentItem.OrdineFornitore_IdDocumento);
            }
        }

        /// <summary>
        /// Uses the row passed in arg. A null row yields no cancel message, and
        /// VisualizzaAvanzamentoFasi then returns a new, empty entity. A row whose QuantitaLavorata
        /// is 0 is refused with a message.
        /// </summary>
        private void AvanzamentoFasiSlave_OnDetailGetEntity(OpenDetailArg arg)
        {
            var currentItem = arg.CurrentItem as RigaAvanzamentoFasi;

            arg.CancelMessage = this.GetMessaggioAbilitazioneDettagli(currentItem);
            if (arg.CancelMessage == null)
            {
                arg.InputEntity = this.VisualizzaAvanzamentoFasi(currentItem);
            }
        }

        /// <summary>
        /// Opens the warehouse movement card for the selected movement and keeps the list open.
        /// </summary>
        private void PrelievoMateriali_MovimentiMagazzino_Slave_UserSelect(UserSelectArg arg)
        {
            var currentItem = arg.CurrentItem as RigaTesteMovimentiMagazzino;
            if (currentItem != null)
            {
                arg.CloseWindow = false;
                this.ClientCommand.ShowCard("MovimentiMagazzino", currentItem.IdMovMag);
            }
        }

        /// <summary>
        /// Same behaviour as the pick-side movement grid, but for the deposit grid.
        /// </summary>
        private void Versamento_MovimentiMagazzino_Slave_UserSelect(UserSelectArg arg)
        {
            var currentItem = arg.CurrentItem as RigaTesteMovimentiMagazzino;
            if (currentItem != null)
            {
                arg.CloseWindow = false;
                this.ClientCommand.ShowCard("MovimentiMagazzino", currentItem.IdMovMag);
            }
        }

        /// <summary>
        /// Adds an equality filter on CodCommessa only when Entity.Commessa is not blank; with no
        /// order set, the browser lists every sub-order.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!String.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Always restricts the browser to finished-product articles. With AbilitaDateValidita,
        /// ForceWherePattern combines the named parameters as (DataFineValidita OR
        /// FineValiditaNulla) AND TipoArticoloProduzione. The names in the pattern must match the
        /// first argument of each DataParameter. Example: an article whose FineValidita falls
        /// before DataApplicazione is excluded, while one with a null FineValidita is kept.
        /// </summary>
        private void ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            if(Entity.AbilitaDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione ";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }

            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.ProdottoFinito));
        }

        /// <summary>
        /// Without a ProdottoFinito no filter is added, so the browser shows every bill of
        /// materials revision.
        /// </summary>
        private void IdRevisioneDistintaBase_BrowserFilter(BrowserFilterArg arg)
        {
            if (!String.IsNullOrWhiteSpace(Entity.ProdottoFinito))
            {
                arg.Filters.Add(new DataParameter(nameof(TestaDistintaBase.CodDistinta), nameof(TestaDistintaBase.CodDistinta), "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ProdottoFinito));
            }
        }


        /// <summary>
        /// Refuses the phase detail only when the row exists and its QuantitaLavorata is exactly 0;
        /// a null row or any non-zero quantity returns null, which allows the opening.
        /// </summary>
        protected MessageItem GetMessaggioAbilitazioneDettagli(RigaAvanzamentoFasi rigaAvanzamento)
        {
            if (rigaAvanzamento != null && rigaAvanzamento.QuantitaLavorata == 0)
            {
                return new MessageItem("La fase non è stata lavorata.");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a new, empty entity for a null row. Otherwise it loads ControlloAvanzamentoFasi
        /// from the server, keyed by the row's IdDocumento and IdRiga.
        /// </summary>
        private ControlloAvanzamentoFasiEntity VisualizzaAvanzamentoFasi(RigaAvanzamentoFasi rigaAvanzamento)
        {
            ControlloAvanzamentoFasiEntity controlloAvanzamentoFasiEntit=new ControlloAvanzamentoFasiEntity();
            if (rigaAvanzamento != null)
            {
                ControlloAvanzamentoFasiParamEntity paramEntity = new ControlloAvanzamentoFasiParamEntity();
                paramEntity.IdDocumento = rigaAvanzamento.IdDocumento;
                paramEntity.IdRiga = rigaAvanzamento.IdRiga;
                controlloAvanzamentoFasiEntit = this.mServerCommand.GetEntity<ControlloAvanzamentoFasiEntity>("ControlloAvanzamentoFasi", paramEntity);
            }
            return controlloAvanzamentoFasiEntit;
        }
        /// <summary>
        /// Narrows both ends of the wizard's number and date ranges to the given head's
        /// NumeroDocumento and DataRegistrazione, so the from and to values coincide. The head must
        /// not be null.
        /// </summary>
        private void PrelievoMateriale(TestaOrdiniProduzione testaOrdineProduzione)
        {
            PrelievoMaterialiEntity prelievoMaterialiEntity = this.mServerCommand.GetEntity<PrelievoMaterialiEntity>("PrelievoMateriali");
            prelievoMaterialiEntity.NumeroDocumentoDa = testaOrdineProduzione.NumeroDocumento;
            prelievoMaterialiEntity.NumeroDocumentoA = testaOrdineProduzione.NumeroDocumento;
            prelievoMaterialiEntity.DataRegistrazioneDa = testaOrdineProduzione.DataRegistrazione;
            prelievoMaterialiEntity.DataRegistrazioneA = testaOrdineProduzione.DataRegistrazione;
            this.ClientCommand.ShowWizard("PrelievoMateriali", prelievoMaterialiEntity);
        }

        /// <summary>
        /// Same narrowing as PrelievoMateriale, applied to the AvanzamentoMultiploFasi wizard.
        /// </summary>
        private void AvanzamentoMultiploFasi(TestaOrdiniProduzione testaOrdineProduzione)
        {
            AvanzamentoMultiploFasiEntity avanzamentoMultiploFasi = this.mServerCommand.GetEntity<AvanzamentoMultiploFasiEntity>("AvanzamentoMultiploFasi");
            avanzamentoMultiploFasi.NumeroDocumentoDa = testaOrdineProduzione.NumeroDocumento;
            avanzamentoMultiploFasi.NumeroDocumentoA = testaOrdineProduzione.NumeroDocumento;
            avanzamentoMultiploFasi.DataRegistrazioneDa = testaOrdineProduzione.DataRegistrazione;
            avanzamentoMultiploFasi.DataRegistrazioneA = testaOrdineProduzione.DataRegistrazione;
            this.ClientCommand.ShowWizard("AvanzamentoMultiploFasi", avanzamentoMultiploFasi);
        }

        /// <summary>
        /// Same narrowing as PrelievoMateriale, applied to the VersamentoProdottiFiniti wizard.
        /// </summary>
        private void VersamentoProdottoFinito(TestaOrdiniProduzione testaOrdineProduzione)
        {
            VersamentoProdottiFinitiEntity versamentoProdottiFinitiEntity = this.mServerCommand.GetEntity<VersamentoProdottiFinitiEntity>("VersamentoProdottiFiniti");
            versamentoProdottiFinitiEntity.NumeroDocumentoDa = testaOrdineProduzione.NumeroDocumento;
            versamentoProdottiFinitiEntity.NumeroDocumentoA = testaOrdineProduzione.NumeroDocumento;
            versamentoProdottiFinitiEntity.DataRegistrazioneDa = testaOrdineProduzione.DataRegistrazione;
            versamentoProdottiFinitiEntity.DataRegistrazioneA = testaOrdineProduzione.DataRegistrazione;
            this.ClientCommand.ShowWizard("VersamentoProdottiFiniti", versamentoProdottiFinitiEntity);
        }

        /// <summary>
        /// Refuses the opening only when the head is managed neither by details or locations nor by
        /// variants. Example: GestitoVarianti true with GestitoDettagliOrUbicazioni false returns
        /// null, which allows it. A null head also returns null.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(TestaDocumentoSelezioniVersamentoProdottiFiniti testa)
        {
            if (testa != null)
            {
                if (testa.GestitoDettagliOrUbicazioni == false && testa.GestitoVarianti == false)
                    return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                else
                    return null;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Row counterpart of the head check, with the same rule: a message only when both
        /// GestitoDettagliOrUbicazioni and GestitoVarianti are false, and null for a null row.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagliRiga(RigaDocumentoBase riga)
        {
            if (riga != null)
            {
                if (riga.GestitoDettagliOrUbicazioni == false && riga.GestitoVarianti == false)
                    return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                else
                    return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the row from MaterialiMancantiSlave when the flag is true and from
        /// ReadyToMadeSlave otherwise, then opens MonitorArticoli for its article. It does nothing
        /// when no RigaMateriali is selected.
        /// </summary>
        private void VisualizzaCruscottoArticoli(bool materialiMancanti)
        {
            RigaMateriali currentItem = null;

            if (materialiMancanti)
            {
                currentItem = this.MaterialiMancantiSlave.CurrentItem as RigaMateriali;
            }
            else
            {
                currentItem = this.ReadyToMadeSlave.CurrentItem as RigaMateriali;
            }

            if (currentItem != null)
            {
                CruscottoArticoliParamEntity parameters = new CruscottoArticoliParamEntity();
                parameters.Articolo = currentItem.Articolo;
                parameters.DataCalcolo = UserContext.Current.DataApplicazione;
                CruscottoArticoliEntity entity = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", parameters);
                this.ClientCommand.ShowDataView("MonitorArticoli", entity);
            }
        }

        /// <summary>
        /// Builds the dashboard parameters from the row's Articolo and the current application
        /// date, loads the MonitorArticoli entity through the server command and shows it as a data
        /// view.
        /// </summary>
        private void VisualizzaCruscottoArticoli(RigaMateriali currentItem)
        {
            if (currentItem != null)
            {
                CruscottoArticoliParamEntity parameters = new CruscottoArticoliParamEntity();
                parameters.Articolo = currentItem.Articolo;
                parameters.DataCalcolo = UserContext.Current.DataApplicazione;
                CruscottoArticoliEntity entity = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", parameters);
                this.ClientCommand.ShowDataView("MonitorArticoli", entity);
            }
        }

        /// <summary>
        /// Clears the hidden columns first, so repeated loads do not pile up entries and turning
        /// GestioneRevisioni on shows the columns again. Masters hide IdRevisione and slaves hide
        /// IdRevisioneSemilavorato. AvanzamentoFasiSlave and the subcontractor and supplier grids
        /// are not touched.
        /// </summary>
        private void VisualizzaColonneRevisione()
        {
            this.ElencoOrdini.HiddenColumns.Clear();
            this.PrelievoMateriali.HiddenColumns.Clear();
            this.PrelievoMaterialiSlave.HiddenColumns.Clear();
            this.AvanzamentoFasi.HiddenColumns.Clear();
            this.Versamento.HiddenColumns.Clear();
            this.VersamentoSlave.HiddenColumns.Clear();
            this.MaterialiMancanti.HiddenColumns.Clear();
            this.MaterialiMancantiSlave.HiddenColumns.Clear();
            this.ReadyToMade.HiddenColumns.Clear();
            this.ReadyToMadeSlave.HiddenColumns.Clear();

            if (!Entity.GestioneRevisioni)
            {
                this.ElencoOrdini.HiddenColumns.Add("IdRevisione");
                this.PrelievoMateriali.HiddenColumns.Add("IdRevisione");
                this.PrelievoMaterialiSlave.HiddenColumns.Add("IdRevisioneSemilavorato");
                this.AvanzamentoFasi.HiddenColumns.Add("IdRevisione");
                this.Versamento.HiddenColumns.Add("IdRevisione");
                this.VersamentoSlave.HiddenColumns.Add("IdRevisioneSemilavorato");
                this.MaterialiMancanti.HiddenColumns.Add("IdRevisione");
                this.MaterialiMancantiSlave.HiddenColumns.Add("IdRevisioneSemilavorato");
                this.ReadyToMade.HiddenColumns.Add("IdRevisione");
                this.ReadyToMadeSlave.HiddenColumns.Add("IdRevisioneSemilavorato");
            }
        }

        /// <summary>
        /// CodLineaBusinnes is editable only while IC is set. Filtri ends up editable in both
        /// branches, while Cliente is locked while OPI or MPS is set. Example: MPS true and IC
        /// false gives a locked business line and a locked customer.
        /// </summary>
        private void AbilitaControlli()
        {
            this.CodLineaBusinnes.IsReadOnly = true;
            if (Entity.IC) this.CodLineaBusinnes.IsReadOnly = false;

            if (Entity.OPI || Entity.MPS)
            {
                Filtri.IsReadOnly = false;
                this.Cliente.IsReadOnly = true;
            }
            else
            {
                Filtri.IsReadOnly = false;
                this.Cliente.IsReadOnly = false;
            }
        }
        #endregion override

    }
}
