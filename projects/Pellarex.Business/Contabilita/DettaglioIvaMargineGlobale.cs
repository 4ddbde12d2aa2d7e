/*
 * One row of a temporary table as an AbstractTempTableItem: year, period, VAT code, sales total,
 * sales VAT, CoeffRiparto and purchases total. Each property carries a ColumnAttribute naming its
 * source column and a DataMember for serialization. Each setter stores and notifies only when the
 * value changes. DettaglioIvaMargineEntity holds these rows in its DettaglioIvaMargineGlobale
 * list.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// TempTableItem for managing DettaglioIvaMargineGlobale
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioIvaMargineGlobale : AbstractTempTableItem {
        /// <summary>
        /// Anno and Periodo are plain ints with no range check, so any value, including 0 or a
        /// negative, is stored.
        /// </summary>
        private int mAnno;

        private int mPeriodo;

        /// <summary>
        /// Strings start null. Null and empty compare as different under !=, so switching between
        /// them does raise notifications.
        /// </summary>
        private string mCodIva;

        private decimal mTotVendite;

        private decimal mIvaVendite;

        /// <summary>
        /// CoeffRiparto is stored as given; nothing here ties it to the sales or purchase amounts.
        /// </summary>
        private decimal mCoeffRiparto;

        private decimal mTotAcquisti;

        /// <summary>
        /// Anno property.
        /// </summary>
        [ColumnAttribute("Anno")]
        [DataMemberAttribute()]
        public int Anno {
            get {
                return this.mAnno;
            }
            set {
                if ((this.mAnno != value)) {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Periodo property.
        /// </summary>
        [ColumnAttribute("Periodo")]
        [DataMemberAttribute()]
        public int Periodo {
            get {
                return this.mPeriodo;
            }
            set {
                if ((this.mPeriodo != value)) {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// CodIva property.
        /// </summary>
        [ColumnAttribute("CodIvaScorporo")]
        [DataMemberAttribute()]
        public string CodIva {
            // The column this maps to is CodIvaScorporo, not CodIva. Column lookups use that name,
            // while code and the DataMember use CodIva.
            get {
                return this.mCodIva;
            }
            set {
                // String != compares ordinally, case included, so "a" over "A" counts as a change.
                if ((this.mCodIva != value)) {
                    this.RaiseNotifyPropertyChanging("CodIva");
                    this.mCodIva = value;
                    this.RaiseNotifyPropertyChanged("CodIva");
                }
            }
        }

        /// <summary>
        /// TotVendite property.
        /// </summary>
        [ColumnAttribute("TotVendite")]
        [DataMemberAttribute()]
        public decimal TotVendite {
            get {
                return this.mTotVendite;
            }
            set {
                // TotVendite and IvaVendite are independent stored amounts; no member here
                // computes one from the other.
                if ((this.mTotVendite != value)) {
                    this.RaiseNotifyPropertyChanging("TotVendite");
                    this.mTotVendite = value;
                    this.RaiseNotifyPropertyChanged("TotVendite");
                }
            }
        }

        /// <summary>
        /// IvaVendite property.
        /// </summary>
        [ColumnAttribute("IvaVendite")]
        [DataMemberAttribute()]
        public decimal IvaVendite {
            get {
                return this.mIvaVendite;
            }
            set {
                if ((this.mIvaVendite != value)) {
                    this.RaiseNotifyPropertyChanging("IvaVendite");
                    this.mIvaVendite = value;
                    this.RaiseNotifyPropertyChanged("IvaVendite");
                }
            }
        }

        /// <summary>
        /// CoeffRiparto property.
        /// </summary>
        [ColumnAttribute("CoeffRiparto")]
        [DataMemberAttribute()]
        public decimal CoeffRiparto {
            get {
                return this.mCoeffRiparto;
            }
            set {
                if ((this.mCoeffRiparto != value)) {
                    this.RaiseNotifyPropertyChanging("CoeffRiparto");
                    this.mCoeffRiparto = value;
                    this.RaiseNotifyPropertyChanged("CoeffRiparto");
                }
            }
        }

        /// <summary>
        /// TotAcquisti property.
        /// </summary>
        [ColumnAttribute("TotAcquisti")]
        [DataMemberAttribute()]
        public decimal TotAcquisti
        {
            get
            {
                return this.mTotAcquisti;
            }
            set
            {
                // Writing an equal decimal, even one with different trailing zeros, is skipped
                // with no events.
                if ((this.mTotAcquisti != value))
                {
                    this.RaiseNotifyPropertyChanging("TotAcquisti");
                    this.mTotAcquisti = value;
                    this.RaiseNotifyPropertyChanged("TotAcquisti");
                }
            }
        }
    }
}
