/*
 * Runs queued callbacks one at a time, in arrival order, on its own foreground STA worker thread.
 * It raises AllDelegateExecuted once the queue has stayed empty for a short quiet period. Post and
 * Send append a DelegateExecutionArguments to a list guarded by mLockObj and signal a manual-reset
 * event. MainThread takes the first entry, applies its control state, runs it and then removes it.
 * Dispose only asks the worker to stop; the worker drops remaining entries and releases the event,
 * timer and references when its loop ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Provides a synchronization context that has affinity for a single thread instance.
    /// 
    /// WARNING! does not handle cases where thread dies such as thread abort.
    /// </summary>
    public class SingleThreadSynchronizationContext
        : SynchronizationContext
        , IDisposable
    {
        #region - Members -

        private Thread mWorkerThread;

        /// <summary>
        /// Signalled whenever work is queued or Dispose is called; the worker resets it only while
        /// the queue is empty under the lock.
        /// </summary>
        private EventWaitHandle mEventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        private List<DelegateExecutionArguments> mDelegateList = new List<DelegateExecutionArguments>();

        private bool mStop;

        private bool mHandleDisposed;

        private object mLockObj = new object();

        /// <summary>
        /// Created on the worker thread at the start of MainThread and disposed and nulled when the
        /// loop ends; its Elapsed handler runs on a thread-pool thread.
        /// </summary>
        System.Timers.Timer mAllExecutedTimer;

        /// <summary>
        /// Set once a delegate flagged RaiseAllDelegateExecuted has run; cleared when the timer
        /// fires.
        /// </summary>
        private bool mRaiseAllDelegateCompleted;

        #endregion

        #region - Constructor -

        public SingleThreadSynchronizationContext()
        {
            mWorkerThread = new Thread(MainThread);
            mWorkerThread.Name = "SingleThreadSynchronizationContextThread";
            // A foreground thread keeps the process alive until Dispose lets the loop end.
            mWorkerThread.IsBackground = false;
            ThreadId = mWorkerThread.ManagedThreadId;
            mWorkerThread.SetApartmentState(ApartmentState.STA);

            QueueIsEmpty = true;

            mWorkerThread.Start();
        }

        #endregion

        #region - Properties -

        public int ThreadId { get; set; }

        public Action AllDelegateExecuted { get; set; }

        public bool QueueIsEmpty { get; set; }

        /// <summary>
        /// 外部可快取記錄log的分析用參數, 以免在Disposed後存取不到參考
        /// </summary>
        public ILogHelper Log { get; set; }

        public Func<List<ControlDescriptorState>> GetControlDescriptorState { get; set; }

        public Action<List<ControlDescriptorState>> SetControlDescriptorState { get; set; }

        #endregion

        #region - Public method -

        private void WriteLog(string msg)
        {
            Log?.Write($"(SingleThreadSynchronizationContext Tid:{Thread.CurrentThread.ManagedThreadId}) {msg}");
        }

        /// <summary>
        /// Posts made after the worker has shut down are dropped silently.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            if (mHandleDisposed)
            {
                return;
            }

            var arg = state as DelegateExecutionArguments;
            if (arg == null)
            {
                arg = new DelegateExecutionArguments()
                {
                    DelegateAction = d,
                    RaiseAllDelegateExecuted = false,
                };
            }

            // When state is the bundle itself, d becomes its action and is later called with null.
            // Otherwise the new bundle's action closes over state, so d still receives it.
            arg.DelegateAction = arg == state ? d : (SendOrPostCallback)(s => d(state));
            lock (mLockObj)
            {
                mDelegateList.Add(arg);
                QueueIsEmpty = false;

                // Adding and signalling under the lock the worker holds before Reset keeps a
                // wake-up from being lost.
                mEventWaitHandle.Set();
            }
        }


        /// <summary>
        /// Queues like Post and waits until d has run; on the worker thread d runs inline.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (mHandleDisposed)
            {
                return;
            }

            var arg = state as DelegateExecutionArguments;
            if (arg == null)
            {
                arg = new DelegateExecutionArguments()
                {
                    DelegateAction = d,
                    RaiseAllDelegateExecuted = false,
                };
            }

            arg.DelegateAction = arg == state ? d : (SendOrPostCallback)(s => d(state));

            // Runs inline on the worker because the worker cannot wait for an item queued behind
            // itself. Exceptions from d then reach the caller directly.
            if (Thread.CurrentThread == mWorkerThread)
            {
                if (arg.State != null)
                {
                    SetControlDescriptorState?.Invoke(arg.State);
                }

                arg.DelegateAction(null);
                mRaiseAllDelegateCompleted = mRaiseAllDelegateCompleted || arg.RaiseAllDelegateExecuted;
                return;
            }

            using (var done = new ManualResetEventSlim(false))
            {
                var action = arg.DelegateAction;
                arg.DelegateAction = s =>
                {
                    try
                    {
                        action(s);
                    }
                    finally
                    {
                        done.Set();
                    }
                };

                lock (mLockObj)
                {
                    mDelegateList.Add(arg);
                    QueueIsEmpty = false;

                    mEventWaitHandle.Set();
                }

                // Polls every 50 ms so the wait also ends when the worker shuts down and drops the
                // entry unrun. An exception from d is swallowed by the worker, so Send returns
                // normally in that case too.
                while (!done.Wait(50) && !mHandleDisposed)
                {
                }
            }
        }

        #endregion

        #region - mAllDataChangedTimer -

        /// <summary>
        /// Disables the timer while changing Interval and then restores its previous Enabled state.
        /// The timer exists only while the worker runs, so this needs the worker to be running.
        /// </summary>
        public void ChangeAllDataChangedTimerInterval(double interval)
        {
            var enableState = mAllExecutedTimer.Enabled;
            mAllExecutedTimer.Enabled = false;
            mAllExecutedTimer.Interval = interval;
            mAllExecutedTimer.Enabled = enableState;
        }

        #endregion

        #region - Thread function -

        private void MainThread(object param)
        {
            DelegateExecutionArguments arg = null;

            mAllExecutedTimer = new System.Timers.Timer(50);
            mAllExecutedTimer.Elapsed += mAllExecutedTimer_Elapsed;

            while (!mStop)
            {
                lock (mLockObj)
                {
                    // The entry is only read here and stays in the list until it has run, so
                    // QueueIsEmpty remains false while it executes.
                    arg = mDelegateList.FirstOrDefault();
                }

                if (arg != null)
                {
                    try
                    {
                        if (arg.State != null)
                        {
                            SetControlDescriptorState?.Invoke(arg.State);
                        }

                        // An ordinary posted state is already bound into the callback.
                        arg.DelegateAction(null);

                        mRaiseAllDelegateCompleted = mRaiseAllDelegateCompleted || arg.RaiseAllDelegateExecuted;
                    }
                    catch
                    {
                    }

                    // Callback exceptions were swallowed above, so one failure does not stop later
                    // entries.
                    lock (mLockObj)
                    {
                        mDelegateList.Remove(arg);
                    }

                    arg = null;
                }
                else
                {
                    QueueIsEmpty = true;

                    try
                    {
                        WriteLog($"flag raiseAllDelegateCompleted {mRaiseAllDelegateCompleted}");

                        if (mRaiseAllDelegateCompleted)
                        {
                            // Starts the quiet-period timer. With the default 50 ms interval, a
                            // flagged item finishing at 10 ms with nothing else queued raises
                            // AllDelegateExecuted at about 60 ms.
                            mAllExecutedTimer.Start();
                        }
                    }
                    catch
                    {
                    }

                    lock (mLockObj)
                    {
                        // Resetting only when the list is still empty, inside the lock, means a
                        // Post that slipped in after FirstOrDefault keeps the event set.
                        if (mDelegateList.Count == 0)
                        {
                            mEventWaitHandle.Reset();
                        }
                    }

                    mEventWaitHandle.WaitOne();

                    // New work cancels the pending signal. The flag stays set, so the timer starts
                    // again from zero when the queue next drains.
                    mAllExecutedTimer.Stop();
                }
            }

            // Reached only after Dispose. Entries still queued are discarded unrun, and setting
            // mHandleDisposed ends any Send still waiting on them.
            mDelegateList.Clear();
            mHandleDisposed = true;
            mEventWaitHandle.Dispose();
            mAllExecutedTimer.Dispose();
            mAllExecutedTimer = null;

            Log = null;
            mStop = true;
            AllDelegateExecuted = null;
            mEventWaitHandle = null;
            mDelegateList = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Fires once per quiet period: it clears the flag, stops itself and calls
        /// AllDelegateExecuted.
        /// </summary>
        private void mAllExecutedTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            mRaiseAllDelegateCompleted = false;
            mAllExecutedTimer.Stop();
            if (AllDelegateExecuted != null)
            {
                AllDelegateExecuted();
            }
        }

        #endregion

        #region - IDisposable -

        /// <summary>
        /// Only sets mStop and wakes the worker without waiting, so the current callback finishes
        /// and cleanup happens later on the worker thread.
        /// </summary>
        public void Dispose()
        {
            WriteLog("Dispose");

            mStop = true;

            if (!mHandleDisposed)
            {
                mEventWaitHandle.Set();
            }
        }

        ~SingleThreadSynchronizationContext()
        {
            Dispose();
        }

        #endregion
    }
}
