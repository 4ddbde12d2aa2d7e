/*
 * Runs the provisional received-invoice card on the shared invoice rules, supplying its own row
 * type, report and properties view. It also keeps the accompanying option read-only at all times.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class FatturaRicevutaProvvisoriaManager : FatturaRicevutaBaseManager
    {
        protected override RigaDocumentoAcquisto CreateRiga()
        {
            return new RigaDocumentoFatturaRicevutaProvvisoria();
        }

        #region Public Properties & Methods

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaFattureRicevuteProvvisorie";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaFattureRicevuteProvv";
            }
        }


        /// <summary>
        /// Typed accessor over mEntity; throws if the loaded entity is not a provisional invoice.
        /// </summary>
        public FatturaRicevutaProvvisoriaEntity Entity
        {
            get
            {
                return (FatturaRicevutaProvvisoriaEntity)mEntity;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Added after base loading, which clears the read-only options, so the accompanying
            // flag always stays locked on provisional invoices.
            OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
        }

        #endregion
    }
}
