/*
 * Keeps an ordered list of IEnumItem elements and turns their per-item IsSelected flags into a
 * collection-level selection. Items added through Add, Insert or the list constructor get the
 * newItem_PropertyChanged handler. When an item reports "IsSelected" turning on and
 * AllowMultipleSelection is false, every other selected item is unchecked, and PropertyChanged is
 * raised for SelectedItem and SelectedValue (or SelectedItems in multiple mode). The
 * ITrustedCollectionAccessor members read and set the selection, and their Add(T), Remove and
 * InsertAt change the list without subscribing, unsubscribing or raising events. The text, value
 * and first-letter searches look only at visible items but return indices into the full list; Add,
 * Insert, Remove, RemoveAt and Clear raise CollectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Concurrent;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Enumerativo di elementi per la visualizzazione.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EnumCollection<T> : INotifyPropertyChanged, ICloneable, ITrustedCollectionAccessor<T>, IList<T>, IList, INotifyCollectionChanged where T : class, IEnumItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Element type recorded at construction; Clear sets it to null.
        /// </summary>
        internal Type Type;
        
        /// <summary>
        /// Backing store for every list operation; each index returned by the search helpers refers
        /// to a position in this list.
        /// </summary>
        private List<T> mList;
        /// <summary>
        /// Delegate behind the explicit CollectionChanged event, invoked by OnCollectionChanged.
        /// </summary>
        private NotifyCollectionChangedEventHandler mCollectionChanged;

        /// <summary>
        /// Starts empty and in single-selection mode.
        /// </summary>
        public EnumCollection()
        {
            this.mList = new List<T>();
            this.Type = typeof(T);
            this.AllowMultipleSelection = false;
        }

        /// <summary>
        /// Keeps the caller's list instance rather than a copy, so changes made through either
        /// reference are seen by both; existing items are subscribed so the selection rule applies
        /// to them, and a null list skips that step.
        /// </summary>
        internal EnumCollection(List<T> list)
        {
            this.mList = list;
            SubscribeItemPropertyChanged();
            this.Type = typeof(T);
            this.AllowMultipleSelection = false;
        }

        private void SubscribeItemPropertyChanged()
        {
            if (mList != null)
                mList.ForEach(a => a.PropertyChanged += new PropertyChangedEventHandler(newItem_PropertyChanged));
        }


        /// <summary>
        /// False means single selection: selecting an item unchecks the others. True makes
        /// SelectedValue and SelectedItem return -1 and null, and makes their setters do nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool AllowMultipleSelection
        { get; set; }

        #region ITrustedCollectionAccessor Members

        List<T> ITrustedCollectionAccessor<T>.SelectedItems
        {
            get
            {
                // Filters through the GetIsSelected extension in list order and returns a new list
                // on each call, empty when nothing is selected.
                var sel = this.Cast<T>().Where(item => item.GetIsSelected());
                if (sel.Count() > 0)
                    return sel.ToList();
                else
                    return new List<T>();
            }
        }

        List<int> ITrustedCollectionAccessor<T>.SelectedValues
        {
            get
            {
                // Maps the selected items through GetValue, keeping list order.
                var sel = this.Cast<T>().Where(item => item.GetIsSelected()).Select(item => item.GetValue());
                if (sel.Count() > 0)
                    return sel.ToList();
                else
                    return new List<int>();
            }
        }

        int ITrustedCollectionAccessor<T>.SelectedValue
        {
            get
            {
                // In multiple-selection mode there is no single value, so -1 is returned whatever
                // is checked.
                if (AllowMultipleSelection)
                {
                    return -1;
                }
                var sel = ((ITrustedCollectionAccessor<T>)this).SelectedItems;
                if (sel.Count() > 0)
                {
                    // Takes the first selected item in list order; with items whose GetValue gives
                    // 3 and 7 both selected, the result is 3.
                    return sel[0].GetValue();
                }
                else
                    return -1;
            }
            set
            {
                // In multiple mode the assignment is ignored without error.
                if (!AllowMultipleSelection)
                {
                    // Picks the first item whose GetValue equals value and calls
                    // SetIsSelected(true). This setter unchecks nothing itself, so clearing the
                    // previous selection depends on newItem_PropertyChanged receiving the
                    // resulting IsSelected change.
                    var element = this.Cast<T>().Where(item => item.GetValue() == value);
                    if (element.Count() > 0)
                        element.First().SetIsSelected(true);
                    else
                    {
                        // No item matched: the exception message comes from TextItem, with the
                        // missing value filled into the placeholder.
                        var e = new Exception(new TextItem("il valore {0} non presente nella collezione", -1, new string[] { value.ToString() }).Text);
                        if (mList != null)
                        {
                            // Attaches each item's SearchName and SearchValue as debug data; any
                            // failure while building it is swallowed so the not-found exception
                            // below is still thrown.
                            try
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendLine("Valori dell'enumerativo");
                                foreach (T item in mList)
                                {
                                    sb.AppendLine(string.Format("{0}: {1}", Convert.ToString(item.SearchName), Convert.ToString(item.SearchValue)));
                                }
                                e.AddDebugData(sb.ToString());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        throw e;
                    }
                }
            }
        }

        T ITrustedCollectionAccessor<T>.SelectedItem
        {
            get
            {
                if (AllowMultipleSelection)
                    return null;
                var sel = ((ITrustedCollectionAccessor<T>)this).SelectedItems;
                if (sel.Count() > 0)
                {
                    // Returns the last selected item in list order, or null when none is selected.
                    return sel.Last();
                }
                else
                    return null;
            }
            set
            {
                if (!AllowMultipleSelection)
                {
                    // Matches by T's Equals, so an equal but distinct instance also counts; an
                    // object with no match throws.
                    var element = this.Cast<T>().Where(item => item.Equals(value));
                    if (element.Count() > 0)
                        element.First().SetIsSelected(true);
                    else
                        throw new Exception(new TextItem("l'oggetto non è presente nella collezione", -1).Text);
                }
            }
        }
        #endregion
        

        /// <summary>
        /// Empty string when there is no single selection, which includes every case where
        /// AllowMultipleSelection is true.
        /// </summary>
        public string SelectedName
        {
            get
            {
                var item = ((ITrustedCollectionAccessor<T>)this).SelectedItem;
                if (item != null)
                    return item.SearchName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Direct access to the backing list; the setter replaces the slot without subscribing the
        /// new item or raising CollectionChanged.
        /// </summary>
        public T this[int position]
        {
            get
            {
                return this.mList[position];
            }
            set
            {
                this.mList[position] = value;
            }
        }

        /// <summary>
        /// Returns the first item whose SearchValue equals value, or null; invisible items are
        /// included.
        /// </summary>
        public T FindByValue(int value)
        {
            return this.mList.Where(a => a.SearchValue == value).FirstOrDefault();
        }

        /// <summary>
        /// Compares with string ==, which is ordinal and case-sensitive, so "name" does not match
        /// "Name".
        /// </summary>
        public T FindByName(string name)
        {
            return this.mList.Where(a => a.SearchName == name).FirstOrDefault();
        }

        public int Count
        {
            get
            {
                return this.mList.Count;
            }
        }



        #region Add
        /// <summary>
        /// A null sequence throws ArgumentNullException. Items are added one at a time, so a null
        /// element partway through throws after the earlier ones have already been added and
        /// announced.
        /// </summary>
        internal void Add(IEnumerable<T> list)
        {
            if (list == null)
                throw new ArgumentNullException();
            foreach (T item in list)
            {
                this.Add(item);
            }
        }


        public void Add(T item)
        {
            AddCore(item);
        }



        /// <summary>
        /// Shared by the Add overloads and the IList Add. It rejects null, subscribes the item
        /// before storing it so its selection changes are handled at once, and then raises an Add
        /// CollectionChanged.
        /// </summary>
        private void AddCore(T item)
        {
            if (item == null)
                throw new ArgumentNullException();

            item.PropertyChanged += new PropertyChangedEventHandler(newItem_PropertyChanged);
            this.mList.Add(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }
        #endregion

        #region NotifyPropertyChanged

       

        /// <summary>
        /// Reacts only to "IsSelected". Example in single mode with A selected: setting
        /// B.IsSelected to true unchecks A through UnCheckOthers, then raises SelectedItem and
        /// SelectedValue; a nested IsSelected event from A, if raised, finds A unselected and
        /// raises nothing. In multiple mode SelectedItems is raised on every IsSelected change,
        /// whether on or off.
        /// </summary>
        void newItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                T currentSelected = (T)sender;
                if (currentSelected.GetIsSelected())
                {
                    if (!AllowMultipleSelection)
                    {
                        UnCheckOthers(currentSelected);
                    }

                    // Deselecting an item in single mode raises neither of these.
                    NotifyPropertyChanged("SelectedItem");
                    NotifyPropertyChanged("SelectedValue");
                }

                if (AllowMultipleSelection)
                    NotifyPropertyChanged("SelectedItems");
            }
        }       

        private void UnCheckOthers(T currentSelected)
        {
            // Compares with T's Equals, so any item equal to the sender stays checked as well.
            var OtherSelected = this.Cast<T>().Where(item => (!item.Equals(currentSelected)) && item.GetIsSelected());
            if (OtherSelected.Count() > 0)
            {
                // ToArray fixes the set of items first, so unchecking them does not change what
                // the lazy query is enumerating.
                foreach (var track in OtherSelected.ToArray())
                {
                    track.SetIsSelected(false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Cerca all'interno della collezione un valore corrispondente al testo specificato
        /// </summary>
        /// <param name="startPosition">Posizione da cui iniziare a cercare</param>
        /// <param name="value">Voce da cercare</param>
        /// <returns>L'indice della posizione </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ContainsText(int startPosition, string value)
        {
            if (startPosition < 0)
                startPosition = 0;            
            // Searches only visible items by exact GetText equality and returns the match's index
            // in the full list. With a hidden item at 0 and "B" at 1, searching "B" gives 1; -1
            // means no visible item matches.
            var list = GetVisibleList();
            var temp = list.FirstOrDefault(a => a.GetText() == value);
            if (temp == null)
                return -1;
            else
                return this.mList.IndexOf(temp);
        }
       
        /// <summary>
        /// Cerca all'interno della collezione un valore corrispondente al testo specificato
        /// </summary>
        /// <param name="text">Voce da cercare</param>
        /// <returns>L'indice della posizione </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ContainsText(string text)
        {
            return ContainsText(0, text);
        }

        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ContainsValue(int startPosition, int value)
        {
            if (startPosition < 0)
                startPosition = 0;
            var list = GetVisibleList();
            // GetValue is passed through Convert.ToInt32 before comparing; only visible items are
            // checked, and the result is a full-list index or -1.
            var temp = list.FirstOrDefault(a => Convert.ToInt32(a.GetValue()) == value);
            if (temp == null)
                return -1;
            else
                return this.mList.IndexOf(temp);           
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ContainsValue(int value)
        {
            return ContainsValue(0, value);
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Contains(int startPosition, T value)
        {
            // Returns the index of the first item from startPosition onward that equals value, or
            // Count when none does (e.g. 3 for a three-item list), which is the not-found result
            // operator == tests for; value must not be null, since Equals is called on it.
            int position = 0;
            //Contains like .NET Framework
            for (position = startPosition; position < this.mList.Count; position++)
            {
                if (value.Equals(this[position]))
                    break;
            }
            
            return position;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int StartWith(char firstChar)
        {
            return StartWith(0, firstChar);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int StartWith(int startIndex, char firstChar)
        {
            // Searches from startIndex to the end, then wraps round to 0..startIndex-1. With
            // "Alpha", "Beta", "Apple": StartWith(1, 'a') gives 2, while StartWith(3, 'a') finds
            // nothing in the first range and wraps round to give 0.
            int result = StartWith(startIndex, mList.Count, firstChar);
            if (result == -1 && startIndex>0)
            {
                return StartWith(0, startIndex - 1, firstChar);
            }
            else
                return result;
        }

        private int StartWith(int startIndex, int endIndex, char firstChar)
        {
            var list = GetVisibleList();

            // Bounds are inclusive and are checked against each visible item's position in the
            // full list; both sides are lowercased with the current culture's ToLower, so the
            // match ignores case.
            var temp = list.Where(a => { int i = this.mList.IndexOf(a); return i >= startIndex && i <= endIndex; })
                .FirstOrDefault(a => a.GetText().ToLower().StartsWith(firstChar.ToString().ToLower())); 
            if (temp == null)
                return -1;
            else
                return this.mList.IndexOf(temp);
        }

        public List<T> GetVisibleList()
        {
            // Items that return null for "IsVisible" count as visible; a new list is built on each
            // call.
            return this.mList.Where(a => a.Get("IsVisible") == null || Convert.ToBoolean(a.Get("IsVisible"))).ToList();
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Backing delegate for the explicit PropertyChanged, raised through NotifyPropertyChanged.
        /// </summary>
        protected event PropertyChangedEventHandler mPropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                mPropertyChanged += value;
            }
            remove
            {
                mPropertyChanged -= value;
            }
        }

        protected void NotifyPropertyChanged(string p)
        {
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        #endregion

               
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerator GetEnumerator()
        {
            // Returns null when there is no backing list.
            if (mList != null)
                return this.mList.GetEnumerator();
            else
                return null;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Builds a copy by cloning each item through ICloneable, so T must implement
            // ICloneable or the cast throws InvalidCastException. Adding through Add subscribes
            // the clones, and the new collection starts with AllowMultipleSelection false.
            EnumCollection<T> result = new EnumCollection<T>();
            foreach (T item in this.mList)
            {
                result.Add((T)((ICloneable)item).Clone());
            }
            return result;
        }
        #endregion

        public static bool operator ==(EnumCollection<T> one, EnumCollection<T> other)
        {
            // Two nulls are equal and a single null is not; Object.Equals avoids calling back into
            // this operator.
            if (Object.Equals(one, null) && Object.Equals(other, null))
                return true;
            if (Object.Equals(one, null) || Object.Equals(other, null))
                return false;
            if (one.Count != other.Count)
                return false;
            //escluso il controllo per la proprietà selezionata
            bool result = true;
            // Checks only that each item of one appears somewhere in other by T's Equals, so order
            // does not matter: {A, B} equals {B, A}.
            foreach (T item in one)
            {
                if (other.Contains(0, item) >= other.Count)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        public static bool operator !=(EnumCollection<T> one, EnumCollection<T> other)
        {
            return !(one == other);
        }

        /// <summary>
        /// Adds to the backing list only: no PropertyChanged subscription and no CollectionChanged.
        /// </summary>
        void ITrustedCollectionAccessor<T>.Add(T newItem)
        {
            this.mList.Add(newItem);
        }

        void ITrustedCollectionAccessor<T>.Add(EnumCollection<T> list)
        {
            // Goes through the public add path, so these items are subscribed and announced.
            Add((IEnumerable<T>)list);
        }

        void ITrustedCollectionAccessor<T>.Remove(T item)
        {
            // Removes the item without unsubscribing it or raising CollectionChanged.
            this.mList.Remove(item);
        }

        /// <summary>
        /// Inserts with no subscription or event; List.Insert throws ArgumentOutOfRangeException
        /// for a position outside 0..Count.
        /// </summary>
        void ITrustedCollectionAccessor<T>.InsertAt(T item, int position)
        {
            this.mList.Insert(position, item);
        }

        #region IList
        #region IEnumerable
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return (IEnumerator<T>)this.mList.GetEnumerator();
        }
        #endregion
        #region ICollection
        public void Clear()
        {
            // Unsubscribes every item before clearing; a new delegate for the same method removes
            // the one added earlier, because delegates compare by target and method.
            this.mList.ForEach(a => a.PropertyChanged -= new PropertyChangedEventHandler(newItem_PropertyChanged));
            this.mList.Clear();
            Type = null;
            // Reset carries no item list, so listeners have to re-read the whole collection.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion
        #region IList
        public int IndexOf(T  item)
        {
            return IndexOfCore(item);
        }

        private int IndexOfCore(T value)
        {
           return this.mList.IndexOf((T) value);
        }


        public void Insert(int index, T item)
        {
             InsertCore(index, item);
        }

        private void InsertCore(int index, T item)
        {
            // Subscribes first, then inserts and reports the item together with its index.
            item.PropertyChanged += new PropertyChangedEventHandler(newItem_PropertyChanged);
            this.mList.Insert(index, (T)item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(int index)
        {
            // The item is read first because the unsubscription and the event still need it after
            // removal; an out-of-range index throws before anything changes.
            T item = this.mList[index];
            this.mList.RemoveAt(index);
            item.PropertyChanged -= new PropertyChangedEventHandler(newItem_PropertyChanged);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }
        #endregion
        #region ICollection
        public bool Contains(T item)
        {
            return ContainsCore(item);
        }

        private bool ContainsCore(T item)
        {
            return this.mList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            CopyToCore(array, arrayIndex);
        }

        private void CopyToCore(T[] array, int arrayIndex)
        {
            this.mList.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            return RemoveCore(item);
        }

        private bool RemoveCore(T item)
        {
            // The index is taken before removal because the Remove event reports the position the
            // item had.
            int index = this.mList.IndexOf(item);
            var _result = this.mList.Remove(item);
            if (_result)
                item.PropertyChanged -= new PropertyChangedEventHandler(newItem_PropertyChanged);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return _result;
        }
        #endregion
        #endregion
        #region IList
        public int Add(object value)
        {
            // Non-T values are ignored. The return value comes from IndexOf: -1 for a non-T,
            // otherwise the first index holding that item.
            var item = value as T;
            if (item!=null)
                AddCore(item);
            return this.IndexOf(value);
        }

        public bool Contains(object value)
        {
            // A null or non-T value returns false without searching.
            T item = value as T;
            return item!=null && ContainsCore(item);
        }

        public int IndexOf(object value)
        {
            var item = value as T;
            if (item!=null)
                return IndexOfCore(item);
            return -1;
        }

        /// <summary>
        /// Inserts an item to the <see cref="IList"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="value"/> should be inserted.</param>
        /// <param name="value">The object to insert into the <see cref="IList"/>.</param>
        public void Insert(int index, object value)
        {
            // Non-T values are skipped without error.
            var item = value as T;
            if (item != null)
                InsertCore(index, item);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="IList"/>.
        /// </summary>
        /// <param name="value">The object to remove from the <see cref="IList"/>.</param>
        public void Remove(object value)
        {
            T item = value as T;
            if (item != null)
                RemoveCore((T) item);
        }

        object IList.this[int index]
        {
            get { return mList[index]; }
            set
            {
                // A non-T value leaves the slot unchanged; a T replaces it without subscription or
                // event.
                T item = value as T;
                if (item!=null)
                    mList[index] = item;
            }
        }
        #endregion
        #region ICollection
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.mList).CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Locking on SyncRoot locks the backing list itself.
        /// </summary>
        public object SyncRoot
        {
            get { return this.mList; }
        }
        #endregion



        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add { mCollectionChanged += value; }
            remove { mCollectionChanged -= value; }
        }

        /// <summary>
        /// Invokes the handlers synchronously on the calling thread for each announced change.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedEventArgs arg)
        {
            if (mCollectionChanged != null)
                mCollectionChanged(this, arg);
        }

    }
}
