/*
 * Sets up the form layout for received invoices and credit notes. TipoDocumento chooses the
 * property view, the numbering table and the numbering view. The final types use the IVA numbering
 * tables and passive IVA registers, and the provisional types use the extra numbering and the
 * provisional ledgers.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class FincatoDocumentiRicevutiManager : FincatoDocumentiAcquistoManager
    {

        protected override string mViewProprieta
        {
            get
            {
                switch (Entity.TipoDocumento)
                {
                    // The default label shares the invoice case, so any type not listed is treated
                    // as a final received invoice.
                    default:
                    case TipologiaDocumento.FatturaRicevuta: return "ProprietaFattureRicevute";
                    case TipologiaDocumento.NotaDiCreditoRicevuta: return "ProprietaNoteDiCReditoRicevute";
                    case TipologiaDocumento.FatturaRicevutaProvvisoria: return "ProprietaFattureRicevuteProvv";
                    case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria: return "ProprietaNoteDiCreditoRicProvv";
                }
            }
        }

        protected override string mTabellaNumerazione
        {
            get
            {
                switch (Entity.TipoDocumento)
                {
                    // Final invoices and credit notes share one numbering table, and the two
                    // provisional types share another. For example,
                    // NotaDiCreditoRicevutaProvvisoria gives COGNumerazioniExtra.
                    default:
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.NotaDiCreditoRicevuta: return "COGNumerazioniIva";
                    case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:return "COGNumerazioniExtra";
                }
            }
        }

        protected override string mViewNumerazione
        {
            get
            {
                switch (Entity.TipoDocumento)
                {
                    // Same grouping as the numbering table, so a table and its view always come
                    // from the same group.
                    default:
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.NotaDiCreditoRicevuta : return "SezionaliIvaPassivi";

                    case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria: return "SezionaliContabiliProvv";
                }
            }
        }

        #region Metodi AF

        public FincatoDocumentiRicevutiEntity Entity { get { return mEntity as FincatoDocumentiRicevutiEntity; } }

        public FincatoDocumentiRicevutiManager() : base()
        {
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base load so that AbilitaControlli sees the freshly loaded entity.
            AbilitaControlli();
        }

        #endregion


    }
}
