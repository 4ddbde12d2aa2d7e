/*
 * Manager for the GruppiCRMEntity card: OnInit only creates a CardCommand, Entity exposes the
 * loaded entity typed, and loading keeps the base behaviour.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    public class GruppiCRMManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public GruppiCRMManager()
        {
        }

        public GruppiCRMEntity Entity
        {
            get { return this.mEntity as GruppiCRMEntity; }
        }

        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
