/*
 * Manages the brand card form, whose OnInit only creates its card command; Entity returns the
 * bound data as MarcheEntity, or null when it is another type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;


namespace Pellarex.Magazzino
{
    public class MarcheManager : UIManagerBase
    {
        protected CardCommand mCommand;
        public MarcheManager()
        {

        }

        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();

        }

        public MarcheEntity Entity { get { return mEntity as MarcheEntity; } }
    }
}
