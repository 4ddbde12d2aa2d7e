/*
 * Sets up the verification-balance manager. It exposes mEntity typed as BilancioVerificaEntity
 * and, once base initialisation is done, creates and stores an ActionViewCommand.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class BilancioVerificaManager : BilancioManager
    {
        protected ActionViewCommand mServerCommand;

        public BilancioVerificaEntity Entity
        {
            // The direct cast fails with an exception if mEntity is not a BilancioVerificaEntity.
            get { return (BilancioVerificaEntity)this.mEntity; }
        }

        public BilancioVerificaManager() : base()
        {

        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
        }

    }
}
