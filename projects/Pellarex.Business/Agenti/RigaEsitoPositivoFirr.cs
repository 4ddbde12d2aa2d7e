/*
 * Describes one temp-table row with a document id, a document date and a year. The three
 * properties share one change-notification pattern and are serialized through DataMember, while
 * the private fields only hold the current values.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContract]
    public class RigaEsitoPositivoFirr : AbstractTempTableItem
    {
        #region Fields

        private int mIdDoc;

        private DateTime mDataDocumento;

        private int mAnno;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id doc.
        /// </summary>
        /// <value>
        /// The id doc.
        /// </value>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                // PropertyChanging fires before the field is written, so handlers can still read
                // the old IdDoc. PropertyChanged fires after, so they read the new one, and an
                // equal value skips both.
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Gets or sets the data documento.
        /// </summary>
        /// <value>
        /// The data documento.
        /// </value>
        [DataMember, Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                // The DateTime comparison ignores Kind, so only a change in ticks is stored and
                // announced.
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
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
                // Assigning the current year, including 0 on a new row, leaves the field untouched
                // and raises no events.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        #endregion
    }
}
