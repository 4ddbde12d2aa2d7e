using Pellarex.EstroAF.Core;
using System;
using System.Threading;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Contiene delle funzioni "sicure" e delle estensioni per Dispatcher
    /// </summary>
    public static class DispatcherExt
    {
        /// <summary>
        /// Shared by every caller in the process. When set, all Safe* methods report exceptions to
        /// it and carry on. When null, they rethrow to the caller.
        /// </summary>
        private static Action<Exception> mExceptionCallback;

        /// <summary>
        /// Imposta la funzione da eseguire in caso di eccezioni
        /// </summary>
        public static void SetExceptionCallback(Action<Exception> exceptionCallback)
        {
            // Passing null restores rethrowing for every Safe* method.
            mExceptionCallback = exceptionCallback;
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static T SafeInvoke<T>(this Dispatcher dispatcher, Func<T> function)
        {
            return SafeInvoke<T>(dispatcher, function, CancellationToken.None);
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static T SafeInvoke<T>(this Dispatcher dispatcher, Func<T> function, CancellationToken token)
        {
            try
            {
                // Dispatcher.CurrentDispatcher is the calling thread's dispatcher, so equal thread
                // ids mean the caller already runs on the target thread. The function then runs
                // inline instead of being queued, and the call cannot wait on its own thread.
                if (dispatcher.Thread.ManagedThreadId == Dispatcher.CurrentDispatcher.Thread.ManagedThreadId)
                {
                    // A cancelled token skips the work and yields default(T), e.g. null for
                    // references or 0 for int. Callers cannot tell this apart from a real result.
                    if (token.IsCancellationRequested)
                        return default(T);

                    return function();
                }

                Func<T> func = new Func<T>(() =>
                {
                    // The token is checked again when the queued delegate actually runs, because
                    // it can be cancelled while the delegate waits in the dispatcher queue.
                    if (token.IsCancellationRequested)
                        return default(T);
                    return function();
                });
                // Invoke blocks until the delegate has run on the dispatcher thread. Exceptions it
                // throws surface here and reach the catch below.
                return dispatcher.Invoke<T>(func);
            }
            catch (Exception e)
            {
                // Token details are attached before the handler sees the exception, so both the
                // handler and a rethrown exception carry them.
                AddInfoToException(e, token);
                // With a handler set, the failure is swallowed and default(T) is returned. Without
                // one, throw keeps the original stack trace.
                if (mExceptionCallback != null)
                {
                    mExceptionCallback(e);
                    return default(T);
                }
                else
                    throw;
            }
        }
        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static object SafeInvoke(this Dispatcher dispatcher, Action action)
        {
            return SafeInvoke(dispatcher, action, CancellationToken.None);
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static object SafeInvoke(this Dispatcher dispatcher, Action action, CancellationToken token)
        {
            try
            {
                // Same inline shortcut as the Func overload. The returned object is always null on
                // this path.
                if (dispatcher.Thread.ManagedThreadId == Dispatcher.CurrentDispatcher.Thread.ManagedThreadId)
                {
                    if (!token.IsCancellationRequested)
                        action();

                    return null;
                }

                Delegate act = new Action(() =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action();
                });
                // Dispatcher.Invoke returns the delegate's return value, which is null for an
                // Action. It is passed back only to fill the object return type.
                return dispatcher.Invoke(act);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                {
                    mExceptionCallback(e);
                    return null;
                }
                else
                    throw;
            }
        }
        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static object SafeInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority)
        {
            return SafeInvoke(dispatcher, action, priority, CancellationToken.None);
        }
        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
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

                Delegate act = new Action(() =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action();
                });
                // The priority applies only to the queued path. Inline calls on the dispatcher's
                // own thread run at once regardless of it.
                return dispatcher.Invoke(act, priority, null);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                {
                    mExceptionCallback(e);
                    return null;
                }
                else
                    throw;
            }
        }
        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static TR SafeInvoke<T, TR>(this Dispatcher dispatcher, Func<T, TR> action, T par)
        {
            return SafeInvoke<T, TR>(dispatcher, action, par, CancellationToken.None);
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static TR SafeInvoke<T, TR>(this Dispatcher dispatcher, Func<T, TR> action, T par, CancellationToken token)
        {
            try
            {
                // This overload has no same-thread shortcut. Cancellation is checked only inside
                // the delegate that Invoke runs.
                Func<T, TR> act = x =>
                {
                    if (token.IsCancellationRequested)
                        return default(TR);

                    return action(x);
                };
                // Invoke returns the result boxed as object, and it is cast back to TR. A
                // cancelled call gives default(TR).
                return (TR)dispatcher.Invoke(act, par);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                {
                    mExceptionCallback(e);
                    return default(TR);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeInvoke<T>(this Dispatcher dispatcher, Action<T> action, T par)
        {
            SafeInvoke<T>(dispatcher, action, par, CancellationToken.None);
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeInvoke<T>(this Dispatcher dispatcher, Action<T> action, T par, CancellationToken token)
        {
            try
            {
                // Cancellation is checked only when the delegate runs on the dispatcher thread,
                // not before Invoke is called.
                Action<T> act = x =>
                {
                    if (token.IsCancellationRequested)
                        return;

                    action(x);
                };
                dispatcher.Invoke(act, par);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                    mExceptionCallback(e);
                else
                    throw;
            }
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action)
        {
            SafeBeginInvoke(dispatcher, action, CancellationToken.None);
        }
        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, CancellationToken token)
        {
            try
            {
                // Cancellation is checked when the delegate runs, not when it is queued.
                // Cancelling after this method returns still prevents the action.
                Action act = () =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action();
                };
                // BeginInvoke returns as soon as the delegate is queued. This try block covers
                // only the queuing. An exception thrown later by the action is raised on the
                // dispatcher thread and never reaches this catch or the shared handler.
                dispatcher.BeginInvoke(act);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                    mExceptionCallback(e);
                else
                    throw;
            }
        }
        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority, params object[] args)
        {
            SafeBeginInvoke(dispatcher, action, priority, CancellationToken.None, args);
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority, CancellationToken token, params object[] args)
        {
            try
            {
                Action act = () =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action();
                };
                dispatcher.BeginInvoke(priority, act);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                    mExceptionCallback(e);
                else
                    throw;
            }
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeBeginInvoke<T>(this Dispatcher dispatcher, Action<T> action, T arg)
        {
            SafeBeginInvoke<T>(dispatcher, action, arg, CancellationToken.None);
        }

        /// <summary>
        /// Questo metodo semplifica invocazioni ad altri thread. Fa parte di una serie di utility che includono <see cref="SafeBeginInvoke{T}(Dispatcher, Action{T}, T, CancellationToken)"/> e <see cref="SafeInvoke{T}(Dispatcher, Action{T})"/>.
        /// Ciascuna di queste funzioni ha uno scopo preciso:<br />
        /// • SafeInvoke - Chiamata sincrona semplificata e senza rischi<br />
        /// • SafeBeginInvoke - Chiamata asincrona semplificata e senza rischi<br />
        /// È buona norma utilizzare queste funzioni per evitare situazioni improvvise di deadlock<br />
        /// </summary>
        public static void SafeBeginInvoke<T>(this Dispatcher dispatcher, Action<T> action, T arg, CancellationToken token)
        {
            try
            {
                // The arg is handed to BeginInvoke now and given to the action only when it runs,
                // after the same cancellation check.
                Action<T> act = x =>
                {
                    if (token.IsCancellationRequested)
                        return;
                    action(x);
                };
                dispatcher.BeginInvoke(act, arg);
            }
            catch (Exception e)
            {
                AddInfoToException(e, token);
                if (mExceptionCallback != null)
                    mExceptionCallback(e);
                else
                    throw;
            }
        }


        /// <summary>
        /// Questo metodo attende il numero di millisecondi specificato prima di eseguire l'azione specificata senza bloccare il thread corrente.<br />
        /// Il callback viene eseguito con un SafeDispatch usando il dispatcher specificato
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="sleepMilliseconds"></param>
        /// <param name="callback"></param>
        public static void SafeSleep(this Dispatcher dispatcher, int sleepMilliseconds, Action callback)
        {
            SafeSleep(dispatcher, sleepMilliseconds, callback, CancellationToken.None);
        }
        /// <summary>
        /// Questo metodo attende il numero di millisecondi specificato prima di eseguire l'azione specificata senza bloccare il thread corrente.<br />
        /// Il callback viene eseguito con un SafeDispatch usando il dispatcher specificato
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="sleepMilliseconds"></param>
        /// <param name="callback"></param>
        public static void SafeSleep(this Dispatcher dispatcher, int sleepMilliseconds, Action callback, CancellationToken token)
        {
            // The wait happens on a pool thread, so the calling thread, typically the UI thread,
            // is not blocked during the delay.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // Thread.Sleep does not observe the token, so a cancelled call still waits the
                // full delay and then does nothing. Example: with 500 ms and cancellation at 100
                // ms, a pool thread is still held for 500 ms.
                System.Threading.Thread.Sleep(sleepMilliseconds);
                // The callback goes through SafeInvoke, so it runs on the dispatcher thread and
                // its exceptions pass through the shared handler. Without a handler they are
                // rethrown here on the pool thread.
                SafeInvoke(dispatcher, new Action(
                () =>
                {
                    // This is the last check, made after the dispatcher has picked up the work and
                    // just before the callback.
                    if (token.IsCancellationRequested)
                        return;

                    callback();
                }), token);
            }, token);
        }

        /// <summary>
        /// Aggiunge le informazioni del CancellationToken all'eccezione fornita
        /// </summary>
        /// <param name="e">Eccezione nella quale inserire le informazioni</param>
        /// <param name="token">CancellationToken dal quale recuperare le informazioni</param>
        private static void AddInfoToException(Exception e, CancellationToken token)
        {
            // Enrichment must never replace the exception being reported, so any failure while
            // adding info is swallowed.
            try
            {
                // The default token has nothing to look up. Any other token is looked up in
                // CancellationTokenSourceFactory, and one without info is marked with config =
                // null.
                if (token != CancellationToken.None)
                {
                    CancellationTokenInfo info = CancellationTokenSourceFactory.GetInfo(token);
                    if (info != null)
                    {
                        e.AddInfo("ItemName", info.ItemName);
                        e.AddInfo("Personalizzato", info.IsCustom);
                        // IsFromScript is added only when true, so its absence means false or no
                        // info.
                        if (info.IsFromScript)
                            e.AddInfo("IsFromScript", info.IsFromScript);
                    }
                    else
                        e.AddInfo("config", "null");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
