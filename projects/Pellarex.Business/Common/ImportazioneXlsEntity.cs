/*
 * Describes an Excel import: a user-side path, a server file path, a card entity and a message
 * list. Only the path raises change notifications. The other members are plain auto-properties.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ImportazioneXlsEntity : AbstractModalEntity
    {

        #region [Properties]

        private String mPercorsoNomeFile;
        [DataMember, Required]
        public String PercorsoNomeFile
        {
            get { return mPercorsoNomeFile; }
            set
            {
                if (mPercorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        [DataMember]
        public string FullPathServerFile { get; set; }

        [DataMember]
        public MessageList MessageList { get; set; }

        [DataMember]
        public AbstractCardEntity CardEntity { get; set; }

        public ImportazioneXlsEntity()
        {
            // Gives a fresh instance an empty message list, so callers can add messages to it
            // without a null check.
            MessageList = new MessageList();
        }

        #endregion

    }
}
