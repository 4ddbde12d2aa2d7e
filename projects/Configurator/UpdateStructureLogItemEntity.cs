/*
 * One log row from a structure update as a temp-table item: message text and a MessageType, each
 * mapped to a column of the same name.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class UpdateStructureLogItemEntity : AbstractTempTableItem
    {
        private string mMessage;
        [DataMember]
        [Column(Name = "Message")]
        public string Message
        {
            get { return mMessage; }
            set
            {
                if (mMessage != value)
                {
                    RaiseNotifyPropertyChanging("Message");
                    mMessage = value;
                    RaiseNotifyPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// The setter compares with != before notifying, so setting the current message type again
        /// raises nothing.
        /// </summary>
        private Pellarex.EstroAF.MessageType mMessageType;
        [DataMember]
        [Column(Name = "MessageType")]
        public MessageType MessageType
        {
            get { return mMessageType; }
            set
            {
                if (mMessageType != value)
                {
                    RaiseNotifyPropertyChanging("MessageType");
                    mMessageType = value;
                    RaiseNotifyPropertyChanged("MessageType");
                }
            }
        }

    }
}
