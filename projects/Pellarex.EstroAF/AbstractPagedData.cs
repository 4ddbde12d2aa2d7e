/*
 * Holds one page of query results, either as an entity list (Data) or as a DataTable, along with
 * paging counters, totals and filters. It exposes the page to data binding through IListSource,
 * IEnumerable and change notification. SetPagerResult loads a PagerResult: it clears both stores,
 * copies only the counters that are not -1, and raises a "Data" change. Counting, selection-state
 * and change-tracking members read Data first and fall back to DataTable only when Data is null.
 * Data is not a data member, so the serialization hooks pack it into mDataStream before
 * serializing and rebuild it from that string after deserializing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Data;
using Pellarex.EstroAF.Core;
using System.Collections;

namespace Pellarex.EstroAF
{
    [DataContract]
    public abstract class AbstractPagedData : IPagedData, IListSource, IEnumerable, INotifyPropertyChanged, IPagedDataTotal
    {
        #region Private members

        /// <summary>
        /// Carries the serialized Data only across a serialization round trip; OnDeserializedCore
        /// clears it once the list is rebuilt.
        /// </summary>
        [DataMember]
        private string mDataStream;

        /// <summary>
        /// Returned as-is by IPagedDataTotal.Totals; SetPagerResult copies totals into it only when
        /// it is non-null, and this class never creates it.
        /// </summary>
        [DataMember]
        protected List<PagedDataTotal> mTotals;

        [DataMember]
        private string mCustomSource;

        #endregion

        #region Protected methods

        /// <summary>
        /// Subclasses supply the value returned by IPagedData.PagedDataType.
        /// </summary>
        protected abstract IPagedDataType GetPagedDataType();

        #endregion

        #region IPagedData Members

        [DataMember]
        int IPagedData.Pages { get; set; }

        [DataMember]
        string IPagedData.Name { get; set; }

        [DataMember]
        string IPagedData.TableName { get; set; }

        /// <summary>
        /// Not a data member; it travels inside mDataStream instead.
        /// </summary>
        IList IPagedData.Data { get; set; }

        [DataMember]
        DataTable IPagedData.DataTable { get; set; }

        bool IPagedData.IsEmpty
        {
            // Empty only when both the Records counter and the live row count are zero. For
            // example, Records 0 with 3 loaded rows is not empty.
            get { return Math.Max(iThis.Records, CountCore()) == 0; }
        }

        int IPagedData.RecordInPage
        {
            // Counts only what is loaded in the current store, skipping detached and deleted
            // entities.
            get { return CountCore(); }
        }

        void IPagedData.SetPagerResult(PagerResult result)
        {
            // Both stores are cleared first so that at most one is set afterwards, because every
            // reader checks Data before DataTable.
            iThis.Data = null;
            iThis.DataTable = null;

            if (result.Data != null)
            {
                // A non-null Data that is not an IListSource is dropped, and DataTable is not
                // taken either, so both stores stay null.
                if (result.Data is IListSource)
                {
                    iThis.Data = result.Data;
                }
            }
            else
            {
                iThis.DataTable = result.DataTable;
            }

            // -1 means the value was not supplied, so the previous value is kept. For example, a
            // result with Pages -1 leaves Pages unchanged.
            if (result.Pages != -1)
            {
                iThis.Pages = result.Pages;
            }

            if (result.Records != -1)
            {
                iThis.Records = result.Records;
            }

            if (result.Page != -1)
            {
                iThis.Page = result.Page;
            }

            if (result.SelectedRecords != -1)
            {
                iThis.SelectedRecords = result.SelectedRecords;
            }

            if (result.UpperBound != -1)
            {
                iThis.UpperBound = result.UpperBound;
            }

            if (result.LowerBound != -1)
            {
                iThis.LowerBound = result.LowerBound;
            }

            // Totals are replaced only when the result carries some and mTotals exists; otherwise
            // the previous totals remain.
            if (result.Totals != null)
            {
                IPagedDataTotal totalTarget = this;
                if (totalTarget != null && totalTarget.Totals != null)
                {
                    totalTarget.Totals.Clear();
                    totalTarget.Totals.AddRange(result.Totals);
                }
            }

            // Only "Data" is announced, even when counters have changed too.
            NotifyPropertyChanged("Data");
        }

        Type IPagedData.ListItemType
        {
            get
            {
                if (iThis.Data != null)
                {
                    return TypeHelper.GetRowType(iThis.Data);
                }

                if (iThis.Data == null && iThis.DataTable != null)
                {
                    return typeof(DataRow);
                }

                return null;
            }
        }

        IPagedDataType IPagedData.PagedDataType
        {
            get
            {
                return GetPagedDataType();
            }
        }

        [DataMember]
        int IPagedData.Records { get; set; }

        [DataMember]
        int IPagedData.SelectedRecords { get; set; }

        [DataMember]
        string IPagedData.OrderBy { get; set; }

        [DataMember]
        int IPagedData.UpperBound { get; set; }

        [DataMember]
        int IPagedData.LowerBound { get; set; }

        [DataMember]
        DataParameters IPagedData.LastUsedFilters { get; set; }

        /// <summary>
        /// Casts to the interface so the explicitly implemented members can be reached from inside
        /// the class.
        /// </summary>
        protected IPagedData iThis
        {
            get
            {
                return this;
            }
        }

        TempTableColumnIsSelected IPagedData.TotalIsSelectedState
        {
            get
            {
                int totalSelected = 0;
                int totalPartiallySelected = 0;

                if (iThis.Data != null)
                {
                    // Counts loaded rows whose IsSelected field is Selected, ignoring detached and
                    // deleted entities; the cast to IUpdatableEntity throws if a row does not
                    // implement it.
                    totalSelected = (from d in iThis.Data.OfType<IFieldAccessor>()
                                     where d.Field<TempTableColumnIsSelected>("IsSelected") ==
                                           TempTableColumnIsSelected.Selected &&
                                           ((IUpdatableEntity)d).State != EntityState.Detached &&
                                           ((IUpdatableEntity)d).State != EntityState.Deleted
                                     select d).Count();

                    totalPartiallySelected = (from d in iThis.Data.OfType<IFieldAccessor>()
                                              where d.Field<TempTableColumnIsSelected>("IsSelected") ==
                                                    TempTableColumnIsSelected.PartiallySelected &&
                                                    ((IUpdatableEntity)d).State != EntityState.Detached &&
                                                    ((IUpdatableEntity)d).State != EntityState.Deleted
                                              select d).Count();

                }
                if (iThis.Data == null && iThis.DataTable != null)
                {
                    // In the DataTable path, rows whose RowState is Deleted are skipped before
                    // their field is read.
                    totalSelected = (from DataRow d in iThis.DataTable.Rows
                                     where
                                         d.RowState != DataRowState.Deleted &&
                                         d.GetField<TempTableColumnIsSelected>("IsSelected") ==
                                         TempTableColumnIsSelected.Selected
                                     select d).Count();

                    totalPartiallySelected = (from DataRow d in iThis.DataTable.Rows
                                              where
                                                  d.RowState != DataRowState.Deleted &&
                                                  d.GetField<TempTableColumnIsSelected>("IsSelected") ==
                                                  TempTableColumnIsSelected.PartiallySelected
                                              select d).Count();

                }

                // Rows selected on this page are added to the SelectedRecords counter.
                int total = totalSelected + iThis.SelectedRecords;

                // A single partially selected row makes the whole set partially selected.
                if (totalPartiallySelected != 0)
                {
                    return TempTableColumnIsSelected.PartiallySelected;
                }

                // When nothing on the loaded page is selected, the result is Unselected whatever
                // SelectedRecords holds.
                if (totalSelected == 0 && totalPartiallySelected == 0)
                {
                    return TempTableColumnIsSelected.Unselected;
                }

                // Example: Records 50, 10 selected here and SelectedRecords 40 gives 50 - 50 = 0,
                // so Selected; with SelectedRecords 20 it gives 20, which falls through to
                // PartiallySelected.
                if ((iThis.Records - total) <= 0)
                {
                    return TempTableColumnIsSelected.Selected;
                }

                if (total > 0)
                {
                    return TempTableColumnIsSelected.PartiallySelected;
                }

                return TempTableColumnIsSelected.Unselected;
            }
        }

        [DataMember]
        int IPagedData.Page { get; set; }

        [DataMember]
        DataParameters IPagedData.Filters { get; set; }

        bool IPagedData.IsToUpdate
        {
            get
            {
                if (iThis.Data != null)
                {
                    // Walks GetAll of the list cast to IListTrackingDelete, not Data's own
                    // enumerator, and returns true at the first entity that is not Unchanged; the
                    // cast throws if Data does not implement that interface.
                    foreach (IUpdatableEntity o in (((IListTrackingDelete)iThis.Data).GetAll()))
                    {
                        if (o.State != EntityState.Unchanged || o.State == EntityState.Detached)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                if (iThis.Data == null && iThis.DataTable != null)
                {
                    // GetChanges returns null when the table has no pending changes, hence the
                    // null check.
                    DataTable changed = iThis.DataTable.GetChanges();
                    return changed != null && changed.Rows.Count > 0;
                }

                return false;
            }
        }
        #endregion

        public string Name { get { return iThis.Name; } }

        public string TableName { get { return iThis.TableName; } }

        public int Pages { get { return iThis.Pages; } }

        public bool IsEmpty { get { return iThis.IsEmpty; } }

        public int Records { get { return iThis.Records; } }

        private int CountCore()
        {
            if (iThis.Data != null)
            {
                // ToList snapshots the entities before filtering out detached and deleted ones.
                return (from IUpdatableEntity d in iThis.Data.Cast<IUpdatableEntity>().ToList()
                        where d.State != EntityState.Detached && d.State != EntityState.Deleted
                        select d).Count();
            }

            if (iThis.Data == null && iThis.DataTable != null)
            {
                // Unlike the entity path, this count includes rows marked Deleted that are still
                // in Rows.
                return iThis.DataTable.Rows.Count;
            }

            return 0;
        }

        #region Xml Serialization Compatibility

        /// <summary>
        /// Delegates to a virtual method so subclasses can extend packing.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            OnSerializingCore();
        }

        /// <summary>
        /// Delegates to a virtual method so subclasses can extend restoring.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            OnDeserializedCore();
        }

        #endregion

        protected virtual void OnDeserializedCore()
        {
            // Acts only when a stream was captured; otherwise Data is left as deserialized, which
            // means null.
            if (!String.IsNullOrEmpty(mDataStream))
            {
                // The outer stream is a dictionary whose "Data" entry holds the list; the whole
                // dictionary is then handed to the list so it can read back the extra entries it
                // wrote.
                var ser = (Dictionary<string, string>)SerializeHelper.DataContractDeserialize(mDataStream);
                iThis.Data = (IList)SerializeHelper.DataContractDeserialize(ser["Data"]);

                ICollectionDataContactSerializazion col = (ICollectionDataContactSerializazion)iThis.Data;
                col.OnDeserialized(ser);

                // Change tracking is switched on only after the list and its extra state are
                // restored.
                col.EnableTrackingChanges = true;

                mDataStream = null;
            }
        }

        protected virtual void OnSerializingCore()
        {
            // Reset first so that a null Data leaves no stale stream behind.
            mDataStream = null;

            if (iThis.Data != null)
            {
                ICollectionDataContactSerializazion col = (ICollectionDataContactSerializazion)iThis.Data;
                var ser = new Dictionary<string, string>();
                ser.Add("Data", SerializeHelper.DataContractSerialize(iThis.Data));

                // The list may add its own entries after "Data" and before the dictionary is
                // serialized.
                col.OnSerialing(ser);

                mDataStream = SerializeHelper.DataContractSerialize(ser);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Returns null when both stores are null, so a foreach over this object would then
            // throw.
            if (iThis.Data != null)
                return iThis.Data.GetEnumerator();
            if (iThis.DataTable != null)
                return ((IListSource)iThis.DataTable).GetList().GetEnumerator();

            return null;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Backing delegate for the explicit PropertyChanged event, raised by
        /// NotifyPropertyChanged.
        /// </summary>
        private event PropertyChangedEventHandler mPropertyChanged;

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

        protected void NotifyPropertyChanged(string propertyName)
        {
            // A null delegate means no subscribers, so nothing is raised.
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IPagedDataTotal Members

        List<PagedDataTotal> IPagedDataTotal.Totals
        {
            get
            {
                return mTotals;
            }
        }

        #endregion

        #region IListSource Members

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        IList IListSource.GetList()
        {
            // A Data that is not an IListSource falls through to DataTable, unlike the enumerator,
            // which uses any Data.
            if (iThis.Data != null && iThis.Data is IListSource)
            {
                return ((IListSource)iThis.Data).GetList();
            }

            if (iThis.DataTable != null)
            {
                return ((IListSource)iThis.DataTable).GetList();
            }
            return null;
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        string IPagedData.CustomSource
        {
            // Backed by mCustomSource, which is a data member, so the value survives
            // serialization.
            get { return mCustomSource; }
            set { mCustomSource = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DataMember]
        bool IPagedData.KeepControlState { get; set; }
    }
}
