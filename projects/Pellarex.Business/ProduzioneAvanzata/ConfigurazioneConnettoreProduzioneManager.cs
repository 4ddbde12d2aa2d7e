/*
 * Card manager for the production connector configuration: OnInit creates the server command, and
 * on every data load four continuous frequency values are hidden from the RigheViste_Frequency
 * combo.
 */
namespace Pellarex.ProduzioneAvanzata
{
    using Pellarex.EstroAF;

    /// <summary>
    /// ConfigurazioneConnettoreProduzione
    /// </summary>
    public class ConfigurazioneConnettoreProduzioneManager : UIManagerBase
    {
        protected CardCommand mServerCommand;
        public ConfigurazioneConnettoreProduzioneEntity Entity
        {
            get { return (ConfigurazioneConnettoreProduzioneEntity)mEntity; }
        }

        /// <summary> 
        /// Control Descriptor di tipo 'RigheViste_Frequency'
        /// </summary>
        public ComboControlDescriptor RigheViste_Frequency { get; protected set; }

        /// <cardinit>
        /// </cardinit>
        public override void OnInit()
        {
            //** begin custom code **
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();

            //** end custom code **
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base load, so it applies on every load of the card.
            ImpostaVisibilitaColonneFrequenzaConnettoreProduzione();
        }

        /// <summary>
        /// Virtual so a derived manager can change which frequencies are hidden; each enum value is
        /// added to HiddenValues as its byte value.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneFrequenzaConnettoreProduzione()
        {
            //Rilevazione ad intervalli predeterminati
            RigheViste_Frequency.HiddenValues.Add((byte)Pellarex.Enum.FrequenzaConnettoreProduzione.Continuo);
            RigheViste_Frequency.HiddenValues.Add((byte)Pellarex.Enum.FrequenzaConnettoreProduzione.ContinuousByFrequency);
            RigheViste_Frequency.HiddenValues.Add((byte)Pellarex.Enum.FrequenzaConnettoreProduzione.ContinuousByDuration);
            RigheViste_Frequency.HiddenValues.Add((byte)Pellarex.Enum.FrequenzaConnettoreProduzione.ContinuousByQty);
        }
    }
}
