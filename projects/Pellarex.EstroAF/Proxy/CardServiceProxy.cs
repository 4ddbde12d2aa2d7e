/*
 * Client-side wrapper for the remote "CardService": each public method packs its arguments into a
 * JsonVisionRPC request and hands it to the base class's MakeRPCAsync together with the caller's
 * callback, so results arrive through callbacks rather than return values. Every request carries
 * the service and method names, a user context serialized at the moment of the call, the item
 * name, and two index-aligned arrays holding argument values and their declared types. Card
 * configurations are the only data kept locally: GetConfigAsync looks in CacheManager under a key
 * built from this proxy's runtime type and the item name, and RefreshConfigAsync removes that
 * entry before fetching again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Proxy
{
	public class CardServiceProxy : ServiceProxyBase, ITemplateProxy
	{
		/// <summary>
		/// The cancellation token and exception handler go to ServiceProxyBase unchanged; this
		/// class keeps no state of its own beyond what the base holds.
		/// </summary>
		public CardServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler) { }

		/// <summary>
		/// The schema list and the checkSchemaName flag are forwarded as they are, with no local
		/// check, so any validation of the name is left to the remote side.
		/// </summary>
		public void SaveXMLSchemaAsync(string itemName, string schemaName, List<ExportProperty> schema, bool checkSchemaName, Action<ResultEntity> callback)
		{
			// Pars and Types must stay the same length and order: here slot 2 pairs the schema
			// list with typeof(List<ExportProperty>) and slot 3 pairs the flag with typeof(bool).
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "SaveXMLSchema",
				ItemName = itemName,
				Pars = new object[] { itemName, schemaName, schema, checkSchemaName },
				Types = new Type[] { typeof(string), typeof(string), typeof(List<ExportProperty>), typeof(bool) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// Only the item name is sent, and the reply is typed as SchemaDefaultInfos by the
		/// callback's parameter.
		/// </summary>
		public void ReadXMLPropertiesAsync(string itemName, Action<SchemaDefaultInfos> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadXMLProperties",
				ItemName = itemName,
				Pars = new object[] { itemName },
				Types = new Type[] { typeof(string) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// The callback's List&lt;ExportProperty&gt; parameter picks the generic result type for
		/// MakeRPCAsync, the same list shape that SaveXMLSchemaAsync sends out.
		/// </summary>
		public void ReadXMLSchemaAsync(string itemName, string schemaName, Action<List<ExportProperty>> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadXMLSchema",
				ItemName = itemName,
				Pars = new object[] { itemName, schemaName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// The local name uses "Xml", but the method string sent is "DeleteXMLSchema", matching the
		/// other schema calls.
		/// </summary>
		public void DeleteXmlSchemaAsync(string itemName, string schemaName, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "DeleteXMLSchema",
				ItemName = itemName,
				Pars = new object[] { itemName, schemaName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// Returns a cached CardConfig when one exists for this item; otherwise it fetches one
		/// remotely and caches it before passing it on.
		/// </summary>
		public void GetConfigAsync(string itemName, Action<CardConfig> callback)
		{
			// The key includes GetType(), so a proxy of another runtime type caching the same item
			// name uses a different key.
			if (CacheManager.ContainsKey(GetType(), itemName))
			{
				// On a hit no request is sent and the cached object itself is handed to the
				// callback through SafeInvokeForCachedData rather than being called directly.
				SafeInvokeForCachedData(() => callback(CacheManager.Get<CardConfig>(GetType(), itemName)));
			}
			else
			{
				JsonVisionRPC rpcPars = new JsonVisionRPC()
				{
					Service = "CardService",
					Context = UserContextCore.SerializeForJsonVisionRPC(),
					Method = "GetConfig",
					ItemName = itemName,
					Pars = new object[] { itemName },
					Types = new Type[] { typeof(string) }
				};
				// A call made for the same item while this request is still pending also misses
				// the cache and sends its own request.
				MakeRPCAsync<CardConfig>(rpcPars, result =>
				{
					// Storing before invoking the callback means a callback that asks for the same
					// item's config again gets the cache hit instead of a second request.
					CacheManager.Add(GetType(), itemName, result);
					callback(result);
				});
			}
		}

		/// <summary>
		/// Forces a remote fetch: once the entry is removed, GetConfigAsync misses and re-caches
		/// the fresh result.
		/// </summary>
		public void RefreshConfigAsync(string itemName, Action<CardConfig> callback)
		{
			// The ContainsKey check means Remove is called only for a key that is present.
			if (CacheManager.ContainsKey(GetType(), itemName))
				CacheManager.Remove(GetType(), itemName);
			GetConfigAsync(itemName, callback);
		}
		
		/// <summary>
		/// Sends three arguments to "Read", while the overload below sends only the item name under
		/// the same method string, so the argument count in Pars is what tells the two calls apart.
		/// </summary>
		public void ReadAsync(string itemName, Object pkValue, Boolean onlyBrowsing, Action<AbstractCardEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "Read",
				ItemName = itemName,
				Pars = new object[] { itemName, pkValue, onlyBrowsing },
				Types = new Type[] { typeof(string), typeof(object), typeof(bool) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// Single-argument form of "Read"; no key and no browsing flag are sent.
		/// </summary>
		public void ReadAsync(string itemName, Action<AbstractCardEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "Read",
				ItemName = itemName,
				Pars = new object[] { itemName },
				Types = new Type[] { typeof(string) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// Same argument shape as the key-only read but under the method string "ReadFromEntity".
		/// </summary>
		public void ReadFromEntityAsync(string itemName, Object pkValue, Action<AbstractCardEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadFromEntity",
				ItemName = itemName,
				Pars = new object[] { itemName, pkValue },
				Types = new Type[] { typeof(string), typeof(object) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// Every argument is forwarded as a value and the outcome arrives as a ResultEntity;
		/// lockEntity and the timestamp are sent along with the key.
		/// </summary>
		public void CheckAllowActionAsync(string itemName, CardEntityState action, Object pkValue, Boolean lockEntity, DateTime entityLastUpdate, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "CheckAllowAction",
				ItemName = itemName,
				Pars = new object[] { itemName, action, pkValue, lockEntity, SerializeHelper.DataContractSerialize(entityLastUpdate, false) },
				Types = new Type[] { typeof(string), typeof(CardEntityState), typeof(object), typeof(Boolean), typeof(String) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		public void CancelUpdateAsync(string itemName, Object pkValue, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "CancelUpdate",
				ItemName = itemName,
				Pars = new object[] { itemName, pkValue },
				Types = new Type[] { typeof(string), typeof(object) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// The whole entity goes in one request, declared as AbstractCardEntity whatever its
		/// concrete subtype.
		/// </summary>
		public void UpdateAsync(string itemName, AbstractCardEntity entity, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "Update",
				ItemName = itemName,
				Pars = new object[] { itemName, entity },
				Types = new Type[] { typeof(string), typeof(AbstractCardEntity) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		public void ReadMemoFieldAsync(string itemName, Int32 idMemo, Action<String> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadMemoField",
				ItemName = itemName,
				Pars = new object[] { itemName, idMemo},
				Types = new Type[] { typeof(string), typeof(Int32) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// The reply is typed as Int32 through the callback's parameter.
		/// </summary>
		public void UpdateMemoFieldAsync(string itemName, Object pkValue, Int32 idMemo, String memoValue, Action<Int32> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "UpdateMemoField",
				ItemName = itemName,
				Pars = new object[] { itemName, pkValue, idMemo, memoValue },
				Types = new Type[] { typeof(string), typeof(object), typeof(Int32), typeof(String) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		/// <summary>
		/// T only shapes the reply type; nothing of T goes into Pars or Types.
		/// </summary>
		public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadFromTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

		public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "UpdateTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
				Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(AbstractCardEntity) }
			};
			// The reply is read as a string and dropped, so the caller's parameterless callback
			// only signals completion.
			MakeRPCAsync(rpcPars, (string x) => callback());
		}

		public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "DeleteTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			// The string-typed lambda picks the reply type, and its value is ignored before the
			// parameterless callback runs.
			MakeRPCAsync(rpcPars, (string x) => callback());
		}

		public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "MakeDefaultTemplate",
				ItemName = itemName,
				Pars = new object[] { itemName, templateName },
				Types = new Type[] { typeof(string), typeof(string) }
			};
			MakeRPCAsync(rpcPars, (string x) => callback());
		}

		/// <summary>
		/// The list of RecentItem is whatever the reply holds; nothing is filtered or cached here.
		/// </summary>
		public void ReadRecentItemsAsync(string itemName, Action<List<RecentItem>> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ReadRecentItems",
				ItemName = itemName,
				Pars = new object[] { itemName },
				Types = new Type[] { typeof(string) }
			};
			MakeRPCAsync(rpcPars, callback);
		}
		/// <summary>
		/// isUserTemplate goes out as the third argument exactly as given, and the verdict comes
		/// back as a ResultEntity.
		/// </summary>
		public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "ValidateTemplateName",
				ItemName = itemName,
				Pars = new object[] { itemName, name, isUserTemplate },
				Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
			};
			MakeRPCAsync(rpcPars, callback);
		}
		
		/// <summary>
		/// Only the item name and key are sent; the outcome of the lock request comes back in the
		/// ResultEntity.
		/// </summary>
		public void AcquireRecordLockAsync(string itemName, object pkValue, Action<ResultEntity> callback)
		{
			JsonVisionRPC rpcPars = new JsonVisionRPC()
			{
				Service = "CardService",
				Context = UserContextCore.SerializeForJsonVisionRPC(),
				Method = "AcquireRecordLock",
				ItemName = itemName,
				Pars = new object[] { itemName, pkValue },
				Types = new Type[] { typeof(string), typeof(object) }
			};
			MakeRPCAsync(rpcPars, callback);
		}

	}
}
