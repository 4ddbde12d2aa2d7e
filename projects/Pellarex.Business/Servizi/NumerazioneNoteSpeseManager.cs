/*
 * Numbering card for expense-note classes. Anno is limited to 1900–2100, and after Insert, Modify
 * or Duplicate AbilitaControlli sets the editable fields. Class code and year open for Insert and
 * Duplicate and lock for Modify. Numerazione is only ever set read-only here, when
 * ClasseNoteSpeseUtilizzata is true; no line sets it editable. OnDataChanged, OnDataLoaded and
 * OnDataSlaveChanged only call the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Servizi;

namespace Pellarex.Servizi {
    public class NumerazioneNoteSpeseManager : UIManagerBase {
        private CardCommand mServerCommand;
        public NumerazioneNoteSpeseEntity Entity {
            get { return (NumerazioneNoteSpeseEntity)this.mEntity; }
        }
        public NumerazioneNoteSpeseManager()
        {

        }
        public NumericControlDescriptor Anno { get; protected set; }
        public ControlDescriptor Numerazione { get; protected set; }
        public ControlDescriptor CodClasse { get; protected set; }
        public override void OnInit() {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.Anno.MaxValue = 2100;
            this.Anno.MinValue = 1900;
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
        }
        /// <summary>
        /// Insert and Duplicate open the key fields and Modify closes them; any other action
        /// changes nothing.
        /// </summary>
        protected override void OnAfterAction(string action) {
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
                this.AbilitaControlli(action);
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
        }
        /// <summary>
        /// Returns an empty message list for every action and does not call the base
        /// implementation.
        /// </summary>
        protected override MessageList OnBeforeAction(string action) {
            return new MessageList();
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e) {
            base.OnDataSlaveChanged(e);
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
        /// Without an else branch, an unused class keeps whatever read-only state Numerazione
        /// already had.
        /// </summary>
        private void AbilitaNumerazione() {
            if(this.Entity.ClasseNoteSpeseUtilizzata == true) {
                this.Numerazione.IsReadOnly = true;
            }
        }
    }
}
