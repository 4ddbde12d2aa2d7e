/*
 * Declares the card's entity accessor, its header and row control descriptors and the explosion
 * entity field. OnInit wires the lookup views and the browser-filter callbacks that the
 * event-handler half of this class defines. It sets default views that later handlers, such as
 * ImpostaViewName, replace once a causale is chosen.
 */
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.DistintaBase;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager : MagazzinoManagerBase
    {
        #region OnInit
        /// <summary>
        /// Holds the bill-of-materials explosion entity that EsplosioneDistintaBase loads for its
        /// dialog.
        /// </summary>
        private DistintaBase.EsplosioneDistintaBaseEntityBase mEsplosioneDistintaBase;
        #endregion OnInit
        #region Entita'
        /// <summary>
        /// Typed view of the base mEntity; the cast throws if the base holds another entity type.
        /// </summary>
        public MovimentiMagazzinoEntity Entity { get { return (MovimentiMagazzinoEntity)mEntity; } }
        #endregion //Entita'

        #region Costruttore e inizializzazioni
        public MovimentiMagazzinoManager() : base()
        {

        }

        #region Descrittori
        /// <summary>
        /// Header controls whose read-only state and views are set by the event handlers, for
        /// example AbilitaControlli.
        /// </summary>
        public ControlDescriptor NrReg { get; protected set; }
        public ControlDescriptor DataDoc { get; protected set; }
        public ControlDescriptor Protocollo { get; protected set; }
        public CodeControlDescriptor CodBollettario { get; protected set; }
        public ControlDescriptor Commento { get; protected set; }
        public ControlDescriptor Totale { get; protected set; }

        public CodeControlDescriptor CodCausaleAnalitica { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }

        /// <summary>
        /// Row grid columns whose lookups get their views and filters in OnInit.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_Deposito1 { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Deposito2 { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Commessa { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Sottocommessa { get; protected set; }
        public CodeControlDescriptor RigheDocumento_DepositoDefault { get; protected set; }
        public CodeControlDescriptor RigheDocumento_ContoAnaliticoCOM { get; protected set; }
        public CodeControlDescriptor RigheDocumento_CausaleAnalitica { get; protected set; }

        #endregion //Descrittori
        #region Inizializzazioni
        /// <summary>
        /// After the base initialisation, sets each lookup's view and browser filter. The
        /// bollettario starts on the sale view and the counterpart on the generic view, which
        /// ImpostaViewName later narrows.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            IdAnagrafica.ViewName = DefaultViews.Anagrafiche;

            CodBollettario.ViewName = DefaultViews.CodBollettariVendita;
            CodBollettario.BrowserFilter = CodBollettario_BrowserFilter;

            Commessa.ViewName = DefaultViews.Commesse;
            Commessa.BrowserFilter = Commessa_BrowserFilter;

            Sottocommessa.ViewName = DefaultViews.SottoCommesse;
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            RigheDocumento_Articolo.ViewName = DefaultViews.AnagraficaArticoliNoKit;
            RigheDocumento_Articolo.BrowserFilter = RigheDocumento_Articolo_BrowserFilter;

            // Product line and business unit start hidden, and ImpostaVisibilitaColonneCommessa
            // keeps them hidden.
            RigheDocumento.HiddenColumns.Add(PropertyNames.LineaProdotto);
            RigheDocumento.HiddenColumns.Add(PropertyNames.UnitaBusiness);

            RigheDocumento_Deposito1.ViewName = DefaultViews.Depositi;
            RigheDocumento_Deposito1.BrowserFilter = RigheDocumento_Deposito1_BrowserFilter;
            RigheDocumento_Deposito2.ViewName = DefaultViews.Depositi;
            RigheDocumento_Deposito2.BrowserFilter = RigheDocumento_Deposito2_BrowserFilter;
            RigheDocumento_Commessa.ViewName = DefaultViews.Commesse;
            RigheDocumento_Commessa.BrowserFilter = RigheDocumento_Commessa_BrowserFilter;
            RigheDocumento_Sottocommessa.ViewName = DefaultViews.SottoCommesse;
            RigheDocumento_Sottocommessa.BrowserFilter = RigheDocumento_Sottocommessa_BrowserFilter;
            RigheDocumento_DepositoDefault.ViewName = DefaultViews.Depositi;
            RigheDocumento_DepositoDefault.BrowserFilter = RigheDocumento_DepositoDefault_BrowserFilter;

            RigheDocumento_ContoAnaliticoCOM.ViewName = "PianoContiAnaliticoSott";
            // The analytic account lookup uses the current user's analytic account mask and a
            // shared browser start.
            RigheDocumento_ContoAnaliticoCOM.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigheDocumento_ContoAnaliticoCOM.BrowserStart = UIUtility.BrowserStartPDCA;
            RigheDocumento_ContoAnaliticoCOM.BrowserFilter = RigheDocumento_ContoAnaliticoCOM_BrowserFilter;

            // Header and row analytic causale lookups share one view but use different filters;
            // the row filter also matches the header ripartition type.
            RigheDocumento_CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
            RigheDocumento_CausaleAnalitica.BrowserFilter = RigheDocumento_CausaleAnalitica_BrowserFilter;

            CodCausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
            CodCausaleAnalitica.BrowserFilter = CodCausaleAnalitica_BrowserFilter;

        }

        #endregion //Inizializzazioni
        #endregion //Costruttore e inizializzazioni

    }
}
