/*
 * Configures a FatturatoAcquistatoProdottoManager screen for suppliers. OnInit lets the base set
 * up its lookups first. It then gives the Fornitore lookup the shared browser start and points the
 * article, category and Anagrafica lookups at supplier-side views.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class AcquistatoProdottoManager : FatturatoAcquistatoProdottoManager
    {

        #region Metodi AF

        /// <summary>
        /// OnInit dereferences Fornitore without a null check, so it must be assigned before OnInit
        /// runs.
        /// </summary>
        public CodeControlDescriptor Fornitore { get; protected set; }

        public AcquistatoProdottoManager() : base()
        {
        }

        public AcquistatoProdottoEntity Entity { get { return mEntity as AcquistatoProdottoEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            Fornitore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Articoli.ViewName = "AnagraficaArticoliServiziLav";
            Categoria.ViewName = "CategorieFornitori";
            Anagrafica.ViewName = "AnagraficaFornitori";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion

    }
}
