/*
 * Import-settings card: it creates a card command at initialisation, and after each load it locks
 * Descrizione for predefined entries and leaves it editable for the others.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Servizi;
using Pellarex.Enum;

namespace Pellarex.Servizi {
    public class ImportazioneDatiAziendaManager : UIManagerBase {
        protected CardCommand mServerCommand;
        public ControlDescriptor Descrizione { get; protected set; }
        public ImportazioneDatiAziendaManager()
        {

        }
        /// <summary>
        /// Returns null through the as cast when the loaded entity is of another type, and
        /// OnDataLoaded would then fail on Entity.Predefinito.
        /// </summary>
        public ImportazioneDatiAziendaEntity Entity {
            get {
                return this.mEntity as ImportazioneDatiAziendaEntity;
            }
        }

        public override void OnInit() {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            // Both branches assign the state, so loading a non-predefined entry after a predefined
            // one reopens Descrizione.
            if (Entity.Predefinito)
                this.Descrizione.IsReadOnly = true;
            else
                this.Descrizione.IsReadOnly = false;
        }
    }
}
