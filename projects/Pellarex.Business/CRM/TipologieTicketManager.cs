/*
 * Manager for the TipologieTicketEntity card: OnInit creates a CardCommand and binds the
 * TipologiaProdotto lookup to the "TipologieProdotti" view, and data loading keeps the base
 * behaviour.
 */
using Pellarex.CRM;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    public class TipologieTicketManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public TipologieTicketManager()
        {
        }

        public TipologieTicketEntity Entity
        {
            get { return this.mEntity as TipologieTicketEntity; }
        }

        public CodeControlDescriptor TipologiaProdotto { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<CardCommand>();
            // TipologiaProdotto must be assigned before OnInit runs, or this line throws.
            TipologiaProdotto.ViewName = "TipologieProdotti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
