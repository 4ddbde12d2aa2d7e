/*
 * Holds one row with an integer relation id, an error text and its MessageType, exposed as
 * serializable data members with column mappings. Each setter follows the same pattern: it
 * compares the new value with the stored field and, only when they differ, raises a changing
 * notification, stores the value, then raises a changed notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaEsitoNegativoFatturazioneScontrini : AbstractTempTableItem
    {
        #region Members

        private int mIdDocRelationInfo;
        private string mErrore;
        private MessageType mTipoErrore;

        #endregion

        #region Public properties

        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get
            {
                return this.mIdDocRelationInfo;
            }
            set
            {
                // Equal assignments return without any notification, so listeners see only real
                // changes.
                if (this.mIdDocRelationInfo != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    this.mIdDocRelationInfo = value;
                    this.RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get
            {
                return this.mErrore;
            }
            set
            {
                // String != compares content, so assigning an equal but separate string raises
                // nothing, while null to "" counts as a change.
                if (this.mErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    this.mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get
            {
                return this.mTipoErrore;
            }
            set
            {
                // Enum values compare by underlying number.
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        #endregion
    }
}
