/*
 * An ObservableCollection of rows that can track deletions, carry extension field definitions and
 * expose a sortable BindingList view for data binding. While tracking is on, removals and clears
 * move rows into a deleted list and, for IUpdatableEntity rows, set their State; GetAll and
 * GetDeleted then report those rows. GetList lazily builds an inner binding view that mirrors this
 * collection both ways. Edits made through the view are written into this collection, where the
 * tracking handler sees them, and collection changes are replayed into the view through UIContext.
 * Serialization hooks store the deleted rows and the definitions as strings.
 */
using Pellarex.EstroAF.Core;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Pellarex.EstroAF
{
    [CollectionDataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ObservableList<T> : ObservableCollection<T>, IListSource, IListTrackingDelete, IDisposable, ICollectionDataContactSerializazion, IListExtensions, IObservableList
        where T : class
    {
        /// <summary>
        /// Created lazily by GetList and cleared by Dispose. While it is null, no binding view
        /// exists and the tracking handler is not subscribed.
        /// </summary>
        private IList mBindingList;
        /// <summary>
        /// Holds the rows removed while tracking is enabled. Entity rows that were still in the
        /// Added state are left out of it.
        /// </summary>
        private List<T> mDeletedList = new List<T>();
        /// <summary>
        /// Computed once by each constructor. It is true when T implements IUpdatableEntity, and it
        /// decides whether row State is read and written.
        /// </summary>
        private bool mTypeImplementState;
        /// <summary>
        /// Off by default. IListTrackingDelete.Enabled and
        /// ICollectionDataContactSerializazion.EnableTrackingChanges both read and write this one
        /// flag.
        /// </summary>
        private bool mTrackingChangesEnabled;
        /// <summary>
        /// Stays null until non-empty definitions arrive; IsExtended reports whether it is set.
        /// </summary>
        private List<FieldColumnInfo> mExtensionsDefinitions;

        public ObservableList()
        {
            // The result depends only on T, so it is computed once per instance rather than on
            // every change event.
            mTypeImplementState = ImplementInterface<IUpdatableEntity>();
            LoadPagedTypeExtensions();
        }

        /// <summary>
        /// The base constructor copies the initial items without raising CollectionChanged, so
        /// those rows are not marked Added and their State is left as it is.
        /// </summary>
        public ObservableList(List<T> list)
            : base(list)
        {
            mTypeImplementState = ImplementInterface<IUpdatableEntity>();
            LoadPagedTypeExtensions();
        }

        public ObservableList(IEnumerable<T> collection)
            : base(collection)
        {
            mTypeImplementState = ImplementInterface<IUpdatableEntity>();
            LoadPagedTypeExtensions();
        }

        /// <summary>
        /// Looks up the definitions registered for T. Create ignores a null or empty result, so the
        /// list then stays unextended.
        /// </summary>
        private void LoadPagedTypeExtensions()
        {
            var defs = PagedTypeExtensionsStore.Current.Get(typeof(T));
            if (defs != null)
            {
                ((IListExtensions)this).Create(defs);
            }
        }

        private bool ImplementInterface<I>()
        {
            return typeof(I).IsAssignableFrom(typeof(T));
        }

        /// <summary>
        /// Subscribed only from the first GetList call until Dispose, so removals made before
        /// GetList are not recorded here. Adds mark entity rows Added. Each removed row goes to
        /// mDeletedList unless it is an entity row still in the Added state, and entity rows become
        /// Deleted either way. Nothing is recorded while tracking is off. Reset is ignored here
        /// because ClearItems does its own tracking.
        /// </summary>
        protected virtual void ObservableListSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (mTypeImplementState && mTrackingChangesEnabled) foreach (T item in e.NewItems) ((IUpdatableEntity)item).State = EntityState.Added;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (mTrackingChangesEnabled)
                    {
                        foreach (T item in e.OldItems)
                        {
                            if (mTypeImplementState)
                            {
                                var entityItem = (IUpdatableEntity)item;
                                // Example: removing a row whose State is anything but Added
                                // records it for deletion; removing a row that was just added only
                                // flags it Deleted.
                                if (entityItem.State != EntityState.Added)
                                {
                                    mDeletedList.Add(item);
                                }
                                entityItem.State = EntityState.Deleted;
                            }
                            else
                            {
                                mDeletedList.Add(item);
                            }
                        }
                    }
                    break;
                // Replacing an item by index while this handler is subscribed throws. The view's
                // SetItem avoids this by removing and adding instead of replacing.
                case NotifyCollectionChangedAction.Replace: throw new NotSupportedException();
            }
        }

        #region IListSource Members

        bool IListSource.ContainsListCollection => false;

        /// <summary>
        /// The first call builds the view and only then starts tracking. Later calls return the
        /// same instance until Dispose clears it; after that, the next call builds a new view and
        /// subscribes the handler again.
        /// </summary>
        IList IListSource.GetList()
        {
            if (mBindingList == null)
            {
                mBindingList = CreateBindingList();
                this.CollectionChanged += ObservableListSource_CollectionChanged;
            }
            return mBindingList;
        }

        /// <summary>
        /// The view copies the current items, subscribes to this collection's changes and forwards
        /// each of its ListChanged events to BindingListChangedCore.
        /// </summary>
        protected IBindingList CreateBindingList()
        {
            var bindingList = new ObservableBackedBindingList<T>(this);
            bindingList.ListChanged += bindingList_ListChanged;
            return bindingList;
        }

        private void bindingList_ListChanged(object sender, ListChangedEventArgs e)
        {
            BindingListChangedCore(sender, e);
        }


        #endregion IListSource Members

        /// <summary>
        /// Detaches the tracking handler and disposes the view, which also stops the view following
        /// this collection. The items and the deleted rows are kept.
        /// </summary>
        void IDisposable.Dispose()
        {
            CollectionChanged -= ObservableListSource_CollectionChanged;
            if (mBindingList != null) ((IDisposable)mBindingList).Dispose();
            mBindingList = null;
        }

        #region IListTrackingDelete Members

        bool IListTrackingDelete.Enabled
        {
            get => mTrackingChangesEnabled;
            set => mTrackingChangesEnabled = value;
        }

        bool ICollectionDataContactSerializazion.EnableTrackingChanges
        {
            get => mTrackingChangesEnabled;
            set => mTrackingChangesEnabled = value;
        }

        /// <summary>
        /// Runs whether or not a view exists. It tracks before base.ClearItems so the rows can
        /// still be enumerated.
        /// </summary>
        protected override void ClearItems()
        {
            if (mTypeImplementState && mTrackingChangesEnabled)
            {
                // For entity types with tracking enabled, Clear marks every row Deleted and moves
                // rows that were stored to mDeletedList; rows still Added are kept out of it.
                foreach (IUpdatableEntity item in this)
                {
                    if (item.State != EntityState.Added) mDeletedList.Add((T)item);
                    item.State = EntityState.Deleted;
                }
            }
            base.ClearItems();
        }

        /// <summary>
        /// Deleted rows come first, then the current rows. The result is a new list, so changing it
        /// does not change this collection.
        /// </summary>
        IList IListTrackingDelete.GetAll()
        {
            return mDeletedList.Concat(this).ToList();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller's changes alter which rows are
        /// tracked as deleted.
        /// </summary>
        IList IListTrackingDelete.GetDeleted()
        {
            return mDeletedList;
        }

        /// <summary>
        /// Replaces the tracked deletions. Every element must be a T, or Cast throws
        /// InvalidCastException while AddRange enumerates them.
        /// </summary>
        void IListTrackingDelete.SetDeleted(IList list)
        {
            mDeletedList.Clear();
            mDeletedList.AddRange(list.Cast<T>());
        }

        /// <summary>
        /// Hook for subclasses, called for every ListChanged raised by the binding view; it does
        /// nothing here.
        /// </summary>
        protected virtual void BindingListChangedCore(object sender, ListChangedEventArgs e)
        {
        }

        #endregion IListTrackingDelete Members

        void ICollectionDataContactSerializazion.OnSerialing(IDictionary<string, string> storage)
        {
            OnSerialingCore(storage);
        }

        void ICollectionDataContactSerializazion.OnDeserialized(IDictionary<string, string> storage)
        {
            OnDeserializedCore(storage);
        }

        /// <summary>
        /// Stores both lists as strings under fixed keys that OnDeserializedCore reads back. Add
        /// throws ArgumentException if the dictionary already holds either key.
        /// </summary>
        protected virtual void OnSerialingCore(IDictionary<string, string> storage)
        {
            storage.Add("mDeletedList", SerializeHelper.DataContractSerialize(mDeletedList, false));
            storage.Add("mExtensionsDefinitions", SerializeHelper.DataContractSerialize(mExtensionsDefinitions, false));
        }

        /// <summary>
        /// Appends the stored deletions to any rows already tracked instead of replacing them. Both
        /// keys must be present, or the indexer throws KeyNotFoundException.
        /// </summary>
        protected virtual void OnDeserializedCore(IDictionary<string, string> storage)
        {
            var deleted = (IList)SerializeHelper.DataContractDeserialize(storage["mDeletedList"]);
            mDeletedList.AddRange(deleted.Cast<T>());
            this.mExtensionsDefinitions = (List<FieldColumnInfo>)SerializeHelper.DataContractDeserialize(storage["mExtensionsDefinitions"]);
        }

        #region IListExtensions Members

        /// <summary>
        /// A null or empty list leaves the existing definitions in place, so this call cannot
        /// switch extension off.
        /// </summary>
        void IListExtensions.Create(List<FieldColumnInfo> definitions)
        {
            if (definitions != null && definitions.Count > 0)
            {
                this.mExtensionsDefinitions = definitions;
            }
        }

        List<FieldColumnInfo> IListExtensions.Definitions
        {
            get => mExtensionsDefinitions;
        }

        bool IListExtensions.IsExtended => mExtensionsDefinitions != null;

        #endregion IListExtensions Members

        #region IObservableList Members

        /// <summary>
        /// Creates an instance of the list's row type. When the list is extended and the row
        /// supports extensions, the row receives the list's definitions.
        /// </summary>
        object IObservableList.CreateRow()
        {
            var newRow = TypeHelper.Create(TypeHelper.GetRowType(this));
            var def = this as IListExtensions;
            if (def.IsExtended && newRow is IEntityExtensions)
            {
                ((IEntityExtensions)newRow).Create(def.Definitions);
            }
            return newRow;
        }

        /// <summary>
        /// Every row must implement IEntityExtensions, or the cast throws. Extended rows update
        /// their definitions and the others are created with them. The list keeps its own copy, so
        /// later changes to the argument do not affect it.
        /// </summary>
        void IListExtensions.UpdateDefinitions(List<FieldColumnInfo> definitions)
        {
            foreach (T item in this)
            {
                IEntityExtensions ext = (IEntityExtensions)item;
                if (ext.IsExtended)
                {
                    ext.Extensions.Update(definitions);
                }
                else
                {
                    ext.Create(definitions);
                }
            }
            mExtensionsDefinitions = new List<FieldColumnInfo>(definitions);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the row type that TypeHelper creates is not a T.
        /// </summary>
        public T CreateRow()
        {
            return (T)((IObservableList)this).CreateRow();
        }

        #endregion IObservableList Members

        #region SortableBindingList SubClass

        /// <summary>
        /// A binding view over an ObservableCollection that keeps both lists in step.
        /// mChangingObservableCollection is set while the view writes to the source, so the echoed
        /// event is ignored. mInCollectionChanged is set while a source change is replayed here, so
        /// the replay is not written back. A row created by AddNew stays only in this view until
        /// EndNew adds it to the source or CancelNew drops it.
        /// </summary>
        private class ObservableBackedBindingList<T1> : SortableBindingList<T1>, IDisposable, ICollectionViewAction where T1 : class
        {
            /// <summary>
            /// True from AddNewCore until EndNew or CancelNew for that row. It stops InsertItem
            /// copying the pending row to the source.
            /// </summary>
            private bool mAddingNewInstance;
            private T1 mAddNewInstance;
            /// <summary>
            /// The row just cancelled, kept so RemoveItem can recognise BindingList's removal of it
            /// and leave the source untouched.
            /// </summary>
            private T1 mCancelNewInstance;
            private bool mChangingObservableCollection;
            private bool mInCollectionChanged;
            private readonly ObservableCollection<T1> mObervableCollection;

            /// <summary>
            /// Optional replacements, set through SetActionDelegate, for the CancelNew and AddNew
            /// calls made by RunWithSuspendAddNew.
            /// </summary>
            private Action mAddNewAction;
            private Action mCancelNewAction;

            /// <summary>
            /// Set only while base.RemoveItem runs, so ListChanged handlers can see which row left.
            /// It is null otherwise, and also when the removed row is a cancelled new row.
            /// </summary>
            public T1 LastRemovedItem { get; set; }

            public T1 AddNewInstance => this.mAddNewInstance;

            #region Constructors

            /// <summary>
            /// Starts from a copy of the source's items. Later source changes reach this view only
            /// through ObservableCollectionChanged.
            /// </summary>
            public ObservableBackedBindingList(ObservableCollection<T1> obervableCollection)
                : base(obervableCollection.ToList())
            {
                mObervableCollection = obervableCollection;
                mObervableCollection.CollectionChanged += ObservableCollectionChanged;
            }

            /// <summary>
            /// Works like the other constructor, but also builds a throwaway T1 instance to find
            /// the property named by sortColumn. No sort is applied here.
            /// </summary>
            public ObservableBackedBindingList(ObservableCollection<T1> obervableCollection, string sortColumn)
                : base(obervableCollection.ToList())
            {
                mObervableCollection = obervableCollection;
                mObervableCollection.CollectionChanged += ObservableCollectionChanged;
                if (!string.IsNullOrEmpty(sortColumn))
                {
                    var instance = TypeHelper.Create(typeof(T1));
                    mSortProperty = TypeHelper.GetPropertyDescriptor(instance, sortColumn);
                }
            }

            #endregion Constructors

            /// <summary>
            /// BindingList creates and inserts the row. Because mAddingNewInstance is already set,
            /// InsertItem keeps the row out of the source until EndNew.
            /// </summary>
            protected override object AddNewCore()
            {
                mAddingNewInstance = true;
                mAddNewInstance = (T1)base.AddNewCore();
                var obsExtensions = mObervableCollection as IListExtensions;
                if (obsExtensions != null && mAddNewInstance is IEntityExtensions)
                {
                    // Applies only when the source is an IListExtensions and T1 implements
                    // IEntityExtensions.
                    IEntityExtensions entExtension = (IEntityExtensions)mAddNewInstance;
                    if (!entExtension.IsExtended)
                    {
                        entExtension.Create(obsExtensions.Definitions);
                    }
                }

                return mAddNewInstance;
            }

            /// <summary>
            /// Skipped while a source change is being replayed. The flag around Add makes
            /// ObservableCollectionChanged ignore the resulting event, and finally clears it even
            /// if a handler throws.
            /// </summary>
            private void AddToObservableCollection(T1 item)
            {
                if (!mInCollectionChanged)
                {
                    try
                    {
                        mChangingObservableCollection = true;
                        mObervableCollection.Add(item);
                    }
                    finally
                    {
                        mChangingObservableCollection = false;
                    }
                }
            }

            /// <summary>
            /// Only the pending new row is recorded as cancelled. base.CancelNew then removes it,
            /// and RemoveItem sees mCancelNewInstance and leaves the source alone.
            /// </summary>
            public override void CancelNew(int itemIndex)
            {
                if (itemIndex >= 0 && itemIndex < Count && Object.Equals(this[itemIndex], mAddNewInstance))
                {
                    mCancelNewInstance = mAddNewInstance;
                    mAddNewInstance = null;
                    mAddingNewInstance = false;
                }
                base.CancelNew(itemIndex);
            }

            /// <summary>
            /// Removes each row from the source before clearing this view. While a source Reset is
            /// being replayed, mInCollectionChanged makes those removals do nothing.
            /// </summary>
            protected override void ClearItems()
            {
                foreach (T1 item in this.Items) RemoveFromObservableCollection(item);
                base.ClearItems();
            }

            /// <summary>
            /// Adds the pending row to the source only when itemIndex still points at it.
            /// </summary>
            public override void EndNew(int itemIndex)
            {
                if (itemIndex >= 0 && itemIndex < Count && Object.Equals(this[itemIndex], mAddNewInstance))
                {
                    AddToObservableCollection(mAddNewInstance);
                    mAddNewInstance = null;
                    mAddingNewInstance = false;
                }
                base.EndNew(itemIndex);
            }

            /// <summary>
            /// A pending new row is cancelled around the insert and re-created after it. Any
            /// inserted row that is not the pending one is copied to the source, where Add appends
            /// it at the end rather than at index.
            /// </summary>
            protected override void InsertItem(int index, T1 item)
            {
                RunWithSuspendAddNew(() =>
                    {
                        base.InsertItem(index, item);
                        if (!mAddingNewInstance && index >= 0 && index <= Count)
                        {
                            AddToObservableCollection(item);
                        }
                    });
            }

            /// <summary>
            /// Replays source changes through UIContext unless this view caused them. Reset clears
            /// both this view and the unsorted snapshot. Remove and Replace remove the old items,
            /// and Add and Replace append the new items to this view and to the snapshot.
            /// </summary>
            private void ObservableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                UIContext.Current.SafeSend(x =>
                        {
                            if (!mChangingObservableCollection)
                            {
                                try
                                {
                                    mInCollectionChanged = true;

                                    if (e.Action == NotifyCollectionChangedAction.Reset)
                                    {
                                        Clear();
                                        mUnsortedList?.Clear();
                                    }

                                    if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
                                        RunWithSuspendAddNew(() =>
                                    {
                                        foreach (T1 item in e.OldItems)
                                        {
                                            Remove(item);
                                            mUnsortedList?.Remove(item);
                                        }
                                    });

                                    if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
                                        RunWithSuspendAddNew(() =>
                                    {
                                        foreach (T1 item in e.NewItems)
                                        {
                                            Add(item);
                                            mUnsortedList?.Add(item);
                                        }
                                    });
                                }
                                finally
                                {
                                    mInCollectionChanged = false;
                                }
                            }

                        }, null, null);
            }

            /// <summary>
            /// If a new row is pending, it is cancelled before the action, through the delegate
            /// when one is set, and a row is added again afterwards, so list changes never run with
            /// a half-entered row. Without delegates, AddNew creates a fresh instance, so values
            /// typed into the cancelled row are not carried over.
            /// </summary>
            public void RunWithSuspendAddNew(Action action)
            {
                var needReconsideAddNew = false;
                if (this.mAddNewInstance != null)
                {
                    needReconsideAddNew = true;
                    if (mCancelNewAction != null)
                    {
                        mCancelNewAction();
                    }
                    else
                    {
                        CancelNew(IndexOf(this.mAddNewInstance));
                    }
                }
                action();
                if (needReconsideAddNew)
                {
                    if (mAddNewAction != null)
                    {
                        mAddNewAction();
                    }
                    else
                    {
                        AddNew();
                    }
                }
            }

            /// <summary>
            /// Mirrors AddToObservableCollection: it does nothing during a replay and sets the echo
            /// flag around Remove.
            /// </summary>
            private void RemoveFromObservableCollection(T1 item)
            {
                if (!mInCollectionChanged)
                {
                    try
                    {
                        mChangingObservableCollection = true;
                        mObervableCollection.Remove(item);
                    }
                    finally
                    {
                        mChangingObservableCollection = false;
                    }
                }
            }

            /// <summary>
            /// A row that matches the just-cancelled new row never entered the source, so only the
            /// marker is cleared. Any other row is removed from the source first. Example: AddNew
            /// followed by CancelNew removes the new row here without touching the source.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                T1 lastRemoveItem = null;
                if (index >= 0 && index < Count && Object.Equals(this[index], mCancelNewInstance))
                {
                    mCancelNewInstance = null;
                }
                else
                {
                    RemoveFromObservableCollection(this[index]);
                    lastRemoveItem = this[index];
                }
                this.RunWithSuspendAddNew(() =>
                {
                    this.LastRemovedItem = lastRemoveItem;
                    base.RemoveItem(index);
                    this.LastRemovedItem = null;
                });
            }

            /// <summary>
            /// The replaced row leaves the source, unless it was the pending new row, which never
            /// entered it. The new row is then added at the source's end, so the source sees Remove
            /// and Add rather than Replace.
            /// </summary>
            protected override void SetItem(int index, T1 item)
            {
                var orgItem = this[index];
                base.SetItem(index, item);
                if (index >= 0 && index < Count)
                {
                    if (Object.Equals(orgItem, mAddNewInstance))
                    {
                        mAddNewInstance = null;
                        mAddingNewInstance = false;
                    }
                    else
                    {
                        RemoveFromObservableCollection(orgItem);
                    }
                    AddToObservableCollection(item);
                }
            }

            /// <summary>
            /// Stops following the source; the view keeps the items it already has.
            /// </summary>
            void IDisposable.Dispose()
            {
                mObervableCollection.CollectionChanged -= ObservableCollectionChanged;
            }

            /// <summary>
            /// Lets a caller supply its own add-new and cancel-new actions for
            /// RunWithSuspendAddNew. Passing null restores the default CancelNew and AddNew calls.
            /// </summary>
            void ICollectionViewAction.SetActionDelegate(Action addNew, Action cancelNew)
            {
                mAddNewAction = addNew;
                mCancelNewAction = cancelNew;
            }
        }

        /// <summary>
        /// A BindingList that sorts its inner List in place by one property. It can undo the sort
        /// from a snapshot taken when the first sort is applied.
        /// </summary>
        private class SortableBindingList<T1> : BindingList<T1>
        {
            private bool mIsSorted;
            private ListSortDirection mSortDirection = ListSortDirection.Ascending;
            protected PropertyDescriptor mSortProperty;
            /// <summary>
            /// The order before the first sort. The subclass adds and removes replayed items here
            /// too, so an unsort keeps those changes.
            /// </summary>
            protected List<T1> mUnsortedList;

            public SortableBindingList(List<T1> list)
                : base(list)
            {
            }

            /// <summary>
            /// Property types that are neither IComparable, Nullable nor XNode are left unsorted
            /// without an error. A later sort by another property keeps the first snapshot, so
            /// unsorting returns to the order before any sort. The Reset event makes bound controls
            /// redraw.
            /// </summary>
            protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
            {
                if (PropertyComparer.CanSort(prop.PropertyType))
                {
                    if (mSortProperty == null)
                    {
                        mUnsortedList = this.Items.ToList();
                    }
                    ((List<T1>)Items).Sort(new PropertyComparer(prop, direction));
                    this.mSortDirection = direction;
                    this.mSortProperty = prop;
                    this.mIsSorted = true;

                    OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
            }

            /// <summary>
            /// Puts each snapshot row back at its old position by swapping it with whatever sits
            /// there. Example: with snapshot [A,B,C] and sorted [C,A,B], i=0 finds A at 1 and swaps
            /// to [A,C,B]; i=1 finds B at 2 and swaps to [A,B,C]; i=2 already matches. Nothing
            /// happens when there is no snapshot.
            /// </summary>
            protected override void RemoveSortCore()
            {
                if (this.mUnsortedList != null && this.mUnsortedList.Count > 0)
                {
                    var innerlist = (List<T1>)this.Items;
                    for (int i = 0; i < this.mUnsortedList.Count; i++)
                    {
                        var currentItemIndex = innerlist.IndexOf(this.mUnsortedList[i]);
                        if (currentItemIndex > 0 && currentItemIndex != i)
                        {
                            var tempItem = innerlist[i];
                            innerlist[i] = this.mUnsortedList[i];
                            innerlist[currentItemIndex] = tempItem;
                        }
                    }
                    mUnsortedList?.Clear();
                    mUnsortedList = null;
                    mIsSorted = false;
                    mSortProperty = null;
                    this.mSortDirection = ListSortDirection.Ascending;
                    OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
            }

            protected override bool IsSortedCore => this.mIsSorted;

            protected override ListSortDirection SortDirectionCore => this.mSortDirection;

            protected override PropertyDescriptor SortPropertyCore => this.mSortProperty;

            protected override bool SupportsSortingCore => true;

            /// <summary>
            /// Compares two rows by one property's value. IComparable and Nullable property types
            /// use Comparer.Default for that type, and XNode types use a case-insensitive
            /// current-culture order of their ToString text. Descending swaps the arguments.
            /// </summary>
            private class PropertyComparer : Comparer<T1>
            {
                private readonly IComparer mComparer;
                private readonly ListSortDirection mDirection;
                private readonly PropertyDescriptor mProp;
                private readonly bool mUseToString;

                public PropertyComparer(PropertyDescriptor prop, ListSortDirection direction)
                {
                    this.mProp = prop;
                    this.mDirection = direction;

                    if (CanSortWithIComparable(prop.PropertyType))
                    {
                        // The property type is known only at run time, so Comparer<P>.Default is
                        // fetched by reflection. That comparer orders null before any value.
                        Type comparerForPropertyType = typeof(Comparer<>).MakeGenericType(prop.PropertyType);
                        PropertyInfo defaultComparer = GetDeclaredProperty(comparerForPropertyType, "Default");
                        mComparer = (IComparer)defaultComparer.GetValue(null, null);
                        mUseToString = false;
                    }
                    else
                    {
                        mComparer = StringComparer.CurrentCultureIgnoreCase;
                        mUseToString = true;
                    }
                }

                private PropertyInfo GetDeclaredProperty(Type type, string name)
                {
                    return type.GetTypeInfo().GetDeclaredProperty(name);
                }

                private static bool IsGenericType(Type type)
                {
                    return type.GetTypeInfo().IsGenericType;
                }

                public static bool CanSort(Type type)
                {
                    return CanSortWithToString(type) || CanSortWithIComparable(type);
                }

                private static bool CanSortWithIComparable(Type type)
                {
                    // Looks up the non-generic IComparable by name and accepts any Nullable<> as
                    // well.
                    return type.GetInterface("IComparable") != null
                        || (IsGenericType(type) && type.GetGenericTypeDefinition() == typeof(Nullable<>));
                }

                private static bool CanSortWithToString(Type type)
                {
                    return type.Equals(typeof(XNode))
                        || type.IsSubclassOf(typeof(XNode));
                }

                public override int Compare(T1 left, T1 right)
                {
                    var lValue = this.mProp.GetValue(left);
                    var rValue = this.mProp.GetValue(right);
                    if (this.mUseToString)
                    {
                        // Nulls stay null, and StringComparer orders them before any text.
                        lValue = lValue != null ? lValue.ToString() : null;
                        rValue = rValue != null ? rValue.ToString() : null;
                    }
                    if (this.mDirection == ListSortDirection.Descending)
                    {
                        return this.mComparer.Compare(rValue, lValue);
                    }
                    return this.mComparer.Compare(lValue, rValue);
                }
            }
        }
        #endregion SortableBindingList SubClass
    }

}
