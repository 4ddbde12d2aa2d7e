/*
 * Bare manager for the bank table form: OnInit creates a card command kept in mCommand, and Entity
 * exposes the base entity as BancheEntity, or null when it is another type.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;


namespace Pellarex.Tabelle
{
    public class BancheManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public BancheManager()
        {
        }

        public override void OnInit()
        {
            mCommand = this.CreateCommand<CardCommand>();
        }

        public BancheEntity Entity
        {
            get { return mEntity as BancheEntity; }
        }
    }
}
