/*
 * Base for notifiers that watch a source object and relay its changes to UI managers through
 * DataChanged, DataSlaveChanged and the Widget variants, which subclasses raise via the protected
 * On... helpers. A notifier can be nested under a parent notifier. It then follows one property of
 * the parent's source and rebuilds itself with UpdateSource whenever that property or the parent's
 * whole source changes. It also announces its own source swaps with a "Source" PropertyChanged, so
 * its own children can follow in turn. Subclasses supply
 * SubscribeChangedEvent/UnscribeChangedEvent and UpdateSourceCore, and old values captured before
 * changes sit in mOldValueStorage behind a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public abstract class AbstractManagerNotifier : INotifyChangedToUIManager, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Mirrors the last value given to EnableChangeNotification; this class reads it only in
        /// the getter and gates no event with it.
        /// </summary>
        private bool mEnableNotification;
        /// <summary>
        /// Becomes true once the subclass subscription has been made, so the setter subscribes at
        /// most once; UpdateSource sets it too.
        /// </summary>
        private bool mDataChangeSubscribed;

        /// <summary>
        /// Taken from the constructor and cleared on dispose; this class only stores it for
        /// subclasses.
        /// </summary>
        protected SingleThreadSynchronizationContext mDataChangedSynchronizationContext;
        protected abstract void SubscribeChangedEvent();
        protected abstract void UnscribeChangedEvent();

        /// <summary>
        /// sourceProperty and parentNotifier must be both null (a root notifier) or both set (a
        /// nested one), otherwise ArgumentException is thrown.
        /// </summary>
        protected AbstractManagerNotifier(object source, PropertyDescriptor sourceProperty, INotifyChangedToUIManager parentNotifier, SingleThreadSynchronizationContext dataChangedSynchronizationContext)
        {
            if ((sourceProperty != null && parentNotifier == null) || (sourceProperty == null && parentNotifier != null))
                throw new ArgumentException("controllare i parametri del costruttore del notificatore");
            Source = source;
            SourceProperty = sourceProperty;
            mDataChangedSynchronizationContext = dataChangedSynchronizationContext;
            IsDisposing = false;
            #region SUBSLAVE
            if (sourceProperty != null)
            {
                SlaveName = sourceProperty.Name;
            }
            if (parentNotifier != null)
            {
                ParentNotifier = parentNotifier;
                // Example: property "Lines" under a parent whose SlaveName is "Orders" gives
                // "Orders.Lines"; under a parent with a null or empty SlaveName it stays "Lines".
                if (!string.IsNullOrEmpty(parentNotifier.SlaveName))
                {
                    SlaveName = parentNotifier.SlaveName + "." + sourceProperty.Name;
                }
                SourceParent = parentNotifier.Source;
                //necessario per raccogliere le notifiche di ereditarietà personalizzata (unici in tutti i manager)
                parentNotifier.PropertyChanged += new PropertyChangedEventHandler(source_PropertyChanged);
                // The parent's source must implement INotifyPropertyChanged or the cast throws;
                // this subscription catches changes of SourceProperty itself, while the one on the
                // parent notifier catches "Source" swaps.
                if (SourceParent != null)
                {
                    ((INotifyPropertyChanged)parentNotifier.Source).PropertyChanged += new PropertyChangedEventHandler(source_PropertyChanged);
                }

            }
            #endregion SUBSLAVE
        }
        public event EventHandler<DataChangedEventArgs> DataChanged;
        public event EventHandler<DataSlaveChangedEventArgs> DataSlaveChanged;

        public event EventHandler<DataChangedEventArgs> WidgetDataChanged;
        public event EventHandler<DataSlaveChangedEventArgs> WidgetDataSlaveChanged;

        public bool EnableChangeNotification
        {
            get
            {
                return mEnableNotification;
            }
            set
            {
                // Subscribes only when turning on for the first time; setting false later keeps
                // the subclass subscription and only clears the flag.
                if (!mDataChangeSubscribed & value)
                {
                    SubscribeChangedEvent();
                    mDataChangeSubscribed = true;
                }
                mEnableNotification = value;
            }
        }

        protected Dictionary<string, object> mOldValueStorage = new Dictionary<string, object>();
        private object mOldValueStorageLockObject = new object();

        /// <summary>
        /// Captures the value a property had before its first change, read through the sender's
        /// IFieldAccessor, and only when someone listens to DataChanged or DataSlaveChanged.
        /// Example: Qty going 5, 7, 9 keeps 5 stored, because later changes to a name already
        /// stored are ignored until the storage is cleared. The sender must be an IFieldAccessor,
        /// or the null accessor throws inside the lock.
        /// </summary>
        protected void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (IsDisposing)
                return;
            if (DataChanged != null || DataSlaveChanged != null)
            {
                IFieldAccessor entityAccessor = sender as IFieldAccessor;
                OperateOnOldValueStorage(() =>
                {
                    if (!mOldValueStorage.ContainsKey(e.PropertyName))
                        mOldValueStorage.Add(e.PropertyName, entityAccessor.Properties[e.PropertyName]);
                });
            }
        }

        protected void OnDataChanged(DataChangedEventArgs arg)
        {
            if (DataChanged != null)
                DataChanged(this, arg);
        }

        protected void OnDataSlaveChanged(DataSlaveChangedEventArgs arg)
        {
            if (DataSlaveChanged != null)
                DataSlaveChanged(this, arg);
        }

        protected void OnWidgetDataChanged(DataChangedEventArgs arg)
        {
            if (WidgetDataChanged != null)
                WidgetDataChanged(this, arg);
        }

        protected void OnWidgetDataSlaveChanged(DataSlaveChangedEventArgs arg)
        {
            if (WidgetDataSlaveChanged != null)
                WidgetDataSlaveChanged(this, arg);
        }

        /// <summary>
        /// Checked by OnPropertyChanging and source_PropertyChanged so events arriving once
        /// disposal has begun are ignored.
        /// </summary>
        public bool IsDisposing { get; set; }

        public abstract NotifierType Type { get; }
        private bool disposedValue = false;
        /// <summary>
        /// IsDisposing is set before the guard so handlers still firing during teardown return at
        /// once; a second call only sets it again. With disposing false only the flags change and
        /// nothing is unsubscribed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            IsDisposing = true;
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Detaches the subclass first, then the parent subscriptions made in the
                    // constructor (a new delegate matches the one added, since delegates compare
                    // by target and method), and finally drops references and every remaining
                    // handler.
                    UnscribeChangedEvent();
                    #region SUBSLAVE
                    if (ParentNotifier != null)
                    {
                        ParentNotifier.PropertyChanged -= new PropertyChangedEventHandler(source_PropertyChanged);
                    }
                    if (SourceParent != null)
                    {
                        ((INotifyPropertyChanged)SourceParent).PropertyChanged -= new PropertyChangedEventHandler(source_PropertyChanged);
                    }
                    #endregion SUBSLAVE

                    ParentNotifier = null;
                    SourceParent = null;
                    SourceProperty = null;
                    Source = null;
                    SlaveName = null;
                    mDataChangedSynchronizationContext = null;
                    mOldValueStorage.Clear();
                    EventHelper.RemoveAllEventHandlers(this);
                }
                this.disposedValue = true;
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region INotifyChangedToUIManager Members

        /// <summary>
        /// Order matters: the subclass detaches from the old source before Source is swapped, and
        /// UpdateSourceCore sees the new value. The subscription is then restored and marked done
        /// even if notification was never enabled. Raising "Source" last lets child notifiers
        /// re-bind to the new source.
        /// </summary>
        public void UpdateSource(object source)
        {
            UnscribeChangedEvent();
            Source = source;
            UpdateSourceCore(source);
            SubscribeChangedEvent();
            mDataChangeSubscribed = true;
            RaiseNotifyPropertyChanged("Source");
        }
        protected abstract void UpdateSourceCore(object source);

        #endregion INotifyChangedToUIManager Members

        #region INotifyPropertyChanged
        private event PropertyChangedEventHandler mPropertyChanged;
        /// <summary>
        /// Explicit accessors over a private backing event; RaiseNotifyPropertyChanged invokes the
        /// backing field directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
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

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (mPropertyChanged != null)
                mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Handles two senders. When the parent's source raises the name of SourceProperty, this
        /// notifier reloads from that property's current value. When the parent notifier raises
        /// "Source", the handler moves from the old parent source to the new one and reloads. If
        /// the new parent source is null, it only detaches and keeps its current Source.
        /// </summary>
        void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDisposing)
                return;
            if (e.PropertyName == SourceProperty.Name)
            {
                UpdateSource(SourceProperty.GetValue(SourceParent));
            }
            if (e.PropertyName == "Source" && sender is Pellarex.EstroAF.Core.INotifyChangedToUIManager)
            {
                INotifyChangedToUIManager parentNotifier = sender as INotifyChangedToUIManager;
                if (SourceParent != null)
                {
                    ((INotifyPropertyChanged)SourceParent).PropertyChanged -= new PropertyChangedEventHandler(source_PropertyChanged);
                }
                SourceParent = parentNotifier.Source;
                if (SourceParent != null)
                {
                    ((INotifyPropertyChanged)SourceParent).PropertyChanged += new PropertyChangedEventHandler(source_PropertyChanged);
                    UpdateSource(SourceProperty.GetValue(SourceParent));
                }
            }
        }

        #endregion


        #region SUBSLAVE
        public string SlaveName { get; protected set; }
        #endregion

        #region Properties
        public object Source { get; protected set; }
        public PropertyDescriptor SourceProperty { get; protected set; }
        #endregion Properties

        public INotifyChangedToUIManager ParentNotifier { get; protected set; }
        public object SourceParent { get; protected set; }

        /// <summary>
        /// All access to mOldValueStorage should go through this so it is serialized on one private
        /// lock object.
        /// </summary>
        protected void OperateOnOldValueStorage(Action action)
        {
            lock (mOldValueStorageLockObject)
            {
                action();
            }
        }
    }
}
