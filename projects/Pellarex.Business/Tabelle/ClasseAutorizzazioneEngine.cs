/*
 * Card engine for authorization classes. Every read sets AbilitaScalata and copies the
 * payment-list authorization setting from the company parameters when they are valid. New and
 * copied cards always allow escalation. A card read by key allows it only if neither ATTProprieta
 * nor PASProprieta refers to the class. When the SignBook module is licensed, added or modified
 * cards are checked so that each signing user is a SignBook operator and there is at most one
 * first signer and one second signer.
 */
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
	public class ClasseAutorizzazioneEngine : CardEngineBase
	{
		#region Constructors
		protected ClasseAutorizzazioneEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read

		#endregion

		#region CheckUpdate
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// SignBook rules apply only when the module is licensed, and only to added or modified
			// records.
			if (LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
			{
				CardEntityState state = Entity.EntityState;
				if (state == CardEntityState.Added || state == CardEntityState.Modified)
				{
					CheckUpdateSignBook(messageList);
				}
			}
		}
		#endregion

		#region Custom
		protected ClasseAutorizzazioneEntity Entity
		{
			get
			{
				return (ClasseAutorizzazioneEntity)mBusinessEntity;
			}
		}
		#endregion

		protected override AbstractCardEntity Read()
		{
			base.Read();

			// A new card has no stored references yet, so escalation is enabled without a database
			// check.
			Entity.AbilitaScalata = true;

			ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			// If the parameters are not valid, AbilitaDistintaPagamenti keeps the value the base
			// read gave it.
			if (parametri.IsValid)
			{
				Entity.AbilitaDistintaPagamenti = parametri.AutorizzazioniDistintaPagamenti;
			}

			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			// A copied card is treated like a new one: escalation is enabled regardless of the
			// source record.
			Entity.AbilitaScalata = true;

			ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			if (parametri.IsValid)
			{
				Entity.AbilitaDistintaPagamenti = parametri.AutorizzazioniDistintaPagamenti;
			}

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			// Needs Entity.CodClasse, so it must run after base.Read has loaded the record.
			Entity.AbilitaScalata = LeggiAbilitazioneScalata();

			ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			if (parametri.IsValid)
			{
				Entity.AbilitaDistintaPagamenti = parametri.AutorizzazioniDistintaPagamenti;
			}

			return Entity;
		}

		/// <summary>
		/// Returns false as soon as either table holds a row with this class code, so the
		/// ATTProprieta match short-circuits the PASProprieta query. The same DataTable is reused,
		/// which is possible because the second query runs only when the first returned no rows.
		/// </summary>
		protected virtual bool LeggiAbilitazioneScalata()
		{
			DataDB dataDB = DataDBFactory.DBCreate();
			StringBuilder sqlCommand = new StringBuilder();
			DataTable dataTableResults = new DataTable();
			sqlCommand.Clear();
			sqlCommand.Append("SELECT ClasseAutorizzazione FROM ATTProprieta ");
			sqlCommand.Append("WHERE ClasseAutorizzazione = @CodClasse ");
			dataDB.ExecuteRead(dataTableResults, sqlCommand.ToString(), new DataParameter("@CodClasse", DataType.String, Entity.CodClasse));

			if (dataTableResults.Rows.Count > 0)
			{
				return false;
			}

			sqlCommand.Clear();
			sqlCommand.Append("SELECT ClasseAutorizzazione FROM PASProprieta ");
			sqlCommand.Append("WHERE ClasseAutorizzazione = @CodClasse ");
			dataDB.ExecuteRead(dataTableResults, sqlCommand.ToString(), new DataParameter("@CodClasse", DataType.String, Entity.CodClasse));

			if (dataTableResults.Rows.Count > 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only rows marked FirmaSignBook are counted or checked. An error is added per bad user,
		/// plus one error for each signer type that appears more than once; for example, two rows
		/// of type Primo add a single error.
		/// </summary>
		protected virtual void CheckUpdateSignBook(MessageList messageList)
		{
			int countFirmatario = 0;
			int countFirmatarioDelegato = 0;

			foreach (RigaUtenti currentRow in Entity.RigheUtenti)
			{
				if (currentRow.FirmaSignBook)
				{
					// True means the user is not a valid SignBook operator, so the error is
					// raised.
					if (TipoFirmatarioOperatore(currentRow.UtenteAutorizzazione))
					{
						messageList.Add(new MessageItem("Tipologia Utente SignBook errato per l'utente {0}", -1, MessageType.Error, new string[] { currentRow.UtenteAutorizzazione }));
					}

					if (currentRow.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Primo)
					{
						countFirmatario++;
					}

					if (currentRow.TipoFirmatarioSignBook == TipoFirmatarioSignBook.Secondo)
					{
						countFirmatarioDelegato++;
					}
				}
			}

			if (countFirmatario > 1)
			{
				messageList.Add(new MessageItem("Numero Firmatari di tipo Primo Firmatario errato (max.1)", -1, MessageType.Error));
			}
			if (countFirmatarioDelegato > 1)
			{
				messageList.Add(new MessageItem("Numero Firmatari di tipo Secondo Firmatario errato (max.1)", -1, MessageType.Error));
			}
		}

		/// <summary>
		/// Starts at true, so a user who is unknown or not valid also counts as wrong; only a valid
		/// user of type Operatore returns false.
		/// </summary>
		private bool TipoFirmatarioOperatore(string utente)
		{
			bool esito = true;
			UtenteSignBook firmatario = AlbeTorCommon.GetFirmatarioSignBook(AlbeTor, utente);
			if (firmatario.IsValid)
			{
				if (firmatario.TipoUtenteSignBook == TipoUtenteSignBook.Operatore)
				{
					esito = false;
				}
			}

			return esito;
		}
	}
}
