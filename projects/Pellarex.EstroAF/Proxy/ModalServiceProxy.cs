/*
 * Client-side wrapper for the remote "ModalService", built the same way as the card proxy: each
 * method fills a JsonVisionRPC request with service, method, serialized user context, item name
 * and index-aligned argument values and types, then passes it to MakeRPCAsync. Modal
 * configurations are cached through CacheManager under this proxy's runtime type and the item
 * name, so they use a different key from a card proxy caching the same item name. Most callbacks
 * are wrapped in a lambda whose declared parameter type selects the generic result type of
 * MakeRPCAsync.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Proxy
{
	public class ModalServiceProxy : ServiceProxyBase, ITemplateProxy
	{
		/// <summary>
		/// Both constructor arguments go straight to ServiceProxyBase.
		/// </summary>
		public ModalServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler) { }

		public void ExecuteActionAsync(string itemName, string actionName, AbstractModalEntity entity, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ModalService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ExecuteAction",
				ItemName = itemName,
				Pars = new object[] { itemName, actionName, entity },
				Types = new Type[] { typeof(string), typeof(string), typeof(AbstractModalEntity) }
			};
			// The generic argument is given explicitly here, while the other methods let the typed
			// lambda parameter supply it.
			MakeRPCAsync<ResultEntity>(rpcPars, result => callback(result));
		}

		/// <summary>
		/// Cache-first lookup with the same order as the card proxy: on a miss the result is added
		/// to the cache before the callback runs, so a re-entrant request for the same item gets
		/// the cached copy.
		/// </summary>
		public void GetConfigAsync(string itemName, Action<ModalConfig> callback)
		{
			if (CacheManager.ContainsKey(GetType(), itemName))
			{
				SafeInvokeForCachedData(() => callback(CacheManager.Get<ModalConfig>(GetType(), itemName)));
			}
			else
			{
				JsonVisionRPC rpcPars = new JsonVisionRPC()
				{
					Service = "ModalService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetConfig",
					ItemName = itemName,
					Pars = new object[] { itemName },
					Types = new Type[] { typeof(string) }
				};
				// The lambda's ModalConfig parameter is what makes MakeRPCAsync produce a
				// ModalConfig for both the cache and the callback.
				MakeRPCAsync(rpcPars, (ModalConfig result) =>
				{
					CacheManager.Add(GetType(), itemName, result);
					callback(result);
				});
			}
		}

		/// <summary>
		/// The GenericParamEntity travels as the second argument, declared with its own type in the
		/// Types array.
		/// </summary>
		public void ReadAsync(string itemName, GenericParamEntity param, Action<AbstractModalEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ModalService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "Read",
				ItemName = itemName,
				Pars = new object[] { itemName, param },
				Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
			};
			MakeRPCAsync(rpcPars, (AbstractModalEntity result) => callback(result));
		}

		public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ModalService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadFromTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			// T is inferred from the lambda parameter, so the reply is requested in the caller's
			// concrete entity type.
			MakeRPCAsync(rpcPars, (T result) => callback(result));
		}

		public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ModalService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "UpdateTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
				Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(AbstractModalEntity) }
			};
			// The reply is taken as object and discarded; the parameterless callback only reports
			// that the call finished.
			MakeRPCAsync(rpcPars, (object result) => callback());
		}

		public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ModalService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "DeleteTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			MakeRPCAsync(rpcPars, (object result) => callback());
		}

		public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
		{
			throw new NotImplementedException("funzionalità presente solo sui card");
		}

		/// <summary>
		/// Same argument layout as the card proxy's validation call, sent to "ModalService"
		/// instead.
		/// </summary>
		public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "ModalService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ValidateTemplateName",
				ItemName = itemName,
				Pars = new object[] { itemName, name, isUserTemplate },
				Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
			};
			MakeRPCAsync(rpcPars, (ResultEntity result) => callback(result));
		}

		/// <summary>
		/// Removes any cached config, then relies on GetConfigAsync missing the cache to fetch a
		/// fresh copy and store it again.
		/// </summary>
		public void RefreshConfigAsync(string itemName, Action<ModalConfig> callback)
		{
			if (CacheManager.ContainsKey(GetType(), itemName))
				CacheManager.Remove(GetType(), itemName);
			GetConfigAsync(itemName, callback);
		}
	}
}
