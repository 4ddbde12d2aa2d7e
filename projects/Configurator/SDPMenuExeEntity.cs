/*
 * Menu entry of type Exe that adds a required File path and leaves all validation to
 * SDPMenuEntity.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class SDPMenuExeEntity : SDPMenuEntity
    {
        private string mFile;

        public SDPMenuExeEntity()
            : base()
        {
            // Set after base() has run, so it replaces any ItemType the base constructor assigned.
            ItemType = ES.ItemType.Exe;
        }

        protected override void OnIsValid(ES.MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
        /// <summary>
        /// Marked Required, but OnIsValid here adds no check of its own for it.
        /// </summary>
        [DataMember()]
        [ES.Required()]
        public string File
        {
            get
            {
                return mFile;
            }
            set
            {
                if (mFile != value)
                {
                    RaiseNotifyPropertyChanging("File");
                    mFile = value;
                    RaiseNotifyPropertyChanged("File");
                }
            }
        }
    }
}
