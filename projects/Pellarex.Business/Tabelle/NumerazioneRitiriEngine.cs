/*
 * Card engine for pickup numbering per year and family type. New cards default to the year of the
 * application date. Copies and template cards get year, last date and last number cleared and the
 * in-use flag reset. A card read for editing gets the in-use flag from
 * ControlliNumerazioniRitiriDataLayer for its family type and year. Before an added record is
 * saved, a message is added if that family type already has a numbering for the year.
 */
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
	public class NumerazioneRitiriEngine : CardEngineBase
	{
		#region Constructors
		protected NumerazioneRitiriEngine(string item)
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
		/// <summary>
		/// Only calls the base implementation.
		/// </summary>
		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
		}

		#endregion

		#region CheckUpdate
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only inserts are checked for an existing year and family type; updates go through
			// the base checks alone.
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
			// Clears the copied year and counters; TipoFamiglia is kept from the source, so a copy
			// stays in the same family.
			SvuotaCampi();
			Entity.NumerazioneRitiriUtilizzata = false;

			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);
			SvuotaCampi();
			Entity.NumerazioneRitiriUtilizzata = false;

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			// The in-use lookup is skipped when the card is only being browsed, so the flag keeps
			// whatever the base read gave it.
			if (!onlyBrowsing)
			{
				var dataLayer = CreateDataLayer<ControlliNumerazioniRitiriDataLayer>("ControlliNumerazioniRitiriDataLayer");
				Entity.NumerazioneRitiriUtilizzata = dataLayer.NumerazioneRitiriUtilizzata(Entity.TipoFamiglia, Entity.Anno);
			}

			return Entity;
		}

		/// <summary>
		/// A duplicate needs both the year and the family type to match, so the same year can hold
		/// one numbering for each family type. The result is true only if the whole list is empty;
		/// CheckUpdate ignores it.
		/// </summary>
		protected virtual bool OkAggiorna(MessageList messageList)
		{
			DataDB serverDB = DataDBFactory.DBCreate();
			DataTable dtResults = new DataTable();

			DataParameters dataParameters = new DataParameters();
			StringBuilder sqlCommand = new StringBuilder();

			dataParameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
			dataParameters.Add(new DataParameter("@TipoFamiglia", DataType.Int, Entity.TipoFamiglia));

			sqlCommand.Append("SELECT TOP 1 IdClasse ");
			sqlCommand.Append("FROM TRANumerazioneRitiri ");
			sqlCommand.Append("WHERE Anno = @Anno ");
			sqlCommand.Append("AND TipoFamiglia = @TipoFamiglia ");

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

		protected NumerazioneRitiriEntity Entity
		{
			get
			{
				return (NumerazioneRitiriEntity)mBusinessEntity;
			}
		}
		#endregion
	}
}
