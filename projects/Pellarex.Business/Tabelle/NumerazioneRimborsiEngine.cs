/*
 * Card engine for yearly refund numbering. New cards default to the year of the application date.
 * Copies and template cards get year, last date and last number cleared and the in-use flag reset.
 * A card read for editing gets the in-use flag from NumerazioneRimborsiDataLayer. Before an added
 * record is saved, a message is added if a numbering already exists for that year.
 */
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
	public class NumerazioneRimborsiEngine : CardEngineBase
	{
		#region Constructors
		protected NumerazioneRimborsiEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read()
		{

			base.Read();
			// The cast to short holds for any DateTime year, which ranges from 1 to 9999.
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			return Entity;
		}
		#endregion

		#region Update
		#endregion

		#region CheckUpdate
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only inserts are checked for an existing year; updates go through the base checks
			// alone.
			if (mBusinessEntity.EntityState == CardEntityState.Added)
			{
				OkAggiorna(messageList);
			}
		}

		#endregion

		#region Custom

		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			// Clears the copied year and counters so the new record must get its own year and
			// starts with no last date or number.
			SvuotaCampi();
			Entity.NumerazioneRimborsiUtilizzata = false;

			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);
			SvuotaCampi();
			Entity.NumerazioneRimborsiUtilizzata = false;

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			// The in-use lookup is skipped when the card is only being browsed, so the flag keeps
			// whatever the base read gave it.
			if (!onlyBrowsing)
			{
				var dataLayer = CreateDataLayer<NumerazioneRimborsiDataLayer>("NumerazioneRimborsiDataLayer");
				Entity.NumerazioneRimborsiUtilizzata = dataLayer.NumerazioneGiacenzaUtilizzata(Entity.Anno);
			}

			return Entity;
		}

		/// <summary>
		/// Adds a message when any TRANumerazioneRimborsi row already has this year. The result is
		/// true only if the whole list is empty, including messages from base.CheckUpdate;
		/// CheckUpdate ignores it.
		/// </summary>
		protected virtual bool OkAggiorna(MessageList messageList)
		{
			DataDB serverDB = DataDBFactory.DBCreate();
			DataTable dtResults = new DataTable();

			DataParameters dataParameters = new DataParameters();
			StringBuilder sqlCommand = new StringBuilder();

			dataParameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));

			sqlCommand.Append("SELECT TOP 1 IdClasse ");
			sqlCommand.Append("FROM TRANumerazioneRimborsi ");
			sqlCommand.Append("WHERE Anno = @Anno ");

			serverDB.ExecuteRead(dtResults, sqlCommand.ToString(), dataParameters);

			if (dtResults.Rows.Count > 0)
			{
				messageList.Add(new MessageItem("Numerazione già inserita", -1));
			}

			return messageList.IsEmpty;
		}

		/// <summary>
		/// Year and number become 0, and the date becomes DBHelper.NullDateValue, the value used
		/// here for a missing date.
		/// </summary>
		protected virtual void SvuotaCampi()
		{
			Entity.Anno = 0;
			Entity.UltimaData = DBHelper.NullDateValue;
			Entity.UltimoNumero = 0;
		}

		protected NumerazioneRimborsiEntity Entity
		{
			get
			{
				return (NumerazioneRimborsiEntity)mBusinessEntity;
			}
		}
		#endregion
	}
}
