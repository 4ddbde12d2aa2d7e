/*
 * Serves modal dialogs over REST by implementing the RestParamEngineBase hooks with engines from
 * EngineFactory.CreateModal. After the base applies a JSON change set through a manager object,
 * OnApplyChangesWithManagerCompleted parses the requested actions and stores them in the actions
 * field. It then attaches a fresh modal engine to the manager and runs the actions one by one,
 * reselecting every row of selectable temp tables after each. Execute reads that stored action
 * list to decide whether to return the whole entity or only the modal's Result. It therefore
 * depends on the completion hook having run first for the same request.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pellarex.EstroAF.Core
{
	public class RestModalEngine : RestParamEngineBase
	{
		/// <summary>
		/// Comma-split action list from the last applied JSON; written by
		/// OnApplyChangesWithManagerCompleted and read by Execute.
		/// </summary>
		private string[] actions;

		public RestModalEngine(int idTenant, string dbSource, string user, string password, ILogHelper log = null) : base(idTenant, dbSource, user, password, null)
		{

		}

		public RestModalEngine(UserContext context, ILogHelper log = null) : base(context, null)
		{
		}

		protected override bool CheckRESTSecurityOnItemCore(string itemName)
		{
			return true;
		}

		protected override AbstractParamEntity ReadCore(string itemName, GenericParamEntity paramEntity)
		{
			return EngineFactory.CreateModal(itemName, null).ExecuteRead(paramEntity);
		}

		protected override Engines.CommonBusinessBase CreateEngine(string itemName)
		{
			return EngineFactory.CreateModal(itemName, null);
		}

		protected override AbstractParamEntity ExecuteRead(Engines.CommonBusinessBase engine)
		{
			if (engine is Engines.ModalEngineBase)
			{
				var modalEngine = (Engines.ModalEngineBase)engine;
				return modalEngine.ExecuteRead(null);
			}
			throw new NotSupportedException();
		}



		/// <summary>
		/// The manager is reached only by reflection, through GetEntity, GetMenuItemConfig,
		/// SetEngine and ExecuteAction. A missing Action defaults to Ok. An Action made only of
		/// blanks stores one empty entry and runs nothing.
		/// </summary>
		protected override void OnApplyChangesWithManagerCompleted(object managerSym, string json)
		{
			AbstractModalEntity entity = null;

			base.OnApplyChangesWithManagerCompleted(managerSym, json);

			var jA = JObject.Parse(json);
			var action = "Ok";
			if (jA.ContainsKey("Action"))
			{
				action = jA["Action"].Value<string>();
			}

			actions = action.Trim().Split(',');

			if (!string.IsNullOrEmpty(action.Trim()))
			{
				//recupero l'entity per il tipo di entity che ha generato l'evento
				entity = (AbstractModalEntity)TypeHelper.InvokeMethod(managerSym, "GetEntity");

				//recupero le propertis che sono di tipo PagedData con un TempTableEngine al loro interno
				var tempTablePropInfos = entity.GetType().GetProperties()
				   .Where(a => typeof(IPagedData).IsAssignableFrom(a.PropertyType) || typeof(IPagedData1N).IsAssignableFrom(a.PropertyType)).ToList();

				// The new engine is named after the manager's menu item and receives the manager's
				// entity, so the actions run against the state just applied.
				var modalEngine = EngineFactory.CreateModal(((MenuItemConfig)TypeHelper.InvokeMethod(managerSym, "GetMenuItemConfig")).Name, null);
				modalEngine.SetEntity(entity);
				TypeHelper.InvokeMethod(managerSym, "SetEngine", modalEngine);

				RunActions(action.Trim().Split(','), entity, tempTablePropInfos, managerSym);
			}
		}

		/// <summary>
		/// Runs the first action, reselects temp tables, then recurses on the rest. "Save, Close"
		/// therefore executes Save and then Close in that order, and each entry is trimmed before
		/// use.
		/// </summary>
		private void RunActions(string[] actions, AbstractModalEntity modalEntity, List<PropertyInfo> tempTablePropInfos, object managerSym)
		{
			if (actions.Count() > 0)
			{
				var action = actions.First().Trim();
				ExecuteActionOnManager(action.Trim(), managerSym);

				SetIsSelectedOnTempTables(modalEntity, tempTablePropInfos);

				var nextActions = actions.Skip(1).ToArray();

				if (nextActions.Length > 0) RunActions(nextActions, modalEntity, tempTablePropInfos, managerSym);
			}
			else
			{
				ExecuteActionOnManager("Ok", managerSym);
			}
		}


		private void ExecuteActionOnManager(string action, object managerSym)
		{
			TypeHelper.InvokeMethod(managerSym, "ExecuteAction", action);
		}

		/// <summary>
		/// Any paged property whose row type has a TempTableColumnIsSelected column gets all its
		/// rows selected and is refreshed. A 1-N property is refreshed once on master and slave if
		/// either side was selected. The value is then written back to the property.
		/// </summary>
		protected void SetIsSelectedOnTempTables(AbstractParamEntity entity, List<PropertyInfo> tempTableProperties)
		{
			foreach (var propInfo in tempTableProperties)
			{
				if (propInfo.GetValue(entity) is IPagedData entityTemp)
				{

					//recupero le tempTable che sono il lazy delle proprietà e se ha una tempTableColumIsSelected allora faccio una SelectAll() e imposto il valore
					if (entityTemp.ListItemType.GetProperties().Any(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType)))
					{
						TempTableEngine.SelectAll(entityTemp, null);
						TempTableEngine.Refresh(entityTemp, false);
						propInfo.SetValue(entity, entityTemp);
					}
				}

				// try per la 1aN
				if (propInfo.GetValue(entity) is IPagedData1N entityTempOneN)
				{
					//recupero le tempTable che sono il lazy delle proprietà e se ha una tempTableColumIsSelected allora faccio una SelectAll() e imposto il valore
					bool hasChanged = false;

					if (entityTempOneN.Master.ListItemType.GetProperties().Any(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType)))
					{
						TempTableEngine.SelectAll(entityTempOneN.Master, null);
						hasChanged = true;
					}
					if (entityTempOneN.Slave.ListItemType.GetProperties().Any(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType)))
					{
						TempTableEngine.SelectAll(entityTempOneN.Slave, null);
						hasChanged = true;
					}
					if (hasChanged)
					{
						TempTableEngine.Refresh(entityTempOneN, RefreshOptions.MasterAndSlave, false);
						propInfo.SetValue(entity, entityTempOneN);
					}
				}
			}
		}

		protected override ResultEntity Execute(Engines.CommonBusinessBase engine, AbstractParamEntity entity, string json)
		{
			if (entity is AbstractModalEntity)
			{
				var modalEntity = (AbstractModalEntity)entity;

				var result = new ResultEntity();
				// A single action other than Ok, such as "Refresh", returns the serialized entity.
				// A list containing Ok in any case, or several actions, returns the modal's Result
				// if one is set, otherwise an empty result. The Result is cleared so a later call
				// does not return it again.
				if (!actions.Any(x => x.Trim().ToLower().Equals("ok")) && actions.Count() == 1)
				{
					result.Data.Add("Entity", JsonHelper.Serialize(entity));
				}
				else if (modalEntity.Result != null)
				{
					var retVal = modalEntity.Result;
					modalEntity.Result = null;
					result.Data.Add("Result", JsonHelper.Serialize(retVal));
				}

				return result;
			}
			throw new NotSupportedException();
		}

		protected override ResultEntity ExecuteActionCore(string action, Engines.CommonBusinessBase engine)
		{
			if (engine is Engines.ModalEngineBase)
			{
				var modalEngine = (Engines.ModalEngineBase)engine;

				// A null result from the engine is replaced by an empty ResultEntity.
				return modalEngine.ExecuteAction(action) ?? new ResultEntity();
			}
			throw new NotSupportedException();
		}
	}
}
