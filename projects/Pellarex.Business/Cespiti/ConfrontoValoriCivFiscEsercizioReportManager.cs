/*
 * Inherits every lookup and field rule from its base manager unchanged; the only addition is
 * Entity, cast to its own report entity type.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class ConfrontoValoriCivFiscEsercizioReportManager : ConfrontoValoriCivilisticiFiscaliReportManager
    {
        public ConfrontoValoriCivFiscEsercizioReportEntity Entity { get => (ConfrontoValoriCivFiscEsercizioReportEntity)mEntity; }

        public ConfrontoValoriCivFiscEsercizioReportManager()
        {

        }
    }
}
