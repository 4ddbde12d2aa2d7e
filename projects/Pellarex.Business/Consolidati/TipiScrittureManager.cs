/*
 * Sets up the card manager for tipi scritture. It exposes mEntity as a TipiScrittureEntity and
 * creates an ActiveCardCommand during initialisation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class TipiScrittureManager : UIManagerBase
    {
        protected ActiveCardCommand mServerCommand;

        public TipiScrittureEntity Entity
        {
            // Using as yields null, not an exception, if mEntity is of another type.
            get { return (this.mEntity as TipiScrittureEntity); }
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ActiveCardCommand>();
        }
    }
}
