/*
 * Sets up the card manager for causali scritture. It exposes mEntity as a CausaliScritture entity
 * and creates a CardCommand during initialisation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class CausaliScrittureManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public CausaliScrittureEntity Entity
        {
            // Using as means a mismatched or null mEntity gives null here, not an exception.
            get { return (this.mEntity as CausaliScrittureEntity); }
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }
    }
}
