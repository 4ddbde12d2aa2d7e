/*
 * Adapts a single IPagedData object to the pager interface, with no master/slave split. The data
 * is taken from the notifier's source at construction and again whenever the notifier reports a
 * Source change, and stays null when the source is missing or of another type. Page reads and
 * record counts go through the pager service for the four known paged data types, merging the
 * data's own filters with this pager's Filters, while select-all is allowed only on plain temp
 * tables. Service callbacks clear IsFetching and record LastException, and Dispose unhooks the
 * notifier and drops every reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pellarex.EstroAF.Core;
using static System.String;

namespace Pellarex.EstroAF.WPF
{
    class PagedDataPagerSource : IPagerSource, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Cached copy of the notifier source, refreshed only by InitPagedData.
        /// </summary>
        private IPagedData mPagedData;
        private PagerServiceClient mPagerServiceClient;
        private PagedDataChangedNotifier mNotifier;
        
        public SelectDefinitionMode Mode { get; set; }

        /// <summary>
        /// Only the service client is checked for null; the notifier is dereferenced at once. The
        /// data is loaded here so requests can run before any Source change arrives.
        /// </summary>
        internal PagedDataPagerSource(PagerServiceClient pagerServiceClient, PagedDataChangedNotifier notifier)
        {
            if (pagerServiceClient is null)
            {
                throw new ArgumentNullException();
            }
            mPagerServiceClient = pagerServiceClient;
            mNotifier = notifier;
            mNotifier.PropertyChanged += notitifer_PropertyChanged;
            mNotifier.WidgetDataSlaveChanged += notifier_DataSlaveChanged;
            InitPagedData();
        }

        /// <summary>
        /// A null source and a source that is not an IPagedData both leave mPagedData null, which
        /// makes page and count requests call back at once without reaching the service.
        /// </summary>
        private void InitPagedData()
        {
            if (!(mNotifier.Source is null))
            {
                if (mNotifier.Source is IPagedData pagedData)
                {
                    mPagedData = pagedData;
                }
                else
                {
                    mPagedData = null;
                }
            }
            else
            {
                mPagedData = null;
            }
        }

        /// <summary>
        /// Same totals bookkeeping as a row edit elsewhere: a total of 40 whose row changes from 10
        /// to 4 becomes 34. Totals can be null here, and the null-conditional call then finds no
        /// match.
        /// </summary>
        private void notifier_DataSlaveChanged(object sender, DataSlaveChangedEventArgs e)
        {
            if (e.Property == "IsSelected")
            {
                NotifyPropertyChanged("PagedData.TotalIsSelectedState");
            }

            PagedDataTotal total = this.Totals?.FirstOrDefault(a => a.Property.ToLower() == e.Property.ToLower());

            if (!(total is null))
            {
                decimal oldValue = Convert.ToDecimal(e.OldValue);
                decimal newValue = Convert.ToDecimal(TypeHelper.GetValue<object>(e.CurrentItem, e.Property));
                total.Value = total.Value - oldValue + newValue;
            }
        }

        private void notitifer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Source")
            {
                // The cache is refreshed before the Data notification so handlers see the new
                // object.
                InitPagedData();
                NotifyPropertyChanged("PagedData.Data");
            }
        }

        /// <summary>
        /// With no data the callback runs immediately. Unknown throws NotSupportedException, the
        /// four known types share one ReadAsync call, and any other value sends no request. On
        /// success the callback runs before IsFetching is cleared; on failure LastException is set
        /// before exceptionCallback is invoked.
        /// </summary>
        protected void GetPageCoreAsync(int page, Action callback, Action<Exception> exceptionCallback)
        {
            if (mPagedData is null)
            {
                callback();
                return;
            }
            IsFetching = true;

            switch (mPagedData.PagedDataType)
            {
                case IPagedDataType.Unknown:
                    {
                        throw new NotSupportedException("Tipo di PagedData non definito");
                    }
                case IPagedDataType.TempTable:
                case IPagedDataType.TempTable1N:
                case IPagedDataType.GroupBy:
                case IPagedDataType.GroupByChild:
                        void endAction(PagerResult result)
                        {
                            callback();
                            IsFetching = false;
                        }
                        void exceptionAction(Exception exception)
                        {
                            LastException = exception;
                            IsFetching = false;
                            exceptionCallback?.Invoke(exception);
                        }
                        mPagerServiceClient.PagedData.ReadAsync(mPagedData, GetFilters(), page, endAction, exceptionAction);
                        break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a new collection: the data's own filters first, then pager Filters whose name is
        /// not already present, so on a name clash the data's filter wins and duplicates never
        /// appear.
        /// </summary>
        private DataParameters GetFilters()
        {
            var filters = new DataParameters();
            if (mPagedData.Filters != null)
            {
                foreach (DataParameter filter in mPagedData.Filters)
                {
                    filters.Add(filter);
                }
            }

            if (Filters != null)
            {
                foreach (DataParameter item in Filters)
                {
                    if (!filters.Contains(item.Name))
                    {
                        filters.Add(item);
                    }
                }
            }
            return filters;
        }

        /// <summary>
        /// Needs data that is present, not empty, and Mode Auto. Only TempTable is accepted; every
        /// other type, including unrecognised values, throws NotSupportedException. IsFetching is
        /// cleared on both outcomes.
        /// </summary>
        protected void OnSelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {
            if (mPagedData != null && !mPagedData.IsEmpty && Mode == SelectDefinitionMode.Auto)
            {
                switch (mPagedData.PagedDataType)
                {
                    case IPagedDataType.TempTable:
                        IsFetching = true;
                        mPagerServiceClient.PagedData.SelectAllAsync(isChecked, itemName, entity, propertyPath, Filters, (result) => IsFetching = false, (exception) => { LastException = exception; IsFetching = false; });
                        break;
                    case IPagedDataType.Unknown:
                    case IPagedDataType.TempTable1N:
                    case IPagedDataType.GroupBy:
                    case IPagedDataType.GroupByChild:
                    default:
                        throw new NotSupportedException("Le operazioni di selezione sono possibile solo sulle TempTable");
                }
            }
        }

        public DataParameters Filters { get; set; }

        public bool AllowPagerSelection { get; set; }

        public bool AllowFilterBar { get; set; }

        public bool AllowAddNew { get; set; }

        public bool OrderedAscending { get; set; }

        public string OrderedBy { get; set; }

        /// <summary>
        /// Wraps the callback so null is allowed.
        /// </summary>
        public void GetPageAsync(int page, Action callback, Action<Exception> exceptionCallback)
        {
            void _callback()
            {
                callback?.Invoke();
            }

            GetPageCoreAsync(page, _callback, exceptionCallback);
        }

        public void GetFirstPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageAsync(1, endAction, exceptionCallback);
        }

        /// <summary>
        /// The navigation methods read mPagedData directly, so the data must be loaded.
        /// </summary>
        public void GetLastPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageAsync(mPagedData.Pages, endAction, exceptionCallback);
        }

        /// <summary>
        /// On the last page the same page is requested again; page 2 of 4 requests page 3.
        /// </summary>
        public void GetNextPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            if (mPagedData.Page == mPagedData.Pages)
            {
                GetPageAsync(mPagedData.Pages, endAction, exceptionCallback);
            }
            else
            {
                GetPageAsync(mPagedData.Page + 1, endAction, exceptionCallback);
            }
        }

        public void GetPrevPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            if (mPagedData.Page == 1)
            {
                GetPageAsync(1, endAction, exceptionCallback);
            }
            else
            {
                GetPageAsync(mPagedData.Page - 1, endAction, exceptionCallback);
            }
        }

        /// <summary>
        /// Sort state changes only after the first page loads, so each call flips the direction of
        /// the last completed sort.
        /// </summary>
        public void OrderByAsync(string propertyName, Action callback, Action<Exception> exceptionCallback)
        {
            if (Filters is null)
            {
                Filters = new DataParameters();
            }

            AddOrderByParameters(propertyName, out bool ascendingOrder, out string orderedByPropertyName);

            void endAction()
            {
                OrderedAscending = ascendingOrder;
                OrderedBy = propertyName;
                if (!(callback is null))
                {
                    callback();
                }
            }

            GetFirstPageAsync(endAction, exceptionCallback);
        }

        /// <summary>
        /// Writes only the property name and the negated direction; unlike the master/detail pager
        /// there is no master flag.
        /// </summary>
        private void AddOrderByParameters(string propertyName, out bool ascendingOrder, out string orderedByPropertyName)
        {
            ascendingOrder = !OrderedAscending;
            orderedByPropertyName = propertyName;

            if (Filters.Contains("#USER_ORDERBY#"))
            {
                Filters["#USER_ORDERBY#"].Value = orderedByPropertyName;
            }
            else
            {
                Filters.Add(new DataParameter("#USER_ORDERBY#", DataType.String, orderedByPropertyName));
            }

            if (Filters.Contains("#USER_ORDERBY_CRITERIA#"))
            {
                Filters["#USER_ORDERBY_CRITERIA#"].Value = ascendingOrder;
            }
            else
            {
                Filters.Add(new DataParameter("#USER_ORDERBY_CRITERIA#", DataType.Int, ascendingOrder));
            }
        }

        /// <summary>
        /// Removes the ordering parameters, resets the sort state at once and reloads page 1.
        /// </summary>
        public void ResetOrderBy(Action endAction, Action<Exception> exceptionCallback)
        {
            if (!(Filters is null))
            {
                if (Filters.Contains("#USER_ORDERBY#"))
                {
                    Filters.Remove(Filters["#USER_ORDERBY#"]);
                }

                if (Filters.Contains("#USER_ORDERBY_CRITERIA#"))
                {
                    Filters.Remove(Filters["#USER_ORDERBY_CRITERIA#"]);
                }
            }

            OrderedBy = null;
            OrderedAscending = false;
            GetFirstPageAsync(endAction, exceptionCallback);
        }

        private bool mIsFetching = false;
        /// <summary>
        /// Notifies only when the value actually changes.
        /// </summary>
        public bool IsFetching
        {
            get { return mIsFetching; }
            protected set
            {
                if (mIsFetching != value)
                {
                    mIsFetching = value;
                    NotifyPropertyChanged("IsFetching");
                }
            }
        }

        /// <summary>
        /// Delegates directly; the type and Mode checks happen in OnSelectAll.
        /// </summary>
        public void SelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {
            OnSelectAll(isChecked, itemName, entity, propertyPath);
        }

        private Exception mLastException;
        /// <summary>
        /// Notifies only when a different exception object is stored.
        /// </summary>
        public Exception LastException
        {
            get { return mLastException; }
            set
            {
                if (mLastException != value)
                {
                    mLastException = value;
                    NotifyPropertyChanged("LastException");
                }
            }
        }

        /// <summary>
        /// Explicit implementation; removes the handlers before clearing the references, after
        /// which page and count requests on the null data call back immediately.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            if (!(mNotifier is null))
            {
                mNotifier.PropertyChanged -= notitifer_PropertyChanged;
                mNotifier.WidgetDataSlaveChanged -= notifier_DataSlaveChanged;
            }

            mNotifier = null;
            mPagedData = null;
            Filters = null;
            mPagerServiceClient = null;
            EventHelper.RemoveAllEventHandlers(this);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Fixed at true; nothing in this class reads it.
        /// </summary>
        public bool SupportAsync
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null when there is no data or the data does not implement IPagedDataTotal.
        /// </summary>
        public List<PagedDataTotal> Totals
        {
            get
            {
                if (mPagedData is IPagedDataTotal pagedDataTotal)
                {
                    return pagedDataTotal.Totals;
                }
                return null;
            }
        }

        public IPagedData PagedData
        {
            get
            {
                return mPagedData;
            }
        }

        /// <summary>
        /// For the four known types, asks the service for counts and stores Pages and Records on
        /// the data before calling back. Unknown throws; on failure the callback is not invoked and
        /// only IsFetching and LastException change.
        /// </summary>
        public void GetRecordCountAsync(Action callback)
        {
            if (mPagedData is null)
            {
                callback();
                return;
            }
            IsFetching = true;

            switch (mPagedData.PagedDataType)
            {
                case IPagedDataType.Unknown:
                    {
                        throw new NotSupportedException("Tipo di PagedData non definito");
                    }
                case IPagedDataType.TempTable:
                case IPagedDataType.TempTable1N:
                case IPagedDataType.GroupBy:
                case IPagedDataType.GroupByChild:
                    void endAction(PagerResult result)
                    {
                        IsFetching = false;
                        mPagedData.Pages = result.Pages;
                        mPagedData.Records = result.Records;
                        callback();
                    }
                    void exceptionAction(Exception exception)
                    {
                        LastException = exception;
                        IsFetching = false;
                    }
                    mPagerServiceClient.PagedData.GetRecordCountAsync(mPagedData, GetFilters(), endAction, exceptionAction);
                    break;
                default:
                    break;
            }
        }
    }
}
