using System;

namespace Pellarex.EstroAF.Items
{
    /// <summary>
    /// Argomento dell'evento ListChanged di ItemList: l'elemento aggiunto o tolto e cosa gli è
    /// successo.
    /// </summary>
    public class ListChangedEventArg<T> : EventArgs
    {
        public ListChangedEventArg(T item, ItemState state)
        {
            Item = item;
            State = state;
        }

        public T Item { get; private set; }

        public ItemState State { get; private set; }
    }
}
