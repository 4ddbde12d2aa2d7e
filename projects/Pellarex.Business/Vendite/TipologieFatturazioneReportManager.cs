/*
 * Sets up a report filter form. OnInit creates the report command and points the Codici lookup at
 * the TipologieFatturazione view. After load, only the base behaviour runs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Pellarex.Vendite
{
    public class TipologieFatturazioneReportManager: UIManagerBase
    {

        protected ReportCommand mServerCommand;

        public new TipologieFatturazioneReportEntity Entity => (TipologieFatturazioneReportEntity)mEntity;

        public CodeControlDescriptor Codici { get; protected set; }

        public TipologieFatturazioneReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Codici.ViewName = "TipologieFatturazione";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
