using Pellarex.EstroAF.Core;
using System;
using System.Reflection;

namespace Pellarex.EstroAF.Engines
{
	/// <summary>
	/// Builds entity data-info objects, cached per parameters when the type carries
	/// EDICachableAttribute, otherwise built fresh for each request.
	/// </summary>
	public abstract class EntityDataInfoProviderBase : CommonBusinessBase
	{
		protected abstract Type GetGenericParameterType(String ediName);

		/// <summary>
		/// Each instance gets a unique item name from a new GUID.
		/// </summary>
		public EntityDataInfoProviderBase()
			: base(Guid.NewGuid().ToString())
		{
		}

		protected Pellarex.EstroAF.DataParameters Parameters { get; private set; }

		protected Pellarex.EstroAF.GenericParamEntity EDIParam { get; private set; }

		// la configurazione dell'EDI
		internal EDIConfig Config { get; set; }

		// crea un'istanza dello EDI richiesto dall'utente
		internal Pellarex.EstroAF.EntityDataInfoBase CreateEDI(EDIConfig config, Pellarex.EstroAF.DataParameters parameters = null, Pellarex.EstroAF.GenericParamEntity ediParam = null)
		{
			// Config is set first because CoreCreateEDI and Create<T> read it.
			Config = config;
			Parameters = parameters;
			EDIParam = ediParam;
			Pellarex.EstroAF.EntityDataInfoBase ret = null;

			// The background temp-table drop reads mItemName, so it must be set before
			// CoreCreateEDI.
			mItemName = String.Format("EDIP_{0}", config.EntityName);

			Type type = GetEDIType(config.EntityName);
			mEdiType = type;

			if (type != null)
			{
				// controllo se il tipo di EDI testato è cachable oppure no
				if (this.IsCachable(type))
				{
					// l'EDI è cachable
					ret = EDIProviderCacheStorage.Instance.Get<Pellarex.EstroAF.EntityDataInfoBase>(mItemName, parameters, ediParam);
					// A cache miss builds the EDI and stores it under the same name, parameters
					// and ediParam.
					if (ret == null)
					{
						ret = CoreCreateEDI(type);
						EDIProviderCacheStorage.Instance.Add(mItemName, parameters, ediParam, ret);
					}
				}
				else
				{
					// l'EDI non è cachable
					// ritorna una per ogni richiesta
					ret = CoreCreateEDI(type);
				}
			}
			else
				throw new Exception(new Pellarex.EstroAF.TextItem("Definire un tipo di ritorno per il metodo GetEDIType", -1).Text);

			return ret;
		}

		private Type mEdiType;

		// controlla se il tipo di EDI testato è cachable oppure no
		private bool IsCachable(Type type)
		{
			// Inherited lookup, so the attribute on a base EDI class also makes subclasses
			// cachable.
			Pellarex.EstroAF.EDICachableAttribute attribute = type.GetCustomAttribute<Pellarex.EstroAF.EDICachableAttribute>(true);
			return attribute != null;
		}

		// crea l'EDI
		private Pellarex.EstroAF.EntityDataInfoBase CoreCreateEDI(Type type)
		{
			// Definitions must be non-null here. They are registered before the subclass builds
			// the EDI, under a tenant-scoped key.
			if (Config.Extension.Definitions.Count > 0)
				EDIExtensionCatalog.Add(GetCacheKey(type.FullName), Config.Extension.Definitions);

			Pellarex.EstroAF.EntityDataInfoBase ret = CreateEDI(Config.EntityName);

			// Exact type match is required, so returning a subclass of the GetEDIType type fails
			// too.
			if (ret.GetType().AssemblyQualifiedName != type.AssemblyQualifiedName)
				throw new Exception(new Pellarex.EstroAF.TextItem("Il tipo di EDI ritornato dalla CreateEDI non coincide con il tipo atteso", -1).Text);

			// The drop runs on the thread pool and is not awaited. Its errors are only logged, so
			// the EDI is still returned.
			ThreadPoolHelper.QueueUserWorkItem(x =>
			{
				try
				{
					TempTableEngine.Drop(mItemName);
				}
				catch (Exception exc)
				{
					Pellarex.EstroAF.AppConfig.SaveServerError("EDIProviderBase", "CreateEDI", exc);
				}
			}, null);

			return ret;
		}

