/*
 * One account line of a reclassified balance, stored as a temp-table item: a row id, an account
 * code, a description and three amounts. Each property maps to a column through its Column
 * attribute; Conto reads CodConto and SaldoEP reads Saldo2, while the others match their property
 * names. Every setter raises changing and changed notifications only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaContiBilancioRiclassificatoVideoEntity : AbstractTempTableItem
    {
        #region protected internal member
        /// <summary>
        /// Row id, mapped to IdRiga, the same column name the row entity uses.
        /// </summary>
        private short mIdRiga;
        /// <summary>
        /// Account code, mapped to the CodConto column rather than one named Conto.
        /// </summary>
        private string mConto;
        private string mDescrizione;
        /// <summary>
        /// Three amounts held side by side: Saldo and SaldoAnnoPrecedente map to same-named
        /// columns, and SaldoEP maps to Saldo2.
        /// </summary>
        private decimal mSaldo;
        private decimal mSaldoAnnoPrecedente;
        private decimal mSaldoEP;        
        #endregion

        #region Public Properties
        [DataMember]
        [Column(Name="IdRiga")]
        public short IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get
            {
                return mConto;
            }
            set
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get
            {
                return mSaldo;
            }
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
        [Column(Name = "SaldoAnnoPrecedente")]
        public decimal SaldoAnnoPrecedente
        {
            get
            {
                return mSaldoAnnoPrecedente;
            }
            set
            {
                if (mSaldoAnnoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("SaldoAnnoPrecedente");
                    mSaldoAnnoPrecedente = value;
                    RaiseNotifyPropertyChanged("SaldoAnnoPrecedente");
                }
            }
        }

        /// <summary>
        /// The property name SaldoEP differs from its mapped column Saldo2; changing the attribute
        /// changes which column is read.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo2")]
        public decimal SaldoEP
        {
            get
            {
                return mSaldoEP;
            }
            set
            {
                if (mSaldoEP != value)
                {
                    RaiseNotifyPropertyChanging("SaldoEP");
                    mSaldoEP = value;
                    RaiseNotifyPropertyChanged("SaldoEP");
                }
            }
        }

        #endregion

        #region costructor
        /// <summary>
        /// Adds nothing to the base constructor. Strings start null and the three amounts start at
        /// 0.
        /// </summary>
        public RigaContiBilancioRiclassificatoVideoEntity() : base() { }
        #endregion
    }
}
