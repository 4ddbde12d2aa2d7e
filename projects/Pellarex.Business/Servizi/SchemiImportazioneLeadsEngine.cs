/*
 * Card engine for lead-import schemas: the parameterless Read presets the family and extension on
 * the entity, CheckUpdate warns about rows with no field code, and the other overrides just defer
 * to CardEngineBase.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;

namespace Pellarex.Servizi {
	public class SchemiImportazioneLeadsEngine:Pellarex.EstroAF.Engines.CardEngineBase {
		protected SchemiImportazioneLeadsEngine(string item):base(item) {}
		protected SchemiImportazioneLeadsEntity Entity {
			get { return mBusinessEntity as SchemiImportazioneLeadsEntity; }
		}
		protected override Pellarex.EstroAF.AbstractCardEntity Read() {
			base.Read();
			Entity.TipoFamiglia = Enum.TipoFamigliaSchemaImportazioneFile.AnagraficaLead;
			Entity.Estensione = Enum.TipoEstensioneFileImportazione.Xls;
			return Entity;
		}
		/// <summary>
		/// Keyed reads skip the defaults that the parameterless Read sets.
		/// </summary>
		protected override Pellarex.EstroAF.AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
			return base.Read(pkValue, onlyBrowsing);
		}
		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);
			// Any CodiceCampo that is null, empty or only whitespace counts, and three such rows
			// still give just one warning.
			if(Entity.Righe.Count(a => String.IsNullOrWhiteSpace(a.CodiceCampo)) > 0)
				messageList.Add(new MessageItem("Sono presenti righe nelle quali non è stato specificato il nome campo. \nI valori presenti in queste righe non verranno importati.", -1, MessageType.Warning));
		}
		protected override void PrepareUpdate() {
			base.PrepareUpdate();
		}
		protected override void Update(DataDB db) {
			base.Update(db);
		}
	}
}
