
/*
 * Binds the provisional fiscal receipt manager to its report, property view, entity type and row
 * type. Unlike RicevutaFiscaleManager, it also locks the Accompagnatoria accounting option after
 * the document loads.
 */
namespace Pellarex.Vendite
{
    public class RicevutaFiscaleProvvisoriaManager : RicevutaFiscaleBaseManager
    {
        // CAMPI

        // PROPRIETÀ
        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaRicevuteFiscaliProvvisorie";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaRicevuteFiscaliProvv";
            }
        }

        public new RicevutaFiscaleProvvisoriaEntity Entity
        {
            // The cast throws InvalidCastException if mEntity holds another entity type.
            get { return (RicevutaFiscaleProvvisoriaEntity)mEntity; }
        }

        // COSTRUTTORI

        // EVENTI

        // METODI
        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoRicevutaFiscaleProvvisoria();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The lock is added after the base loading has finished.
            this.OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
        }
    }
}
