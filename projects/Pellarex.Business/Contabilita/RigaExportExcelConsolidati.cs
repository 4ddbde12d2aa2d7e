/*
 * Describes one temp-table row holding a period code, an account code, a balance, a counterparty
 * company code and an Infragruppo flag, each mapped to a column and raising Changing then Changed
 * only when an assigned value differs from the stored one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaExportExcelConsolidati : AbstractTempTableItem
    {
        #region Constructor
        public RigaExportExcelConsolidati()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Periodo reads the column CodPeriodo; the property and column names differ, and the
        /// notifications carry the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPeriodo")]
        public String Periodo
        {
            get
            {
                return mPeriodo;
            }
            set
            {
                if (mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        /// <summary>
        /// Conto maps to the column CodConto in the same way.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public String Conto
        {
            get
            {
                return mConto;
            }
            set
            {
                if (mConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }
        /// <summary>
        /// Decimal equality ignores trailing zeros, so assigning 12.50m over 12.5m is no change;
        /// negative balances are accepted like any other value.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo")]
        public Decimal Saldo
        {
            get
            {
                return mSaldo;
            }
            set
            {
                if (mSaldo != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    this.RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }
        /// <summary>
        /// The column CodAzienda backs AziendaControparte, so queries and this property use
        /// different names for the same value.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public String AziendaControparte
        {
            get
            {
                return mAziendaControparte;
            }
            set
            {
                if (mAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaControparte");
                    mAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }
        /// <summary>
        /// A Boolean defaults to false, so a row that is never assigned Infragruppo reads as false.
        /// </summary>
        [DataMember]
        [Column(Name = "Infragruppo")]
        public Boolean Infragruppo
        {
            get
            {
                return mInfragruppo;
            }
            set
            {
                if (mInfragruppo != value)
                {
                    this.RaiseNotifyPropertyChanging("Infragruppo");
                    mInfragruppo = value;
                    this.RaiseNotifyPropertyChanged("Infragruppo");
                }
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// The fields start at null, 0m and false; the Changing and Changed pair fires only when a
        /// setter receives a value different from these.
        /// </summary>
        private String mPeriodo;
        private String mConto;
        private Decimal mSaldo;
        private String mAziendaControparte;
        private Boolean mInfragruppo;
        #endregion
    }
}
