/*
 * Holds one row of an asset code, a description and a MessageType, as a serializable
 * AbstractTempTableItem whose Column names equal the property names. MessageType is the same type
 * SpeseManStraordEntity passes as severity to MessageItem. Each setter does nothing when the value
 * is unchanged and otherwise stores the field between a changing and a changed notification, so
 * assigning the same value again raises nothing.
 */
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità EsitoSlave: Spese manutenzione straordinaria
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsitoSlave : AbstractTempTableItem
    {

        //****************************
        // Proprietà  
        //****************************

        #region CodCespite

        private string mCodCespite;

        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                if (mCodCespite != value)
                {
                    // Raised before the store, so code reacting to it still reads the previous
                    // value through the getter.
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }
        #endregion
        #region Descrizione

        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        #region TipoErrore

        private MessageType mTipoErrore;

        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                // The notification name strings must be kept equal to the property names by hand;
                // renaming a property without them leaves listeners watching a name that no longer
                // exists.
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
