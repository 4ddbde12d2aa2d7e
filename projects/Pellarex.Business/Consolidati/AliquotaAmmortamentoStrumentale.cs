/*
 * Defines two row types built on AbstractTempTableItem: one holds the figures of a depreciation
 * quota line, the other holds a message tied to an IdCespite value. Both keep each value in a
 * private field behind a property, and the Column attribute gives the column name the property
 * maps to. Each setter returns without doing anything when the new value equals the stored one.
 * Otherwise it raises the changing notification, assigns the field, then raises the changed
 * notification. IdCespite is the only column the two types have in common, so it is what links
 * rows of one kind to rows of the other.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// One depreciation quota row. It only stores values: no property reads or updates another, so
    /// amounts such as QuotaAnnuale and QuotaPeriodo hold whatever the caller assigned and are not
    /// derived from CostoStorico or AliquotaAmmortamento here.
    /// </summary>
    public class RigaQuotaAmmortamento : AbstractTempTableItem
    {
        #region Variabili

        private string mContoImmobilizzi;
        private int mIdCespite;
        private string mCespite;
        private int mIdRiga;
        private int mNrRiga;
        private string mPeriodo;
        private string mDescrizionePeriodo;
        private decimal mCostoStorico;
        private decimal mQuotaPassivitaFiscaliDifferite;
        private decimal mFondo;
        private decimal mFondoFiscaleDifferito;
        private decimal mAliquotaAmmortamento;
        private decimal mQuotaAnnuale;
        private decimal mQuotaPeriodo;
        private decimal mQuotaFiscaleDifferita;
        /// <summary>
        /// Starts as false, like every bool field, until the caller or whatever fills the row sets
        /// it.
        /// </summary>
        private bool mGeneraQuota;
        #endregion

        #region Proprietà

        /// <summary>
        /// The column is named CodContoImmobilizzi while the property is ContoImmobilizzi, so code
        /// that looks up columns by name must use the attribute value, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoImmobilizzi")]
        public string ContoImmobilizzi
        {
            get { return mContoImmobilizzi; }
            set
            {
                // String != compares by value and is case-sensitive, so "abc" to "ABC" counts as a
                // change and raises notifications. Going from null to an empty string also counts
                // as a change.
                if (mContoImmobilizzi != value)
                {
                    // The changing notification fires while the field still holds the old value,
                    // so a listener can read the value from before the change. The changed
                    // notification fires after the assignment.
                    RaiseNotifyPropertyChanging("ContoImmobilizzi");
                    mContoImmobilizzi = value;
                    // The notification names are string literals, so renaming the property means
                    // updating them by hand to keep listeners keyed on the name working.
                    RaiseNotifyPropertyChanged("ContoImmobilizzi");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCespite")]
        public int IdCespite
        {
            get { return mIdCespite; }
            set
            {
                if (mIdCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdCespite");
                    mIdCespite = value;
                    RaiseNotifyPropertyChanged("IdCespite");
                }
            }
        }



        [DataMember]
        [Column(Name = "Cespite")]
        public string Cespite
        {
            get { return mCespite; }
            set
            {
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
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
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Maps to CodPeriodo. The readable text sits separately in DescrizionePeriodo, and setting
        /// one does not fill in the other.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizionePeriodo")]
        public string DescrizionePeriodo
        {
            get { return mDescrizionePeriodo; }
            set
            {
                if (mDescrizionePeriodo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizionePeriodo");
                    mDescrizionePeriodo = value;
                    RaiseNotifyPropertyChanged("DescrizionePeriodo");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: if the field holds 100.0m, assigning 100.00m compares
        /// equal, so no notification fires and the stored value keeps its single decimal place.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStorico")]
        public decimal CostoStorico
        {
            get { return mCostoStorico; }
            set
            {
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");                }
                }
        }

        [DataMember]
        [Column(Name = "QuotaPassivitaFiscaliDifferite")]
        public decimal QuotaPassivitaFiscaliDifferite
        {
            get { return mQuotaPassivitaFiscaliDifferite; }
            set
            {
                if (mQuotaPassivitaFiscaliDifferite != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPassivitaFiscaliDifferite");
                    mQuotaPassivitaFiscaliDifferite = value;
                    RaiseNotifyPropertyChanged("QuotaPassivitaFiscaliDifferite");
                }
            }
        }

        [DataMember]
        [Column(Name = "Fondo")]
        public decimal Fondo
        {
            get { return mFondo; }
            set
            {
                if (mFondo != value)
                {
                    RaiseNotifyPropertyChanging("Fondo");
                    mFondo = value;
                    RaiseNotifyPropertyChanged("Fondo");
                }
            }
        }

        [DataMember]
        [Column(Name = "FondoFiscaleDifferito")]
        public decimal FondoFiscaleDifferito
        {
            get { return mFondoFiscaleDifferito; }
            set
            {
                if (mFondoFiscaleDifferito != value)
                {
                    RaiseNotifyPropertyChanging("FondoFiscaleDifferito");
                    mFondoFiscaleDifferito = value;
                    RaiseNotifyPropertyChanged("FondoFiscaleDifferito");
                }
            }
        }

        /// <summary>
        /// The rate is stored exactly as assigned. There is no range check, so 0, negative values
        /// or values above 100 are all accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "AliquotaAmmortamento")]
        public decimal AliquotaAmmortamento
        {
            get { return mAliquotaAmmortamento; }
            set
            {
                if (mAliquotaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("AliquotaAmmortamento");
                    mAliquotaAmmortamento = value;
                    RaiseNotifyPropertyChanged("AliquotaAmmortamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "QuotaAnnuale")]
        public decimal QuotaAnnuale
        {
            get { return mQuotaAnnuale; }
            set
            {
                if (mQuotaAnnuale != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAnnuale");
                    mQuotaAnnuale = value;
                    RaiseNotifyPropertyChanged("QuotaAnnuale");
                }
            }
        }

        [DataMember]
        [Column(Name = "QuotaPeriodo")]
        public decimal QuotaPeriodo
        {
            get { return mQuotaPeriodo; }
            set
            {
                if (mQuotaPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPeriodo");
                    mQuotaPeriodo = value;
                    RaiseNotifyPropertyChanged("QuotaPeriodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "QuotaFiscaleDifferita")]
        public decimal QuotaFiscaleDifferita
        {
            get { return mQuotaFiscaleDifferita; }
            set
            {
                if (mQuotaFiscaleDifferita != value)
                {
                    RaiseNotifyPropertyChanging("QuotaFiscaleDifferita");
                    mQuotaFiscaleDifferita = value;
                    RaiseNotifyPropertyChanged("QuotaFiscaleDifferita");
                }
            }
        }

        /// <summary>
        /// The property is GeneraQuota but the column is DaGenerare, so the two names differ for
        /// the same flag.
        /// </summary>
        [DataMember]
        [Column(Name = "DaGenerare")]
        public bool GeneraQuota
        {
            get { return mGeneraQuota; }
            set
            {
                if (mGeneraQuota != value)
                {
                    RaiseNotifyPropertyChanging("GeneraQuota");
                    mGeneraQuota = value;
                    RaiseNotifyPropertyChanged("GeneraQuota");
                }
            }
        }

        #endregion

        #region Costruttori

        /// <summary>
        /// Leaves every field at its default: zero for the int and decimal fields, null for the
        /// strings and false for GeneraQuota.
        /// </summary>
        public RigaQuotaAmmortamento()
        {
        }
        #endregion
    }

    /// <summary>
    /// A message row keyed by IdCespite. Several rows can carry the same IdCespite, since nothing
    /// here enforces a single message per value.
    /// </summary>
    public class RigaEsitoNegativoGenerazioneAmmortamenti : AbstractTempTableItem
    {
        #region Variabili
        private int mIdCespite;
        private string mMessaggio;
        #endregion

        #region Proprietà
        [DataMember]
        [Column(Name = "IdCespite")]
        public int IdCespite
        {
            get { return mIdCespite; }
            set
            {
                // Notifications fire only when the int actually changes. Setting 0 on a new row
                // does nothing, because 0 is already the default.
                if (mIdCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdCespite");
                    mIdCespite = value;
                    RaiseNotifyPropertyChanged("IdCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        #endregion

        #region Costruttori
        /// <summary>
        /// Starts with IdCespite 0 and Messaggio null until the caller assigns them.
        /// </summary>
        public RigaEsitoNegativoGenerazioneAmmortamenti()
        {
        }
        #endregion
    }
}
