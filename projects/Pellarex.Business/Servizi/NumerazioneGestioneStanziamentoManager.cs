/*
 * Numbering card for stanziamento classes. Anno is bounded to 1900–2100, and after Insert, Modify
 * or Duplicate AbilitaControlli sets which fields can be edited. Class code and year open only
 * when a record is created (Insert or Duplicate) and lock on Modify. AbilitaNumerazione then
 * decides the numbering controls from the manual-numbering flag and from whether the class is
 * already in use.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Servizi;

namespace Pellarex.Servizi {
    public class NumerazioneGestioneStanziamentoManager : UIManagerBase {
        protected CardCommand mServerCommand;
        public NumerazioneGestioneStanziamentoEntity Entity {
            get { return (NumerazioneGestioneStanziamentoEntity)this.mEntity; }
        }
        public NumerazioneGestioneStanziamentoManager()
        {

        }
        public NumericControlDescriptor Anno { get; protected set; }
        public ControlDescriptor Numerazione { get; protected set; }
        public ControlDescriptor CodClasse { get; protected set; }
        public ControlDescriptor NumerazioneManuale { get; protected set; }
        public override void OnInit() {
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.Anno.MaxValue = 2100;
            this.Anno.MinValue = 1900;
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            string prop = e.Property;
        }
        /// <summary>
        /// Other actions leave the control states as they are.
        /// </summary>
        protected override void OnAfterAction(string action) {
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
                this.AbilitaControlli(action);
        }
        private void AbilitaControlli(string action) {
            if (action == "Insert" || action == "Duplicate") {
                this.CodClasse.IsReadOnly = false;
                this.Anno.IsReadOnly = false;
            }
            else {
                this.CodClasse.IsReadOnly = true;
                this.Anno.IsReadOnly = true;
            }
            this.AbilitaNumerazione();
        }
        /// <summary>
        /// Numerazione is locked when manual numbering is on and open otherwise. The in-use check
        /// runs last and overrides that result: NumerazioneManuale false with
        /// ClasseInterventoUtilizzata true still leaves Numerazione read-only, and
        /// NumerazioneManuale is locked as well.
        /// </summary>
        private void AbilitaNumerazione() {
            if (this.Entity.NumerazioneManuale == true)
                this.Numerazione.IsReadOnly = true;
            else
                this.Numerazione.IsReadOnly = false;
            if (this.Entity.ClasseInterventoUtilizzata == true) {
                this.NumerazioneManuale.IsReadOnly = true;
                this.Numerazione.IsReadOnly = true;
            }
        }
    }
}
