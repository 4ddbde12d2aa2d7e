/*
 * Serves data views over the REST layer by implementing the RestParamEngineBase hooks. Each
 * override either creates a data view engine through EngineFactory.CreateDataView or receives one,
 * then forwards reads, single actions and JSON-driven action lists to it. Every hook that receives
 * a CommonBusinessBase checks that it is a DataViewEngineBase and throws NotSupportedException
 * otherwise.
 */
using System;

using Newtonsoft.Json.Linq;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Core
{
	public class RestDataViewEngine : RestParamEngineBase
	{
		public RestDataViewEngine(int idTenant, string dbSource, string user, string password, ILogHelper log = null) : base(idTenant, dbSource, user, password, null)
		{
		}

		public RestDataViewEngine(UserContext context, ILogHelper log = null) : base(context, null)
		{
		}

		protected override bool CheckRESTSecurityOnItemCore(string itemName)
		{
			return true;
		}

		protected override AbstractParamEntity ReadCore(string itemName, GenericParamEntity paramEntity)
		{
			// Creates a new engine on every call, so this read shares no engine state with the one
			// returned by CreateEngine.
			return EngineFactory.CreateDataView(itemName, null).ExecuteRead(paramEntity);
		}

		protected override Engines.CommonBusinessBase CreateEngine(string itemName)
		{
			return EngineFactory.CreateDataView(itemName, null);
		}

		protected override AbstractParamEntity ExecuteRead(Engines.CommonBusinessBase engine)
		{
			if (engine is Engines.DataViewEngineBase)
			{
				var dataViewEngine = (Engines.DataViewEngineBase)engine;
				// Passing null as the parameter entity makes the engine read with no request
				// parameters.
				return dataViewEngine.ExecuteRead(null);
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// The optional Action property of the JSON body picks the actions. A missing, empty or
		/// blank value falls back to Refresh. A comma list such as "Save,Refresh" is split and
		/// passed in that order to CallActions. Throws NotSupportedException unless both the engine
		/// and the entity are data view types.
		/// </summary>
		protected override ResultEntity Execute(Engines.CommonBusinessBase engine, AbstractParamEntity entity, string json)
		{
			if (engine is Engines.DataViewEngineBase)
			{
				var dataViewEngine = (Engines.DataViewEngineBase)engine;
				if (entity is AbstractDataViewEntity)
				{
					var dataViewEntity = (AbstractDataViewEntity)entity;
					var jA = JObject.Parse(json);
					var result = new ResultEntity();
					if (jA.ContainsKey("Action"))
					{
						var action = jA["Action"].Value<string>();
						if (!string.IsNullOrEmpty(action.Trim()))
						{
							result = CallActions(action.Trim().Split(','), dataViewEntity, dataViewEngine);
						}
						else
						{
							result = CallActions("Refresh".Split(','), dataViewEntity, dataViewEngine);
						}
					}
					else
					{
						result = CallActions("Refresh".Split(','), dataViewEntity, dataViewEngine);
					}

					return result;
				}

			}
			throw new NotSupportedException();
		}

		protected override ResultEntity ExecuteActionCore(string action, Engines.CommonBusinessBase engine)
		{
			if (engine is Engines.DataViewEngineBase)
			{
				var dataViewEngine = (Engines.DataViewEngineBase)engine;
				return dataViewEngine.ExecuteAction(action);
			}
			throw new NotSupportedException();
		}
	}
}
