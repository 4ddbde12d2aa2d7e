/*
 * Connector configuration card with a fixed synchronisation grid: OnInit forbids adding and
 * deleting rows. On every data load, frequency values 1, 2, 3 and 4 are added to the hidden values
 * of the RigheSincronizzazione_Frequency combo.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
namespace Pellarex.Servizi {
    public class ConfigurazioneConnettoreTilbyManager : UIManagerBase {
        protected CardCommand mServerCommand;
        /// <summary>
        /// Direct cast, so an entity of another type throws InvalidCastException instead of
        /// yielding null.
        /// </summary>
        public ConfigurazioneConnettoreTilbyEntity Entity { get { return (ConfigurazioneConnettoreTilbyEntity)this.mEntity; } }
        public GridControlDescriptor RigheSincronizzazione { get; protected set; }
        public ComboControlDescriptor RigheSincronizzazione_Frequency { get; protected set; }
        public override void OnInit() {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.RigheSincronizzazione.AllowAddNew = false;
            this.RigheSincronizzazione.AllowDelete = false;
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            this.ImpostaVisibilitaColonneFrequenzaConnettoreProduzione();
        }
        /// <summary>
        /// Being virtual, a derived manager can override which frequency values are hidden. It runs
        /// on every load and adds to HiddenValues without clearing it first.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneFrequenzaConnettoreProduzione() {
            this.RigheSincronizzazione_Frequency.HiddenValues.Add(1);
            this.RigheSincronizzazione_Frequency.HiddenValues.Add(2);
            this.RigheSincronizzazione_Frequency.HiddenValues.Add(3);
            this.RigheSincronizzazione_Frequency.HiddenValues.Add(4);
        }
    }
}
