/*
 * Declares an abstract data-contract row, built on AbstractTempTableItem, that carries a
 * declaration id, a caller type and caller ids, a module id, a sample number and an outcome, each
 * mapped to a named column. Every property except RelationInfo uses the same setter pattern: it
 * compares the new value with its backing field and, only on a real change, raises the changing
 * notification, stores the value and raises the changed notification, in that order. Being
 * abstract, this type is only used through derived classes, which can add their own columns.
 */
namespace Pellarex.Qualita {
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public abstract class RigaStoricoMaster : AbstractTempTableItem {
        /// <summary>
        /// Backing fields for the notifying properties; the ints start at 0 and the enums at their
        /// zero value until a setter assigns them.
        /// </summary>
        private int mIdDichiarazione;
        private Pellarex.Enum.TipoChiamanteDichiarazione mTipoChiamante;
        private int mIdChiamante;
        private int mIdModulo;
        private int mIdRigaChiamante;
        private int mNrCampione;
        private Pellarex.Enum.Esito mEsito;

        /// <summary>
        /// Unlike the other members, this is an auto-property, so assigning it raises no changing
        /// or changed notification and listeners are not told when it changes.
        /// </summary>
        [DataMember()]
        [Column(Name = "RelationInfo")]
        public string RelationInfo { get; set; }

        [DataMember()]
        [Column(Name = "IdDichiarazione")]
        public int IdDichiarazione {
            get {
                return mIdDichiarazione;
            }
            set {
                // An equal value skips both notifications, so assigning the same id twice produces
                // no events. Raising the changing event before the store lets listeners still read
                // the old value from the field.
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
        public int IdChiamante {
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
        [Column(Name = "IdModulo")]
        public int IdModulo {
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
        [Column(Name = "IdRigaChiamante")]
        public int IdRigaChiamante {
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
        [Column(Name = "NrCampione")]
        public int NrCampione {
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
        /// The column is named EsitoRiga while the property and its notifications use Esito, so
        /// anything that refers to the column by name must use EsitoRiga.
        /// </summary>
        [DataMember()]
        [Column(Name = "EsitoRiga")]
        public Pellarex.Enum.Esito Esito {
            get {
                return mEsito;
            }
            set {
                if ((mEsito != value)) {
                    this.RaiseNotifyPropertyChanging("Esito");
                    mEsito = value;
                    this.RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
    }
}
