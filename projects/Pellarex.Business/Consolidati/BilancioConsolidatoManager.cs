/*
 * Sets up the consolidated-balance view manager. It exposes the loaded entity as a
 * BilancioConsolidatoEntity. On init it creates the server command and binds the Periodo lookup to
 * the "PeriodiBilanci" view.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class BilancioConsolidatoManager : BilancioManager
    {
        protected ActionViewCommand mServerCommand;

        #region Controls

        public CodeControlDescriptor Periodo { get; protected set; }

        #endregion

        public BilancioConsolidatoEntity Entity
        {
            // This is a direct cast, so it throws InvalidCastException if mEntity holds another
            // type, rather than returning null.
            get { return (BilancioConsolidatoEntity)this.mEntity; }
        }

        public BilancioConsolidatoManager() : base()
        {

        }

        public override void OnInit()
        {
            base.OnInit();
            // The command is created after base.OnInit has run its own setup.
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
            this.Periodo.ViewName = "PeriodiBilanci";
        }
    }
}
