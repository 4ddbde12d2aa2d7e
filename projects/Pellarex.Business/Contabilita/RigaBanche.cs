/*
 * Holds one bank row of a VAT payment: the payment and bank identifiers, the payment date, and the
 * bank's description, branch, ABI and CAB codes, city and province. Each mapped property keeps its
 * value in a private field. When a new value differs from the stored one, the setter raises a
 * changing notification before writing the field and a changed notification after, passing the
 * property name. IdRiga is a plain auto-property with neither a Column attribute nor
 * notifications. The type is a data contract, so values travel through the DataMember properties
 * rather than the fields.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Riga della banca del versamento Iva
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaBanche : AbstractUpdatableEntity
    {
        /// <summary>
        /// Costruttore di default
        /// </summary>
        public RigaBanche()
        {

        }
        #region Properties

        /// <summary>
        /// Identificativo riga
        /// </summary>
        [DataMember]
        public int IdRiga { get; set; }

        /// <summary>
        /// Backing field for IdVersamento; writes that bypass the property raise no notifications.
        /// </summary>
        int mIdVersamento;
        /// <summary>
        /// Identificativo del versamento
        /// </summary>
        [DataMember]
        [Column(Name = "IdVersamento")]
        public int IdVersamento
        {
            get { return mIdVersamento; }
            set
            {
                // Integer equality: assigning the current value returns without notifying, so
                // assigning the same id again is silent.
                if (mIdVersamento != value)
                {
                    // Changing is raised while the field still holds the old value, and changed
                    // only after the assignment. Swapping these calls would let changing listeners
                    // read the new value through the getter.
                    RaiseNotifyPropertyChanging("IdVersamento");
                    mIdVersamento = value;
                    RaiseNotifyPropertyChanged("IdVersamento");
                }
            }
        }

        int mIdBanca;
        /// <summary>
        /// Identificativo della banca
        /// </summary>
        [DataMember]
        [Column(Name = "IdBanca")]
        public int IdBanca
        {
            get { return mIdBanca; }
            set
            {
                if (mIdBanca != value)
                {
                    RaiseNotifyPropertyChanging("IdBanca");
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged("IdBanca");
                }
            }
        }

        /// <summary>
        /// Starts as default(DateTime), which is DateTime.MinValue, until set.
        /// </summary>
        DateTime mDataVersamento;
        /// <summary>
        /// Data versamento
        /// </summary>
        [DataMember]
        [Column(Name="DataVersamento")]
        public DateTime DataVersamento
        {
            get { return mDataVersamento; }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs only in Kind
                // counts as unchanged and raises nothing.
                if (mDataVersamento != value)
                {
                    RaiseNotifyPropertyChanging("DataVersamento");
                    mDataVersamento = value;
                    RaiseNotifyPropertyChanged("DataVersamento");
                }
            }
        }

        string mDescrizione;
        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String comparison here is ordinal and case-sensitive: changing "roma" to "Roma"
                // notifies, null to null does not, and null to an empty string does.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        string mAgenzia;
        /// <summary>
        /// Agenzia
        /// </summary>
        [DataMember]
        [Column(Name = "Agenzia")]
        public string Agenzia
        {
            get { return mAgenzia; }
            set
            {
                if (mAgenzia != value)
                {
                    RaiseNotifyPropertyChanging("Agenzia");
                    mAgenzia = value;
                    RaiseNotifyPropertyChanged("Agenzia");
                }
            }
        }

        /// <summary>
        /// Exposed as CodiceABI but mapped to the column CodABI, so the property and column names
        /// differ here.
        /// </summary>
        string mCodiceABI;
        /// <summary>
        /// Codice ABI
        /// </summary>
        [DataMember]
        [Column(Name = "CodABI")]
        public string CodiceABI
        {
            get { return mCodiceABI; }
            set
            {
                if (mCodiceABI != value)
                {
                    RaiseNotifyPropertyChanging("CodiceABI");
                    mCodiceABI = value;
                    RaiseNotifyPropertyChanged("CodiceABI");
                }
            }
        }

        /// <summary>
        /// Likewise mapped to the column CodCAB rather than a column named after the property.
        /// </summary>
        string mCodiceCAB;
        /// <summary>
        /// Codice CAB
        /// </summary>
        [DataMember]
        [Column(Name = "CodCAB")]
        public string CodiceCAB
        {
            get { return mCodiceCAB; }
            set
            {
                if (mCodiceCAB != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCAB");
                    mCodiceCAB = value;
                    RaiseNotifyPropertyChanged("CodiceCAB");
                }
            }
        }

        string mCitta;
        /// <summary>
        /// Città
        /// </summary>
        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        string mProvincia;
        /// <summary>
        /// Provincia
        /// </summary>
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    // Notification names are literal strings; renaming the property without
                    // updating them would send the old name to listeners.
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        #endregion

    }
}
