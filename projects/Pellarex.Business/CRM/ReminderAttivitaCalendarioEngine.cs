/*
 * Drives a modal dialog that lists overdue calendar reminders and saves the user's choices back to
 * their activities. Read copies the reminders from the parameter onto the entity, and
 * LeggiReminder turns each one into a row with an overdue description and a starting postpone
 * choice. The "Ok" action then updates every activity twice over: rows removed from the grid reset
 * its reminder to Nessuno, and the remaining rows store their PostponiAttivita. Each activity that
 * saves is read again from CRMAttivita, and the refreshed records go back to the caller in the
 * result.
 */
namespace Pellarex.CRM
{
    using System;
    using System.Collections.Generic;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    public class ReminderAttivitaCalendarioEngine : ModalEngineBase
    {
        protected ReminderAttivitaCalendarioEngine(string itemName)
            : base(itemName)
        {
        }

        public ReminderAttivitaCalendarioEntity Entity
        {
            get { return (ReminderAttivitaCalendarioEntity)this.mEntity; }
        }

        /// <summary>
        /// The parameter must be a ReminderParamEntity, or paramEntity is null and the next
        /// assignment throws. The list is copied onto the entity before LeggiReminder, because that
        /// method reads it from there.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            ReminderParamEntity paramEntity = param as ReminderParamEntity;

            this.Entity.ReminderList = paramEntity.ReminderList;

            this.LeggiReminder();

            return this.Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Any other action name returns an empty result with no messages and no data.
            if (actionName == "Ok")
            {
                this.EseguiAzioneConferma(ref result);
            }

            return result;
        }

        private void EseguiAzioneConferma(ref ResultEntity result)
        {
            DataDB data = DataDBFactory.DBCreate();
            ObservableList<AttivitaCalendarioStorage> attivitaList = new ObservableList<AttivitaCalendarioStorage>();

            // Deleted rows are handled before the remaining rows, and both loops add to the same
            // attivitaList.
            List<RigaReminder> deletedReminderAttivita = this.Entity.Reminder.GetDeleted<RigaReminder>();

            if (deletedReminderAttivita.Count > 0)
            {
                AttivitaEngine eng = this.CreateEngine<AttivitaEngine>("GestioneEventi");

                foreach (RigaReminder r in deletedReminderAttivita)
                {
                    AttivitaEntity entity = eng.ExecuteRead<AttivitaEntity>(r.IdAttivita);

                    entity.ReminderAttivita = Pellarex.Enum.ReminderAttivita.Nessuno;

                    MessageList listItems = new MessageList();
                    eng.ExecuteCheckEntity(listItems);

                    // A validation error goes into the result and skips both the save and the
                    // re-read for that row. The loop then moves on to the next row.
                    if (listItems.HasErrors)
                    {
                        result.MessageList.AddRange(listItems);
                    }
                    else
                    {
                        // Each row saves in its own transaction on the shared DataDB, which opens
                        // and closes for every row. An exception therefore rolls back only that
                        // row, then stops the whole action, and rows saved before it stay
                        // committed.
                        try
                        {
                            data.Open();
                            data.BeginTransaction();

                            eng.ExecuteUpdate(data);

                            data.CommitTransaction();
                        }
                        catch (Exception e)
                        {
                            data.RollbackTransaction();

                            throw e;
                        }
                        finally
                        {
                            data.Close();
                        }
                        // The activity is read again only after the commit, so the list holds the
                        // stored calendar fields.
                        attivitaList.Add(LeggiAttivita(r.IdAttivita));
                    }
                }
            }

            if (this.Entity.Reminder.Count > 0)
            {
                AttivitaEngine eng = this.CreateEngine<AttivitaEngine>("GestioneEventi");

                foreach (RigaReminder r in this.Entity.Reminder)
                {
                    AttivitaEntity entity = eng.ExecuteRead<AttivitaEntity>(r.IdAttivita);

                    // The row's current choice is written here, whether LeggiReminder set it or
                    // the user changed it in the dialog.
                    entity.ReminderAttivita = r.PostponiAttivita;

                    MessageList listItems = new MessageList();
                    eng.ExecuteCheckEntity(listItems);

                    if (listItems.HasErrors)
                    {
                        result.MessageList.AddRange(listItems);
                    }
                    else
                    {
                        try
                        {
                            data.Open();
                            data.BeginTransaction();

                            eng.ExecuteUpdate(data);

                            data.CommitTransaction();
                        }
                        catch (Exception e)
                        {
                            data.RollbackTransaction();

                            throw e;
                        }
                        finally
                        {
                            data.Close();
                        }
                        attivitaList.Add(LeggiAttivita(r.IdAttivita));
                    }
                }
            }
            // The list is added even when it is empty, for example when every row failed
            // validation.
            result.Data.Add("AttivitaCalendario", attivitaList);
        }

