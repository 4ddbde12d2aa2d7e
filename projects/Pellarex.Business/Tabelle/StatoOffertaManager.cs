/*
 * Backs a card screen whose GestitoSOL control is editable only when the loaded entity's
 * TipoOfferta equals 1. The check runs after every data load, once the base load handling has
 * finished.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class StatoOffertaManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public StatoOffertaManager()
        {
        }

        public StatoOffertaEntity Entity => this.mEntity as StatoOffertaEntity;

        public ControlDescriptor GestitoSOL { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Any other TipoOfferta value, 0 for instance, makes GestitoSOL read-only.
            this.GestitoSOL.IsReadOnly = (this.Entity.TipoOfferta == 1) ? false : true;
        }
    }
}
