/*
 * Sets up the intercompany-reconciliation balance manager. It exposes mEntity as a
 * BilancioQuadraturaIntercompanyEntity and, after base initialisation, creates the
 * ActionViewCommand it keeps in mServerCommand.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class BilancioQuadraturaIntercompanyManager : BilancioManager
    {
        protected ActionViewCommand mServerCommand;

        public BilancioQuadraturaIntercompanyEntity Entity
        {
            // The direct cast throws on a mismatched entity type instead of yielding null.
            get { return (BilancioQuadraturaIntercompanyEntity)this.mEntity; }
        }

        public BilancioQuadraturaIntercompanyManager() : base()
        {

        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
        }
    }
}
