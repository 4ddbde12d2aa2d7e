/*
 * Configures the issued delivery note list report for documents sent to suppliers. It overrides
 * the lookup views and the numbering table used by the shared base manager, and it uses the
 * supplier registry instead of the customer one.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class ElencoDDTEmessoAFornitoreReportManager : ElencoDocumentiEmessiReportManager
    {
        public new ElencoDDTEmessoFornitoreReportEntity Entity => (ElencoDDTEmessoFornitoreReportEntity)mEntity;

        protected override string mViewAnagrafica => "AnagraficaFornitori";
        protected override string mViewProprieta => "ProprietaDdtEmessiAFornitore";
        protected override string mViewNumerazione => "CodBollettariVendita";
        protected override string mTabellaNumerazione => "STDBollettari";

        public ElencoDDTEmessoAFornitoreReportManager() : base() { }

        public override void OnInit()
        {
            base.OnInit();
            // The base sets this view again after load from mViewAnagrafica. That property is
            // overridden to the same supplier view, so both places agree.
            IdAnagrafica.ViewName = mViewAnagrafica;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
