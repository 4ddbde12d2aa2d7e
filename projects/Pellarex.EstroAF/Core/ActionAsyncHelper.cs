/*
 * Runs a delegate on a new background thread and hands back a handle for waiting on it and reading
 * its result. The public Create overloads pack their one to four arguments into an object array
 * and pass it to CreateInternal. CreateInternal starts the thread at once, so the call begins
 * before Create returns. The worker stores the return value or the exception, then marks the
 * handle complete and signals the wait handle, and only then calls the optional end callback.
 * GetResult blocks on that handle and then either rethrows the stored exception or casts the
 * stored result.
 */
using System;
using System.Threading;


namespace Pellarex.EstroAF.Core
{
    public class ActionAsyncHelper
    {

        public static IActionAsyncHelperResult Create<T, TResult>(Func<T, TResult> action, T arg1, AsyncCallback endCallback, object state)
        {
            // The arguments travel as an object array and reach the delegate through
            // DynamicInvoke, so their types are checked only when the thread runs.
            return ActionAsyncHelperResult<TResult>.CreateInternal<T>(action, new object[] { arg1 }, endCallback, state);
        }

        public static IActionAsyncHelperResult Create<T, T2, TResult>(Func<T, T2, TResult> action, T arg1, T2 arg2, AsyncCallback endCallback, object state)
        {
            return ActionAsyncHelperResult<TResult>.CreateInternal<T>(action, new object[] { arg1, arg2 }, endCallback, state);
        }

        public static IActionAsyncHelperResult Create<T, T2, T3, TResult>(Func<T, T2, T3, TResult> action, T arg1, T2 arg2, T3 arg3, AsyncCallback endCallback, object state)
        {
            return ActionAsyncHelperResult<TResult>.CreateInternal<T>(action, new object[] { arg1, arg2, arg3 }, endCallback, state);
        }
        public static IActionAsyncHelperResult Create<T, T2, T3, T4, TResult>(Func<T, T2, T3, T4, TResult> action, T arg1, T2 arg2, T3 arg3, T4 arg4, AsyncCallback endCallback, object state)
        {
            return ActionAsyncHelperResult<TResult>.CreateInternal<T>(action, new object[] { arg1, arg2, arg3, arg4 }, endCallback, state);
        }

        private class ActionAsyncHelperResult<TResult> : IAsyncResult, IActionAsyncHelperResult
        {
            private object mState = null;
            private ManualResetEvent mResetEvent = new ManualResetEvent(false);
            private object[] mParameters = null;
            private AsyncCallback mEndCallback = null;
            private Delegate mMethod = null;
            private bool mIsCompleted = false;
            private object mResult = null;
            private Thread mActionThread = null;
            private Exception mException = null;

            protected ActionAsyncHelperResult()
            {
            }
            /// <summary>
            /// The thread starts before the handle is returned, so a very short action may already
            /// be complete when the caller first sees the handle.
            /// </summary>
            internal static IActionAsyncHelperResult CreateInternal<T>(Delegate action, object[] parameters, AsyncCallback endCallback, object state)
            {
                ActionAsyncHelperResult<TResult> item = new ActionAsyncHelperResult<TResult>();
                item.mState = state;

                item.mEndCallback = endCallback;
                item.mMethod = action;
                item.mParameters = parameters;
                item.mActionThread = new Thread(new ThreadStart(item.OnStartMethod));
                // Because this is a background thread, it does not keep the process alive, and an
                // unfinished action is cut off when the process exits.
                item.mActionThread.IsBackground = true;
                item.mActionThread.Start();
                return item;
            }

            private void OnStartMethod()
            {

                try
                {
                    // The cast to TResult happens here, on the worker, and the value is then
                    // stored as object; GetResult later casts it to whatever T the caller asks
                    // for.
                    mResult = (TResult)mMethod.DynamicInvoke(this.mParameters);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    mException = e.InnerException;
                }
                catch (Exception ex)
                {
                    this.mException = ex;
                }
                // The handle is marked complete and signalled before the callback runs, so a
                // callback that calls GetResult on this handle returns at once instead of
                // blocking.
                this.mIsCompleted = true;
                this.mResetEvent.Set();
                if (this.mEndCallback != null)
                {
                    this.mEndCallback(this);
                }
            }

            #region IAsyncResult Members

            object IAsyncResult.AsyncState
            {
                get { return mState; }
            }

            WaitHandle IAsyncResult.AsyncWaitHandle
            {
                get { return mResetEvent; }
            }

            bool IAsyncResult.CompletedSynchronously
            {
                get { return true; }
            }

            bool IAsyncResult.IsCompleted
            {
                get { return mIsCompleted; }
            }

            #endregion

            #region IActionAsyncHelperResult Members

            /// <summary>
            /// Waits without a timeout until the worker has finished. If the action failed, the
            /// stored exception is thrown; otherwise the result is cast to T, and an
            /// InvalidCastException occurs when T does not match the stored value.
            /// </summary>
            T IActionAsyncHelperResult.GetResult<T>()
            {
                mResetEvent.WaitOne();
                if (mException != null)
                    throw mException;
                return (T)mResult;
            }

            /// <summary>
            /// The setter replaces the stored exception, and GetResult throws whatever value is
            /// stored when it is called.
            /// </summary>
            Exception IActionAsyncHelperResult.Exception
            {
                get
                {
                    return mException;
                }
                set { mException = value; }
            }

            #endregion

        }
    }

}
