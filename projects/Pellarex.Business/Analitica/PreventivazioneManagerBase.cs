/*
 * Gives a screen manager derived from UIManagerBase a typed view of its entity and one descriptor
 * property per control it exposes. The Entity property reads the inherited mEntity field as a
 * PreventivazioneEntityBase, so callers do not need their own cast. Every descriptor can be read
 * publicly but set only from this class or a subclass. Nothing in this code assigns any of them,
 * so each one reads null until such code sets it. Most descriptors are grouped: a
 * GridControlDescriptor for a row grid is followed by descriptors that repeat the grid's name plus
 * a column suffix. Every grid comes as a Costo and Ricavo pair.
 */
namespace Pellarex.Analitica
{
    using Pellarex.EstroAF;
    using Pellarex.Analitica;
    using Pellarex.Tabelle;
    using Pellarex.Operativi;

    public partial class PreventivazioneManagerBase : UIManagerBase
    {
        /// <summary>
        /// Protected so that subclasses can assign and use it. Nothing here sets it, so as a
        /// reference field it starts as null.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Takes no arguments and does no work beyond the implicit call to the UIManagerBase
        /// parameterless constructor. Every descriptor property and mServerCommand are still null
        /// when it returns, so code that reads them must run only after they have been assigned.
        /// </summary>
        public PreventivazioneManagerBase()
        {
        }

        /// <summary>
        /// A typed shortcut over the inherited mEntity field, with no caching or state of its own.
        /// It reflects whatever mEntity holds at the moment of the call, so it can change after
        /// mEntity is reassigned.
        /// </summary>
        public PreventivazioneEntityBase Entity
        {
            get
            {
                // A direct cast rather than "as". If mEntity holds an object of an unrelated type,
                // this throws InvalidCastException instead of returning null. A null mEntity
                // passes through the cast and comes back as null.
                return (PreventivazioneEntityBase)this.mEntity;
            }
        }

        /// <summary>
        /// CodCausaleCosto and CodCausaleRicavo form a Costo/Ricavo pair of code controls at entity
        /// level. They are not tied to any row grid, because their names carry no grid prefix.
        /// </summary>
        public CodeControlDescriptor CodCausaleCosto { get; protected set; }

        public CodeControlDescriptor CodCausaleRicavo { get; protected set; }

