/*
 * Describes one temp-table row carrying a document id, a year and a document date. Every setter
 * compares the new value with the current one, raises PropertyChanging, stores it and raises
 * PropertyChanged, and it skips all three steps when the value is unchanged.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContract]
    public class RigaEsitoNegativoFirrMaster : AbstractTempTableItem
    {
        #region Fields

        /// <summary>
        /// Backs IdDocumento, whose Column name is IdDoc while its notifications carry IdDocumento.
        /// Column lookups and property listeners must therefore use different strings.
        /// </summary>
        private int mIdDocumento;

        private int mAnno;

        private DateTime mDataDocumento;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id doc number.
        /// </summary>
        /// <value>
        /// The id doc number.
        /// </value>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Gets or sets the anno.
        /// </summary>
        /// <value>
        /// The anno.
        /// </value>
        [DataMember, Column(Name = "Anno")]
        public int Anno
        {
            get { return this.mAnno; }
            set
            {
                if (this.mAnno != value)
                {
                    // An int field starts at 0, so assigning 0 to a fresh row raises nothing, and
                    // the first nonzero year raises both events.
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Gets or sets the data doc.
        /// </summary>
        /// <value>
        /// The data doc.
        /// </value>
        [DataMember, Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // DateTime != compares only ticks and ignores Kind. A value that differs from the
                // stored one only in Kind is not stored and raises no notification.
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        #endregion
    }
}
