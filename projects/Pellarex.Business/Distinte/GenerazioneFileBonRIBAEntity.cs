/*
 * Extends the transfer-file entity with a temporary table for a simulation. The table is exposed
 * as a data member whose setter raises changing and changed notifications around each real
 * replacement.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class GenerazioneFileBonRIBAEntity : GenerazioneFileBonificiEntity
    {
        private TempTable mSimulazione;

        [DataMember]
        public TempTable Simulazione 
        { 
            get => mSimulazione; 
            set 
            {
                // The check compares references, not contents. Assigning the instance already held
                // raises no events, while a different table with equal rows still raises both.
                // Changing fires before the field is replaced and Changed fires after it.
                if (!ReferenceEquals(mSimulazione, value)) 
                { 
                    RaiseNotifyPropertyChanging("Simulazione");
                    mSimulazione = value;
                    RaiseNotifyPropertyChanged("Simulazione");
                }
            } 
        }   
    }
}
