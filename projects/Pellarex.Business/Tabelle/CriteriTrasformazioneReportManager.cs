/*
 * Backs a report screen with three code pickers. OnInit creates the report command and assigns
 * each picker its view, and the load override only calls the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CriteriTrasformazioneReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor CriteriTrasformazione { get; protected set; }
        public CodeControlDescriptor DocumentoOrigine { get; protected set; }
        public CodeControlDescriptor DocumentoDestinazione { get; protected set; }

        /// <summary>
        /// The direct cast throws when mEntity is not a CriteriTrasformazioneReportEntity.
        /// </summary>
        public CriteriTrasformazioneReportEntity Entity => (CriteriTrasformazioneReportEntity)this.mEntity;

        public CriteriTrasformazioneReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.CriteriTrasformazione.ViewName = "CriteriTrasformazione";
            // The origin and destination pickers both read from TipologieDocumento, so they offer
            // the same list of codes. Only CriteriTrasformazione has a view of its own.
            this.DocumentoOrigine.ViewName = "TipologieDocumento";
            this.DocumentoDestinazione.ViewName = "TipologieDocumento";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