        private AttivitaCalendarioStorage LeggiAttivita(int idAttivita)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            DataDB data = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@IdAttivita", DataType.String, idAttivita));

            s.Append("SELECT IdAttivita, StartDate, EndDate, Subject, Location, Description, LabelID, ScheduleID, AllDayEvent, RecurrenceInfo, ReminderInfo, BusyStatus ");
            s.Append("FROM CRMAttivita ");
            s.Append("WHERE IdAttivita = @IdAttivita ");

            return data.ExecuteRead<AttivitaCalendarioStorage>(s.ToString(), param);
        }

        private void LeggiReminder()
        {
            foreach (Reminder reminder in this.Entity.ReminderList)
            {
                RigaReminder r = new RigaReminder();

                r.IdAttivita = reminder.IdAttivita;
                r.Subject = reminder.Subject;
                r.StartDate = reminder.StartDate;
                // The minutes run from StartDate to now, and approssima is true, so the text uses
                // weeks or days. For example, 3180 minutes (2 days 5 hours) gives "2 Giorni".
                r.Scadenza = this.ComponiDescrizioneScadenza(Convert.ToInt32((DateTime.Now - reminder.StartDate).TotalMinutes), true);

                // TotalMinutes is the whole gap: a gap of 1 hour 3 minutes counts as 63.
                if ((reminder.StartDate - reminder.AlertTime.Add(reminder.InizioRemider)).TotalMinutes > 5)
                {
                    // For example, a start at 10:00 with AlertTime 9:00 plus an InizioRemider of
                    // 45 minutes gives 9:45. That is a 15-minute gap, over the 5-minute threshold,
                    // so the row gets ItemConsiderare; a gap of 5 minutes or less gives
                    // NonConsiderare.
                    r.PostponiAttivita = Pellarex.Enum.ReminderAttivita.ItemConsiderare;
                }
                else
                {
                    r.PostponiAttivita = Pellarex.Enum.ReminderAttivita.NonConsiderare;
                }
                this.Entity.Reminder.Add(r);
            }
        }

        /// <summary>
        /// Builds "Scaduto Da" followed by a count and a unit, using integer division that
        /// truncates. With approssima true it uses weeks when there is at least one, and days
        /// otherwise. With approssima false it uses a unit only when minuti is an exact nonzero
        /// multiple of it, and falls back to minutes: 120 gives 2 Ore, 1440 gives 1 Giorno, and 90
        /// gives 90 Minuti.
        /// </summary>
        private string ComponiDescrizioneScadenza(int minuti, bool approssima)
        {
            string descrizioneScadenza = new TextItem("Scaduto Da ").Text;
            int ore = minuti / 60;
            int g = minuti / 1440;
            int s = minuti / 10080;

            if ((approssima || minuti % 10080 == 0) && s > 0)
            {
                // The count picks the singular or plural label, and each branch below follows the
                // same pattern.
                descrizioneScadenza = descrizioneScadenza + s.ToString() + (s > 1 ? new TextItem(" Settimane ").ToString() : new TextItem(" Settimana ").ToString());
            }
            else if (approssima || (minuti % 1440 == 0 && g > 0))
            {
                descrizioneScadenza = descrizioneScadenza + g.ToString() + (g > 1 ? new TextItem(" Giorni ").ToString() : new TextItem(" Giorno ").ToString());
            }
            else if (approssima || (minuti % 60 == 0 && ore > 0))
            {
                descrizioneScadenza = descrizioneScadenza + ore.ToString() + (ore > 1 ? new TextItem(" Ore ").ToString() : new TextItem(" Ora ").ToString());
            }
            else
            {
                descrizioneScadenza = descrizioneScadenza + minuti.ToString() + (minuti > 1 ? new TextItem(" Minuti ").ToString() : new TextItem(" Minuto ").ToString());
            }

            return descrizioneScadenza;
        }
    }
}
