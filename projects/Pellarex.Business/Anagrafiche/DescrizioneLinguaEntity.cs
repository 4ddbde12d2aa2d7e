/*
 * Wraps one extended-description string as a modal entity exchanged as a data contract member, and
 * reports each real change through changing and changed notifications.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Holds one extended description. OnIsValid adds no messages, so any value, including null,
    /// passes validation.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.gestionale.example/entity")]
    public class DescrizioneLinguaEntity : AbstractModalEntity
    {
        private string mDescrizioneEstesa;

        public DescrizioneLinguaEntity()
        {

        }

        [DataMemberAttribute()]
        public string DescrizioneEstesa
        {
            get
            {
                return mDescrizioneEstesa;
            }
            set
            {
                if (mDescrizioneEstesa != value)
                {
                    // Changing is raised before the field is written, so its listeners still see
                    // the old text; changed follows the write.
                    RaiseNotifyPropertyChanging("DescrizioneEstesa");
                    mDescrizioneEstesa = value;
                    RaiseNotifyPropertyChanged("DescrizioneEstesa");
                }
            }
        }
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
