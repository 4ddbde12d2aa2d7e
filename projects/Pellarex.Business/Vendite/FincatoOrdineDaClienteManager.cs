/*
 * Specialises the sales fincato print manager for customer orders. Numbering comes from the
 * order-class table through the active order classes view, and properties come from the
 * customer-order view. Control locking is re-applied after every load.
 */
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Produzione;
using Pellarex.Enum;



namespace Pellarex.Vendite
{
    public class FincatoOrdineDaClienteManager : FincatoDocumentiVenditaManager
    {
        protected override string mTabellaNumerazione => DatabaseTableName.STDClassiOrdini;
        protected override string mViewNumerazione => ViewNames.CodClasseOrdiniAttivi;
        protected override string mViewProprieta => ViewNames.ProprietaOrdineDaCliente;
        public FincatoOrdineDaClienteEntity Entity
        {
            get
            {
                return mEntity as FincatoOrdineDaClienteEntity;
            }
        }

        #region Constructor
        public FincatoOrdineDaClienteManager()
        { }
        #endregion Constructor

        #region Methods
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base load, so an existing order (IdDocumento non-zero) ends with the
            // accompanying flag and the language locked.
            AbilitaControlli();
        }
       

        #endregion Methods

    }

}
