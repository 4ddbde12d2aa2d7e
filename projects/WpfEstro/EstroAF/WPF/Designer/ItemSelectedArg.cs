/*
 * Event data for a search list's ItemSelected event, holding the chosen object and a casting
 * accessor.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class ItemSelectedArg : EventArgs
    {
        public object Item { get; internal set; }

        public T Get<T>()
        {
            return (T)Item;
        }
    }
}
