/*
 * Extends the distinte posting wizard entity with the path of a file of insoluti to import, the
 * file's lines as a string array, and a flag for erroneous effetti. Validation keeps every
 * inherited Filtri check and adds one: the path must not be blank.
 */
namespace Pellarex.Distinte
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneInsolutiDaFileEntity: ContabilizzazioneDistinteEffettiBaseEntity
    {
        /// <summary>
        /// Uses the same notify-only-on-change setter as the base entity's filters. ContenutoFile
        /// and EffettiErrati below are plain auto-properties and raise no events.
        /// </summary>
        private string mPercorsoNomeFile;
        [DataMember]
        public string PercorsoNomeFile
        {
            get
            {
                return this.mPercorsoNomeFile;
            }

            set
            {
                if (this.mPercorsoNomeFile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    this.mPercorsoNomeFile = value;
                    this.RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        [DataMember]
        [NoTemplate]
        public string[] ContenutoFile { get; set; }

        [DataMember]
        [NoTemplate]
        public bool EffettiErrati { get; set; }

        /// <summary>
        /// Base messages are collected first. A null, empty or spaces-only path then adds one
        /// Error, using the overload that takes the affected property names as an array.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (this.CurrentState == "Filtri")
            {
                if (string.IsNullOrWhiteSpace(this.PercorsoNomeFile))
                {
                    messageList.Add(new MessageItem("Impostare il percorso del file da importare.", -1, Pellarex.EstroAF.MessageType.Error, new string[] { "PercorsoNomeFile" }));
                }
            }
        }
    }
}
