/*
 * Manages the warehouse card form: OnInit creates its card command and points the nation code
 * lookup at the Nazioni view, and Entity returns the bound data as MagazziniEntity, or null if it
 * is another type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class MagazziniManager : UIManagerBase
    {
        protected CardCommand mCommand;
        public MagazziniManager()
        {

        }
        public CodeControlDescriptor CodNazione { get; protected set; }
        
        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();
            CodNazione.ViewName = "Nazioni";
        }

        public MagazziniEntity Entity { get { return mEntity as MagazziniEntity; } }
    }
}
