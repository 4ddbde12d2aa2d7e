/*
 * Extension methods that run delegates on a WPF Dispatcher's thread, either synchronously through
 * Invoke or queued through BeginInvoke. An optional CancellationToken is checked just before the
 * delegate runs. Each overload without a token forwards to its token overload with
 * CancellationToken.None. The three synchronous overloads that take no argument compare thread ids
 * first, and call the delegate inline when the caller is already on the dispatcher thread. Every
 * overload handles exceptions the same way: they go to the single static callback if one is set,
 * and are rethrown otherwise. SafeSleep builds on SafeInvoke to run a callback on the dispatcher
 * thread after a delay spent on a pool thread.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public static class DispatcherExt
    {
        /// <summary>
        /// Shared by every Safe call on every dispatcher. While it is null, caught exceptions are
        /// rethrown to the caller. Once it is set, exceptions are handed to it and the call returns
        /// a default value instead.
        /// </summary>
        private static Action<Exception> mExceptionCallback;

        /// <summary>
        /// Salva un delegato da richiamare automaticamente tutte le volte che ci sarà un'eccezione durante una delle chiamate safe Invoke
        /// </summary>
        /// <param name="exceptionCallback">La funzione da chiamare. Null se non si vogliono rilevare le eccezioni</param>
        public static void SetExceptionCallback(Action<Exception> exceptionCallback)
        {
            mExceptionCallback = exceptionCallback;
        }

        public static T SafeInvoke<T>(this Dispatcher dispatcher, Func<T> function)
        {
            return dispatcher.SafeInvoke(function, CancellationToken.None);
        }

        public static T SafeInvoke<T>(this Dispatcher dispatcher, Func<T> function, CancellationToken token)
        {
            try
            {
                // Dispatcher.CurrentDispatcher is the dispatcher of the calling thread, so equal
                // ids mean the caller is already on the target thread and the function runs inline
                // with no queueing.
                if (dispatcher.Thread.ManagedThreadId == Dispatcher.CurrentDispatcher.Thread.ManagedThreadId)
                {
                    // Cancellation yields default(T), so with an int result a cancelled call and a
                    // function that returns 0 look the same to the caller.
                    if (token.IsCancellationRequested)
                        return default(T);
                    return function();
                }
                else
                {
                    // The token is tested again inside the wrapper because the wrapper runs later
                    // on the dispatcher thread, so a cancel issued while the call waits in the
                    // queue still skips the function.
                    Func<T> invoke = () =>
                    {
                        if (token.IsCancellationRequested)
                            return default(T);
                        return function();
                    };
                    // Invoke blocks until the wrapper has run and hands back its result as object,
                    // which is cast back to T.
                    return (T)dispatcher.Invoke(invoke);
                }
            }
            catch (Exception ex)
            {
                // With a callback set, the exception counts as handled and execution falls through
                // to return default(T); without one, the bare throw keeps the original stack
                // trace.
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
                return default(T);
            }
        }

        public static object SafeInvoke(this Dispatcher dispatcher, Action action)
        {
            return dispatcher.SafeInvoke(action, CancellationToken.None);
        }

        public static object SafeInvoke(this Dispatcher dispatcher, Action action, CancellationToken token)
        {
            try
            {
                if (dispatcher.Thread.ManagedThreadId == Dispatcher.CurrentDispatcher.Thread.ManagedThreadId)
                {
                    if (!token.IsCancellationRequested)
                        action();
                    // The inline path always returns null; the queued path returns whatever Invoke
                    // returns.
                    return null;
                }
                else
                {
                    Action invoke = () =>
                    {
                        if (token.IsCancellationRequested)
                            return;
                        action();
                    };
                    // Casting to Delegate selects the Invoke(Delegate, params object[]) overload,
                    // which returns object, rather than Invoke(Action), which returns void.
                    return dispatcher.Invoke((Delegate)invoke);
                }
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
                return null;
            }
        }

        public static object SafeInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority)
        {
            return dispatcher.SafeInvoke(action, priority, CancellationToken.None);
        }

        public static object SafeInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority, CancellationToken token)
        {
            try
            {
                if (dispatcher.Thread.ManagedThreadId == Dispatcher.CurrentDispatcher.Thread.ManagedThreadId)
                {
                    if (!token.IsCancellationRequested)
                        action();
                    return null;
                }
                else
                {
                    Action invoke = () =>
                    {
                        if (token.IsCancellationRequested)
                            return;
                        action();
                    };
                    // A Delegate, a priority and a null argument array resolve to the
                    // object-returning Invoke overload, so the wrapper runs at the given priority
                    // with no arguments.
                    return dispatcher.Invoke(invoke, priority, null);
                }
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
                return null;
            }
        }

        public static TR SafeInvoke<T, TR>(this Dispatcher dispatcher, Func<T, TR> action, T par)
        {
            return dispatcher.SafeInvoke(action, par, CancellationToken.None);
        }

        public static TR SafeInvoke<T, TR>(this Dispatcher dispatcher, Func<T, TR> action, T par, CancellationToken token)
        {
            // Unlike the parameterless overloads, this one has no same-thread shortcut and always
            // goes through Invoke, passing par as the single argument that becomes x.
            try
            {
                Func<T, TR> invoke = (T x) =>
                {
                    if (token.IsCancellationRequested)
                        return default(TR);
                    return action(x);
                };
                return (TR)dispatcher.Invoke(invoke, par);
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
                return default(TR);
            }
        }

        public static void SafeInvoke<T>(this Dispatcher dispatcher, Action<T> action, T par)
        {
            dispatcher.SafeInvoke(action, par, CancellationToken.None);
        }

        public static void SafeInvoke<T>(this Dispatcher dispatcher, Action<T> action, T par, CancellationToken token)
        {
            try
            {
                Action<T> invoke = (T x) =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action(x);
                };
                // As in the Func<T, TR> overload, par travels through Invoke into the wrapper, and
                // the token is read only when the wrapper runs.
                dispatcher.Invoke(invoke, par);
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
            }
        }

        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action)
        {
            dispatcher.SafeBeginInvoke(action, CancellationToken.None);
        }

        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, CancellationToken token)
        {
            // The try covers only the queueing: BeginInvoke returns at once, so an exception
            // thrown later by the action on the dispatcher thread never reaches this catch or the
            // static callback.
            try
            {
                Action invoke = () =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action();
                };
                dispatcher.BeginInvoke(invoke);
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
            }
        }

        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority, params object[] args)
        {
            dispatcher.SafeBeginInvoke(action, priority, CancellationToken.None, args);
        }

        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority, CancellationToken token, params object[] args)
        {
            try
            {
                Action invoke = () =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action();
                };
                // args are not passed to BeginInvoke, because the wrapper delegate takes no parameters.
                dispatcher.BeginInvoke(priority, invoke);
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
            }
        }

        public static void SafeBeginInvoke<T>(this Dispatcher dispatcher, Action<T> action, T arg)
        {
            dispatcher.SafeBeginInvoke(action, arg, CancellationToken.None);
        }

        public static void SafeBeginInvoke<T>(this Dispatcher dispatcher, Action<T> action, T arg, CancellationToken token)
        {
            try
            {
                // The argument is captured when the work is queued, while the token is read only
                // when the wrapper finally runs.
                Action<T> invoke = (T x) =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action(x);
                };
                dispatcher.BeginInvoke(invoke, arg);
            }
            catch (Exception ex)
            {
                if (mExceptionCallback != null)
                    mExceptionCallback(ex);
                else
                    throw;
            }
        }

        /// <summary>
        /// Esegue l'azione in "asincrona" rispetto al thread del Dispatcher, ovvero dopo aver aspettato per sleepMilliseconds, 
        /// esegue l'azione ma dal thread del Dispatcher, richiamando SafeInvoke.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="sleepMilliseconds">millesecondi da attendere prima di eseguire la funzione con SafeInvoke</param>
        /// <param name="callback">La funzione da eseguire dal thread del dispatcher</param>
        public static void SafeSleep(this Dispatcher dispatcher, int sleepMilliseconds, Action callback)
        {
            dispatcher.SafeSleep(sleepMilliseconds, callback, CancellationToken.None);
        }

        /// <summary>
        /// Esegue l'azione in "asincrona" rispetto al thread del Dispatcher, ovvero dopo aver aspettato per sleepMilliseconds, 
        /// esegue l'azione ma dal thread del Dispatcher, richiamando SafeInvoke.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="sleepMilliseconds">millesecondi da attendere prima di eseguire la funzione con SafeInvoke</param>
        /// <param name="callback">La funzione da eseguire dal thread del dispatcher</param>
        /// <param name="token">Permette di annullare la chiamata passando un CancelationToken. OPZIONALE</param>
        public static void SafeSleep(this Dispatcher dispatcher, int sleepMilliseconds, Action callback, CancellationToken token)
        {
            // The delay is spent on a pool thread, so the dispatcher thread stays free; for
            // example SafeSleep(500, cb) makes a pool thread sleep 500 ms and then has cb run on
            // the dispatcher thread through SafeInvoke.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                Thread.Sleep(sleepMilliseconds);
                dispatcher.SafeInvoke(() =>
                {
                    // The token is checked after the sleep, inside the dispatcher call, because
                    // the inner SafeInvoke is the token-less overload; a cancel during the sleep
                    // therefore still skips the callback.
                    if (token.IsCancellationRequested)
                        return;

                    callback();
                });
            }, token);
        }
        
    }
}
