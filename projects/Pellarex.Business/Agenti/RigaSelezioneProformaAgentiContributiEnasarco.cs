/*
 * Holds one row of a temporary table made of five integer identifiers. Each identifier is a
 * property whose Column attribute names a column of the same name and whose DataMember attribute
 * includes it in the data contract. The setters share one guarded pattern, so the class has no
 * logic beyond storing values and reporting real changes through the two notification methods it
 * calls.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti {
    [DataContract()]
    public class RigaSelezioneProformaAgentiContributiEnasarco : AbstractTempTableItem {
        /// <summary>
        /// All five fields default to 0, so a row whose identifiers were never set cannot be told
        /// apart from one explicitly set to 0.
        /// </summary>
        private int mIdRiga;
        private int mIdDocEnasarco;
        private int mIdRigaEnasarco;
        private int mIdAnagrafica;
        private int mIdFornitore;

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga {
            get { return mIdRiga; }
            set {
                // Only a real change raises notifications: writing the same id twice is a no-op.
                // The changing call precedes the field write, so its handlers still see the
                // previous id.
                if (mIdRiga != value) {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember()]
        [Column(Name = "IdDocEnasarco")]
        public int IdDocEnasarco {
            get { return mIdDocEnasarco; }
            set {
                if (mIdDocEnasarco != value) {
                    RaiseNotifyPropertyChanging("IdDocEnasarco");
                    mIdDocEnasarco = value;
                    RaiseNotifyPropertyChanged("IdDocEnasarco");
                }
            }
        }
        [DataMember()]
        [Column(Name = "IdRigaEnasarco")]
        public int IdRigaEnasarco {
            get { return mIdRigaEnasarco; }
            set {
                if (mIdRigaEnasarco != value) {
                    RaiseNotifyPropertyChanging("IdRigaEnasarco");
                    mIdRigaEnasarco = value;
                    RaiseNotifyPropertyChanged("IdRigaEnasarco");
                }
            }
        }
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica {
            get { return mIdAnagrafica; }
            set {
                if (mIdAnagrafica != value) {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        [DataMember()]
        [Column(Name = "IdFornitore")]
        public int IdFornitore {
            get { return mIdFornitore; }
            set {
                if (mIdFornitore != value) {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }
    }
}
