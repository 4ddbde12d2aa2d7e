/*
 * Numbering card for test-report classes. Anno is bounded to 1900–2100, and after Insert, Modify
 * or Duplicate the card sets which fields are editable. Class code and year open only for new
 * records, from Insert or Duplicate. Numerazione opens unless ClasseOrdineUtilizzata reports the
 * class already in use.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Servizi;

namespace Pellarex.Servizi {
    public class NumerazioneRapportiCollaudoManager : UIManagerBase {
        protected CardCommand mServerCommand;
        /// <summary>
        /// Direct cast, so an entity of another type throws instead of returning null.
        /// </summary>
        public NumerazioneRapportiCollaudoEntity Entity {
            get { return (NumerazioneRapportiCollaudoEntity)this.mEntity; }
        }
        public NumerazioneRapportiCollaudoManager()
        {

        }
        public NumericControlDescriptor Anno { get; protected set; }
        public ControlDescriptor Numerazione { get; protected set; }
        public ControlDescriptor CodClasse { get; protected set; }
        public override void OnInit() {
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.Anno.MaxValue = 2100;
            this.Anno.MinValue = 1900;
        }
        protected override void OnAfterAction(string action) {
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
                this.AbilitaControlli(action);
        }
        private void AbilitaControlli(string action) {
            if (action == "Insert" || action == "Duplicate") {
                this.CodClasse.IsReadOnly = false;
                this.Anno.IsReadOnly = false;
            } else {
                this.CodClasse.IsReadOnly = true;
                this.Anno.IsReadOnly = true;
            }
            // Both branches assign the state: after Modify on an unused class Numerazione is
            // editable, while on a class in use it is read-only.
            if (this.Entity.ClasseOrdineUtilizzata == true)
                this.Numerazione.IsReadOnly = true;
            else
                this.Numerazione.IsReadOnly = false;
        }
    }
}
