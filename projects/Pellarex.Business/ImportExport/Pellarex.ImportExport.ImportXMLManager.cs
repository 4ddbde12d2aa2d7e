/*
 * Drives a modal import dialog whose only allowed action is Ok. Choosing a file path reads the
 * file as ISO-8859-1 text into the entity. Ok first checks that a path was given, then sends the
 * entity to the server through the modal command created in OnInit. Afterwards, if the entity's
 * master error list is empty and the user agrees, it writes the returned log bytes to a temporary
 * file and opens it in Notepad.
 */
using System.Text;
using Pellarex.EstroAF;
using System.IO;
using System.Diagnostics;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
	public class ImportXMLManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public new ImportXMLEntity Entity
		{
			get
			{
				return (ImportXMLEntity)mEntity;
			}
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}

		/// <summary>
		/// Both this class and the base must agree; any action other than Ok is refused here.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			bool result = action == "Ok";
			return result && base.OnAllowAction(action);
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList result = base.OnBeforeAction(action);
			// A null result from the base is replaced with an empty list, so ControlliOk's
			// messages can always be added.
			if (result == null)
			{
				result = new MessageList();
			}

			if (action == "Ok")
			{
				result.Add(ControlliOk());
			}

			return result;
		}

		protected override void OnAction(string action)
		{
			ResultEntity result = null;
			if (action == "Ok")
			{
				result = mServerCommand.ExecuteAction(action, Entity);
				ImportaDelegate(result);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// A blank or whitespace path leaves ContenutoFile as it was instead of attempting a
			// read.
			if (e.Property == "PercorsoNomeFile" && !string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
			{
				Entity.ContenutoFile = File.ReadAllText(Entity.PercorsoNomeFile, Encoding.GetEncoding("iso-8859-1"));
			}
		}

		private MessageList ControlliOk()
		{
			MessageList result = new MessageList();
			if (string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
			{
				result.Add(new MessageItem("Indicare il percorso file", -1, MessageType.Error));
			}
			return result;
		}

		private void ImportaDelegate(ResultEntity result)
		{
			if (Entity.MessaggiErrore.Master.IsEmpty && ClientCommand.ShowUserMessage(new TextItem("Si desidera visualizzare il file di log?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				byte[] bytesFileLog = result.Data.Get<byte[]>("FileLog");
				// A random file name under the temp folder keeps repeated imports from sharing one
				// log file.
				string FileLogTemp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				string sTesto = Encoding.UTF8.GetString(bytesFileLog);
				ClientCommand.CreateFile(FileLogTemp, sTesto);
				Process.Start(new ProcessStartInfo()
				{
					Arguments = FileLogTemp,
					FileName = "notepad.exe"
				});
			}
		}
	}
}
