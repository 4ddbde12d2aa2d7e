namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Detail row of a failed send: the error text and its MessageType, under the same IdErrore
    /// column name as InvioMailTestaEsitoNegativo.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailRigaEsitoNegativo : AbstractTempTableItem
    {
        #region PRIVATE MEMBERS
        private int mIdErrore;
        private string mErrore;
        /// <summary>
        /// Holds the MessageType value equal to zero until it is set.
        /// </summary>
        private MessageType mTipoErrore;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Get or set the property IdErrore.
        /// This property is NOT NULLABLE.
        /// Type of this field is PrimaryKey.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        /// <summary>
        /// Get or set the property Errore.
        /// This property is NOT NULLABLE.
        /// Type of this field is Descrizione.
        /// </summary>
        [DataMember()]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                if (mErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        /// <summary>
        /// Get or set the property TipoErrore.
        /// This property is NOT NULLABLE.
        /// Type of this field is TipoErrore.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                // Enum values compare by their underlying number, so assigning the current type
                // again raises nothing.
                if (mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        #endregion
    }
}
