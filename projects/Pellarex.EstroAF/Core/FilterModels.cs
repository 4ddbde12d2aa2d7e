/*
 * Interfaces for paged, filtered and ordered data sources behind grid controls, and for hidden
 * accessors to enum-style item collections and column settings. Page navigation, ordering and
 * counting run asynchronously and report back through a completion callback and, for most of them,
 * an exception callback. IsFetching and LastException expose progress and the last failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Dynamic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Filters, ordering and the Allow flags are settable, while PagedData, Totals and
    /// LastException are read-only results.
    /// </summary>
    public interface IPagerSource : INotifyPropertyChanged, IDisposable
    {
        DataParameters Filters { get; set; }
        bool AllowPagerSelection { get; set; }
        bool AllowFilterBar { get; set; }
        bool AllowAddNew { get; set; }
        bool OrderedAscending { get; set; }
        /// <summary>
        /// Ordinazione
        /// </summary>
        string OrderedBy { get; set; }
        IPagedData PagedData { get; }
        void GetPageAsync(int page, Action endAction, Action<Exception> exceptionCallback);
        void GetFirstPageAsync(Action endAction, Action<Exception> exceptionCallback);
        void GetLastPageAsync(Action endAction, Action<Exception> exceptionCallback);
        void GetNextPageAsync(Action endAction, Action<Exception> exceptionCallback);
        void GetPrevPageAsync(Action endAction, Action<Exception> exceptionCallback);
        void OrderByAsync(string propertyName, Action callback, Action<Exception> exceptionCallback);
        Boolean IsFetching { get; }
        void GetRecordCountAsync(Action callback);
        void SelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath);
        Exception LastException { get; }
        List<PagedDataTotal> Totals { get; }

        /// <summary>
        /// Modalità di selezione delle entity
        /// </summary>
        SelectDefinitionMode Mode {get;set;}
        void ResetOrderBy(Action endAction, Action<Exception> exceptionCallback);

    }


    /// <summary>
    /// Hidden from IntelliSense; offers add, remove, insert at a position and selection by item or
    /// by int value on an EnumCollection.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITrustedCollectionAccessor<T> where T : class, IEnumItem, System.ComponentModel.INotifyPropertyChanged
    {
        void Add(T newItem);
        void Add(EnumCollection<T> list);
        void Remove(T item);
        void InsertAt(T item, int position);
        List<T> SelectedItems { get; }
        List<int> SelectedValues { get; }
        T SelectedItem { get; set; }
        int SelectedValue { get; set; }
    }

    /// <summary>
    /// Items are read and written by property name, and SearchValue and SearchName expose an int
    /// and a string for each item.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IEnumItem
    {
        object Get(string propertyName);
        void Set(string propertyName, object value);
        int SearchValue { get; }
        string SearchName { get; }
    }


    /// <summary>
    /// Key-based get and set, where Set returns an object, unlike
    /// ITrustedColumnDefinitionAccessor.Set, which returns nothing but comes with IsValid.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITrustedSetterDescriptor
    {
        object Set(string key, object par);
        object Get(string key);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITrustedColumnDefinitionAccessor
    {
        void Set(string key, object par);
        bool IsValid();
    }

    /// <summary>
    /// Interfaccia che descrive un controlDescriptor che ha come sorgente di dati un entityList
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IItemsControlDescriptor
    {
        /// <summary>
        /// Read-only current item of a descriptor bound to a list.
        /// </summary>
        object CurrentItem { get; }
    }
}
