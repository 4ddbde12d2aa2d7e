/*
 * Tracks edits to the items of one paged list and turns each into a DataSlaveChangedEventArgs
 * named after SlaveName. SubscribeChangedEvent hooks the list, its DataView table, each item and
 * the source's own PropertyChanged. UnscribeChangedEvent detaches the same set from the list
 * remembered in mSubscribedView. Old values recorded by Table_RowChanging are consumed when an
 * item reports a change, and changed values are posted to the single-thread context. SetPageResult
 * swaps in a new page between an unsubscribe and a subscribe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class PagedDataChangedNotifier
        : AbstractManagerNotifier
    {
        /// <summary>
        /// Items whose posted notification is currently running; a change from one of them in that
        /// window raises only the widget event. Dispose clears the list but keeps the instance,
        /// because a posted delegate's finally block removes from it without a null check.
        /// </summary>
        private List<object> mNotifingObjects = new List<object>();

        // The list that currently carries the handlers, so it can be released after Data is
        // replaced.
        private IBindingList mSubscribedView;

        public PagedDataChangedNotifier(
            IPagedData source
            , PropertyDescriptor sourceProperty
            , INotifyChangedToUIManager parentNotifier
            , SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(source, sourceProperty, parentNotifier, dataChangedSynchronizationContext)
        {
            UpdateSourceCore(source);
        }

        #region - Properties -

        private IPagedData PagedDataSource
        {
            get
            {
                return (IPagedData)Source;
            }
        }

        #endregion

        #region - EventHander -

        #endregion

        #region - protected method -

        /// <summary>
        /// The list is fetched through the source's IListSource. Items are hooked only when the
        /// source is not empty, but the list and the source are hooked regardless.
        /// </summary>
        protected override void SubscribeChangedEvent()
        {
            if (PagedDataSource != null)
            {
                IList subscribedItems = null;
                var view = (((IListSource)PagedDataSource) as IListSource)?.GetList() as IBindingList;
                mSubscribedView = view;
                if (view != null)
                {
                    view.ListChanged += view_ListChanged;
                    subscribedItems = view;

                    var view_dataView = view as System.Data.DataView;
                    if (view_dataView != null)
                    {
                        view_dataView.Table.RowChanging += Table_RowChanging;
                    }
                }

                if (!PagedDataSource.IsEmpty && subscribedItems != null)
                {
                    foreach (var item in subscribedItems)
                    {
                        ItemSubscribeChangedEvent(item);
                    }
                }

                // This is how a replaced Data reaches PagedDataSource_PropertyChanged;
                // UnscribeChangedEvent removes it again.
                PagedDataSource.PropertyChanged += PagedDataSource_PropertyChanged;
            }
        }

        /// <summary>
        /// Releases the list that SubscribeChangedEvent subscribed, even after Data was replaced.
        /// </summary>
        protected override void UnscribeChangedEvent()
        {
            if (PagedDataSource != null)
            {
                IList subscribedItems = null;
                // The remembered view is used first because Data may already point at a new list.
                // The fallbacks are the list of Data through IListSource and then Data itself.
                IBindingList view = mSubscribedView ?? ((PagedDataSource.Data as IListSource)?.GetList() as IBindingList);
                mSubscribedView = null;
                if (view == null)
                {
                    view = PagedDataSource.Data as IBindingList;
                }

                if (view != null)
                {
                    view.ListChanged -= view_ListChanged;
                    subscribedItems = view;

                    var view_dataView = view as System.Data.DataView;
                    if (view_dataView != null)
                    {
                        view_dataView.Table.RowChanging -= Table_RowChanging;
                    }
                }

                if (subscribedItems != null)
                {
                    //
                    // NOTE:
                    // Contract unscribed event會移除item
                    // 而當item從列表中移除,view也會連帶改變
                    // 此時若直接foreach view
                    // 將會出現Enumeration has finished的exception
                    // ToList是為了防止上述狀況發生
                    //
                    foreach (var item in subscribedItems.OfType<object>().ToList())
                    {
                        ItemUnscribeChangedEvent(item);
                    }
                }

                PagedDataSource.PropertyChanged -= PagedDataSource_PropertyChanged;
            }

        }

        #region - view Event Handling -

        /// <summary>
        /// Adds handlers to a newly added item. On Reset it re-hooks every item of the source's
        /// list, detaching before attaching so none ends up with two handlers. Other change types
        /// leave subscriptions alone.
        /// </summary>
        private void view_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            var view = sender as IList;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    ItemSubscribeChangedEvent(view[e.NewIndex]);
                    break;
                case ListChangedType.Reset:
                    foreach (var item in PagedDataSource.GetList())
                    {
                        ItemUnscribeChangedEvent(item);
                        ItemSubscribeChangedEvent(item);
                    }
                    break;
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemMoved:
                case ListChangedType.ItemChanged:
                default:
                    break;
            }
        }

        /// <summary>
        /// Records the pre-edit value of the column named by DataRow's LastChangedColumn, read
        /// through ReflectionHelper, under that column name. An entry already present is kept, so
        /// the earliest pending old value wins.
        /// </summary>
        private void Table_RowChanging(object sender, System.Data.DataRowChangeEventArgs e)
        {
            if (e.Action == System.Data.DataRowAction.Change)
            {
                var lastChangedColumnProperty = ReflectionHelper.GetProperty(typeof(System.Data.DataRow), "LastChangedColumn");
                var lastChangedColumn = (System.Data.DataColumn)lastChangedColumnProperty.GetValue(e.Row);
                var rowChangingValue = e.Row[lastChangedColumn, System.Data.DataRowVersion.Current];

                OperateOnOldValueStorage(() =>
                {
                    if (!mOldValueStorage.ContainsKey(lastChangedColumn.ColumnName))
                    {
                        mOldValueStorage.Add(lastChangedColumn.ColumnName, rowChangingValue);
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// Attaches only the interfaces the item implements; PropertyChanged goes to
        /// PagedDataChangedNotifier_PropertyChanged.
        /// </summary>
        private void ItemSubscribeChangedEvent(object item)
        {
            if (item is INotifyPropertyChanging valueChanging)
            {
                valueChanging.PropertyChanging += OnPropertyChanging;
            }

            if (item is INotifyPropertyChanged valueChanged)
            {
                valueChanged.PropertyChanged += PagedDataChangedNotifier_PropertyChanged;
            }
        }

        private void ItemUnscribeChangedEvent(object item)
        {
            if (item is INotifyPropertyChanging valueChanging)
            {
                valueChanging.PropertyChanging -= OnPropertyChanging;
            }

            if (item is INotifyPropertyChanged valueChanged)
            {
                valueChanged.PropertyChanged -= PagedDataChangedNotifier_PropertyChanged;
            }
        }

        /// <summary>
        /// 當PagedDataSource的item變更時, 觸發此事件
        /// </summary>
        private void PagedDataChangedNotifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            // The old value is taken out of storage before the current value is read. The event is
            // posted only when notification is enabled, the item is not already being notified and
            // the string forms differ, so 10 against "10" raises nothing.
            string property = e.PropertyName;
            object oldValue = null;//不可以暫存, 在Dispose後會變成錯誤的值

            property = e.PropertyName;

            OperateOnOldValueStorage(() =>
            {
                if (mOldValueStorage.ContainsKey(property))
                {
                    oldValue = mOldValueStorage[property];
                    mOldValueStorage.Remove(property);
                }
            });

            var propertyValue = TypeHelper.GetValue<object>(sender, property);

            var slaveInstance = new DataSlaveChangedEventArgs();

            slaveInstance.CurrentItem = sender;
            // Every item in this list is reported under the notifier's SlaveName.
            slaveInstance.DataSlave = SlaveName;
            slaveInstance.OldValue = oldValue;
            slaveInstance.Property = property;

            if (EnableChangeNotification && !mNotifingObjects.Contains(sender))
            {
                if (Convert.ToString(propertyValue) != Convert.ToString(oldValue))
                {
                    // Control state is captured now on the reporting thread and replayed by the
                    // context just before the delegate runs.
                    var state = mDataChangedSynchronizationContext.GetControlDescriptorState?.Invoke();

                    mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
                    {
                        DelegateAction = x =>
                        {
                            // Runs later on the worker; if the notifier is disposing by then,
                            // nothing is raised.
                            if (IsDisposing || mNotifingObjects == null)
                            {
                                return;
                            }

                            try
                            {
                                //
                                // NOTE:
                                // sender有出現在 OnDataSlaveChanged內，會立即更改mNotifingObjects
                                // 因此需要在InvokeAction執行前保存sender
                                //
                                mNotifingObjects.Add(sender);
                                // The widget event is raised before the data event, both on the
                                // worker thread.
                                OnWidgetDataSlaveChanged(slaveInstance);
                                OnDataSlaveChanged(slaveInstance);
                            }
                            catch (Exception ex)
                            {
                                // Slave name, property name and sender type are attached to the
                                // exception before it is rethrown.
                                ex.AddInfo("SlaveName", SlaveName ?? "nd");
                                ex.AddInfo("Property", property ?? "nd");
                                ex.AddDebugData("sender: " + (sender == null ? "nd" : sender.GetType().FullName));
                                throw;
                            }
                            finally
                            {
                                // Removing in finally keeps a failed notification from leaving the
                                // item excluded from later posted notifications.
                                mNotifingObjects.Remove(sender);
                            }
                        },
                        RaiseAllDelegateExecuted = true,
                        State = state
                    });
                }
            }
            else
            {
                // Notification disabled or item already being notified: only the widget event is
                // raised, on the calling thread, even when the value did not change.
                OnWidgetDataSlaveChanged(slaveInstance);
            }
        }

        #endregion

        /// <summary>
        /// Unsubscribing first releases the old list and also removes
        /// PagedDataSource_PropertyChanged, so assigning Data does not run this notifier's own Data
        /// handler. SubscribeChangedEvent then hooks the new list and the source again.
        /// </summary>
        public void SetPageResult(PagerResult result)
        {
            UnscribeChangedEvent();

            PagedDataSource.Data = result.Data;

            SubscribeChangedEvent();
        }

        #region - AbstractManagerNotifier -

        protected override void UpdateSourceCore(object source)
        {
        }

        /// <summary>
        /// A Data replacement made elsewhere is handed to the inherited UpdateSource together with
        /// the source object.
        /// </summary>
        private void PagedDataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            if (e.PropertyName == "Data")
            {
                UpdateSource(sender);
            }
        }

        public override NotifierType Type => NotifierType.PagedData;

        /// <summary>
        /// After base disposal only mNotifingObjects is cleared; the list instance stays for
        /// delegates still queued.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                //
                // NOTE:
                // mNotifingObjects可能會在mDataChangedSynchronizationContext內的delegate中被使用到
                // 因此不可任意將mNotifingObjects=null
                //
                mNotifingObjects.Clear();
            }
        }

        #endregion
    }
}
