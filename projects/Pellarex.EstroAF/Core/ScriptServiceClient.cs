/*
 * Runs requests for one named item against remote service proxies and passes the results to caller
 * callbacks. Results are delivered only while this client is not disposed and its stored
 * cancellation token is not cancelled. Most public methods follow the same steps: pick a per-call
 * exception handler (falling back to the constructor's), build a fresh proxy bound to the stored
 * token, and wrap the caller's callback in a guard. A few operations run locally and synchronously
 * instead. A separate path brings a local VBS script folder in line with a tenant's server file
 * list: it lists server files, deletes extra local files, then downloads the rest part by part on
 * a worker thread that blocks on a wait handle for each part.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Proxy;
using System.Threading;
using Pellarex.EstroAF.Designer;
using System.Linq;
using System.IO;
using System.Data;
using System.Windows;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Item name, token and default handler are fixed at construction and shared by every call;
	/// nothing here restricts how many requests are in flight at once.
	/// </summary>
	public class ScriptServiceClient : IDisposable
	{
		/// <summary>
		/// Used whenever a method receives a null exceptionCallback. Dispose clears it, so after
		/// Dispose a null per-call handler resolves to null.
		/// </summary>
		private Action<Exception> mExceptionCallback;
		private string mItemName;
		/// <summary>
		/// Set only by Dispose and read inside the proxy success wrappers, so results that arrive
		/// after disposal are dropped instead of delivered.
		/// </summary>
		private bool mIsDisposed;
		/// <summary>
		/// Passed to every proxy created by the item-scoped methods, and its cancellation also
		/// suppresses result delivery in their wrappers.
		/// </summary>
		private CancellationToken mToken = CancellationToken.None;



		internal ScriptServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler)
		{
			mToken = token;
			mItemName = itemName;
			mExceptionCallback = exceptionHandler;
		}

		/// <summary>
		/// Shows the pattern most methods below repeat: resolve the handler, create one proxy per
		/// call, wrap the callback, and send the request scoped by mItemName.
		/// </summary>
		public void SaveAsync(ScriptEditorDefinition scriptResult, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			// The per-call handler wins; the constructor's handler is used only when the caller
			// passes null.
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			// A new proxy per call carries the token and resolved handler, so failures reach that
			// handler and never the success callback.
			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			// When the client is disposed or the token is cancelled, the result is discarded
			// silently and the caller gets neither a result nor an exception.
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ScriptSaveAsync(mItemName, scriptResult, successCallback);
		}

		public void GetSQLEditorResultAsync(string sql, Action<ScriptSQLEditorResult> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ScriptSQLEditorResult> successCallback = new Action<ScriptSQLEditorResult>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.GetSQLEditorResultAsync(mItemName, sql, successCallback);
		}

		public void GetDataTableAsync(string sql, Action<DataTable> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<DataTable> successCallback = new Action<DataTable>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.GetDataTableAsync(mItemName, sql, successCallback);
		}

		/// <summary>
		/// Same as GetDataTableAsync, but the parameters object travels with the SQL text to the
		/// proxy.
		/// </summary>
		public void GetDataTableWithParametersAsync(string sql, DataParameters parameters, Action<DataTable> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<DataTable> successCallback = new Action<DataTable>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.GetDataTableWithParametersAsync(mItemName, sql, parameters, successCallback);
		}

		/// <summary>
		/// Sends the table together with the SQL text; the server's verdict comes back as a
		/// ResultEntity.
		/// </summary>
		public void UpdateDataTableAsync(DataTable dt, string sql, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.UpdateDataTableAsync(mItemName, dt, sql, successCallback);
		}

		public void ExecuteSPAsync(string storedprocedure, DataParameters parameters, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ExecuteSPAsync(mItemName, storedprocedure, parameters, successCallback);
		}

		public void ExecuteCommandAsync(string sql, DataParameters parameters, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ExecuteCommandAsync(mItemName, sql, parameters, successCallback);
		}

		public void ReadViewNamesAsync(Action<List<ViewNameEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<ViewNameEntity>> successCallback = new Action<List<ViewNameEntity>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ReadViewNamesAsync(mItemName, successCallback);
		}

		public void UpdateViewNamesAsync(List<ViewNameEntity> viewNameList, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.UpdateViewNamesAsync(mItemName, viewNameList, successCallback);
		}

		public void GetViewNameStandardSQLAsync(string viewName, string listName, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.GetViewNameStandardSQLAsync(mItemName, viewName, listName, successCallback);
		}
		/// <summary>
		/// Runs locally and synchronously through ControlEnumDAL, with no proxy and no disposal or
		/// cancellation check; the callback runs before this method returns.
		/// </summary>
		public void ReadEnumNamesAsync(Action<List<EnumEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}
			var controlEnumDAL = new ControlEnumDAL();
			callback.Invoke(controlEnumDAL.ReadEnums());
		}
		/// <summary>
		/// After the server accepts the update, the local enum store is written as well, so local
		/// reads see the new values by the time the callback runs.
		/// </summary>
		public void UpdateEnumNamesAsync(List<EnumEntity> enumEntities, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					// The local write is skipped when the server reports errors or when the
					// environment helper reports a server installation; the callback still runs in
					// both cases.
					if (!r.MessageList.HasErrors && !EnvironmentHelper.IsOnServerInstallation())
					{
						new ControlEnumDAL().UpdateEnum(enumEntities, true);
					}
					if (callback != null)
						callback(r);
				}
			});
			proxy.UpdateEnumNamesAsync(mItemName, enumEntities, successCallback);
		}




		/// <summary>
		/// Runs locally and synchronously. A null or empty table name, or no matching entry, yields
		/// a new entity with State Unchanged, so the callback always gets a non-null entity unless
		/// an exception occurs.
		/// </summary>
		public void ReadSlaveSourceAsync(string tableName, Action<ScriptAutoSlave1NEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			if (string.IsNullOrEmpty(tableName))
			{
				callback(new ScriptAutoSlave1NEntity { State = EntityState.Unchanged });
				return;
			}

			try
			{
				// Table names are compared after ToLower, so "Orders" matches "ORDERS". Exceptions
				// from loading the definition, including an entry whose TableName is null, reach
				// the catch below.
				var entity = ScriptEditorDefinition.LoadFromClient(mItemName).Config.ScriptAutoSlave1N.FirstOrDefault(a => a.TableName.ToLower() == tableName.ToLower());
				if (entity == null)
					entity = new ScriptAutoSlave1NEntity { State = EntityState.Unchanged };

				callback(entity);
			}
			catch (Exception ex)
			{
				// Load failures go to the resolved handler and the success callback is not called.
				exceptionCallback(ex);
			}
		}

		/// <summary>
		/// Saves synchronously with the current UTC time, then reports a freshly created
		/// ResultEntity. Exceptions from the save are not caught here and reach the caller
		/// directly.
		/// </summary>
		public void UpdateSlaveSourceAsync(ScriptAutoSlave1NEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var r = new ResultEntity();
			ScriptEditorDefinition.SaveScriptAutoSlave1N(mItemName, entity, DateTime.UtcNow);
			callback(r);
		}


		/// <summary>
		/// Cancels nothing that is already running; pending proxy calls still complete, but their
		/// guarded results are dropped. Calling it again has no further effect.
		/// </summary>
		public void Dispose()
		{
			mIsDisposed = true;
			mExceptionCallback = null;
		}


		/// <summary>
		/// The guard and the later downloads use the cancellationToken argument, while the proxy
		/// receives the stored mToken. The given exceptionCallback is used as is, with no fallback
		/// to the default handler.
		/// </summary>
		public void UpdateTenantLocalScript(int idTenant, CancellationToken cancellationToken, Action callback, Action<Exception> exceptionCallback)
		{
			var proxy = new SupportServiceProxy(mToken, exceptionCallback);
			proxy.ListTenantVBSScriptFolderAsync(idTenant, r =>
			{
				if (!mIsDisposed && !cancellationToken.IsCancellationRequested)
				{
					UpdateLocalScriptCoreAsync(idTenant, r, cancellationToken, callback, exceptionCallback);
				}
			});
		}
		/// <summary>
		/// Compares the server list with the files found under the client script folder, then
		/// deletes, downloads, or calls back directly depending on what differs.
		/// </summary>
		private void UpdateLocalScriptCoreAsync(int idTenant, List<FileEntry> serverFileList, CancellationToken cancellationToken, Action callback, Action<Exception> exceptionCallback)
		{
			var clientVBScriptPath = ScriptEditorDefinition.GetVBSFolderClientPath();
			var clientFileList = SetupHelper.GetFileEntries(clientVBScriptPath);
			// Entries marked Deleted are handled locally; every other entry left in the list is
			// downloaded.
			var differentFileList = SetupHelper.CompareFiles(serverFileList, clientFileList);

			if (differentFileList.Count > 0)
			{
				//Extra Files can be deleted
				foreach (var fileEntry in differentFileList.Where(a => a.State == FileEntryState.Deleted).ToList())
				{
					// The Where(...).ToList() snapshot lets entries be removed from
					// differentFileList inside the loop. CombineInsideFolder throws if a name
					// resolves outside the folder, and that exception is not caught in this
					// method.
					File.Delete(CombineInsideFolder(clientVBScriptPath, fileEntry.RelativeFileName));
					differentFileList.Remove(fileEntry);
				}

				// If only deletions were needed, the list is now empty and the callback runs at
				// once without starting a worker.
				if (differentFileList.Count > 0)
				{
					DownloadFileListAsync(idTenant, differentFileList, clientVBScriptPath, cancellationToken, callback, exceptionCallback);
				}
				else
				{
					if (callback != null)
						callback();
				}
			}
			else if(callback!=null)
			{
				// No differences at all: the callback runs immediately.
				callback();
			}
		}

		/// <summary>
		/// Queues one background worker that downloads every remaining entry in turn with a single
		/// proxy and one wait handle. A Stack is used, so files are processed in reverse list
		/// order.
		/// </summary>
		private void DownloadFileListAsync(int idTenant, List<FileEntry> differentFileList, string clientVBScriptPath, CancellationToken cancellationToken, Action callback, Action<Exception> exceptionCallback)
		{
			var fileEntries = new Stack<FileEntry>(differentFileList);
			// The worker closes over this copy of the callback.
			var localCallback = callback;

			Action backgroundWork = new Action(delegate()
			{
				try
				{
					// Manual-reset handle shared by all parts of all files; DownloadFileCore
					// resets it before each request and waits on it.
					var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
					ewh.Reset();

					//Catch Errors localy
					Exception downloadError = null;
					// This handler records the failure and releases the wait, so a failed request
					// does not leave the worker blocked. The file loop checks the recorded error
					// after each file.
					var proxy = new SupportServiceProxy(mToken, new Action<Exception>(pex =>
						{
							downloadError = pex;
							ewh.Set();
						}));

					//indicate that new file should be downloaded	
					while (fileEntries.Count > 0 && !cancellationToken.IsCancellationRequested)
					{
						var fileEntry = fileEntries.Pop();
						try
						{
							string fullFilePath = null;
							// A name with the 9-character "vbscript\" prefix (any case) has it
							// stripped, e.g. "VBScript\lib\a.vbs" becomes "lib\a.vbs", because the
							// client folder already plays that role.
							if (fileEntry.RelativeFileName.ToLower().StartsWith(@"vbscript\"))
							{
								fullFilePath = CombineInsideFolder(clientVBScriptPath, fileEntry.RelativeFileName.Substring(9));
							}
							else
							{
								fullFilePath = CombineInsideFolder(clientVBScriptPath, fileEntry.RelativeFileName);
							}

							//Ensure Bin Folder
							var path = Path.GetDirectoryName(fullFilePath);
							// Creates the target's directory when missing, so nested relative
							// names can be written.
							SetupHelper.FolderCreate(path, FolderCreateEnum.SkipIfExists);

							//Remove File if exists
							if (File.Exists(fullFilePath))
							{
								// Any existing copy is removed before the first part is written to
								// this path.
								File.Delete(fullFilePath);
							}

							//Download File
							this.DownloadFileCore(idTenant, fileEntry, fullFilePath, 1, proxy, ewh);
							// Rethrowing here sends proxy failures through the catch below, so
							// they get the file name attached.
							if (downloadError != null)
								throw downloadError;
						}
						catch (Exception ex)
						{
							// The first failing file stops the worker: later files are not fetched
							// and the success callback is not called.
							ex.AddInfo("File", fileEntry.RelativeFileName);
							exceptionCallback(ex);
							return;
						}
					}
					// Also reached when the loop ends because cancellation was requested, so the
					// callback can run with files still undownloaded.
					if (localCallback != null)
					{
						localCallback();
					}

				}
				catch (Exception ex)
				{
					exceptionCallback(ex);
				}
			});
			ThreadPoolHelper.QueueUserWorkItem(backgroundWork, cancellationToken);


		}

		/// <summary>
		/// Returns the combined (not full) path, but only when its full form lies inside the base
		/// folder. With base "C:\s", "..\x.vbs" resolves to "C:\x.vbs" and throws. A null or empty
		/// base is treated as the current directory.
		/// </summary>
		private static string CombineInsideFolder(string baseFolder, string relativeFileName)
		{
			var combined = Path.Combine(baseFolder ?? string.Empty, relativeFileName);
			var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			// The trailing separator stops a sibling such as "C:\s2\a" from passing the prefix
			// test for "C:\s".
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;
			var fullPath = Path.GetFullPath(string.IsNullOrEmpty(combined) ? "." : combined);
			// Ordinal, case-insensitive prefix test; a rooted relative name that Path.Combine
			// keeps as is also fails here unless it points inside the base.
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException("File path is outside the script folder: " + relativeFileName);
			return combined;
		}

		/// <summary>
		/// Fetches one part, blocks the worker until the proxy either delivers it or reports an
		/// error, then recurses for the next part. A three-part file takes calls 1, 2 and 3 and
		/// finishes when Part 3 reaches TotalParts 3, with stack depth growing by one per part.
		/// </summary>
		private void DownloadFileCore(int idTenant, FileEntry fileEntry, string fullFilePath, int filePart, SupportServiceProxy proxy, EventWaitHandle ewh)
		{
			// The handle is still set from the previous part or file, so it must be reset before
			// waiting again.
			ewh.Reset();
			bool isDownloadCompleted = false;
			// These flags are written on the proxy's callback thread and read only after WaitOne
			// returns.
			bool isPartReceived = false;
			proxy.GetTenantBinaryFileEntityAsync(idTenant, fileEntry, filePart, new Action<BinaryFileEntity>(binaryFileEntity =>
			{
				binaryFileEntity.SaveToDisk(fullFilePath);
				// The file is finished only when the delivered part number reaches TotalParts.
				isDownloadCompleted = binaryFileEntity.Part >= binaryFileEntity.TotalParts;
				isPartReceived = true;
				ewh.Set();
			}));
			// Waits with no timeout; it returns only when the part handler or the proxy error
			// handler sets the handle.
			ewh.WaitOne();
			if (!isPartReceived)
				return;
			if (isDownloadCompleted)
			{
				// Copies the server's timestamp onto the finished file.
				File.SetLastWriteTimeUtc(fullFilePath, fileEntry.LastWriteTimeUtc);
			}
			else
			{
				DownloadFileCore(idTenant, fileEntry, fullFilePath, filePart + 1, proxy, ewh);
			}
		}



		public void ReadCardListAsync(Action<List<CardItemEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<CardItemEntity>> successCallback = new Action<List<CardItemEntity>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});

			proxy.ReadCardListAsync(mItemName, successCallback);
		}

		public void ReadModalItemsAsync(Action<List<MenuItemEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<MenuItemEntity>> successCallback = new Action<List<MenuItemEntity>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});

			proxy.ReadModalItemsAsync(mItemName, successCallback);

		}

		/// <summary>
		/// After the server responds, the client cache is refreshed before the callback runs,
		/// whether or not the result carries errors. Refresh failures go to the resolved handler.
		/// </summary>
		public void UpdateModalItemAsync(MenuItemEntity modalItem, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					//Refresh Client Cache
					var configServiceProxy = new Proxy.ConfigServiceProxy(mToken, exceptionCallback);
					configServiceProxy.RefreshClientCache(
						new Action(delegate()
						{
							if (callback != null)
							{
								callback(r);
							}
						}));
				}
			});
			proxy.UpdateModalItemAsync(mItemName, modalItem, successCallback);
		}
		/// <summary>
		/// Plain guarded forward of the table-list request for this item.
		/// </summary>
		public void ReadDBStrunctInfoGetTablesAsync(Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			CoreServiceProxy proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});

			proxy.ReadDBStrunctInfoGetTablesAsync(mItemName, successCallback);
		}
		/// <summary>
		/// Same as the table request, narrowed to the columns of one table.
		/// </summary>
		public void ReadDBStrunctInfoGetColumnsAsync(string tableName, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			CoreServiceProxy proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});

			proxy.ReadDBStrunctInfoGetColumnsAsync(mItemName, tableName, successCallback);
		}



		public void ReadModulesVBScriptAsync(Action<List<ModuleVBScriptEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<ModuleVBScriptEntity>> successCallback = new Action<List<ModuleVBScriptEntity>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ReadModulesVBScriptAsync(mItemName, successCallback);
		}

		/// <summary>
		/// Delivers the module body as a raw string through the usual guard.
		/// </summary>
		public void ReadModulesVBScriptBodyAsync(string moduleName, Action<string> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<string> successCallback = new Action<string>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ReadModulesVBScriptBodyAsync(mItemName, moduleName, successCallback);
		}

		public void UpdateModuleVBScriptAsync(ModuleVBScriptEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.UpdateModuleVBScriptAsync(mItemName, entity, successCallback);
		}

		#region ScriptCard
		public void ReadScriptCardItemsAsync(Action<List<ScriptCardMenuItemEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<ScriptCardMenuItemEntity>> successCallback = new Action<List<ScriptCardMenuItemEntity>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});

			proxy.ReadScriptCardItemsAsycn(mItemName, successCallback);
		}
		/// <summary>
		/// On a result without errors, resets the datalist config cache for the entity's own
		/// ItemName (not mItemName), then refreshes the client cache and calls back only after the
		/// refresh. With errors, the callback runs at once.
		/// </summary>
		public void SaveScriptCardItemAsync(ScriptCardMenuItemEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (!r.MessageList.HasErrors)
					{
						//Refresh Client Cache
						var datalistServiceProxy = new Proxy.DatalistServiceProxy(mToken, exceptionCallback);
						datalistServiceProxy.ResetConfigCache(entity.ItemName);
						var configServiceProxy = new Proxy.ConfigServiceProxy(mToken, exceptionCallback);
						configServiceProxy.RefreshClientCache(
							new Action(delegate()
							{
								if (callback != null)
									callback(r);
							}));
					}
					else
					{
						if (callback != null)
							callback(r);
					}
				}
			});
			proxy.SaveScriptCardItemAsync(mItemName, entity, successCallback);
		}
		#endregion ScriptCard
		#region ScriptReport
		public void ReadScriptReportItemsAsync(Action<List<ScriptReportMenuItemEntity>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<ScriptReportMenuItemEntity>> successCallback = new Action<List<ScriptReportMenuItemEntity>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});

			proxy.ReadScriptReportItemsAsycn(mItemName, successCallback);
		}
		/// <summary>
		/// Same flow as the card save but without the datalist cache reset: refresh only when there
		/// are no errors, otherwise call back directly.
		/// </summary>
		public void SaveScriptReportItemAsync(ScriptReportMenuItemEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (!r.MessageList.HasErrors)
					{
						//Refresh Client Cache
						var configServiceProxy = new Proxy.ConfigServiceProxy(mToken, exceptionCallback);
						configServiceProxy.RefreshClientCache(
							new Action(delegate()
							{
								if (callback != null)
									callback(r);
							}));
					}
					else
					{
						if (callback != null)
							callback(r);
					}
				}
			});
			proxy.SaveScriptReportItemAsync(mItemName, entity, successCallback);
		}
		#endregion ScriptReport
		#region FolderTree
		/// <summary>
		/// Plain guarded forward returning the menu folder configuration for this item.
		/// </summary>
		public void ReadFolderTreeAsync(Action<List<MenuItemConfig>> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<List<MenuItemConfig>> successCallback = new Action<List<MenuItemConfig>>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.ReadFolderTreeAsync(mItemName, successCallback);
		}
		#endregion FolderTree
		#region ScriptUrlParameter
		/// <summary>
		/// Sends the parameter list for a server-side check; the outcome arrives as a ResultEntity
		/// through the usual guard.
		/// </summary>
		public void CheckScriptFieldParametersAsync(List<ScriptFieldParameter> scriptFieldParameters, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}

			var proxy = new CoreServiceProxy(mToken, exceptionCallback);
			Action<ResultEntity> successCallback = new Action<ResultEntity>(r =>
			{
				if (!mIsDisposed && !mToken.IsCancellationRequested)
				{
					if (callback != null)
						callback(r);
				}
			});
			proxy.CheckScriptFieldParametersAsync(mItemName, scriptFieldParameters, successCallback);
		}
		#endregion ScriptUrlParameter
	}
}
