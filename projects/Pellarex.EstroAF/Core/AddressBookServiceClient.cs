/*
 * Wraps the address-book proxy for callers that work through callbacks. Each public method builds
 * a fresh AddressBookServiceProxy bound to the inherited cancellation token, forwards the request,
 * and hands the result back through a guard. The guard drops the result if the client has been
 * disposed or its token cancelled by the time the reply arrives, so late replies never reach the
 * caller. Errors go to the handler passed to the call, or to the one given at construction when
 * none is passed.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per la gestione di AddressBook
    /// </summary>
    public class AddressBookServiceClient : AbstractServiceClient
    {
        /// <summary>
        /// Address-book calls need no item name, so an empty string goes to the base constructor.
        /// The token and handler given here become the defaults that every method in this class
        /// falls back on.
        /// </summary>
        public AddressBookServiceClient(CancellationToken token, Action<Exception> exceptionHandler = null) : base("", token, exceptionHandler)
        {
        }

        /// <summary>
        /// Same flow as GetPage, but routed to the proxy's GetFirst call with the same parameter
        /// type.
        /// </summary>
        public void GetFirst(AddressBookGetPageParams param, Action<List<AddressBookEntity>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new AddressBookServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            // The checks run when the reply arrives, not now. A request started before Dispose or
            // cancellation still goes out, but its result is silently discarded.
            Action<List<AddressBookEntity>> localCallback = new Action<List<AddressBookEntity>>((List<AddressBookEntity> data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetFirst(param, localCallback);
        }

        public void GetPage(AddressBookGetPageParams param, Action<List<AddressBookEntity>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new AddressBookServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<AddressBookEntity>> localCallback = new Action<List<AddressBookEntity>>((List<AddressBookEntity> data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetPage(param, localCallback);
        }

        /// <summary>
        /// Uses the same guard as the list methods, but the payload is a plain int. When a reply is
        /// dropped, callback is never called, so a caller waiting on it must also watch the token.
        /// </summary>
        public void GetNumberOfPages(AddressBookGetPageParams param, Action<int> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new AddressBookServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<int> localCallback = new Action<int>((int data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetNumberOfPages(param, localCallback);
        }

        public void GetUser(AddressBookGetPageParams param, Action<List<AddressBookEntity>> callback, Action<Exception> exceptionHandler = null)
        {
            var proxy = new AddressBookServiceProxy(CancellationToken, exceptionHandler ?? mExceptionCallback);

            Action<List<AddressBookEntity>> localCallback = new Action<List<AddressBookEntity>>((List<AddressBookEntity> data) =>
            {
                if (!mIsDisposed)
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        callback?.Invoke(data);
                    }
                }
            });

            proxy.GetUser(param, localCallback);
        }
    }
}
