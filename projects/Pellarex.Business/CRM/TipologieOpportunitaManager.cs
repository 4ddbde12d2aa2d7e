/*
 * Manager for the TipologieOpportunitaEntity card: OnInit only creates the CardCommand, and
 * OnDataLoaded defers entirely to the base class. Entity casts the base mEntity, giving null for
 * any other type.
 */
using Pellarex.CRM;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    public class TipologieOpportunitaManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public TipologieOpportunitaManager()
        {
        }

        public TipologieOpportunitaEntity Entity
        {
            get { return this.mEntity as TipologieOpportunitaEntity; }
        }

        public override void OnInit()
        {
            this.mServerCommand = base.CreateCommand<CardCommand>();  
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
