/*
 * Specialises the issued credit note manager for provisional notes. It supplies the provisional
 * print report and property view, creates provisional row types, and exposes the entity with its
 * provisional type. After loading, the Accompagnatoria option is made read-only.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class NotaDiCreditoEmessaProvvisoriaManager : NotaDiCreditoEmessaBaseManager
    {
        // CAMPI

        // PROPRIETÀ
        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaNoteAccreditoProvvisorie";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaNoteDiCreditoEmeProvv";
            }
        }

        public new NotaDiCreditoEmessaProvvisoriaEntity Entity
        {
            // The cast throws InvalidCastException if mEntity holds any other entity type.
            get { return (NotaDiCreditoEmessaProvvisoriaEntity)mEntity; }
        }

        // COSTRUTTORI

        // EVENTI

        // METODI
        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoNotaDiCreditoEmessaProvvisoria();
        }

        protected override void OnDataLoaded()
        {
            // The lock is added after all inherited loading rules have run.
            base.OnDataLoaded();

            this.OpzioniContabili.ReadonlyValues.Add("Accompagnatoria"); // Non hanno motivo di essere Accompagnatorie
        }
    }
}
