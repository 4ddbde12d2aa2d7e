/*
 * Describes one error row from image loading: a MessageType and a text, each raising changing and
 * changed notifications only when the new value differs. It is the element type of the RigheErrore
 * list in CaricamentoImmaginiArticoloEntity, and it derives from AbstractTempTableItem rather than
 * the action-entity base.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErroreCaricamentoImmagini : AbstractTempTableItem
    {
        private MessageType mTipoErrore;
        [DataMember()]
        public MessageType TipoErrore
        {
            get
            {
                return this.mTipoErrore;
            }
            set
            {
                // Enum comparison is by value, so reassigning the same MessageType raises nothing.
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        private string mMessaggio;
        [DataMember()]
        public string Messaggio
        {
            get
            {
                return this.mMessaggio;
            }
            set
            {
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
