/*
 * A temp-table row holding one message about a distinta: the distinta id, the message text and its
 * MessageType. Each setter compares first and raises changing and changed notifications only when
 * the value differs. Each property is bound by its Column attribute to a column of the same name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErrori : AbstractTempTableItem
    {
        /// <summary>
        /// IdDistinta stays 0 until assigned, so a row with 0 has not yet been tied to a distinta.
        /// </summary>
        private int mIdDistinta;
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get
            {
                return this.mIdDistinta;
            }

            set
            {
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Strings compare by value, so assigning equal text, even from another instance, raises no
        /// notification, while switching between null and text does.
        /// </summary>
        private string mMessaggio;
        [DataMember]
        [Column(Name = "Messaggio")]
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

        /// <summary>
        /// This is the same MessageType enum that MessageItem uses in the wizard validation, so a
        /// row keeps the severity alongside its text.
        /// </summary>
        private MessageType mTipoErrore;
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
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
