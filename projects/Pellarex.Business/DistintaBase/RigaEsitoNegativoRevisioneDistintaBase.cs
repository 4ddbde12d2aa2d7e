/*
 * Describes one row holding a distinta id, an error message and a MessageType, built on
 * AbstractTempTableItem. Each value is both a data-contract member and a mapped Column. Every
 * setter follows one pattern: when the new value differs, it calls RaiseNotifyPropertyChanging,
 * writes the field, then calls RaiseNotifyPropertyChanged, passing the property name as a literal
 * string. So at the first call the field still holds the old value.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativoRevisioneDistintaBase : AbstractTempTableItem
    {
        #region private fields

        private int mIdDistina;
        private string mMessaggioErrore;
        private MessageType mTipoErrore;

        #endregion

        #region public properties

        /// <summary>
        /// Restituisce o imposta l'Id della distinta
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistina; }
            set
            {
                // Assigning the current value returns without either notification, so repeated
                // writes of the same id stay silent.
                if (mIdDistina != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistina = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il messaggio di errore
        /// </summary>
        [DataMember]
        [Column(Name = "Errore")]
        public string MessaggioErrore
        {
            get { return mMessaggioErrore; }
            set
            {
                // String != compares contents, so a new string instance with the same text raises
                // nothing, while going from null to an empty string counts as a change.
                if (mMessaggioErrore != value)
                {
                    RaiseNotifyPropertyChanging("MessaggioErrore");
                    mMessaggioErrore = value;
                    RaiseNotifyPropertyChanged("MessaggioErrore");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il tipo di errore
        /// </summary>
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
        #endregion
    }
}
