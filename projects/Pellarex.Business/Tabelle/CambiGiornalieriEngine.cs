/*
 * Card engine for daily exchange rates. New and template-based cards get the fixing date set to
 * the day of the user's application date. When an added record is checked before saving, the
 * STDFixing_AllowInsert stored procedure is asked about rates already set for the same currency
 * pair and date. Each row it returns carries a numeric code in the Messaggio column, which is
 * turned into an error message in the caller's list.
 */
using System;
using System.Data;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
	public class CambiGiornalieriEngine : CardEngineBase
	{
		#region Constants
		/// <summary>
		/// Codes read from the Messaggio column of the stored procedure's result; OkInsert turns
		/// codes 1 to 4 into one error message each.
		/// </summary>
		private const short TROVATO_CAMBIO_DIRETTO = 1;
		private const short TROVATO_CAMBIO_INVERSO = 2;
		private const short TROVATO_CAMBIO_FISSO_DIRETTO = 3;
		private const short TROVATO_CAMBIO_FISSO_INVERSO = 4;
		private const short TROVATI_FIXING_PRECEDENTI = 5;
		#endregion

		#region Constructors
		protected CambiGiornalieriEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read()
		{
			UserContext user = UserContext.Current;
			base.Read();
			// Runs after base.Read, so it replaces any date the base put on the new entity; .Date
			// drops the time part.
			Entity.DataFixing = user.DataApplicazione.Date;
			return Entity;
		}

		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			Entity.DataFixing = UserContext.Current.DataApplicazione.Date;
			return Entity;
		}
		#endregion

		#region CheckUpdate
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only new records are checked against existing rates; changes to existing records go
			// through the base checks alone.
			if (Entity.EntityState == CardEntityState.Added)
			{
				OkInsert(messageList);
			}
		}
		#endregion

		#region Custom
		/// <summary>
		/// The bool result is ignored by CheckUpdate, which relies only on the messages this method
		/// adds to the list.
		/// </summary>
		private bool OkInsert(MessageList messageList)
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			DataTable dataTable = new DataTable();

			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@Divisa1", DataType.String, Entity.Divisa1));
			dataParameters.Add(new DataParameter("@Divisa2", DataType.String, Entity.Divisa2));
			dataParameters.Add(new DataParameter("@DataFixing", DataType.Date, Entity.DataFixing));
			dataParameters.Add(new DataParameter("@Fisso", DataType.Boolean, true));

			dataDB.ExecuteStoredProc(dataTable, "STDFixing_AllowInsert", dataParameters);

			// Each returned row can add one message, so several rows give several errors; a code
			// outside 1 to 4 adds nothing.
			foreach (DataRow currentRow in dataTable.Rows)
			{
				if (DataTableHelper.GetField<short>(currentRow, "Messaggio") == TROVATO_CAMBIO_DIRETTO)
				{
					messageList.Add(new MessageItem("In questa data è già stato impostato un cambio diretto", -1, MessageType.Error));
				}

				if (DataTableHelper.GetField<short>(currentRow, "Messaggio") == TROVATO_CAMBIO_INVERSO)
				{
					messageList.Add(new MessageItem("In questa data è già stato impostato un cambio inverso", -1, MessageType.Error));
				}

				if (DataTableHelper.GetField<short>(currentRow, "Messaggio") == TROVATO_CAMBIO_FISSO_DIRETTO)
				{
					messageList.Add(new MessageItem("Tra le due divise è già stato impostato un cambio diretto fisso", -1, MessageType.Error));
				}

				if (DataTableHelper.GetField<short>(currentRow, "Messaggio") == TROVATO_CAMBIO_FISSO_INVERSO)
				{
					messageList.Add(new MessageItem("Tra le due divise è già stato impostato un cambio inverso fisso", -1, MessageType.Error));
				}
			}

			// True only if the whole list is empty, so errors already added by base.CheckUpdate
			// also make this false.
			return messageList.IsEmpty;
		}

		/// <summary>
		/// Typed view of the base class's mBusinessEntity; the cast throws InvalidCastException if
		/// the engine holds another entity type.
		/// </summary>
		protected CambiGiornalieriEntity Entity
		{
			get
			{
				return (CambiGiornalieriEntity)mBusinessEntity;
			}
		}
		#endregion
	}
}
