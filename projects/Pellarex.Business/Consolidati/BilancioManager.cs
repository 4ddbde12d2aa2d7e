/*
 * Drives a balance sheet export. On load it sets a default output folder under the user's
 * documents folder, in a subfolder named after the licensed product. Before Refresh or Execute it
 * checks that a path is set and that the file is not held open elsewhere. Execute asks the server
 * for the file bytes, writes them to that path and opens the file with the shell.
 * BilancioNotaIntegrativaManager inherits this flow.
 */
using System;
using System.IO;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Consolidati
{
	public class BilancioManager : UIManagerBase
	{
		protected ActionViewCommand CommandNI;
		#region Public Properties

		public BilancioEntity Entity
		{
			get { return mEntity as BilancioEntity; }
		}

		#endregion

		public BilancioManager()
		{
		}

		#region Override methods

		public override void OnInit()
		{
			base.OnInit();
            CommandNI = CreateCommand<ActionViewCommand>();

        }

        protected override void OnDataLoaded()
        {
			base.OnDataLoaded();
			// The empty last segment adds nothing to the path, so the appended backslash is what
			// ends it with a separator.
			Entity.PercorsoCompleto = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), UserContext.Current.License.Product, "");
			Entity.PercorsoCompleto += "\\";
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList ml = new MessageList();
			// Before Refresh or Execute, an empty path or a file held open by another process adds an error.
			if (action == Actions.Refresh || action == Actions.Execute)
			{
				if (string.IsNullOrWhiteSpace(Entity.PercorsoCompleto))
					ml.Add(new MessageItem("Impostare il nome file", -1, "PercorsoFile", MessageType.Error));
				else
				{
					FileInfo fi = new FileInfo(Entity.PercorsoCompleto);
					if (IsFileLocked(fi))
						ml.Add(new MessageItem("Impossibile accedere al file perchè è in uso da un altro processo", -1, MessageType.Error));
				}
			}
			return ml;
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case Actions.Execute:
					BinaryResultEntity file = (CommandNI.ExecuteAction(Actions.Execute, Entity) as BilancioResult).File;
					if (file != null)
					{
						file.BytesToFile(Entity.PercorsoCompleto);
						System.Diagnostics.Process.Start(Entity.PercorsoCompleto);
					}
					break;
				default:
					break;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Tries to open the file for reading with no sharing. A missing file counts as unlocked
		/// and any other IOException counts as locked. A stream that did open is closed in finally.
		/// The FileNotFoundException catch must stay before the IOException catch, because
		/// FileNotFoundException derives from IOException.
		/// </summary>
		private bool IsFileLocked(FileInfo file)
		{
			FileStream stream = null;

			try
			{
				stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
			}
			catch (FileNotFoundException)
			{
				// file non esiste (ergo, non è bloccato)
				return false;
			}
			catch (IOException)
			{
				//il file è bloccato
				return true;
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}

			//il file non è bloccato
			return false;
		}

		#endregion

	}
}
