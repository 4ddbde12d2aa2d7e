/*
 * Holds three serializable values for an AbstractModalEntity: the DataScadenzaAssegnata date, the
 * IdBancaDittaAssegnato integer and a Scadenze TempTable. Each setter stores a new value only when
 * it differs from the current one. It raises RaiseNotifyPropertyChanging before the write and
 * RaiseNotifyPropertyChanged after it, so a listener can read the old value first and then the new
 * one.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class AssegnaBancaDittaEntity : AbstractModalEntity {
        
        private System.DateTime mDataScadenzaAssegnata;
        
        private int mIdBancaDittaAssegnato;
        
        private TempTable mScadenze;
        
        [DataMemberAttribute()]
        public System.DateTime DataScadenzaAssegnata {
            get {
                return this.mDataScadenzaAssegnata;
            }
            set {
                // DateTime != compares Ticks only, so a value that differs just in Kind counts as
                // unchanged; it is not stored and no event fires.
                if ((this.mDataScadenzaAssegnata != value)) {
                    this.RaiseNotifyPropertyChanging("DataScadenzaAssegnata");
                    this.mDataScadenzaAssegnata = value;
                    this.RaiseNotifyPropertyChanged("DataScadenzaAssegnata");
                }
            }
        }
        
        [DataMemberAttribute()]
        public int IdBancaDittaAssegnato {
            get {
                return this.mIdBancaDittaAssegnato;
            }
            set {
                if ((this.mIdBancaDittaAssegnato != value)) {
                    this.RaiseNotifyPropertyChanging("IdBancaDittaAssegnato");
                    this.mIdBancaDittaAssegnato = value;
                    this.RaiseNotifyPropertyChanged("IdBancaDittaAssegnato");
                }
            }
        }
        
        [DataMemberAttribute()]
        public TempTable Scadenze {
            get {
                return this.mScadenze;
            }
            set {
                // A TempTable that != reports as equal to the current one is ignored, and no
                // events fire.
                if ((this.mScadenze != value)) {
                    this.RaiseNotifyPropertyChanging("Scadenze");
                    this.mScadenze = value;
                    this.RaiseNotifyPropertyChanged("Scadenze");
                }
            }
        }
    }
}
