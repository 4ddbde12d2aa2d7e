using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.Items
{
    /// <summary>
    /// Elenco ordinato di valori (nomi di colonne, valori o contenitori nascosti) che notifica
    /// ogni aggiunta e rimozione con ListChanged. Un valore già presente non è aggiunto di nuovo.
    /// </summary>
    public class ItemList<T> : IEnumerable<T>, IDisposable
    {
        private List<T> mList = new List<T>();
        private readonly object mSyncObject = new object();

        public event EventHandler<ListChangedEventArg<T>> ListChanged;

        public int Count
        {
            get
            {
                lock (mSyncObject)
                {
                    return mList.Count;
                }
            }
        }

        public void Add(T item)
        {
            lock (mSyncObject)
            {
                if (mList.Contains(item))
                {
                    return;
                }
                mList.Add(item);
            }
            OnListChanged(item, ItemState.Added);
        }

        public void Remove(T item)
        {
            bool removed;
            lock (mSyncObject)
            {
                removed = mList.Remove(item);
            }
            if (removed)
            {
                OnListChanged(item, ItemState.Deleted);
            }
        }

        /// <summary>
        /// Toglie tutti i valori, notificando la rimozione di ciascuno.
        /// </summary>
        public void Clear()
        {
            List<T> removed;
            lock (mSyncObject)
            {
                removed = mList.ToList();
                mList.Clear();
            }
            foreach (T item in removed)
            {
                OnListChanged(item, ItemState.Deleted);
            }
        }

        public bool Contains(T item)
        {
            lock (mSyncObject)
            {
                return mList.Contains(item);
            }
        }

        private void OnListChanged(T item, ItemState state)
        {
            ListChanged?.Invoke(this, new ListChangedEventArg<T>(item, state));
        }

        /// <summary>
        /// Enumera una copia, così l'elenco può cambiare durante l'enumerazione.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (mSyncObject)
            {
                return mList.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void IDisposable.Dispose()
        {
            ListChanged = null;
            lock (mSyncObject)
            {
                mList.Clear();
            }
        }
    }
}
