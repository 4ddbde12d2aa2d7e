/*
 * Describes a simulated mail send for one anagrafica: the item name, the template id, the
 * anagrafica id and type, and the address lines, as SimulazioneInvioEmailRiga items, it would go
 * to. It is a data-view entity whose ItemName and IdAnagrafica carry the Required attribute; every
 * setter raises changing and changed notifications only when the value differs.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class SimulazioneInvioMailEntity : AbstractDataViewEntity
    {
        private string mItemName;
        private int mTemplateId;
        private int mIdAnagrafica;
        private TipoAnagrafica mTipoAnagrafica;

        /// <summary>
        /// Null until assigned; nothing in this class creates the list, so readers of Righe must
        /// handle null.
        /// </summary>
        private ObservableList<SimulazioneInvioEmailRiga> mRighe;

        [RequiredAttribute]
        [DataMemberAttribute]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    this.mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        [DataMemberAttribute]
        public int TemplateId
        {
            get { return mTemplateId; }
            set
            {
                if (mTemplateId != value)
                {
                    RaiseNotifyPropertyChanging("TemplateId");
                    this.mTemplateId = value;
                    RaiseNotifyPropertyChanged("TemplateId");
                }
            }
        }

        /// <summary>
        /// Required on an int: the field can never be null, and a new instance holds 0 until set.
        /// </summary>
        [RequiredAttribute]
        [DataMemberAttribute]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMemberAttribute]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");

                }
            }
        }

        /// <summary>
        /// Only replacing the whole list goes through this setter; adding or removing lines in the
        /// current list raises nothing here.
        /// </summary>
        [DataMemberAttribute]
        public ObservableList<SimulazioneInvioEmailRiga> Righe
        {
            get => mRighe;
            set
            {
                // Reassigning the same list instance raises no notification.
                if (mRighe != value)
                {
                    RaiseNotifyPropertyChanging("Righe");
                    this.mRighe = value;
                    RaiseNotifyPropertyChanged("Righe");
                }
            }
        }

    }
}
