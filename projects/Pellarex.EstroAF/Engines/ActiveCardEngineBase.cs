using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.EstroAF.Engines
{
	/// <summary>
	/// Card engine that owns one business entity through its life: Read creates or loads it,
	/// ExecuteCheckEntity validates it, and ExecuteUpdate saves it. Each call replaces or uses
	/// mBusinessEntity, so one instance serves one card at a time.
	/// </summary>
	public class ActiveCardEngineBase : PagedDataSupportBase
	{
		protected AbstractActiveCardEntity mBusinessEntity;

		private ActiveCardConfig mConfig;
		protected ActiveCardEngineBase(String itemName) : base(itemName) { }

		private ActiveCardConfig Config
		{
			get { return mConfig; }
		}

		#region -	Read (for card) -
		public AbstractActiveCardEntity ExecuteRead()
		{
			this.mBusinessEntity = Read();

			return this.mBusinessEntity;
		}

		/// <summary>
		/// Defaults onlyBrowsing to true. The cast throws if the configured entity type is not T.
		/// </summary>
		public T ExecuteRead<T>(Object pkValue) where T : AbstractActiveCardEntity
		{
			return (T)ExecuteRead(pkValue, true);
		}

		public T ExecuteRead<T>(Object pkValue, Boolean onlyBrowsing) where T : AbstractActiveCardEntity
		{
			return (T)ExecuteRead(pkValue, onlyBrowsing);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public AbstractActiveCardEntity ExecuteReadFromEntity(Object pk)
		{
			// Loads the existing record first (this throws ItemNotFoundException if it is
			// missing), then turns it into a new entry that starts from that record's values.
			mBusinessEntity = Read(pk, false);

			mBusinessEntity = ReadFromEntity(mBusinessEntity);

			return this.mBusinessEntity;
		}

		/// <summary>
		/// Crea il business entity vuoto. Sostituisce la initEntity dei codegen precedenti
		/// </summary>
		/// <returns>il business entity creato</returns>
		protected virtual AbstractActiveCardEntity Read()
		{
			this.mBusinessEntity = CreateBusinessEntity();

			return this.mBusinessEntity;
		}

		public AbstractActiveCardEntity ExecuteRead(Object pkValue, Boolean onlyBrowsing)
		{
			this.mBusinessEntity = Read(pkValue, onlyBrowsing);

			return this.mBusinessEntity;
		}

		/// <summary>
		/// Crea il business entity leggendolo dal database. Sostituisce la ReadEntity dei codegen precedenti
		/// </summary>
		/// <returns>il business entity letto</returns>
		protected virtual AbstractActiveCardEntity Read(Object pkValue, Boolean onlyBrowsing)
		{
			DataDB db = DataDBFactory.DBCreate();

			this.mBusinessEntity = CreateBusinessEntity();

			// A false result means no row matched the key.
			if (!db.ExecuteRead(this.mBusinessEntity, this.mConfig.GetSqlRead(pkValue), null))
			{
				throw new ItemNotFoundException(String.Format("Il record richiesto non esiste (valore: {0})", pkValue.ToString()));
			}

			// Only a record that was actually found is marked AsBrowsing. New entities stay
			// InsertNew.
			this.mBusinessEntity.EntityState = CardEntityState.None;

			return this.mBusinessEntity;
		}

		protected virtual AbstractActiveCardEntity ReadFromEntity(AbstractActiveCardEntity entity)
		{
			//	Cosa mi serve qua ? Mi servono i valori default della entity
			mBusinessEntity.EntityState = CardEntityState.Added;

			mBusinessEntity.NoTemplateManagement();

			if (mBusinessEntity.ExistField("Predefinito"))
			{
				mBusinessEntity.Fields["Predefinito"] = false;
			}

			if (mBusinessEntity.ExistField("NoCanc"))
			{
				mBusinessEntity.Fields["NoCanc"] = false;
			}

			if (mBusinessEntity.ExistField("IdMemoNote"))
			{
				mBusinessEntity.Fields["IdMemoNote"] = 0;
			}

			return this.mBusinessEntity;
		}

		private AbstractActiveCardEntity CreateBusinessEntity()
		{
			// The configured type must derive from AbstractActiveCardEntity. Otherwise entity is
			// null here and Init fails.
			AbstractActiveCardEntity entity = TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as AbstractActiveCardEntity;

			entity.Init(Config.ItemName, Config.PrimaryKey);

			if (Config.Extension.Definitions != null)
			{
				((IEntityExtensions)entity).Create(Config.Extension.Definitions);
			}

			// Every created entity starts as InsertNew. Read(pk) overrides this after a successful
			// load.
			entity.EntityState = CardEntityState.Added;

			return entity;
		}

		internal void SetEngineConfig(ActiveCardConfig config)
		{
			this.mConfig = config;
		}

		internal void SetBusinessEntity(AbstractActiveCardEntity businessEntity)
		{
			this.mBusinessEntity = businessEntity;
		}
		#endregion 

		#region -	Update (for card) -
		private void ExecutePrepareUpdate()
		{
			// PrepareUpdate runs first because it may assign the primary key from the counter.
			// Only then are the update user and time stamped.
			PrepareUpdate();

			//	Quando passo da InsertNew a Modify devo cambiare anche UpdateDate e UpdateUser
			UserContext context = UserContext.Current;

			this.mBusinessEntity.SetUpdateUserInfo(context.User, DateTime.Now);
		}

		public MessageList ExecuteCheckEntity()
		{
			return ExecuteCheckEntity(null);
		}

		/// <summary>
		/// Esegue la validazione						(aggiornato il 28/04/2016)
		/// <br />(beginSQLTransaction prima della chiamata e rollback dopo in caso di errore e di nuovo dopo la checkEntity)
		/// <br />Se trova errori ritorna la lista subito !!!!
		/// </summary>
		public MessageList ExecuteCheckEntity(MessageList messageList)
		{
			try
			{
				if (messageList == null)
				{
					messageList = new MessageList();
				}

				((IValidationEntity)mBusinessEntity).IsValidated = false;

				//	Preparo l'entità per l'update, questo vale anche per la cancellazione perché devo comunque inizializzare le info
				//	tipo l'ultimo utente che ha aggiornato e via dicendo
				if (mBusinessEntity.EntityState != CardEntityState.Deleted)
				{
					MessageList tempMessageList = new MessageList();

					if (!mBusinessEntity.CheckIsValid(tempMessageList))
					{
						if (tempMessageList.HasWarnings)
						{
							// CheckIsValid may report errors only. Any warning there is treated as
							// a programming error.
							throw new Exception("Non si possono impostare warning nella CheckIsValid");
						}

						//	Qua ci finisco in caso di errori nella checkIsValid, mettendo solo quella in tempMessageList
						messageList.Add(tempMessageList);

						//	Se ci sono errori non proseguo ulteriormente
						if (messageList.HasErrors)
						{
							return messageList;
						}
					}

					TempTableEngine.Update(this.mBusinessEntity);

					//	Qua eseguo il prepareUpdate dell'entità
					ExecutePrepareUpdate();

					//	Qua eseguo il checkUpdate dell'entità, se ritorna true significa che ci sono degli errori
					ExecuteCheckUpdate(messageList);
				}


				// Errors always block saving. Warnings block it unless WarningOff is set. Example:
				// one warning with WarningOff false gives IsValidated false.
				((IValidationEntity)mBusinessEntity).IsValidated = !messageList.HasErrors && (!messageList.HasWarnings || mBusinessEntity.WarningOff);

				//	Rollback tabelle temporarie
				if (!mBusinessEntity.IsValidated)
				{
					// Undoes temp table rows added by TempTableEngine.Update, so a failed check
					// leaves none behind.
					TempTableEngine.RollbackAddNew(mBusinessEntity);
				}
			}
			catch
			{
				// Any exception also undoes the temp table additions, then rethrows with the
				// original stack.
				TempTableEngine.RollbackAddNew(mBusinessEntity);

				throw;
			}

			return messageList;
		}

		private void ExecuteCheckUpdate(MessageList messageList)
		{
			CheckUpdate(messageList);
		}

		protected virtual void CheckUpdate(MessageList messageList)
		{ }

		/// <summary>
		/// Qua va tutto quello che non riguarda la valorizzazione dei campi fondamentali dell'entità da fare prima di fare la checkEntity, tipo il contatore che non riguarda la 
		/// valorizzazione dei campi dell'entità ma che vengono calcolati prima di chiamare dalla base la checkEntity
		/// </summary>
		protected virtual void PrepareUpdate()
		{
			// A counter key is drawn only for new entries. It is drawn during validation, before
			// any save.
			if (this.mBusinessEntity.EntityState == CardEntityState.Added && this.mConfig.IsCounter == true)
			{
				Int32 counterLocal = GetNextCounter(this.mConfig.TableName);

				if (this.mConfig.IsPrimaryKeySmallInt == true)
				{
					// Convert.ToInt16 throws OverflowException above 32767. The value is boxed as
					// short so UpdateDataBag can unbox it as short.
					this.mBusinessEntity.Fields[this.mConfig.PrimaryKey] = Convert.ToInt16(counterLocal);
				}
				else
				{
					this.mBusinessEntity.Fields[this.mConfig.PrimaryKey] = counterLocal;
				}
			}
		}

		public void ExecuteUpdate(DataDB db)
		{
			// The caller owns the transaction and must call ExecuteCheckEntity successfully before
			// this.
			if (!db.IsTranctionActive)
			{
				throw new Exception("transazione mancante");
			}

			if (!this.mBusinessEntity.IsValidated)
			{
				throw new Exception("Chiamare la checkEntity, Entità non validata");
			}

			this.Update(db);
		}

		protected virtual void Update(DataDB db)
		{
			Object pkValue = this.mBusinessEntity.Fields[this.mConfig.PrimaryKey];

			// An entity in any other state, such as AsBrowsing, falls through to a plain update
			// with its current State.
			switch (this.mBusinessEntity.EntityState)
			{
				case CardEntityState.Added:
					this.mBusinessEntity.State = EntityState.Added;
					break;

				case CardEntityState.Modified:
					// Detail (1-N) data is cleared here because the update below writes it again.
					DeletePreviousData(db, pkValue);//	Cancellazione dei dati del blocco a 1N
					break;

				case CardEntityState.Deleted:
					// Recents and attachments are removed in the same transaction as the record.
					// Delete returns before the update, so nothing is written back.
					this.RemoveRecents(db, this.mConfig.ItemName, pkValue.ToString());
					this.RemoveAttachmentDMS(db, this.mConfig.ItemName, pkValue.ToString());
					this.Delete(db, pkValue);
					return;

				case CardEntityState.Regenerated:
					// Replaces the row under the same key: delete first, then insert as new. Both
					// steps share the caller's transaction, so a failed insert also undoes the
					// delete.
					Delete(db, pkValue);
					this.mBusinessEntity.EntityState = CardEntityState.Added;
					this.mBusinessEntity.State = EntityState.Added;
					break;
			}

			db.ExecuteUpdate(this.mBusinessEntity, this.mConfig.GetSqlUpdate(pkValue));
		}

		protected virtual void Delete(DataDB db, Object pkValue)
		{
			// Detail data is removed before the main row.
			DeletePreviousData(db, pkValue);

			db.ExecuteCommand(this.mConfig.GetSqlDelete(pkValue));
		}

		protected virtual void DeletePreviousData(DataDB db, Object primaryKeyValue)
		{
			/* Lasciamo quest'override vuoto in modo che le versioni del codegen precedenti */
			/* non segnalino errori di compilazione */
		}
		#endregion

		#region	-	Check e Update	-
		/// <summary>
		/// Controlla se l'utente loggato può eseguire l'azione quindi se dentro la sp non ritorna nessun messaggio con messageType a 0 allora può andare in scrittura sulla card
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CheckAllowAction(CardEntityState entityState, Object pkValue, MessageList messageList)
		{
			// With no stored procedure configured, every action is allowed and no message is
			// added.
			if (string.IsNullOrEmpty(mConfig.SPAllowAction))
			{
				return;
			}

			DataParameters parameters = new DataParameters();

			UserContext context = UserContext.Current;

			// The card state is passed as the numeric action code.
			parameters.Add(new DataParameter("@Action", DataType.Int, entityState));
			parameters.Add(new DataParameter("@MessageType", DataType.Int, 0, StoredProcedureDirection.Output));
			parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0, StoredProcedureDirection.Output));
			parameters.Add(new DataParameter("@DataApp", DataType.Date, context.DataApplicazione));

			// in pk deve essere passato un valore monovalore quindi se il tipo del parametro è una stringa lo ritorna come stringa
			if (pkValue != null && pkValue.GetType() == Type.GetType("System.String"))
				parameters.Add(new DataParameter("@pk", DataType.String, pkValue.ToString()));
			else
				parameters.Add(new DataParameter("@pk", DataType.Int, Convert.ToInt32(pkValue)));

			DataDB db = DataDBFactory.DBCreate();

			DataTable data = new DataTable();

			db.ExecuteStoredProc(data, this.mConfig.SPAllowAction, parameters);

			// The output pair carries at most one message. IdMessage 0 means none.
			int idMessage = Convert.ToInt32(parameters["IdMessage"].Value);

			if (idMessage > 0)
			{
				int messageType = Convert.ToInt32(parameters["MessageType"].Value);
				messageList.Add(EngineUtility.CreateDynamicMessage(idMessage, messageType));
			}

			//	Se ho altri messaggi
			foreach (DataRow row in data.Rows)
			{
				Int32 localMessageType = row.GetField<Int16>("Messagetype");
				Int32 localIdMessage = row.GetField<Int32>("IdMessage");

				String[] paramValues = EngineUtility.CreateStringParamValue(row);
				messageList.Add(EngineUtility.CreateDynamicMessage(localIdMessage, localMessageType, paramValues));
			}
		}


		#endregion

		#region	Execute Update with DataBag

		private void ExecuteUpdateDataBag(DataBag dataBag)
		{
			UpdateDataBag(dataBag);
		}

		/// <summary>
		/// Aggiorna il dataBag con i dati della card da salvare (eg. nuovo id)
		/// </summary>
		/// <param name="dataBag"></param>
		protected virtual void UpdateDataBag(DataBag dataBag)
		{
			// Only new entries report their key back, because the caller does not know it yet. The
			// unboxing casts must match the stored type: short for smallint keys, int for other
			// numeric keys.
			if (this.mBusinessEntity.EntityState == CardEntityState.Added)
			{
				if (mConfig.IsPrimaryKeyNumeric == true)
				{
					if (mConfig.IsPrimaryKeySmallInt == true)
					{
						dataBag.Add(Config.PrimaryKey, (short)mBusinessEntity.Fields[Config.PrimaryKey]);
					}
					else
					{
						dataBag.Add(Config.PrimaryKey, (int)mBusinessEntity.Fields[Config.PrimaryKey]);
					}
				}
				else
				{
					dataBag.Add(Config.PrimaryKey, (string)mBusinessEntity.Fields[Config.PrimaryKey]);
				}
			}
		}

		#endregion

		#region -	ExecuteUpdateFullSave
		/// <summary>
		/// Full save: open, begin, update, commit, then fill the data bag. A SQL Server 2627 error
		/// (duplicate primary or unique key) returns a message instead of throwing.
		/// </summary>
		public ResultEntity ExecuteUpdate()
		{
			DataBag dataBag = new DataBag();

			MessageList messageList = new MessageList();

			try
			{
				//	Attenzione che sto aprendo il db in mutualina con altre operazioni che possono aprirlo a loro volta
				//	Conviene aprire e chiudere la connessione il più tardi possibile per non creare problemi (magari controllare il livello di nesting delle transazioni che non succeda)

				DataDB db = DataDBFactory.DBCreate();

				db.Open();

				try
				{
					db.BeginTransaction();
					ExecuteUpdate(db);
					db.CommitTransaction();

					// Filled only after commit, so the new key is reported only for a saved entry.
					ExecuteUpdateDataBag(dataBag);
				}
				catch (SqlException ex)
				{
					if (db.IsTranctionActive)
					{
						db.RollbackTransaction();
					}

					TempTableEngine.RollbackAddNew(mBusinessEntity);

					if (ex.Number == 2627)
					{
						messageList.Add(new MessageItem("Codice già esistente", -1));

						return new ResultEntity(messageList);
					}

					throw new Exception("Operazione non riuscita", ex);
				}
				catch (Exception ex)
				{
					if (db.IsTranctionActive)
					{
						db.RollbackTransaction();
					}

					TempTableEngine.RollbackAddNew(mBusinessEntity);

					throw new Exception("Operazione non riuscita", ex);
				}
				finally
				{
					// Runs on every path, including the duplicate-key return.
					db.Close(); db = null;
				}

				// The row lock is released only after a successful save of a modified entry.
				if (mBusinessEntity.EntityState == CardEntityState.Modified)
				{
					EngineUtility.UnlockRow(mItemName, mBusinessEntity.Fields[Config.PrimaryKey].ToString());
				}
			}
			catch (Exception)
			{
				TempTableEngine.RollbackAddNew(mBusinessEntity);

				throw;
			}

			if (!dataBag.IsEmpty)
			{
				return new ResultEntity(dataBag);
			}

			return new ResultEntity();
		}
		#endregion

		#region -	ExecuteOperazioni generiche per card	-

		public String ReadMemoField(Int32 idMemo)
		{
			return EngineUtility.ReadMemoField(idMemo);
		}

		public Int32 UpdateMemoField(Object pkValue, Int32 idMemo, String memoValue)
		{
			return EngineUtility.UpdateMemoField(mConfig.TableName, mConfig.PrimaryKey, pkValue, idMemo, memoValue);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Boolean LogServiceEnabled()
		{
			return AppConfig.GetParameter(UserContextCore.Current.IdTenant).EnableLogCardService;
		}
		#endregion

		#region	-	Allegati (DMS Estro)	-
		/// <summary>
		/// Rimuove tutti gli eventuali allegati collegati alla entry da cancellare
		/// </summary>
		private void RemoveAttachmentDMS(DataDB db, String itemName, Object pkValue)
		{
			DatabaseInfo databaseInfo = UserContext.Current.DatabaseInfo;

			// Attachments are removed only when module 95 is active and a DMS type is configured.
			if (UserContextCore.Current.IsModuleActive(95) && databaseInfo.DMSType != DMSType.None)
			{
				DMSEngineCore engine = new DMSEngineCore();

				engine.RemoveAttachment(db, itemName, pkValue);
			}
		}
		#endregion
	}
}
