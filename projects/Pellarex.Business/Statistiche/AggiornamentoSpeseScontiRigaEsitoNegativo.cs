/*
 * Row of a temporary table for a spend and discount update line that failed. Each row carries an
 * error id, its message text and the message type, each mapped by Column to a column of the same
 * name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornamentoSpeseScontiRigaEsitoNegativo : AbstractTempTableItem
    {

        /// <summary>
        /// Each setter raises PropertyChanging and PropertyChanged only when the value actually
        /// changes, and it stores the value between the two events.
        /// </summary>
        private int mIdErrore;
        [DataMember, Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set { if (mIdErrore != value) { RaiseNotifyPropertyChanging("IdErrore"); mIdErrore = value; RaiseNotifyPropertyChanged("IdErrore"); } }
        }

        private string mErrore;
        [DataMember, Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set { if (mErrore != value) { RaiseNotifyPropertyChanging("Errore"); mErrore = value; RaiseNotifyPropertyChanged("Errore"); } }
        }

        /// <summary>
        /// Stored as the same MessageType used for validation messages, so the severity of a failed
        /// row can be read back without parsing the text.
        /// </summary>
        private MessageType mTipoErrore;
        [DataMember, Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set { if (mTipoErrore != value) { RaiseNotifyPropertyChanging("TipoErrore"); mTipoErrore = value; RaiseNotifyPropertyChanged("TipoErrore"); } }
        }
    }
}
