using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Print variant of the advance-payment slips; only Entity is narrowed, to
    /// DistinteAnticipiReportEntity.
    /// </summary>
    public class DistinteAnticipiReportManager : DistinteAnticipiReportBaseManager
    {
        /// <summary>
        /// Manager per le Liste delle distinte di anticipo e Stampa delle Distinte di anticipo
        /// </summary>
        protected new EstroAF.ReportCommand mServerCommand;
        public new DistinteAnticipiReportEntity Entity
        { get { return mEntity as DistinteAnticipiReportEntity; } }
    }
}
