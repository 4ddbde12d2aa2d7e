/*
 * Asks the user to confirm a calendar change to a CRM activity and, on confirmation, saves it.
 * Read copies the changed activity from the parameters, resolves its operator from ScheduleID and
 * picks the warning text. The Conferma action either deletes the activity or rewrites its subject,
 * dates and operator. When the change targets a recurring occurrence with no id of its own, it
 * first builds a new record from the series parent. The result is written in a transaction.
 */
namespace Pellarex.CRM
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using Pellarex.Enum;

	public class ConfermaAttivitaCalendarioEngine : ModalEngineBase
	{
		protected ConfermaAttivitaCalendarioEngine(string itemName)
			: base(itemName)
		{ }

		public ConfermaAttivitaCalendarioEntity Entity { get { return (ConfermaAttivitaCalendarioEntity)mEntity; } }

		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);

			ConfermaAttivitaCalendarioParamEntity paramEntity = param as ConfermaAttivitaCalendarioParamEntity;

			Entity.IdAttivita = paramEntity.IdAttivita;
			Entity.StartDate = paramEntity.StartDate;
			Entity.EndDate = paramEntity.EndDate;
			Entity.ScheduleID = paramEntity.ScheduleID;
			Entity.Subject = paramEntity.Subject;
			Entity.Modifica = paramEntity.Modifica;

			Entity.RecurrenceInfo = paramEntity.RecurrenceInfo;
			Entity.Type = paramEntity.Type;
			Entity.RecurrenceIdAttivita = paramEntity.RecurrenceIdAttivita;

			Entity.Operatore = AlbeTorCRM.GetOperatore(AlbeTor, Entity.ScheduleID, true).Operatore;

			// Hours are seconds since midnight, leaving out the seconds: 09:45 gives 9*3600 +
			// 45*60 = 35100.
			Entity.StartHour = Entity.StartDate.Hour * 3600 + Entity.StartDate.Minute * 60;
			Entity.EndHour = Entity.EndDate.Hour * 3600 + Entity.EndDate.Minute * 60;

			// Modifica chooses the edit wording; otherwise IsRecurrence decides between deleting
			// the whole series and deleting one activity.
			if (Entity.Modifica)
			{
				Entity.Testo = new TextItem("L'attività verrà modificata.", -1);
			}
			else
			{
				if (paramEntity.IsRecurrence)
				{
					Entity.Testo = new TextItem("L'intera serie verrà cancellata.", -1);
				}
				else
				{
					Entity.Testo = new TextItem("L'attività verrà cancella.", -1);
				}
			}

			Entity.Testo1 = new TextItem("Sei sicuro di voler continuare?", -1);

			return Entity;
		}

		/// <summary>
		/// Only Conferma does anything; other names return an empty result.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			if (actionName == "Conferma")
			{
				UpdateAttivita(ref result);
			}

			return result;
		}

		private void UpdateAttivita(ref ResultEntity result)
		{
			try
			{
				DataDB dataDB = DataDBFactory.DBCreate();
				AttivitaEngine engine = CreateEngine<AttivitaEngine>("GestioneEventi");
				AttivitaEntity attivitaEntity = null;

				if (Entity.IdAttivita != 0)
				{
					attivitaEntity = engine.ExecuteRead<AttivitaEntity>(Entity.IdAttivita);
				}
				else
				{
					// An id of 0 means an occurrence without its own row. It is read blank, filled
					// with every field of the series parent except state, id and recurrence info,
					// then given the occurrence's Type and RecurrenceInfo.
					AttivitaEntity attivitaSeriePadreEntity =
						engine.ExecuteRead<AttivitaEntity>(Entity.RecurrenceIdAttivita);

					attivitaEntity = engine.ExecuteRead<AttivitaEntity>();

					List<String> campiEsclusiScarto=new List<string>();

					campiEsclusiScarto.Add("EntityState");
					campiEsclusiScarto.Add("IdAttivita");
					campiEsclusiScarto.Add("RecurrenceInfo");

					EntityMapper.Copy(attivitaSeriePadreEntity, attivitaEntity, campiEsclusiScarto);

					attivitaEntity.Type = Entity.Type;
					attivitaEntity.RecurrenceInfo = Entity.RecurrenceInfo;

					attivitaEntity.EntityState = CardEntityState.Added;
				}


				// Without Modifica the entity is flagged Deleted, whichever branch built it.
				if (!Entity.Modifica)
				{
					attivitaEntity.EntityState = CardEntityState.Deleted;
				}
				else
				{
					// An occurrence built above from the series parent stays Added, so it is inserted.
					if (Entity.IdAttivita != 0)
						attivitaEntity.EntityState = CardEntityState.Modified;

					attivitaEntity.Subject = Entity.Subject;
                    // Dates keep only the day, and the time moves into StartHour and EndHour as
                    // seconds since midnight, computed as in Read.
                    attivitaEntity.StartDate = Entity.StartDate.Date;
                    attivitaEntity.StartHour = Entity.StartDate.Hour * 3600 + Entity.StartDate.Minute * 60;
                    attivitaEntity.EndDate = Entity.EndDate.Date;
                    attivitaEntity.EndHour = Entity.EndDate.Hour * 3600 + Entity.EndDate.Minute * 60;

					// The operator is resolved again only when the activity has moved to another
					// schedule.
					if (Entity.ScheduleID != attivitaEntity.ScheduleID)
					{
						attivitaEntity.ScheduleID = Entity.ScheduleID;

						OperatoreCalendario operatore =
							AlbeTorCRM.GetOperatore(AlbeTor, Entity.ScheduleID, true);

						attivitaEntity.Operatore = operatore.Operatore;
					}
				}

				MessageList messageList = new MessageList();
				engine.ExecuteCheckEntity(messageList);

				// Validation errors are returned without opening the database.
				if (messageList.HasErrors)
				{
					result.MessageList.AddRange(messageList);
				}
				else
				{
					try
					{
						// The update runs on this DataDB inside one transaction. Any failure rolls
						// it back before the exception leaves, and the connection is closed either
						// way.
						dataDB.Open();
						dataDB.BeginTransaction();

						engine.ExecuteUpdate(dataDB);

						dataDB.CommitTransaction();
					}
					catch (Exception ex)
					{
						dataDB.RollbackTransaction();

						throw ex;
					}
					finally
					{
						dataDB.Close();
					}

					// After a successful edit, the saved row is reread by the entity's id and
					// returned under AttivitaCalendario for the calendar.
					if (Entity.Modifica)
					{
						result.Data.Add("AttivitaCalendario",LeggiAttivita(attivitaEntity.IdAttivita));
					}
				}
			}
			catch(Exception ex)
			{
                // Any failure gets both ids attached before it is rethrown.
                ex.AddInfo("IdAttivita", Entity.IdAttivita);
                ex.AddInfo("RecurrenceIdAttivita", Entity.RecurrenceIdAttivita);
                throw;
			}
		}

		/// <summary>
		/// Returns the stored activity for Entity.IdAttivita, or null when that id is 0.
		/// </summary>
		private AttivitaEntity LeggiAttivitaCalendario()
		{
			AttivitaEngine engine = CreateEngine<AttivitaEngine>("GestioneEventi");
			
			AttivitaEntity attivitaEntity = null;

			if (Entity.IdAttivita != 0)
			{
				attivitaEntity = engine.ExecuteRead<AttivitaEntity>(Entity.IdAttivita);
			}

			return attivitaEntity;
		}

		/// <summary>
		/// Reads the calendar columns of the CRMAttivita row with the given id into a list of
		/// AttivitaCalendarioStorage.
		/// </summary>
		private ObservableList<AttivitaCalendarioStorage> LeggiAttivita(int idAttivita)
		{
			StringBuilder strbCommand = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();

			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@IdAttivita", DataType.Int, idAttivita));

			strbCommand.Append("SELECT IdAttivita, StartDate, EndDate, Subject, Location, Description, LabelID, ScheduleID, AllDayEvent, RecurrenceInfo, ReminderInfo, BusyStatus, Type ");
			strbCommand.Append("FROM CRMAttivita ");
			strbCommand.Append("WHERE IdAttivita = @IdAttivita ");

			ObservableList<AttivitaCalendarioStorage> data =
				dataDB.ExecuteRead<ObservableList<AttivitaCalendarioStorage>>(strbCommand.ToString(), dataParameters);

			return data;

		}
	}
}
