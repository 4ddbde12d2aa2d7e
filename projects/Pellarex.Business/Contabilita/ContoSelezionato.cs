/*
 * Holds one row of the '#ContoSelezionato' temporary table as a serializable object that reports
 * its own changes. Each row has identifying values (TipoCliFor, TipoConto, IdCliFor, NroControllo,
 * CodConto) and nine amounts: debit, credit and balance for the initial, period and final
 * positions. Every setter follows one pattern. It compares the new value with the backing field
 * and acts only when they differ: it raises the inherited changing notification, stores the value,
 * then raises the changed notification, each under the property's own name. Each Column attribute
 * here carries the same name as its property.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe: ContoSelezionato.
    /// Entity generata partendo dalla definizione della TEMP TABLE '#ContoSelezionato'.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContoSelezionato : AbstractTempTableItem
    {
        #region Declarations

        /// <summary>
        /// Fields are never initialised, so a new row starts with 0 in every number and null in
        /// mCodConto. Because the setters compare first, assigning 0 or null to a fresh row raises
        /// no notification.
        /// </summary>
        private short mTipoCliFor;
        private short mTipoConto;
        private int mIdCliFor;
        private int mNroControllo;
        /// <summary>
        /// The nine amounts are independent fields. No setter checks that a Saldo equals its Dare
        /// minus its Avere, or that the final values equal initial plus period, so they agree only
        /// if whoever fills the row makes them agree.
        /// </summary>
        private decimal mDareIniziale;
        private decimal mAvereIniziale;
        private decimal mSaldoIniziale;
        private decimal mDarePeriodo;
        private decimal mAverePeriodo;
        private decimal mSaldoPeriodo;
        private decimal mDareFinale;
        private decimal mAvereFinale;
        private decimal mSaldoFinale;
        private string mCodConto;

        #endregion


        #region Public Properties
        
        /// <summary>
        /// DataMember has no Name here, so data-contract serialization uses the property name
        /// "TipoCliFor" as the member name. Renaming the property changes the serialized contract.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCliFor")]
        public short TipoCliFor
        {
            get { return mTipoCliFor; }
            set
            {
                // This guard makes assigning the current value a no-op. Reloading identical data
                // raises no events and leaves the field untouched.
                if (mTipoCliFor != value)
                {
                    // The changing notification fires before the field is written, so a handler
                    // that reads TipoCliFor at that moment still sees the old value. The changed
                    // notification fires after, so its handlers see the new value. Swapping these
                    // steps would break both expectations.
                    RaiseNotifyPropertyChanging("TipoCliFor");
                    mTipoCliFor = value;
                    RaiseNotifyPropertyChanged("TipoCliFor");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoConto")]
        public short TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCliFor")]
        public int IdCliFor
        {
            get { return mIdCliFor; }
            set
            {
                if (mIdCliFor != value)
                {
                    RaiseNotifyPropertyChanging("IdCliFor");
                    mIdCliFor = value;
                    RaiseNotifyPropertyChanged("IdCliFor");
                }
            }
        }

        [DataMember]
        [Column(Name = "NroControllo")]
        public int NroControllo
        {
            get { return mNroControllo; }
            set
            {
                if (mNroControllo != value)
                {
                    RaiseNotifyPropertyChanging("NroControllo");
                    mNroControllo = value;
                    RaiseNotifyPropertyChanged("NroControllo");
                }
            }
        }

        /// <summary>
        /// Decimal inequality compares numeric value, not scale. If DareIniziale holds 10.5m and
        /// 10.50m is assigned, the test is false: the field keeps 10.5 with its original scale and
        /// no events fire.
        /// </summary>
        [DataMember]
        [Column(Name = "DareIniziale")]
        public decimal DareIniziale
        {
            get { return mDareIniziale; }
            set
            {
                if (mDareIniziale != value)
                {
                    RaiseNotifyPropertyChanging("DareIniziale");
                    mDareIniziale = value;
                    RaiseNotifyPropertyChanged("DareIniziale");
                }
            }
        }

        [DataMember]
        [Column(Name = "AvereIniziale")]
        public decimal AvereIniziale
        {
            get { return mAvereIniziale; }
            set
            {
                if (mAvereIniziale != value)
                {
                    RaiseNotifyPropertyChanging("AvereIniziale");
                    mAvereIniziale = value;
                    RaiseNotifyPropertyChanged("AvereIniziale");
                }
            }
        }

        [DataMember]
        [Column(Name = "SaldoIniziale")]
        public decimal SaldoIniziale
        {
            get { return mSaldoIniziale; }
            set
            {
                if (mSaldoIniziale != value)
                {
                    RaiseNotifyPropertyChanging("SaldoIniziale");
                    mSaldoIniziale = value;
                    RaiseNotifyPropertyChanged("SaldoIniziale");
                }
            }
        }

        /// <summary>
        /// The period amounts follow the same compare-notify-store-notify sequence. A handler on
        /// any one of them runs once per actual change, not once per assignment.
        /// </summary>
        [DataMember]
        [Column(Name = "DarePeriodo")]
        public decimal DarePeriodo
        {
            get { return mDarePeriodo; }
            set
            {
                if (mDarePeriodo != value)
                {
                    RaiseNotifyPropertyChanging("DarePeriodo");
                    mDarePeriodo = value;
                    RaiseNotifyPropertyChanged("DarePeriodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "AverePeriodo")]
        public decimal AverePeriodo
        {
            get { return mAverePeriodo; }
            set
            {
                if (mAverePeriodo != value)
                {
                    RaiseNotifyPropertyChanging("AverePeriodo");
                    mAverePeriodo = value;
                    RaiseNotifyPropertyChanged("AverePeriodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "SaldoPeriodo")]
        public decimal SaldoPeriodo
        {
            get { return mSaldoPeriodo; }
            set
            {
                if (mSaldoPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("SaldoPeriodo");
                    mSaldoPeriodo = value;
                    RaiseNotifyPropertyChanged("SaldoPeriodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "DareFinale")]
        public decimal DareFinale
        {
            get { return mDareFinale; }
            set
            {
                if (mDareFinale != value)
                {
                    RaiseNotifyPropertyChanging("DareFinale");
                    mDareFinale = value;
                    RaiseNotifyPropertyChanged("DareFinale");
                }
            }
        }

        [DataMember]
        [Column(Name = "AvereFinale")]
        public decimal AvereFinale
        {
            get { return mAvereFinale; }
            set
            {
                if (mAvereFinale != value)
                {
                    RaiseNotifyPropertyChanging("AvereFinale");
                    mAvereFinale = value;
                    RaiseNotifyPropertyChanged("AvereFinale");
                }
            }
        }

        /// <summary>
        /// SaldoFinale is stored as given. It is not derived from DareFinale and AvereFinale, nor
        /// from the initial and period balances.
        /// </summary>
        [DataMember]
        [Column(Name = "SaldoFinale")]
        public decimal SaldoFinale
        {
            get { return mSaldoFinale; }
            set
            {
                if (mSaldoFinale != value)
                {
                    RaiseNotifyPropertyChanging("SaldoFinale");
                    mSaldoFinale = value;
                    RaiseNotifyPropertyChanged("SaldoFinale");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                // String inequality compares content ordinally. "A1" to "a1" counts as a change
                // and raises both events, null to null does not, and null to "" does.
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        #endregion

    }
}
