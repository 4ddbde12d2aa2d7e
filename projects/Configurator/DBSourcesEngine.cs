/*
 * Reads, validates and saves a tenant's database source (DBSources row) together with its modules,
 * user links, mail settings and mirror-table links. The three Read overloads each load or build a
 * DBSourcesEntity and fill it through shared helpers, including license checks, module lists,
 * available users, mail settings and mirror info. On save, the framework's CheckUpdate step
 * validates the connection, the license count and mirror conflicts. PrepareUpdate picks the SMTP
 * authentication mode, and Update may create or drop the physical database, clear caches, write
 * the DBSources row and then rewrite each child table. Most helpers read the current tenant from
 * UserContextCore.Current.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.License;
using System.IO;

namespace Configurator
{
	/// <summary>
	/// Card engine for one DBSources record; the record being edited lives in the base class's
	/// mBusinessEntity and is exposed typed through Entity.
	/// </summary>
	public class DBSourcesEngine : CardEngineBase
	{
		/// <summary>
		/// Name of the DBSources row that both license counts (CountUserDataBase and
		/// CheckNumberOfDB) leave out of the total.
		/// </summary>
		private const string NOMEDBDEMO = "ZalnoLio";

		/// <summary>
		/// Kept so that, after a private-cloud delete, the cache entry under this name can be
		/// removed on a worker thread.
		/// </summary>
		readonly string mItemName;

		private DBSourcesEngine(string itemName)
			: base(itemName)
		{
			mItemName = itemName;
		}

		public DBSourcesEntity Entity
		{
			// Yields null if the base entity is not a DBSourcesEntity, so every member below that
			// uses Entity assumes the cast succeeds.
			get { return mBusinessEntity as DBSourcesEntity; }
		}

		/// <summary>
		/// Builds a new, unsaved DBSources entity with defaults. Setting State to Added before
		/// ReadEmailSettings is needed because that helper builds fresh mail settings, instead of
		/// querying them, only when State is Added.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			var entity = base.Read() as DBSourcesEntity;
			entity.DMSMaxFileSize = 10;
			entity.DMSMaxFileSizeDefault = 10;
			entity.State = EntityState.Added;
			FunctionalityManagement(entity);
			entity.DeleteDB = true;

			// The new source starts from the server and user of the tenant's configured database;
			// the password is not copied.
			DatabaseInfo dbInfo = AppConfig.GetDBSource(string.Empty, UserContextCore.Current.IdTenant);
			entity.Server = dbInfo.Server;
			entity.User = dbInfo.User;
			entity.IDTenant = UserContextCore.Current.IdTenant;
			entity.AvaiableUsers = ReadAvaiableUsers();
			entity.CanUpgrade = false;
			// These two license checks run on every read, so the UI knows in advance whether
			// saving or deleting will be refused.
			SetCanDeleteDBSource(entity);
			CheckDBNumber(entity);
			ReadEmailSettings(entity);

			// A missing or unparsable CloudPremise app setting leaves the flag false, because
			// TryParse writes false on failure.
			bool cloudPremise = false;
			if (ConfigurationManager.AppSettings["CloudPremise"] != null)
			{
				bool.TryParse(ConfigurationManager.AppSettings["CloudPremise"], out cloudPremise);
			}
			entity.CloudPremise = cloudPremise;
			entity.OnlineDayInterval = 365;
			// Assegna come nome del db Da utilizzare parte che già viene assegnato dalle customize fatte dal configuratore
			// il plus è quello di inserire l'indice relativo al database che sto gestendo per tenere di conto di eventuali db multipli
			if(UserContextCore.Current != null && UserContextCore.Current.IsPrivateCloud == true)
            {
				// Counts the tenant's sources other than NOMEDBDEMO and appends the next index,
				// for example tenant 7 with 2 sources gives "7_DB3".
				int countDatabase = this.CountUserDataBase();
                entity.Database = string.Format("{0}_DB{1}", entity.IDTenant, (1 + countDatabase).ToString());
            }

			GetMirrorTables(entity);
			SafeGetMirrorTablesInfo(entity);

			return entity;
		}

		/// <summary>
		/// Loads an existing DBSources row, turns the stored password back into clear text for
		/// editing and adds version, license, module, user, mail and mirror data. Update
		/// re-encrypts the password before writing.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			var entity = base.Read(pkValue, onlyBrowsing) as DBSourcesEntity;
			entity.Password = Base64Helper.Decrypt(entity.Password);
			entity.DMSMaxFileSizeDefault = 10;
			FunctionalityManagement(entity);
			ReadDatabaseInfos();
			entity.AvaiableUsers = ReadAvaiableUsers();

			// Tenant 1 is treated as the single-tenant case; any other tenant id sets
			// IsMultiTenant, which is passed to the parameter lookup.
			bool IsMultiTenant = false;
			if (UserContextCore.Current.IdTenant != 1)
				IsMultiTenant = true;

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, IsMultiTenant));

			var paramEDI = this.AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
			// Compares the configured template source with the engine's current entity, ignoring
			// case and surrounding spaces, to mark this source as the template one.
			if (!string.IsNullOrWhiteSpace(paramEDI.TemplateDBSource) && paramEDI.TemplateDBSource.ToLower().Trim() == (Entity as DBSourcesEntity).DBSource.ToLower().Trim())
				(Entity as DBSourcesEntity).IsTemplateDBSource = true;

			SetCanDeleteDBSource(entity);
			CheckDBNumber(entity);

			bool cloudPremise = false;
			if (ConfigurationManager.AppSettings["CloudPremise"] != null)
			{
				bool.TryParse(ConfigurationManager.AppSettings["CloudPremise"], out cloudPremise);
			}
			entity.CloudPremise = cloudPremise;
			ReadEmailSettings(entity);
			GetMirrorTables(entity);
			SafeGetMirrorTablesInfo(entity);
			return entity;
		}

		/// <summary>
		/// Same enrichment as the key-based Read, but starting from a template; unlike the other
		/// two reads, it calls neither ReadDatabaseInfos nor SafeGetMirrorTablesInfo.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			var entity = base.ReadFromTemplate(templateName) as DBSourcesEntity;
			entity.Password = Base64Helper.Decrypt(entity.Password);
			entity.DMSMaxFileSizeDefault = 10;
			FunctionalityManagement(entity);
			entity.AvaiableUsers = ReadAvaiableUsers();

			bool IsMultiTenant = false;
			if (UserContextCore.Current.IdTenant != 1)
				IsMultiTenant = true;

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, IsMultiTenant));

			var paramEDI = this.AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
			if (!string.IsNullOrWhiteSpace(paramEDI.TemplateDBSource) && paramEDI.TemplateDBSource.ToLower().Trim() == (Entity as DBSourcesEntity).DBSource.ToLower().Trim())
				(Entity as DBSourcesEntity).IsTemplateDBSource = true;

			SetCanDeleteDBSource(entity);
			CheckDBNumber(entity);

			bool cloudPremise = false;
			if (ConfigurationManager.AppSettings["CloudPremise"] != null)
			{
				bool.TryParse(ConfigurationManager.AppSettings["CloudPremise"], out cloudPremise);
			}
			entity.CloudPremise = cloudPremise;
			ReadEmailSettings(entity);
			GetMirrorTables(entity);
			return entity;
		}

		/// <summary>
		/// Verifico il numero di DB creabili in base alla Licenza
		/// Questa routine serve per avvisare l'amministratore che non potrà salvare il record con la creazione di un nuovo DB !
		/// </summary>
		/// <param name="entity"></param>
		private void CheckDBNumber(DBSourcesEntity entity)
		{
			// Sets DBLimitReached once the count of the tenant's sources, not counting NOMEDBDEMO,
			// equals or exceeds the license, e.g. license 5 and 5 sources gives true.
			entity.DBLimitReached = false;
			int totalDBSources_1 = CountUserDataBase();
			LicenseEntry license = LicenseReader.GetLicenseEntry();
			if(license.NumberOfDB <= totalDBSources_1)
            {
				entity.DBLimitReached = true;
			}
		}

		/// <summary>
		/// Restituisco il numero di database utilizzato dall'utente
		/// </summary>
		/// <returns></returns>
		private int CountUserDataBase()
        {
			// Builds the count query by formatting the constant name and the tenant id into the
			// SQL text, with no parameters; CheckNumberOfDB runs the same count with parameters.
			DataDB db = DataDBFactory.DBCreate();
			string cmdText = string.Format("select count(*) from DBSources where DBSource <> '{0}' AND IDTenant = {1}", 
				NOMEDBDEMO, 
				UserContextCore.Current.IdTenant);
			int totalDBSources_1 = db.ExecuteScalar<int>(cmdText, (DataParameters)null);
			return totalDBSources_1;
		}

		private void SetCanDeleteDBSource(DBSourcesEntity entity)
		{
			// Tenant 1 can always delete. For other tenants, CanDelete is true only when the
			// TenantDatabases count is above the license number, e.g. license 3 with 4 entries
			// gives true and with 3 entries gives false.
			entity.CanDelete = true;
			if (UserContextCore.Current.IdTenant != 1)
			{
				TenantDatabaseEDI tenantDBSourcesEDI = this.AlbeTor.GetEntityDataInfo<TenantDatabaseEDI>("TenantDatabases", new DataParameters());
				LicenseEntry license = LicenseReader.GetLicenseEntry();
				entity.CanDelete = license.NumberOfDB < tenantDBSourcesEDI.Count;
			}
		}

		/// <summary>
		/// Chooses the SMTP authentication mode before saving: a client id means OAuth2 with the
		/// Microsoft Entra ID provider; otherwise a user plus a non-empty password means Basic;
		/// otherwise Auto with no provider.
		/// </summary>
		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();

			if (Entity.EmailSettings != null)
			{
				var authType = SmtpAuthenticationType.Auto;
				var provider = OAuth2Provider.None;
				if (!string.IsNullOrWhiteSpace(Entity.EmailSettings.OAuth2ClientId))
				{
					authType = SmtpAuthenticationType.OAuth2;
					provider = OAuth2Provider.MicrosoftEntraID;
				}
				else if (!string.IsNullOrWhiteSpace(Entity.EmailSettings.SmtpUser) && !string.IsNullOrEmpty(Entity.EmailSettings.SmtpPassword))
				{
					authType = SmtpAuthenticationType.Basic;
				}

				Entity.EmailSettings.SmtpAuthenticationType = authType;
				Entity.EmailSettings.OAuth2Provider = provider;
			}
		}

		/// <summary>
		/// Saves the record. In Added state it may create the physical database, and in Deleted
		/// state it may drop it. It then clears caches, writes the DBSources row and rewrites the
		/// dependent tables. The password is encrypted first, so every call below that receives
		/// Entity.Password gets the stored form.
		/// </summary>
		protected override void Update(DataDB db)
		{
			Entity.Password = Base64Helper.Encrypt(Entity.Password);
			Entity.IDTenant = UserContextCore.Current.IdTenant;

			switch (Entity.EntityState)
			{
				case CardEntityState.Added:
					// If the database already exists on the server, no creation happens and the
					// existing database is simply linked to the new source.
					var connectionTestResult = AlbeTorConfigurator.GetTestConnectionResult(
						this.AlbeTor,
						Entity.Database,
						Entity.Server,
						Entity.User,
						Entity.Password
					);
					// Creo il DataBase
					if (!connectionTestResult.DataBaseAvailable)
					{
						// The creation log is collected so that, on failure, its full text becomes
						// the message of the rethrown exception, with the original kept as the
						// inner exception.
						StringLog trackLog = new StringLog();
						try
						{
							var options = new CreateOptions
							{
								Log = trackLog,
								CommandTimeout = 6000,
								ConnectionTimeout = 6000
							};
							// For SQL Azure servers, the database goes into an elastic pool named
							// after the first label of the host, e.g. "srv.database.windows.net"
							// gives "srvpool", with six connection-test retries ten apart.
							if (DBHelper.IsSqlAzureDB(Entity.Server))
							{
								options.ElasticPoolName = GetElasticPoolName(Entity.Server);
								options.DatabaseEdition = DatabaseEdition.AzureElasticPool;
								options.ConnectionTestRetryNumber = 6;
								options.ConnectionTestRetryDelay = 10;
							}
							// Restores the new database from AppDBNew.zip in the folder named by
							// the BackupNetworkPath app setting.
							DatabaseUpdaterFacade.Create(
								Entity.Server,
								Entity.User,
								Entity.Password,
								Entity.Database,
								Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBNew.zip"),
								options
							);

							if (!Entity.SkipUpdateToLatestFix)
							{
								UpdateDatabaseWithFix();
							}
						}
						catch (Exception e)
						{
							throw new Exception(trackLog.GetAll(), e);
						}
					}

					break;
				case CardEntityState.Deleted:
					// Cancello il DataBase
					if (Entity.DeleteDB)
					{
						// The drop runs only if the database is reachable with the stored
						// credentials; otherwise only the record is removed.
						var connectionTestResultDel = AlbeTorConfigurator.GetTestConnectionResult(
							this.AlbeTor,
							Entity.Database,
							Entity.Server,
							Entity.User,
							Entity.Password
						);

						if (connectionTestResultDel.DataBaseAvailable)
						{
							DataDB dbMaster = DataDBFactory.DBCreate(DataDBType.SqlServer, Entity.Server, "master", Entity.User, Entity.Password);
							// The database is switched to single-user mode through a connection to
							// master before the DROP, and its name is bracket-quoted by
							// QuoteIdentifier.
							DatabaseHelper.SetSingleUser(dbMaster, Entity.Database);
							dbMaster.ExecuteCommand(string.Format("DROP DATABASE {0}", QuoteIdentifier(Entity.Database)));
						}
					}

					// Cancello la mail relativa al DB con i nuovi settings. Mi serve per evitare la violazione del vincolo di primary key su IDTenant-DBSource-EmailType

					Entity.PecEmailSettings.State = EntityState.Deleted;
					Entity.EmailSettings.State = EntityState.Deleted;

					break;
			}

			// Caches are cleared before the row is written, for every state, so configuration and
			// EDI data for this tenant and source get reloaded.
			CacheManager.Clear();
			EDIProviderCacheStorage.Instance.Clear(Entity.IDTenant, Entity.DBSource);
			AppConfig.ClearConfigCache();

			// A layout equal to the default is stored as null; ReadEmailSettings puts the default
			// back on the next read.
			ResetEmailTemplateIfDefault();

			if (UserContextCore.Current.IsPrivateCloud && Entity.EntityState == CardEntityState.Deleted)
			{
				// Non faccio il salvataggio se sto cancellando il DBSource. Lo faccio in seguito evitando di ciclare su un hang event
				ThreadPoolHelper.QueueUserWorkItem(() => EDIProviderCacheStorage.Instance.Remove(mItemName));

				Entity.State = EntityState.Deleted;
				// In private cloud, a delete writes the row directly with ExecuteUpdate instead of
				// going through base.Update.
				db.ExecuteUpdate(Entity, "select * from DBSources");
			}
			else
			{
				base.Update(db);
			}

			// Child tables are processed after the main row; each helper checks the entity state
			// itself, and most of them skip deletes.
			UpdateDMS();
			UpdateFunctionality(db);
			UpdateAvaiableUsers(db);

			UpdateEmailSettings(db);
			UpdateMirrorTables(db);
		}

		private string GetElasticPoolName(string server)
		{
			// Takes the text before the first dot and appends "pool"; a name without dots is used
			// whole.
			return server.Split('.')[0] + "pool";
		}

		private static string QuoteIdentifier(string name)
		{
			// Wraps the name in brackets and doubles any closing bracket, so "a]b" becomes
			// "[a]]b]"; null yields "[]".
			return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
		}

		private void UpdateDMS()
		{
			// The DMS database is named after the main one, e.g. "7_DB3" gives "7_DB3_DMS".
			string dmsDBName = Entity.Database + "_DMS";
			switch (Entity.EntityState)
			{
				case CardEntityState.Added:
				case CardEntityState.Modified:
					// Only the ApplicationDB DMS type needs a separate database. Tenant 1 creates
					// it when missing, while any other tenant gets an exception, which aborts the
					// save.
					if (Entity.DMSType == DMSType.ApplicationDB)
					{
						if (UserContextCore.Current.IdTenant == 1)
						{
							var dmsConnectionTest = AlbeTorConfigurator.GetTestConnectionResult(
								this.AlbeTor,
								dmsDBName,
								Entity.Server,
								Entity.User,
								Entity.Password
							);
							if (!dmsConnectionTest.DataBaseAvailable)
							{
								CreateDMSDatabase(DataDBType.SqlServer, Entity.Server, dmsDBName, Entity.User, Entity.Password);
							}
						}
						else
						{
							throw new Exception("DMS: base di dati esterna non consentita in ambiente multi-tenant");
						}
					}
					break;
			}
		}



		/// <summary>
		/// Adds fix messages and, for a newly added source, the database and application releases
		/// plus whether an update is needed, so the client can offer one.
		/// </summary>
		protected override void UpdateDataBag(DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);
			if (Entity.FixMessages != null)
			{
				dataBag.Add("FixMessages", Entity.FixMessages.ToList());
			}
			if (this.mBusinessEntity.EntityState == CardEntityState.Added)
			{
				// Opens the new database with Entity.Password, which Update has already encrypted
				// during the save.
				DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, Entity.Server, Entity.Database, Entity.User, Entity.Password);
				var versionEnum = VersionHelper.CheckVersions(VersionHelper.ReadApplicationRelease(), VersionHelper.ReadDBReleaseDatabase(db), false);
				// Any comparison result other than VersionEnum.Nothing counts as needing an
				// update; UpdateType carries the enum's integer value.
				bool needToUpdate = versionEnum != VersionEnum.Nothing;
				dataBag.Add("Release", VersionHelper.ReadDBReleaseDatabase(db));
				dataBag.Add("ApplicationRelease", VersionHelper.ReadApplicationRelease());
				dataBag.Add("NeedUpdate", needToUpdate);
				dataBag.Add("UpdateType", (int)versionEnum);
			}
		}

		/// <summary>
		/// Validates before saving by adding error messages instead of throwing. A reachable server
		/// with no database produces no error here, since Update will create it.
		/// </summary>
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Encrypted into a local copy so the connection test gets the stored form, while
			// Entity.Password stays in clear text until Update runs.
			string pass = Base64Helper.Encrypt(Entity.Password);

			var connectionTestResult = AlbeTorConfigurator.GetTestConnectionResult(
				this.AlbeTor,
				Entity.Database,
				Entity.Server,
				Entity.User,
				pass
			);

			if (!connectionTestResult.Success)
			{
				messageList.Add(new MessageItem("Connessione fallita. Verificare i dati di collegamento !", -1, MessageType.Error));
			}
			else if (connectionTestResult.DataBaseAvailable)
			{
				// Definisco di chiamare il metodo di controllo versioni anche se il DB è presente
				DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, Entity.Server, Entity.Database, Entity.User, pass);

				// An existing database must meet the minimum server version and must contain the
				// sysrelease table to be accepted as an application database.
				if (DatabaseHelper.IsMinimumVersion(db))
				{
					// Verifica esistenza tabella per capire se è un DB dell'applicazione
					var resultRelease = db.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'sysrelease') select cast(1 as bit) else select cast(0 as bit)", (DataParameters)null);
					if (!resultRelease)
					{
						messageList.Add(new MessageItem("Il database {0} non è un database Onda iQ Vision !", -1, MessageType.Error, Entity.Database));
					}
				}
				else
				{
					messageList.Add(new MessageItem("La versione del database sul server {0} non è compatibile con versione minima indicata nei requisiti di sistema di Onda iQ Vision", -1, MessageType.Error, Entity.Server));
				}
			}

			var license = LicenseReader.GetLicenseEntry();

			// Fails only when the count is above the license, e.g. license 5 with 6 sources fails
			// and with 5 passes; CheckDBNumber already warns at 5.
			if (!CheckNumberOfDB(license))
			{
				messageList.Add(new MessageItem("Non è possibile salvare in quanto si supera il numero dei database indicati nella licenza", -1, MessageType.Error));
			}

			//controlli su db mirror table
			CheckUpdateMirrorTables(messageList);
		}

		/// <summary>
		/// Rejects any slave just added or modified that another master already uses. Existing rows
		/// whose master equals this source, ignoring case, are not errors, so re-saving the same
		/// links passes.
		/// </summary>
		private void CheckUpdateMirrorTables(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			// Only the DBSourceSlave values are taken; with no pending rows, no query runs.
			var slaves = Entity.AreaMirrorTables.Where(x => x.State == EntityState.Added || x.State == EntityState.Modified).Select(x => x.DBSourceSlave).ToArray();
			if (slaves.Count() > 0)
			{
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("pDBSourceSlave", "DBSourceSlave", "DBSourceMirrorTables", DataType.String, Operator.In, slaves));
				var command = "select * from [dbo].[DBSourceMirrorTables] where " + DataParametersConverter.ToDbWhereStatement(parameters);
				var lists = db.ExecuteRead<List<MirrorTables>>(command, parameters);
				var errors = lists.Where(x => !string.Equals(x.DBSourceMaster, Entity.DBSource, StringComparison.OrdinalIgnoreCase));
				foreach (var item in errors)
					messageList.Add(new MessageItem("Il database slave {0} è già stato usato nel database master {1}", -1, MessageType.Error, item.DBSourceSlave, item.DBSourceMaster));
			}
		}

		private void UpdateDatabaseWithFix()
		{
			StringLog trackLog = new StringLog();
			var dataLayer = base.CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
			var sqlRelease = new DBSourceInfoResult()
			{
				Database = Entity.Database,
				Server = Entity.Server,
				User = Entity.User,
				Password = Base64Helper.Decrypt(Entity.Password)
			};
			try
			{
				var result = dataLayer.ApplySqlFix(sqlRelease);
				if (result.HasMessages && result.MessageList.HasErrors == true)
				{
					MessageList messageList = new MessageList();
					messageList.Add(new MessageItem("Il database è stato generato ed associato al DBSource {0} ma l'applicazione delle fix è fallita, aggiornare il DBSource manualmente", -1, MessageType.Error, Entity.DBSource));
					messageList.Add(result.MessageList);
					Entity.FixMessages = messageList.ToList();
					return;
				}
			}
			catch (Exception e)
			{
				throw new Exception("Fix", e);
			}

			try
			{
				var result = dataLayer.ApplyExtensionSql(sqlRelease);
				if (result.HasMessages && result.MessageList.HasErrors == true)
				{
					MessageList messageList = new MessageList();
					messageList.Add(new MessageItem("Il database è stato generato ed associato al DBSource {0} ma l'applicazione delle extensions SQL è fallita, aggiornare il DBSource manualmente", -1, MessageType.Error, Entity.DBSource));
					messageList.Add(result.MessageList);
					Entity.FixMessages = messageList.ToList();
				}
			}
			catch (Exception e)
			{
				throw new Exception("Extensions SQL", e);
			}
		}

		/// <summary>
		/// Creates the empty database through master, then connects to it to add the DMS table.
		/// </summary>
		private void CreateDMSDatabase(DataDBType dataDBType, string server, string database, string user, string password)
		{
			DataDB db = DataDBFactory.DBCreate(dataDBType, server, "master", user, password);
			var createDatabase = string.Format("CREATE DATABASE {0}", QuoteIdentifier(database));
			db.ExecuteCommand(createDatabase);
			CreateDMSDatabase(DataDBFactory.DBCreate(dataDBType, server, database, user, password));
		}

		/// <summary>
		/// Creates the DMSContenutoFile table only when the connection test succeeds, the database
		/// is available and the table is missing, so running it twice is harmless.
		/// </summary>
		private void CreateDMSDatabase(DataDB db)
		{
			var tuple = AlbeTorConfigurator.GetTestConnectionResult(
				this.AlbeTor,
				db.ConnectionString
			);
			if (tuple.Success && tuple.DataBaseAvailable)
			{

				var checkDBFunc = "IF EXISTS(SELECT 1 FROM [INFORMATION_SCHEMA].[TABLES] WHERE [TABLE_NAME] = 'DMSContenutoFile') SELECT cast(1 as bit) ELSE SELECT cast(0 as bit)";
				var checkTable = db.ExecuteScalar<bool>(checkDBFunc, (DataParameters)null);
				if(checkTable == false)
                {
					db.ExecuteCommand(DMSEngineCore.CREATE_DMSCONTENUTOFILE);
				}
			}
		}

		/// <summary>
		/// Rewrites the tenant's DBSourcesFunctionality rows for this source: it deletes them all
		/// and inserts every module and functionality as Added, whatever their previous state.
		/// Nothing happens on delete.
		/// </summary>
		private void UpdateFunctionality(DataDB db)
		{
			if (Entity.EntityState != CardEntityState.Deleted)
			{
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("DBSource", DataType.String, Entity.DBSource));
				parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
				db.ExecuteCommand("delete from DBSourcesFunctionality where DBSource = @DBSource and IDTenant = @IDTenant", parameters);

				foreach (var module in Entity.AreaModules)
				{
					module.State = EntityState.Added;
					module.DBSource = Entity.DBSource;
					module.IDTenant = Entity.IDTenant;
				}
				// Modules and functionalities are two filtered views of the same table and are
				// written back to it one after the other.
				db.ExecuteUpdate(Entity.AreaModules, "select * from DBSourcesFunctionality");

				foreach (var module in Entity.AreaFunctionalities)
				{
					module.State = EntityState.Added;
					module.DBSource = Entity.DBSource;
					module.IDTenant = Entity.IDTenant;
				}
				db.ExecuteUpdate(Entity.AreaFunctionalities, "select * from DBSourcesFunctionality");
			}
		}

		/// <summary>
		/// Deletes every user link for this source in all states; only rows marked Selected are
		/// inserted again, and only when the source is not being deleted.
		/// </summary>
		private void UpdateAvaiableUsers(DataDB db)
		{
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("DBSource", DataType.String, Entity.DBSource));
			parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

			var avaiableUsers = Entity.AvaiableUsers.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();

			db.ExecuteCommand("delete from UserDbsources where DBSource = @DBSource and IDTenant = @IDTenant", parameters);

			if (Entity.EntityState != CardEntityState.Deleted)
			{
				avaiableUsers.ForEach(a =>
				{
					a.State = Pellarex.EstroAF.EntityState.Added;
					a.DBSource = Entity.DBSource;
					a.IDTenant = Entity.IDTenant;
				});
				db.ExecuteUpdate(avaiableUsers, "select * from userDbSources");
			}
		}

		/// <summary>
		/// Returns false when the tenant's source count, not counting NOMEDBDEMO, is strictly above
		/// the license number of databases.
		/// </summary>
		private bool CheckNumberOfDB(LicenseEntry license)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@DBSource", DataType.String, NOMEDBDEMO));
			parameters.Add(
				new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant)
			);

			StringBuilder select = new StringBuilder();
			select.Append("select count(*) ");
			select.Append("from DBSources ");
			select.Append(
				"where DBSource <> @DBSource and IDTenant = @IDTenant "
			);

			var totalDBSources_1 = db.ExecuteScalar<int>(select.ToString(), parameters);

			if (license.NumberOfDB < totalDBSources_1)
				return false;
			return true;
		}

		/// <summary>
		/// Fills release and upgrade information for an existing source. Any exception sets Release
		/// to "Non attivo" and leaves the other version fields as far as they were set before the
		/// failure.
		/// </summary>
		private void ReadDatabaseInfos()
		{
			var entity = this.mBusinessEntity as DBSourcesEntity;

			entity.ApplicationRelease = VersionHelper.ReadApplicationRelease();

			try
			{
				var dataLayer = base.CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");

				var resultSqlRelease = dataLayer.GetDBSourceInformation(entity.DBSource);
				entity.Release = dataLayer.GetDBRelease(resultSqlRelease);

				VersionHelper.ReadAppConfigReleaseDatabase(null);

				entity.UpdateType = VersionHelper.CheckVersions(entity.ApplicationRelease, entity.Release, false);
				entity.NeedUpdate = entity.UpdateType != VersionEnum.Nothing ? true : false;
				entity.IsReleaseVersion = VersionHelper.IsRelease(entity.Release);

				entity.CanUpgrade = VersionHelper.CanUpgrade(Entity.Release, Entity.ApplicationRelease);

				// Flags the database when the server's product version is higher than the database
				// compatibility level.
				if (resultSqlRelease.ServerProductVersion > resultSqlRelease.DatabaseCompatibilityLevel)
				{
					entity.HasToBeOptimazed = true;
				}
			}
			catch (Exception)
			{
				entity.Release = "Non attivo";
			}
		}

		/// <summary>
		/// Loads the module list and splits it by Funzionalita into AreaModules (false) and
		/// AreaFunctionalities (true). Module info is synced first, so both branches read the
		/// current MenuModuleInfo.
		/// </summary>
		private void FunctionalityManagement(DBSourcesEntity entity)
		{
			DataParameter parameter = new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant);

			var db = DataDBFactory.DBCreate();

			AppConfig.SyncModuleInfo(true);

			List<DBSourcesModule> listModule;

			// A new source gets every enabled module with its Preset value as Enabled; an existing
			// one first runs FunctionalitySync and then reads its saved rows joined to the module
			// info.
			if (entity.EntityState == CardEntityState.Added)
			{
				listModule = db.ExecuteRead<List<DBSourcesModule>>("select CodModule, Description, Preset as [Enabled] , CodArea, Funzionalita, CodModulelink " +
					"from MenuModuleInfo where IDTenant = @IDTenant and [enabled] = 1 Order by Description ASC ",
					parameter);
			}
			else
			{
				DataParameters paras = new DataParameters();
				paras.Add(new DataParameter("DBSource", DataType.String, entity.DBSource));
				paras.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

				db.ExecuteStoredProc("FunctionalitySync", paras);

				StringBuilder select = new StringBuilder();
				select.Append("select a.IDTenant, a.CodModule, b.Description, a.[Enabled], b.CodArea, a.DBSource, b.Funzionalita, CodModulelink ");
				select.Append("from DBSourcesFunctionality a inner join MenuModuleInfo b on a.IDTenant = b.IDTenant and a.CodModule = b.CodModule ");
				select.Append("where a.DBSource = @DBSource and b.enabled <> 0 and a.IDTenant = @IDTenant and b.IDTenant = @IDTenant Order by b.Description ASC");

				listModule = db.ExecuteRead<List<DBSourcesModule>>
					(select.ToString(), paras);
			}

			entity.AreaModules = new ObservableList<DBSourcesModule>
				(listModule.Where(a => a.Funzionalita == false));
			entity.AreaFunctionalities = new ObservableList<DBSourcesModule>
				(listModule.Where(a => a.Funzionalita == true));
		}

		/// <summary>
		/// Returns every user of the tenant except SuperUser, each flagged as selected when a
		/// UserDBsources link to this source exists.
		/// </summary>
		private List<RowDBSources> ReadAvaiableUsers()
		{
			StringBuilder select = new StringBuilder();
			// The left join leaves ud.DBSource null for unlinked users, so IsSelected becomes 0
			// through isnull, and DBSource falls back to the parameter value.
			select.Append(
				"select d.IDTenant, d.UserName, isnull(ud.DBSource, @DBSource) as DBSource, isnull(CAST(len(ud.DBSource) as bit), 0) as IsSelected ");
			select.Append(
				"from Users d left join UserDBsources ud on (d.UserName = ud.UserName and ud.DBsource = @DBSource and ud.IDTenant = @IDTenant) ");
			select.Append("where d.username <> 'SuperUser' and d.IDTenant = @IDTenant ");

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@DBSource", DataType.String, Entity.DBSource));
			parameters.Add(
				new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant)
			);

			var db = DataDBFactory.DBCreate();

			var avaiableUsers = db
				.ExecuteRead<List<RowDBSources>>(select.ToString(), parameters);

			return avaiableUsers;
		}

		/// <summary>
		/// Fills the normal and PEC mail settings and the email layout. Settings built for a new
		/// source start Unchanged, so UpdateEmailSettings writes them only if their State changes.
		/// For an existing source, a missing row is built as Added so the save inserts it.
		/// </summary>
		private void ReadEmailSettings(DBSourcesEntity entity)
		{
			if (entity.State == EntityState.Added)
			{
				// nuovo DBSource, creo i settings nuovi
				entity.EmailSettings = new DBSourceMailConfig
				{
					IDTenant = entity.IDTenant,
					DBSource = entity.DBSource,
					EmailType = MailType.Normal,
					SmtpTimeout = 100,
					State = EntityState.Unchanged
				};

				entity.PecEmailSettings = new DBSourceMailConfig
				{
					IDTenant = entity.IDTenant,
					DBSource = entity.DBSource,
					EmailType = MailType.Pec,
					SmtpTimeout = 100,
					State = EntityState.Unchanged
				};
			}
			else
			{
				var db = DataDBFactory.DBCreate();
				var config = ReadMailSettingsFromConfig(db, entity, MailType.Normal);
				if (config == null)
				{
					entity.EmailSettings = new DBSourceMailConfig
					{
						IDTenant = entity.IDTenant,
						DBSource = entity.DBSource,
						EmailType = MailType.Normal,
						SmtpTimeout = 100,
						State = EntityState.Added
					};
				}
				else
				{
					entity.EmailSettings = config;
					// Stored secrets are decrypted for editing; UpdateEmailSettingsCore encrypts
					// non-empty ones again on save.
					entity.EmailSettings.SmtpPassword = Base64Helper.Decrypt(entity.EmailSettings.SmtpPassword);
					entity.EmailSettings.OAuth2ClientSecret = Base64Helper.Decrypt(entity.EmailSettings.OAuth2ClientSecret);
					entity.EmailSettings.State = EntityState.Unchanged;
				}

				config = ReadMailSettingsFromConfig(db, entity, MailType.Pec);
				if (config == null)
				{
					entity.PecEmailSettings = new DBSourceMailConfig
					{
						IDTenant = entity.IDTenant,
						DBSource = entity.DBSource,
						EmailType = MailType.Pec,
						SmtpTimeout = 100,
						State = EntityState.Added
					};
				}
				else
				{
					entity.PecEmailSettings = config;
					entity.PecEmailSettings.SmtpPassword = Base64Helper.Decrypt(entity.PecEmailSettings.SmtpPassword);
					entity.PecEmailSettings.OAuth2ClientSecret = Base64Helper.Decrypt(entity.PecEmailSettings.OAuth2ClientSecret);

					entity.PecEmailSettings.State = EntityState.Unchanged;
				}
			}

			// An empty layout is shown as the default layout; ResetEmailTemplateIfDefault turns it
			// back to null on save.
			var defaultLayout = EMailHelper.GetDefaultMailLayout();
			if (string.IsNullOrEmpty(Entity.EmailLayout))
				Entity.EmailLayout = defaultLayout;
			Entity.EmailLayoutNote = new TextItem("Il contenuto della mail sarà posizionato al posto di 'CONTENUTO' che pertanto non può essere rimosso dal layout grafico");
		}

		private void ResetEmailTemplateIfDefault()
		{
			if (EMailHelper.GetDefaultMailLayout() == Entity.EmailLayout)
			{
				Entity.EmailLayout = null;
			}
		}

		/// <summary>
		/// Reads the single settings row for tenant, source and mail type; a null result tells the
		/// caller no row exists.
		/// </summary>
		private static DBSourceMailConfig ReadMailSettingsFromConfig(DataDB db, DBSourcesEntity entity, MailType mailType)
		{
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("IDTenant", DataType.Int, entity.IDTenant));
			parameters.Add(new DataParameter("DBSource", DataType.String, entity.DBSource));
			parameters.Add(new DataParameter("EmailType", DataType.Int, mailType));
			return db.ExecuteRead<DBSourceMailConfig>("SELECT * FROM [DBSourceMailSettings] WHERE [IDTenant] = @IDTenant AND [DBSource] = @DBSource AND [EmailType] = @EmailType", parameters);
		}

		/// <summary>
		/// Writes each settings object only when its State is not Unchanged, which covers Added,
		/// Modified and the Deleted state set by a delete in Update.
		/// </summary>
		private void UpdateEmailSettings(DataDB db)
		{
			if (Entity.EmailSettings.State != EntityState.Unchanged)
				UpdateEmailSettingsCore(db, Entity.EmailSettings);
			if (Entity.PecEmailSettings.State != EntityState.Unchanged)
				UpdateEmailSettingsCore(db, Entity.PecEmailSettings);
		}

		/// <summary>
		/// Deleted settings go straight to ExecuteUpdate; the others are first bound to this
		/// source's tenant and name, and their secrets are encrypted in place.
		/// </summary>
		private void UpdateEmailSettingsCore(DataDB db, DBSourceMailConfig entity)
		{
			if (entity.State != EntityState.Deleted)
			{
				entity.IDTenant = Entity.IDTenant;
				entity.DBSource = Entity.DBSource;
				if (!string.IsNullOrEmpty(entity.SmtpPassword))
					entity.SmtpPassword = Base64Helper.Encrypt(entity.SmtpPassword);
				if (!string.IsNullOrEmpty(entity.OAuth2ClientSecret))
					entity.OAuth2ClientSecret = Base64Helper.Encrypt(entity.OAuth2ClientSecret);

			}
			db.ExecuteUpdate(entity, "SELECT * FROM [DBSourceMailSettings]");
		}

		/// <summary>
		/// Loads the mirror-table rows where this source is the master.
		/// </summary>
		private void GetMirrorTables(DBSourcesEntity entity)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("IDTenant", DataType.Int, entity.IDTenant));
			parameters.Add(new DataParameter("DBSourceMaster", DataType.String, entity.DBSource));
			List<MirrorTables> list = db.ExecuteRead<List<MirrorTables>>("SELECT * FROM [DBSourceMirrorTables] WHERE [IDTenant] = @IDTenant AND [DBSourceMaster] = @DBSourceMaster", parameters);
			entity.AreaMirrorTables = new ObservableList<MirrorTables>(list);
		}

		/// <summary>
		/// Rewrites all mirror rows where this source is master by delete then insert, skipping
		/// both steps when the entity's State is Deleted.
		/// </summary>
		private void UpdateMirrorTables(DataDB db)
		{

			if (Entity.State != EntityState.Deleted)
			{
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("DBSourceMaster", DataType.String, Entity.DBSource));
				parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
				db.ExecuteCommand("delete from DBSourceMirrorTables where IDTenant = @IDTenant and [DBSourceMaster] = @DBSourceMaster", parameters);

				foreach (var module in Entity.AreaMirrorTables)
				{
					module.State = EntityState.Added;
					module.IDTenant = Entity.IDTenant;
					module.DBSourceMaster = Entity.DBSource;
				}
				db.ExecuteUpdate(Entity.AreaMirrorTables, "select * from DBSourceMirrorTables");
			}
		}

		/// <summary>
		/// Marks this source as a mirror slave and records its master when any row lists it as
		/// slave; on any error it resets both values.
		/// </summary>
		private void SafeGetMirrorTablesInfo(DBSourcesEntity entity)
		{
			try
			{
				DataDB db = DataDBFactory.DBCreate();
				var cmdTest = "select top 1 1 from [dbo].[DBSourceMirrorTables] where @IDTenant=IDTenant and @DBSourceSlave = DBSourceSlave";
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
				parameters.Add(new DataParameter("DBSourceSlave", DataType.String, entity.DBSource));
				var slave = db.ExecuteScalar<int?>(cmdTest, parameters);
				if (slave.HasValue)
				{
					// If several rows list this source as slave, the master is taken from the
					// single row that ExecuteRead returns.
					var mirror = db.ExecuteRead<MirrorTables>("select * from DBSourceMirrorTables where IDTenant = @IDTenant and @DBSourceSlave = DBSourceSlave ", parameters);
					entity.IsSlaveDBMirrorTables = true;
					entity.DBMasterMirrorTables = mirror.DBSourceMaster;
				}
			}
			catch (Exception)
			{
				entity.IsSlaveDBMirrorTables = false;
				entity.DBMasterMirrorTables = string.Empty;
			}
		}
	}
}
