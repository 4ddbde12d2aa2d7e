/*
 * Manages the areas card: OnInit creates a CardCommand, and Entity returns mEntity cast with as,
 * which gives null for other types.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class AreeManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public AreeManager()
        {
        }

        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();
        }

        public AreeEntity Entity { get { return mEntity as AreeEntity; } }
    }
}
