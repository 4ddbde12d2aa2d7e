/*
 * Holds one row with an integer error id, an error text and a MessageType, as an
 * AbstractTempTableItem that can be serialized through its DataContract. Each setter compares the
 * new value with the stored field. Only when they differ does it call RaiseNotifyPropertyChanging,
 * write the field and then call RaiseNotifyPropertyChanged, so assigning an equal value raises
 * nothing.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Qualita {
    /// <summary>
    /// The DataContract namespace is part of the serialized contract, so both ends of an exchange
    /// must use the same string; changing it breaks interoperability.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativoImpostaQualificazioneFornitori : AbstractTempTableItem
    {
        #region Properties

        private int mIdErrore;
        /// <summary>
        /// Tipo errore
        /// </summary>
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                // The field is written between the two calls, so code run by the changing call
                // still reads the old value through the getter and code run by the changed call
                // reads the new one.
                if (mIdErrore != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        private string mErrore;
        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                // String != compares text, so a different instance with equal text raises nothing,
                // while null and an empty string count as a change.
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        private MessageType mTipoErrore;
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        #endregion Properties
    }
}
