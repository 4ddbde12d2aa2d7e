/*
 * Drives the card for a payment batch: it points inherited lookups at payment-specific views,
 * toggles the read-only state of the value-date and execution-date controls, and decides which
 * actions are available. Before a Modify on a batch whose SEPA/RIBA file is already generated, it
 * asks for confirmation and adds a "not performed" message to the returned list if the user
 * declines. The two custom actions fill a server-side entity with this batch's date and number,
 * then open a wizard or a report. Both actions depend on mServerCommand, which OnInit creates.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Distinte {
	public class DistintePagamentiManager : DistinteIncassiPagamentiManager {
		#region Constructors
		public DistintePagamentiManager() {
		}
		#endregion

		#region Proprietà
		public DistintePagamentiEntity Entity {
			get {
				// Casting through object lets the compiler accept the conversion whatever
				// mEntity's declared type is; a different runtime type throws
				// InvalidCastException.
				return (DistintePagamentiEntity)(object)mEntity;
			}
		}
		public ControlDescriptor DataValutaBeneficiario { get; protected set; }
		public ControlDescriptor DataEsecuzione { get; protected set; }
		#endregion

		#region Metodi
		public override void OnInit() {
			base.OnInit();
			mServerCommand = this.CreateCommand<ActiveCardCommand>();
		}
		protected override void OnDataLoaded() {
			base.OnDataLoaded();
			this.ClasseNumerazione.ViewName = "NumerazioneDistintePagamenti";
			this.RigheDettaglio_DescrizioneBancaCliFor.ViewName = "BancheFornitoriLinked";
		}
		protected override void OnDataChanged(DataChangedEventArgs e) {
			base.OnDataChanged(e);
			switch (e.Property) {
				case "DataValutaBeneficiario":
					// Locks the execution date only when the company value date is empty and the
					// beneficiary date is set. For example, a filled beneficiary date with a null
					// company date gives true.
					DataEsecuzione.IsReadOnly = DBHelper.IsNullDate(Entity.DataValutaAzienda) && !DBHelper.IsNullDate(Entity.DataValutaBeneficiario);
					break;
				case "DataValutaAzienda":
					// Mirror rule: the beneficiary date is locked only when it is empty and the
					// company value date is set.
					DataValutaBeneficiario.IsReadOnly = DBHelper.IsNullDate(Entity.DataValutaBeneficiario) && !DBHelper.IsNullDate(Entity.DataValutaAzienda);
					break;
			}
		}
		protected override MessageList OnBeforeAction(string action) {
			var result = base.OnBeforeAction(action);
			// The && chain stops early, so the prompt appears only for Modify on a generated
			// batch. The base method may return null, hence the list is created on demand.
			if (action == "Modify" && Entity.FileGenerato && ClientCommand.ShowUserMessage(new MessageItem("Attenzione: Il file SEPA/RIBA relativo alla Distinta risulta già generato.\nSi desidera Continuare?", -1, MessageType.Question), UserMessageButton.YesNo) == UserMessageResult.No) {
				if (result == null) {
					result = new MessageList();
				}
				result.Add(new MessageItem("Modifica non effettuata", -1));
			}
			return result;
		}
		protected override void OnAction(string action) {
			base.OnAction(action);
			switch (action) {
				case "StampaLettera":
					StampaLettera();
					break;
				case "GeneraFileXML":
					GeneraFileXML();
					break;
			}
		}
		protected override bool OnAllowAction(string action) {
			switch (action) {
				case "GeneraFileXML":
					// Unlike StampaLettera, XML generation also requires a single-currency batch.
					return !Entity.RigheScadenzeMS.Master.IsEmpty && !Entity.UsaContoCassa && Entity.EntityState == CardEntityState.Valid && !Entity.DistintaDiviseDiverse;
				case "StampaLettera":
					return !Entity.RigheScadenzeMS.Master.IsEmpty && !Entity.UsaContoCassa && Entity.EntityState == CardEntityState.Valid;
				case "Delete":
				case "Modify":
					return OnAllowAction_Autorizzazioni();
				default:
					return base.OnAllowAction(action);
			}
		}
		protected override void OnAfterAction(string action) {
			base.OnAfterAction(action);
			if (action == "Insert" || action == "Modify") {
				// Re-applies both locking rules together after Insert or Modify.
				DataValutaBeneficiario.IsReadOnly = DBHelper.IsNullDate(Entity.DataValutaBeneficiario) && !DBHelper.IsNullDate(Entity.DataValutaAzienda);
				DataEsecuzione.IsReadOnly = DBHelper.IsNullDate(Entity.DataValutaAzienda) && !DBHelper.IsNullDate(Entity.DataValutaBeneficiario);
			}
		}
		private void GeneraFileXML() {
			var generazFileEntity = mServerCommand.GetEntity<GenerazioneFileBonificiEntity>("GenerazioneFileSEPA");
			generazFileEntity.BancaDitta = Entity.BancaDitta;
			generazFileEntity.DallaDataDistinta = Entity.DataDistinta;
			// Using the same date and number as both range bounds limits the wizard to this batch
			// alone.
			generazFileEntity.AllaDataDistinta = Entity.DataDistinta;
			generazFileEntity.DalNumeroDistinta = Entity.NumeroDistinta;
			generazFileEntity.AlNumeroDistinta = Entity.NumeroDistinta;
			generazFileEntity.TipoDistintaContabilizzare = TipoFileGenerazioneAmmistrazione.BONXML;
			ClientCommand.ShowWizard("GenerazioneFileSEPA", generazFileEntity);
		}
		private void StampaLettera() {
			var bonificiEntity = mServerCommand.GetEntity<BonificiEntity>("RptBonifici");
			bonificiEntity.DataDistintaDa = Entity.DataDistinta;
			bonificiEntity.DataDistintaA = Entity.DataDistinta;
			bonificiEntity.NumeroDistintaDa = Entity.NumeroDistinta;
			bonificiEntity.NumeroDistintaA = Entity.NumeroDistinta;
			// Domestic when the batch currency equals the current user's base currency, otherwise
			// international.
			bonificiEntity.TipologiaBonifico = Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current)
				? TipologiaBonifico.Nazionale
				: TipologiaBonifico.Internazionale;
			ClientCommand.ShowReport("RptBonifici", bonificiEntity);
		}
		protected virtual bool OnAllowAction_Autorizzazioni() {
			var allow = false;
			// Without the authorization module, Delete and Modify are always allowed. With it,
			// they are allowed only in states Nessuno or Caricata.
			if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze)) {
				if (Entity.StatoAutorizzazione == StatoAutorizzazioneScadenze.Nessuno || Entity.StatoAutorizzazione == StatoAutorizzazioneScadenze.Caricata) {
					allow = true;
				}
			} else {
				allow = true;
			}
			return allow;
		}
		#endregion
	}
}
