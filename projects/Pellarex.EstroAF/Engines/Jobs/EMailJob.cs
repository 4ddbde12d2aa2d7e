/*
 * Sends queued e-mails for every active tenant. SendMessages reads each tenant's data sources
 * listed in the EMail table and drains each source's SysEMail queue one mail at a time through
 * GetMailToSend and SendMail. It then calls CleanSpoolTable and DeleteOldMail for that source.
 * SendMail marks each mail Sent or Error, and failures are logged per source and notified per
 * tenant rather than ending the run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Engines.Jobs
{
	public class EMailJob : IJob, IDisposable
	{
		/// <summary>
		/// The list given to jobCompleted stays empty; outcomes are recorded in SysEMail, server
		/// errors and notifications. If SendMessages rethrows, jobCompleted is not called.
		/// </summary>
		public void Run(string xmlCommand, Action<MessageList> jobCompleted)
		{
			MessageList messageList = new MessageList();
			DataDB configDb = GetConfigDataDB();

			// A missing or unparsable IsMultiTenant setting leaves this false, so the licence must
			// then include the EMAIL module.
			bool isMultiTenant = false;
			if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
				bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant);
			if (isMultiTenant)
				SendMessages(configDb);
			else if (License.LicenseReader.ExistLicense() && License.LicenseReader.HasModule("EMAIL"))
				SendMessages(configDb);

			jobCompleted(messageList);
		}

		private static DataDB GetConfigDataDB()
		{
			return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
		}


		/// <summary>
		/// A failing source is logged and the next one is tried. The first such error is rethrown
		/// after the tenant's sources, so one notification is raised per tenant. Only failures
		/// outside the tenant loop reach Run.
		/// </summary>
		private void SendMessages(DataDB db)
		{
			try
			{
				string mailLayout = EMailHelper.GetDefaultMailLayout();
				foreach (var tenant in AppConfig.GetAllActiveTenants())
				{
					try
					{
						try
						{
							// Tenant 1 is never skipped by this check; other tenants need their
							// own EMAIL module. An error during the check is logged and skips the
							// tenant.
							if (tenant.IDTenant > 1 && !tenant.HasModule("EMAIL"))
							{
								continue;
							}
						}
						catch (Exception ex)
						{
							AppConfig.SaveServerError("EmailJob", "SendMessage/Licenza", ex);
							continue;
						}

						ParametriBelveNor parametriEstro = GetParametriEstro(tenant.IDTenant);
						// Only sources that still have an EMail row for this tenant are visited;
						// CleanSpoolTable removes that row once nothing is waiting.
						string sql = @"
                            SELECT D.[DBSource], E.[IdTenant] 
                            FROM [DBSources] D 
                            INNER JOIN [EMail] E ON D.[DBSource] = E.[DBSource] AND D.[IDTenant] = E.IDTenant 
                            WHERE E.[IDTenant] = @IDTenant";

						DataTable sources = new DataTable();
						db.ExecuteRead(sources, sql, new DataParameter("@IDTenant", DataType.Int, tenant.IDTenant));
						Exception LastException = null;
						foreach (DataRow row in sources.Rows)
						{
							string dbSource = row["DBSource"].ToString();
							try
							{
								var dbInfo = AppConfig.GetDBSource(dbSource, tenant.IDTenant);
								var applicationDB = DataDBFactory.DBCreate(dbInfo);
								// Incremented when SendMail returns false, so it counts failed
								// sends; the spool row is removed only when it stays 0.
								int emailToSendCount = 0;

								EMailEntity mailToSend = GetMailToSend(applicationDB);
								// SendMail rewrites each row's State to Sent or Error, and
								// GetMailToSend only picks State 0 rows, so once a row's State is
								// no longer 0 the query skips it. A source's own layout takes
								// precedence over the default.
								while (mailToSend != null)
								{
									if (!SendMail(mailToSend, applicationDB, tenant.IDTenant, dbInfo.DBSource, dbInfo.EmailLayout ?? mailLayout))
										emailToSendCount++;
									mailToSend = GetMailToSend(applicationDB);
								}

								if (emailToSendCount == 0)
									CleanSpoolTable(db, tenant.IDTenant, dbSource, applicationDB);

								DeleteOldMail(applicationDB, parametriEstro);
							}
							catch (Exception ex)
							{
								if (LastException == null)
									LastException = ex;
								AppConfig.SaveServerError("EmailJob", "SendMessage", ex);
							}
						}

						// Only the first source error becomes the inner exception; the others were
						// logged above.
						if (LastException != null)
							throw new Exception(new TextItem("Invio fallito per uno o più Aziende").Text, LastException);
					}
					catch (Exception ex)
					{
						AppConfig.InsertNotification(NotificationCategory.System, new TextItem("Il servizio di invio mail è andato in errore"), ex);
					}
				}
			}
			catch (Exception ex)
			{
				AppConfig.InsertNotification(NotificationCategory.System, new TextItem("Il servizio di invio mail è andato in errore"), ex);
				throw;
			}
		}

		/// <summary>
		/// Deletes mails no longer waiting whose SentDate is older than the retention days. With a
		/// threshold of 30, a mail sent 31 days ago gives DATEDIFF 31 &gt; 30 and is removed, while
		/// one from 30 days ago is kept. A null SentDate never matches.
		/// </summary>
		private static void DeleteOldMail(DataDB applicationDB, ParametriBelveNor parametriEstro)
		{
			DataParameters parameters = new DataParameters
			{
				new DataParameter("Waiting", DataType.Int, EMailState.Waiting),
				new DataParameter("MailRetentionThresholdDays", (DataType)DataType.Int, parametriEstro.MailRetentionThresholdDays),
			};
			applicationDB.ExecuteCommand("DELETE FROM [SysEMail] where DATEDIFF(d, [SentDate], GETDATE()) > @MailRetentionThresholdDays AND [State] <> @Waiting", parameters);

		}

		/// <summary>
		/// The EMail spool entry in the configuration database is removed only when the application
		/// database has no Waiting mail left, so the source is revisited on later runs while mail
		/// remains queued.
		/// </summary>
		private static void CleanSpoolTable(DataDB db, int idTenant, string dbSource, DataDB applicationDB)
		{
			DataParameter stateParameter = new DataParameter("State", (DataType)DataType.Int, EMailState.Waiting);
			if (applicationDB.ExecuteScalar<int>("select count(*) from [SysEMail] where [State] = @State", stateParameter) == 0)
			{
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("@IDTenant", (DataType)DataType.Int, idTenant));
				parameters.Add(new DataParameter("@DBSource", (DataType)DataType.String, dbSource));
				db.ExecuteCommand("DELETE FROM [EMail] WHERE [IDTenant] = @IDTenant AND [DBSource] = @DBSource", parameters);
			}
		}

		/// <summary>
		/// Returns true after handing the mail to SMTP and marking it Sent. An exception in any
		/// step of the try block marks the row Error with the full exception text, notifies the
		/// tenant and returns false.
		/// </summary>
		private bool SendMail(EMailEntity email, DataDB applicationDB, int idTenant, string dbSource, string emailLayout)
		{
			try
			{
				email.EmailLayout = emailLayout;

				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("@EMailKey", (DataType)DataType.String, email.EMailKey));
				foreach (EMailFile attachment in applicationDB.ExecuteRead<List<EMailFile>>(@"
                    SELECT * FROM [SysEMailAttachments] WHERE [EMailKey] = @EMailKey
                    ", parameters))
					email.AttachmentFiles.Add(attachment);

				MailSettingsEDI settings = GetMailSettings(email.MailType, idTenant, dbSource);
				if (!((EntityDataInfoBase)settings).IsValid)
					throw new Exception(new TextItem("Configurazione mail per l'Azienda {0} non valida.", -1, dbSource).Text);

				var overrideMail = GetEmailAccountOverride(email, idTenant, dbSource);
				// A per-user account is used when it has both SMTP user and password, or a sender
				// address while the base settings use OAuth2. Otherwise the tenant settings are
				// sent unchanged.
				if (!string.IsNullOrEmpty(overrideMail?.SmtpUser) && !string.IsNullOrEmpty(overrideMail?.SmtpPassword) ||
						!string.IsNullOrEmpty(overrideMail?.SenderEmail) && settings.SmtpAuthenticationType == SmtpAuthenticationType.OAuth2)
				{
					// The JSON round trip makes a separate copy, so the override never alters
					// settings. The sender falls back to the override's SMTP user.
					var localSettings = JsonHelper.Deserialize<MailSettingsEDI>(JsonHelper.Serialize(settings));
					localSettings.SmtpUser = overrideMail.SmtpUser;
					localSettings.SmtpPassword = overrideMail.SmtpPassword;
					localSettings.SenderEmail = overrideMail.SenderEmail ?? overrideMail.SmtpUser;
					SMTPClientFacade.SendMessage(email, localSettings);
				}
				else
				{
					SMTPClientFacade.SendMessage(email, settings);
				}

				parameters.Add(new DataParameter("State", (DataType)DataType.Int, EMailState.Sent));
				parameters.Add(new DataParameter("SentDate", (DataType)DataType.Date, DateTime.Now));
				applicationDB.ExecuteCommand("UPDATE [SysEMail] SET [State] = @State, [SentDate] = @SentDate WHERE [EmailKey] = @EmailKey", parameters);

				return true;
			}
			catch (Exception ex)
			{
				string exceptionMessage = ExceptionHelper.ToString(ex);
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("State", (DataType)DataType.Int, EMailState.Error));
				parameters.Add(new DataParameter("SentDate", (DataType)DataType.Date, DateTime.Now));
				parameters.Add(new DataParameter("EMailKey", (DataType)DataType.String, email.EMailKey));
				parameters.Add(new DataParameter("Error", (DataType)DataType.String, exceptionMessage));
				applicationDB.ExecuteCommand("UPDATE [SysEMail] SET [State] = @State, [SentDate] = @SentDate, [Error] = @Error WHERE [EMailKey] = @EMailKey", parameters);
				AppConfig.InsertNotification(idTenant, NotificationCategory.System, new TextItem("Si è presentato un errore nell'invio delle mail"), string.Format("Controllare il 'Cruscotto invio mail'.\nErrore:\n{0}", ExceptionHelper.ToString(ex)));
				return false;
			}
		}

		private static MailSettingsEDI GetMailSettings(MailType emailType, int idTenant, string dbSource)
		{
			MinoTroFactory serverFactory = new MinoTroFactory();

			DataParameters parameters = new DataParameters
			{
				new DataParameter("IDTenant", (DataType)DataType.Int, idTenant),
				new DataParameter("DBSource", (DataType)DataType.String, dbSource),
				new DataParameter("EmailType", (DataType)DataType.Int, emailType)
			};
			return serverFactory.GetEntityDataInfo<MailSettingsEDI>("DBSourceMailSettings", parameters);
		}

		private static ParametriBelveNor GetParametriEstro(int idTenant)
		{
			MinoTroFactory serverFactory = new MinoTroFactory();

			DataParameters parameters = new DataParameters
			{
				new DataParameter("IDTenant", (DataType)DataType.Int, idTenant),
				new DataParameter("IsMultiTenant", (DataType)DataType.Boolean, idTenant != 1)
			};
			return serverFactory.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
		}

		/// <summary>
		/// Looks up a per-user SMTP override, cached per tenant, source and user name. A cached
		/// list is searched for an entry with a SmtpUser; if none has one, the database is queried
		/// and the result is appended. A user without an override is not cached. Errors are logged
		/// and give null, so the tenant settings are used.
		/// </summary>
		private EmailAccountOverrideEntity GetEmailAccountOverride(EMailEntity email, int idTenant, string dbSource)
		{
			try
			{
				string cacheKey = $"{idTenant}|{dbSource}|{email.UserName}LstEmailAccountOverride";

				DataParameters parameters = new DataParameters
			{
				new DataParameter("userName", (DataType)DataType.String, email.UserName),
				new DataParameter("IDTenant", (DataType)DataType.Int, idTenant),
				new DataParameter("DbSource", (DataType)DataType.String, dbSource)
			};

				EmailAccountOverrideEntity overrideMail = null;
				List<EmailAccountOverrideEntity> LstMail = null;

				string sql = "SELECT SmtpUser,SmtpPassword,SenderEmail FROM UserEmails WHERE IDTenant=@IDTenant AND userName=@userName AND DbSource=@DbSource";
				var configDb = GetConfigDataDB();
				if (CacheManager.ContainsKey(GetType(), cacheKey))
				{
					LstMail = CacheManager.Get<List<EmailAccountOverrideEntity>>(GetType(), cacheKey);
					overrideMail = LstMail.FirstOrDefault(x => x.SmtpUser != null);

					if (overrideMail == null)
					{
						//Mail non trovata in cache. Proseguo in DB per controllo.
						overrideMail = configDb.ExecuteRead<EmailAccountOverrideEntity>(sql, parameters);
						//Aggiungo la mail in cache
						LstMail.Add(overrideMail);
					}
				}
				else
				{
					//La mail non è mai stata inserita in cache, prendo fallback e la inserisco in cache
					overrideMail = configDb.ExecuteRead<EmailAccountOverrideEntity>(sql, parameters);
					if (overrideMail == null)
						return null;

					LstMail = new List<EmailAccountOverrideEntity>() { overrideMail };
				}

				//La inserisco in cache 
				CacheManager.Add(GetType(), cacheKey, LstMail);

				return overrideMail;
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("EmailJob", "GetEmailAccountOverride", ex);
				return null;
			}
		}

		/// <summary>
		/// Returns the oldest State 0 mail whose DelayDate is null or due, or null when none
		/// remain. DATEDIFF counts minute boundaries: with DelayDate 10:05:30 and now 10:05:10 it
		/// gives 0, so the mail is picked early.
		/// </summary>
		private EMailEntity GetMailToSend(DataDB appDb)
		{
			return appDb.ExecuteRead<EMailEntity>(@"
                SELECT TOP 1 * 
                FROM [SysEMail] 
                WHERE 
                    ([State]=0 AND DATEDIFF(minute, @VisionServerNow, [DelayDate]) <= 0) OR 
                    ([State]=0 AND [DelayDate] IS NULL)
                ORDER BY [InsertDate] ASC", new DataParameter("VisionServerNow", DataType.Date, DateTime.Now));
		}

		public void Dispose() { }
	}
}
