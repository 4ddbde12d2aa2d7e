/*
 * Backs a modal screen for ErroreSchedulazioneReportEntity. OnInit creates the ModalCommand after
 * base initialization, and the data-loaded hook only calls the base class; no action or
 * data-change handling is added.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class ErroreSchedulazioneReportManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ErroreSchedulazioneReportEntity Entity => (ErroreSchedulazioneReportEntity)mEntity;
        public ErroreSchedulazioneReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
