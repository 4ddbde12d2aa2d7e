/*
 * Extends GenerazioneFileBonificiEntity with one serialized member, Simulazione, a temp-table
 * reference that raises change notifications when replaced.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class GenerazioneFileSEPAEntity : GenerazioneFileBonificiEntity
    {
        public GenerazioneFileSEPAEntity()
            : base()
        {
        }

        private TempTable1N mSimulazione;

        [DataMember]
        public TempTable1N Simulazione
        {
            get { return mSimulazione; }
            set 
            {
                // ReferenceEquals means assigning another instance with identical contents still
                // counts as a change and raises both notifications.
                if (!object.ReferenceEquals(mSimulazione, value))
                {
                    RaiseNotifyPropertyChanging("Simulazione");
                    mSimulazione = value;
                    RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }
    }
}
