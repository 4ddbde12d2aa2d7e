/*
 * Manages module cards (QLTModuloTesta) that keep revisions by CodModulo and carry three child row
 * sets: collaudo cycle, action list and questionnaire. Reads set the revision flags, to defaults
 * for a blank or copied card and by querying the table for a stored one. Before saving,
 * PrepareUpdate recomputes PunteggioMassimo from the rows that match TipoModulo and, for a new
 * revision, the next IdRevisione. Update then gives a new revision a fresh IdModulo and moves
 * every child row onto it as an Added row, so the base save writes the header and rows under the
 * new id.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Linq;
using System.Text;

namespace Pellarex.Qualita {
	public class ModuloEngine : CardEngineBase {

		protected ModuloEntity Entity { get { return (ModuloEntity)mBusinessEntity; } }

		protected ModuloEngine(string item)
			: base(item) {
		}

		protected override AbstractCardEntity Read() {
			base.Read();

			// A blank card starts at revision 1, flagged latest and only, dated with the current
			// application date.
			Entity.DataEmissione = UserContext.Current.DataApplicazione;
			Entity.IdRevisione = 1;
			Entity.UltimaRevisione = true;
			Entity.UnicaRevisione = true;

			// Measurements default to two decimal places on a blank card.
			Entity.DecimaliMisure = 2;

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);

			// A stored card keeps its loaded date and revision; only the two revision flags are
			// computed from the table.
			CheckUltimaRevisione();
			CheckUnicaRevisione();

			return Entity;
		}

		/// <summary>
		/// A copied card becomes a fresh first revision, and IsDuplica records that it was created
		/// by copying.
		/// </summary>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
			base.ReadFromEntity(entity);

			Entity.NuovaRevisione = false;
			Entity.IdRevisione = 1;
			Entity.UltimaRevisione = true;
			Entity.UnicaRevisione = true;
			Entity.IsDuplica = true;

			return Entity;
		}

		/// <summary>
		/// A card built from a template gets the same defaults as a copied one, IsDuplica included.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName) {
			base.ReadFromTemplate(templateName);

			Entity.NuovaRevisione = false;
			Entity.IdRevisione = 1;
			Entity.UltimaRevisione = true;
			Entity.UnicaRevisione = true;
			Entity.IsDuplica = true;

			return Entity;
		}

		protected override void PrepareUpdate() {
			base.PrepareUpdate();

			// Example: questionnaire rows scoring 10, 5 and 5 give a PunteggioMassimo of 20. Rows
			// from the other sets are ignored, and for any other TipoModulo the stored value is
			// kept.
			if (Entity.TipoModulo == TipoModulo.Questionario) {
				this.Entity.PunteggioMassimo = Entity.RigheModuloQuestionario.Sum(a => a.PunteggioMassimo);
			}

			if (Entity.TipoModulo == TipoModulo.CicloCollaudo) {
				this.Entity.PunteggioMassimo = Entity.RigheModuloCicloCollaudo.Sum(a => a.PunteggioMassimo);
			}

			if (this.Entity.NuovaRevisione) {
				DataDB db = DataDBFactory.DBCreate();
				StringBuilder sb = new StringBuilder();
				System.Data.DataTable dt = new System.Data.DataTable();
				DataParameters par = new DataParameters();
				par.Add(new DataParameter("@Modulo", DataType.String, this.Entity.CodModulo));
				Entity.State = EntityState.Added;
				sb.Clear();
				// Example: for a CodModulo with revisions 1 and 2 this gives 3. IsNull turns null
				// revisions into 0, so all-null revisions give 1.
				sb.Append("SELECT MAX(IsNull(IdRevisione, 0)) + 1 AS NewIdRevisione FROM QLTModuloTesta WHERE CodModulo = @Modulo");
				db.ExecuteRead(dt, sb.ToString(), par);
				if (dt.Rows.Count > 0) {
					Entity.IdRevisione = Pellarex.EstroAF.DataTableHelper.GetField<int>(dt.Rows[0], "NewIdRevisione");
				}
			}
		}

		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);

			// The duplicate-code check runs only for Added cards, so saving an existing module is
			// not rejected because of its own row.
			if (Entity.EntityState == CardEntityState.Added) {
				this.CheckCodiceDuplicato(messageList);
			}
		}

		private void CheckCodiceDuplicato(MessageList messageList) {
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sb = new StringBuilder();
			DataParameters par = new DataParameters();
			par.Add(new DataParameter("CodModulo", DataType.String, Entity.CodModulo));
			sb.Append("SELECT COUNT(CodModulo) FROM QLTModuloTesta WHERE CodModulo = @CodModulo");
			// Any existing row with the same CodModulo adds the error message, which blocks the
			// save through the message list.
			if (db.ExecuteScalar<int>(sb.ToString(), par) > 0) {
				messageList.Add(new MessageItem("Codice già utilizzato", -1));
			}
		}

		protected override void Update(DataDB db) {
			if (Entity.NuovaRevisione) {
				Entity.State = EntityState.Added;
				// The new header id has to be set before the child rows are relinked, because each
				// row copies Entity.IdModulo.
				Entity.IdModulo = GetNextCounter("QLTModuloTesta");
				// Every row in all three sets is moved to the new id and marked Added, so the base
				// save writes copies under the new revision instead of updating the previous
				// revision's rows.
				this.Entity.RigheModuloCicloCollaudo.ToList().ForEach(a => {
					a.IdModulo = Entity.IdModulo;
					a.State = EntityState.Added;
				});
				this.Entity.RigheModuloListaAzioni.ToList().ForEach(a => {
					a.IdModulo = Entity.IdModulo;
					a.State = EntityState.Added;
				});
				this.Entity.RigheModuloQuestionario.ToList().ForEach(a => {
					a.IdModulo = Entity.IdModulo;
					a.State = EntityState.Added;
				});
			}
			base.Update(db);
		}

		protected override void UpdateDataBag(DataBag dataBag) {
			base.UpdateDataBag(dataBag);

			// The id is added only when the base call has not already put it in the bag; the
			// revision and the recomputed score are always returned.
			if (!dataBag.Contains("IdModulo"))
				dataBag.Add("IdModulo", this.Entity.IdModulo);

			dataBag.Add("IdRevisione", Entity.IdRevisione);
			dataBag.Add("PunteggioMassimo", this.Entity.PunteggioMassimo);
		}

		private void CheckUltimaRevisione() {
			DataDB db = DataDBFactory.DBCreate();
			DataParameters par = new DataParameters();
			par.Add(new DataParameter("Modulo", DataType.String, Entity.CodModulo));
			const string sqlPreconditionQuery =
				@"SELECT TOP 1 IdRevisione
                           FROM QLTModuloTesta
                           WHERE CodModulo = @Modulo
                           ORDER BY IdRevisione DESC";
			// The card is the latest revision when its IdRevisione equals the highest stored for
			// its CodModulo. Example: with revisions 1 to 3, revision 3 gives true.
			if (db.ExecuteScalar<int>(sqlPreconditionQuery, par) == Entity.IdRevisione) {
				Entity.UltimaRevisione = true;
			} else {
				Entity.UltimaRevisione = false;
			}
		}

		private void CheckUnicaRevisione() {
			DataDB db = DataDBFactory.DBCreate();
			DataParameters par = new DataParameters();
			par.Add(new DataParameter("Modulo", DataType.String, Entity.CodModulo));
			const string sqlPreconditionQuery =
				@"SELECT COUNT(IdRevisione)
                           FROM QLTModuloTesta
                           WHERE CodModulo = @Modulo";
			// Exactly one stored row for the CodModulo makes this the only revision; more rows set
			// the flag false.
			if (db.ExecuteScalar<int>(sqlPreconditionQuery, par) == 1) {
				Entity.UnicaRevisione = true;
			} else {
				Entity.UnicaRevisione = false;
			}
		}
	}
}
