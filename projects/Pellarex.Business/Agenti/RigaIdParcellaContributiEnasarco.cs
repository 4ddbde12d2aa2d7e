/*
 * Holds one row of a temporary table keyed by IdParcella, with three decimal values and one
 * boolean. Each value is a property whose Column attribute names a column of the same name and
 * whose DataMember attribute puts it in the data contract. Every setter follows one guarded
 * pattern: only when the new value differs from the backing field does it call
 * RaiseNotifyPropertyChanging, write the field, then call RaiseNotifyPropertyChanged with the
 * property's name.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti {
    [DataContract()]
    public class RigaIdParcellaContributiEnasarco : AbstractTempTableItem {
        /// <summary>
        /// Backing fields start at 0 and false, so a newly built row reports those values until a
        /// setter assigns something else.
        /// </summary>
        private int mIdParcella;
        private decimal mContributoEnasarcoPerc;
        private decimal mEnasarcoAz;
        private decimal mEnasarcoPerc;
        private bool mMassimaleRaggiunto;

        [DataMember()]
        [Column(Name = "IdParcella")]
        public int IdParcella {
            get { return mIdParcella; }
            set {
                // Assigning the value already held does nothing and raises no notification. The
                // changing call comes before the write, so anything it triggers still reads the
                // old value through the getter.
                if (mIdParcella != value) {
                    RaiseNotifyPropertyChanging("IdParcella");
                    mIdParcella = value;
                    RaiseNotifyPropertyChanged("IdParcella");
                }
            }
        }
        [DataMember()]
        [Column(Name = "ContributoEnasarcoPerc")]
        public decimal ContributoEnasarcoPerc {
            get { return mContributoEnasarcoPerc; }
            set {
                // Decimal inequality compares numeric value, not scale. Setting 1.00m over a
                // stored 1.0m counts as no change, so the field keeps 1.0m and no notification
                // fires.
                if (mContributoEnasarcoPerc != value) {
                    RaiseNotifyPropertyChanging("ContributoEnasarcoPerc");
                    mContributoEnasarcoPerc = value;
                    RaiseNotifyPropertyChanged("ContributoEnasarcoPerc");
                }
            }
        }
        [DataMember()]
        [Column(Name = "EnasarcoAz")]
        public decimal EnasarcoAz {
            get { return mEnasarcoAz; }
            set {
                if (mEnasarcoAz != value) {
                    RaiseNotifyPropertyChanging("EnasarcoAz");
                    mEnasarcoAz = value;
                    RaiseNotifyPropertyChanged("EnasarcoAz");
                }
            }
        }
        [DataMember()]
        [Column(Name = "EnasarcoPerc")]
        public decimal EnasarcoPerc {
            get { return mEnasarcoPerc; }
            set {
                if (mEnasarcoPerc != value) {
                    RaiseNotifyPropertyChanging("EnasarcoPerc");
                    mEnasarcoPerc = value;
                    RaiseNotifyPropertyChanged("EnasarcoPerc");
                }
            }
        }
        [DataMember()]
        [Column(Name = "MassimaleRaggiunto")]
        public bool MassimaleRaggiunto {
            get { return mMassimaleRaggiunto; }
            set {
                if (mMassimaleRaggiunto != value) {
                    RaiseNotifyPropertyChanging("MassimaleRaggiunto");
                    mMassimaleRaggiunto = value;
                    RaiseNotifyPropertyChanged("MassimaleRaggiunto");
                }
            }
        }
    }
}
