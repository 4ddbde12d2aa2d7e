/*
 * Error row for a temporary table that holds a message type and a text. Each setter compares the
 * new value with the stored one and acts only when they differ: it raises the changing event,
 * stores the value, then raises the changed event.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErrore : AbstractTempTableItem
    {

        private MessageType mTipoErrore;
        [DataMember]
        public MessageType TipoErrore
        {
            get
            {
                return mTipoErrore;
            }
            set
            {
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        private string mMessaggio;
        [DataMember]
        public string Messaggio
        {
            get
            {
                return mMessaggio;
            }
            set
            {
                // For strings, != compares content, so assigning equal text, or null over null,
                // raises no events.
                if (this.mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
}
