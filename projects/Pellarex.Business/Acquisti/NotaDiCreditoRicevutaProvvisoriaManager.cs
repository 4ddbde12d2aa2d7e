/*
 * Runs the provisional received credit-note card on the shared credit-note rules, with its own row
 * type, report and properties view. The accompanying option is kept read-only after loading.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class NotaDiCreditoRicevutaProvvisoriaManager : NotaDiCreditoRicevutaBaseManager
    {
        #region Protected Methods
        protected override RigaDocumentoAcquisto CreateRiga()
        {
            return new RigaDocumentoNotaDiCreditoRicevutaProvvisoria();
        }

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaNoteAccreditoRicevuteProvvisorie";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaNoteDiCreditoRicProvv";
            }
        }
        #endregion
       

        /// <summary>
        /// Typed accessor over mEntity; the cast fails for any other entity type.
        /// </summary>
        public NotaDiCreditoRicevutaProvvisoriaEntity Entity
        {
            get
            {
                return (NotaDiCreditoRicevutaProvvisoriaEntity)mEntity;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Added after base loading, so the accompanying flag stays locked on provisional
            // credit notes.
            OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
        }
    }
}
