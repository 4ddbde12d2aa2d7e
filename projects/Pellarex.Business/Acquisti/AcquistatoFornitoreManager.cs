/*
 * Configures a FatturatoAcquistatoCliForManager screen for suppliers. After the base setup runs,
 * the Anagrafica lookup opens on the AnagraficaFornitori view with the shared browser start, and
 * the Categoria lookup opens on CategorieFornitori.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class AcquistatoFornitoreManager : FatturatoAcquistatoCliForManager
    {

        #region Metodi AF

        public AcquistatoFornitoreManager() : base()
        {
        }

        public AcquistatoFornitoreEntity Entity { get { return mEntity as AcquistatoFornitoreEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Anagrafica.ViewName = "AnagraficaFornitori";
            Categoria.ViewName = "CategorieFornitori";
        }

        #endregion

    }
}
