/*
 * Client wrappers for the address book service. Each method packs one AddressBookGetPageParams
 * into a JsonVisionRPC naming the service and method, attaches the current user context serialized
 * for the call, and hands it to the base class's MakeRPCAsync. Results reach the caller only
 * through the supplied callback, typed as a list of entities or, for page counts, an int.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
    public class AddressBookServiceProxy : ServiceProxyBase
    {
        /// <summary>
        /// The token and exception handler are passed unchanged to ServiceProxyBase.
        /// </summary>
        public AddressBookServiceProxy(CancellationToken token, Action<Exception> exceptionHandler)
            : base(token, exceptionHandler)
        {
        }
        public void GetFirst(AddressBookGetPageParams param, Action<List<Core.AddressBookEntity>> callback)
        {
            // Types lists the declared type of each entry in Pars, in the same order.
            var rpc = new Core.JsonVisionRPC
            {
                Service = "AddressBookService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetFirst",
                Pars = new object[] { param },
                Types = new Type[] { typeof(AddressBookGetPageParams) }
            };
            MakeRPCAsync<List<Core.AddressBookEntity>>(rpc, delegate (List<Core.AddressBookEntity> result)
            {
                callback(result);
            });
        }
        public void GetPage(AddressBookGetPageParams param, Action<List<Core.AddressBookEntity>> callback)
        {
            var rpc = new Core.JsonVisionRPC
            {
                Service = "AddressBookService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetPage",
                Pars = new object[] { param },
                Types = new Type[] { typeof(AddressBookGetPageParams) }
            };
            MakeRPCAsync<List<Core.AddressBookEntity>>(rpc, delegate (List<Core.AddressBookEntity> result)
            {
                callback(result);
            });
        }
        /// <summary>
        /// Same request shape as GetPage, but the result is the page count.
        /// </summary>
        public void GetNumberOfPages(AddressBookGetPageParams param, Action<int> callback)
        {
            var rpc = new Core.JsonVisionRPC
            {
                Service = "AddressBookService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetNumberOfPages",
                Pars = new object[] { param },
                Types = new Type[] { typeof(AddressBookGetPageParams) }
            };
            MakeRPCAsync<int>(rpc, delegate (int result)
            {
                callback(result);
            });
        }
        /// <summary>
        /// Also sends the paging parameters and returns entities as a list.
        /// </summary>
        public void GetUser(AddressBookGetPageParams param, Action<List<Core.AddressBookEntity>> callback)
        {
            var rpc = new Core.JsonVisionRPC
            {
                Service = "AddressBookService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetUser",
                Pars = new object[] { param },
                Types = new Type[] { typeof(AddressBookGetPageParams) }
            };
            MakeRPCAsync<List<Core.AddressBookEntity>>(rpc, delegate (List<Core.AddressBookEntity> result)
            {
                callback(result);
            });
        }
    }
}
