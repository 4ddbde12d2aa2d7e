/*
 * Defines two temporary-table row types, RigaEsitoPositivo and TestaEsitoNegativo, each with the
 * same three columns: document id, document date and document number. Each column is a DataMember
 * mapped by the Column attribute to a column of the same name. Each setter raises the changing and
 * changed notifications only when the value actually differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Describes one row per document.
    /// </summary>
    public class RigaEsitoPositivo : AbstractTempTableItem
    {
        #region Data Members

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                // An unchanged value raises nothing. Changing is raised before the field is
                // written, so listeners can still read the old value.
                if (this.mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get {
                return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                // The string != operator compares content, so null over null or equal text counts
                // as no change.
                if (this.mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// The fields start at 0, DateTime.MinValue and null until set.
        /// </summary>
        private int mIdDoc;
        private DateTime mDataDocumento;
        private string mNumeroDocumento;
        #endregion
    }

    /// <summary>
    /// Has the same columns and setter behaviour as RigaEsitoPositivo, but the two types share
    /// nothing except their base class, so a change made to one is not carried over to the other.
    /// </summary>
    public class TestaEsitoNegativo : AbstractTempTableItem
    {
        #region Data Members

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                if (this.mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get {
                return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        #endregion

        #region Private Members
        private int mIdDoc;
        private DateTime mDataDocumento;
        private string mNumeroDocumento;
        #endregion
    }
}
