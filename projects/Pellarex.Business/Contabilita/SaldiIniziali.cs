/*
 * Holds one row of the '#SaldiIniziali' temporary table. It carries the same identifying columns
 * as ContoSelezionato (TipoCliFor, TipoConto, IdCliFor, NroControllo, CodConto) with a single
 * Dare/Avere/Saldo group instead of three. Each setter ignores an assignment equal to the stored
 * value. Otherwise it raises the inherited changing notification, writes the field and raises the
 * changed notification, using the property name, which here always matches the Column name.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe: SaldiIniziali.
    /// Entity generata partendo dalla definizione della TEMP TABLE '#SaldiIniziali'.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SaldiIniziali : AbstractTempTableItem
    {
        #region Declarations

        /// <summary>
        /// Fields start at 0 for the numbers and null for mCodConto. Assigning those defaults to a
        /// new row raises no events.
        /// </summary>
        private short mTipoCliFor;
        private short mTipoConto;
        private int mIdCliFor;
        private int mNroControllo;
        private decimal mDare;
        private decimal mAvere;
        private decimal mSaldo;
        private string mCodConto;

        #endregion


        #region Public Properties
        
        /// <summary>
        /// With no Name on DataMember, the serialized member name is the property name, here
        /// identical to the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCliFor")]
        public short TipoCliFor
        {
            get { return mTipoCliFor; }
            set
            {
                if (mTipoCliFor != value)
                {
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

        /// <summary>
        /// IdCliFor and TipoCliFor use the same column names as ContoSelezionato, so rows of both
        /// classes can be matched on these values. This class does not do the matching.
        /// </summary>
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
        /// Dare, Avere and Saldo are independent stored values, and no setter checks that Saldo
        /// equals Dare minus Avere. Decimal comparison ignores scale: 0m and 0.00m are equal, so
        /// neither triggers a change.
        /// </summary>
        [DataMember]
        [Column(Name = "Dare")]
        public decimal Dare
        {
            get { return mDare; }
            set
            {
                if (mDare != value)
                {
                    RaiseNotifyPropertyChanging("Dare");
                    mDare = value;
                    RaiseNotifyPropertyChanged("Dare");
                }
            }
        }

        [DataMember]
        [Column(Name = "Avere")]
        public decimal Avere
        {
            get { return mAvere; }
            set
            {
                if (mAvere != value)
                {
                    RaiseNotifyPropertyChanging("Avere");
                    mAvere = value;
                    RaiseNotifyPropertyChanged("Avere");
                }
            }
        }

        /// <summary>
        /// Saldo raises its own notifications only. Changing Dare or Avere does not touch it or
        /// notify for it.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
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
                // Ordinal string comparison: a change of case in CodConto is a change, null to
                // null is not, and null to "" is.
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
