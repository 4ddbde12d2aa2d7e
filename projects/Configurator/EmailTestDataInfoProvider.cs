/*
 * Sends a test e-mail using mail settings passed as a TestMailParamEntity and reports the outcome
 * as messages in an EmailTest. The body gets either the given signature or the user's stored
 * signature, and the layout comes from the chosen database source; both lookups use the AppConfig
 * database. Secrets are encrypted before the settings are copied into a MailSettingsEDI and handed
 * to SMTPClientFacade. A failure while sending is reported in the result, but a missing or wrong
 * parameter object throws.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Configurator
{
	/// <summary>EmailTest Entity data info provider</summary>
	public class EmailTestDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(EmailTest);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var result = this.Create<EmailTest>();

			// Any EDIParam that is not a TestMailParamEntity becomes null and leads to the
			// exception at the end.
			var emailTestInfo = this.EDIParam as TestMailParamEntity;
			if (emailTestInfo != default(TestMailParamEntity))
			{
				try
				{
					var emailEntity = new EMailEntity()
					{
						To = emailTestInfo.Receiver,
						EMailKey = Guid.NewGuid().ToString(),
						Subject = "Messaggio di prova invio mail",
						Html = "Prova di invio mail"
					}; 
					// Without a Signature, the stored signature is appended to the default body. A
					// given Signature replaces the whole body text instead of being appended.
					emailEntity.Html = string.IsNullOrEmpty(emailTestInfo.Signature) ? emailEntity.Html = GetSignature(emailEntity.Html, emailTestInfo.DBSource, emailTestInfo.UserName) : emailEntity.Html = emailTestInfo.Signature;
					emailEntity.EmailLayout = GetEmailLayout(emailTestInfo.DBSource);
					// The password and client secret are encrypted in place on the parameter
					// object before its settings are copied.
					if (!string.IsNullOrEmpty(emailTestInfo.MailSettings.SmtpPassword))
					{
						emailTestInfo.MailSettings.SmtpPassword = Base64Helper.Encrypt(emailTestInfo.MailSettings.SmtpPassword);
					}
					if (!string.IsNullOrEmpty(emailTestInfo.MailSettings.OAuth2ClientSecret))
					{
						emailTestInfo.MailSettings.OAuth2ClientSecret = Base64Helper.Encrypt(emailTestInfo.MailSettings.OAuth2ClientSecret);
					}
					// no CheckValidity needed
					var mailSettings = new MailSettingsEDI();
					// Copies the settings properties into a MailSettingsEDI for the facade, which
					// is then marked valid by hand.
					EntityMapper.Copy(emailTestInfo.MailSettings, mailSettings);
					mailSettings.IsValid = true;
					SMTPClientFacade.SendMessage(emailEntity, mailSettings);
					result.Success = true;
					result.Messages.Add(new MessageItem("Invio effettuato correttamente", -1, MessageType.Info));
				}
				catch (Exception ex)
				{
					result.Success = false;
					result.Messages.Add(new MessageItem("{0}", -1, MessageType.Error, ExceptionHelper.ToString(ex)));
				}
				result.IsValid = true;
				return result;
			}
			else
			{
				throw new Exception("EmailTest parametri errati");
			}
		}

		/// <summary>
		/// Reads the layout for the current tenant and the given source from the DBSources table.
		/// </summary>
		private string GetEmailLayout(string dbsource)
		{
			var query = @"select EmailLayout from DBSources where idtenant = @IdTenant and DBSource = @DBSource";
			var parameterBag = new DataParameters();
			parameterBag.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
			parameterBag.Add(new DataParameter("@DBSource", DataType.String, dbsource));
			var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
			return db.ExecuteScalar<string>(query, parameterBag);
		}

		/// <summary>
		/// Removes &lt;body&gt; and &lt;/body&gt; tags, in any case, from the stored signature and
		/// appends it after two breaks. For example, "Hi" with "&lt;BODY&gt;Ann&lt;/BODY&gt;" gives
		/// "Hi&lt;br/&gt;&lt;br/&gt;Ann". An empty signature returns the body unchanged.
		/// </summary>
		private string GetSignature(string body, string dbsource, string username)
		{
			var signature = GetUserEmails(dbsource, username);
			if (!string.IsNullOrEmpty(signature))
			{
				var cleanSignature = Regex.Replace(signature, @"\<body\>", "", RegexOptions.IgnoreCase);
				cleanSignature = Regex.Replace(cleanSignature, @"\<\/body\>", "", RegexOptions.IgnoreCase);

				body = body + "<br/><br/>" + cleanSignature;;
			}
			return body;
		}

		/// <summary>
		/// Without both a source and a user name, no query runs and an empty string is returned.
		/// </summary>
		private string GetUserEmails(string dbsource, string username)
		{
			if (!string.IsNullOrEmpty(dbsource) && !string.IsNullOrEmpty(username))
			{
				var query = @"select Signature from UserEmails where idtenant = @IdTenant and UserName = @UserName and DBSource = @DBSource";
				var parameterBag = new DataParameters();
				parameterBag.Add(new DataParameter("@UserName", DataType.String, username));
				parameterBag.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
				parameterBag.Add(new DataParameter("@DBSource", DataType.String, dbsource));
				var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
				return db.ExecuteScalar<string>(query, parameterBag);
			}
			return string.Empty;
		}
	}
}
