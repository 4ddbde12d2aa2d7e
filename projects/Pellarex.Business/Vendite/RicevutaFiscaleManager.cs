
/*
 * Binds the fiscal receipt manager to its entity type, print report, property view and row type.
 * Every other behaviour comes from RicevutaFiscaleBaseManager.
 */
namespace Pellarex.Vendite
{
    public class RicevutaFiscaleManager : RicevutaFiscaleBaseManager
    {
        // CAMPI

        // PROPRIETÀ
        public new RicevutaFiscaleEntity Entity
        {
            get { return (RicevutaFiscaleEntity)mEntity; }
        }

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaRicevuteFiscali";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaRicevuteFiscali";
            }
        }

        // COSTRUTTORI

        // EVENTI

        // METODI
        protected override RigaDocumentoVendita CreateRiga()
        {
            // Rows obtained through CreateRiga are fiscal receipt rows.
            return new RigaDocumentoRicevutaFiscale();
        }
    }
}
