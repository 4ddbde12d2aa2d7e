/*
 * Describes one database entry in a tree: its name plus a level and a parent key. Clone produces a
 * copy through the entity mapper.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class DataBaseInformation : AbstractUpdatableEntity
    {
        private string mName;
        [ESModaBoundValue]
        [DataMember]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// TreeLevel and Parent assign directly and raise no change notifications, unlike Name.
        /// </summary>
        private short mTreeLevel;
        [DataMember]
        [Column(Name = "TreeLevel")]
        public short TreeLevel
        {
            get { return mTreeLevel; }
            set
            {
                mTreeLevel = value;
            }
        }

        private string mParent;
        [DataMember]
        [Column(Name = "Parent")]
        public string Parent
        {
            get { return mParent; }
            set
            {
                mParent = value;
            }
        }

        /// <summary>
        /// Creates a fresh instance and lets EntityMapper.Copy fill it from this one; callers
        /// receive object and must cast.
        /// </summary>
        public override object Clone()
        {
            DataBaseInformation item = new DataBaseInformation();
            EntityMapper.Copy(this, item);

            return item;
        }
    }
}
