/*
 * Configures the receipt list report for the shared base manager. It uses receipt properties, the
 * VAT registers for takings as the numbering view and the VAT numbering table.
 */
using Pellarex.Common;
using Pellarex.EstroAF;


namespace Pellarex.Vendite
{
    public class ElencoRicevutaFiscaleReportManager : ElencoDocumentiEmessiReportManager
    {
        public new ElencoRicevutaFiscaleReportEntity Entity => (ElencoRicevutaFiscaleReportEntity)mEntity;
        protected override string mViewProprieta => "ProprietaRicevuteFiscali";
        protected override string mViewNumerazione => "SezionaliIvaCorrispettivi";
        protected override string mTabellaNumerazione => "COGNumerazioniIva";

        public ElencoRicevutaFiscaleReportManager() : base() { }
    }
}
