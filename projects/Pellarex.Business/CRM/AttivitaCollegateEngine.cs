/*
 * Lists the CRM activities tied to one anagrafica and, optionally, one document, and lets the user
 * delete one of them. Read copies the anagrafica and document filters from the parameter entity
 * into Entity. LeggiAttivitaCollegate then queries CRMAttivita with those filters into a temp
 * table. The CancellaAttivita action deletes the activity whose id is in Entity.IdAttivita through
 * an AttivitaEngine, and on success returns a freshly queried list to replace the old one.
 */
namespace Pellarex.CRM
{
	#region using directives

	using System;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using Pellarex.Enum;
	using System.Text;

	#endregion

	public class AttivitaCollegateEngine : ModalEngineBase
	{
		#region Fields
		#endregion

		#region Constructors

		protected AttivitaCollegateEngine(string itemName)
			: base(itemName)
		{ }
		#endregion

		#region Properties
		public AttivitaCollegateEntity Entity { get { return mEntity as AttivitaCollegateEntity; } }
		#endregion

		#region Methods

		/// <summary>
		/// param must be an AttivitaCollegateParamEntity: the as cast gives null for any other
		/// type, and the first assignment below then throws.
		/// </summary>
		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);

			AttivitaCollegateParamEntity paramEntity = param as AttivitaCollegateParamEntity;

			Entity.IdAnagrafica = paramEntity.IdAnagrafica;
			Entity.TipoAnagrafica = paramEntity.TipoAnagrafica;

			Entity.IdDocumento = paramEntity.IdDocumento;
			Entity.TipoDocumento = paramEntity.TipoDocumento;

			Entity.CancellazioneAbilitata = paramEntity.CancellazioneAbilitata;

			// The query reads its filters from Entity, so the four identifiers above must be
			// copied before this call.
			Entity.AttivitaCollegate = LeggiAttivitaCollegate();

			return Entity;
		}

		/// <summary>
		/// Any action name other than CancellaAttivita returns an empty ResultEntity with no
		/// messages.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			if (actionName == "CancellaAttivita")
			{
				CancellaAttivita(ref result);
			}

			return result;
		}

		private TempTable LeggiAttivitaCollegate()
		{
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
			dataParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));
			dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.TipoDocumento));


            StringBuilder strbCommand = new StringBuilder();
			// OraInizio and OraFine are seconds since midnight, seconds included: a start at
			// 14:30:15 gives 15 + 30*60 + 14*3600 = 52215.
			strbCommand.Append("SELECT CRMAttivita.Subject, CRMAttivita.Description, CRMAttivita.StartDate, OraInizio = DATEPART(SECOND, CRMAttivita.StartDate) + DATEPART(MINUTE, CRMAttivita.StartDate) * 60 + DATEPART(HOUR, CRMAttivita.StartDate) * 3600, ");
			strbCommand.Append("CRMAttivita.EndDate , OraFine = DATEPART(SECOND, CRMAttivita.EndDate) + DATEPART(MINUTE, CRMAttivita.EndDate) * 60 + DATEPART(HOUR, CRMAttivita.EndDate) * 3600, AttivitaCalendario,CRMCalendarioEtichette.Descrizione as DescrizioneEtichetta, ");
			strbCommand.Append("PRDOperai.Descrizione AS DescrizioneOperatore,CRMStatoAttivita.Descrizione AS DescrizioneStatoAttivita, CRMStatoAttivita.ChiudiAttivita As AttivitaChiusa, CRMOpportunita.Descrizione AS DescrizioneOpportunita ,CRMAttivita.IdAttivita ");
            strbCommand.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			strbCommand.Append("FROM CRMAttivita ");
			strbCommand.Append("LEFT OUTER JOIN CRMCalendarioEtichette ON CRMAttivita.LabelID = CRMCalendarioEtichette.LabelID ");
			// Only a positive ScheduleID is matched to an operator; zero or a negative value
			// leaves DescrizioneOperatore null, and the row is still listed because every join is
			// outer.
			strbCommand.Append("LEFT OUTER JOIN PRDOperai ON CRMAttivita.ScheduleID = PRDOperai.ScheduleID AND PRDOperai.ScheduleID > 0 ");
			strbCommand.Append("LEFT OUTER JOIN CRMStatoAttivita ON CRMAttivita.IdStatoAttivita = CRMStatoAttivita.IdStatoAttivita ");
			strbCommand.Append("LEFT JOIN CRMOpportunita ON CRMAttivita.IdOpportunita = CRMOpportunita.IdOpportunita  ");
			strbCommand.Append("WHERE (CRMAttivita.IdAnagrafica = @IdAnagrafica AND CRMAttivita.TipoAnagrafica = @TipoAnagrafica AND ");
            
			// With TipologiaDocumento.Nessuno the id may match either the linked document or the
			// opportunity, and an id of 0 matches all. Otherwise a 0 id or a 0 type drops the id
			// test, and a 0 type also drops the type test, so id 0 with a set type lists every
			// activity of the anagrafica with that type.
			if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
			{
				strbCommand.Append("(CRMAttivita.IdDoc = @IdDocumento OR @IdDocumento = 0 OR CRMAttivita.IdOpportunita = @IdDocumento)) ");
			}
			else
			{
				strbCommand.Append("(CRMAttivita.IdDoc = @IdDocumento OR @IdDocumento = 0 OR  @TipoDocumento = 0) AND (CRMAttivita.TipoDocumento = @TipoDocumento OR @TipoDocumento = 0)) ");
			}

			strbCommand.Append("ORDER BY CRMAttivita.StartDate DESC ");

            DataDB dataDB = DataDBFactory.DBCreate();

            return CreateTempTable<RigaAttivita>("AttivitaCollegate", strbCommand.ToString(), dataParameters);
        }

		private void CancellaAttivita(ref ResultEntity result)
		{
			AttivitaEngine engine = CreateEngine<AttivitaEngine>("GestioneEventi");
			// The activity is reread by id through the GestioneEventi engine and flagged Deleted,
			// so ExecuteUpdate removes it rather than saving it.
			AttivitaEntity attivitaEntity = engine.ExecuteRead<AttivitaEntity>(Entity.IdAttivita);
			attivitaEntity.EntityState = CardEntityState.Deleted;

			MessageList controlli = result.MessageList;
			// Check messages go straight into result.MessageList, so validation errors reach the
			// caller and block the deletion.
			engine.ExecuteCheckEntity(controlli);

			if (!controlli.HasErrors)
			{
				try
				{
					engine.ExecuteUpdate();

					result.MessageList.Add(new MessageItem("Cancellazione avvenuta con successo", -1, MessageType.Info));

					// After deleting, the list is queried again and returned in result.Data so the
					// display drops the removed row.
					result.Data.Add(LeggiAttivitaCollegate());
				}
				catch (Exception ex)
				{
					// Only a CRMException wrapped as InnerException becomes an error message in
					// the result; any other failure is rethrown with its stack intact.
					if (ex.InnerException != null && ex.InnerException is CRMException)
					{
						result.MessageList.Add(new MessageItem(ex.InnerException.Message, -1, MessageType.Error));
					}
					else
					{
						throw;
					}
				}
			}
		}
		#endregion

		#region Overrides
		#endregion
	}
}
