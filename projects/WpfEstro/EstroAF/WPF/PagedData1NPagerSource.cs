/*
 * Adapts one side of a master/detail paged data set to the pager interface. The instance serves
 * the master list when its property path ends in ".Master" and the slave list otherwise, and both
 * sides share the IPagedData1N object that the notifier currently exposes as its source. Page,
 * count, ordering and select-all requests merge the side's own filters with this pager's Filters
 * and go to the pager service client, whose callbacks clear IsFetching and store LastException.
 * Notifier events become property-change notifications, running total updates, slave refreshes and
 * changes to the IsMasterPositionFixed flag that marks a slave read or update in progress. Dispose
 * detaches the notifier handlers and drops references, so the instance cannot serve requests
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pellarex.EstroAF.Core;
using static System.String;
using System.Threading;

namespace Pellarex.EstroAF.WPF
{
    public class PagedData1NPagerSource : IPagerSource, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Used for every read, count and select-all request; set to null by Dispose.
        /// </summary>
        private PagerServiceClient mPagerServiceClient;

        /// <summary>
        /// Supplies the shared paged data and the events handled below; subscribed in the
        /// constructor and unsubscribed in Dispose.
        /// </summary>
        private INotifyChangedToUIManager mNotifier;

        /// <summary>
        /// Chooses which side of the paged data this pager reads, counts, filters, sorts and
        /// selects.
        /// </summary>
        private bool mIsMaster;

        /// <summary>
        /// Kept so a slave pager can build the master path by replacing ".Slave" with ".Master"
        /// when the master row's selection changes.
        /// </summary>
        private string mPropertyPath;

        private string mItemName;

        /// <summary>
        /// Read from the notifier on every access rather than cached, so a new source is seen at
        /// once; null when the source is not an IPagedData1N.
        /// </summary>
        private IPagedData1N mPagedData1N
        {
            get { return mNotifier.Source as IPagedData1N; }
        }

        private readonly IUIManager mUIManager;

        /// <summary>
        /// Handed to the UI manager with the select-all work posted after a master selection
        /// change.
        /// </summary>
        private readonly CancellationToken mCancellationToken;

        /// <summary>
        /// OnSelectAll calls the service only when this is Auto.
        /// </summary>
        public SelectDefinitionMode Mode { get; set; }

        /// <summary>
        /// Only the service client is checked for null; the notifier and property path are
        /// dereferenced directly, so a null for either throws NullReferenceException.
        /// </summary>
        public PagedData1NPagerSource(
            PagerServiceClient pagerServiceClient, 
            INotifyChangedToUIManager notifier, 
            string propertyPath, 
            string itemName, 
            IUIManager uiManager,
            CancellationToken cancellationToken)
        {
            if (pagerServiceClient is null)
            {
                throw new ArgumentNullException();
            }

            mPagerServiceClient = pagerServiceClient;
            mNotifier = notifier;
            mNotifier.PropertyChanged += notitifer_PropertyChanged;
            mNotifier.WidgetDataSlaveChanged += notifier_DataSlaveChanged;
            // For example "Orders.Master" makes a master pager and "Orders.Slave" a slave pager.
            mIsMaster = propertyPath.EndsWith(".Master");
            mPropertyPath = propertyPath;
            mItemName = itemName;
            mUIManager = uiManager;
            mCancellationToken = cancellationToken;
        }

        /// <summary>
        /// Keeps totals in step with an edit to one row: the total whose property matches (compared
        /// case-insensitively) loses the old value and gains the row's current value.
        /// </summary>
        private void notifier_DataSlaveChanged(object sender, DataSlaveChangedEventArgs e)
        {
            if (e.Property == "IsSelected")
            {
                // A selection change also invalidates the selected-state summary exposed under
                // PagedData.
                NotifyPropertyChanged("PagedData.TotalIsSelectedState");
            }

            PagedDataTotal total = this.Totals.FirstOrDefault(a => a.Property.ToLower() == e.Property.ToLower());

            if (!(total is null))
            {
                decimal oldValue = Convert.ToDecimal(e.OldValue);
                decimal newValue = Convert.ToDecimal(TypeHelper.GetValue<object>(e.CurrentItem, e.Property));
                // For a total of 100 where a row changes from 5 to 8, the total becomes 100 - 5 +
                // 8 = 103.
                total.Value = total.Value - oldValue + newValue;
            }
        }

        /// <summary>
        /// Maps notifier property names to actions; the checks are separate ifs, so each name is
        /// tested against every case.
        /// </summary>
        private void notitifer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Source")
            {
                NotifyPropertyChanged("PagedData.Data");
            }

            // Master changes refresh only master pagers and Slave changes only slave pagers; &&
            // binds tighter than || here.
            if (e.PropertyName == "Master" && mIsMaster ||
                e.PropertyName == "Slave" && !mIsMaster)
            {
                NotifyPropertyChanged("PagedData.Data");
            }

            // A slave pager shows busy while the master side is selecting items.
            if (e.PropertyName == "SelectingItems" && !mIsMaster)
            {
                this.IsFetching = ((AbstractPagedData1N)mPagedData1N).SelectingItems;
            }

            // On a slave pager, a change to the master's selection reads IsSelected from the
            // master row at MasterCurrentPosition and posts a select-all with that state for the
            // master path.
            if (e.PropertyName == "IsSelectedMaster" &&
                !mIsMaster && mPagedData1N != null)
            {
                var changedNotifier = sender as INotifyChangedToUIManager;
                var parentEntity = changedNotifier.SourceParent as AbstractBindableEntity;
                TempTableColumnIsSelected selected =
                    TypeHelper.GetValue<TempTableColumnIsSelected>(
                        mPagedData1N.Master.Data[mPagedData1N.MasterCurrentPosition], "IsSelected");

                // Posted through the UI manager together with the stored cancellation token
                // instead of being run inside the handler.
                mUIManager.SafePost(() =>
                {
                    OnSelectAll(
                        selected == TempTableColumnIsSelected.Selected,
                        mItemName,
                        parentEntity,
                        mPropertyPath.Replace(".Slave", ".Master"));
                }, mCancellationToken);
            }

            if (e.PropertyName == "SyncSlaveDataStart")
            {
                // Starts a slave data update; the matching SyncSlaveDataEnd below clears the
                // position lock again.
                UpdateSlaveDataAsync();
            }

            if (e.PropertyName == "SyncSlaveDataEnd")
            {
                mPagedData1N.IsMasterPositionFixed = false;
            }

            if (e.PropertyName == "ReloadSlaveData" && !mIsMaster)
            {
                ReloadPaged();
            }

            if (e.PropertyName == "IsMasterPositionFixed")
            {
                // IsFetching follows the position lock, so the pager shows busy while a slave read
                // or update holds it.
                IsFetching = mPagedData1N.IsMasterPositionFixed;
            }

            if (e.PropertyName == "MasterCurrentPosition")
            {
                NotifyPropertyChanged("MasterCurrentPosition");
            }
        }

        /// <summary>
        /// Reloads slave page 1, holding IsMasterPositionFixed true from the request until either
        /// callback runs; an error is also stored in LastException.
        /// </summary>
        private void ReloadPaged()
        {
            mPagedData1N.IsMasterPositionFixed = true;
            void endAction(PagerResult result)
            {
                mPagedData1N.IsMasterPositionFixed = false;
            }
            void errorAction(Exception e)
            {                
                mPagedData1N.IsMasterPositionFixed = false;
                LastException = e;
            }
            mPagerServiceClient.PagedData1N.SlaveReadAsync(mPagedData1N, GetFilters(), 1, endAction, errorAction);
        }

        private void UpdateSlaveDataAsync()
        {
            // Runs only on a slave pager whose Filters hold at least one DataParameter named with
            // the prefix "FB", and only when the shared data is a TempTable1N; otherwise nothing
            // is sent.
            if (!mIsMaster && !(Filters is null) && Filters.Count > 0 && Filters.OfType<DataParameter>().Count(a => a.Name.StartsWith("FB")) > 0)
            {
                if (mPagedData1N is TempTable1N tempTable)
                {
                    mPagedData1N.IsMasterPositionFixed = true;

                    void endAction(ResultEntity result)
                    {
                        mPagedData1N.IsMasterPositionFixed = false;
                    }
                    void errorAction(Exception e)
                    {
                        mPagedData1N.IsMasterPositionFixed = false;
                        this.LastException = e;
                    }
                    mPagerServiceClient.PagedData1N.UpdateSlaveDataAsync(mPagedData1N, endAction, errorAction);
                }
            }
        }

        /// <summary>
        /// Reads one page of this pager's side. With no paged data the callback runs at once and no
        /// request is made. A master read resets MasterCurrentPosition to 0 and clears IsFetching
        /// before calling back; a slave read calls back first. Errors clear IsFetching, store
        /// LastException and then call exceptionCallback if one was given.
        /// </summary>
        private void GetPageCoreAsync(int page, Action callback, Action<Exception> exceptionCallback)
        {
            if (mPagedData1N is null)
            {
                callback();
                return;
            }

            IsFetching = true;
            if (mIsMaster)
            {
                void callbackMaster(PagerResult[] results)
                {
                    mPagedData1N.MasterCurrentPosition = 0;
                    IsFetching = false;
                    callback();
                }
                void errorAction(Exception e)
                {
                    IsFetching = false;
                    LastException = e;
                    exceptionCallback?.Invoke(e);
                }

                mPagerServiceClient.PagedData1N.MasterReadAsync(mPagedData1N, GetFilters(), page, callbackMaster, errorAction);
            }
            else
            {
                void callbackNotMaster(PagerResult r)
                {
                    callback();
                    IsFetching = false;
                }
                void errorAction(Exception e)
                {
                    IsFetching = false;
                    LastException = e;
                    exceptionCallback?.Invoke(e);
                }

                mPagerServiceClient.PagedData1N.SlaveReadAsync(mPagedData1N, GetFilters(), page, callbackNotMaster, errorAction);
            }
        }

        /// <summary>
        /// Builds a new collection holding the side's own filters first and this pager's Filters
        /// after them. No name check is made, so a name present in both appears twice; neither
        /// source collection is changed.
        /// </summary>
        private DataParameters GetFilters()
        {
            var filters = new DataParameters();
            if (mIsMaster)
            {
                if (mPagedData1N.Master.Filters != null)
                {
                    foreach (DataParameter filter in mPagedData1N.Master.Filters)
                    {
                        filters.Add(filter);
                    }
                }
            }
            else
            {
                if (mPagedData1N.Slave.Filters != null)
                {
                    foreach (DataParameter filter in mPagedData1N.Slave.Filters)
                    {
                        filters.Add(filter);
                    }
                }
            }

            if (Filters != null)
            {
                foreach (DataParameter filter in Filters)
                {
                    filters.Add(filter);
                }
            }

            return filters;
        }

        /// <summary>
        /// Does nothing unless paged data exists and Mode is Auto. Sets IsFetching and, on a master
        /// pager, SelectingItems, which slave pagers turn into their own busy state; both are
        /// cleared on success and on failure.
        /// </summary>
        protected void OnSelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {
            if (mPagedData1N != null && Mode == SelectDefinitionMode.Auto)
            {
                this.IsFetching = true;
                if (mIsMaster)
                {
                    ((AbstractPagedData1N)mPagedData1N).SelectingItems = true;
                }

                void endSelectAllMasterAction(PagerResult[] results)
                {
                    this.IsFetching = false;
                    if (mIsMaster)
                    {
                        ((AbstractPagedData1N)mPagedData1N).SelectingItems = false;
                    }
                }
                void endSelectAllMasterExAction(Exception exception)
                {
                    this.IsFetching = false;
                    if (mIsMaster)
                    {
                        ((AbstractPagedData1N)mPagedData1N).SelectingItems = false;
                    }
                    LastException = exception;
                }

                // Passes this pager's Filters as they are, not the merged set from GetFilters.
                mPagerServiceClient.PagedData1N.SelectAllAsync(
                    isChecked,
                    mIsMaster,
                    itemName,
                    entity,
                    propertyPath,
                    Filters,
                    endSelectAllMasterAction,
                    endSelectAllMasterExAction);
            }
        }

        /// <summary>
        /// Pager-level parameters appended after the side's filters on each request; the ordering
        /// parameters are stored here as well.
        /// </summary>
        public DataParameters Filters { get; set; }

        public bool AllowPagerSelection { get; set; }

        public bool AllowFilterBar { get; set; }

        public bool AllowAddNew { get; set; }

        public bool OrderedAscending { get; set; }

        public string OrderedBy { get; set; }

        /// <summary>
        /// Wraps endAction so null is allowed; the page number is passed through unchecked.
        /// </summary>
        public void GetPageAsync(int page, Action endAction, Action<Exception> exceptionCallback)
        {
            void __endAction()
            {
                if (!(endAction is null))
                {
                    endAction();
                }
            }

            GetPageCoreAsync(page, __endAction, exceptionCallback);
        }

        public void GetFirstPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageAsync(1, endAction, exceptionCallback);
        }

        /// <summary>
        /// Reads PagedData.Pages, so the paged data must be present.
        /// </summary>
        public void GetLastPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            GetPageAsync(PagedData.Pages, endAction, exceptionCallback);
        }

        /// <summary>
        /// Stays on the last page: page 5 of 5 requests page 5 again, page 3 of 5 requests page 4.
        /// </summary>
        public void GetNextPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            if (PagedData.Page == PagedData.Pages)
            {
                GetPageAsync(PagedData.Pages, endAction, exceptionCallback);
            }
            else
            {
                GetPageAsync(PagedData.Page + 1, endAction, exceptionCallback);
            }
        }

        /// <summary>
        /// Stays on page 1 when already there; page 3 requests page 2.
        /// </summary>
        public void GetPrevPageAsync(Action endAction, Action<Exception> exceptionCallback)
        {
            if (PagedData.Page == 1)
            {
                GetPageAsync(1, endAction, exceptionCallback);
            }
            else
            {
                GetPageAsync(PagedData.Page - 1, endAction, exceptionCallback);
            }
        }

        /// <summary>
        /// Writes the ordering parameters and reloads page 1. OrderedAscending and OrderedBy change
        /// only after the load succeeds, so each call flips the direction of the last completed
        /// sort: from false the first call sends true, and if it succeeds the next sends false.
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
        /// Creates or overwrites three parameters: the property name, the direction and the master
        /// flag. The direction is the negation of OrderedAscending even when a different property
        /// was sorted before.
        /// </summary>
        private void AddOrderByParameters(string propertyName, out bool ascendingOrder, out string orderedByPropertyName)
        {
            ascendingOrder = !OrderedAscending;
            orderedByPropertyName = propertyName;

            if (Filters is null)
            {
                Filters = new DataParameters();
            }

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

            if (Filters.Contains("#USER_ORDERBY_MASTER#"))
            {
                Filters["#USER_ORDERBY_MASTER#"].Value = mIsMaster;
            }
            else
            {
                Filters.Add(new DataParameter("#USER_ORDERBY_MASTER#", DataType.String, mIsMaster));
            }
        }

        /// <summary>
        /// Removes any ordering parameters, resets the ordering state at once rather than after the
        /// load, and reloads page 1.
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

                if (Filters.Contains("#USER_ORDERBY_MASTER#"))
                {
                    Filters.Remove(Filters["#USER_ORDERBY_MASTER#"]);
                }
            }

            OrderedBy = null;
            OrderedAscending = false;
            GetFirstPageAsync(endAction, exceptionCallback);
        }

        private bool mIsFetching;

        /// <summary>
        /// Raises a notification only on an actual change, so repeated sets to the same value stay
        /// silent.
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
        /// A master pager runs OnSelectAll. A slave pager instead writes Selected or Unselected
        /// into the IsSelected column of the current master row, the same column the
        /// IsSelectedMaster handling above reads.
        /// </summary>
        public void SelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {
            if (mIsMaster)
            {
                OnSelectAll(isChecked, itemName, entity, propertyPath);
            }
            else
            {
                TypeHelper.SetValue(mPagedData1N.Master.Data[mPagedData1N.MasterCurrentPosition], "IsSelected",
                    isChecked ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected);
            }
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
        /// Asks the service for the page and record counts of this pager's side and stores them on
        /// that side's data before calling back; a slave count also passes MasterCurrentPosition.
        /// On failure only IsFetching and LastException change and the callback is not invoked.
        /// </summary>
        public void GetRecordCountAsync(Action callback)
        {
            if (mPagedData1N is null)
            {
                callback();
                return;
            }

            IsFetching = true;
            if (mIsMaster)
            {
                mPagerServiceClient.PagedData1N.GetMasterRecordCountAsync(
                    mPagedData1N,
                    GetFilters(),
                    (result) =>
                        {
                            IsFetching = false;
                            mPagedData1N.Master.Pages = result.Pages;
                            mPagedData1N.Master.Records = result.Records;
                            callback();
                        },
                    (exception) =>
                        {
                            IsFetching = false;
                            LastException = exception;
                        });
            }
            else
            {
                mPagerServiceClient.PagedData1N.GetSlaveRecordCountAsync(
                    mPagedData1N,
                    mPagedData1N.MasterCurrentPosition,
                    GetFilters(),
                    (result) =>
                        {
                            IsFetching = false;
                            mPagedData1N.Slave.Pages = result.Pages;
                            mPagedData1N.Slave.Records = result.Records;
                            callback();
                        },
                    (exception) =>
                        {
                            IsFetching = false;
                            LastException = exception;
                        });
            }
        }

        /// <summary>
        /// Explicit implementation, reached only through IDisposable. Handlers are removed before
        /// the notifier is dropped; afterwards any member that reads the paged data dereferences a
        /// null notifier.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            if (!(mNotifier is null))
            {
                mNotifier.PropertyChanged -= notitifer_PropertyChanged;
                mNotifier.WidgetDataSlaveChanged -= notifier_DataSlaveChanged;
            }

            mNotifier = null;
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
        /// Casts PagedData directly, so the current side must implement IPagedDataTotal and the
        /// paged data must be present.
        /// </summary>
        public List<PagedDataTotal> Totals
        {
            get
            {
                return ((IPagedDataTotal)PagedData).Totals;
            }
        }

        /// <summary>
        /// Returns the master or slave list according to the property path, or null when the
        /// notifier source is not an IPagedData1N.
        /// </summary>
        public IPagedData PagedData
        {
            get
            {
                if (mPagedData1N is null)
                {
                    return null;
                }

                return (mIsMaster) ? mPagedData1N.Master : mPagedData1N.Slave;
            }
        }
    }
}
