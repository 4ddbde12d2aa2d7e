/*
 * Reuses its base's class, subclass and asset lookup handling unchanged and only exposes Entity
 * under the narrower entity type.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class ConfrontoValoriCivFiscCespiteReportManager : ConfrontoValoriCivilisticiFiscaliReportManager
    {

        public ConfrontoValoriCivFiscCespiteReportEntity Entity { get => (ConfrontoValoriCivFiscCespiteReportEntity)mEntity; }

        public ConfrontoValoriCivFiscCespiteReportManager()
        {

        }
    }
}
