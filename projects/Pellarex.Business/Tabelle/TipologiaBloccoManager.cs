/*
 * Minimal card screen for TipologiaBloccoEntity records: OnInit only creates the card command, and
 * Entity returns the current entity cast to that type, or null.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class TipologiaBloccoManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public TipologiaBloccoManager()
        {
        }

        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
        }
        public TipologiaBloccoEntity Entity => this.mEntity as TipologiaBloccoEntity;
    }
}
