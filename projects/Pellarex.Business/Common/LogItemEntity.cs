/*
 * A temp-table log row holding a message text and its MessageType, each mapped to a same-named
 * column through the Column attribute; both setters compare first and, only on a real change,
 * raise changing, store, then raise changed.
 */
using System;
using EDI = Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class LogItemEntity : Pellarex.EstroAF.AbstractTempTableItem
    {
        private String mMessage;
        [DataMember]
        [EDI.Column(Name = "Message")]
        public String Message
        {
            get
            {
                return mMessage;
            }

            set
            {
                // String != compares contents, so assigning an equal but separate string raises no
                // events, and null over null counts as no change.
                if (mMessage != value)
                {
                    RaiseNotifyPropertyChanging("Message");
                    mMessage = value;
                    RaiseNotifyPropertyChanged("Message");
                }
            }
        }

        private EDI.MessageType mMessageType;
        [DataMember]
        [EDI.Column(Name = "MessageType")]
        public EDI.MessageType MessageType
        {
            get
            {
                return mMessageType;
            }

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
