/*
 * Holds one error row with four values: relation info, a numeric error id, the error text and its
 * message type. Each property is a data member mapped to a column of the same name. Each setter
 * raises a changing notification, stores the value, then raises a changed notification, but only
 * when the new value differs from the stored one.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The contract namespace is part of the serialized form, so changing it breaks exchange with
    /// peers that use the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class RigaEsitoNegativoGenerazioneOrdini : AbstractTempTableItem
    {
        private String mRelationInfoErrori;
        [DataMember]
        [Column(Name = "RelationInfoErrori")]
        public String RelationInfoErrori
        {
            get
            {
                return mRelationInfoErrori;
            }
            set
            {
                // String != compares contents, so assigning an equal string, even a different
                // instance, raises no notifications.
                if (mRelationInfoErrori != value)
                {
                    // Changing is raised before the assignment so handlers can still read the old
                    // value; changed follows it.
                    RaiseNotifyPropertyChanging("RelationInfoErrori");
                    mRelationInfoErrori = value;
                    RaiseNotifyPropertyChanged("RelationInfoErrori");
                }
            }
        }

        private int mIdErrore;
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get
            {
                return mIdErrore;
            }
            set
            {
                if (mIdErrore != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        private String mErrore;
        [DataMember]
        [Column(Name = "Errore")]
        public String Errore
        {
            get
            {
                return mErrore;
            }
            set
            {
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        private MessageType mTipoErrore;
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get
            {
                return mTipoErrore;
            }
            set
            {
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
