/*
 * Keeps a flag on each attribute category record saying whether any detail rows still use it, and
 * copies its description and view name to those rows on save. When a record is loaded by key, it
 * counts the rows in MAGFamigliaAttributiRighe whose CodCategoriaAttributo matches that key. A
 * record built from another entity is always marked unused. Saving is blocked while the company
 * option for detail attributes is off. On a successful save of a modified record, Descrizione and
 * ViewName are written to every matching detail row.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche {
	public class AnagraficaAttributiEngine : CardEngineBase {

		protected AnagraficaAttributiEngine(string item) : base(item) { }

		protected AnagraficaAttributiEntity Entity { get { return (AnagraficaAttributiEntity)mBusinessEntity; } }

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);

			var sql = @"SELECT COUNT(CodCategoriaAttributo)
			               FROM MAGFamigliaAttributiRighe 
			               WHERE CodCategoriaAttributo = @Pk";

			var dPrms = new DataParameters();
			dPrms.Add(new DataParameter("Pk", DataType.String, pkValue));
			var db = DataDBFactory.DBCreate();
			// A count above zero marks the category as in use: 3 rows gives true, 0 gives false.
			// The query runs on its own connection from DataDBFactory, not on a save transaction.
			Entity.AttributoUtilizzato = db.ExecuteScalar<int>(sql, dPrms) > 0;

			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
			base.ReadFromEntity(entity);
			// No query is run here, so a record built from another entity starts as unused even if
			// its key already has rows.
			Entity.AttributoUtilizzato = false;
			return Entity;
		}

		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);
			// The check reads only the company setting, not the record, so every save fails while
			// the option is off.
			if(!AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli) {
				messageList.Add(new MessageItem("Attivare l'opzione \"Abilita Attributi Dettagli Movimentazione\" nei Parametri Azienda", -1));
			}

		}

		protected override void Update(DataDB db) {
			base.Update(db);


			// Added records skip this step and only the base save runs for them.
			if(Entity.EntityState == CardEntityState.Modified) {

				var sql = @"UPDATE MAGFamigliaAttributiRighe
                           SET Descrizione = @Descrizione,
	                           ViewName = @ViewName
                           WHERE CodCategoriaAttributo = @Pk";

				var dPrms = new DataParameters();
				// Rows are matched on CategoriaAttributo and updated on the same db passed to
				// base.Update, so they share its transaction if it has one.
				dPrms.Add(new DataParameter("Pk", DataType.String, Entity.CategoriaAttributo));
				dPrms.Add(new DataParameter("Descrizione", DataType.String, Entity.Descrizione));
				dPrms.Add(new DataParameter("ViewName", DataType.String, Entity.ViewName));

				db.ExecuteCommand(sql, dPrms);
			}
		}

	}
}
