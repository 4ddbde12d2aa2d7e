/*
 * Holds a modal error dialog's message text and a TextItem title, both serialized. Setters notify
 * before and after a change and skip equal values.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class ErrorDetailEntity: AbstractModalEntity
    {
        private string mMessage;
        [DataMember]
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
        /// Unlike Message, Title is a TextItem object, and its field stays null until assigned.
        /// </summary>
        private TextItem mTitle;
        [DataMember]
        public TextItem Title
        {
            get { return mTitle; }
            set
            {
                if (mTitle != value)
                {
                    RaiseNotifyPropertyChanging("Title");
                    mTitle = value;
                    RaiseNotifyPropertyChanged("Title");
                }
            }
        }

    }
}
