/*
 * Looks up one operator from PRDOperai as an OperatoreCalendario by one of three keys, optionally
 * limited to operators flagged as calendar operators.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.CRM
{
	/// <summary>
	/// Provider per operatore calendario <see cref="OperatoreCalendario"/>
	/// </summary>
	public class OperatoreCalendarioDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nell'EDI
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(OperatoreCalendario);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataParameters parms = this.Parameters;

			StringBuilder lQuery = new StringBuilder();

			lQuery.Append("SELECT CodOperaio, Descrizione, Mail, Cellulare, Disattivo, UtenteLogin, AttivitaPerAltri, OperatoreCalendario, ScheduleID, codEtichetta, OutlookAttivo, BloccaOperatore, GruppoCrm, IdCalendario, AttivitaTicketPerAltri ");
			lQuery.Append("FROM PRDOperai ");
			// One key selects the row: CodOperaio when @UtenteLogin is '' and @ScheduleID is 0,
			// ScheduleID when both codes are '', or UtenteLogin when @CodOperaio is '' and
			// @ScheduleID is 0. All three parameters must be supplied, with the unused ones at
			// those empty values.
			lQuery.Append("WHERE ((CodOperaio = @CodOperaio AND @UtenteLogin = '' AND @ScheduleID = 0) OR (@CodOperaio = '' AND @UtenteLogin = '' AND ScheduleID = @ScheduleID) OR (@CodOperaio = '' AND UtenteLogin = @UtenteLogin AND @ScheduleID = 0)) ");
			// @OperatoreCalendario = 1 keeps only flagged operators, 0 turns the filter off, and
			// any other value matches no row.
			lQuery.Append("AND ((OperatoreCalendario = @OperatoreCalendario AND @OperatoreCalendario = 1) OR (@OperatoreCalendario = 0)) ");

			return DataDBFactory.DBCreate().ExecuteRead<OperatoreCalendario>(lQuery.ToString(), parms);
		}
	}
}
