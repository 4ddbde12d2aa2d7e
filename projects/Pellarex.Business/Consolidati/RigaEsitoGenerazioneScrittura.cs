/*
 * Holds one result row describing a generated entry: an IdScrittura, the period, causale, company,
 * comment and currency codes, two fixing rates, and debit, credit and deviation amounts in two
 * parallel sets, one with a VB suffix and one without. The class only stores values; none of the
 * amounts is computed from another, so the producer of the row must fill them consistently. Every
 * property follows the same setter pattern: an equal value is ignored, otherwise a changing
 * notification is raised, the field is written and a changed notification follows. DataMember
 * marks every property for data-contract serialization, and ColumnAttribute gives the column name
 * each property is bound to.
 */
namespace Pellarex.Consolidati {
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute()]
    public class RigaEsitoGenerazioneScrittura : AbstractTempTableItem
    {
        
        /// <summary>
        /// Stays 0 until assigned; nothing in this class sets or checks it, so 0 or negative ids
        /// pass through unchanged.
        /// </summary>
        private int mIdScrittura;

        /// <summary>
        /// The string fields stay null until assigned, and a row that is never filled carries nulls
        /// for them.
        /// </summary>
        private string mPeriodo;

        private string mCausale;
        
        private string mAzienda;

        private string mCommento;

        private string mDivisa;

        /// <summary>
        /// All decimal fields start at 0m, so an unset amount cannot be told apart from a real
        /// zero.
        /// </summary>
        private decimal mFixingPatrimoniale;

        private decimal mFixingEconomico;

        private decimal mTotaleDareVB;

        private decimal mTotaleAvereVB;
        
        private decimal mScostamentoVB;
        
        private decimal mTotaleDare;

        private decimal mTotaleAvere;

        private decimal mScostamento;
                
        /// <summary>
        /// The string passed to the notifications is the property name, so renaming the property
        /// means updating both literals in its setter as well.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdScrittura")]
        public int IdScrittura {
            get {
                return this.mIdScrittura;
            }
            set {
                if ((this.mIdScrittura != value)) {
                    this.RaiseNotifyPropertyChanging("IdScrittura");
                    this.mIdScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        /// <summary>
        /// The column name is CodPeriodo while the notifications say Periodo. Code bound by column
        /// must use the first name, and property-change listeners must use the second.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodPeriodo")]
        public string Periodo {
            get {
                return this.mPeriodo;
            }
            set {
                // The comparison is ordinal and case-sensitive: changing "a" to "A" counts as a
                // change and raises both notifications.
                if ((this.mPeriodo != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// The column is CodCausale but the property and notification name is Causale. The same
        /// split applies to Azienda (CodAzienda) and Divisa (CodDivisa) below.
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

        /// <summary>
        /// Commento is the only string here whose column name matches the property name.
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

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodDivisa")]
        public string Divisa {
            get {
                return this.mDivisa;
            }
            set {
                if ((this.mDivisa != value)) {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// The two fixing values are independent fields. Setting one never touches the other or any
        /// of the totals.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "FixingPatrimoniale")]
        public decimal FixingPatrimoniale {
            get {
                return this.mFixingPatrimoniale;
            }
            set {
                // decimal.Equals compares numeric value and ignores scale. With 1.0m stored,
                // assigning 1.00m counts as equal: no notification fires and the field keeps 1.0m,
                // so a caller that needs the new scale will not get it.
                if ((decimal.Equals(this.mFixingPatrimoniale, value) != true)) {
                    this.RaiseNotifyPropertyChanging("FixingPatrimoniale");
                    this.mFixingPatrimoniale = value;
                    this.RaiseNotifyPropertyChanged("FixingPatrimoniale");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "FixingEconomico")]
        public decimal FixingEconomico {
            get {
                return this.mFixingEconomico;
            }
            set {
                if ((decimal.Equals(this.mFixingEconomico, value) != true)) {
                    this.RaiseNotifyPropertyChanging("FixingEconomico");
                    this.mFixingEconomico = value;
                    this.RaiseNotifyPropertyChanged("FixingEconomico");
                }
            }
        }
                
        /// <summary>
        /// The VB totals are a separate set of amounts from TotaleDare and TotaleAvere further
        /// down. Updating one set leaves the other as it was.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "TotaleDareVB")]
        public decimal TotaleDareVB
        {
            get {
                return this.mTotaleDareVB;
            }
            set {
                if ((decimal.Equals(this.mTotaleDareVB, value) != true)) {
                    this.RaiseNotifyPropertyChanging("TotaleDareVB");
                    this.mTotaleDareVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleDareVB");
                }
            }
        }
                
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "TotaleAvereVB")]
        public decimal TotaleAvereVB
        {
            get {
                return this.mTotaleAvereVB;
            }
            set {
                if ((decimal.Equals(this.mTotaleAvereVB, value) != true)) {
                    this.RaiseNotifyPropertyChanging("TotaleAvereVB");
                    this.mTotaleAvereVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleAvereVB");
                }
            }
        }
        
        /// <summary>
        /// Stored exactly as assigned. Nothing here derives it from TotaleDareVB and TotaleAvereVB,
        /// so it keeps its last value even after those totals change.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "ScostamentoVB")]
        public decimal ScostamentoVB
        {
            get {
                return this.mScostamentoVB;
            }
            set {
                // Changing fires before the write, so a handler of that notification still reads
                // the old value through the getter. The changed notification comes after the
                // write, when the getter returns the new one.
                if ((decimal.Equals(this.mScostamentoVB, value) != true)) {
                    this.RaiseNotifyPropertyChanging("ScostamentoVB");
                    this.mScostamentoVB = value;
                    this.RaiseNotifyPropertyChanged("ScostamentoVB");
                }
            }
        }
        
        /// <summary>
        /// TotaleDare and TotaleAvere hold the non-VB counterparts of the totals above, with the
        /// same decimal equality rule.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "TotaleDare")]
        public decimal TotaleDare
        {
            get {
                return this.mTotaleDare;
            }
            set {
                if ((decimal.Equals(this.mTotaleDare, value) != true)) {
                    this.RaiseNotifyPropertyChanging("TotaleDare");
                    this.mTotaleDare = value;
                    this.RaiseNotifyPropertyChanged("TotaleDare");
                }
            }
        }
        
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "TotaleAvere")]
        public decimal TotaleAvere
        {
            get {
                return this.mTotaleAvere;
            }
            set {
                if ((decimal.Equals(this.mTotaleAvere, value) != true)) {
                    this.RaiseNotifyPropertyChanging("TotaleAvere");
                    this.mTotaleAvere = value;
                    this.RaiseNotifyPropertyChanged("TotaleAvere");
                }
            }
        }
        
        /// <summary>
        /// Like ScostamentoVB, this is a plain stored value. It is not recomputed when TotaleDare
        /// or TotaleAvere changes.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "Scostamento")]
        public decimal Scostamento
        {
            get {
                return this.mScostamento;
            }
            set {
                // Assigning -0m while 0m is stored counts as equal under decimal.Equals, so no
                // notification is raised.
                if ((decimal.Equals(this.mScostamento, value) != true)) {
                    this.RaiseNotifyPropertyChanging("Scostamento");
                    this.mScostamento = value;
                    this.RaiseNotifyPropertyChanged("Scostamento");
                }
            }
        }
    }
}