        /// <summary>
        /// These four descriptors share only the RigheMovimentoAnalitico_ prefix. No
        /// GridControlDescriptor with exactly that name is declared in this class. Operaio has
        /// separate cost and Ricavo variants, while Articolo and Servizio have a single descriptor
        /// each.
        /// </summary>
        public CodeControlDescriptor RigheMovimentoAnalitico_Articolo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_Servizio { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_Operaio { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnalitico_Operaio_Ricavo { get; protected set; }

        /// <summary>
        /// The AnagraficaLavorazioni descriptors from here through the LavEstRicavo one follow the
        /// Costo/Ricavo split of their grids: four for the Manodopera grids and four for the
        /// LavInt/LavEst grids. These descriptors are declared apart from the grid groups further
        /// down.
        /// </summary>
        public CodeControlDescriptor RigheMovimentoAnaliticoManodopera_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaRicavo_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsterna_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsternaRicavo_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntCosto_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntRicavo_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstCosto_AnagraficaLavorazioni { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstRicavo_AnagraficaLavorazioni { get; protected set; }

        /// <summary>
        /// Start of the grid groups. Each GridControlDescriptor is followed by code descriptors
        /// named grid name, underscore, column: CodContoAnalitico, CentroDiCostoCommessa and
        /// SottocentroSottocommessa. Code that handles one grid's columns generically can build the
        /// column descriptor's name from the grid name and these suffixes.
        /// </summary>
        public GridControlDescriptor RigheMovimentoAnaliticoGenericoCosto { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoGenericoCosto_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoGenericoCosto_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoGenericoCosto_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoGenericoRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoGenericoRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoGenericoRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoGenericoRicavo_SottocentroSottocommessa { get; protected set; }

        /// <summary>
        /// Manodopera groups have the same three-column layout as the Generico ones. The extra
        /// AnagraficaLavorazioni column for these grids is declared earlier, outside the group.
        /// </summary>
        public GridControlDescriptor RigheMovimentoAnaliticoManodopera { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodopera_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodopera_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodopera_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoManodoperaRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaRicavo_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoManodoperaEsterna { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsterna_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsterna_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsterna_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoManodoperaEsternaRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsternaRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsternaRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoManodoperaEsternaRicavo_SottocentroSottocommessa { get; protected set; }

        /// <summary>
        /// The Materiali and MaterialiRilevati groups each have the three standard columns here.
        /// Their CriterioValorizzazione and RagioneSociale descriptors are declared later, next to
        /// the LavEst ones, rather than inside the group.
        /// </summary>
        public GridControlDescriptor RigheMovimentoAnaliticoMaterialiCosto { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiCosto_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiCosto_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiCosto_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoMaterialiRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRicavo_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiCosto { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiCosto_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiCosto_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiCosto_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiRicavo_SottocentroSottocommessa { get; protected set; }

        /// <summary>
        /// The LavInt grids get the three standard columns only. Unlike LavEst, they have no
        /// CriterioValorizzazione or RagioneSociale descriptor anywhere in the class.
        /// </summary>
        public GridControlDescriptor RigheMovimentoAnaliticoLavIntCosto { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntCosto_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntCosto_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntCosto_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoLavIntRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavIntRicavo_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoLavEstCosto { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstCosto_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstCosto_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstCosto_SottocentroSottocommessa { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoLavEstRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstRicavo_SottocentroSottocommessa { get; protected set; }

        /// <summary>
        /// The only ModalControlDescriptor properties. They cover a SALCollegato column for the
        /// RigheMovimentoAnalitico prefix and for the GenericoRicavo grid. The GenericoCosto grid
        /// has no such column.
        /// </summary>
        public ModalControlDescriptor RigheMovimentoAnalitico_SALCollegato { get; protected set; }

        public ModalControlDescriptor RigheMovimentoAnaliticoGenericoRicavo_SALCollegato { get; protected set; }

        /// <summary>
        /// Each grid listed from here to the Servizi groups gets a ComboControlDescriptor for
        /// CriterioValorizzazione, paired with a code descriptor for RagioneSociale. The grids are
        /// MaterialiCosto, MaterialiRicavo, MaterialiRilevatiCosto, MaterialiRilevatiRicavo,
        /// LavEstCosto and LavEstRicavo.
        /// </summary>
        public ComboControlDescriptor RigheMovimentoAnaliticoMaterialiCosto_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiCosto_RagioneSociale { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoMaterialiRicavo_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRicavo_RagioneSociale { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiCosto_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiCosto_RagioneSociale { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoMaterialiRilevatiRicavo_RagioneSociale { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoLavEstCosto_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstCosto_RagioneSociale { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoLavEstRicavo_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoLavEstRicavo_RagioneSociale { get; protected set; }

        /// <summary>
        /// The Servizi groups are the only ones that keep CriterioValorizzazione and RagioneSociale
        /// inside the group. That gives each of them five column descriptors after the grid
        /// descriptor instead of three.
        /// </summary>
        public GridControlDescriptor RigheMovimentoAnaliticoServiziCosto { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziCosto_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziCosto_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziCosto_SottocentroSottocommessa { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoServiziCosto_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziCosto_RagioneSociale { get; protected set; }

        public GridControlDescriptor RigheMovimentoAnaliticoServiziRicavo { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziRicavo_CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziRicavo_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziRicavo_SottocentroSottocommessa { get; protected set; }

        public ComboControlDescriptor RigheMovimentoAnaliticoServiziRicavo_CriterioValorizzazione { get; protected set; }

        public CodeControlDescriptor RigheMovimentoAnaliticoServiziRicavo_RagioneSociale { get; protected set; }

        /// <summary>
        /// GeneraAnalitica and GestioneDettagliataRicavi are typed as the plain ControlDescriptor.
        /// Consumers get no grid, code, combo or modal members from these two without a cast.
        /// </summary>
        public ControlDescriptor GeneraAnalitica { get; protected set; }

        public ControlDescriptor GestioneDettagliataRicavi { get; protected set; }

        /// <summary>
        /// A standalone code control at entity level. It has no grid prefix and no Costo/Ricavo
        /// counterpart.
        /// </summary>
        public CodeControlDescriptor PersonaleRegimeOrario { get; protected set; }
    }
}
