/*
 * Configures the issued delivery note list report by supplying the property view, numbering view
 * and numbering table to the shared base manager. The customer lookup keeps the base default, and
 * init and load only run the base behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Vendite
{
    public class ElencoDDTEmessoReportManager : ElencoDocumentiEmessiReportManager
    {
        public new ElencoDDTEmessoReportEntity Entity => (ElencoDDTEmessoReportEntity)mEntity;
        protected override string mViewProprieta => "ProprietaDdtEmessi";
        protected override string mViewNumerazione => "CodBollettariVendita";
        protected override string mTabellaNumerazione => "STDBollettari";

        public ElencoDDTEmessoReportManager() : base() { }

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
