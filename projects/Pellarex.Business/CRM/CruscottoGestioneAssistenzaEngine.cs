/*
 * Backs the support dashboard. Read sets the date range from the current fiscal year. Refresh
 * builds two master-detail temp tables from stored procedures: tickets with their activity rows
 * linked by IdTicket, and interventions with their ticket rows linked by IdDoc. It returns both in
 * the result.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.CRM
{
	public class CruscottoGestioneAssistenzaEngine : DataViewEngineBase
	{
		protected CruscottoGestioneAssistenzaEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Cast of the base's mEntity; any other entity type makes every access throw
		/// InvalidCastException.
		/// </summary>
		protected CruscottoGestioneAssistenzaEntity Entity => (CruscottoGestioneAssistenzaEntity) mEntity;

		protected override AbstractDataViewEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
			Entity.DataInizio = esercizio.DataInizio;
			Entity.DataFine = esercizio.DataFine;

			return Entity;
		}
		
		protected override void CheckEntity(MessageList messageList)
		{
			base.CheckEntity(messageList);
		}

		/// <summary>
		/// Only "Refresh" does work; any other action name returns an empty ResultEntity.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			var db = DataDBFactory.DBCreate();
			ResultEntity risulta = new ResultEntity();
			DataParameters param;

			if (actionName == "Refresh")
			{
				param = Entity.GetDataParameters("Refresh");
				param.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
				// The detail rows are ordered by IdTicket descending, then NrRiga ascending, then
				// DataInizio descending.
				TempTable1N dataTicket = CreateTempTable1NSP<RigaTicketCruscottoGestioneAssistenza, RigaAttivitaTicketCruscottoGestioneAssistenza>("DettaglioTicket", "CRMCruscottoGestioneAssistenzaTicket", param, new PropertyRelation("IdTicket", "IdTicket", DataType.Int),"IdTicket DESC, DataInserimento DESC", "IdTicket DESC, NrRiga ASC, DataInizio DESC");
				risulta.Data.Add(dataTicket);

				// A new parameter set from the entity, so the intervention procedure does not
				// share the first procedure's parameter list.
				param = Entity.GetDataParameters("Refresh");
				param.Add(new DataParameter("UtenteLogin", DataType.String, UserContext.Current.User));
				// Here the ticket row type is the detail, linked to each intervention through
				// IdDoc, and ordered by IdTicket then DataInserimento, both descending.
				TempTable1N dataIntervento = CreateTempTable1NSP<RigaInterventoCruscottoGestioneAssistenza, RigaTicketCruscottoGestioneAssistenza>("DettaglioInterventi", "CRMCruscottoGestioneAssistenzaInterventi", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "IdDoc DESC, DataRegistrazione DESC", "IdTicket DESC, DataInserimento DESC");
				risulta.Data.Add(dataIntervento);
			}

			return risulta;

		}
		
	}

}
