/*
 * Sets up the form layout for orders to suppliers. It keeps the supplier registry from the base
 * class and numbers with the passive order classes. After the base load, it calls
 * AbilitaControlli.
 */
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class FincatoOrdineAFornitoreManager : FincatoDocumentiAcquistoManager
    {

        protected override string mTabellaNumerazione { get { return "STDClassiOrdini"; } }
        protected override string mViewNumerazione { get { return "CodClasseOrdiniPassivi"; } }
        protected override string mViewProprieta { get { return "ProprietaOrdiniAFornitore"; } }

        #region Metodi AF

        public FincatoOrdineAFornitoreEntity Entity { get { return mEntity as FincatoOrdineAFornitoreEntity; } }

        #endregion

        #region

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Called after base.OnDataLoaded so it works on the loaded entity.
            AbilitaControlli();
        }

        #endregion
    }
}
