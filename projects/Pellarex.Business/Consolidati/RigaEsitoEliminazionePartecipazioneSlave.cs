/*
 * Holds one result row pairing an IdPartecipazione with a Messaggio string, stored through the
 * AbstractTempTableItem base and marked for data-contract serialization. Each setter ignores an
 * assignment equal to the current value; otherwise it raises a changing notification, writes the
 * field and then raises a changed notification.
 */
namespace Pellarex.Consolidati {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute()]
    public class RigaEsitoEliminazionePartecipazioneSlave : AbstractTempTableItem
    {        
        private int mIdPartecipazione;
        
        private string mMessaggio;

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdPartecipazione")]
        public int IdPartecipazione {
            get {
                return this.mIdPartecipazione;
            }
            set {
                // Assigning the id already held raises no notification.
                if ((this.mIdPartecipazione != value)) {
                    this.RaiseNotifyPropertyChanging("IdPartecipazione");
                    this.mIdPartecipazione = value;
                    this.RaiseNotifyPropertyChanged("IdPartecipazione");
                }
            }
        }
        
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "Messaggio")]
        public string Messaggio {
            get {
                return this.mMessaggio;
            }
            set {
                // String != compares contents ordinally and case-sensitively, so null and the
                // empty string count as different: changing null to "" still raises both
                // notifications.
                if ((this.mMessaggio != value)) {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
}
