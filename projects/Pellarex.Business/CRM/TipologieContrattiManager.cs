/*
 * Manager for the TipologieContrattiEntity card: OnInit creates a CardCommand, and after each load
 * TipologiaUtilizzata is locked or unlocked from the entity.
 */
using Pellarex.EstroAF;
using Pellarex.CRM;

namespace Pellarex.CRM
{
    public class TipologieContrattiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public TipologieContrattiManager()
        {
        }

        public TipologieContrattiEntity Entity
        {
            get { return this.mEntity as TipologieContrattiEntity; }
        }

        public ControlDescriptor TipologiaUtilizzata { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<CardCommand>();
           
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The control is read-only when TipologiaContrattoUtilizzata is true and editable when
            // it is false; a null Entity throws here.
            TipologiaUtilizzata.IsReadOnly = Entity.TipologiaContrattoUtilizzata;

        }

    }
}
