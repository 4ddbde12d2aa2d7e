/*
 * Run reads the IsMultiTenant app setting and gathers online gateway identifiers, either for each
 * active tenant with online sync enabled or from the single local license. It then starts one
 * OnlineGateway.exe process per identifier set and reports failures through the caller's callback.
 * Run blocks on a manual-reset wait handle until its inner callback signals, so the whole job is
 * synchronous for its caller. Before each launch, the OnlineServiceGateways table is checked for a
 * row with the same identifiers and host, so a live process is not started twice. Dead rows are
 * deleted, new launches are recorded, and rows with a StartDate more than seven days back are
 * purged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Online
{
	public class ImportJob : IJob, IDisposable
	{
		public void Run(string xmlCommand, Action<MessageList> callback)
		{
			MessageList messages = new MessageList();

			// A missing or unparsable setting leaves the job in single-tenant mode, because
			// TryParse yields false on failure.
			bool IsMultiTenant = false;
			if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
			{
				bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out IsMultiTenant);
			}

			// The handle lets Run wait for the identifier callbacks, which may complete on another
			// thread.
			EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

			if (IsMultiTenant)
			{
				// Gateways are launched for every identifier gathered, even when some tenants
				// failed; the error message is added only after all launches.
				GetMultiTenantIdOnlineAsync((listOfIdentifiers, aggregateEx) =>
				{
					foreach (MultiTenantIdentifiers item in listOfIdentifiers)
					{
						LaunchOnlineGateway(item.IdAttivazione, item.IdTenant, item.IdOnline);
					}

					if (aggregateEx != null)
					{
						messages.Add(new MessageItem("Errore imprevisto", -1, MessageType.Error));

						AppConfig.SaveServerError("ImportJob", "Run", aggregateEx);
					}

					// The callback runs before Set, so Run returns only after the caller's
					// callback has finished.
					callback?.Invoke(messages);
					waitHandle.Set();
				});
			}
			else
			{
				GetIdOnlineAsync((idAttivazione, idTenant, idOnline) =>
				{
					// An idOnline of -1 means there is no license or online sync is disabled; the
					// callback still runs with an empty message list. Unlike the multi-tenant
					// path, EnableOnlineGateway is not checked here.
					if (idOnline != -1)
					{
						LaunchOnlineGateway(idAttivazione, idTenant, idOnline);
					}
					callback?.Invoke(messages);
					waitHandle.Set();
				}, ex =>
				{
					messages.Add(new MessageItem("Errore imprevisto", -1, MessageType.Error));

					AppConfig.SaveServerError("ImportJob", "Run", ex);

					callback?.Invoke(messages);
					waitHandle.Set();
				});
			}

			waitHandle.WaitOne();
		}

		private void GetMultiTenantIdOnlineAsync(Action<List<MultiTenantIdentifiers>, AggregateException> callback)
		{
			List<Exception> exceptionList = new List<Exception>();

			try
			{
				List<MultiTenantIdentifiers> listOfIdentifier = new List<MultiTenantIdentifiers>();
				// One handle is reused for all tenants, and each tenant's echo is awaited before
				// the next tenant starts.
				EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

				foreach (var activeTenant in AppConfig.GetAllActiveTenants())
				{
					try
					{
						// Tenants without online sync are skipped without recording an error.
						if (!AppConfig.GetParameter(activeTenant.IDTenant).EnableOnlineSync) { continue; }

						Stream stream = GenerateStreamFromString(activeTenant.License);

						LicenseEntry licenseCloud = LicenseReader.GetLicenseEntry(stream);
						stream.Close();
						stream.Dispose();

						OnlineConfig.EchoAsync(licenseCloud.IdAttivazione, licenseCloud.IDCloud, onlineResult =>
						{
							if (onlineResult.EnableOnlineGateway)
							{
								listOfIdentifier.Add(new MultiTenantIdentifiers { IdAttivazione = licenseCloud.IdAttivazione, IdTenant = licenseCloud.IDCloud, IdOnline = onlineResult.IDOnline });
							}
							waitHandle.Set();
						}, ex =>
						{
							waitHandle.Set();
							exceptionList.Add(ex);
						});

						waitHandle.Reset();
						waitHandle.WaitOne();
					}
					catch (Exception ex)
					{
						// The failure is tagged with the tenant id and collected, and the loop
						// moves on to the next tenant.
						ex.AddInfo("IdTenant", activeTenant.IDTenant);

						exceptionList.Add(ex);
					}
				}

				AggregateException aggregateEx = null;
				// aggregateEx stays null when nothing failed, which is how Run decides whether to
				// add an error message.
				if (exceptionList.Count > 0)
				{
					aggregateEx = new AggregateException(exceptionList);
				}

				callback?.Invoke(listOfIdentifier, aggregateEx);
			}
			catch (Exception ex)
			{
				// A failure outside the per-tenant loop, such as reading the tenant list, yields
				// an empty list and the single exception.
				callback?.Invoke(new List<MultiTenantIdentifiers>(), new AggregateException(ex));
			}
		}

		private static Stream GenerateStreamFromString(string s)
		{
			MemoryStream stream = new MemoryStream();
			// The writer is not disposed, since disposing it would also close the stream; the
			// position is rewound so the license reader starts at the beginning.
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(s);
			writer.Flush();
			stream.Position = 0;
			return stream;
		}

		private void GetIdOnlineAsync(Action<int, int, int> callback, Action<Exception> exceptionCallback)
		{
			try
			{
				if (!LicenseReader.ExistLicense())
				{
					// The -1 triple tells Run there is nothing to launch.
					callback(-1, -1, -1);
					return;
				}

				LicenseEntry licenseCloud = LicenseReader.GetLicenseEntry();

				if (!AppConfig.GetParameter(licenseCloud.IDCloud).EnableOnlineSync)
				{
					callback(-1, -1, -1);
					return;
				}

				OnlineConfig.EchoAsync(licenseCloud.IdAttivazione, licenseCloud.IDCloud, onlineResult =>
				{
					callback?.Invoke(licenseCloud.IdAttivazione, licenseCloud.IDCloud, onlineResult.IDOnline);
				}, ex =>
				{
					exceptionCallback?.Invoke(ex);
				});
			}
			catch (Exception ex)
			{
				exceptionCallback?.Invoke(ex);
			}
		}

		private void LaunchOnlineGateway(int idAttivazione, int idTenant, int idOnline)
		{
			string onlinePath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "OnlineGateway.exe");
			// The identifiers are space-separated; for example, 5, 12 and 3 give "5 12 3".
			string arguments = string.Format("{0} {1} {2}", idAttivazione, idTenant, idOnline);
			DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

			if (!IsRunning(db, idAttivazione, idTenant, idOnline))
			{
				Process onlineProcess = Process.Start(new ProcessStartInfo
				{
					CreateNoWindow = true,
					FileName = onlinePath,
					UseShellExecute = false,
					RedirectStandardError = false,
					RedirectStandardOutput = false,
					RedirectStandardInput = true,
					Arguments = arguments
				});

				// The configuration file path is passed over standard input, and closing it gives
				// the child end of input.
				onlineProcess.StandardInput.Write(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
				onlineProcess.StandardInput.Flush();
				onlineProcess.StandardInput.Close();
				// Recording the PID lets later runs on this host detect that the process is still
				// alive.
				ProcessStarted(db, idAttivazione, idTenant, idOnline, onlineProcess.Id);
			}

			// Cleanup runs on every call, whether or not a process was started.
			CleanOldOnlineServiceGatewaysEntry(db);
		}

		private void CleanOldOnlineServiceGatewaysEntry(DataDB dbConfig)
		{
			DateTime dtOldest = DateTime.UtcNow.ToIt().AddDays(-7);
			DataParameters param = new DataParameters()
			{
				new DataParameter("dt1", DataType.Date, dtOldest)
			};
			dbConfig.ExecuteCommand("DELETE FROM [OnlineServiceGateways] WHERE [StartDate] < @dt1", param);
		}

		private void ProcessStarted(DataDB dbConfig, int idAttivazione, int idTenant, int idOnline, int pid)
		{
			OnlineServiceGatewayItem rec = new OnlineServiceGatewayItem()
			{
				IDGateway = GetNextCounter(dbConfig, "OnlineServiceGateways"),
				IDAttivazione = idAttivazione,
				IDTenant = idTenant,
				IDOnline = idOnline,
				PID = pid,
				Server = System.Net.Dns.GetHostName(),
				StartDate = DateTime.UtcNow.ToIt(),
				State = EntityState.Added
			};

			dbConfig.ExecuteUpdate(rec, "SELECT * FROM [OnlineServiceGateways]");
		}

		private bool IsRunning(DataDB dbConfig, int idAttivazione, int idTenant, int idOnline)
		{
			DataParameters parameters = new DataParameters()
			{
				new DataParameter("IDAttivazione", DataType.Int, idAttivazione),
				new DataParameter("IDTenant", DataType.Int, idTenant),
				new DataParameter("IDOnline", DataType.Int, idOnline),
				new DataParameter("Server", DataType.String, System.Net.Dns.GetHostName())
			};

			// The lookup is keyed on all three ids plus the host name, so each server tracks only
			// its own processes.
			OnlineServiceGatewayItem item = dbConfig.ExecuteRead<OnlineServiceGatewayItem>
				(@"SELECT * FROM [OnlineServiceGateways] 
                  WHERE [IDAttivazione] = @IdAttivazione AND [IDTenant] = @IdTenant 
                    AND [IDOnline] = @IDOnline AND [Server] = @Server", parameters);

			if (item != null)
			{
				if (ProcessHelper.IsRunning("onlinegateway", item.PID))
				{
					return true;
				}
				else
				{
					// A row whose PID is no longer a running onlinegateway process is removed, so
					// a new process will be started.
					item.State = EntityState.Deleted;
					dbConfig.ExecuteUpdate(item, "SELECT * FROM [OnlineServiceGateways]");
				}
			}
			return false;
		}

		protected int GetNextCounter(DataDB dbConfig, string tableName)
		{
			dbConfig.Open();
			int currValue = 0;

			DataParameters pars = new DataParameters()
				{
					new DataParameter("@TableName", DataType.String, tableName),
					new DataParameter("@RetValue", DataType.Int, currValue, StoredProcedureDirection.Output)
				};

			// The stored procedure returns the next id through the output parameter, which is
			// pars[1], @RetValue.
			dbConfig.ExecuteStoredProc("SYSGetNextCounter", pars);
			currValue = (int)pars[1].Value;

			dbConfig.Close();
			return currValue;
		}

		public void Dispose()
		{
		}
	}
}
