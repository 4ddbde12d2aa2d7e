/*
 * Configures the issued invoice list report for the shared base manager. It uses invoice
 * properties, active VAT registers as the numbering view and the VAT numbering table; everything
 * else is inherited.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class ElencoFatturaEmessaReportManager : ElencoDocumentiEmessiReportManager
    {
        public new ElencoFatturaEmessaReportEntity Entity => (ElencoFatturaEmessaReportEntity)mEntity;

        protected override string mViewProprieta => "ProprietaFattureEmesse";
        protected override string mViewNumerazione => "SezionaliIvaAttivi";
        protected override string mTabellaNumerazione => "COGNumerazioniIva";

        public ElencoFatturaEmessaReportManager() : base() { }
    }
}
