/*
 * Defines one row type for a TempTable, holding an IdDoc, a NumeroDocumento and a RagioneSociale.
 * Each of these is mapped to a column of the same name and exposed to DataContract serialization.
 * Setters raise changing and changed notifications only when the new value differs from the stored
 * one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OfferteDaCancellare : AbstractTempTableItem
    {
        /// <summary>
        /// IdDoc starts at 0 and both strings start null until the row is filled.
        /// </summary>
        private Int32 mIdDoc;
        private String mNumeroDocumento;
        private String mRagioneSociale;

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
        public Int32 IdDoc
        {
            get
            {
                return this.mIdDoc;
            }
            set
            {
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get
            {
                return this.mNumeroDocumento;
            }
            set
            {
                // For strings the comparison is by content, so reassigning an equal string raises
                // nothing, while going from null to an empty string raises both notifications.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
    }
}
