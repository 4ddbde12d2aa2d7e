/*
 * Holds one row of three values on top of AbstractTempTableItem: an IdAnagrafica, a message and a
 * MessageType, each mapped to a column of the same name. Each setter raises the changing and
 * changed notifications only when the value differs.
 */
namespace Pellarex.Anagrafiche {
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    
    /// <summary>
    /// Unlike DatiAnticipay, this class carries no [DataContract] attribute, yet each of its
    /// properties has [DataMember].
    /// </summary>
    public class RigaEsitoNegativoAggiornamentoAnagrafiche : AbstractTempTableItem {
        
        private int mIdAnagrafica;
        
        private string mMessaggio;
        
        private MessageType mTipoErrore;
        
        [DataMember()]
        [Column(Name="IdAnagrafica")]
        public int IdAnagrafica {
            get {
                return this.mIdAnagrafica;
            }
            set {
                // The guard is the same as elsewhere: an id equal to the stored one, including 0
                // on a fresh row, raises no notification.
                if ((this.mIdAnagrafica != value)) {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="Messaggio")]
        public string Messaggio {
            get {
                return this.mMessaggio;
            }
            set {
                if ((this.mMessaggio != value)) {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="TipoErrore")]
        public MessageType TipoErrore {
            get {
                return this.mTipoErrore;
            }
            set {
                if ((this.mTipoErrore != value)) {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
