/*
 * Builds the data behind a calendar activity dialog and saves it back. Read copies the dialog
 * parameters into the entity, loads an existing activity or prepares a new one, and decides
 * whether recurrence editing is allowed. The "SalvaAttivita" action then copies the edited card
 * onto an activity entity from the "GestioneEventi" engine. It validates that entity, writes it in
 * a transaction, and returns the stored calendar row. LeggiAttivitaCalendario reads fields set
 * earlier in Read, so the parameter copy must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
    public class AttivitaCalendarioEngine : ModalEngineBase
    {
        protected AttivitaCalendarioEngine(string itemName)
            : base(itemName)
        {

        }

        public AttivitaCalendarioEntity Entity
        {
            get { return mEntity as AttivitaCalendarioEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            AttivitaCalendarioParamEntity paramEntity = param as AttivitaCalendarioParamEntity;

            // These values must be set before LeggiAttivitaCalendario runs, because it reads
            // IdAttivita, the dates and ScheduleID from the entity.
            Entity.IdAttivita = paramEntity.IdAttivita;
            Entity.StartDate = paramEntity.StartDate;
            Entity.EndDate = paramEntity.EndDate;
            Entity.ScheduleID = paramEntity.ScheduleID;

            ParametriAziendaVendite parametriAzienda = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            Entity.AttivitaCardEntity = LeggiAttivitaCalendario();

            Entity.Inserimento = false;

            // Taken together, the branches disable recurrences only when IsOccurrence is set. The
            // exception is a new activity (IdAttivita 0) that is not recurring: for example,
            // IdAttivita 5 with IsRecurring false and IsOccurrence true ends up false.
            if (Entity.IdAttivita == 0
                && !paramEntity.IsRecurring)
            {//controllo il caso di un appuntamento nuovo non ricorrente
                Entity.AbilitaRicorrenze = true;
            }
            else if (paramEntity.IsRecurring
                && !paramEntity.IsOccurrence)
            {//gestisco il caso di un appuntamento appartenente a una ricorrenza nel caso in cui
                //l'utente voglia cambiare tutta la ricorrenza.
                Entity.AbilitaRicorrenze = true;
            }
            else if (!paramEntity.IsRecurring
                && !paramEntity.IsOccurrence)
            {//controllo il caso in cui l'utente voglia cambiare l'appuntamento e qesto non fa parte una ricorrenza
                Entity.AbilitaRicorrenze = true;
            }
            else
            {
                Entity.AbilitaRicorrenze = false;
            }

            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Only "SalvaAttivita" does any work, always as a save and never a delete; any other
        /// action name returns an empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "SalvaAttivita")
            {
                UpdateAttivita(false, ref result);
            }

            return result;
        }

        /// <summary>
        /// The activity entity comes from a parameterless ExecuteRead, and the edited card values
        /// are copied over it. In a delete, the stored row is read before the transaction, while it
        /// still exists; in a save it is read afterwards. Either way, "AttivitaCalendario" is added
        /// exactly once.
        /// </summary>
        protected virtual void UpdateAttivita(bool delete, ref ResultEntity result)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            AttivitaEngine attivitaEngine = CreateEngine<AttivitaEngine>("GestioneEventi");

            Entity.Inserimento = !delete;

            AttivitaEntity attivitaEntity = attivitaEngine.ExecuteRead<AttivitaEntity>();

            EntityMapper.Copy(Entity.AttivitaCardEntity, attivitaEntity);
                        
            if (delete)
                attivitaEntity.EntityState = CardEntityState.Deleted;
            else if (attivitaEntity.Extensions != null && Entity.Extensions != null)
            {//questo controllo mi serve per inserire i valori delle colonne di estensione
             //perché altrimenti da back-office tento di fare l'assegnamento diretto dell'oggetto ExtensionObject
             //e lo metterebbe a null poiché nell'entity di front-office non ci sono i valori (in AttivitaCalendarioEntity)
                foreach (FieldColumnInfo extension in Entity.Extensions.Definitions)
                {
                    if (attivitaEntity.Extensions.Contains(extension.Name))
                    {
                        attivitaEntity.Extensions[extension.Name] = Entity.Extensions[extension.Name];
                    }
                }
            }

            MessageList messages = new MessageList();
            attivitaEngine.ExecuteCheckEntity(messages);
            // Validation errors return early, before the database is opened, so nothing is written
            // and no "Inserimento" entry is added.
            if (messages.HasErrors)
            {
                result.MessageList.AddRange(messages);
                return;
            }

            result.Data.Add("Inserimento", Entity.Inserimento);

            if (delete)
            {
                result.Data.Add("AttivitaCalendario", LeggiAttivita(Entity.AttivitaCardEntity.IdAttivita));
            }

            try
            {
                dataDB.Open();
                dataDB.BeginTransaction();

                attivitaEngine.ExecuteUpdate(dataDB);

                dataDB.CommitTransaction();
            }
            catch (Exception exception)
            {
                // The transaction is rolled back and the exception propagates to the caller; the
                // finally block closes the connection on both paths.
                dataDB.RollbackTransaction();
                throw exception;
            }
            finally
            {
                dataDB.Close();
            }

            if (!delete)
            {
                result.Data.Add("AttivitaCalendario", LeggiAttivita(attivitaEntity.IdAttivita));
            }
        }

        /// <summary>
        /// For an existing id, the stored activity is loaded and marked Modified. Otherwise a
        /// default activity is filled from the calendar selection and flagged as created from the
        /// calendar. The result is copied into a bindable entity for the dialog.
        /// </summary>
        private AttivitaBindableEntity LeggiAttivitaCalendario()
        {
            AttivitaEngine attivitaEngine = CreateEngine<AttivitaEngine>("GestioneEventi");

            AttivitaEntity result = null;

            if (Entity.IdAttivita != 0)
            {
                result = attivitaEngine.ExecuteRead<AttivitaEntity>(Entity.IdAttivita, false);

                result.EntityState = CardEntityState.Modified;
            }
            else
            {
                result = attivitaEngine.ExecuteRead<AttivitaEntity>();

                result.StartDate = Entity.StartDate.Date;
                // Hours are stored as seconds since midnight: 09:30 gives 9*3600 + 30*60 = 34200.
                result.StartHour = (Entity.StartDate.Hour * 3600) + (Entity.StartDate.Minute * 60);
                result.EndDate = Entity.EndDate.Date;
                // The operator is looked up only when the default schedule differs from the
                // selected one. It is applied only when the lookup is valid, so an invalid
                // schedule leaves the defaults in place.
                if (result.ScheduleID != Entity.ScheduleID)
                {
                    OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(AlbeTor, Entity.ScheduleID, true);

                    if (operatore.IsValid)
                    {
                        result.ScheduleID = Entity.ScheduleID;
                        result.Operatore = operatore.Operatore;
                        if (result.GiornataInteraDaCalendarioOperatore)
                            result.IdCalendarioOperatore = operatore.IdCalendario;
                    }
                }

                // A selection of exactly one calendar day with identical start and end times, such
                // as midnight on day 2 to midnight on day 3, becomes an all-day event. EndHour is
                // computed the same way in both branches.
                if ((result.EndDate - result.StartDate).Days == 1
                    && Entity.StartDate.Hour == Entity.EndDate.Hour
                    && Entity.StartDate.Minute == Entity.EndDate.Minute)
                {
                    result.AllDayEvent = true;
                    result.EndHour = (Entity.EndDate.Hour * 3600) + (Entity.EndDate.Minute * 60);
                }
                else
                {
                    result.EndHour = (Entity.EndDate.Hour * 3600) + (Entity.EndDate.Minute * 60);
                }

                result.AttivitaCalendario = true;
            }

            AttivitaBindableEntity entity = new AttivitaBindableEntity();
            EntityMapper.Copy(result, entity);

            return entity;
        }

        /// <summary>
        /// Reads the calendar columns of CRMAttivita for one id, with the id passed as a parameter.
        /// The list returned to the caller is the calendar's row data.
        /// </summary>
        private ObservableList<AttivitaCalendarioStorage> LeggiAttivita(int idAttivita)
        {
            StringBuilder sql = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@IdAttivita", DataType.Int, idAttivita));

            sql.Append("SELECT IdAttivita, StartDate, EndDate, Subject, Location, Description, LabelID, ScheduleID, AllDayEvent, RecurrenceInfo, ReminderInfo, BusyStatus, Type ");
            sql.Append("FROM CRMAttivita ");
            sql.Append("WHERE IdAttivita = @IdAttivita ");

            return dataDB.ExecuteRead<ObservableList<AttivitaCalendarioStorage>>(sql.ToString(), parameters);
        }
    }
}
