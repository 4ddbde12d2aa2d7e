/*
 * Drives a modal form that assigns serial numbers to article rows. Ok sends the entity to the
 * server under the action name, warns the user when the returned data reports serials missing from
 * the management system, and stores the server result as the form result. The CMIncollaRigheDaXls
 * action fills rows from clipboard text, one article/serial pair per line, writing each serial
 * into the first row of that article that still has none.
 */
#region using

using System;
using System.Linq;

using Pellarex.Enum;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;


#endregion

namespace Pellarex.Common
{
	#region AttribuzioneMatricoleManager
	public class AttribuzioneMatricoleManager : UIManagerBase
	{
		#region Fields

		/// <summary>
		/// Created in OnInit and used by OnAction to run the Ok action on the server.
		/// </summary>
		protected ModalCommand mServerCommand;
		private DocumentoCommonEntity mDocumentoCommonEntity;

		#endregion // Fields

		#region Properties
		public AttribuzioneMatricoleEntity Entity { get { return (AttribuzioneMatricoleEntity)mEntity; } }


		public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }
		public NumericControlDescriptor Quantita { get; protected set; }


		#endregion // Properties
		#region AttribuzioneMatricoleManager
		public AttribuzioneMatricoleManager()
		{
		}
		#endregion // AttribuzioneMatricoleManager
		#region OnInit
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ModalCommand>();
		}
		#endregion // OnInit
		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
		#endregion // OnDataLoaded
		#region OnAction
		protected override void OnAction(string action)
		{
			base.OnAction(action);

			switch (action)
			{
				case "Ok":
					// The action name itself ("Ok") is what the server command executes, with the
					// whole entity as payload.
					ResultEntity lResult = mServerCommand.ExecuteAction(action, Entity);
					if ((bool)lResult.Data["MatricoleNonEsistenti"])
						ClientCommand.ShowUserMessage(new TextItem("Sono state indicate matricole non presenti a gestionale, queste non verranno riportate.", -1));
					Entity.Result = lResult;

					break;
				case "CMIncollaRigheDaXls":
					ImportaRigheDaFile();
					break;
			}
		}
		private void ImportaRigheDaFile()
		{
			string appo = this.ClientCommand.GetClipboardText();
			if (!string.IsNullOrWhiteSpace(appo))
			{
				// Every line-ending style is normalised to \n through a placeholder, so \r\n
				// counts as one break, not two; empty lines are then dropped by the Where filter.
				appo = appo.Replace("\r\n", "<newline>").Replace("\n", "<newline>").Replace("\r", "<newline>");
				appo = appo.Replace("<newline>", "\n");
				foreach (string riga in appo.Split('\n').Where(a => !String.IsNullOrEmpty(a)))
				{
					// Separators are tried in the order tab, semicolon, comma, and a line is used
					// only if one of them gives exactly two fields. For example "ART1;SN9" yields
					// article ART1 and serial SN9, while "A;B;C" gives 1, 3 and 1 fields and is
					// ignored.
					String[] valori = riga.Split('\t');
					if (valori.Length != 2)
						valori = riga.Split(';');
					if (valori.Length != 2)
						valori = riga.Split(',');
					if (valori.Length == 2)
					{
						var CodArticolo = valori[0];
						var Matricola = valori[1];
						// A pair already present on some row is skipped, so pasting the same text
						// twice does not fill a second row. Otherwise only the first row of that
						// article with an empty serial is filled, and a pair with no free row is
						// dropped without notice.
						if (Entity.RigheAttribuzioneMatricole.Where(a => a.Articolo == CodArticolo && a.Matricola == Matricola).Count() == 0)
						{
							var rigaPresa = Entity.RigheAttribuzioneMatricole.Where(a => a.Articolo == CodArticolo && String.IsNullOrEmpty(a.Matricola)).FirstOrDefault();
							if (rigaPresa != null)
								rigaPresa.Matricola = valori[1];
						}

					}
				}
			}
		}
		#endregion OnAction
	}
	#endregion // AttribuzioneMatricoleManager
}
