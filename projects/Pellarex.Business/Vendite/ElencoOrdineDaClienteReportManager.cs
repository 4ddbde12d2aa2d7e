/*
 * Configures the customer order list report for the shared base manager. It supplies order
 * properties, the active order class view as numbering and the order class table. Init and load
 * add nothing beyond the base.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Analitica;

namespace Pellarex.Vendite
{
    public class ElencoOrdineDaClienteReportManager : ElencoDocumentiEmessiReportManager
    {
        public new ElencoOrdineDaClienteReportEntity Entity => (ElencoOrdineDaClienteReportEntity)mEntity;

        protected override string mViewProprieta => "ProprietaOrdineDaCliente";
        protected override string mTabellaNumerazione => "STDClassiOrdini";
        protected override string mViewNumerazione => "CodClasseOrdiniAttivi";


        public ElencoOrdineDaClienteReportManager() : base() { }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
