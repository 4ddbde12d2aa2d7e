/*
 * Holds a master list and every slave row, and exposes as Slave only the rows whose relation field
 * matches the current master row's field, compared as strings. Changing MasterCurrentPosition
 * rebuilds that filtered view. Rows added to or removed from the view are only marked pending and
 * are merged into the full slave list later: before each rebuild, when UnfilteredSlave is read,
 * and before serialization. A new slave row gets the master's key copied into its foreign key
 * field. Only the master, the full slave list and the relation are serialized; the view is rebuilt
 * after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class ObservableList1N<TM, TS>
        : Core.IObservableList1N, INotifyPropertyChanged, Core.ICollectionDataContactSerializazion
        where TM : class, INotifyPropertyChanged, INotifyPropertyChanging, IFieldAccessor, ICustomTypeDescriptor, new()
        where TS : class, INotifyPropertyChanged, INotifyPropertyChanging, IFieldAccessor, ICustomTypeDescriptor, new()
    {

        [DataMember]
        ObservableList<TM> mMaster;

        /// <summary>
        /// Every slave row for all masters, including rows marked Deleted. It is the same list
        /// object that was passed to the constructor, so changes made here show in the caller's
        /// list.
        /// </summary>
        [DataMember]
        List<TS> mUnfilteredSlave;

        /// <summary>
        /// Names the master field and the slave field whose values must match for a slave row to
        /// belong to a master.
        /// </summary>
        [DataMember]
        PropertyRelation mRelation;

        /// <summary>
        /// The filtered view for the current master row. It is not a data member, and it is null
        /// whenever the position is outside the master list.
        /// </summary>
        ObservableList<TS> mSlave;

        /// <summary>
        /// -1 means no row is selected yet. The setter stores a new value only after it has rebuilt
        /// the view.
        /// </summary>
        int mMasterCurrentPosition = -1;

        public ObservableList1N() { 
        }
        /// <summary>
        /// Rows in both lists are marked Unchanged when their type is an IUpdatableEntity, so only
        /// later edits count as changes. Selecting position 0 then builds the first slave view;
        /// with an empty master list, Slave stays null.
        /// </summary>
        public ObservableList1N(List<TM> master, List<TS> slave, PropertyRelation relation)
        {
            if (master == null || slave == null || relation == null)
                throw new ArgumentNullException();

            mMaster = new ObservableList<TM>(master);
            ((Core.IListTrackingDelete)mMaster).Enabled = true;

            mSlave = new ObservableList<TS>();
            ((Core.IListTrackingDelete)mSlave).Enabled = true;

            if (typeof(IUpdatableEntity).IsAssignableFrom(typeof(TM)))
                master.Cast<IUpdatableEntity>().ToList().ForEach(a => a.State = EntityState.Unchanged);

            if (typeof(IUpdatableEntity).IsAssignableFrom(typeof(TS)))
                slave.Cast<IUpdatableEntity>().ToList().ForEach(a => a.State = EntityState.Unchanged);

            mUnfilteredSlave = slave;

            mRelation = relation;

            iThis.MasterCurrentPosition = 0;

        }
        public new ObservableList<TM> Master
        {
            get
            {
                return mMaster;
            }
        }

        public new ObservableList<TS> Slave
        {
            get
            {
                return mSlave;
            }
        }
        public List<TS> UnfilteredSlave
        {
            get
            {
                // Merges pending view edits first, so callers also see rows added through Slave.
                UpdateUnfilteredList();
                return mUnfilteredSlave;
            }
        }

        Core.IObservableList1N iThis { get { return this; } }

        System.Collections.IList Core.IObservableList1N.Master
        {
            get { return mMaster; }
        }
        System.Collections.IList Core.IObservableList1N.Slave
        {
            get { return mSlave; }
        }

        int Core.IObservableList1N.MasterCurrentPosition
        {
            get
            {
                return mMasterCurrentPosition;
            }
            set
            {
                // Example: with three master rows, values 0 to 2 build a filtered view, while 3 or
                // -1 set Slave to null; in both cases the raw value is stored.
                if (value >= 0 && value < mMaster.Count)
                {
                    var master = mMaster.ElementAt(value);

                    // evita di aggiornare mUnfilteredSlave
                    if (((INotifyCollectionChanged)mSlave != null))
                        ((INotifyCollectionChanged)mSlave).CollectionChanged -= slave_CollectionChanged;

                    // Must run before mSlave is replaced, or rows added to the old view would be
                    // lost with it.
                    UpdateUnfilteredList();

                    // For state-tracking slave types, rows marked Deleted are left out. Keys are
                    // compared through Convert.ToString, so 5 and "5" match, and a null field
                    // matches an empty string.
                    if (typeof(IUpdatableEntity).IsAssignableFrom(typeof(TS)))
                        mSlave = new ObservableList<TS>(mUnfilteredSlave.Where(a => (a as IUpdatableEntity).State != EntityState.Deleted &&
                            Convert.ToString(a.Fields[mRelation.PropertySlave]) == Convert.ToString(master.Fields[mRelation.PropertyMaster])).ToList());
                    else
                        mSlave = new ObservableList<TS>(mUnfilteredSlave.Where(a => Convert.ToString(a.Fields[mRelation.PropertySlave]) == Convert.ToString(master.Fields[mRelation.PropertyMaster])).ToList());

                    ((Core.IListTrackingDelete)mSlave).Enabled = true;

                    ((INotifyCollectionChanged)mSlave).CollectionChanged += slave_CollectionChanged;

                    // Raised on every valid move, because Slave now refers to a new list object.
                    RaiseNotifyPropertyChanged("Slave");
                }
                else
                {
                    UpdateUnfilteredList();

                    mSlave = null;
                    RaiseNotifyPropertyChanged("Slave");
                }

                // Removing and then adding the handler keeps exactly one subscription on the
                // master list, however many times the position changes.
                mMaster.CollectionChanged -= mMaster_CollectionChanged;
                mMaster.CollectionChanged += mMaster_CollectionChanged;


                // Stored last, because UpdateUnfilteredList above uses the old position to find
                // the master that the pending edits belong to.
                mMasterCurrentPosition = value;
            }
        }

        /// <summary>
        /// Adding a master row selects it, which builds a new slave view for that row. Only the
        /// first added item is used, and all other actions are ignored.
        /// </summary>
        void mMaster_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    iThis.MasterCurrentPosition = mMaster.IndexOf((TM)e.NewItems[0]);
                    break;
            }

        }

        /// <summary>
        /// Set by any add or remove on the current view and cleared after the merge. While it is
        /// false, UpdateUnfilteredList does nothing.
        /// </summary>
        bool mUpdatelistPending;
        void slave_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    mUpdatelistPending = true;
                    TS newItem = (TS)e.NewItems[0];
                    // The master key is copied into the first new row at once, and this throws if
                    // the master key is empty. Other rows added in the same event get the key
                    // during the merge.
                    UpdateSlaveFK(newItem);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    mUpdatelistPending = true;
                    break;
            }
        }

        void UpdateUnfilteredList()
        {
            if (mUpdatelistPending && mMasterCurrentPosition < mMaster.Count)
            {
                var master = mMaster.ElementAt(mMasterCurrentPosition);

                // Rows in the view that are new (state Added, or types without state) and not yet
                // in the full list get the master key and are appended to it.
                Array.ForEach(mSlave.Cast<object>().Where(a => !(a is IUpdatableEntity) || ((IUpdatableEntity)a).State == EntityState.Added).ToArray(), (object a) =>
                {
                    if (!((IEnumerable<object>)mUnfilteredSlave).Contains(a))
                    {
                        IFieldAccessor fa = a as IFieldAccessor;
                        UpdateSlaveFK(fa, master);
                        mUnfilteredSlave.Add((TS)a);
                    }
                });

                // Rows in the full list that belong to this master and are new, but are no longer
                // in the view, were removed from the view, so they are dropped. Rows in other
                // states stay in the full list even when removed from the view.
                Array.ForEach(mUnfilteredSlave.Cast<object>().Where(a => Convert.ToString(master.Fields[mRelation.PropertyMaster]) == Convert.ToString(((IFieldAccessor)a).Fields[mRelation.PropertySlave]) && (!(a is IUpdatableEntity) || ((IUpdatableEntity)a).State == EntityState.Added)).ToList().Except(mSlave.Cast<object>()).ToList().ToArray(), (object a) =>
                {
                    mUnfilteredSlave.Remove((TS)a);
                });

                mUpdatelistPending = false;
            }
        }

        /// <summary>
        /// When no master is given, the current master row is used. It throws when
        /// DBHelper.IsDefaultValues reports that the master key is empty. The catch adds the
        /// position and the row type names to the exception and rethrows it.
        /// </summary>
        void UpdateSlaveFK(IFieldAccessor slave, IFieldAccessor master = null)
        {
            try
            {
                if (master == null)
                    master = mMaster.ElementAt(mMasterCurrentPosition);
                if (DBHelper.IsDefaultValues(master.Fields[mRelation.PropertyMaster]))
                    throw new Exception("il valore della proprietà di relazione non può essere vuoto");

                slave.Fields[mRelation.PropertySlave] = master.Fields[mRelation.PropertyMaster];
            }
            catch (Exception ex)
            {
                ex.AddInfo("mMasterCurrentPosition", mMasterCurrentPosition);

                if (slave != null)
                    ex.AddInfo("tipo riga slave", slave.GetType().Name);
                else
                    ex.AddInfo("slave", "null");


                if (master != null)
                    ex.AddInfo("tipo riga master", master.GetType().Name);
                else
                    ex.AddInfo("master", "null");
                // A bare throw keeps the original stack trace together with the added details.
                throw;
            }
        }

        [OnDeserialized]
        void OnDeserialed(StreamingContext context)
        {
            // Field initializers do not run during data-contract deserialization, so the position
            // is set to -1 explicitly. Selecting row 0 then rebuilds the unserialized mSlave and
            // attaches the master CollectionChanged handler again.
            mMasterCurrentPosition = -1;
            iThis.MasterCurrentPosition = 0;

            ((Core.IListTrackingDelete)mMaster).Enabled = true;
            // mSlave is still null here when the deserialized master list is empty.
            if (mSlave != null)
                ((Core.IListTrackingDelete)mSlave).Enabled = true;
        }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // Pulls pending view edits into mUnfilteredSlave so that they are part of the
            // serialized data.
            UpdateUnfilteredList();
        }

        #region INotifyPropertyChanged implementation

        event PropertyChangedEventHandler mPropertyChanged;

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

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (mPropertyChanged != null)
                mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region ICollectionDataContactSerializazion implementation
        bool Core.ICollectionDataContactSerializazion.EnableTrackingChanges { get; set; }

        /// <summary>
        /// Only the master list receives this storage callback; the slave lists are not passed the
        /// storage.
        /// </summary>
        void Core.ICollectionDataContactSerializazion.OnSerialing(System.Collections.Generic.IDictionary<string, string> storage)
        {
            if (mMaster is Core.ICollectionDataContactSerializazion)
                ((Core.ICollectionDataContactSerializazion)mMaster).OnSerialing(storage);
        }
        void Core.ICollectionDataContactSerializazion.OnDeserialized(System.Collections.Generic.IDictionary<string, string> storage)
        {
            if (mMaster is Core.ICollectionDataContactSerializazion)
                ((Core.ICollectionDataContactSerializazion)mMaster).OnDeserialized(storage);
        }

        #endregion
    }
}
