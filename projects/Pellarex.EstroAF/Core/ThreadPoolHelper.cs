/*
 * Runs callbacks on the thread pool, or posts them through an AsyncOperation or a
 * SynchronizationContext, and skips a callback whose token is already cancelled when it starts.
 * Each work item catches its callback's exceptions and passes them to AddInfoAndHandleException.
 * That method tags the exception with the token's details from CancellationTokenSourceFactory,
 * hands it to the callback registered through SetExceptionCallback, and logs it. The registered
 * callback is a single static field shared by every caller. Only the SafePost overload that takes
 * an Action and an error callback reports failures to its caller instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public static class ThreadPoolHelper
    {
        /// <summary>
        /// Static and unsynchronized: the last call to SetExceptionCallback applies to every
        /// caller, and null turns the notification off.
        /// </summary>
        static Action<Exception> mExceptionCallback;
        public static void SetExceptionCallback(Action<Exception> exceptionCallback)
        {
            mExceptionCallback = exceptionCallback;
        }

        public static void QueueUserWorkItem(Action callback)
        {
            QueueUserWorkItem(callback, CancellationToken.None);
        }

        /// <summary>
        /// The token is checked once, when the item starts, so cancelling afterwards does not stop
        /// a running callback. Catching here keeps the exception from going unhandled on a pool
        /// thread, which would end the process.
        /// </summary>
        public static void QueueUserWorkItem(Action callback, CancellationToken token)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(x =>
            {
                try
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    callback.Invoke();
                }
                catch(Exception e)
                {
                    AddInfoAndHandleException(e, token);
                }
            });
        }

        static void AddInfoAndHandleException(Exception e, CancellationToken token)
        {
            // Failures while tagging the exception are swallowed, so it still reaches the
            // registered callback and the log.
            try
            {
                // A token equal to CancellationToken.None, default(CancellationToken) included,
                // has no info, so the lookup is skipped.
                if (token != CancellationToken.None)
                {
                    var info = CancellationTokenSourceFactory.GetInfo(token);
                    if (info != null)
                    {
                        e.AddInfo("ItemName", info.ItemName);
                        e.AddInfo("Personalizzato", info.IsCustom);
                        if (info.IsFromScript)
                        {
                            e.AddInfo("IsFromScript", info.IsFromScript);
                        }
                    }
                    else
                    {
                        // Marks exceptions whose token has no registered info.
                        e.AddInfo("config", "null");
                    }
                }
            }
            catch (Exception)
            {
            }

            // The callback runs before logging. If it throws, LogException is skipped and the new
            // exception leaves this method.
            if (mExceptionCallback != null)
            {
                mExceptionCallback(e);
            }

            LogException(e);
        }

        static void LogException(Exception e)
        {
            // w3wp is the IIS worker process name, so this check selects server or client logging.
            bool isServer = Process.GetCurrentProcess().ProcessName == "w3wp";
            if (isServer)
            {
                try
                {
                    // AppConfig is reached through reflection by its assembly-qualified name, so
                    // this assembly needs no reference to it. Any failure, including a type that
                    // cannot be loaded, is swallowed.
                    TypeHelper.InvokeStaticMethod(Type.GetType("Pellarex.EstroAF.AppConfig, AppConfig"), "SaveServerError", "ThreadPoolHelper", "LogException", e);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    // Client errors go to ClientErrorLog, and failures here are swallowed too, so
                    // logging never throws from the handler.
                    ClientErrorLog.Current.SaveClientError("ThreadPoolHelper", e);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void QueueUserWorkItem(WaitCallback callback, object state = null)
        {
            QueueUserWorkItem(callback, CancellationToken.None, state);
        }

        /// <summary>
        /// Works like the Action variant but passes state to the callback. A cancelled item that is
        /// skipped writes a timestamped trace line.
        /// </summary>
        public static void QueueUserWorkItem(WaitCallback callback, CancellationToken token, object state = null)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(x =>
            {
                try
                {
                    if (token.IsCancellationRequested)
                    {
                        Trace.WriteLine("TPH: " + DateTime.Now.ToLongTimeString());
                        return;
                    }

                    callback.Invoke(x);
                }
                catch(Exception e)
                {
                    AddInfoAndHandleException(e, token);
                }
            }, state);
        }

        /// <summary>
        /// Posts callback through the AsyncOperation and sends any exception it throws to
        /// excCallback, bypassing the shared handler and the log. Both the callback and the error
        /// report are suppressed once the token is cancelled.
        /// </summary>
        public static void SafePost(this AsyncOperation instance, Action callback, Action<Exception> excCallback, CancellationToken token)
        {
            try
            {
                instance.Post(x =>
                {
                    try
                    {
                        if (!token.IsCancellationRequested)
                        {
                            callback.Invoke();
                        }
                    }
                    catch (Exception e)
                    {
                        if (!token.IsCancellationRequested)
                        {
                            excCallback.Invoke(e);
                        }
                    }
                }, null);
            }
            catch(Exception e)
            {
                // If Post itself throws, that exception is reported to excCallback through a
                // second Post.
                instance.Post(x =>
                {
                    if (!token.IsCancellationRequested)
                    {
                        excCallback.Invoke(e);
                    }
                }, null);
            }
        }

        /// <summary>
        /// A null instance makes this a no-op, so callers need not check for null.
        /// </summary>
        public static void SafePost(this AsyncOperation instance, SendOrPostCallback callback, object arg)
        {
            if (instance == null)
            {
                return;
            }
            instance.SafePost(callback, CancellationToken.None, arg);
        }

        /// <summary>
        /// Unlike the Action overload, exceptions go to the shared handler and the log rather than
        /// back to the caller.
        /// </summary>
        public static void SafePost(this AsyncOperation instance, SendOrPostCallback callback, CancellationToken token, object arg)
        {
            if (instance == null)
            {
                return;
            }
            instance.Post(x =>
            {
                try
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    callback.Invoke(x);
                }
                catch(Exception e)
                {
                    AddInfoAndHandleException(e, token);
                }
            }, arg);
        }

        public static void SafePost(this SynchronizationContext instance, SendOrPostCallback callback, object arg)
        {
            if (instance == null)
            {
                return;
            }
            instance.SafePost(callback, CancellationToken.None, arg);
        }


        /// <summary>
        /// Same behavior as the AsyncOperation version, but posts through a SynchronizationContext.
        /// </summary>
        public static void SafePost(this SynchronizationContext instance, SendOrPostCallback callback, CancellationToken token, object arg)
        {
            if (instance == null)
            {
                return;
            }
            instance.Post(x =>
            {
                try
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    callback.Invoke(x);
                }
                catch (Exception e)
                {
                    AddInfoAndHandleException(e, token);
                }
            }, arg);
        }
    }
}
