/*
 * Card engine for balance-sheet reclassification import schemas: the parameterless Read presets
 * the SchemaBilancio family and the Xls extension, and CheckUpdate warns about rows with no field
 * code.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;

namespace Pellarex.Servizi {
	public class SchemiImportazioneRiclassificazioneBilancioEngine:Pellarex.EstroAF.Engines.CardEngineBase {
		protected SchemiImportazioneRiclassificazioneBilancioEngine(string item):base(item) {}
		/// <summary>
		/// The as cast gives null when mBusinessEntity is another type, so Read and CheckUpdate
		/// would then throw on their first access to Entity.
		/// </summary>
		protected SchemiImportazioneRiclassificazioneBilancioEntity Entity {
			get { return mBusinessEntity as SchemiImportazioneRiclassificazioneBilancioEntity; }
		}
		protected override Pellarex.EstroAF.AbstractCardEntity Read() {
			base.Read();
			Entity.TipoFamiglia = Enum.TipoFamigliaSchemaImportazioneFile.SchemaBilancio;
			Entity.Estensione = Enum.TipoEstensioneFileImportazione.Xls;
			return Entity;
		}
		protected override void CheckUpdate(MessageList messageList) {
			base.CheckUpdate(messageList);
			if(Entity.Righe.Count(a => String.IsNullOrWhiteSpace(a.CodiceCampo)) > 0)
				messageList.Add(new MessageItem("Sono presenti righe nelle quali non è stato specificato il nome campo. \nI valori presenti in queste righe non verranno importati.", -1, MessageType.Warning));
		}
	}
}
