/*
 * A base class for control descriptors that show enumerable items. It holds a collection of items
 * plus two string lists, HiddenValues and ReadonlyValues. Dispose tears down all three and sets
 * the fields to null, so none of these properties can be used after disposal.
 */
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Classe che mantiene gli item da visualizzare sui controlli
    /// </summary>
    public abstract class EnumControlDescriptorBase<T> : ControlDescriptor where T : class, IEnumItem, System.ComponentModel.INotifyPropertyChanged
    {
        private EnumCollection<T> mItems = new EnumCollection<T>();
        private Items.ItemList<string> mHiddenValues = new Items.ItemList<string>();
        private Items.ItemList<string> mReadonlyValues = new Items.ItemList<string>();

        internal EnumControlDescriptorBase()
            : base()
        { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public EnumCollection<T> Collection
        {
            get { return mItems; }
        }

        public Items.ItemList<string> HiddenValues
        {
            get { return mHiddenValues; }
        }

        public Items.ItemList<string> ReadonlyValues
        {
            get { return mReadonlyValues; }
        }

        /// <summary>
        /// The base is disposed first. After that, handlers are detached from every item and from
        /// the collection before it is cleared, so no subscriber keeps a link to the released
        /// items. Both string lists are disposed through their IDisposable implementation.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();
            if (mItems != null)
            {
                foreach (var item in mItems)
                {
                    EventHelper.RemoveAllEventHandlers(item);
                }
                EventHelper.RemoveAllEventHandlers(mItems);
                mItems.Clear();
                mItems = null;
            }
            if (mHiddenValues != null)
            {
                EventHelper.RemoveAllEventHandlers(mHiddenValues);
                ((IDisposable)mHiddenValues).Dispose();
                mHiddenValues = null;
            }
            if (mReadonlyValues != null)
            {
                EventHelper.RemoveAllEventHandlers(mReadonlyValues);
                ((IDisposable)mReadonlyValues).Dispose();
                mReadonlyValues = null;
            }
        }
    }
}
