/*
 * Runs the Excel export of a bank flow analysis. The "Execute" action is first checked by
 * OnBeforeAction, which requires a target path. It then goes through OnAction to EsportaExcel,
 * which calls the server command created in OnInit. EsportaExcel writes the returned bytes to that
 * path, unless the file is locked, and then opens the file.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	public class AnalisiFlussiBancaManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		new public AnalisiFlussiBancaEntity Entity { get { return (AnalisiFlussiBancaEntity)mEntity; } }

		public AnalisiFlussiBancaManager()
		{

		}

		public override void OnInit()
		{
			base.OnInit();

			// EsportaExcel uses this command, so OnInit must run before any action.
			this.mServerCommand = base.CreateCommand<ActionViewCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			DataParameters parameters = new DataParameters();

			switch (action)
			{
				case "Execute":
					EsportaExcel();
					break;
			}
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList list = new MessageList();

			switch (action)
			{
				case "Execute":
					// An empty or whitespace path gives an error on the PercorsoFile field; any
					// action other than "Execute" is checked by the base class.
					if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
					{
						list.Add(new MessageItem("Impostare il nome file", -1, nameof(Entity.PercorsoFile), MessageType.Error));
					}
					break;
				default:
					return base.OnBeforeAction(action);
			}
			return list;
		}

		private void EsportaExcel()
		{
			ResultEntity result = mServerCommand.ExecuteAction("EsportaExcel", Entity);

			// Nothing is written and no message is shown when the server returns null, returns
			// messages, or returns a non-binary result.
			if (result != null && !result.HasMessages)
			{
				if (result is BinaryResultEntity binary && !string.IsNullOrWhiteSpace(Entity.PercorsoFile))
				{
					// The lock is checked before writing, so a file already open elsewhere gives
					// the user a message and is left untouched.
					if (IsFileinUse(Entity.PercorsoFile))
					{
						// se il file è aperto manda messaggio
						base.ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo o già aperto", -1, Entity.PercorsoFile));
						return;
					}
					binary.BytesToFile(Entity.PercorsoFile);

					// apri file
					System.Diagnostics.Process.Start(Entity.PercorsoFile);
				}
			}
		}

		// controlla che il file non sia in uso da un altro processo
		protected virtual bool IsFileinUse(string path)
		{
			System.IO.FileInfo info = new System.IO.FileInfo(path);
			System.IO.FileStream stream = null;
			try
			{
				// ReadWrite access with FileShare.None fails with an IOException while any other
				// handle is open on the file.
				stream = info.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
			}
			catch (System.IO.IOException ex)
			{
				// The exact type is compared, so subclasses do not count as in use: a missing path
				// raises FileNotFoundException and the method returns false.
				if (ex.GetType() == typeof(System.IO.IOException))
					return true;
			}
			finally
			{
				// The probe stream is closed so that the check itself does not hold the file when
				// BytesToFile runs.
				if (stream != null)
					stream.Close();
			}
			return false;
		}
	}
}
