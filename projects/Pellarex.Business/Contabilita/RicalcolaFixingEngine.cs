/*
 * Shows the fixing rate for a currency and date and hands back the value the user settles on. Read
 * copies the request from the DatiFixingParamEntity, looks up the rate after clearing the
 * CambiGiornalieri cache and starts Fixing from that rate. Confirm returns Fixing and
 * PropagaFixing in a DatiFixingResultEntity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Contabilita
{
    public class RicalcolaFixingEngine : ModalEngineBase
    {
        protected RicalcolaFixingEngine(string itemName)
            : base(itemName)
        {
        }

        protected RicalcolaFixingEntity Entity => (RicalcolaFixingEntity)mEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                DatiFixingParamEntity p = param as DatiFixingParamEntity;

                Entity.Divisa = p.Divisa;
                Entity.DataFixing = p.DataFixing;
                Entity.FixingDocumento = p.FixingDocumento;
                // Cleared just before the GetCambio lookup below, which reads the rate for the
                // requested currency and date.
                this.ClearEDICache("CambiGiornalieri");

                Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor, p.Divisa, p.DataFixing);
                Entity.ControlloPropagazione = p.ControlloPropagazione;
                // Fixing starts from the looked-up rate, and Confirm returns whatever Fixing holds
                // at that moment.
                Entity.Fixing = Entity.CambioEDI.Fixing;
            }
            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = null;
            if (actionName == "Confirm")
            {
                res = Confirm();
            }
            return res;
        }

        private ResultEntity Confirm()
        {
            return new DatiFixingResultEntity() { NuovoFixing = Entity.Fixing, PropagaFixing = Entity.PropagaFixing };
        }
    }
}
