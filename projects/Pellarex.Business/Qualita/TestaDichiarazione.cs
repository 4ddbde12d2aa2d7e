/*
 * Declares a data-contract entity, built on AbstractUpdatableEntity, that repeats the declaration,
 * caller, module and sample keys also found on RigaStoricoMaster and adds Semaforo and a Punteggio
 * score. Each column-mapped property uses a compare-then-notify setter that raises changing,
 * stores the value and raises changed only when the value differs. The two trailing members,
 * DataFineValidita and MesiValidita, are serialized but have no Column attribute and raise no
 * notifications.
 */
namespace Pellarex.Qualita {
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class TestaDichiarazione : AbstractUpdatableEntity {
        /// <summary>
        /// Int32 is the same type as the int fields of RigaStoricoMaster, so the shared keys match
        /// in type; enum fields start at their zero value.
        /// </summary>
        private Int32 mIdDichiarazione;
        private Pellarex.Enum.TipoChiamanteDichiarazione mTipoChiamante;
        private Int32 mIdChiamante;
        private Int32 mIdRigaChiamante;
        private Int32 mIdModulo;
        private Int32 mNrCampione;
        private Pellarex.Enum.TipoSemaforo mSemaforo;
        private Int32 mPunteggio;

        [DataMember()]
        [Column(Name = "IdDichiarazione")]
        public Int32 IdDichiarazione {
            get {
                return mIdDichiarazione;
            }
            set {
                // Comparing first means reassigning an equal value fires nothing; the changing
                // event is raised while the field still holds the old value, the changed event
                // once it holds the new one.
                if ((mIdDichiarazione != value)) {
                    this.RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "TipoChiamante")]
        public Pellarex.Enum.TipoChiamanteDichiarazione TipoChiamante {
            get {
                return mTipoChiamante;
            }
            set {
                if ((mTipoChiamante != value)) {
                    this.RaiseNotifyPropertyChanging("TipoChiamante");
                    mTipoChiamante = value;
                    this.RaiseNotifyPropertyChanged("TipoChiamante");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdChiamante")]
        public Int32 IdChiamante {
            get {
                return mIdChiamante;
            }
            set {
                if ((mIdChiamante != value)) {
                    this.RaiseNotifyPropertyChanging("IdChiamante");
                    mIdChiamante = value;
                    this.RaiseNotifyPropertyChanged("IdChiamante");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdRigaChiamante")]
        public Int32 IdRigaChiamante {
            get {
                return mIdRigaChiamante;
            }
            set {
                if ((mIdRigaChiamante != value)) {
                    this.RaiseNotifyPropertyChanging("IdRigaChiamante");
                    mIdRigaChiamante = value;
                    this.RaiseNotifyPropertyChanged("IdRigaChiamante");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdModulo")]
        public Int32 IdModulo {
            get {
                return mIdModulo;
            }
            set {
                if ((mIdModulo != value)) {
                    this.RaiseNotifyPropertyChanging("IdModulo");
                    mIdModulo = value;
                    this.RaiseNotifyPropertyChanged("IdModulo");
                }
            }
        }

        [DataMember()]
        [Column(Name = "NrCampione")]
        public Int32 NrCampione {
            get {
                return mNrCampione;
            }
            set {
                if ((mNrCampione != value)) {
                    this.RaiseNotifyPropertyChanging("NrCampione");
                    mNrCampione = value;
                    this.RaiseNotifyPropertyChanged("NrCampione");
                }
            }
        }

        /// <summary>
        /// Semaforo and Punteggio are set independently: this class neither derives one from the
        /// other nor checks a range, so any Int32 score, negatives included, is accepted.
        /// </summary>
        [DataMember()]
        [Column(Name = "Semaforo")]
        public Pellarex.Enum.TipoSemaforo Semaforo {
            get {
                return mSemaforo;
            }
            set {
                if ((mSemaforo != value)) {
                    this.RaiseNotifyPropertyChanging("Semaforo");
                    mSemaforo = value;
                    this.RaiseNotifyPropertyChanged("Semaforo");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Punteggio")]
        public Int32 Punteggio {
            get {
                return mPunteggio;
            }
            set {
                if ((mPunteggio != value)) {
                    this.RaiseNotifyPropertyChanging("Punteggio");
                    mPunteggio = value;
                    this.RaiseNotifyPropertyChanged("Punteggio");
                }
            }
        }

        /// <summary>
        /// Auto-property in the data contract with no Column attribute and no notifications, so
        /// changing it does not reach property-change listeners; if never assigned it stays
        /// DateTime.MinValue.
        /// </summary>
        [DataMember()]
        public DateTime DataFineValidita { get; set; }

        /// <summary>
        /// Also an auto-property with no Column attribute and no notifications; this class does not
        /// keep it in step with DataFineValidita, so setting one leaves the other unchanged.
        /// </summary>
        [DataMember()]
        public Int32 MesiValidita { get; set; }
    }
}
