/*
 * Builds the data for a CRM activity calendar view. Read sets a date window running from the start
 * of the month before the application date to the end of the month after it. It then loads the
 * operators the current user may see, preselects the user's own schedule, narrows the operator
 * list to the selected ones, and loads activities, calendar labels and CRM calendar settings. The
 * "Refresh" action rebuilds the selected operators from OperatoriSelezionati and rereads the
 * activities for the current StartDate and EndDate. Entity.Operatori links the two steps:
 * ComponiListaOperatori fills it and LeggiAttivita filters activities by it.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM {
	public class CalendarioAttivitaEngine : ActionViewEngineBase {
		protected CalendarioAttivitaEngine(string itemName)
			: base(itemName) {
			;
		}

		#region Properties

		protected CalendarioAttivitaEntity Entity {
			get { return mEntity as CalendarioAttivitaEntity; }
		}

		#endregion // Properties

		#region Overrides ActionViewEngineBase

		protected override AbstractActionViewEntity Read(GenericParamEntity param) {
			this.mEntity = base.Read(param) as CalendarioAttivitaEntity;
			Entity.StartDate = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.AddMonths(-1));
			Entity.EndDate = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.AddMonths(1));
			// This list has to exist before LeggiOperatori(true) runs, because that call adds the
			// current user's ScheduleID to it.
			Entity.OperatoriSelezionati = new List<int>();
			Entity.OperatoriElenco = LeggiOperatori(true);
			// This runs before LeggiAttivita because the activity query filters on the ScheduleIDs
			// left in Entity.Operatori.
			ComponiListaOperatori();
			Entity.Attivita = LeggiAttivita();
			Entity.Etichette = LeggiEtichette();
			Entity.CalendarioDefault = AlbeTorCRM.GetCalendario(AlbeTor, AlbeTorCommon.GetParametriCRM(AlbeTor).IdCalendario);
			Entity.GiornataInteraDaCalendarioOperatore = AlbeTorCommon.GetParametriCRM(AlbeTor).GiornataInteraDaCalendarioOperatore;
			return mEntity;
		}

		protected override void CheckEntity(MessageList messageList, string action) {
			base.CheckEntity(messageList, action);
		}

		protected override ResultEntity Action(string actionName) {
			ResultEntity rslt = new ResultEntity();
			// Only "Refresh" is handled. Any other action name returns the new ResultEntity with
			// nothing added here.
			if (actionName == "Refresh") {
				ComponiListaOperatori();
				rslt.Data.Add("Operatori", Entity.Operatori);
				rslt.Data.Add("Attivita", LeggiAttivita());
			}
			return rslt;
		}

		#endregion // Overrides ActionViewEngineBase

		#region Methods

		/// <summary>
		/// Clearing first lets repeated refreshes rebuild the list without duplicates. The result
		/// keeps the order of OperatoriElenco, which is sorted by ScheduleId.
		/// </summary>
		private void ComponiListaOperatori() {
			Entity.Operatori.Clear();
			foreach (OperatoriCalendarioCRM item in Entity.OperatoriElenco) {
				if (Entity.OperatoriSelezionati.Contains(item.ScheduleID)) {
					Entity.Operatori.Add(item);
				}
			}
		}

		protected virtual ObservableList<AttivitaCalendarioStorage> LeggiAttivita() {
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@AttivitaCalendario", DataType.Boolean, true));
			// Both bounds are widened to whole months, so a range that starts or ends mid-month
			// still covers those full months.
			parameters.Add(new DataParameter("@DataInizio", DataType.Date, DateUtility.PrimoGiornoMese(Entity.StartDate)));
			parameters.Add(new DataParameter("@DataFine", DataType.Date, DateUtility.UltimoGiornoMese(Entity.EndDate)));
			// AllDayEvent is returned as 0 for every row when GiornataInteraDaCalendarioOperatore
			// is set on calendar property row 1.
			sb.Append("SELECT IdAttivita, StartDate, EndDate, Subject, Location, Description, LabelID, ScheduleID, AllDayEvent = CASE WHEN CRMProprietaCalendario.GiornataInteraDaCalendarioOperatore = 1 THEN 0 ELSE AllDayEvent END, RecurrenceInfo, ReminderInfo, BusyStatus, Type ");
			sb.Append("FROM CRMAttivita ");
			sb.Append("INNER JOIN CRMProprietaCalendario ON  CRMProprietaCalendario.IdProprietaCalendario = 1 ");
			sb.Append("WHERE AttivitaCalendario = @AttivitaCalendario ");
			// Recurring activities are returned whatever their StartDate, because their
			// occurrences can fall inside the window.
			sb.Append("AND ((StartDate BETWEEN @DataInizio AND @DataFine) OR  ISNULL(RecurrenceInfo,'') <> '') ");
			// Selected ScheduleIDs are joined into a comma list, so operators 3 and 7 give "IN
			// (3,7)". With no operator selected, the query asks for ScheduleID 0.
			if(Entity.Operatori.Count > 0) {
				string id = string.Empty;
				foreach (OperatoriCalendarioCRM item in Entity.Operatori) {
					if (string.IsNullOrWhiteSpace(id)) {
						id = item.ScheduleID.ToString();
					} else {
						id = id + "," + item.ScheduleID.ToString();
					}
				}
				sb.AppendFormat("AND ScheduleID IN ({0}) ", id);
			} else {
				sb.Append("AND ScheduleID = 0 ");
			}
			sb.Append("ORDER BY StartDate DESC");
			return db.ExecuteRead<ObservableList<AttivitaCalendarioStorage>>(sb.ToString(), parameters);
		}

		/// <summary>
		/// When fromRead is true, this also sets the current user's operator data. AttivitaPerAltri
		/// starts as true. With activity filters enabled, it takes the operator's own flag if the
		/// user has a schedule, and becomes false if not.
		/// </summary>
		private ObservableList<OperatoriCalendarioCRM> LeggiOperatori(bool fromRead) {
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			if (fromRead) {
				Entity.AttivitaPerAltri = true;
				ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(AlbeTor);
				OperatoreCalendario operatore = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, true);
				if (operatore.ScheduleID > 0) {
					if (parametriCRM.GestioneFiltriAttivita) {
						Entity.AttivitaPerAltri = operatore.AttivitaPerAltri;
					}
					Entity.Operatore = operatore.Operatore;
					Entity.ScheduleID = operatore.ScheduleID;
					Entity.GruppoCRM = operatore.GruppoCRM;
					Entity.OperatoriSelezionati.Add(Entity.ScheduleID);
				} else if (parametriCRM.GestioneFiltriAttivita) {
					Entity.AttivitaPerAltri = false;
				}
			}
			sb.Clear();
			sb.Append("SELECT PRDOperai.ScheduleID, CodOperaio, PRDOperai.Descrizione, IsChecked = CAST(0 AS BIT) ");
			// When the user has a CRM group, the candidates are limited to operators joined to
			// that group.
			if (!string.IsNullOrWhiteSpace(Entity.GruppoCRM)) {
				parameters.Add(new DataParameter("@GruppoCRM", DataType.String, Entity.GruppoCRM));
				sb.Append("FROM CRMGruppi ");
				sb.Append("INNER JOIN PRDOperai ON CRMGruppi.CodiceGruppo = PRDOPerai.GruppoCrm ");
				if (Entity.ScheduleID > 0) {
					parameters.Add(new DataParameter("@ScheduleId", DataType.Int, Entity.ScheduleID));
				}

			} else {
				sb.Append("FROM PRDOperai ");
				if (Entity.ScheduleID > 0) {
					parameters.Add(new DataParameter("@ScheduleId", DataType.Int, Entity.ScheduleID));
				} else {
					// This branch runs only when ScheduleID is not positive. With AttivitaPerAltri
					// true it passes 0, so the "> @ScheduleId" condition below returns every
					// positive ScheduleId.
					parameters.Add(new DataParameter("@ScheduleId", DataType.Int, Entity.AttivitaPerAltri ? 0 : Entity.ScheduleID));
				}
			}
			sb.Append("WHERE OperatoreCalendario = 1 AND ");
			// If the user may see others' activities, the filter chooses: all positive schedules
			// when the user has no schedule and no group, the group's members when a group is set,
			// and all positive schedules otherwise. If not, the list is limited to the user's own
			// schedule.
			if (Entity.AttivitaPerAltri) {
				if (Entity.ScheduleID <= 0 && string.IsNullOrWhiteSpace(Entity.GruppoCRM)) {
					sb.Append("PRDOperai.ScheduleId > @ScheduleId ");
				} else if (!string.IsNullOrWhiteSpace(Entity.GruppoCRM)) {
					sb.Append("CRMGruppi.CodiceGruppo = @GruppoCRM ");
				} else {
					sb.Append("PRDOperai.ScheduleId > 0 ");
				}
			} else {
				sb.Append("PRDOperai.ScheduleId = @ScheduleId ");
			}
			sb.Append("ORDER BY PRDOperai.ScheduleId ");
			return db.ExecuteRead<ObservableList<OperatoriCalendarioCRM>>(sb.ToString(), parameters);
		}

		/// <summary>
		/// Reads only the labels flagged for the calendar, sorted by LabelID.
		/// </summary>
		private List<EtichettaAttivita> LeggiEtichette() {
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@EtichettaCalendario", DataType.Boolean, true));
			sb.Append("SELECT CodEtichetta, Descrizione, Colore, LabelID, EtichettaCalendario ");
			sb.Append("FROM CRMCalendarioEtichette ");
			sb.Append("WHERE EtichettaCalendario = @EtichettaCalendario ");
			sb.Append("ORDER BY LabelID ASC");
			return db.ExecuteRead<List<EtichettaAttivita>>(sb.ToString(), parameters);
		}

		#endregion // Methods
	}
}
