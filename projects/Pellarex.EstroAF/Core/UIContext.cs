/*
 * Keeps one process-wide capture of a thread's synchronization context so code on other threads
 * can post or send work back to it. The context is taken from the thread that first reads Current.
 * Init retakes it from its calling thread and sets the fallback exception handler for SafeSend.
 * SafePost passes the work to ThreadPoolHelper with a cancellation token. SafeSend runs it
 * synchronously, calling it directly when the user context has an IsServiceConnector entry. When
 * Log is set, each call writes a trace line with the current and the captured thread ids.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class UIContext
    {
        private static UIContext mUIContext;
        private AsyncOperation mUIAsyncOperation;
        private int mUIThread;
        private Action<Exception> mDefaultExceptionCallback;

        public static UIContext Current
        {
            get
            {
                if ( mUIContext == null )
                {
                    mUIContext = new UIContext();
                    // AsyncOperationManager binds the operation to the SynchronizationContext
                    // current on this thread; when none is set, it uses a default context that
                    // runs posted work on the thread pool.
                    mUIContext.mUIAsyncOperation = AsyncOperationManager.CreateOperation( Thread.CurrentThread.ManagedThreadId );
                    mUIContext.mUIThread = Thread.CurrentThread.ManagedThreadId;
                }
                return mUIContext;
            }
        }

        public ConcurrentQueue<string> MemoryLog { get; set; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Replaces the captured context and thread id with those of the calling thread, so the
        /// thread that calls Init becomes the target of later posts and sends. Passing no callback
        /// clears any earlier default handler.
        /// </summary>
        public void Init( Action<Exception> defaultExceptionCallback = null )
        {
            mUIAsyncOperation = AsyncOperationManager.CreateOperation( Thread.CurrentThread.ManagedThreadId );
            mUIThread = Thread.CurrentThread.ManagedThreadId;
            mDefaultExceptionCallback = defaultExceptionCallback;
        }

        private void WriteLog( string msg, LogLevel logLevel = LogLevel.Info )
        {
            // No log is written until a caller assigns Log.
            if ( Log != null )
                Log.Write( $"(UIContext.Current Tid:{Thread.CurrentThread.ManagedThreadId} Tid Async:{mUIThread}) {msg}", logLevel );
        }

        public ILogHelper Log { get; set; }

        public int ThreadID
        {
            get
            {
                // Id of the thread that created the context, not of the thread reading this
                // property.
                return mUIThread;
            }
        }

        public AsyncOperation AsyncOperation
        {
            get
            {
                return mUIAsyncOperation;
            }
        }

        public void SafePost( SendOrPostCallback callback, CancellationToken token, object arg )
        {
            WriteLog( "safepost" );
            ThreadPoolHelper.SafePost( mUIAsyncOperation, callback, token, arg );
        }

        public void SafeSend( SendOrPostCallback callback, object arg, Action<Exception> exceptionCallback = null )
        {
            WriteLog( "SafeSend" );
            try
            {
                // With a service connector marked in the user context, the callback runs on the
                // calling thread instead of being marshalled to the captured context.
                if ( UserContextCore.Current.GetData( "IsServiceConnector" ) != null )
                    callback( arg );
                else
                    mUIAsyncOperation.SynchronizationContext.Send( callback, arg );
            }
            catch ( Exception ex )
            {
                WriteLog( ExceptionHelper.ToString( ex ), LogLevel.Error );
                // An exceptionCallback passed to this call takes precedence over the default from
                // Init. With neither, throw rethrows the original exception with its stack trace.
                var lCallback = mDefaultExceptionCallback;
                if ( exceptionCallback != null )
                    lCallback = exceptionCallback;

                if ( lCallback != null )
                    lCallback( ex );
                else
                    throw;
            }
        }
    }
}