		// crea un'istanza dello EDI richiesto dall'utente
		internal Pellarex.EstroAF.EntityDataInfoBase[] CreateEDIArray(EDIConfig config, Pellarex.EstroAF.DataParameters parameters = null, Pellarex.EstroAF.GenericParamEntity ediParam = null)
		{
			Config = config;
			Parameters = parameters;
			EDIParam = ediParam;
			String key = "EDIARR_" + config.EntityName;
			Pellarex.EstroAF.EntityDataInfoBase[] ret = null;

			Type type = GetEDIType(config.EntityName);
			mEdiType = type;

			if (type != null)
			{
				// controllo se il tipo di EDI testato è cachable oppure no
				if (this.IsCachable(type))
				{
					// l'EDI è cachable
					ret = EDIProviderCacheStorage.Instance.Get<Pellarex.EstroAF.EntityDataInfoBase[]>(key, parameters, ediParam);
					if (ret == null)
					{
						ret = CoreCreateEDIArray(type);
						EDIProviderCacheStorage.Instance.Add(key, parameters, ediParam, ret);
					}
				}
				else
				{
					// l'EDI non è cachable
					// ritorna una di per ogni richiesta
					ret = CoreCreateEDIArray(type);
				}
			}
			else
				throw new Exception(new Pellarex.EstroAF.TextItem("Definire un tipo di ritorno per il metodo GetEDIType", -1).Text);

			return ret;
		}

		private String GetCacheKey(String typeName)
		{
			String ret = typeName;
			// With a user context, type "A.B", tenant 3 and source "db1" give "A.B#3#db1". Without
			// one, the bare type name is used.
			if (UserContextCore.Current != null)
				ret = String.Format("{0}#{1}#{2}", typeName, UserContextCore.Current.IdTenant, UserContextCore.Current.DatabaseInfo.DBSource);
			return ret;
		}

		private Pellarex.EstroAF.EntityDataInfoBase[] CoreCreateEDIArray(Type type)
		{
			if (Config.Extension.Definitions.Count > 0)
				EDIExtensionCatalog.Add(GetCacheKey(type.FullName), Config.Extension.Definitions);

			Pellarex.EstroAF.EntityDataInfoBase[] ret = CreateEDIArray(Config.EntityName);

			// The array's declared element type is compared, not the element instances.
			if (ret.GetType().GetElementType().FullName != type.FullName)
				throw new Exception(new Pellarex.EstroAF.TextItem("Il tipo degli elementi EntityDataInfo nell'array ritornato dalla CreateEDIArray non coincide con il tipo atteso", -1).Text);

			ThreadPoolHelper.QueueUserWorkItem(x =>
			{
				try
				{
					TempTableEngine.Drop(mItemName);
				}
				catch (Exception exc)
				{
					Pellarex.EstroAF.AppConfig.SaveServerError("EDIProviderBase", "CreateEDIArray", exc);
				}
			}, null);

			return ret;
		}


		protected virtual Pellarex.EstroAF.EntityDataInfoBase[] CreateEDIArray(String ediName)
		{
			return null;
		}

		// crea un oggetto di tipo EntityDataInfoBase utilizzato dalla CreateEDI
		protected virtual Pellarex.EstroAF.EntityDataInfoBase CreateEDI(String ediName)
		{
			return null;
		}

		// prende un oggetto di tipo T che deriva da EntityDataInfoBase
		// il metodo viene utilizzato nella CreateEDI per creare un'istanza dello EntityDataInfoBase
		protected T Create<T>() where T : Pellarex.EstroAF.EntityDataInfoBase
		{
			Type type = GetEDIType(Config.EntityName);
			// Builds the type from GetEDIType, not typeof(T). The cast throws if T differs from
			// it.
			Pellarex.EstroAF.EntityDataInfoBase ret = Pellarex.EstroAF.Core.TypeHelper.Create(type.AssemblyQualifiedName) as Pellarex.EstroAF.EntityDataInfoBase;
			if (ret != null)
				ret.IsValid = false;
			return (T)ret;
		}

		// recupera il tipo di EntityDataInfo passato
		protected virtual Type GetEDIType(String EDIName)
		{
			return null;
		}
	}

}
