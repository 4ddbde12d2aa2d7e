/*
 * Card engine for price-list import schemas: the parameterless Read presets the family, the Xls
 * extension and the Listini flag, and CheckUpdate warns about rows with no field code.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;

namespace Pellarex.Servizi {
	public class SchemiImportazioneListiniEngine:Pellarex.EstroAF.Engines.CardEngineBase {
		protected SchemiImportazioneListiniEngine(string item):base(item) {}
		protected SchemiImportazioneListiniEntity Entity {
			get { return mBusinessEntity as SchemiImportazioneListiniEntity; }
		}
		protected override Pellarex.EstroAF.AbstractCardEntity Read() {
			base.Read();
			Entity.TipoFamiglia = Enum.TipoFamigliaSchemaImportazioneFile.Listino;
			Entity.Estensione = Enum.TipoEstensioneFileImportazione.Xls;
			Entity.Listini = true;
			return Entity;
		}
		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);
			// One warning with code -1 is added, however many rows have a null, empty or
			// whitespace-only CodiceCampo.
			if(Entity.Righe.Count(a => String.IsNullOrWhiteSpace(a.CodiceCampo)) > 0)
				messageList.Add(new MessageItem("Sono presenti righe nelle quali non è stato specificato il nome campo. \nI valori presenti in queste righe non verranno importati.", -1, MessageType.Warning));
		}
	}
}
