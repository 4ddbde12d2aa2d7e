/*
 * Holds a collo choice for a packing list: the NumeroCollo and Volume values and the list of
 * assignment rows to choose from. Only ColliPackingList raises change notifications; NumeroCollo
 * and Volume are plain auto properties. OnIsValid adds no checks beyond the base class.
 */
using System;
using System.Xml.Serialization;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneColloPackingListEntity: AbstractModalEntity
    {
        [DataMember]
        public String NumeroCollo { get; set; }
        [DataMember]
        public decimal Volume { get; set; }

        ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione> mColliPackingList;
        [DataMember]
        public ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione> ColliPackingList
        {
            get
            {
                return mColliPackingList;
            }
            set
            {
                if (mColliPackingList != value)
                {
                    RaiseNotifyPropertyChanging("ColliPackingList");
                    mColliPackingList = value;
                    RaiseNotifyPropertyChanged("ColliPackingList");
                }
            }
        }

        public SelezioneColloPackingListEntity() {}

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
