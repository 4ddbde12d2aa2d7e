/*
 * Describes one view row as a temp-table item with an item name and a description, and can copy
 * itself through the entity mapper.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class DisposableView : AbstractTempTableItem
    {
        /// <summary>
        /// Item, not Description, carries ESModaBoundValue alongside its column mapping.
        /// </summary>
        private string mItem;
        [DataMember]
        [ESModaBoundValue]
        [Column(Name = "Item")]
        public string Item
        {
            get { return mItem; }
            set
            {
                if (mItem != value)
                {
                    RaiseNotifyPropertyChanging("Item");
                    mItem = value;
                    RaiseNotifyPropertyChanged("Item");
                }
            }
        }

        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Builds a new DisposableView and copies this one's mapped state into it with
        /// EntityMapper.Copy, returning it as object.
        /// </summary>
        public override object Clone()
        {
            DisposableView item = new DisposableView();
            EntityMapper.Copy(this, item);

            return item;
        }
    }
}
