/*
 * Manager for the FamiglieProfilazioneEntity card: OnInit creates a CardCommand and binds the
 * TipologiaProfilazione lookup to the "TipologieProfilazione" view, and OnDataLoaded adds nothing
 * to the base behaviour.
 */
using Pellarex.CRM;
using Pellarex.EstroAF;


namespace Pellarex.CRM
{
    public class FamiglieProfilazioneManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public FamiglieProfilazioneManager()
        {
        }

        public FamiglieProfilazioneEntity Entity
        {
            // The 'as' cast yields null when mEntity is missing or of another type.
            get { return this.mEntity as FamiglieProfilazioneEntity; }
        }

        public CodeControlDescriptor TipologiaProfilazione { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<CardCommand>();
            this.TipologiaProfilazione.ViewName = "TipologieProfilazione";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
