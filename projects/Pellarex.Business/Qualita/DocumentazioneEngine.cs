/*
 * Manages documentation cards that keep a revision history: one Codice can have several
 * QLTDocumentazione rows, told apart by NrRevisione. Reads set the UltimaRevisione and
 * UnicaRevisione flags, to defaults for a blank or copied card and by querying the table for a
 * stored one. When NuovaRevisione is set, PrepareUpdate works out the next NrRevisione, and Update
 * marks the entity Added with a fresh IdDocumentazione before the base save. UpdateDataBag then
 * returns the id and revision number to the caller.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Qualita {
	public class DocumentazioneEngine : CardEngineBase {

		protected DocumentazioneEntity Entity { get { return (DocumentazioneEntity)mBusinessEntity; } }

		protected DocumentazioneEngine(string item)
			: base(item) {
		}

		protected override AbstractCardEntity Read() {
			base.Read();

			// A blank card defaults to the current application date and to revision 1, flagged as
			// both the latest and the only revision.
			Entity.DataEmissione = UserContext.Current.DataApplicazione;
			Entity.NrRevisione = 1;
			Entity.UltimaRevisione = true;
			Entity.UnicaRevisione = true;

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);

			// A stored card also has DataEmissione overwritten with the current application date;
			// the revision flags are then computed from the table.
			Entity.DataEmissione = UserContext.Current.DataApplicazione;

			CheckUltimaRevisione();
			CheckUnicaRevisione();

			return Entity;
		}

		/// <summary>
		/// A card copied from another entity starts as a fresh first revision, not as a new
		/// revision of its source.
		/// </summary>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
			base.ReadFromEntity(entity);

			Entity.NuovaRevisione = false;
			Entity.NrRevisione = 1;
			Entity.UltimaRevisione = true;
			Entity.UnicaRevisione = true;

			return Entity;
		}

		/// <summary>
		/// A card built from a template gets the same first-revision defaults as a copied one.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName) {
			base.ReadFromTemplate(templateName);

			Entity.NuovaRevisione = false;
			Entity.NrRevisione = 1;
			Entity.UltimaRevisione = true;
			Entity.UnicaRevisione = true;

			return Entity;
		}

		protected override void PrepareUpdate() {
			base.PrepareUpdate();

			if (this.Entity.NuovaRevisione) {
				DataDB db = DataDBFactory.DBCreate();
				StringBuilder sb = new StringBuilder();
				System.Data.DataTable dt = new System.Data.DataTable();
				DataParameters par = new DataParameters();
				par.Add(new DataParameter("@IdDocumentazione", DataType.Int, this.Entity.IdDocumentazione));
				// The entity is marked Added here, before validation, and Update marks it again
				// before saving.
				Entity.State = EntityState.Added;
				sb.Clear();
				// Example: for rows with revisions 1 and 2 this gives 3. IsNull turns a null
				// revision into 0, so rows whose revisions are all null give 1.
				sb.Append("SELECT MAX(IsNull(NrRevisione, 0)) + 1 AS NewIdRevisione FROM QLTDocumentazione WHERE IdDocumentazione = @IdDocumentazione");
				db.ExecuteRead(dt, sb.ToString(), par);
				if (dt.Rows.Count > 0) {
					Entity.NrRevisione = Pellarex.EstroAF.DataTableHelper.GetField<int>(dt.Rows[0], "NewIdRevisione");
				}
			}
		}

		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);

			// Only Added cards are checked, so saving an existing card is not rejected because of
			// its own row.
			if (Entity.EntityState == CardEntityState.Added) {
				this.CheckCodiceDuplicato(messageList);
			}
		}

		private void CheckCodiceDuplicato(MessageList messageList) {
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sb = new StringBuilder();
			DataParameters par = new DataParameters();
			par.Add(new DataParameter("Codice", DataType.String, Entity.Codice));
			sb.Append("SELECT COUNT(Codice) FROM QLTDocumentazione WHERE Codice = @Codice");
			// Any existing row with the same Codice adds the error message, which blocks the save
			// through the message list.
			if (db.ExecuteScalar<int>(sb.ToString(), par) > 0) {
				messageList.Add(new MessageItem("Codice già utilizzato", -1));
			}
		}

		protected override void Update(DataDB db) {
			if (Entity.NuovaRevisione) {
				Entity.State = EntityState.Added;
				// The new revision takes its id from the QLTDocumentazione counter, so the saved
				// row carries a new id, not the id it was read from.
				Entity.IdDocumentazione = GetNextCounter("QLTDocumentazione");
			}
			base.Update(db);
		}

		protected override void UpdateDataBag(DataBag dataBag) {
			base.UpdateDataBag(dataBag);

			// The id is added only when the base call has not already put it in the bag.
			// NrRevisione is always added, so the caller gets a revision number computed in
			// PrepareUpdate.
			if (!dataBag.Contains("IdDocumentazione"))
				dataBag.Add("IdDocumentazione", this.Entity.IdDocumentazione);

			dataBag.Add("NrRevisione", Entity.NrRevisione);
		}

		private void CheckUltimaRevisione() {
			DataDB db = DataDBFactory.DBCreate();
			DataParameters par = new DataParameters();
			par.Add(new DataParameter("Codice", DataType.String, Entity.Codice));
			const string sqlPreconditionQuery =
				@"SELECT TOP 1 NrRevisione
                           FROM QLTDocumentazione
                           WHERE Codice = @Codice
                           ORDER BY NrRevisione DESC";
			// The card is the latest revision when its NrRevisione equals the highest stored for
			// its Codice. Example: with stored revisions 1 to 3, a card loaded at 3 gives true and
			// one at 2 gives false.
			if (db.ExecuteScalar<int>(sqlPreconditionQuery, par) == Entity.NrRevisione) {
				Entity.UltimaRevisione = true;
			} else {
				Entity.UltimaRevisione = false;
			}
		}

		private void CheckUnicaRevisione() {
			DataDB db = DataDBFactory.DBCreate();
			DataParameters par = new DataParameters();
			par.Add(new DataParameter("Codice", DataType.String, Entity.Codice));
			const string sqlPreconditionQuery =
				@"SELECT COUNT(NrRevisione)
                           FROM QLTDocumentazione
                           WHERE Codice = @Codice";
			// Exactly one stored row for the Codice makes this the only revision; two or more rows
			// set the flag false.
			if (db.ExecuteScalar<int>(sqlPreconditionQuery, par) == 1) {
				Entity.UnicaRevisione = true;
			} else {
				Entity.UnicaRevisione = false;
			}
		}
	}
}
