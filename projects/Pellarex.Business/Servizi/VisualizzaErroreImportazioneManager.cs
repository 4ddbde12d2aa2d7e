/*
 * Modal dialog that shows an import error in the Errore field, made read-only at init so the text
 * can be read but not edited.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class VisualizzaErroreImportazioneManager : UIManagerBase {
        protected ModalCommand mServerCommand;
        public ControlDescriptor Errore { get; protected set; }
        public VisualizzaErroreImportazioneManager() { }
        public override void OnInit() {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            Errore.IsReadOnly = true;
        }
        public new VisualizzaErroreImportazioneEntity Entity {
            get { return mEntity as VisualizzaErroreImportazioneEntity; }
        }
    }
}
