using System;
using System.Collections;
using System.Collections.Generic;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base of the columns that offer a fixed list of entries (combo, graphic combo). The definition
    /// is itself the list of its plain Item entries, so XAML writes the entries as its children and
    /// reads them back. Every change is also passed to the subclass, which keeps the entries in its
    /// own item type.
    /// </summary>
    public abstract class AbstractItemCollectionDefinition : AbstractDefinition, IList<Item>
    {
        private readonly List<Item> mEntries = new List<Item>();

        protected AbstractItemCollectionDefinition() : base()
        {
        }

        /// <summary>
        /// The common checks of a column; the subclasses then check their entries.
        /// </summary>
        public override bool IsValid()
        {
            this.CheckCommonProperty();
            return true;
        }

        protected abstract void OnAdd(Item item);
        protected abstract void OnInsert(int index, Item item);
        protected abstract void OnRemoveAt(int index);
        protected abstract void OnRemove(Item item);
        protected abstract void OnClear();
        protected abstract void OnCopyTo(Item[] array, int arrayIndex);

        /// <summary>
        /// Replacing an entry removes the old one from the subclass and inserts the new one at the
        /// same index.
        /// </summary>
        public Item this[int index]
        {
            get { return mEntries[index]; }
            set
            {
                mEntries[index] = value;
                OnRemoveAt(index);
                OnInsert(index, value);
            }
        }

        public int Count
        {
            get { return mEntries.Count; }
        }

        bool ICollection<Item>.IsReadOnly
        {
            get { return false; }
        }

        public void Add(Item item)
        {
            mEntries.Add(item);
            OnAdd(item);
        }

        public void Insert(int index, Item item)
        {
            mEntries.Insert(index, item);
            OnInsert(index, item);
        }

        public void RemoveAt(int index)
        {
            mEntries.RemoveAt(index);
            OnRemoveAt(index);
        }

        /// <summary>
        /// False when the entry is not in the list; the subclass is then left alone.
        /// </summary>
        public bool Remove(Item item)
        {
            if (!mEntries.Remove(item))
            {
                return false;
            }
            OnRemove(item);
            return true;
        }

        public void Clear()
        {
            mEntries.Clear();
            OnClear();
        }

        public bool Contains(Item item)
        {
            return mEntries.Contains(item);
        }

        public int IndexOf(Item item)
        {
            return mEntries.IndexOf(item);
        }

        public void CopyTo(Item[] array, int arrayIndex)
        {
            mEntries.CopyTo(array, arrayIndex);
            OnCopyTo(array, arrayIndex);
        }

        public IEnumerator<Item> GetEnumerator()
        {
            return mEntries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
