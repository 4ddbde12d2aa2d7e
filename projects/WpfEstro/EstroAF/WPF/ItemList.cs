/*
 * Backs the four window registries with a list keyed by item name. Lookups compare names
 * case-insensitively and return the first match. Clear closes items from last to first and removes
 * each one, even when its Close throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.WPF
{
    public class ItemList<T> : IEnumerable<T> where T : IItem
    {
        protected List<T> mList = new List<T>();
        internal void Add(T item)
        {
            mList.Add(item);
        }
        public void Clear()
        {
            while (mList.Count > 0)
            {
                // The last item is taken each time. The finally block removes it, so the loop
                // advances even though Close may already have removed it by name, in which case
                // List.Remove just returns false.
                var element = mList[mList.Count - 1];
                try
                {
                    element.Close();
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    Remove(element);
                }
            }
        }
        public void Remove(T item)
        {
            mList.Remove(item);
        }
        /// <summary>
        /// Removes the first item whose name matches case-insensitively. An absent name does
        /// nothing.
        /// </summary>
        public void Remove(string itemName)
        {
            if (Contains(itemName))
            {
                var item = this[itemName];
                Remove(item);
            }
        }
        public bool Contains(string itemName)
        {
            return this[itemName] != null;
        }
        public bool Contains(T item)
        {
            return mList.Contains(item);
        }
        public T this[string itemName]
        {
            get
            {
                // Names are lowered before comparing, so "Orders" and "ORDERS" match. With no
                // match the result is default(T), which is null for the item classes here.
                return mList.FirstOrDefault(a => a.ItemName.ToLower() == itemName.ToLower());
            }
        }
        public int Count => mList.Count;

        public void ForEach(Action<T> action)
        {
            // Runs over a copy, so the action may add or remove items, for example by closing a
            // window, without breaking the iteration.
            mList.ToList().ForEach(action);
        }
        public T Single(Predicate<T> predicate)
        {
            // Returns null when nothing matches and throws when more than one item matches.
            return mList.SingleOrDefault(a => predicate(a));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mList.GetEnumerator();
        }
    }
}
