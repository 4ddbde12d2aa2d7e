/*
 * Drives paging, sorting and record counting over an IPagedData source by asking
 * PagerServiceClient.PagedData to read it asynchronously with the current Filters. Every page
 * fetch goes through GetPageCoreAsync, which keeps IsFetching raised for the duration and
 * announces "PagedData.Data" on success. Sorting lives as two reserved entries in Filters, so once
 * set it applies to every later page request until ResetOrderBy removes it.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    class SimplePagedDataPagerSource : IPagerSource
    {
        IPagedData mSource;
        PagerServiceClient mServiceClient;

        public SimplePagedDataPagerSource(PagerServiceClient serviceClient, IPagedData source)
        {
            mServiceClient = serviceClient;
            mSource = source;

        }
        public DataParameters Filters { get; set; }
        public bool AllowPagerSelection { get; set; }
        public bool AllowFilterBar { get; set; }
        public bool AllowAddNew { get; set; }
        public bool OrderedAscending { get; set; }
        public string OrderedBy { get; set; }
        public IPagedData PagedData { get { return mSource; } }

        /// <summary>
        /// On success endAction runs before IsFetching clears and the change notice goes out. On
        /// failure the error is stored in LastException, exceptionCallback runs first, and
        /// endAction still runs after it.
        /// </summary>
        void GetPageCoreAsync(int page, Action endAction, Action<Exception> exceptionCallback)
        {
            IsFetching = true;
            mServiceClient.PagedData.ReadAsync(mSource, Filters, page,
                (PagerResult r) =>
                {
                    if (endAction != null) endAction();
                    IsFetching = false;

                    NotifyPropertyChanged("PagedData.Data");
                },
                (Exception ex) =>
                {
                    LastException = ex;
                    IsFetching = false;
                    if (exceptionCallback != null) exceptionCallback(ex);
                    if (endAction != null) endAction();
                });
        }

        public void GetPageAsync(int page, Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageCoreAsync(page, endAction, exceptionCallback);
        }

        public void GetFirstPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageCoreAsync(1, endAction, exceptionCallback);
        }

        public void GetLastPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageCoreAsync(mSource.Pages, endAction, exceptionCallback);
        }

        /// <summary>
        /// Next and previous step from the source's current Page, so from page 3 they request pages
        /// 4 and 2.
        /// </summary>
        public void GetNextPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageCoreAsync(mSource.Page + 1, endAction, exceptionCallback);
        }

        public void GetPrevPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageCoreAsync(mSource.Page - 1, endAction, exceptionCallback);
        }

        /// <summary>
        /// Each call flips the direction whichever property is chosen: with OrderedAscending false
        /// the request asks for ascending (true), and the next call asks for descending.
        /// OrderedAscending and OrderedBy are set in the end action, which GetPageCoreAsync also
        /// runs after a failed read, so they change even when the fetch fails.
        /// </summary>
        public void OrderByAsync(string propertyName, Action callback, Action<Exception> exceptionCallback)
        {
            if (Filters == null) Filters = new DataParameters();
            bool ascendingOrder;
            string orderByPropertyName;
            AddOrderByParameters(propertyName, out ascendingOrder, out orderByPropertyName);

            GetFirstPageAsync
            (
                () =>
                {
                    OrderedAscending = ascendingOrder;
                    OrderedBy = propertyName;
                    if (callback != null) callback();
                },
                exceptionCallback
            );
        }

        private void AddOrderByParameters(string propertyName, out bool ascendingOrder, out string orderedByPropertyName)
        {
            ascendingOrder = !OrderedAscending;
            orderedByPropertyName = propertyName;
            // Reserved keys are updated in place when present, so Filters holds a single entry per
            // key.
            if (Filters.Contains("#USER_ORDERBY#"))
                Filters["#USER_ORDERBY#"].Value = orderedByPropertyName;
            else
                Filters.Add(new DataParameter("#USER_ORDERBY#", DataType.String, orderedByPropertyName));

            if (Filters.Contains("#USER_ORDERBY_CRITERIA#"))
                Filters["#USER_ORDERBY_CRITERIA#"].Value = ascendingOrder;
            else
                Filters.Add(new DataParameter("#USER_ORDERBY_CRITERIA#", DataType.Boolean, ascendingOrder));
        }

        /// <summary>
        /// Clears both sort entries and the sort state before reloading page 1; with null Filters
        /// only the state is reset.
        /// </summary>
        public void ResetOrderBy(Action endAction, Action<Exception> exceptionCallback)
        {
            if (Filters != null && Filters.Contains("#USER_ORDERBY#"))
                Filters.Remove(Filters["#USER_ORDERBY#"]);
            if (Filters != null && Filters.Contains("#USER_ORDERBY_CRITERIA#"))
                Filters.Remove(Filters["#USER_ORDERBY_CRITERIA#"]);

            OrderedBy = null;
            OrderedAscending = false;
            GetFirstPageAsync(endAction, exceptionCallback);
        }

        bool mIsFetching;
        /// <summary>
        /// Raises PropertyChanged only on an actual change, so repeated sets to the same value stay
        /// silent.
        /// </summary>
        public bool IsFetching
        {
            get { return mIsFetching; }
            set
            {
                if (mIsFetching != value)
                {
                    mIsFetching = value;
                    NotifyPropertyChanged("IsFetching");
                }
            }
        }

        public void SelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {

        }

        public Exception LastException { get; private set; }

        public List<PagedDataTotal> Totals => null;

        System.ComponentModel.PropertyChangedEventHandler mPropertyChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { this.mPropertyChanged += value; }
            remove { this.mPropertyChanged -= value; }
        }

        void NotifyPropertyChanged(string property)
        {
            if (this.mPropertyChanged != null)
                this.mPropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// After this mSource is null, so page requests that read mSource.Page or mSource.Pages
        /// throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            EventHelper.RemoveAllEventHandlers(this);
            mSource = null;
        }

        /// <summary>
        /// Unlike page reads, this takes no error callback: callback runs on both outcomes, before
        /// IsFetching clears, and a failure shows only through LastException.
        /// </summary>
        public void GetRecordCountAsync(Action callback)
        {
            IsFetching = true;
            mServiceClient.PagedData.GetRecordCountAsync(mSource, Filters,
                (PagerResult r) =>
                {
                    if (callback != null) callback();
                    IsFetching = false;

                    NotifyPropertyChanged("PagedData.Data");
                },
                (Exception ex) =>
                {
                    LastException = ex;
                    IsFetching = false;
                    if (callback != null) callback();
                });
        }

        IPagerSource iThis => this;

        public SelectDefinitionMode Mode { get; set; }
    }
}
