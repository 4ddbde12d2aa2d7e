using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Both managers reuse the VAT report manager and only retype Entity.
    /// </summary>
    public class VersamentiLiquidazioniEffettuatiManager : DichiarazioneIvaReportManager
    {
        protected new EstroAF.ReportCommand mServerCommand;

        //la proprietà mEntity il cast fatto dalla classe base non va bene per i nostri object basati sul DichiarazioneIvaReportEntity poiché hanno degli oggetti
        // che hanno uno naming diverso sia dello stored nello script sia nell'entity
        //il cast diretto da object a DichiarazioneIvaReportEntity permette di bypassare il problema
        public new DichiarazioneIvaReportEntity Entity
        {
            // The direct cast throws InvalidCastException when mEntity has another type, where an
            // as cast would give null.
            get { return (DichiarazioneIvaReportEntity)mEntity; }
        }
    }

    public class LiquidazioniEffettuateManager : DichiarazioneIvaReportManager
    {
        protected new EstroAF.ReportCommand mServerCommand;

        //la proprietà mEntity il cast fatto dalla classe base non va bene per i nostri object basati sul DichiarazioneIvaReportEntity poiché hanno degli oggetti
        // che hanno uno naming diverso sia dello stored nello script sia nell'entity
        //il cast diretto da object a DichiarazioneIvaReportEntity permette di bypassare il problema
        public new DichiarazioneIvaReportEntity Entity
        {
            // Same direct cast as above, with the same throwing behaviour.
            get { return (DichiarazioneIvaReportEntity)mEntity; }
        }
    }
}
