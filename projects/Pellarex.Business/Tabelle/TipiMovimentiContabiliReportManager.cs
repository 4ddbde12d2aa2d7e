namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// Gestore del report TipiMovimentiContabili, il report in questione è usato dalle tabelle
    /// </summary>
    public class TipiMovimentiContabiliReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Direct cast, so an entity of another type throws InvalidCastException.
        /// </summary>
        public TipiMovimentiContabiliReportEntity Entity => (TipiMovimentiContabiliReportEntity)this.mEntity;

        public TipiMovimentiContabiliReportManager()
        {
        }

        /// <summary>
        /// lista dei movimenti
        /// </summary>
        /// <value>
        /// The movimenti.
        /// </value>
        public CodeControlDescriptor Movimenti { get; protected set; }

        public override void OnInit()
        {
            // Movimenti must already be assigned when OnInit runs, because its view is set next.
            this.mServerCommand = this.CreateCommand<ReportCommand>();

            // nome della tabella da cui prelevare i dati per popolare la combo
            this.Movimenti.ViewName = "TipiMovimentiContabili";
        }
    }
}
