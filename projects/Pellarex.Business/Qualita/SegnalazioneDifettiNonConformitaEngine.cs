/*
 * Handles defect and non-conformity report cards. A stored read copies the article's lot and
 * serial-number handling flags onto the entity. On save, a new report first receives its next
 * document number, then the base save runs, and finally the linked collaudo report row is pointed
 * at this report, or unlinked on delete. The number and an info message are returned through the
 * data bag.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita {

	public class SegnalazioneDifettiNonConformitaEngine : CardEngineBase {

		protected SegnalazioneDifettiNonConformitaEntity Entity { get { return (SegnalazioneDifettiNonConformitaEntity)mBusinessEntity; } }

		protected SegnalazioneDifettiNonConformitaEngine(string item)
			: base(item) {
		}

		protected override AbstractCardEntity Read() {
			return base.Read();
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);

			// The lot and serial flags are copied only when the article lookup is valid; otherwise
			// the loaded values stay.
			ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, Entity.Articolo);
			if (prodottiArticoli.IsValid) {
				Entity.GestitoLotti = prodottiArticoli.GestitoLotti;
				Entity.GestitoMatricole = prodottiArticoli.GestitoMatricole;
			}

			return Entity;
		}

		protected override void PrepareUpdate() {
			base.PrepareUpdate();
		}

		/// <summary>
		/// Numbering has to run before the base save so that the saved report carries its number.
		/// The report-row link runs afterwards, with whatever IdSegnalazioneDifetto the entity
		/// holds once the save has run.
		/// </summary>
		protected override void Update(DataDB db) {
			UpdateNumerazione(db);
			base.Update(db);
			UpdateRapportoCollaudo(db);
		}

		protected override void UpdateDataBag(DataBag dataBag) {
			base.UpdateDataBag(dataBag);
			dataBag.Add("MsgInfo", Entity.MsgInfo);
			dataBag.Add("NumeroSegnalazione", Entity.NumeroSegnalazione);
		}

		private void UpdateNumerazione(DataDB db) {
			// Only new reports are numbered, so editing or deleting a report keeps its existing
			// NumeroSegnalazione.
			if (Entity.EntityState == CardEntityState.Added) {
				NumerazioneDocumento numerazioneDocumento = SetProssimoNumero(db);
				Entity.NumeroSegnalazione = numerazioneDocumento.NumeroCompleto;
			}
		}

		private NumerazioneDocumento SetProssimoNumero(DataDB db) {
			// The next number comes from the numbering data layer, using the same db as the save,
			// and NumeroCompleto of the result becomes the report's number.
			return CreateDataLayer<NumerazioneSegnalazioneDifettiDataLayer>("NumerazioneSegnalazioneDifettiDataLayer").SetProssimoNumero(db, Entity);
		}

		protected virtual void UpdateRapportoCollaudo(DataDB db) {
			System.Text.StringBuilder sql = new System.Text.StringBuilder();
			DataParameters pars = new DataParameters();

			// On delete the report row's link is set to 0, which clears it; otherwise it is set to
			// this report's id.
			if (Entity.EntityState == CardEntityState.Deleted) {
				pars.Add(new DataParameter("IdSegnalazioneDifetto", DataType.Int, 0));
			} else {
				pars.Add(new DataParameter("IdSegnalazioneDifetto", DataType.Int, Entity.IdSegnalazioneDifetto));
			}

			// The target row is found by IdRapportoLink and IdRigaRapportoLink; when no row
			// matches, the UPDATE changes nothing.
			pars.Add(new DataParameter("IdRapporto", DataType.Int, Entity.IdRapportoLink));
			pars.Add(new DataParameter("IdRiga", DataType.Int, Entity.IdRigaRapportoLink));
			sql.Append("UPDATE QLTRapportoCollaudoRighe ");
			sql.Append("SET IdSegnalazioneDifetto = @IdSegnalazioneDifetto ");
			sql.Append("WHERE IdRapporto = @IdRapporto AND IdRiga = @IdRiga ");

			db.ExecuteCommand(sql.ToString(), pars);
		}
	}
}
