/*
 * Reports value changes in a DataTable's columns as data-slave notifications. ColumnChanging saves
 * each column's current value in the inherited mOldValueStorage, keyed by column name.
 * ColumnChanged takes that saved value back out and compares it with the proposed value as
 * strings. When they differ, it posts an OnDataSlaveChanged call to the single-thread
 * synchronization context. mNotifingObjects holds each sender while its callback runs, so a change
 * made by the same table during that call is not posted again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class DataTableChangedNotifier : AbstractManagerNotifier
    {
        /// <summary>
        /// Holds the senders whose OnDataSlaveChanged callback is running. A sender is added just
        /// before the call and removed in the finally block.
        /// </summary>
        private List<object> mNotifingObjects = new List<object>();
        public DataTableChangedNotifier(DataTable sourceDt, PropertyDescriptor sourceProperty, INotifyChangedToUIManager parentNotifier, SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(sourceDt, sourceProperty, parentNotifier, dataChangedSynchronizationContext)
        {

        }

        public override NotifierType Type
        {
            get
            {
                return NotifierType.SmartTable;
            }
        }

        /// <summary>
        /// A DataTable source needs no extra work when the source is updated, so this override does
        /// nothing.
        /// </summary>
        protected override void UpdateSourceCore(object source)
        {
        }

        protected override void SubscribeChangedEvent()
        {
            DataTable dt = this.Source as DataTable;
            if (dt != null)
            {
                dt.ColumnChanged += new DataColumnChangeEventHandler(Dt_ColumnChanged);
                dt.ColumnChanging += new DataColumnChangeEventHandler(Dt_ColumnChanging);
            }
        }

        protected override void UnscribeChangedEvent()
        {
            DataTable dt = this.Source as DataTable;
            if (dt != null)
            {
                // Removing a new delegate instance with the same target and method removes the
                // handler added in SubscribeChangedEvent.
                dt.ColumnChanged -= new DataColumnChangeEventHandler(Dt_ColumnChanged);
                dt.ColumnChanging -= new DataColumnChangeEventHandler(Dt_ColumnChanging);
            }
        }

        private void Dt_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (this.IsDisposing)
                return;

            string sPropertyName = e.Column.ColumnName;
            // OldValue is read from mOldValueStorage, where ColumnChanging recorded it, and is consumed here.
            object objOriginalValue = null;
            object objNewValue = null;
            // The old value is stored by column name only. If ColumnChanging did not record
            // anything, because notification was disabled at that moment, objOriginalValue stays
            // null.
            this.OperateOnOldValueStorage(() =>
            {
                if (mOldValueStorage.ContainsKey(sPropertyName))
                {
                    objOriginalValue = mOldValueStorage[sPropertyName];
                    mOldValueStorage.Remove(sPropertyName);
                }
            });

            // Read new value
            objNewValue = e.ProposedValue;

            // Create event argument
            DataSlaveChangedEventArgs dataSlaveChangeArg = new DataSlaveChangedEventArgs()
            {
                CurrentItem = e.Row,
                DataSlave = this.SlaveName,
                OldValue = objOriginalValue,
                Property = sPropertyName
            };

            // 1) Notificare figlio del cambiamento
            if (this.EnableChangeNotification && !mNotifingObjects.Contains(sender) && Convert.ToString(objNewValue) != Convert.ToString(objOriginalValue))
            {
                // The NotSupportedException for an empty SlaveName is raised only when a real
                // change would otherwise be posted.
                if (string.IsNullOrEmpty(SlaveName))
                {
                    throw new NotSupportedException();
                }
                else
                {
                    // The control-descriptor state is captured now, on the thread that raised the
                    // event, and travels with the posted callback. The callback itself runs later.
                    var state = mDataChangedSynchronizationContext.GetControlDescriptorState?.Invoke();
                    mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
                    {
                        DelegateAction = new SendOrPostCallback(x =>
                        {
                            // The callback can run after the notifier has started disposing, so
                            // disposal is checked again at this point.
                            if (this.IsDisposing || mNotifingObjects == null)
                                return;
                            try
                            {
                                mNotifingObjects.Add(sender);
                                this.OnDataSlaveChanged(dataSlaveChangeArg);
                            }
                            catch (Exception ex)
                            {
                                ex.AddInfo("SlaveName", SlaveName);
                                ex.AddDebugData("sender: " + (sender == null ? "nd" : sender.GetType().FullName));
                                throw;
                            }
                            finally
                            {
                                // Removing the sender in finally means a failing notification
                                // still lets later changes from this table be posted.
                                mNotifingObjects.Remove(sender);
                            }
                        }),
                        RaiseAllDelegateExecuted = true,
                        State = state
                    });
                }

            }

        }

        private void Dt_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            if (this.IsDisposing || !this.EnableChangeNotification)
                return;

            this.OperateOnOldValueStorage(() =>
            {
                // An existing entry is never overwritten, so the first recorded value for a column
                // wins until ColumnChanged consumes it. Because the key is the column name only,
                // changes to the same column on different rows share one slot.
                if (!mOldValueStorage.ContainsKey(e.Column.ColumnName))
                    mOldValueStorage.Add(e.Column.ColumnName, e.Row[e.Column]);
            });
        }
    }
}
