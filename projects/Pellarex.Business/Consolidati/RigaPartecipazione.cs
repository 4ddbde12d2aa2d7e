/*
 * Holds one line of a participation entry: its ids and line number, the causale, account and
 * company codes with their descriptions, debit and credit amounts in a VB and a non-VB set, a
 * comment, and two enum attributes of the account. It is a passive row deriving from
 * AbstractTempTableItem. Every property uses the same setter pattern: compare with the stored
 * value and do nothing on equality, otherwise raise a changing notification, write the field and
 * raise a changed notification. Codes and their descriptions are separate fields that are never
 * synchronized, so whoever fills the row must supply both. All properties carry DataMember for
 * data-contract serialization and a ColumnAttribute naming their column.
 */
namespace Pellarex.Consolidati {
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Enum;
    
    
    [DataContractAttribute()]
    public class RigaPartecipazione : AbstractTempTableItem {
        
        /// <summary>
        /// The three integer fields start at 0 and are never validated. Zero, negative and
        /// duplicate values are all accepted.
        /// </summary>
        private int mIdPartecipazione;
        
        private int mIdRiga;
        
        /// <summary>
        /// NrRiga is independent of IdRiga; nothing here keeps the two in step or checks NrRiga
        /// against other lines.
        /// </summary>
        private int mNrRiga;
        
        /// <summary>
        /// Starts null like the other strings. Setting Causale does not fill this description, and
        /// setting this description does not fill Causale.
        /// </summary>
        private string mDescrizioneCausale;
        
        private string mCausale;
        
        private string mConto;
        
        private string mDescrizioneConto;
                
        private string mAzienda;
        
        private string mDescrizioneAzienda;

        /// <summary>
        /// The four amount fields start at 0m. A line normally has debit or credit filled, but
        /// nothing here prevents both or neither from being set.
        /// </summary>
        private decimal mImportoDareVB;
        
        private decimal mImportoAvereVB;

        private decimal mImportoDare;

        private decimal mImportoAvere;

        private string mCommento;

        /// <summary>
        /// The two enum fields start at the enum's zero value until assigned, whatever member that
        /// is.
        /// </summary>
        private Pellarex.Enum.CaratteristicheContoAggregato mCaratteristicheConto;
        
        private Pellarex.Enum.NaturaContoAggregato mNaturaConto;

        /// <summary>
        /// Same property and column name as in RigaEsitoEliminazionePartecipazioneSlave, though the
        /// two classes are not linked in code.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdPartecipazione")]
        public int IdPartecipazione {
            get {
                return this.mIdPartecipazione;
            }
            set {
                if ((this.mIdPartecipazione != value)) {
                    this.RaiseNotifyPropertyChanging("IdPartecipazione");
                    this.mIdPartecipazione = value;
                    this.RaiseNotifyPropertyChanged("IdPartecipazione");
                }
            }
        }

        /// <summary>
        /// The notification string must match the property name exactly, so a rename needs both
        /// literals changed too.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga {
            get {
                return this.mIdRiga;
            }
            set {
                if ((this.mIdRiga != value)) {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "NrRiga")]
        public int NrRiga {
            get {
                return this.mNrRiga;
            }
            set {
                if ((this.mNrRiga != value)) {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "DescrizioneCausale")]
        public string DescrizioneCausale {
            get {
                return this.mDescrizioneCausale;
            }
            set {
                // The string test is ordinal and case-sensitive; replacing null with an empty
                // string counts as a change.
                if ((this.mDescrizioneCausale != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneCausale");
                    this.mDescrizioneCausale = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        /// <summary>
        /// The column is CodCausale while the notifications use Causale. Conto and Azienda follow
        /// the same Cod-prefixed column pattern.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCausale")]
        public string Causale {
            get {
                return this.mCausale;
            }
            set {
                if ((this.mCausale != value)) {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodConto")]
        public string Conto {
            get {
                return this.mConto;
            }
            set {
                if ((this.mConto != value)) {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "DescrizioneConto")]
        public string DescrizioneConto {
            get {
                return this.mDescrizioneConto;
            }
            set {
                if ((this.mDescrizioneConto != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneConto");
                    this.mDescrizioneConto = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }

        /// <summary>
        /// Azienda and DescrizioneAzienda are stored apart, so changing the code can leave a stale
        /// description behind.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodAzienda")]
        public string Azienda {
            get {
                return this.mAzienda;
            }
            set {
                if ((this.mAzienda != value)) {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda {
            get {
                return this.mDescrizioneAzienda;
            }
            set {
                if ((this.mDescrizioneAzienda != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    this.mDescrizioneAzienda = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        /// <summary>
        /// The VB amounts and ImportoDare/ImportoAvere below are separate fields. Neither set is
        /// converted from or checked against the other.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "ImportoDareVB")]
        public decimal ImportoDareVB {
            get {
                return this.mImportoDareVB;
            }
            set {
                // decimal.Equals ignores scale. With 2.5m stored, assigning 2.50m is treated as no
                // change: nothing fires and the field keeps 2.5m.
                if ((decimal.Equals(this.mImportoDareVB, value) != true)) {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB {
            get {
                return this.mImportoAvereVB;
            }
            set {
                if ((decimal.Equals(this.mImportoAvereVB, value) != true)) {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "ImportoDare")]
        public decimal ImportoDare {
            get {
                return this.mImportoDare;
            }
            set {
                // Changing is raised while the old amount is still in the field, and changed only
                // after the write. Handlers that need the old value must read it in the first
                // notification.
                if ((decimal.Equals(this.mImportoDare, value) != true)) {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "ImportoAvere")]
        public decimal ImportoAvere {
            get {
                return this.mImportoAvere;
            }
            set {
                if ((decimal.Equals(this.mImportoAvere, value) != true)) {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        /// <summary>
        /// Commento keeps the same name for property, column and notification.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "Commento")]
        public string Commento {
            get {
                return this.mCommento;
            }
            set {
                if ((this.mCommento != value)) {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// Enum != compares the underlying numbers. An integer cast to this enum is stored even if
        /// no member has that value.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CaratteristicheConto")]
        public Pellarex.Enum.CaratteristicheContoAggregato CaratteristicheConto {
            get {
                return this.mCaratteristicheConto;
            }
            set {
                if ((this.mCaratteristicheConto != value)) {
                    this.RaiseNotifyPropertyChanging("CaratteristicheConto");
                    this.mCaratteristicheConto = value;
                    this.RaiseNotifyPropertyChanged("CaratteristicheConto");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "NaturaConto")]
        public Pellarex.Enum.NaturaContoAggregato NaturaConto {
            get {
                return this.mNaturaConto;
            }
            set {
                // Assigning the value already held, including the default zero member on a fresh
                // row, raises no notification.
                if ((this.mNaturaConto != value)) {
                    this.RaiseNotifyPropertyChanging("NaturaConto");
                    this.mNaturaConto = value;
                    this.RaiseNotifyPropertyChanged("NaturaConto");
                }
            }
        }        
    }
}
