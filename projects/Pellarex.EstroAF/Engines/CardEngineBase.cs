/*
 * Loads a card entity (a master record plus its configured slave records), validates it and saves
 * it inside a database transaction. Slaves are either typed properties found by reflection through
 * their SlaveName, or generic "auto" slaves kept in the entity's AutoSlaves11 and AutoSlaves1N
 * collections. A caller reads through an ExecuteRead overload, edits mBusinessEntity, runs
 * ExecuteCheckEntity to set IsValidated, and then calls ExecuteUpdate, which refuses an entity
 * that has not been validated. Subclasses plug in through virtual hooks such as PrepareUpdate,
 * CheckUpdate, GenerateLinkedEntity, DeletePreviousData, UpdateDataBag and OnUpdateCompleted.
 * Linked engines built during the check are kept in mLinkedEngines and are updated or deleted in
 * the same transaction. When mirror tables are enabled, deletions are also written to
 * SysMirrorTablesDeletes and a watcher file is touched; errors on that path are logged and
 * swallowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Card;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.EstroAF.Engines {
	/// <summary>
	/// Uses mItemName, Log, GetNextCounter(string), UpdateRecents and RemoveRecents from its base
	/// or context, and overrides CreateEngine and OnReadRecents.
	/// </summary>
	public class CardEngineBase : CommonBusinessBase {
		/// <summary>
		/// Set to true by the CreateEngine override on engines it builds. Delete reads it so that a
		/// linked engine in Modified or Regenerated state does not cascade into its own linked
		/// engines.
		/// </summary>
		bool mLinkedEngine;
		/// <summary>
		/// Gives the table name, primary key name and type flags, slave configurations, the
		/// allow-action stored procedure and the mirror-table settings. It must be set before any
		/// read, check or update, because nearly every method dereferences it.
		/// </summary>
		CardEngineConfig mEngineConfig;
		/// <summary>
		/// The entity being handled. Each read path replaces it, and check and update act on
		/// whatever it holds.
		/// </summary>
		protected AbstractCardEntity mBusinessEntity;

		/// <summary>
		/// Filled by ExecuteGenerateLinkedEntity from GenerateLinkedEntity. It is null until then,
		/// or when the subclass returns null. Update and Delete cascade into these engines.
		/// </summary>
		List<CardEngineBase> mLinkedEngines;
		/// <summary>
		/// Opens the gate for CreateEngine. It is true only while ExecuteGenerateLinkedEntity is
		/// calling GenerateLinkedEntity.
		/// </summary>
		bool mAllowCreateEngine;
		/// <summary>
		/// May stay null, so WriteLog calls it with ?. and logging then does nothing.
		/// </summary>
		ILogHelper mLog;
		protected CardEngineBase(string itemName) : base(itemName) {
		}

		/// <summary>
		/// When true, ExecuteCheckUpdate repeats the EntityIsFresh check before CheckUpdate. It
		/// defaults to false.
		/// </summary>
		protected bool EnsureEntityIsFreshOnCheckUpdate { get; set; }

		/// <summary>
		/// Lets a caller hand over an entity built elsewhere before ExecuteCheckEntity or
		/// ExecuteUpdate, with no read step.
		/// </summary>
		public void SetBusinessEntity(AbstractCardEntity businessEntity) {
			mBusinessEntity = businessEntity;
		}

		internal void SetCardEngineConfig(CardEngineConfig config) {
			mEngineConfig = config;
		}

		internal void SetLog(ILogHelper log) {
			mLog = log;
			// The same logger is also handed to AlbeTor.
			AlbeTor.SetLog(log);
		}

		/// <summary>
		/// When start is given, the elapsed milliseconds are appended to the message. For example,
		/// "Read" with a start 12 ms ago becomes "Read - elapsed 12 ms". Error messages are written
		/// as they are. Every other level is prefixed with the class name and the managed thread
		/// id.
		/// </summary>
		private void WriteLog(string msg, LogLevel logLevel = LogLevel.Info, DateTime? start = null) {
			if (start != null) {
				msg = string.Format("{0} - elapsed {1} ms", msg, DateTime.Now.Subtract((DateTime)start).TotalMilliseconds);
			}

			switch (logLevel) {
				case LogLevel.Error:
					mLog?.Write(msg, logLevel);
					break;
				case LogLevel.Warning:
				case LogLevel.Info:
				case LogLevel.Detail:
				default:
					mLog?.Write(
						string.Format("(CardEngineBase Tid:{0}) {1}", Thread.CurrentThread.ManagedThreadId, msg), logLevel);
					break;
			}
		}

		/// <summary>
		/// Returns the time it measured to, so a caller can pass it back as the next start and log
		/// consecutive intervals.
		/// </summary>
		private DateTime WriteElapsedToLog(DateTime start) {
			var now = DateTime.Now;
			WriteLog(string.Format("Elapsed time: {0} ms", now.Subtract(start).TotalMilliseconds));
			return now;
		}

		CardEngineConfig Config => mEngineConfig;

		public bool LinkedEngine {
			get => mLinkedEngine;
			internal set => mLinkedEngine = value;
		}

		/// <summary>
		/// Used as the LinkedSource tag on messages from this engine when it runs as a linked
		/// engine. If empty, ExecuteGenerateLinkedEntity fills it from the menu item description.
		/// </summary>
		public string LinkedEngineName { get; set; }

		/// <summary>
		/// When true, ExecuteCheckEntity also runs CheckAllowAction, and ExecuteUpdate takes a row
		/// lock before saving a Modified entity and releases it on failure.
		/// </summary>
		public bool CreatedByNoCardEngine { get; set; }

		/// <summary>
		/// Asks the SQL Server catalog whether the table has an UltimaModifica column. The table
		/// name is bound as a parameter. A null scalar, meaning no such column, yields false.
		/// </summary>
		bool TableHasUltimaModificaColumn(DataDB db, string tableName) {
			int? res = db.ExecuteScalar<int?>(@"SELECT 1 FROM [SYS].[COLUMNS] WHERE [name] = 'UltimaModifica' AND object_name(object_id) = @TableName",
				new DataParameter("TableName", DataType.String, tableName));
			return res.HasValue && res.Value == 1;
		}

		/// <summary>
		/// Optimistic concurrency check that compares the timestamp the entity was loaded with
		/// against the one stored now. It returns true without querying the row when the entity
		/// carries the null date or the table has no UltimaModifica column. On a mismatch it adds
		/// an error message and returns false.
		/// </summary>
		private bool EntityIsFresh(object pkValue, DateTime entityLastUpdate, MessageList messageList) {
			var db = DataDBFactory.DBCreate();

			if (entityLastUpdate == DBHelper.NullDateValue || !TableHasUltimaModificaColumn(db, mEngineConfig.TableName)) {
				return true;
			}

			DataParameters parameters = new DataParameters();
			// Only a boxed Int32 key is sent as an Int parameter. Short, long, string and null
			// keys all go as strings; a null key becomes an empty string through Convert.ToString.
			// The same rule is repeated in CheckAllowAction and CheckAllowActionMirrorTables.
			if (pkValue != null && pkValue.GetType() == Type.GetType("System.Int32")) {
				parameters.Add(new DataParameter("@pk", DataType.Int, Convert.ToInt32(pkValue)));
			}
			else {
				parameters.Add(new DataParameter("@pk", DataType.String, Convert.ToString(pkValue)));
			}

			DateTime? modified;
			// The IDTenant filter is added only when the configurator flag exists in the user
			// context and the current tenant id differs from 1.
			if (UserContext.Current.GetData("IsConfigurator") != null &&
			    Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant != 1) {
				parameters.Add(new DataParameter("IDTenant", DataType.Int, Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant));
				modified = db.ExecuteScalar<DateTime?>(
					"SELECT [UltimaModifica] FROM [" + mEngineConfig.TableName + "] WHERE [" +
					mEngineConfig.PrimaryKeyName + "] = @pk AND [IDTenant] = @IDTenant", parameters);
			}
			else {
				modified = db.ExecuteScalar<DateTime?>(
					"SELECT [UltimaModifica] FROM [" + mEngineConfig.TableName + "] WHERE [" +
					mEngineConfig.PrimaryKeyName + "] = @pk", parameters);
			}

			// A missing row or a stored null date counts as fresh. Comparison is in UTC at
			// one-second precision, so 10:00:05.300 and 10:00:05.900 match, while 10:00:05 and
			// 10:00:06 raise the error.
			if (modified != null && modified.Value != DBHelper.NullDateValue) {
				if (modified.Value.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") !=
				    entityLastUpdate.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss")) {
					messageList.Add(new MessageItem(
						"Il dato a video è più vecchio del dato presente sul DB. Ricaricare la maschera e ripetere l'operazione",
						-1, MessageType.Error));
					return false;
				}
			}

			return true;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CheckAllowAction(CardEntityState entityState, object pkValue, MessageList messageList, DateTime entityLastUpdate) {
			if (!EntityIsFresh(pkValue, entityLastUpdate, messageList)) {
				// The stale-data error is already in messageList. Neither the procedure nor the
				// hook runs.
				return;
			}

			// Without a configured procedure only the hook runs, and the mirror-table check is
			// skipped as well.
			if (string.IsNullOrEmpty(mEngineConfig.SPAllowAction)) {
				OnCustomizeSpAllowAction(entityState, pkValue, messageList);
				return;
			}

			DataDB db = DataDBFactory.DBCreate();

			DataParameters parameters = new DataParameters();
			if (pkValue != null && pkValue.GetType() == Type.GetType("System.Int32")) {
				parameters.Add(new DataParameter("@pk", DataType.Int, Convert.ToInt32(pkValue)));
			}
			else {
				parameters.Add(new DataParameter("@pk", DataType.String, Convert.ToString(pkValue)));
			}

			var uc = UserContext.Current;
			// The CardEntityState value is sent as an integer action code.
			parameters.Add(new DataParameter("@Action", DataType.Int, entityState));
			// MessageType and IdMessage are InputOutput parameters that start at 0. The procedure
			// sets IdMessage above 0 to report one message through them.
			parameters.Add(new DataParameter("@MessageType", DataType.Int, 0, StoredProcedureDirection.InputOutput));
			parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0, StoredProcedureDirection.InputOutput));
			parameters.Add(new DataParameter("@DataApp", DataType.Date, uc.DataApplicazione));

			DataTable rowMessages = new DataTable();
			// Any result set returned by the procedure fills rowMessages. Each row becomes an
			// extra message with its own parameters.
			db.ExecuteStoredProc(rowMessages, mEngineConfig.SPAllowAction, parameters);

			var id = Convert.ToInt32(parameters["IdMessage"].Value);
			if (id > 0) {
				var messageType = Convert.ToInt32(parameters["MessageType"].Value);
				messageList.Add(EngineUtility.CreateDynamicMessage(id, messageType));
			}

			foreach (DataRow dataRow in rowMessages.Rows) {
				var type = DataTableHelper.GetField<short>(dataRow, "Messagetype");
				var result = DataTableHelper.GetField<int>(dataRow, "IdMessage");
				var stringParameters = EngineUtility.CreateStringParamValue(dataRow);
				messageList.Add(EngineUtility.CreateDynamicMessage(result, type, stringParameters));
			}

			// The hook runs after the procedure's messages are in the list, so an override
			// receives them in messageList.
			OnCustomizeSpAllowAction(entityState, pkValue, messageList);
			SafeCheckAllowActionMirrorTables(entityState, pkValue, messageList, db, entityLastUpdate);
		}

		/// <summary>
		/// Extension point for action checks. The base version adds nothing.
		/// </summary>
		protected virtual void OnCustomizeSpAllowAction(CardEntityState entityState, object pkValue, MessageList messageList) { }

		public MessageList ExecuteCheckEntity() {
			return ExecuteCheckEntity(null);
		}

		/// <summary>
		/// Resets IsValidated to false, then validates. A non-deleted entity goes through
		/// CheckIsValid, PrepareUpdate, CheckUpdate and linked-engine checks. An entity from a
		/// no-card engine also goes through CheckAllowAction. A passed-in list accumulates messages
		/// across calls, which is how linked engines share one list.
		/// </summary>
		public MessageList ExecuteCheckEntity(MessageList messageList) {
			Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Engine, "ExecuteCheckEntity");

			messageList = messageList ?? new MessageList();

			((IValidationEntity)mBusinessEntity).IsValidated = false;
			// Deleted entities skip validation, preparation and the linked-engine check. Their
			// linked engines are generated later inside Delete.
			if (mBusinessEntity.EntityState != CardEntityState.Deleted) {
				MessageList checkIsValidMessageList = new MessageList();
				// CheckIsValid may report errors only. A warning from it makes this method throw.
				if (!((IValidationEntity)mBusinessEntity).CheckIsValid(checkIsValidMessageList)) {
					if (checkIsValidMessageList.HasWarnings) {
						throw new Exception("Non si possono impostare warning nella CheckIsValid");
					}

					messageList.Add(checkIsValidMessageList);
					// Returning here leaves IsValidated false from the reset above and skips the
					// closing performance trace.
					if (messageList.HasErrors) {
						return messageList;
					}
				}

				// Captured before ExecutePrepareUpdate, which passes DateTime.Now to
				// SetUpdateUserInfo, so the optional freshness check uses the timestamp the entity
				// was loaded with.
				DateTime entityLastUpdate = mBusinessEntity.UltimaModifica;
				ExecutePrepareUpdate();
				ExecuteCheckUpdate(messageList, entityLastUpdate);
			}

			if (CreatedByNoCardEngine) {
				// Passing the null date makes EntityIsFresh return true at once, so only the
				// stored procedure and the hook decide.
				CheckAllowAction(mBusinessEntity.EntityState, GetPkValue(), messageList, DBHelper.NullDateValue);
			}
			
			((IValidationEntity)mBusinessEntity).IsValidated = !messageList.HasErrors &&
			                              (!messageList.HasWarnings || mBusinessEntity.WarningOff);

			// IsValidated was set just above: true only with no errors and either no warnings or
			// WarningOff set on the entity.
			Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Engine, "ExecuteCheckEntity");

			return messageList;
		}

		/// <summary>
		/// Reads the key by the configured primary key name. The result is null when the field
		/// holds no value.
		/// </summary>
		private object GetPkValue() {
			string pkName = Config.PrimaryKeyName;

			return mBusinessEntity.Fields[pkName];
		}

		/// <summary>
		/// A stale entity returns here, before CheckUpdate runs and before linked engines are
		/// generated, so mLinkedEngines keeps its previous value.
		/// </summary>
		private void ExecuteCheckUpdate(MessageList messageList, DateTime entityLastUpdate) {
			if (EnsureEntityIsFreshOnCheckUpdate && !EntityIsFresh(GetPkValue(), entityLastUpdate, messageList)) {
				return;
			}

			CheckUpdate(messageList);
			ExecuteGenerateLinkedEntity(messageList);
		}

		protected virtual void CheckUpdate(MessageList messageList) { }

		/// <summary>
		/// The subclass preparation runs first, then the current user and time are stamped on the
		/// entity.
		/// </summary>
		private void ExecutePrepareUpdate() {
			PrepareUpdate();

			var uc = UserContext.Current;
			mBusinessEntity.SetUpdateUserInfo(uc.User, DateTime.Now);
		}

		/// <summary>
		/// For a new entity whose table uses a counter, draws the next counter and stores it as the
		/// primary key. Added and Modified entities then push the key into their slaves. An
		/// override that skips the base call loses both steps.
		/// </summary>
		protected virtual void PrepareUpdate() {
			if (mBusinessEntity.EntityState == CardEntityState.Added && mEngineConfig.IsCounter) {
				int newCounter = GetNextCounter(mEngineConfig.TableName);
				// Convert.ToInt16 throws OverflowException if the counter passes 32767.
				if (mEngineConfig.IsPrimaryKeySmallInt) {
					mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName] = Convert.ToInt16(newCounter);
				}
				else {
					mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName] = newCounter;
				}
			}

			if (mBusinessEntity.EntityState == CardEntityState.Added || mBusinessEntity.EntityState == CardEntityState.Modified) {
				PropagatePrimaryKey();
			}
		}

		/// <summary>
		/// Builds a fresh Added entity with empty slaves. A Read override that returns null causes
		/// an exception here instead of a null result.
		/// </summary>
		public AbstractCardEntity ExecuteRead() {
			mBusinessEntity = Read();
			if (mBusinessEntity == null) {
				throw new Exception("L'entità tornata dalla read è null");
			}

			return mBusinessEntity;
		}

		/// <summary>
		/// The cast throws InvalidCastException when the entity is not a T.
		/// </summary>
		public T ExecuteRead<T>() where T : AbstractCardEntity {
			return (T)ExecuteRead();
		}

		/// <summary>
		/// Defaults onlyBrowsing to true.
		/// </summary>
		public AbstractCardEntity ExecuteRead(object pkValue) {
			return ExecuteRead(pkValue, true);
		}

		public T ExecuteRead<T>(object pkValue) where T : AbstractCardEntity {
			return this.ExecuteRead<T>(pkValue, true);
		}

		/// <summary>
		/// Loads an existing record and its slaves. A missing record surfaces as
		/// ItemNotFoundException from Read.
		/// </summary>
		public AbstractCardEntity ExecuteRead(object pkValue, bool onlyBrowsing) {
			mBusinessEntity = Read(pkValue, onlyBrowsing);
			if (mBusinessEntity == null) {
				throw new Exception("L'entità tornata dalla read è null");
			}

			return mBusinessEntity;
		}

		public T ExecuteRead<T>(object pkValue, bool onlyBrowsing) where T : AbstractCardEntity {
			return (T)ExecuteRead(pkValue, onlyBrowsing);
		}

		/// <summary>
		/// Uses as, so a type mismatch returns null, unlike the other generic overloads, which
		/// throw.
		/// </summary>
		public T ExecuteReadRegenerate<T>(object pkValue) where T : AbstractCardEntity {
			return ExecuteReadRegenerate(pkValue) as T;
		}

		/// <summary>
		/// Builds an empty entity, sets the given key and the Regenerated state, then lets
		/// ReadRegenerate replace it; the base ReadRegenerate throws NotImplementedException.
		/// Saving a Regenerated entity deletes the stored row and inserts this one as Added.
		/// </summary>
		public AbstractCardEntity ExecuteReadRegenerate(object pkValue) {
			mBusinessEntity = Read();
			mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName] = pkValue;
			mBusinessEntity.EntityState = CardEntityState.Regenerated;

			mBusinessEntity = ReadRegenerate(pkValue);
			return mBusinessEntity;
		}

		public T ExecuteReadFromTemplate<T>(string templateName) where T : AbstractCardEntity {
			return (T)ExecuteReadFromTemplate(templateName);
		}

		/// <summary>
		/// The template result is returned without a null check.
		/// </summary>
		public AbstractCardEntity ExecuteReadFromTemplate(string templateName) {
			mBusinessEntity = ReadFromTemplate(templateName);
			return mBusinessEntity;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public AbstractCardEntity ExecuteReadFromEntity(object pk) {
			mBusinessEntity = Read(pk, false);
			mBusinessEntity = ReadFromEntity(mBusinessEntity);
			return mBusinessEntity;
		}

		protected virtual AbstractCardEntity ReadRegenerate(object pkValue) {
			throw new NotImplementedException();
		}

		protected int GetNextCounter() {
			return GetNextCounter(mEngineConfig.TableName);
		}

		/// <summary>
		/// New Added entity, typed slaves first and auto slaves second, with the time taken written
		/// to the log.
		/// </summary>
		protected virtual AbstractCardEntity Read() {
			var start = DateTime.Now;
			mBusinessEntity = CreateBusinessEntity();
			InitSlaves();
			InitAutoSlaves();
			WriteLog("Read(estroAF) - " + DateTime.Now.Subtract(start).TotalMilliseconds + " ms");
			return mBusinessEntity;
		}

		/// <summary>
		/// Each non-auto slave is matched to the entity property whose name equals SlaveName.
		/// One-to-one slave names are also registered in Slaves11.
		/// </summary>
		private void InitSlaves() {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => !a.IsAuto)) {
				if (slaveConfig.OneToMany) {
					PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
					InitSlaveOneToMany(slaveConfig, prop);
				}
				else {
					mBusinessEntity.Slaves11.Add(slaveConfig.SlaveName);
					PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
					InitSlaveOneToOne(slaveConfig, prop);
				}
			}
		}

		/// <summary>
		/// Creates an instance of the property's type, builds its extension fields from the slave
		/// definitions, and marks it Added so a save inserts it.
		/// </summary>
		private void InitSlaveOneToOne(CardEngineSlaveConfig slaveConfig, PropertyInfo prop) {
			var propertyValue = TypeHelper.Create(prop.PropertyType.AssemblyQualifiedName);
			((IEntityExtensions)propertyValue).Create(slaveConfig.Extension.Definitions);
			prop.SetValue(mBusinessEntity, propertyValue);

			((IUpdatableEntity)propertyValue).State = EntityState.Added;
		}

		/// <summary>
		/// The property must be generic, and its first type argument gives the row type of the
		/// ObservableSlave1N list. Delete tracking is switched on so removed rows can later be
		/// listed by GetDeleted.
		/// </summary>
		private void InitSlaveOneToMany(CardEngineSlaveConfig slaveConfig, PropertyInfo prop) {
			Type slaveType = prop.PropertyType.GenericTypeArguments[0];
			Type genericListType = typeof(ObservableSlave1N<>).MakeGenericType(new[] { slaveType });
			var slave = TypeHelper.Create(genericListType.AssemblyQualifiedName);
			((IListExtensions)slave).Create(slaveConfig.Extension.Definitions);
			((IObservableListInitialization)slave).Set(slaveConfig.RowKey, slaveConfig.RowNumber, slaveConfig.SlaveName);
			prop.SetValue(mBusinessEntity, slave);
			((IListTrackingDelete)slave).Enabled = true;
		}

		/// <summary>
		/// Instantiates the entity type named by MenuItemInfo.EntityQualifiedName. If that type is
		/// not an AbstractCardEntity, as yields null and the Init call throws. The local variable
		/// shadows the field, so callers assign the result themselves.
		/// </summary>
		private AbstractCardEntity CreateBusinessEntity() {
			AbstractCardEntity mBusinessEntity = TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as AbstractCardEntity;
			mBusinessEntity.Init(Config.ItemName, Config.PrimaryKeyName);

			if (Config.Extension.Definitions != null) {
				((IEntityExtensions)mBusinessEntity).Create(Config.Extension.Definitions);
			}

			mBusinessEntity.EntityState = CardEntityState.Added;
			return mBusinessEntity;
		}

		/// <summary>
		/// Auto slaves use the generic AutoCardRowEntity and AutoCardSlave11 types, stored by
		/// SlaveName in the entity's AutoSlaves1N and AutoSlaves11 collections.
		/// </summary>
		private void InitAutoSlaves() {
			DataDB db = DataDBFactory.DBCreate();
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => a.IsAuto)) {
				if (slaveConfig.OneToMany) {
					ObservableSlave1N<AutoCardRowEntity> list = new ObservableSlave1N<AutoCardRowEntity>();
					// Column definitions for a one-to-many auto slave come from the table schema
					// the first time and are kept in the slave config for later reads.
					AddAutoSlave1NExtensionDefinition(db, slaveConfig);
					((IListExtensions)list).Create(slaveConfig.Extension.Definitions);
					((IObservableListInitialization)list).Set(slaveConfig.RowKey, slaveConfig.RowNumber, slaveConfig.SlaveName);
					mBusinessEntity.AutoSlaves1N.Add(slaveConfig.SlaveName, list);
				}
				else {
					AutoCardSlave11 slave = new AutoCardSlave11();
					((IEntityExtensions)slave).Create(slaveConfig.Extension.Definitions);
					mBusinessEntity.AutoSlaves11.Add(slaveConfig.SlaveName, slave);
				}
			}
		}

		/// <summary>
		/// One query loads the master row; when it finds nothing, ItemNotFoundException is thrown,
		/// with the key in its message. Typed and auto slaves are read next, and the state ends as
		/// None, meaning unchanged.
		/// </summary>
		protected virtual AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			var db = DataDBFactory.DBCreate();
			mBusinessEntity = CreateBusinessEntity();

			if (!db.ExecuteRead(mBusinessEntity, mEngineConfig.GetSqlRead(pkValue))) {
				throw new ItemNotFoundException(String.Format("Il record richiesto non esiste (valore: {0})", pkValue.ToString()));
			}

			ReadSlaves(pkValue, db);
			ReadAutoSlaves(pkValue, db);

			mBusinessEntity.EntityState = CardEntityState.None;

			return mBusinessEntity;
		}

		/// <summary>
		/// Each auto slave runs its own query built from the master key.
		/// </summary>
		private void ReadAutoSlaves(object pkValue, DataDB db) {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => a.IsAuto)) {

				if (slaveConfig.OneToMany) {
					string sql = slaveConfig.GetSqlRead(pkValue);
					AddAutoSlave1NExtensionDefinition(db, slaveConfig);
					var list = db.ExecuteRead<ObservableSlave1N<AutoCardRowEntity>>(sql, new DataParameters(), slaveConfig.Extension.Definitions);
					mBusinessEntity.AutoSlaves1N.Add(slaveConfig.SlaveName, list);
					((IObservableListInitialization)list).Set(slaveConfig.RowKey, slaveConfig.RowNumber, slaveConfig.SlaveName);
				}
				else {
					string sql = slaveConfig.GetSqlRead(pkValue);
					var slave = db.ExecuteRead<AutoCardSlave11>(sql, new DataParameters(), slaveConfig.Extension.Definitions);
					// A missing one-to-one row is replaced by an empty slave carrying the
					// definitions, so AutoSlaves11 gets an entry for every one-to-one config.
					if (slave == null) {
						slave = new AutoCardSlave11();
						((IEntityExtensions)slave).Create(slaveConfig.Extension.Definitions);
					}

					mBusinessEntity.AutoSlaves11.Add(slaveConfig.SlaveName, slave);
				}
			}
		}

		/// <summary>
		/// Loads the schema only while the definitions list is empty, so repeated reads do not
		/// append duplicate columns.
		/// </summary>
		private void AddAutoSlave1NExtensionDefinition(DataDB db, CardEngineSlaveConfig slaveConfig) {
			if (slaveConfig.Extension.Definitions.Count == 0) {
				slaveConfig.Extension.Definitions.AddRange(db.GetFieldColumnInfo(slaveConfig.TableName));
			}
		}

		/// <summary>
		/// Typed slaves are read by reflection because the row type is known only at run time from
		/// the property's generic argument.
		/// </summary>
		private void ReadSlaves(object pkValue, DataDB db) {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => !a.IsAuto)) {
				if (slaveConfig.OneToMany) {
					PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
					string sql = slaveConfig.GetSqlRead(pkValue);
					Type slaveType = prop.PropertyType.GenericTypeArguments[0];
					Type genericListType = typeof(ObservableSlave1N<>).MakeGenericType(new[] { slaveType });

					// Null definitions are replaced with an empty list stored back on the config
					// before the read uses them.
					if (slaveConfig.Extension.Definitions == null) {
						slaveConfig.Extension.Definitions = new List<FieldColumnInfo>();
					}

					// Calls db.ExecuteRead<ObservableSlave1N<T>> through reflection with the slave
					// query and definitions.
					var slave = TypeHelper.InvokeGenericMethod(db, "ExecuteRead", genericListType,
						sql, new DataParameters(), slaveConfig.Extension.Definitions);
					((IObservableListInitialization)slave).Set(slaveConfig.RowKey, slaveConfig.RowNumber, slaveConfig.SlaveName);
					prop.SetValue(mBusinessEntity, slave);
				}
				else {
					mBusinessEntity.Slaves11.Add(slaveConfig.SlaveName);
					PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
					string sql = slaveConfig.GetSqlRead(pkValue);

					var slave = TypeHelper.InvokeGenericMethod(db, "ExecuteRead", prop.PropertyType, sql, new DataParameters(), slaveConfig.Extension.Definitions);
					// When no one-to-one row exists, an empty Added slave is created instead, so a
					// later save inserts it.
					if (slave == null) {
						InitSlaveOneToOne(slaveConfig, prop);
					}
					else {
						prop.SetValue(mBusinessEntity, slave);
					}
				}
			}
		}

		/// <summary>
		/// Prepares a new record from a named template. Empty slaves are created, the template
		/// values are copied in if the template exists, extension definitions are refreshed, and
		/// the key is cleared. Every slave is then marked Added so a save inserts the whole set.
		/// Auto slaves are set up before typed ones here, the reverse of Read().
		/// </summary>
		protected virtual AbstractCardEntity ReadFromTemplate(string templateName) {
			mBusinessEntity = CreateBusinessEntity();

			InitAutoSlaves();
			InitSlaves();

			TemplateEngine templateEngine = new TemplateEngine();
			TemplateEntity templateEntity = templateEngine.Read(TemplateType.Card, mItemName, templateName);
			// Without a matching template the entity keeps the defaults from its creation.
			if (templateEntity != null) {
				((ITemplateEntity)mBusinessEntity).CopyFrom(templateEntity);
			}

			UpdateExtensionsFromTemplate();

			CheckNoTemplateOnSlaves();
			SetAutoSlavesProperties();
			SetSlaveProperties();

			// Clearing the key after CopyFrom means no key value from the template remains. A
			// small-int key gets a short zero, any other numeric key an int zero, and a text key
			// an empty string. With IsCounter, PrepareUpdate later assigns a fresh counter.
			if (mEngineConfig.IsPrimaryKeyNumeric) {
				if (mEngineConfig.IsPrimaryKeySmallInt) {
					mBusinessEntity.Fields[Config.PrimaryKeyName] = Convert.ToInt16(0);
				}
				else {
					mBusinessEntity.Fields[Config.PrimaryKeyName] = 0;
				}
			}
			else {
				mBusinessEntity.Fields[Config.PrimaryKeyName] = "";
			}
			PropagatePrimaryKey();

			mBusinessEntity.EntityState = CardEntityState.Added;
			UpdateSlaveStateToAdded();
			return mBusinessEntity;
		}

		/// <summary>
		/// Works only for entities that implement IPropDescriptorEntity. Auto slaves get their
		/// extension values updated in place. Definitions of typed slaves are gathered by slave
		/// name and passed, with the master definitions, to UpdateExtensionDefinition.
		/// </summary>
		private void UpdateExtensionsFromTemplate() {
			if (mBusinessEntity is IPropDescriptorEntity BusinessEntity) {
				Dictionary<string, List<FieldColumnInfo>> dicSlaves = new Dictionary<string, List<FieldColumnInfo>>();

				foreach (var slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => a.IsAuto)) {
					if (slaveConfig.OneToMany) {
						// Indexing AutoSlaves1N by name relies on InitAutoSlaves having run, which
						// ReadFromTemplate does first.
						foreach (var slave in mBusinessEntity.AutoSlaves1N[slaveConfig.SlaveName]) {
							slave.Extensions.Update(slaveConfig.Extension.Definitions);
						}
					}
					else {
						mBusinessEntity.AutoSlaves11[slaveConfig.SlaveName].Extensions.Update(slaveConfig.Extension.Definitions);
					}
				}
				
				foreach (var slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => !a.IsAuto)) {
					if (slaveConfig.Extension?.Definitions != null) {
						// Dictionary.Add throws ArgumentException if two typed slave configs share
						// a SlaveName.
						dicSlaves.Add(slaveConfig.SlaveName, slaveConfig.Extension.Definitions);
					}
				}

				// Inserimento delle caratteristiche dinamiche nell'entità passata come parametro
				if (mBusinessEntity.Extensions == null || mBusinessEntity.Extensions.Definitions == null) {
					// An entity with no extension definitions still gets the slave definitions,
					// paired with an empty master list.
					BusinessEntity.UpdateExtensionDefinition(new List<FieldColumnInfo>(), dicSlaves);
					return;
				}
				
				BusinessEntity.UpdateExtensionDefinition(
					mBusinessEntity.Extensions.Definitions.ToList(),
					dicSlaves);
			}
		}

		/// <summary>
		/// After the template copy, resets row key, row number and name on each typed one-to-many
		/// list and re-enables delete tracking. One-to-one slaves get their extension fields
		/// rebuilt.
		/// </summary>
		private void SetSlaveProperties() {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => !a.IsAuto)) {
				if (slaveConfig.OneToMany) {
					PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
					var exentions = (IObservableListInitialization)prop.GetValue(mBusinessEntity);
					exentions.Set(slaveConfig.RowKey, slaveConfig.RowNumber, slaveConfig.SlaveName);
					((IListTrackingDelete)exentions).Enabled = true;
				}
				else {
					PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
					((IEntityExtensions)prop.GetValue(mBusinessEntity)).Create(slaveConfig.Extension.Definitions);
				}
			}
		}

		/// <summary>
		/// Same re-initialisation for auto slaves, found by name in the entity's collections.
		/// </summary>
		private void SetAutoSlavesProperties() {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => a.IsAuto)) {
				if (slaveConfig.OneToMany) {
					var list = mBusinessEntity.AutoSlaves1N[slaveConfig.SlaveName];
					((IListExtensions)list).Create(slaveConfig.Extension.Definitions);
					((IObservableListInitialization)list).Set(slaveConfig.RowKey, slaveConfig.RowNumber, slaveConfig.SlaveName);
				}
				else {
					((IEntityExtensions)mBusinessEntity.AutoSlaves11[slaveConfig.SlaveName]).Create(slaveConfig.Extension.Definitions);
				}
			}
		}

		/// <summary>
		/// Turns an entity just read from the database into an unsaved copy. Slaves11 is saved
		/// before NoTemplateManagement and put back after it, so the one-to-one names registered
		/// during the read survive that call.
		/// </summary>
		protected virtual AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
			mBusinessEntity.EntityState = CardEntityState.Added;

			var tempSlaves = mBusinessEntity.Slaves11;
			mBusinessEntity.NoTemplateManagement();
			mBusinessEntity.Slaves11 = tempSlaves;
			CheckNoTemplateOnSlaves();

			// Attenzione: in caso di aggiunta di nuovi slaves su entity chiamata, bisogna aggiornare i nuovi slaves con lo stato corretto; ad esempio l'UserCard o la MenuCard che verificano campi che sono su caratteristiche.
			UpdateSlaveStateToAdded();

			// The current key is pushed into the slaves, which are now marked Added. For counter
			// tables, PrepareUpdate replaces the master key with a fresh counter before the save
			// and propagates it again.
			PropagatePrimaryKey();

			// Each reset runs only if the field exists. The copy does not keep Predefinito or
			// NoCanc set, and its IdMemoNote is reset to 0.
			if (mBusinessEntity.ExistField("Predefinito")) {
				mBusinessEntity.Fields["Predefinito"] = false;
			}

			if (mBusinessEntity.ExistField("NoCanc")) {
				mBusinessEntity.Fields["NoCanc"] = false;
			}

			if (mBusinessEntity.ExistField("IdMemoNote")) {
				mBusinessEntity.Fields["IdMemoNote"] = 0;
			}

			return mBusinessEntity;
		}

		/// <summary>
		/// Goes over every slave config, auto ones included. Only properties that exist, carry
		/// NoTemplateAttribute and are still null get an empty slave; configs with no matching
		/// property are skipped.
		/// </summary>
		private void CheckNoTemplateOnSlaves() {
			foreach (CardEngineSlaveConfig slaveConfig in Config.SlavesConfig.Values) {
				PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
				if (prop != null) {
					NoTemplateAttribute attribute = ReflectionHelper.GetAttribute<NoTemplateAttribute>(prop);
					var slave = prop.GetValue(mBusinessEntity);
					if (attribute != null && slave == null) {
						if (slaveConfig.OneToMany) {
							InitSlaveOneToMany(slaveConfig, prop);
						}
						else {
							InitSlaveOneToOne(slaveConfig, prop);
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks every typed slave row, every auto one-to-one slave and every auto row as Added, so
		/// the next Update inserts them under the new key.
		/// </summary>
		private void UpdateSlaveStateToAdded() {
			foreach (CardEngineSlaveConfig slaveConfig in Config.SlavesConfig.Values) {
				PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
				if (prop != null) {
					var slave = prop.GetValue(mBusinessEntity);
					if (slaveConfig.OneToMany) {
						IEnumerable enumerable = slave as IEnumerable;
						if (enumerable != null) {
							foreach (var item in enumerable) {
								if (item is IUpdatableEntity updatableEntity) {
									updatableEntity.State = EntityState.Added;
								}
							}
						}
					}
					else {
						(slave as IUpdatableEntity).State = EntityState.Added;
					}
				}
			}

			foreach (AutoCardSlave11 slave in mBusinessEntity.AutoSlaves11.Values) {
				slave.State = EntityState.Added;
			}

			foreach (ObservableSlave1N<AutoCardRowEntity> list in mBusinessEntity.AutoSlaves1N.Values) {
				foreach (AutoCardRowEntity row in list) {
					row.State = EntityState.Added;
				}
			}
		}

		/// <summary>
		/// Clearing first keeps rows from a previous read out of the table.
		/// </summary>
		private void ReadMasterData(DataDB db, DataTable dtMaster, string sqlRead) {
			dtMaster.Clear();
			db.ExecuteRead(dtMaster, sqlRead);
		}

		/// <summary>
		/// Saves in its own connection and transaction. For a no-card engine's Modified entity, a
		/// row lock comes first, and a held lock returns an error message instead of throwing.
		/// After commit the data bag is built, the lock is released and OnUpdateCompleted is
		/// queued. The returned ResultEntity carries the bag when it is not empty.
		/// </summary>
		public ResultEntity ExecuteUpdate() {
			ResultEntity result = new ResultEntity();
			Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Engine, "ExecuteUpdate");

			if (CreatedByNoCardEngine && mBusinessEntity.EntityState == CardEntityState.Modified) {
				// The key's ToString throws if the key is null.
				LockRowResult lockRowInfo = EngineUtility.LockRow(mItemName, GetPkValue().ToString());

				if (!lockRowInfo.LockAcquired) {
					result.MessageList.Add(new MessageItem("Record impegnato dall'operatore {0}", -1, MessageType.Error, lockRowInfo.UserName));
					return result;
				}
			}

			DataDB db = null;

			db = DataDBFactory.DBCreate();
			db.Open();

			DataBag dataBag = new DataBag();

			MessageList messages = new MessageList();
			try {
				db.BeginTransaction();

				// Throws inside the try if the entity was not validated, so the transaction is
				// rolled back and the error is rethrown wrapped.
				ExecuteUpdate(db);

				db.CommitTransaction();

				// Runs after commit, so an exception from it still reaches the general catch and
				// is rethrown wrapped while the data stays committed.
				ExecuteUpdateDataBag(dataBag);
			}
			catch (System.Data.SqlClient.SqlException exSql) {
				if (db.IsTranctionActive) {
					db.RollbackTransaction();
				}

				if (CreatedByNoCardEngine && mBusinessEntity.EntityState == CardEntityState.Modified) {
					EngineUtility.UnlockRow(mItemName, GetPkValue().ToString());
				}

				// Only SQL error number 2627 becomes a returned message. Any other SqlException is
				// rethrown wrapped in a generic exception.
				if (exSql.Number == 2627) {
					messages.Add(new MessageItem("Codice già esistente", -1));
					return new ResultEntity(messages);
				}

				throw new Exception("Operazione non riuscita", exSql);
			}
			catch (Exception ex) {
				if (db.IsTranctionActive) {
					db.RollbackTransaction();
				}

				if (CreatedByNoCardEngine && mBusinessEntity.EntityState == CardEntityState.Modified) {
					EngineUtility.UnlockRow(mItemName, GetPkValue().ToString());
				}

				throw new Exception("Operazione non riuscita", ex);
			}
			finally {
				// Closes the connection on every path, including the early return with the
				// message.
				db.Close();
				db = null;
			}


			// Here the lock is released after a successful save of a Modified entity. The error
			// paths above return or throw before reaching this, releasing only a lock taken here.
			if (mBusinessEntity.EntityState == CardEntityState.Modified) {
				EngineUtility.UnlockRow(mItemName, mBusinessEntity.Fields[Config.PrimaryKeyName].ToString());
			}

			Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Engine, "ExecuteUpdate");

			// Runs on the thread pool after this method returns. Exceptions there are logged
			// through SaveServerError and never reach the caller.
			RaiseOnUpdateCompleted(mBusinessEntity);

			// For Added entities the base UpdateDataBag puts the new key here, which lets the
			// caller learn a counter-assigned key.
			if (!dataBag.IsEmpty) {
				return new ResultEntity(dataBag);
			}

			return new ResultEntity();
		}

		private void RaiseOnUpdateCompleted(AbstractCardEntity entity) {
			ThreadPoolHelper.QueueUserWorkItem(() => {
				try {
					OnUpdateCompleted(entity);
				}
				catch (Exception ex) {
					AppConfig.SaveServerError("CardEngine", "OnUpdateCompleted", ex);
				}
			});
		}

		protected virtual void OnUpdateCompleted(AbstractCardEntity entity) { }

		/// <summary>
		/// For callers that already hold a transaction. It enforces an active transaction and a
		/// validated entity, but takes no lock and builds no data bag.
		/// </summary>
		public void ExecuteUpdate(DataDB transDB) {
			if (!transDB.IsTranctionActive) {
				throw new Exception("transazione mancante");
			}

			if (!mBusinessEntity.IsValidated) {
				throw new Exception("Chiamare la checkEntity, Entità non validata");
			}

			Update(transDB);
		}

		/// <summary>
		/// A subclass may add values to the bag, but a whole ObservableSlave1N list is rejected
		/// with NotSupportedException.
		/// </summary>
		private void ExecuteUpdateDataBag(DataBag dataBag) {
			UpdateDataBag(dataBag);

			foreach (string key in dataBag.Keys) {
				object item = dataBag[key];
				if (item != null && typeof(IObservableSlave1N).IsAssignableFrom(item.GetType())) {
					throw new NotSupportedException("Nella UpdateDataBag del CardEngine non è consentito inserire un intero ObservableSlave1N.");
				}
			}
		}

		/// <summary>
		/// Chooses the write by entity state. Added marks the row for insert. Modified first calls
		/// the DeletePreviousData hook. Regenerated deletes the stored row and inserts this one as
		/// Added. Deleted cleans up and returns without writing. None falls through to the same
		/// write as Modified.
		/// </summary>
		protected virtual void Update(DataDB db) {
			object pkValue = mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName];
			switch (mBusinessEntity.EntityState) {
				case CardEntityState.Added:
					mBusinessEntity.State = EntityState.Added;
					break;
				case CardEntityState.Modified:
					DeletePreviousData(db, pkValue);
					break;
				case CardEntityState.Deleted:
					// A deleted record is taken off the recent list and its attachments are
					// removed. Then the master row and linked records are deleted, and a mirror
					// deletion record is written before the watcher file is touched.
					RemoveRecents(db, mEngineConfig.ItemName, pkValue.ToString());
					RemoveAttachmentDMS(db, mEngineConfig.ItemName, pkValue);
					Delete(db);
					ClearEDICache();
					SafeInsertRecordToDeleteFromSlave(db, pkValue.ToString());
					UpdateMirrorTableFileForSync();
					return;
				case CardEntityState.Regenerated:
					Delete(db);
					mBusinessEntity.EntityState = CardEntityState.Added;
					mBusinessEntity.State = EntityState.Added;

					break;
			}

			// Master first, then typed slaves, auto slaves and linked engines, all on the same
			// transactional connection.
			db.ExecuteUpdate(mBusinessEntity, mEngineConfig.GetSqlUpdate(pkValue));
			UpdateSlaves(db);
			UpdateAutoSlaves(db);

			if (mLinkedEngines != null) {
				// Linked engines run their own Update, so each follows its own state rules inside
				// this transaction.
				mLinkedEngines.ForEach(a => a.Update(db));
			}

			// The key is stored in the recent list as a string, with a flag telling whether it is
			// numeric.
			UpdateRecents(mEngineConfig.ItemName, Convert.ToString(pkValue), mEngineConfig.IsPrimaryKeyNumeric);
			UpdateMirrorTableFileForSync();
			ClearEDICache();
		}

		/// <summary>
		/// Attachments are removed only when module 95 is active for the user context and a
		/// document store type other than None is configured.
		/// </summary>
		private void RemoveAttachmentDMS(DataDB db, string itemName, object pkValue) {
			var dbInfo = UserContext.Current.DatabaseInfo;
			if (UserContextCore.Current.IsModuleActive(95) &&
			    dbInfo.DMSType != DMSType.None) {
				DMSEngineCore dmsEngine = new DMSEngineCore();
				dmsEngine.RemoveAttachment(db, itemName, pkValue);
			}
		}

		/// <summary>
		/// Queued on the thread pool, so the cache entry can be dropped before the surrounding
		/// transaction commits.
		/// </summary>
		private void ClearEDICache() {
			ThreadPoolHelper.QueueUserWorkItem(() => {
				EDIProviderCacheStorage.Instance.Remove(mEngineConfig.ItemName);
			});
		}

		/// <summary>
		/// For one-to-many lists, deletion records for mirror tables are written before the list
		/// itself, using the rows its delete tracking reports.
		/// </summary>
		private void UpdateSlaves(DataDB db) {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => !a.IsAuto)) {
				PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
				string sqlUpdate = slaveConfig.GetSqlUpdate();
				if (slaveConfig.OneToMany) {
					var slaves = (System.Collections.IList)prop.GetValue(mBusinessEntity, null);

					SafeCheckDeletedSlave1NForMirrorTables(db, slaveConfig, slaves, sqlUpdate);

					db.ExecuteUpdate(slaves, sqlUpdate);
				}
				else {
					db.ExecuteUpdate(prop.GetValue(mBusinessEntity, null) as IUpdatableEntity, sqlUpdate);
				}
			}
		}

		/// <summary>
		/// Auto slaves whose entry is null are skipped instead of written.
		/// </summary>
		private void UpdateAutoSlaves(DataDB db) {
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => a.IsAuto)) {
				if (!slaveConfig.OneToMany) {
					var slave = mBusinessEntity.AutoSlaves11[slaveConfig.SlaveName];
					if (slave != null) {
						string sqlUpdate = slaveConfig.GetSqlUpdate();
						db.ExecuteUpdate(slave, sqlUpdate);
					}
				}
				else {
					var list = mBusinessEntity.AutoSlaves1N[slaveConfig.SlaveName];
					if (list != null) {
						string sqlUpdate = slaveConfig.GetSqlUpdate();

						SafeCheckDeletedSlave1NForMirrorTables(db, slaveConfig, list, sqlUpdate);

						db.ExecuteUpdate(list, sqlUpdate);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when messageList has no errors. Each linked engine returned by
		/// GenerateLinkedEntity is checked with this entity's WarningOff, into a shared list. The
		/// first one that fails validation has its untagged messages tagged with its name, merged
		/// into messages, and the loop stops.
		/// </summary>
		private void ExecuteGenerateLinkedEntity(MessageList messages) {
			if (!messages.HasErrors) {
				mAllowCreateEngine = true;
				// Replaces any earlier list on each call, so the engines from the latest check or
				// Delete are the ones updated.
				mLinkedEngines = GenerateLinkedEntity();
				mAllowCreateEngine = false;
				var linkedMessages = new MessageList();

				if (mLinkedEngines != null) {
					if (mBusinessEntity.EntityState != CardEntityState.Deleted) {


						foreach (var linkedEngine in mLinkedEngines) {
							linkedEngine.mBusinessEntity.WarningOff = mBusinessEntity.WarningOff;
							linkedEngine.ExecuteCheckEntity(linkedMessages);

							if (string.IsNullOrEmpty(linkedEngine.LinkedEngineName)) {
								MenuItemConfig item = AppConfig.GetMenuItem(linkedEngine.mItemName, UserContext.Current.User);
								linkedEngine.LinkedEngineName = item.Description;
							}

							if (!linkedEngine.mBusinessEntity.IsValidated) {
								// linkedMessages collects across engines, so warnings from earlier
								// engines that passed are merged together with the failing
								// engine's messages.
								linkedMessages.Where(a=>string.IsNullOrEmpty(a.LinkedSource)).ToList().ForEach(a => a.LinkedSource = linkedEngine.LinkedEngineName);
								// When every linked engine validates, linkedMessages is dropped,
								// so their warnings never reach the caller's list.
								messages.Add(linkedMessages);
								return;
							}
						}
					}

					if (mBusinessEntity.EntityState == CardEntityState.Deleted) {
						// Without this, a linked engine's own Delete would reach its default case
						// and throw for any state other than Modified or Regenerated.
						mLinkedEngines.ForEach(a => a.mBusinessEntity.EntityState = CardEntityState.Deleted);
					}
				}
			}
		}

		/// <summary>
		/// Override to return linked engines built with CreateEngine. That is the only place
		/// CreateEngine is allowed.
		/// </summary>
		protected virtual List<CardEngineBase> GenerateLinkedEntity() {
			return null;
		}

		/// <summary>
		/// Builds the linked engines afresh with an empty message list, so generation always
		/// happens, and cascades the delete into them. For Modified or Regenerated this happens
		/// only when this engine is not itself linked. Any other state throws
		/// NotSupportedException. The DeletePreviousData hook and the configured delete query then
		/// remove this record.
		/// </summary>
		protected virtual void Delete(DataDB db) {
			ExecuteGenerateLinkedEntity(new MessageList());
			switch (mBusinessEntity.EntityState) {
				case CardEntityState.Modified:
				case CardEntityState.Regenerated:
					if (!mLinkedEngine && mLinkedEngines != null) {
						mLinkedEngines.ForEach(a => a.Delete(db));
					}

					break;
				case CardEntityState.Deleted:
					if (mLinkedEngines != null) {
						mLinkedEngines.ForEach(a => a.Delete(db));
					}

					break;
				default:
					throw new NotSupportedException();
			}

			object pkValue = mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName];
			DeletePreviousData(db, pkValue);
			var query = mEngineConfig.GetSqlDelete(pkValue);
			db.ExecuteCommand(query);
		}

		/// <summary>
		/// Hook called before the master row is deleted, and before a Modified entity is written
		/// again.
		/// </summary>
		protected virtual void DeletePreviousData(DataDB db, object primaryKeyValue) { }

		/// <summary>
		/// Only new entities report their key. The unboxing cast throws InvalidCastException when
		/// the stored type does not match the key flags, for example an int held in a small-int
		/// key.
		/// </summary>
		protected virtual void UpdateDataBag(DataBag dataBag) {
			if (mBusinessEntity.EntityState == CardEntityState.Added) {
				if (mEngineConfig.IsPrimaryKeyNumeric) {
					if (mEngineConfig.IsPrimaryKeySmallInt) {
						dataBag.Add(mEngineConfig.PrimaryKeyName, (short)mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName]);
					}
					else {
						dataBag.Add(mEngineConfig.PrimaryKeyName, (int)mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName]);
					}
				}
				else {
					dataBag.Add(mEngineConfig.PrimaryKeyName, (string)mBusinessEntity.Fields[mEngineConfig.PrimaryKeyName]);
				}
			}
		}

		public string ReadMemoField(int idMemo) {
			return EngineUtility.ReadMemoField(idMemo);
		}

		public int UpdateMemoField(object pkValue, int idMemo, string memoValue) {
			return EngineUtility.UpdateMemoField(mEngineConfig.TableName, mEngineConfig.PrimaryKeyName, pkValue, idMemo,
				memoValue);
		}

		/// <summary>
		/// Copies the master key into the foreign key field of every typed slave first, then of
		/// every auto slave.
		/// </summary>
		protected void PropagatePrimaryKey() {
			PropagatePrimaryKeyCore();
			PropagateAutoPrimarykeyCore();
		}

		/// <summary>
		/// In auto one-to-many lists only Added and Modified rows receive the key, and unchanged
		/// rows are left as loaded. A non-null auto one-to-one slave always receives it. Each
		/// foreign key name is looked up in SlavesConfig by the slave's name.
		/// </summary>
		private void PropagateAutoPrimarykeyCore() {
			object pkValue = mBusinessEntity.Fields[Config.PrimaryKeyName];
			foreach (KeyValuePair<string, ObservableSlave1N<AutoCardRowEntity>> slaves in mBusinessEntity.AutoSlaves1N) {
				ObservableSlave1N<AutoCardRowEntity> list = slaves.Value;
				string sFieldNameAuto = mEngineConfig.SlavesConfig[slaves.Key].ForeignKey;

				foreach (AutoCardRowEntity rowSlave in list) {
					if (rowSlave.State == EntityState.Modified || rowSlave.State == EntityState.Added) {
						rowSlave.Fields[sFieldNameAuto] = pkValue;
					}
				}
			}

			foreach (KeyValuePair<string, AutoCardSlave11> autoSlave in mBusinessEntity.AutoSlaves11) {
				string sFieldName = mEngineConfig.SlavesConfig[autoSlave.Key].ForeignKey;
				var rowSlave = autoSlave.Value;

				if (rowSlave != null) {
					((IFieldAccessor)rowSlave).Fields[sFieldName] = pkValue;
				}
			}
		}

		/// <summary>
		/// Same rule for typed slaves, reached through reflection. A one-to-one property that is
		/// null or lacks IFieldAccessor makes the assignment throw.
		/// </summary>
		private void PropagatePrimaryKeyCore() {
			string pkName = Config.PrimaryKeyName;
			object pkValue = mBusinessEntity.Fields[pkName];
			foreach (CardEngineSlaveConfig slaveConfig in mEngineConfig.SlavesConfig.Values.Where(a => !a.IsAuto)) {
				PropertyInfo prop = ReflectionHelper.GetProperty(mBusinessEntity.GetType(), slaveConfig.SlaveName);
				string sFieldName = slaveConfig.ForeignKey;

				if (slaveConfig.OneToMany) {
					var slaves = (System.Collections.IList)prop.GetValue(mBusinessEntity, null);
					foreach (IUpdatableEntity rowSlave in slaves) {
						if (rowSlave.State == EntityState.Modified || rowSlave.State == EntityState.Added) {
							((IFieldAccessor)rowSlave).Fields[sFieldName] = pkValue;
						}
					}
				}
				else {
					IFieldAccessor fieldAccessor = prop.GetValue(mBusinessEntity, null) as IFieldAccessor;
					fieldAccessor.Fields[sFieldName] = pkValue;
				}
			}
		}

		/// <summary>
		/// Outside GenerateLinkedEntity this throws. Card engines it builds are flagged as linked,
		/// which limits how far their Delete cascades.
		/// </summary>
		protected override T CreateEngine<T>(string itemName) {
			if (!mAllowCreateEngine) {
				throw new Exception("I motori linkati vanno creati nel metodo GenerateLinkedEntity");
			}

			T engine = EngineFactory.CreateEngine<T>(itemName);

			if (engine is CardEngineBase cardEngine) {
				cardEngine.LinkedEngine = true;
			}

			return engine;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool LogServiceEnabled() {
			return AppConfig.GetParameter(Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant).EnableLogCardService;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool LogIntegrationEnabled() {
			return AppConfig.GetParameter(Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant).EnableIntegrationLog;
		}

		/// <summary>
		/// Adds up to five "label: value" strings to each recent item, taken from the item list's
		/// default view. It stops with no descriptions when there is no list config or default
		/// view. Labels come from the first five Columns entries of ColumnDefinitions, or else from
		/// the first five result column names. One query runs per recent item.
		/// </summary>
		protected override void OnReadRecents(List<RecentItem> recents) {
			int maxDescriptions = 5;

			base.OnReadRecents(recents);

			DataListConfig dataListConfig = AppConfig.GetDataListConfig(mEngineConfig.ItemName);

			if (dataListConfig == null || dataListConfig.DefaultView == null) {
				return;
			}

			DataDB db = DataDBFactory.DBCreate();
			DataTable dataTable = null;
			// One key parameter is built once and reused, with only its Value changed for each
			// recent item.
			DataParameter parameter = new DataParameter(
				"@" + dataListConfig.DefaultView.PrimaryKeyColumn,
				dataListConfig.DefaultView.PrimaryKeyColumn,
				dataListConfig.DefaultView.TableName,
				DataType.String,
				Operator.Equal, null);
			List<string> descriptions = null;

			Dictionary<string, string> colDescriptions = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty(dataListConfig.DefaultView.ColumnDefinitions)) {
				XDocument element = XDocument.Parse(dataListConfig.DefaultView.ColumnDefinitions);
				// Each Columns child must carry Property and Description attributes. A repeated
				// Property value throws from Dictionary.Add.
				foreach (var columnElement in element.Element("Columns").Elements().Take(maxDescriptions)) {
					colDescriptions.Add(columnElement.Attribute("Property").Value, 
						columnElement.Attribute("Description").Value);

				}
			}

			foreach (RecentItem recentItem in recents) {
				parameter.Value = recentItem.PkValue;
				descriptions = new List<string>();
				dataTable = new DataTable();
				// Builds the key filter. With PrimaryKeyColumn "Id", TableName "Items" and an
				// existing where "Active = 1", the query's where becomes "Active = 1 AND Items.Id
				// = @Id".
				string sqlReadFormat = String.Format("{0} = @{0}",
				                                     dataListConfig.DefaultView.PrimaryKeyColumn);
				if(!String.IsNullOrEmpty(dataListConfig.DefaultView.TableName)) {
					sqlReadFormat = String.Format("{0}.{1} = @{1}",
					                              dataListConfig.DefaultView.TableName,
					                              dataListConfig.DefaultView.PrimaryKeyColumn);
				}
				SqlSelectHelper query = new SqlSelectHelper(dataListConfig.DefaultView.Sql);
				query.Where = String.IsNullOrEmpty(query.Where) ? sqlReadFormat : 
					String.Format("{0} AND {1}", query.Where, sqlReadFormat);
				db.ExecuteRead(dataTable, query.ToString(), parameter);

				// Descriptions are filled only when exactly one row comes back. Otherwise the item
				// gets an empty list.
				if (dataTable.Rows.Count == 1) {
					if (colDescriptions.Keys.Count > 0) {
						foreach (var col in colDescriptions) {
							// A configured Property that is not a result column gives a null
							// DataColumn, which makes CreateDescription throw.
							descriptions.Add(CreateDescription(col.Value, dataTable.Rows[0],
							                                   dataTable.Columns[col.Key]));
						}
					}
					else {
						for (int j = 0; j < Math.Min(maxDescriptions, dataTable.Columns.Count); j++) {
							descriptions.Add(CreateDescription(dataTable.Columns[j].ColumnName, 
							                                   dataTable.Rows[0], 
							                                   dataTable.Columns[j]));
						}
					}
				}

				recentItem.Descriptions = descriptions;
			}
		}

		/// <summary>
		/// Formats one value by the column's mapped data type. Dates use the "Data" format,
		/// booleans become the yes or no text item, and integers use "Intero" with separate short,
		/// long and int reads because GetField needs the exact type. Float, double and decimal use
		/// "Numerico", and any other type is shown as text.
		/// </summary>
		private string CreateDescription(string description, DataRow row, DataColumn column) {
			switch (ConvertHelper.ToDataType(column.DataType)) {
				case DataType.Date:
					return string.Format("{0}: {1}", description,
					                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<DateTime>(row, column.ColumnName),
					                                                     UserContext.Current.FormatInfoList["Data"]));
				case DataType.Boolean:
					return string.Format("{0}: {1}", description,
					                     DataTableHelper.GetField<bool>(row, column.ColumnName)
					                         ? new TextItem("Sì").Text
					                         : new TextItem("No").Text);
				case DataType.Int:
					if (column.DataType == typeof(short)) {
						return string.Format("{0}: {1}", description,
						                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<short>(row, column.ColumnName),
						                                                     UserContext.Current.FormatInfoList["Intero"]));
					}

					if (column.DataType == typeof(long)) {
						return string.Format("{0}: {1}", description,
						                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<long>(row, column.ColumnName),
						                                                     UserContext.Current.FormatInfoList["Intero"]));
					}

					return string.Format("{0}: {1}", description,
					                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<int>(row, column.ColumnName),
					                                                     UserContext.Current.FormatInfoList["Intero"]));
				case DataType.Double:
					if (column.DataType == typeof(float)) {
						return string.Format("{0}: {1}", description,
						                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<float>(row, column.ColumnName),
						                                                     UserContext.Current.FormatInfoList["Numerico"]));
					}

					return string.Format("{0}: {1}", description,
					                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<double>(row, column.ColumnName),
					                                                     UserContext.Current.FormatInfoList["Numerico"]));
				case DataType.Decimal:
					return string.Format("{0}: {1}", description,
					                     ConvertHelper.ToFormattedString(DataTableHelper.GetField<decimal>(row, column.ColumnName),
					                                                     UserContext.Current.FormatInfoList["Numerico"]));
				default:
					return string.Format("{0}: {1}", description,
					                     DataTableHelper.GetField<string>(row, column.ColumnName));
			}
		}

		/// <summary>
		/// L'utilizzo di questa funzione acquisisce il lock sul record
		/// utilizzare solo se serve leggere i dati con il lock attivo
		/// </summary>
		public ResultEntity AcquireRecordLock(object pkValue) {
			// A held lock is reported as an error message naming the holder, not as an exception.
			// ExecuteUpdate releases the lock after a successful save of a Modified entity.
			ResultEntity result = new ResultEntity();
			LockRowResult lockRowInfo = EngineUtility.LockRow(mItemName, pkValue.ToString());

			if (!lockRowInfo.LockAcquired) {
				result.MessageList.Add(new MessageItem("Record impegnato dall'operatore {0}", -1, MessageType.Error, lockRowInfo.UserName));
			}

			return result;
		}

		private void UpdateMirrorTableFileForSync() {
			SafeUpdateMirrorTableFileForSync();
		}

		/// <summary>
		/// Runs only outside the configurator, with mirror tables enabled and this database not a
		/// slave. It creates an empty MirrorTableSync/MirrorTableFileWatcher.txt under
		/// ServerFilesPath, or updates its write time if the file exists. Any error is logged and
		/// does not stop the save.
		/// </summary>
		private void SafeUpdateMirrorTableFileForSync() {
			try {
				if (!IsConfigurator() && Config.MirrorTableEngineConfig.ConfigEnabled &&
				    !Config.MirrorTableEngineConfig.IsSlave) {

					var path = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"]);
					SetupHelper.FolderCreate(Path.Combine(path, "MirrorTableSync"));
					var file = Path.Combine(path, "MirrorTableSync", "MirrorTableFileWatcher.txt");
					if (!File.Exists(file)) {
						File.WriteAllText(file, String.Empty);
					}
					else {
						File.SetLastWriteTimeUtc(file, DateTime.Now.ToIt());
					}
				}
			}
			catch (Exception ex) {
				ex.AddInfo("MirrorTable", "MirrorTable");
				AppConfig.SaveServerError(nameof(CardEngineBase), nameof(SafeUpdateMirrorTableFileForSync), ex);
			}
		}

		/// <summary>
		/// Writes one SysMirrorTablesDeletes row per configured slave database source, each with
		/// its own counter ID, the key as text and its type name. Any error is logged and the
		/// delete carries on.
		/// </summary>
		private void SafeInsertRecordToDeleteFromSlave(DataDB db, string pkValue) {
			try {
				if (!IsConfigurator() && Config.MirrorTableEngineConfig.ConfigEnabled &&
				    !Config.MirrorTableEngineConfig.IsSlave) {
					var type = "System.String";
					// Type name chosen from the key flags: a numeric small-int key gives
					// System.Int16, any other numeric key System.Int32, and a text key
					// System.String.
					if (mEngineConfig.IsPrimaryKeyNumeric) {
						if (mEngineConfig.IsPrimaryKeySmallInt) {
							type = "System.Int16";
						}
						else {
							type = "System.Int32";
						}
					}
					
					var records = new List<SysMirrorTablesDeletes>();

					foreach (var dbConfig in Config.MirrorTableEngineConfig.DBSourceSlave) {
						SysMirrorTablesDeletes record = new SysMirrorTablesDeletes() {
							ID = GetNextCounter("SysMirrorTablesDeletes"),
							TableName = mEngineConfig.TableName,
							Pk1 = mEngineConfig.PrimaryKeyName,
							Pk1value = pkValue,
							Pk1type = type,
							Execution = DateTime.Now.ToIt(),
							DBSourceSlave = dbConfig.DBSourceSlave,
							State = EntityState.Added
						};
						records.Add(record);
					}

					db.ExecuteUpdate(records, "select * from SysMirrorTablesDeletes");
				}
			}
			catch (Exception ex) {
				ex.AddInfo("MirrorTable", "MirrorTable");
				AppConfig.SaveServerError(nameof(CardEngineBase), nameof(SafeInsertRecordToDeleteFromSlave), ex);
			}
		}

		/// <summary>
		/// Only for Modified entities outside the configurator, with mirror tables enabled and this
		/// database not a slave. For each row the list reports as deleted, it writes one deletion
		/// record per slave source, with up to three key columns read from the table schema. Errors
		/// are logged and swallowed.
		/// </summary>
		private void SafeCheckDeletedSlave1NForMirrorTables(DataDB db, CardEngineSlaveConfig slaveConfig, System.Collections.IList slaves, string sqlUpdate) {
			try {
				if (mBusinessEntity.EntityState != CardEntityState.Modified) {
					return;
				}

				if (!IsConfigurator()) {
					if (!Config.MirrorTableEngineConfig.ConfigEnabled || Config.MirrorTableEngineConfig.IsSlave) {
						return;
					}

					// The slave table name is matched in lower case. SingleOrDefault throws
					// InvalidOperationException if two sync tables match, and the catch below logs
					// that.
					var dbConfigurations = Config.MirrorTableEngineConfig.DBSourceSlave.Select(x => new
							{ DBSourceSlave = x.DBSourceSlave,
							  SlaveTable = x.SyncSlaveTables.SingleOrDefault(y=>y.SlaveTableName == slaveConfig.TableName.ToLower())})
						.ToList();

					if (dbConfigurations.Count == 0) {
						return;
					}
					
					IListTrackingDelete listTrackingDelete = slaves as IListTrackingDelete;

					if (listTrackingDelete == null) {
						return;
					}

					var deletedItems = listTrackingDelete.GetDeleted();
					if (deletedItems.Count == 0) {
						return;
					}
					
					DataTable dt = new DataTable();
					// The schema is read on a new connection rather than the transactional one,
					// only to learn the table's primary key columns.
					DataDBFactory
						.DBCreate()
						.FillSchema(dt, sqlUpdate);

					foreach (var deleted in deletedItems) {
						var fieldAccessor = (IFieldAccessor) deleted;

						// Key slots beyond the table's key count are left null. For a two-column
						// key the Pk3 fields stay null.
						GetMirrorTablePkInfo(fieldAccessor, dt.PrimaryKey, 0, out string pk1Name, out string pk1Value,
							out string pk1Type);
						GetMirrorTablePkInfo(fieldAccessor, dt.PrimaryKey, 1, out string pk2Name, out string pk2Value,
							out string pk2Type);
						GetMirrorTablePkInfo(fieldAccessor, dt.PrimaryKey, 2, out string pk3Name, out string pk3Value,
							out string pk3Type);

						List<SysMirrorTablesDeletes> records = new List<SysMirrorTablesDeletes>();
						foreach (var dbConfig in dbConfigurations) {
							SysMirrorTablesDeletes record = new SysMirrorTablesDeletes() {
								ID = GetNextCounter("SysMirrorTablesDeletes"),
								TableName = slaveConfig.TableName,
								Pk1 = pk1Name,
								Pk1value = pk1Value,
								Pk1type = pk1Type,
								Pk2 = pk2Name,
								Pk2value = pk2Value,
								Pk2type = pk2Type,
								Pk3 = pk3Name,
								Pk3value = pk3Value,
								Pk3type = pk3Type,
								Execution = DateTime.Now.ToIt(),
								DBSourceSlave = dbConfig.DBSourceSlave,
								State = EntityState.Added
							};
							records.Add(record);
						}

						db.ExecuteUpdate(records, "select * from SysMirrorTablesDeletes");
					}
				}
			}
			catch (Exception ex) {
				ex.AddInfo("MirrorTable", "MirrorTable");
				AppConfig.SaveServerError(nameof(CardEngineBase), nameof(SafeCheckDeletedSlave1NForMirrorTables), ex);
			}
		}

		/// <summary>
		/// Returns the column name, the row's value as text and the column's CLR type full name, or
		/// three nulls when index is past the key columns.
		/// </summary>
		private void GetMirrorTablePkInfo(IFieldAccessor fieldAccessor, DataColumn[] pkColumns, int index, out string name, out string value, out string type) {
			if (pkColumns.Length <= index) {
				name = null;
				value = null;
				type = null;
				return;
			}

			var pkColumn = pkColumns[index];
			name = pkColumn.ColumnName;
			value = Convert.ToString(fieldAccessor.Fields[name]);
			type = pkColumn.DataType.FullName;
		}

		/// <summary>
		/// Runs the allow-action procedure again on every configured slave database source. Each
		/// source's connection info is read through the AppConfig connection string. A failure
		/// there is logged and never blocks the action.
		/// </summary>
		private void SafeCheckAllowActionMirrorTables(CardEntityState entityState, object pkValue, MessageList messageList, DataDB db, DateTime entityLastUpdate) {
			try {
				if (!IsConfigurator() && Config.MirrorTableEngineConfig.ConfigEnabled &&
				    !Config.MirrorTableEngineConfig.IsSlave) {
					DataDB dbApp = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
					foreach (var dbConfig in Config.MirrorTableEngineConfig.DBSourceSlave) {
						var syncDB = DataDBFactory.DBCreate(GetDBSourceInfo(Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant, dbConfig.DBSourceSlave, dbApp));
						CheckAllowActionMirrorTables(syncDB, entityState, pkValue, messageList, entityLastUpdate);
					}
				}
			}
			catch (Exception ex) {
				ex.AddInfo("MirrorTable", "MirrorTable");
				AppConfig.SaveServerError(nameof(CardEngineBase), nameof(SafeCheckAllowActionMirrorTables), ex);
			}
		}

		/// <summary>
		/// Same procedure call and message handling as CheckAllowAction, but against the given
		/// database, with no freshness check and no hook.
		/// </summary>
		private void CheckAllowActionMirrorTables(DataDB db, CardEntityState entityState, object pkValue, MessageList messageList, DateTime entityLastUpdate) {
			DataParameters parameters = new DataParameters();
			if (pkValue != null && pkValue.GetType() == Type.GetType("System.Int32")) {
				parameters.Add(new DataParameter("@pk", DataType.Int, Convert.ToInt32(pkValue)));
			}
			else {
				parameters.Add(new DataParameter("@pk", DataType.String, Convert.ToString(pkValue)));
			}

			var uc = UserContext.Current;
			parameters.Add(new DataParameter("@Action", DataType.Int, entityState));
			parameters.Add(new DataParameter("@MessageType", DataType.Int, 0, StoredProcedureDirection.InputOutput));
			parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0, StoredProcedureDirection.InputOutput));
			parameters.Add(new DataParameter("@DataApp", DataType.Date, uc.DataApplicazione));

			DataTable rowMessages = new DataTable();
			db.ExecuteStoredProc(rowMessages, mEngineConfig.SPAllowAction, parameters);

			var id = Convert.ToInt32(parameters["IdMessage"].Value);
			if (id > 0) {
				var messageType = Convert.ToInt32(parameters["MessageType"].Value);
				messageList.Add(EngineUtility.CreateDynamicMessage(id, messageType));
			}

			foreach (DataRow dataRow in rowMessages.Rows) {
				var type = DataTableHelper.GetField<short>(dataRow, "Messagetype");
				var result = DataTableHelper.GetField<int>(dataRow, "IdMessage");
				var stringParameters = EngineUtility.CreateStringParamValue(dataRow);
				messageList.Add(EngineUtility.CreateDynamicMessage(result, type, stringParameters));
			}
		}
		
		/// <summary>
		/// A missing flag counts as false. A stored value that is not a bool throws
		/// InvalidCastException.
		/// </summary>
		internal bool IsConfigurator() {
			var param = UserContext.Current.GetData("IsConfigurator");
			if (param == null) {
				return false;
			}
			return (bool)param;
		}
		
		/// <summary>
		/// Reads the DBSources row for the given source name and tenant as a DatabaseInfo.
		/// </summary>
		public DatabaseInfo GetDBSourceInfo(int idTenant, string dbSource, DataDB db) {
			DataParameters sqlParams = new DataParameters() {
				new DataParameter("DBSource", DataType.String, dbSource),
				new DataParameter("IDTenant", DataType.Int, idTenant)
			};

			return db.ExecuteRead<DatabaseInfo>("select * from DBSources where DBSource = @DBSource and IDTenant = @IDTenant", sqlParams);
		}
	}
}
