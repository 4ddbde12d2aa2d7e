/*
 * Builds one JsonVisionRPC request per remote lookup and hands it to MakeRPCAsync from
 * ServiceProxyBase, which delivers the typed reply to the caller's callback. Each request takes a
 * fresh user-context snapshot at call time, names the server method, and sends positional Pars
 * with a matching Types array. The cancellation token and exception handler go straight to the
 * base class. Config lookup alone reads the client cache synchronously.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System;
using System.Data;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
	/// <summary>
	/// Forwards code-lookup and autocomplete requests to "ControlsService". These calls are not
	/// bound to a record card, so ItemName is always null. ESCodeGetConfig is the only member
	/// answered locally.
	/// </summary>
	public class ControlsServiceProxy : ServiceProxyBase
	{
		public ControlsServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler) { }

		public void ESCodeReadAsync(string viewName, short key, DataParameters filters, int page, Action<PagerResult> callback)
		{
			// Pars and Types are positional. Each Types entry declares the type of the Pars entry
			// at the same index, so adding or reordering a parameter means changing both arrays
			// together, in the server method's order.
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESCodeRead",
				ItemName = null,
				Pars = new object[] { viewName, key, filters, page },
				Types = new Type[] { typeof(string), typeof(short), typeof(DataParameters), typeof(int) }
			};
			MakeRPCAsync<PagerResult>(rpcPars, result => callback(result));
		}

		/// <summary>
		/// Same request as ESCodeReadAsync minus the page number, with a DataTable reply instead of
		/// a PagerResult.
		/// </summary>
		public void ESCodeAutoCompleteAsync(string viewName, short key, DataParameters filters, Action<DataTable> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESCodeAutoComplete",
				ItemName = null,
				Pars = new object[] { viewName, key, filters },
				Types = new Type[] { typeof(string), typeof(short), typeof(DataParameters) }
			};
			MakeRPCAsync<DataTable>(rpcPars, result => callback(result));
		}

		public void ESCodeDecodeLabelsAsync(string[] tickets, string[] viewNames, DataParameters[] filters, Action<IDictionary<string, DataTable>> callback)
		{
			// All three arrays travel in one request. Any pairing of their entries by index is
			// left to the server.
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESCodeDecodeLabels",
				ItemName = null,
				Pars = new object[] { tickets, viewNames, filters },
				Types = new Type[] { typeof(string[]), typeof(string[]), typeof(DataParameters[]) }
			};
			MakeRPCAsync<IDictionary<string, DataTable>>(rpcPars, result => callback(result));
		}

		/// <summary>
		/// Synchronous, and served only from the client cache, never from the server. The view name
		/// is matched case-insensitively through ToLower on both sides, so "Customers" finds a
		/// config stored as "CUSTOMERS". The first match wins. A null viewName, or a cached config
		/// with a null ViewName, throws NullReferenceException. No match throws a plain Exception
		/// naming the view.
		/// </summary>
		public CodeConfig ESCodeGetConfig(string viewName)
		{
			// Find scans the cached list in order and returns null when nothing matches, which the
			// next branch turns into an exception. ToLower uses the current culture's casing
			// rules.
			CodeConfig config = GetClientCache().CodeConfigs.Find(a => a.ViewName.ToLower() == viewName.ToLower());
			if (config != null)
				return config;
			else
				throw new Exception("CodeConfig ViewName " + viewName + " non in cache");
		}

		/// <summary>
		/// value is declared as Object, so the server receives the caller's runtime value with no
		/// narrower declared type.
		/// </summary>
		public void ESCodeFindAndReadAsync(string viewName, short key, Object value, DataParameters filters, Action<PagerResult> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESCodeFindAndRead",
				ItemName = null,
				Pars = new object[] { viewName, key, value, filters },
				Types = new Type[] { typeof(string), typeof(short), typeof(Object), typeof(DataParameters) }
			};
			MakeRPCAsync<PagerResult>(rpcPars, result => callback(result));
		}

		/// <summary>
		/// Sends only the view and filters, with no key or page, yet the reply is a PagerResult
		/// like the read calls.
		/// </summary>
		public void ESCodeGetRecordCountAsync(string viewName, DataParameters filters, Action<PagerResult> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESCodeGetRecordCount",
				ItemName = null,
				Pars = new object[] { viewName, filters },
				Types = new Type[] { typeof(string), typeof(DataParameters) }
			};
			MakeRPCAsync<PagerResult>(rpcPars, result => callback(result));
		}

		/// <summary>
		/// Keyed by a query name and the text typed so far rather than by view name and key.
		/// </summary>
		public void ESAutoCompleteReadAsync(string queryName, string actualText, DataParameters parameters, Action<List<AutoCompleteItem>> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESAutoCompleteRead",
				ItemName = null,
				Pars = new object[] { queryName, actualText, parameters },
				Types = new Type[] { typeof(string), typeof(string), typeof(DataParameters) }
			};
			MakeRPCAsync<List<AutoCompleteItem>>(rpcPars, result => callback(result));
		}

		/// <summary>
		/// dataItemName is sent as the first parameter while ItemName stays null. The values go as
		/// a List&lt;DataParameter&gt; rather than a DataParameters object.
		/// </summary>
		public void ESQuickInsertValueAsync(string dataItemName, List<DataParameter> parameters, Action<ESResult> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ControlsService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ESQuickInsertValue",
				ItemName = null,
				Pars = new object[] { dataItemName, parameters },
				Types = new Type[] { typeof(string), typeof(List<DataParameter>) }
			};
			MakeRPCAsync<ESResult>(rpcPars, result => callback(result));
		}
	}
}
