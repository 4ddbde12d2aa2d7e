/*
 * Extends ContabilizzazioneProvvisorieEntity with one serializable data member, Provvisorie, held
 * as a TempTable1N. Its setter does nothing when the new value equals the current one. Otherwise
 * it raises a changing notification, stores the value, then raises a changed notification.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneProvvisorieOrdiniEntity : ContabilizzazioneProvvisorieEntity
    {
        private TempTable1N mProvvisorie;

        [System.Runtime.Serialization.DataMember]
        public TempTable1N Provvisorie
        {
            get { return mProvvisorie; }
            set
            {
                if (mProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("Provvisorie");
                    mProvvisorie = value;
                    RaiseNotifyPropertyChanged("Provvisorie");
                }
            }
        }
    }
}
