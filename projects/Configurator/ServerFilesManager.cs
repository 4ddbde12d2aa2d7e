/*
 * Drives a server file browser screen made of a folder tree and a file list, both backed by a
 * shared entity. The entity holds the cached file entries, the selected folder and file, and the
 * name to use for the next upload. Picking a folder stores it on the entity and filters the list
 * down to that folder's direct children. Toolbar actions are allowed by OnAllowAction and
 * dispatched by OnAction to handlers that ask for confirmation or a local path, then send named
 * actions through the command created in OnInit. Each file transfer runs asynchronously but is
 * blocked on a wait handle until its success or error callback fires, so the handler continues
 * only after it ends.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Configurator
{
	public class ServerFilesManager : UIManagerBase
	{
		/// <summary>
		/// OnInit dereferences this to hook its change handler, so it has to be assigned before
		/// OnInit runs.
		/// </summary>
		public TreeViewControlDescriptor FolderControlDescriptor { get; protected set; }
		public ListViewControlDescriptor FilesControlDescriptor { get; protected set; }

		/// <summary>
		/// Typed view over the base entity field; the cast throws if the base holds another entity
		/// type.
		/// </summary>
		public new ServerFilesEntity Entity => (ServerFilesEntity)mEntity;
		/// <summary>
		/// Used for every server round trip here: named actions, dialog entity lookups, and as the
		/// channel handed to the transfer proxy.
		/// </summary>
		private ActionViewCommand mServerCommand;

		public override void OnInit()
		{
			base.OnInit();
			//registro il comando che viene utilizzato per interrogare il server
			mServerCommand = CreateCommand<ActionViewCommand>();
			// The tree reports item changes while the list reports position changes; both handlers
			// only update the entity and, for folders, the visible list.
			FolderControlDescriptor.CurrentItemChanged	= FolderCurrentItemChanged;
			FilesControlDescriptor.CurrentPositionChanged = FilesCurrentPositionChanged;
		}

		private void FilesCurrentPositionChanged(CurrentPositionArg arg)
		{
			// The 'as' cast leaves SelectedFile null when the current item is not a
			// ServerFileEntry, for example when nothing is selected.
			Entity.SelectedFile = arg.CurrentItem as ServerFileEntry;
		}

		private void FolderCurrentItemChanged(CurrentPositionArg arg)
		{
			FolderEntry folder = arg.CurrentItem as FolderEntry;
			// Null or non-folder items are ignored, so the previous folder selection and file list
			// stay as they were.
			if (folder != null)
			{
				Entity.SelectedFolder = folder;
				ShowFolderChildren(folder);
			}
		}

		private void ShowFolderChildren(FolderEntry folder)
		{
			// Builds a new list from the flat FileEntries cache, keeping only entries whose
			// ParentFolder equals the folder's RelativePath exactly, so files in deeper subfolders
			// are left out.
			Entity.SelectedFileEntries = new ObservableList<ServerFileEntry>(Entity.FileEntries.Where(a => a.ParentFolder == folder.RelativePath));
		}

		protected override bool OnAllowAction(string action)
		{
			// Upload, folder download and delete actions need a selection under an extension
			// folder, while DeleteFile needs a selected file under one. Folder deletion must also
			// pass CanDeleteFolder. The casts assume the controls hold FolderEntry and
			// ServerFileEntry items, and any other action name falls through to the base.
			switch (action)
			{
				case "DownloadFile":
					return FilesControlDescriptor.CurrentItem != null;
				case "DownloadFolder":
					return FolderControlDescriptor.CurrentItem != null && ((FolderEntry)FolderControlDescriptor.CurrentItem).UnderExtensionFolder;
				case "UploadFile":
					return FolderControlDescriptor.CurrentItem != null && ((FolderEntry)FolderControlDescriptor.CurrentItem).UnderExtensionFolder;
				case "UploadFolder":
					return FolderControlDescriptor.CurrentItem != null && ((FolderEntry)FolderControlDescriptor.CurrentItem).UnderExtensionFolder;
				case "DeleteFile":
					return FilesControlDescriptor.CurrentItem != null && ((ServerFileEntry)FilesControlDescriptor.CurrentItem).UnderExtensionFolder;
				case "DeleteFolder":
					return FolderControlDescriptor.CurrentItem != null && ((FolderEntry)FolderControlDescriptor.CurrentItem).UnderExtensionFolder && CanDeleteFolder((FolderEntry)FolderControlDescriptor.CurrentItem);
			}
			return base.OnAllowAction(action);
		}

		/// <summary>
		/// se la cartella selezionata non può essere cancellata ritorna false, ad esempio la cartella come xlsuser
		/// non può essere cancellato perchè contiene le cartelle vb, wizard ecc. che sono indispendabili per il funzionamento
		/// dell'applicazione
		/// </summary>
		/// <param name="currentItem"></param>
		/// <returns></returns>
		private bool CanDeleteFolder(FolderEntry currentItem)
		{
			// Lower-casing makes the check case-insensitive, so 'RptUser' and 'RPTUSER' are both
			// refused; every other name may be deleted.
			string name = currentItem.Name.ToLower();
			if (name == "rptuser" || name == "xlsuser")
				return false;
			return true;
		}

		protected override void OnAction(string action)
		{
			// Action names match those gated in OnAllowAction; unknown names go to the base class.
			switch (action)
			{
				case "DownloadFile":
					DownloadFileAction(FilesControlDescriptor.CurrentItem as ServerFileEntry);
					break;
				case "DownloadFolder":
					DownloadFolderAction(FilesControlDescriptor.CurrentItem as ServerFileEntry);
					break;
				case "UploadFile":
					UploadFileAction();
					break;
				case "UploadFolder":
					UploadFolderAction();
					break;
				case "DeleteFile":
					DeleteFileAction();
					break;
				case "DeleteFolder":
					DeleteFolderAction();
					break;
				default:
					base.OnAction(action);
					break;
			}
		}

		private void DeleteFileAction()
		{
			// The cache is touched only after a Yes answer and a server reply that carries no
			// errors.
			if (ClientCommand.ShowUserMessage(new TextItem("La cancellazione del file è irreversibile. Sei sicuro di voler cancellare {0}?",
				-1, Entity.SelectedFile.Name), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				ResultEntity message = mServerCommand.ExecuteAction("DeleteFile", Entity);
				if (!message.MessageList.HasErrors)
				{
					//refresh after deleting
					Entity.FileEntries.Remove(Entity.SelectedFile);
					// The entry has just been removed from the cache, so rebuilding the list drops
					// it from view; the selection is then cleared because it referred to the
					// removed entry.
					ShowFolderChildren(Entity.SelectedFolder);
					Entity.SelectedFile = null;
				}
			}
		}

		private void DeleteFolderAction()
		{
			//la cartella vbScripts deve esistere, vuole solo essere vuotata
			if (Entity.SelectedFolder.Name.ToLower() == "vbscript" || Entity.SelectedFolder.Name.ToLower() == "gridlayout")
			{
				// For 'vbscript' and 'gridlayout', matched case-insensitively, only emptying is
				// offered; the method returns whatever the answer, so the full delete below is
				// never reached for them.
				if (ClientCommand.ShowUserMessage(new TextItem("La cartella '{0}' non può essere rimossa, vuoi cancellarne il contenuto?", -1,
					Entity.SelectedFolder.Name), UserMessageButton.YesNo) == UserMessageResult.Yes)
				{
					mServerCommand.ExecuteAction("EmptyFolder", Entity);
				}
				return;
			}
			if (ClientCommand.ShowUserMessage(new TextItem("La cancellazione della cartella è irreseversibile. Sei sicuro di voler cancellare {0}",
				-1, Entity.SelectedFolder.Name), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				mServerCommand.ExecuteAction("DeleteFolder", Entity);
			}
		}

		private void UploadFileAction()
		{
			// The dialog's entity comes from the server command and is switched to file mode
			// before the modal is shown; the result is read as a path string, and null or empty
			// means cancelled.
			var selectFileOrFolderEntity = mServerCommand.GetEntity<SelectFileOrFolderEntity>("SelectFileOrFolder");
			selectFileOrFolderEntity.Mode = SelectionMode.SelectFile;
			selectFileOrFolderEntity.Message = new TextItem("Il file selezionato verrà caricato nella cartella server '{0}'", -1, Entity.SelectedFolder.Name);
			string localFileName = ClientCommand.ShowModal("SelectFileOrFolder", selectFileOrFolderEntity, null) as string;
			if (!string.IsNullOrEmpty(localFileName))
			{
				// Only the bare file name is sent, so a local 'C:\data\a.txt' is stored as
				// 'a.txt'.
				Entity.NewFileName = Path.GetFileName(localFileName);
				var proxy = new ServerFilesProxy();
				var serverFilesProxyArg = new ServerFilesProxyArg
				{
					Entity = Entity,
					Manager = this,
					ServerCommand = mServerCommand
				};

				// A manual-reset handle starts unsignalled; both callbacks set it, so WaitOne
				// returns after either success or failure.
				var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

				BinaryFileEntity.UploadAsync(localFileName, proxy, serverFilesProxyArg, () => 
				{
					ewh.Set();
					ShowFolderChildren(Entity.SelectedFolder);
					return;
				}, (ex) => { 
					ewh.Set();
					ClientCommand.ShowUserMessage(ex);
					return;
				});
				ewh.WaitOne();
			}
		}

		private void UploadFolderAction()
		{
			var selectFileOrFolderEntity = mServerCommand.GetEntity<SelectFileOrFolderEntity>("SelectFileOrFolder");
			selectFileOrFolderEntity.Mode = SelectionMode.SelectFolder;
			selectFileOrFolderEntity.Message = new TextItem("Il contenuto della cartella selezionata sarà caricata nella cartella '{0}' sul server. " +
				"Ad esempio per caricare la cartella locale 'Anagrafiche' sotto nella cartella server 'RptUser' in locale si dovrà selezionare una cartella " +
				"'RptUser' con dentro la cartella 'Anagrafiche'",
				-1, Entity.SelectedFolder.Name);
			string localFolderName = ClientCommand.ShowModal("SelectFileOrFolder", selectFileOrFolderEntity, null) as string;
			if (!string.IsNullOrEmpty(localFolderName))
			{
				// Files in every subfolder are collected; a folder with no files uploads nothing
				// and skips the refresh.
				List<string> localFileNames = Directory.EnumerateFiles(localFolderName, "*.*", SearchOption.AllDirectories).ToList();
				if (localFileNames.Count > 0)
				{
					var proxy = new ServerFilesProxy();
					var serverFilesProxyArg = new ServerFilesProxyArg
					{
						Entity = Entity,
						Manager = this,
						ServerCommand = mServerCommand
					};
					var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
					foreach (var localFileName in localFileNames)
					{
						// Resetting before each file makes WaitOne wait for that file's own
						// callback instead of returning at once on the previous file's signal.
						ewh.Reset();
						// The server name keeps the path relative to the chosen folder: with
						// folder 'C:\x' and file 'C:\x\Anagrafiche\a.rpt', the substring is
						// '\Anagrafiche\a.rpt' and trimming gives 'Anagrafiche\a.rpt'.
						Entity.NewFileName = localFileName.Substring(localFolderName.Length).TrimStart('\\');
						BinaryFileEntity.UploadAsync(localFileName, proxy, serverFilesProxyArg, () =>
						{
							ewh.Set();
							return;
						}, (ex) =>
						{
							ewh.Set();
							ClientCommand.ShowUserMessage(ex);
							return;
						});
						// A failed file is reported, but the loop still goes on to the next one.
						ewh.WaitOne();
					}
					//refresh cache
					mServerCommand.ExecuteAction("RefreshFolders", Entity);
					// Runs after the server-side RefreshFolders action, once every file has been
					// sent.
					ShowFolderChildren(Entity.SelectedFolder);
				}
			}
		}

		private void DownloadFileAction(ServerFileEntry serverFile)
		{
			var selectFileOrFolderEntity = mServerCommand.GetEntity<SelectFileOrFolderEntity>("SelectFileOrFolder");
			selectFileOrFolderEntity.Mode = SelectionMode.SelectFolder;
			string localFolderName = ClientCommand.ShowModal("SelectFileOrFolder", selectFileOrFolderEntity, null) as string;
			if (!string.IsNullOrEmpty(localFolderName))
			{
				// The local target keeps the server file's name inside the chosen folder.
				string localFileName = Path.Combine(localFolderName, serverFile.Name);
				// The prompt appears only if the file already exists, because of short-circuit
				// evaluation; answering No ends the method without downloading.
				if (File.Exists(localFileName) && ClientCommand.ShowUserMessage(new TextItem("Nel percorso {0} è già presente un file con nome {1}, vuoi sovrascriverlo?",
					-1, localFolderName, serverFile.Name), UserMessageButton.YesNo) == UserMessageResult.No)
				{
					return;
				}
				var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

				var proxy = new ServerFilesProxy();
				var serverFilesProxyArg = new ServerFilesProxyArg
				{
					Entity = Entity,
					Manager = this,
					ServerCommand = mServerCommand
				};
				BinaryFileEntity.DownloadAsync(localFileName, proxy, serverFilesProxyArg, () =>
				{
					ewh.Set();
					return;
				}, (ex) =>
				{
					ewh.Set();
					ClientCommand.ShowUserMessage(ex);
					return;
				});
				ewh.WaitOne();
			}
		}

		private void DownloadFolderAction(ServerFileEntry serverFile)
		{
			var selectFileOrFolderEntity = mServerCommand.GetEntity<SelectFileOrFolderEntity>("SelectFileOrFolder");
			selectFileOrFolderEntity.Mode = SelectionMode.SelectFolder;
			string localFolderName = ClientCommand.ShowModal("SelectFileOrFolder", selectFileOrFolderEntity, null) as string;
			//folder non vuoto
			if (!string.IsNullOrEmpty(localFolderName))
			{
				// Only files directly in the chosen folder count, so a folder holding just
				// subfolders gets no prompt.
				if (Directory.GetFiles(localFolderName).Count() > 0 && ClientCommand.ShowUserMessage(new TextItem("Il percorso {0} non è vuoto, i file con lo stesso nome verranno sovrascritti, vuoi continuare?",
					-1, localFolderName), UserMessageButton.YesNo) == UserMessageResult.No)
				{
					return;
				}

				var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

				var proxy = new ServerFilesProxy();
				var serverFilesProxyArg = new ServerFilesProxyArg
				{
					Entity = Entity,
					Manager = this,
					ServerCommand = mServerCommand,
					IsFolder = true
				};

				// IsFolder marks the request as a folder download; the data is written to a new
				// temporary file and unpacked below as a zip archive.
				string zipFile = Path.GetTempFileName();
				// Set only by the error callback, so a failed transfer skips extraction.
				bool downloadFailed = false;
				BinaryFileEntity.DownloadAsync(zipFile, proxy, serverFilesProxyArg, () =>
				{							
					ewh.Set();
					return;
				}, (ex) =>
				{
					downloadFailed = true;
					ewh.Set();
					ClientCommand.ShowUserMessage(ex);
					return;
				});
				ewh.WaitOne();

				if (!downloadFailed && File.Exists(zipFile))
				{
					string destination = null;
					try
					{
						// Contents go into a subfolder named after the selected server folder:
						// server folder 'RptUser' with local 'D:\out' gives 'D:\out\RptUser'.
						destination = Path.Combine(localFolderName, Entity.SelectedFolder.Name);
						if (!Directory.Exists(destination))
						{
							Directory.CreateDirectory(destination);
						}
						ZipHelper.Unzip(zipFile, destination);
					}
					catch (UnauthorizedAccessException)
					{
						// Access and IO errors are shown as a message and end the method; any
						// other exception gets the paths attached and propagates.
						base.ClientCommand.ShowUserMessage(
							new TextItem("Non è stato possibile accedere cartella {0} od ai file in essa, perchè in uso da un altro processo", -1, localFolderName));
						return;
					}
					catch (IOException)
					{
						base.ClientCommand.ShowUserMessage(
							new TextItem("Non è stato possibile accedere cartella {0} od ai file in essa,  perchè in uso da un altro processo", -1, localFolderName));
						return;
					}
					catch (Exception ex)
					{
						ex.AddInfo("destination", localFolderName);
						ex.AddInfo("name", Entity.SelectedFolder.Name);
						ex.AddInfo("unzipDestination", destination ?? "");
						// A bare throw keeps the original stack trace after the extra details have
						// been added.
						throw;
					}

					//cancello il file temporaneo
					try
					{
						// Reached only after extraction succeeds; a failed delete is ignored.
						File.Delete(zipFile);
					}
					catch (Exception)
					{
						// must no throw, it is a temp file
					}
				}
			}
		}
	}
}
