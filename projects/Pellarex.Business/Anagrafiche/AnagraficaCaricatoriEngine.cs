/*
 * Loads, checks and saves loader master records, which are identified by a numeric IdAnagrafica
 * and by a VAT number and fiscal code. New records get their nation and the company parameters,
 * and are given the next free ID unless IDs are entered by hand. The key, entity and template
 * reads all set up the record through ImpostaAnagraficaInModifica: company parameters, the
 * Movimentata flag, then the nation. On save, the record is checked for missing, malformed and
 * duplicate VAT numbers and fiscal codes. An added record then gets its final ID on the save
 * connection before the base update writes it.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche {
	public class AnagraficaCaricatoriEngine : CardEngineBase {

		#region Construction

		protected AnagraficaCaricatoriEngine(string item) : base(item) { }

		#endregion


		#region Public and overriden methods

		protected AnagraficaCaricatoriEntity Entity { get { return (AnagraficaCaricatoriEntity)mBusinessEntity; } }

		#region Read


		protected override AbstractCardEntity Read() {
			base.Read();
			ImpostaAnagraficaInNuovo();

			ImpostaParametriAzienda();

			// ImpostaParametriAzienda must run first because it sets IdAnagraficaManuale. The ID
			// filled in here comes from a separate connection and is only provisional, because
			// Update works it out again when the record is saved.
			if(!Entity.IdAnagraficaManuale) {
				Entity.IdAnagrafica = ProssimoIdAnagrafica(DataDBFactory.DBCreate());
			}

			return Entity;
		}

		/// <summary>
		/// The key, entity and template reads all end in ImpostaAnagraficaInModifica, so these
		/// records get fresh company parameters, the Movimentata flag and the nation.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			base.Read(pkValue, onlyBrowsing);
			ImpostaAnagraficaInModifica();


			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
			base.ReadFromEntity(entity);
			ImpostaAnagraficaInModifica();

			return Entity;
		}

		protected override AbstractCardEntity ReadFromTemplate(string templateName) {
			base.ReadFromTemplate(templateName);
			ImpostaAnagraficaInModifica();

			return Entity;
		}

		#endregion

		
		#region Update


		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);
			// Records that are neither added nor modified skip every check and raise no messages.
			if(Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) {

				var layer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

				if(String.IsNullOrWhiteSpace(Entity.PartitaIva)) {
					messageList.Add(new MessageItem("Inserire la Partita I.V.A.", -1, "PartitaIva", MessageType.Error));
				}
				else {
					// Format checks run only when the nation type is Italia, so foreign VAT
					// numbers are checked only for presence and duplicates.
					if(Entity.NazioneEDI.TipoNazione == Pellarex.Enum.TipoNazione.Italia && !UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva)) {
						messageList.Add(new MessageItem("Partita I.V.A. non corretta", -1, "PartitaIva", MessageType.Error));
					}

					// The current IdAnagrafica is passed together with the value. Any non-blank
					// name that comes back is reported as a duplicate and named in the message.
					var nomeAnag = layer.EsisteAnagraficaCaricatore("PartitaIva", Entity.IdAnagrafica, Entity.PartitaIva);
					if(!String.IsNullOrWhiteSpace(nomeAnag))
						messageList.Add(new MessageItem("Esiste già un'anagrafica con la stessa Partita Iva : " + nomeAnag, -1, "PartitaIva", MessageType.Error));
				}

				if(String.IsNullOrWhiteSpace(Entity.CodiceFiscale)) {
					messageList.Add(new MessageItem("Inserire il Codice Fiscale", -1, "CodiceFiscale", MessageType.Error));
					// The early return skips the fiscal-code format and duplicate checks, but any
					// VAT messages already added stay in the list.
					return;
				}

				if(Entity.NazioneEDI.TipoNazione == Pellarex.Enum.TipoNazione.Italia && !UtilityGestionale.IsCodiceFiscaleOk(Entity.CodiceFiscale))
					messageList.Add(new MessageItem("Codice Fiscale non corretto", -1, "CodiceFiscale", Entity.ControlloCodiceFiscaleBloccante ? MessageType.Error : MessageType.Warning));

				var nomeAnagCF = layer.EsisteAnagraficaCaricatore("CodiceFiscale", Entity.IdAnagrafica, Entity.CodiceFiscale);
				if(!String.IsNullOrWhiteSpace(nomeAnagCF))
					messageList.Add(new MessageItem("Esiste già un'anagrafica con il Codice Fiscale : " + nomeAnagCF, -1, "CodiceFiscale", MessageType.Error));

			}
		}
		protected override void Update(DataDB db) {
			// The ID is taken again on the same db as the insert, just before base.Update writes
			// the record. A manual ID entered by the user is kept.
			if(Entity.EntityState == CardEntityState.Added && !Entity.IdAnagraficaManuale) {
				Entity.IdAnagrafica = ProssimoIdAnagrafica(db);
			}

			base.Update(db);
		}

		protected override void PrepareUpdate() {
			base.PrepareUpdate();
			
			// Blank or null fiscal codes are left as they are. Any other fiscal code is changed to
			// upper case before it is stored.
			if(!String.IsNullOrWhiteSpace(Entity.CodiceFiscale))
				Entity.CodiceFiscale = Entity.CodiceFiscale.ToUpper();
			
		}

		#endregion
		#endregion

		#region Private and protected methods

		#region Copy Save As

		private void ImpostaAnagraficaInModifica() {
			ImpostaParametriAzienda();
			AnagraficaMovimentata();

			ImpostaNazioneEntity();
		}

		private void ImpostaAnagraficaInNuovo() {
			ImpostaNazioneEntity();
		}


		#endregion

		private void ImpostaParametriAzienda() {
			ParametriAziendaConti pAz = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
			Entity.IdAnagraficaManuale = pAz.IdAnagraficaManuale;
			Entity.ControlloCodiceFiscaleBloccante = pAz.ControlloCodiceFiscaleBloccante;
		}

		protected int ProssimoIdAnagrafica(DataDB db) {
			return CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").ProssimoIdAnagraficaCaricatore(db);
		}

		protected void AnagraficaMovimentata() {
			// Added records have no history to look up, so their Movimentata flag is not set here.
			if(Entity.EntityState != CardEntityState.Added) {

				var layer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
				MessageList mList = new MessageList();

				Entity.Movimentata = layer.AnagraficaCaricatoreMovimentata(Entity.EntityState, Entity.IdAnagrafica, mList);

			}
		}

		private void ImpostaNazioneEntity() {
			// The nation is looked up from the code in Entity.Nazione and passed to SetNazione.
			Common.Nazioni nazioneEntity = AlbeTorCommon.GetNazione(AlbeTor, Entity.Nazione);
			Entity.SetNazione(nazioneEntity);
		}

		#endregion

	}


}
