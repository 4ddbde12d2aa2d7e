/*
 * Builds and sends email through MailKit for two input types, MailContent and EMailEntity, with
 * the same fixed sequence for each. First the body is wrapped in an HTML layout, and its img
 * sources are rewritten to cid: references, collecting the image bytes. Then a MimeMessage is
 * built from the entity plus the settings defaults. Finally a new SMTP client is opened,
 * authenticated and used to send, with the encryption mode chosen from the settings.
 * CreateMimeMessage depends on the preparation step having run first, because it links the
 * collected images under the same names that preparation wrote into the body. Connection,
 * authentication and send failures are tagged with context and rethrown.
 */
using Pellarex.EstroAF.Core;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace Pellarex.EstroAF.Engines.Core
{
	/// <summary>
	///   Classe che usa la classe MailKit aggiunge la funzionalità di riconsegna dei mail per gli indirizzi di SendTo non validi
	///   </summary>
	public static class SMTPClientFacade
	{
		/// <summary>
		/// Captures the image subtype after "data:image/" and everything after ";base64," as the
		/// data, e.g. "data:image/png;base64,iVBO" gives format "png" and data "iVBO".
		/// </summary>
		private static readonly string REGEXP_PATTERN_DATAIMAGE = "data:image\\/(?<format>[a-zA-Z]*);base64,(?<data>(.)+)";
		/// <summary>
		/// Matches an img tag whose other attributes use only letters, digits, whitespace, '=', '"'
		/// and '.'; group 1 is the whole src=... attribute including its quotes.
		/// </summary>
		private static readonly string REGEXP_PATTERN_IMAGESRC = "<[iI][mM][gG][a-zA-Z0-9\\s=\".]*((src)=\\s*(?:\"([^\"]*)\"|'[^']*'))[a-zA-Z0-9\\s=\".]*/*>(?:</[iI][mM][gG]>)*";

		/// <summary>
		///   SMTPClient Wrapper
		/// </summary>
		private class SMTPClientWrapper : SmtpClient
		{
			#region Constructor

			/// /
			/// <param name="mailSettings">Impostazioni criptografiche</param>
			public SMTPClientWrapper(MailSettingsEDI mailSettings)
			{
				// SmtpTimeout is read as seconds and MailKit expects milliseconds, so 30 becomes
				// 30000.
				this.Timeout = mailSettings.SmtpTimeout * 1000;
				// The server certificate is accepted only when the handshake reports no SSL policy
				// errors.
				this.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
			}

			#endregion

			#region Protected members

			/// <summary>
			///   Ritorna i tipi di notifica della consegna
			/// </summary>
			/// <param name="message">Messagio MIME</param>
			/// <param name="mailbox">indirizzo mail</param>
			/// <returns>DeliveryStatusNotification</returns>
			protected override DeliveryStatusNotification? GetDeliveryStatusNotifications(MimeMessage message, MailboxAddress mailbox)
			{
				// Requests a delivery status notification on failure for every recipient; MailKit
				// only sends this when the server advertises DSN support.
				return DeliveryStatusNotification.Failure;
			}

			/// <summary>
			///   Dispose
			/// </summary>
			/// <param name="disposing">True se sta facendo il dispose</param>
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Rilasciare la risorsa soffriva di concorrenza in EOL (NON è ASSOLUTAMENTE DIPENDENTE DALL'SMTP SERVER)
					this.ServerCertificateValidationCallback = null;
				}

				base.Dispose(disposing);
			}

			private static bool RemoteCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
			{
				return sslPolicyErrors == SslPolicyErrors.None;
			}

			#endregion
		}


		/// <summary>
		///   Spedice il messaggio
		///   </summary>
		/// <param name="entity">Entity da spedire</param>
		/// <param name="mailSettings">EMail setting</param>
		/// 
		public static void SendMessage(MailContent entity, MailSettingsEDI mailSettings)
		{
			// Preparation must come before CreateMimeMessage, which links embedded images under
			// the cid names written into the body here.
			ProcessEMailEntity(entity);
			SendMessageCore(CreateMimeMessage(entity, mailSettings), mailSettings);
		}

		/// <summary>
		///   Spedice il messaggio
		///   </summary>
		/// <param name="entity">Entity da spedire</param>
		/// <param name="mailSettings">EMail setting</param>
		public static void SendMessage(EMailEntity entity, MailSettingsEDI mailSettings)
		{
			// Unlike the MailContent overload, the layout is always applied here, with no
			// UseTemplate or IsHtmlBody option.
			ProcessEMailEntity(entity);
			SendMessageCore(CreateMimeMessage(entity, mailSettings), mailSettings);
		}

		/// <summary>
		/// An explicit SSL or TLS setting wins; Auto decides by port, e.g. 465 uses SSL on connect,
		/// 587 uses STARTTLS and 25 goes unencrypted; any other type goes unencrypted.
		/// </summary>
		private static void SendMessageCore(MimeMessage message, MailSettingsEDI mailSettings)
		{
			switch (mailSettings.SmtpEncryptionType)
			{
				case SmtpEncryptionType.SSL:
					SendMessageWithSSL(message, mailSettings);
					break;
				case SmtpEncryptionType.TLS:
					SendMessageWithTLS(message, mailSettings);
					break;
				case SmtpEncryptionType.Auto:
					switch (mailSettings.SmtpPort)
					{
						case 465:
							SendMessageWithSSL(message, mailSettings);
							break;
						case 587:
							SendMessageWithTLS(message, mailSettings);
							break;
						default:
							SendMessageWithoutSSL(message, mailSettings);
							break;
					}
					break;
				default:
					SendMessageWithoutSSL(message, mailSettings);
					break;
			}
		}

		private static void ProcessEMailEntity(MailContent entity)
		{
			if (entity.Options.UseTemplate)
			{
				string emailLayout = entity.Options.EmailLayout ?? EMailHelper.GetDefaultMailLayout();
				string ragioneSociale = "";
				// Without a current user context the {RagioneSociale} placeholder becomes an empty
				// string.
				if (UserContext.Current != null)
				{ 
					ragioneSociale = UserContext.Current.RagioneSociale;
				}

				emailLayout = emailLayout.Replace("{RagioneSociale}", ragioneSociale);
				// The body replaces every "CONTENUTO" marker in the layout; a layout without the
				// marker leaves only the layout text as the body.
				entity.Body = emailLayout.Replace("CONTENUTO", entity.Body);
			}
			// Runs whether or not a template was applied.
			CollectEmbeddedResources(entity);	
		}

		public static void CollectEmbeddedResources(MailContent entity)
		{
			// Plain-text bodies are left untouched and collect no embedded images.
			if (entity.Options.IsHtmlBody)
			{
				//Impostazioni layout
				string sourceLogoPath = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Mail\\Layout");

				string newBody = entity.Body;
				var reg1 = new Regex(REGEXP_PATTERN_IMAGESRC, RegexOptions.None);
				// Matches are taken from the original body, so the replacements made in newBody do
				// not change which tags are visited.
				var matches = reg1.Matches(newBody);
				// Numbers the decoded inline images so each gets a distinct name.
				int dataImageNumber = 0;

				foreach (Match item in matches)
				{
					string src = item.Value;

					// Cuts the value of the src attribute, in double or single quotes, e.g.
					// <img src="a.png"> gives "a.png".
					src = item.Groups[1].Value.Substring(item.Groups[1].Value.IndexOf('=') + 1).Trim();
					src = src.Substring(1, src.Length - 2);

					// Data URIs are decoded in place; any other source is treated as a path under
					// the layout folder.
					if (src.StartsWith("data:image/"))
					{
						//Immagine avente quanto specificato in formato base64
						Match imgBase64Data = Regex.Match(src, REGEXP_PATTERN_DATAIMAGE);
						if (imgBase64Data.Success)
						{
							// Invalid base64 makes FromBase64String throw; the catch swallows it,
							// leaving that src unchanged in the body and adding no attachment.
							try
							{
								//Sovrascrittura attribbuto src con riferimento a risource dell'email
								var imageData = Convert.FromBase64String(imgBase64Data.Groups["data"].Value);
								// E.g. the third successfully decoded PNG becomes
								// "dataimage_2.png".
								var fileName = string.Format("dataimage_{0}.{1}", dataImageNumber, imgBase64Data.Groups["format"]);

								// String.Replace swaps every occurrence of this src in the body,
								// not just the current tag.
								newBody = newBody.Replace(src, string.Format("cid:{0}", fileName));

								//Salvataggio immagine nei files da allegare
								entity.EmbeddedImageFiles.Add(new MailAttachment()
								{
									FileName = fileName,
									FileContent = imageData
								}); 
								// The counter advances only after a successful decode, so failed
								// images do not use up a number.
								dataImageNumber++;
							}
							catch (Exception)
							{
							}
						}
					}
					else
					{
						// The Content-ID is the bare file name, e.g. "img/logo.png" gives
						// "logo.png".
						var fileName = Path.GetFileName(src);
						string imagePath = GetLayoutFilePath(sourceLogoPath, src);
						// Remote URLs and paths resolving outside the layout folder are skipped
						// and keep their original src.
						if (imagePath == null)
						{
							continue;
						}

						//Sovrascrittura attribbuto src con riferimento a risource dell'email
						newBody = newBody.Replace(src, string.Format("cid:{0}", fileName));

						//Salvataggio immagine nei files da allegare (se non esiste)
						if (entity.EmbeddedImageFiles.FirstOrDefault(a => a.FileName.Equals(fileName)) == null)
						{
							// Images are de-duplicated by file name, so a repeated reference is
							// embedded once; a missing file makes ReadAllBytes throw out of this
							// method.
							entity.EmbeddedImageFiles.Add(new MailAttachment()
							{
								FileName = fileName,
								FileContent = File.ReadAllBytes(imagePath)
							});
						}
					}
				}
				// The rewritten body is stored only after every tag has been processed.
				entity.Body = newBody;
			}
		}

		private static MimeMessage CreateMimeMessage(MailContent entity, MailSettingsEDI mailSettings)
		{
			var message = new MimeMessage();
			// SplitAddresses returns an empty list for null or empty input, so missing To, Cc or
			// Bcc add nothing.
			message.To.AddRange(SplitAddresses(entity.To));
			message.Cc.AddRange(SplitAddresses(entity.Cc));
			message.Bcc.AddRange(SplitAddresses(entity.Bcc));
			// The configured BCCEmail is added to every message on top of the entity's own Bcc
			// list.
			if (!string.IsNullOrEmpty(mailSettings.BCCEmail))
			{
				message.Bcc.Add(new MailboxAddress(mailSettings.BCCEmail, mailSettings.BCCEmail));
			}
			// The sender address always comes from the settings; only the display name can come
			// from the entity.
			message.From.Add(new MailboxAddress(entity.DisplayName ?? mailSettings.SenderDisplayName, mailSettings.SenderEmail));
			message.Subject = entity.Subject;

			// The entity's ReplyTo takes precedence; the settings value is used only when the
			// entity has none.
			if (!string.IsNullOrEmpty(entity.ReplyTo))
			{
				message.ReplyTo.AddRange(SplitAddresses(entity.ReplyTo));
			}
			else if (!string.IsNullOrEmpty(mailSettings.ReplyTo))
			{
				message.ReplyTo.AddRange(SplitAddresses(mailSettings.ReplyTo));
			}
			var builder = new BodyBuilder();
			// For text bodies EmbeddedImageFiles is ignored entirely.
			if (entity.Options.IsHtmlBody)
			{
				builder.HtmlBody = entity.Body;
				//Aggiunta risorse incorporate
				foreach (var attachment in entity.EmbeddedImageFiles)
				{
					var mem = new MemoryStream();
					mem.Write(attachment.FileContent, 0, attachment.FileContent.Length);
					mem.Seek(0, SeekOrigin.Begin);

					// The content type is derived from the file extension, e.g. "logo.png" gives
					// image/png.
					var contentType = ContentType.Parse(MimeMapping.GetMimeMapping(attachment.FileName));
					var linkedContent = builder.LinkedResources.Add(attachment.FileName, mem, contentType);
					// Setting ContentId to the file name makes the "cid:logo.png" references
					// written by CollectEmbeddedResources resolve to this part.
					linkedContent.ContentId = attachment.FileName;
				}
			}
			else
			{
				builder.TextBody = entity.Body;
			}

			//Aggiunta Attachment 
			foreach (var attachment in entity.Attachments)
			{
				// In-memory bytes are used when present; otherwise MailKit loads the file from
				// FilePath.
				if (attachment.FileContent != null && attachment.FileContent.Length >= 0)
				{
					var mem = new MemoryStream();
					mem.Write(attachment.FileContent, 0, attachment.FileContent.Length);
					mem.Seek(0, SeekOrigin.Begin);
					builder.Attachments.Add(attachment.FileName, mem);
				}
				else
				{
					builder.Attachments.Add(attachment.FilePath);
				}
			}

			// BodyBuilder assembles the multipart structure from the HTML or text body, linked
			// resources and attachments.
			message.Body = builder.ToMessageBody();
			return message;
		}

		/// <summary>
		/// Same steps as the MailContent overload, but the body lives in Html.
		/// </summary>
		private static void ProcessEMailEntity(EMailEntity entity)
		{
			string emailLayout = entity.EmailLayout ?? EMailHelper.GetDefaultMailLayout();
			string ragioneSociale = "";
			if (UserContext.Current != null)
			{
				ragioneSociale = UserContext.Current.RagioneSociale;
			}

			emailLayout = emailLayout.Replace("{RagioneSociale}", ragioneSociale);
			entity.Html = emailLayout.Replace("CONTENUTO", entity.Html);

			CollectEmbeddedResources(entity);
		}


		/// <summary>
		/// Mirrors the MailContent overload, writing EMailFile entries keyed by Name and always
		/// treating the body as HTML.
		/// </summary>
		public static void CollectEmbeddedResources(EMailEntity entity)
		{
			//Impostazioni layout
			string sourceLogoPath = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Mail\\Layout");

			string newBody = entity.Html;
			var reg1 = new Regex(REGEXP_PATTERN_IMAGESRC, RegexOptions.None);
			var matches = reg1.Matches(newBody);
			int dataImageNumber = 0;

			foreach (Match item in matches)
			{
				string src = item.Value;

				// Takes the text after '=' in the src attribute and drops its surrounding quote
				// characters.
				src = item.Groups[1].Value.Substring(item.Groups[1].Value.IndexOf('=') + 1).Trim();
				src = src.Substring(1, src.Length - 2);

				if (src.StartsWith("data:image/"))
				{
					//Immagine avente quanto specificato in formato base64
					Match imgBase64Data = Regex.Match(src, REGEXP_PATTERN_DATAIMAGE);
					if (imgBase64Data.Success)
					{
						try
						{
							//Sovrascrittura attribbuto src con riferimento a risource dell'email
							var imageData = Convert.FromBase64String(imgBase64Data.Groups["data"].Value);
							var fileName = string.Format("dataimage_{0}.{1}", dataImageNumber, imgBase64Data.Groups["format"]);

							newBody = newBody.Replace(src, string.Format("cid:{0}", fileName));

							//Salvataggio immagine nei files da allegare
							entity.EmbeddedImageFiles.Add(new EMailFile()
							{
								Name = fileName,
								FileContent = imageData
							});
							dataImageNumber++;
						}
						catch (Exception)
						{
						}
					}
				}
				else
				{
					var fileName = Path.GetFileName(src);
					string imagePath = GetLayoutFilePath(sourceLogoPath, src);
					if (imagePath == null)
					{
						continue;
					}

					//Sovrascrittura attribbuto src con riferimento a risource dell'email
					newBody = newBody.Replace(src, string.Format("cid:{0}", fileName));

					//Salvataggio immagine nei files da allegare (se non esiste)
					if (entity.EmbeddedImageFiles.FirstOrDefault(a => a.Name.Equals(fileName)) == null)
					{
						entity.EmbeddedImageFiles.Add(new EMailFile()
						{
							Name = fileName,
							FileContent = File.ReadAllBytes(imagePath)
						});
					}
				}
			}
			entity.Html = newBody;
		}

		/// <summary>
		///   Restituisce il percorso completo del file indicato se si trova nella cartella del layout, altrimenti null
		/// </summary>
		private static string GetLayoutFilePath(string basePath, string relativePath)
		{
			Uri uri;
			// Absolute non-file URIs such as http or data sources are rejected before any path
			// handling.
			if (Uri.TryCreate(relativePath, UriKind.Absolute, out uri) && !uri.IsFile)
			{
				return null;
			}
			// The trailing separator stops a sibling folder passing the prefix test, e.g. with
			// base "C:\files\Mail\Layout", "C:\files\Mail\Layout2\x.png" is rejected.
			string baseFullPath = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// GetFullPath resolves ".." segments, so "..\x.png" ends up outside the base and
			// yields null; an absolute relativePath is kept as is by Path.Combine.
			string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
			return fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
		}

		private static MimeMessage CreateMimeMessage(EMailEntity entity, MailSettingsEDI mailSettings)
		{
			var message = new MimeMessage();
			message.To.AddRange(SplitAddresses(entity.To));
			message.Cc.AddRange(SplitAddresses(entity.Cc));
			message.Bcc.AddRange(SplitAddresses(entity.Bcc));
			if (!string.IsNullOrEmpty(mailSettings.BCCEmail))
			{
				message.Bcc.Add(new MailboxAddress(mailSettings.BCCEmail, mailSettings.BCCEmail));
			}
			message.From.Add(new MailboxAddress(entity.DisplayName ?? mailSettings.SenderDisplayName, mailSettings.SenderEmail));
			message.Subject = entity.Subject;

			if (!string.IsNullOrEmpty(entity.ReplyTo))
			{
				message.ReplyTo.AddRange(SplitAddresses(entity.ReplyTo));
			}
			else if (!string.IsNullOrEmpty(mailSettings.ReplyTo))
			{
				message.ReplyTo.AddRange(SplitAddresses(mailSettings.ReplyTo));
			}

			// This overload always sends an HTML body.
			var builder = new BodyBuilder { HtmlBody = entity.Html };

			//Aggiunta risorse incorporate
			foreach (var attachment in entity.EmbeddedImageFiles)
			{
				var mem = new MemoryStream();
				mem.Write(attachment.FileContent, 0, attachment.FileContent.Length);
				mem.Seek(0, SeekOrigin.Begin);

				var contentType = ContentType.Parse(MimeMapping.GetMimeMapping(attachment.Name));
				var linkedContent = builder.LinkedResources.Add(attachment.Name, mem, contentType);
				linkedContent.ContentId = attachment.Name;
			}

			//Aggiunta Attachment
			foreach (var attachment in entity.AttachmentFiles.Cast<EMailFile>())
			{
				if (attachment.FileContent != null && attachment.FileContent.Length >= 0)
				{
					var mem = new MemoryStream();
					mem.Write(attachment.FileContent, 0, attachment.FileContent.Length);
					mem.Seek(0, SeekOrigin.Begin);
					builder.Attachments.Add(attachment.Name, mem);
				}
				else
				{
					builder.Attachments.Add(attachment.FilePath);
				}
			}

			message.Body = builder.ToMessageBody();
			return message;
		}

		/// <summary>
		///   Invia messaggio su connssione non cifrata
		/// </summary>
		/// <param name="message">Mail da inviare</param>
		/// <param name="mailSettings">Impostazioni smtp</param>
		private static void SendMessageWithoutSSL(MimeMessage message, MailSettingsEDI mailSettings)
		{
			// Each send opens its own connection, authenticates, sends and disposes the client, in
			// that order.
			using (SMTPClientWrapper smtpClient = new SMTPClientWrapper(mailSettings))
			{
				Connect(smtpClient, mailSettings, SecureSocketOptions.None);
				Authenticate(smtpClient, mailSettings);
				Send(smtpClient, message);
			}
		}

		/// <summary>
		///   Invia messaggio su connssione cifrata SSL
		/// </summary>
		/// <param name="message">Mail da inviare</param>
		/// <param name="mailSettings">Impostazioni smtp</param>
		private static void SendMessageWithSSL(MimeMessage message, MailSettingsEDI mailSettings)
		{
			using (SMTPClientWrapper smtpClient = new SMTPClientWrapper(mailSettings))
			{
				Connect(smtpClient, mailSettings, SecureSocketOptions.SslOnConnect);
				Authenticate(smtpClient, mailSettings);
				Send(smtpClient, message);
			}
		}

		/// <summary>
		///   Invia messaggio su connssione cifrata TLS
		/// </summary>
		/// <param name="message">Mail da inviare</param>
		/// <param name="mailSettings">Impostazioni smtp</param>
		private static void SendMessageWithTLS(MimeMessage message, MailSettingsEDI mailSettings)
		{
			using (SMTPClientWrapper smtpClient = new SMTPClientWrapper(mailSettings))
			{
				Connect(smtpClient, mailSettings, SecureSocketOptions.StartTls);
				Authenticate(smtpClient, mailSettings);
				Send(smtpClient, message);
			}
		}

		/// <summary>
		///   Esegue la connessione al server SMTP
		/// </summary>
		/// <param name="smtpClient">Client SMTP</param>
		/// <param name="mailSettings">Impostazioni smtp</param>
		/// <param name="secureSocketOptions">Tipo di connessione</param>
		private static void Connect(SMTPClientWrapper smtpClient, MailSettingsEDI mailSettings, SecureSocketOptions secureSocketOptions)
		{
			try
			{
				smtpClient.Connect(mailSettings.SmtpServer, mailSettings.SmtpPort, secureSocketOptions);
			}
			catch (Exception ex)
			{
				// The context is attached to the exception and the original is rethrown with its
				// stack trace intact.
				ex.AddInfo("SMTPOperation", "Connect");
				ex.AddInfo("SecureSocketOptions", secureSocketOptions.ToString());
				ex.AddDebugData($"{mailSettings.SmtpServer}:{mailSettings.SmtpPort}");
				throw;
			}
		}

		/// <summary>
		///   Esegue l'autenticazione sul server SMTP
		/// </summary>
		/// <param name="smtpClient">Client SMTP</param>
		/// <param name="mailSettings">Impostazioni smtp</param>
		private static void Authenticate(SMTPClientWrapper smtpClient, MailSettingsEDI mailSettings)
		{
			try
			{
				SmtpAuthenticationType smtpAuthenticationType = mailSettings.SmtpAuthenticationType;
				// Auto prefers OAuth2 when a client id is configured, otherwise Basic when both
				// user and password are set.
				if (smtpAuthenticationType == SmtpAuthenticationType.Auto)
				{
					if (string.IsNullOrWhiteSpace(mailSettings.OAuth2ClientId) == false)
					{
						smtpAuthenticationType = SmtpAuthenticationType.OAuth2;
					}
					else if (string.IsNullOrWhiteSpace(mailSettings.SmtpUser) == false && string.IsNullOrEmpty(mailSettings.SmtpPassword) == false)
					{
						smtpAuthenticationType = SmtpAuthenticationType.Basic;
					}
				}

				// With no matching case, e.g. Auto with neither credential set, the client sends
				// without authenticating.
				switch (smtpAuthenticationType)
				{
					case SmtpAuthenticationType.Basic:
						// The stored password passes through Base64Helper.Decrypt before use.
						NetworkCredential credential = new NetworkCredential(mailSettings.SmtpUser, Base64Helper.Decrypt(mailSettings.SmtpPassword));
						smtpClient.Authenticate(credential);
						break;
					case SmtpAuthenticationType.OAuth2:
						string accessToken = GetOAuth2AccessToken(mailSettings);
						// Authenticates with XOAUTH2, using the sender address as the user name.
						SaslMechanismOAuth2 sasl = new SaslMechanismOAuth2(mailSettings.SenderEmail, accessToken);
						smtpClient.Authenticate(sasl);
						break;
				}
			}
			catch (Exception ex)
			{
				ex.AddInfo("SMTPOperation", "Authenticate");
				// Records the configured type, so Auto is reported even when it resolved to Basic
				// or OAuth2.
				ex.AddInfo("SMTPAuthenticationType", mailSettings.SmtpAuthenticationType);
				throw;
			}
		}

		/// <summary>
		///   Richiama il servizio di autenticazione sulla piattaforma OAuth2 configurata
		/// </summary>
		private static string GetOAuth2AccessToken(MailSettingsEDI mailSettings)
		{
			try
			{
				// Microsoft Entra ID is the only provider handled.
				if (mailSettings.OAuth2Provider == OAuth2Provider.MicrosoftEntraID)
				{
					var app = ConfidentialClientApplicationBuilder.Create(mailSettings.OAuth2ClientId)
						.WithAuthority(mailSettings.OAuth2Authority, true)
						.WithClientSecret(Base64Helper.Decrypt(mailSettings.OAuth2ClientSecret))
						.Build();
					// Requests the application's default permissions on the mail service, as the
					// client-credentials flow requires.
					var scopes = new[] { "https://outlook.office365.com/.default" };
					// Blocks on the token request; failures arrive wrapped in an
					// AggregateException.
					var result = app.AcquireTokenForClient(scopes).ExecuteAsync().Result;
					return result.AccessToken;
				}
				else
				{
					// Any other provider throws here and is then tagged by the catch below.
					throw new NotSupportedException();
				}
			}
			catch (Exception ex)
			{
				ex.AddInfo("OAuth2Operation", "GetOAuth2AccessToken");
				ex.AddInfo("OAuth2Provider", mailSettings.OAuth2Provider);
				throw;
			}
		}

		/// <summary>
		///   Invia il messaggio
		/// </summary>
		/// <param name="smtpClient">Client SMTP</param>
		/// <param name="message">Messaggio da inviare</param>
		private static void Send(SMTPClientWrapper smtpClient, MimeMessage message)
		{
			try
			{
				smtpClient.Send(message); //.NET Framework può sollevare l'eccezione FileNotFoundException
			}
			catch (Exception ex)
			{
				// Tags the failure with the operation name before rethrowing.
				ex.AddInfo("SMTPOperation", "Send");
				throw;
			}
		}

		/// <summary>
		///   Trasforma la stringa delle utenze da inviare in lista
		///   </summary>
		/// <returns>
		///   Lista degli utenti presenti nella stringa
		/// </returns>
		/// <param name="addressesString">Stringa delle utenze da inviare separate da ";"</param>
		private static List<MailboxAddress> SplitAddresses(string addressesString)
		{
			List<MailboxAddress> addresses = new List<MailboxAddress>();

			if (string.IsNullOrEmpty(addressesString))
			{
				return addresses;
			}

			foreach (string addressString in addressesString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string address = addressString.Trim();
				// Entries failing CheckEMail are dropped without error; a kept address doubles as
				// its own display name.
				if (address.CheckEMail())
				{
					addresses.Add(new MailboxAddress(address, address));
				}
			}
			return addresses;
		}
	}
}
