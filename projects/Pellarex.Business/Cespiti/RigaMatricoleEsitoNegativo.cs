/*
 * Holds one row of a negative outcome: an asset code, a message text and a MessageType, the type
 * SpeseManStraordEntity uses as severity when it builds a MessageItem. It is a serializable
 * AbstractTempTableItem whose Column names equal the property names. Each setter skips unchanged
 * values and otherwise stores the field between a changing and a changed notification.
 */
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità RigaMatricoleEsitoNegativo: Generazione Matricole Cespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMatricoleEsitoNegativo : AbstractTempTableItem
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
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }
        #endregion
        #region Messaggio

        private string mMessaggio;

        /// <summary>
        /// Messaggio is stored as given: null, empty and duplicate text are all accepted, and a
        /// string equal to the current one raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        #endregion

        #region TipoErrore

        private MessageType mTipoErrore;

        /// <summary>
        /// TipoErrore is compared with != before storing, so setting the same severity again
        /// notifies no one.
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
