/*
 * Card engine that maintains the variant configuration rules of one article, keyed by
 * Entity.Articolo. Reading loads the rule's variant categories, then the article's other
 * categories not yet used, then, for each category, its constraints and their value pairs as a
 * master/detail list. Saving deletes and rewrites: PrepareUpdate gathers every constraint and
 * value row into mRigheVincoli and mRigheValori, CheckUpdate warns about constraints given in both
 * directions, DeletePreviousData removes all rows of the article, and Update writes them back. The
 * two lists carry state between these steps, so PrepareUpdate must run before CheckUpdate and
 * Update.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;

using System.Text;using Pellarex.Magazzino;
using System.Linq;

namespace Pellarex.Anagrafiche
{
	public class RegoleConfigurazioneEngine : ActiveCardEngineBase
	{
		#region Properties

		/// <summary>
		/// Hides the base Entity; the direct cast throws InvalidCastException if mBusinessEntity
		/// has another type.
		/// </summary>
		public new RegoleConfigurazioneEntity Entity { get { return (RegoleConfigurazioneEntity)mBusinessEntity; } }

		#endregion

		#region Members

		/// <summary>
		/// Rebuilt by PrepareUpdate on every save, then read by CheckUpdate and SalvaVincoli.
		/// </summary>
		private List<RigaVincolo> mRigheVincoli;
		private List<RigaValore> mRigheValori;

		#endregion

		#region Ctor

		protected RegoleConfigurazioneEngine(string item) : base(item) 
		{
			mRigheVincoli = new List<RigaVincolo>();
			mRigheValori = new List<RigaValore>();
		}

		#endregion

		#region ActiveCardEngineBase Members

		/// <summary>
		/// The parameterless Read loads no variant, category or constraint data.
		/// </summary>
		protected override AbstractActiveCardEntity Read()
		{
			base.Read();
			return Entity;
		}
		/// <summary>
		/// Order matters: the article categories are filtered against the rows loaded just before,
		/// and constraints are read for each loaded row.
		/// </summary>
		protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			CaricaCategorieVariantiOpzioni();
			CaricaCategorieVariantiOpzioniArticolo();
			CaricaVincoli();
			return Entity;
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
			// Cleared first so that a second save does not queue rows twice.
			mRigheVincoli.Clear();
			mRigheValori.Clear();
			// Only rows with at least one constraint contribute. Each constraint and value row is
			// marked Modified before being queued.
			foreach (RigaSelezioneVariante riga in Entity.RigheSelezioneVariante.Where(a => a.RigheVincoli.Master != null && a.RigheVincoli.Master.Count() > 0))
			{
				riga.RigheVincoli.Master.ToList().ForEach(a => a.State = EntityState.Modified);
				mRigheVincoli.AddRange(riga.RigheVincoli.Master);
				riga.RigheVincoli.UnfilteredSlave.ToList().ForEach(a => a.State = EntityState.Modified);
				mRigheValori.AddRange(riga.RigheVincoli.UnfilteredSlave);
			}

		}

		/// <summary>
		/// The article-wide deletes run on the same db as the base delete.
		/// </summary>
		protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
		{
			base.DeletePreviousData(db, primaryKeyValue);

			CancellaCategorieVariantiOpzioni(db);
			CancellaVincoli(db);
		}
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
			// Example: with constraints X→Y and Y→X, the first pass finds the reverse pair and,
			// since no message names both X and Y, adds a warning; the second pass finds that
			// message and adds nothing, so there is one warning per pair.
			foreach (RigaVincolo vincolo in mRigheVincoli)
			{
				if (mRigheVincoli.Where(a => a.CodiceCategoriaVariante1 == vincolo.CodiceCategoriaVariante2 && 
											 a.CodiceCategoriaVariante2 == vincolo.CodiceCategoriaVariante1).FirstOrDefault() != null && 
					messageList.Where(a=> a.Text.Contains(vincolo.CodiceCategoriaVariante1) && a.Text.Contains(vincolo.CodiceCategoriaVariante2)).FirstOrDefault() == null)
					messageList.Add(new MessageItem("Impossibile salvare: il vincolo tra {0} e {1} specificato più volte.", -1, MessageType.Warning, vincolo.CodiceCategoriaVariante1, vincolo.CodiceCategoriaVariante2));
			}
		}

		protected override void Update(DataDB db)
		{
			base.Update(db);
			// In any other state nothing is written back.
			if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
			{
				SalvaCategorieVariantiOpzioni(db);
				SalvaVincoli(db);
			}
		}

		#endregion

		#region Private

		private void CaricaCategorieVariantiOpzioniArticolo()
		{
			// An article category is added only when no rule row already has its code.
			Entity.CodiciCategorieVariantiOpzioniArticolo.Clear();
			foreach (CategoriaVarianteOpzione categoria in AlbeTorCommon.GetCategoreVariantiOpzioni(this.AlbeTor, this.Entity.Articolo))
			{
				// Escludo quelle presenti sulle regole di configurazione
				if (Entity.RigheSelezioneVariante.Where(a => a.Codice == categoria.Codice).FirstOrDefault() == null)
					Entity.CodiciCategorieVariantiOpzioniArticolo.Add(categoria.Codice);
			}
		}

		private void CaricaCategorieVariantiOpzioni()
		{
			Entity.RigheSelezioneVariante.Clear();
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sql = new StringBuilder();
			DataParameters param = new DataParameters();
			param.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
			sql.Append(@"SELECT *, Descrizione1 = V.Descrizione
                         FROM MAGRegoleConfigurazioneVarianti
                         INNER JOIN MAGVariantiTeste V ON MAGRegoleConfigurazioneVarianti.CodCatVariante = V.CodCategoriaVariante
                         WHERE CodArt = @Articolo ORDER BY IdRiga");
			
			// Replaces the list object with the query result, so the earlier Clear acted on the
			// old list.
			Entity.RigheSelezioneVariante = new ObservableList<RigaSelezioneVariante>(db.ExecuteRead<List<RigaSelezioneVariante>>(sql.ToString(), param));
		}

		/// <summary>
		/// For each row, reads the constraints whose first category is the row's code.
		/// RelationInfo, the article code followed by IdVincolo as text (ART1 and 7 give ART17),
		/// links each constraint to its values. Rows without constraints keep whatever RigheVincoli
		/// they already hold.
		/// </summary>
		private void CaricaVincoli()
		{
			foreach (RigaSelezioneVariante riga in Entity.RigheSelezioneVariante)
			{
				DataDB db = DataDBFactory.DBCreate();
				DataParameters param = new DataParameters();
				param.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
				param.Add(new DataParameter("Codice", DataType.String, riga.Codice));
				string cmd = @"SELECT MAGRegoleConfigurazioneVincoli.*, Descrizione1 = V1.Descrizione, Descrizione2 = V2.Descrizione, RelationInfo = CodArt + CAST(IdVincolo AS VARCHAR(10)) 
                                     FROM MAGRegoleConfigurazioneVincoli 
                                     INNER JOIN MAGVariantiTeste V1 ON MAGRegoleConfigurazioneVincoli.CodCatVariante1 = V1.CodCategoriaVariante
                                     INNER JOIN MAGVariantiTeste V2 ON MAGRegoleConfigurazioneVincoli.CodCatVariante2 = V2.CodCategoriaVariante
                                     WHERE CodArt = @Articolo AND CodCatVariante1 = @Codice";
				List<RigaVincolo> vincoli = db.ExecuteRead<List<RigaVincolo>>(cmd, param);
				if (vincoli.Count() > 0)
				{
					int idVincolo = vincoli.FirstOrDefault().IdVincolo;
					param.Add(new DataParameter("IdVincolo", DataType.Int, idVincolo));
					string cmdValori = @"SELECT V.*, Variante1 = R1.CodVariante, Variante2 = R2.CodVariante, Descrizione1 = R1.Descrizione, Descrizione2 = R2.Descrizione, RelationInfo = V.CodArt + CAST(V.IdVincolo AS VARCHAR(10)) 
                                        FROM MAGRegoleConfigurazioneValori V
                                        INNER JOIN MAGVariantiRighe R1 
	                                       ON V.IdVariante1 = R1.IdVariante
                                        INNER JOIN MAGVariantiRighe R2
	                                       ON V.IdVariante2 = R2.IdVariante
                                        WHERE V.CodArt = @Articolo AND V.IdVincolo IN (SELECT IdVincolo FROM MAGRegoleConfigurazioneVincoli WHERE CodArt = @Articolo AND CodCatVariante1 = @Codice)";
					// The values of all the row's constraints are read in one query through a
					// subquery on the same filters.
					var valori = db.ExecuteRead<List<RigaValore>>(cmdValori, param);
					riga.RigheVincoli = new ObservableList1N<RigaVincolo, RigaValore>(vincoli, valori, new PropertyRelation("RelationInfo", "RelationInfo", DataType.String));

					

				}
			}
		}

		private void SalvaCategorieVariantiOpzioni(DataDB db)
		{
			// Every row is marked Modified before ExecuteUpdate, since the previous rows of the
			// article were deleted and all of them must be written again.
			Entity.RigheSelezioneVariante.ToList().ForEach(a => a.State = EntityState.Modified);
			db.ExecuteUpdate(Entity.RigheSelezioneVariante, "SELECT * FROM MAGRegoleConfigurazioneVarianti");
		}

		private void SalvaVincoli(DataDB db)
		{
			db.ExecuteUpdate(mRigheVincoli, "SELECT * FROM MAGRegoleConfigurazioneVincoli");
			db.ExecuteUpdate(mRigheValori, "SELECT * FROM MAGRegoleConfigurazioneValori");
		}

		private void CancellaCategorieVariantiOpzioni(DataDB db)
		{
			DataParameter param = new DataParameter("Articolo", DataType.String, Entity.Articolo);
			string sql = @"DELETE FROM MAGRegoleConfigurazioneVarianti WHERE CodArt = @Articolo";
			db.ExecuteCommand(sql, param);
		}

		/// <summary>
		/// Values are deleted before constraints, so the child rows go before their parent rows.
		/// </summary>
		private void CancellaVincoli(DataDB db)
		{
			DataParameter paramVincoli = new DataParameter("Articolo", DataType.String, Entity.Articolo);
			DataParameter paramValori = new DataParameter("Articolo", DataType.String, Entity.Articolo);
			string sqlValori = @"DELETE FROM MAGRegoleConfigurazioneValori WHERE CodArt = @Articolo";
			db.ExecuteCommand(sqlValori, paramValori);
			string sql = @"DELETE FROM MAGRegoleConfigurazioneVincoli WHERE CodArt = @Articolo";
			db.ExecuteCommand(sql, paramVincoli);
		}

		#endregion
	}
}
