/*
 * An AbstractModalEntity holding identifiers, descriptive strings, the names of two temporary
 * tables, a list of RigaTemporaneoScadenzeManutenzione rows and several decimal amounts. Every
 * property is a DataMember whose setter stores and notifies only when the value changes. The table
 * names, the row list and the amounts are each set separately, and none is derived from another in
 * this class.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using Pellarex.Scadenziario;
    using System.Runtime.Serialization;

    [DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class ModificaScadenzeEntity : AbstractModalEntity {
        /// <summary>
        /// Identifiers are ints that default to 0; the setters accept any value.
        /// </summary>
        private int mIdScadenza;

        /// <summary>
        /// TipoAnagrafica is an int, not an enum, so any number is stored.
        /// </summary>
        private int mTipoAnagrafica;

        private string mRagioneSociale;

        private string mDivisa;

        private int mIdAnagrafica;

        /// <summary>
        /// Only the names of the temporary tables are kept, as strings, not the tables themselves.
        /// These names travel with the entity when it is serialized.
        /// </summary>
        private string mTempTableNameManutenzioneRate;

        private string mTempTableNameScadenzeNuove;

        /// <summary>
        /// Both type arguments of ObservableList1N are RigaTemporaneoScadenzeManutenzione. The list
        /// starts null until assigned.
        /// </summary>
        private ObservableList1N<RigaTemporaneoScadenzeManutenzione, RigaTemporaneoScadenzeManutenzione> mRigheScadenze;

        /// <summary>
        /// Scostamento, TotaleApertura and TotaleScadenza are stored as given; nothing in this
        /// class computes Scostamento from the two totals.
        /// </summary>
        private decimal mScostamento;

        private decimal mTotaleApertura;

        private decimal mTotaleScadenza;

        /// <summary>
        /// SogliaAutorizzazione is only stored; this class never compares it with Scostamento or
        /// the totals.
        /// </summary>
        private decimal mSogliaAutorizzazione;

        [DataMemberAttribute()]
        public int IdScadenza {
            get {
                return this.mIdScadenza;
            }
            set {
                if ((this.mIdScadenza != value)) {
                    this.RaiseNotifyPropertyChanging("IdScadenza");
                    this.mIdScadenza = value;
                    this.RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [DataMemberAttribute()]
        public int TipoAnagrafica {
            get {
                return this.mTipoAnagrafica;
            }
            set {
                if ((this.mTipoAnagrafica != value)) {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMemberAttribute()]
        public string RagioneSociale {
            get {
                return this.mRagioneSociale;
            }
            set {
                // RagioneSociale may be null. Going from null to empty, or back, counts as a
                // change and notifies.
                if ((this.mRagioneSociale != value)) {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMemberAttribute()]
        public string Divisa {
            get {
                return this.mDivisa;
            }
            set {
                // Divisa is a free string compared ordinally, so a different letter case counts as
                // a change.
                if ((this.mDivisa != value)) {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMemberAttribute()]
        public int IdAnagrafica {
            get {
                return this.mIdAnagrafica;
            }
            set {
                if ((this.mIdAnagrafica != value)) {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMemberAttribute()]
        public string TempTableNameManutenzioneRate {
            get {
                return this.mTempTableNameManutenzioneRate;
            }
            set {
                if ((this.mTempTableNameManutenzioneRate != value)) {
                    this.RaiseNotifyPropertyChanging("TempTableNameManutenzioneRate");
                    this.mTempTableNameManutenzioneRate = value;
                    this.RaiseNotifyPropertyChanged("TempTableNameManutenzioneRate");
                }
            }
        }

        [DataMemberAttribute()]
        public string TempTableNameScadenzeNuove {
            get {
                return this.mTempTableNameScadenzeNuove;
            }
            set {
                if ((this.mTempTableNameScadenzeNuove != value)) {
                    this.RaiseNotifyPropertyChanging("TempTableNameScadenzeNuove");
                    this.mTempTableNameScadenzeNuove = value;
                    this.RaiseNotifyPropertyChanged("TempTableNameScadenzeNuove");
                }
            }
        }

        [DataMemberAttribute()]
        public ObservableList1N<RigaTemporaneoScadenzeManutenzione, RigaTemporaneoScadenzeManutenzione> RigheScadenze {
            get {
                return this.mRigheScadenze;
            }
            set {
                // Assigning a new list instance notifies. Edits within the current list do not go
                // through here.
                if ((this.mRigheScadenze != value)) {
                    this.RaiseNotifyPropertyChanging("RigheScadenze");
                    this.mRigheScadenze = value;
                    this.RaiseNotifyPropertyChanged("RigheScadenze");
                }
            }
        }

        [DataMemberAttribute()]
        public decimal Scostamento {
            get {
                return this.mScostamento;
            }
            set {
                // Decimal comparison ignores trailing zeros, so writing 5.00m over 5.0m raises
                // nothing and keeps the stored scale.
                if ((this.mScostamento != value)) {
                    this.RaiseNotifyPropertyChanging("Scostamento");
                    this.mScostamento = value;
                    this.RaiseNotifyPropertyChanged("Scostamento");
                }
            }
        }

        [DataMemberAttribute()]
        public decimal TotaleApertura {
            get {
                return this.mTotaleApertura;
            }
            set {
                if ((this.mTotaleApertura != value)) {
                    this.RaiseNotifyPropertyChanging("TotaleApertura");
                    this.mTotaleApertura = value;
                    this.RaiseNotifyPropertyChanged("TotaleApertura");
                }
            }
        }

        [DataMemberAttribute()]
        public decimal TotaleScadenza {
            get {
                return this.mTotaleScadenza;
            }
            set {
                if ((this.mTotaleScadenza != value)) {
                    this.RaiseNotifyPropertyChanging("TotaleScadenza");
                    this.mTotaleScadenza = value;
                    this.RaiseNotifyPropertyChanged("TotaleScadenza");
                }
            }
        }

        [DataMemberAttribute()]
        public decimal SogliaAutorizzazione {
            get {
                return this.mSogliaAutorizzazione;
            }
            set {
                if ((this.mSogliaAutorizzazione != value)) {
                    this.RaiseNotifyPropertyChanging("SogliaAutorizzazione");
                    this.mSogliaAutorizzazione = value;
                    this.RaiseNotifyPropertyChanged("SogliaAutorizzazione");
                }
            }
        }
    }
}
