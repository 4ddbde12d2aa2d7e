/*
 * Configures the issued credit note list report for the shared base manager. It uses credit note
 * properties, active VAT registers as the numbering view and the VAT numbering table; everything
 * else is inherited.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class ElencoNotaDiCreditoEmessaReportManager : ElencoDocumentiEmessiReportManager
    {
        public new ElencoNotaDiCreditoEmessaReportEntity Entity => (ElencoNotaDiCreditoEmessaReportEntity)mEntity;

        protected override string mViewProprieta => "ProprietaNoteDiCreditoEmesse";
        protected override string mViewNumerazione => "SezionaliIvaAttivi";
        protected override string mTabellaNumerazione => "COGNumerazioniIva";

        public ElencoNotaDiCreditoEmessaReportManager() : base() { }
    }
}
