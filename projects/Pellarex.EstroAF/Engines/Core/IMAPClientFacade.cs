/*
 * Reads messages from an IMAP inbox and turns them into IMAPEMailEntity objects.
 * ReadMessagesDeliveredAfter runs a fixed sequence on one IMAPClientWrapper: connect,
 * authenticate, open the inbox read-only, search by date, fetch summaries, download HTML bodies
 * and attachments, then disconnect. Each step must follow the previous one, because the later
 * steps use the open session and the selected Inbox folder. Every step catches any exception, adds
 * the operation name and some context with AddInfo, and rethrows it with `throw;`, which keeps the
 * original stack trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Pellarex.EstroAF;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MailKit.Search;
using MimeKit;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Identity.Client;

namespace Pellarex.EstroAF.Engines.Core
{
	internal static class IMAPClientFacade
	{
		/// <summary>
		/// Reads the IMAP/o365 EMails delivered after the given date as EMail entities
		/// </summary>
		public static List<IMAPEMailEntity> ReadMessagesDeliveredAfter(IMAPSettings imapSettings, DateTime deliveredAfter)
		{
			// Disposing the wrapper clears its certificate callback before the base ImapClient is
			// disposed. Disposal also runs when any step throws.
			using (var imapClient = new IMAPClientWrapper(imapSettings))
			{
				// Connect
				Connect(imapClient, imapSettings);

				// Authenticate
				Authenticate(imapClient, imapSettings);

				// Open inbox
				OpenInbox(imapClient);

				// Search messages
				IList<UniqueId> uuids = Search(imapClient, deliveredAfter);

				// Fetch messages
				IList<IMessageSummary> items = Fetch(imapClient, uuids, deliveredAfter);

				// EMailEntities
				List<IMAPEMailEntity> eMailEntities = TOEMailEntity(imapClient, items);

				// Disconnect
				Disconnect(imapClient);

				// The entities are fully built in memory before the session ends, so callers need
				// no open connection.
				return eMailEntities;
			}
		}

		/// <summary>
		/// Maps IMAPEncryptionType to a MailKit SecureSocketOptions value. The chosen value is kept
		/// outside the try block so that the catch can record it.
		/// </summary>
		private static void Connect(IMAPClientWrapper imapClient, IMAPSettings imapSettings)
		{
			SecureSocketOptions option = SecureSocketOptions.None;

			try
			{
				switch (imapSettings.IMAPEncryptionType)
				{
					case IMAPEncryptionType.SSL:
						option = SecureSocketOptions.SslOnConnect;
						break;
					case IMAPEncryptionType.TLS:
						option = SecureSocketOptions.StartTls;
						break;
					// Even with no encryption configured, port 993 gets implicit TLS. For example,
					// port 993 gives SslOnConnect, while port 143 gives a plain connection.
					case IMAPEncryptionType.None:

						if (imapSettings.IMAPPort == 993)
						{
							option = SecureSocketOptions.SslOnConnect;
						}
						else
						{
							option = SecureSocketOptions.None;
						}

						break;
					default:
						option = SecureSocketOptions.None;
						break;
				}

				imapClient.Connect(host: imapSettings.IMAPServer, port: imapSettings.IMAPPort, options: option);
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(Connect));
				ex.AddInfo("SecureSocketOptions", option.ToString());
				ex.AddDebugData($"{imapSettings.IMAPServer}:{imapSettings.IMAPPort}");

				throw;
			}
		}

		private static void Disconnect(IMAPClientWrapper imapClient)
		{
			try
			{
				// Passing true sends a logout to the server before the socket closes.
				imapClient.Disconnect(true);
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(Disconnect));

				throw;
			}
		}

		private static void Authenticate(IMAPClientWrapper imapClient, IMAPSettings imapSettings)
		{
			try
			{
				switch (imapSettings.IMAPAuthenticationType)
				{
					case IMAPAuthenticationType.Basic:
						// The stored password goes through Base64Helper.Decrypt before it is
						// placed in the credential.
						var credentials = new NetworkCredential(imapSettings.IMAPUser, Base64Helper.Decrypt(imapSettings.IMAPPassword));
						imapClient.Authenticate(credentials);
						break;
					case IMAPAuthenticationType.OAuth2:
						string accessToken = GetOAuth2AccessToken(imapSettings);

						SaslMechanismOAuth2 credentialOAuth2 = new SaslMechanismOAuth2(imapSettings.IMAPUser, accessToken);
						imapClient.Authenticate(credentialOAuth2);
						break;
					// For any other authentication type, no authentication is attempted and the
					// session continues unauthenticated.
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(Authenticate));
				ex.AddInfo("IMAPAuthenticationType", imapSettings.IMAPAuthenticationType);

				throw;
			}
		}

		/// <summary>
		/// Retrieve an OAuth 2.0 access token from Azure AD.
		/// </summary>
		/// <param name="imapSettings">IMAP settings containing the Azure AD client credentials.</param>
		/// <returns>The access token as a string.</returns>
		private static string GetOAuth2AccessToken(IMAPSettings imapSettings)
		{
			// The token comes from the client-credentials flow, so it is tied to the application
			// and not to a user's sign-in. The call blocks on the task's Result. Any provider
			// other than MicrosoftEntraID throws NotSupportedException, which the catch below also
			// annotates.
			try
			{
				if (imapSettings.OAuth2Provider == OAuth2Provider.MicrosoftEntraID)
				{
					var client = ConfidentialClientApplicationBuilder.Create(imapSettings.OAuth2ClientId)
						.WithAuthority(imapSettings.OAuth2Authority)
						.WithClientSecret(Base64Helper.Decrypt(imapSettings.OAuth2ClientSecret))
						.Build();
					var scopes = new[] { "https://outlook.office365.com/.default" };
					return client.AcquireTokenForClient(scopes).ExecuteAsync().Result.AccessToken;
				}
				else
				{
					throw new NotSupportedException();
				}
			}
			catch (Exception ex)
			{
				ex.AddInfo("OAuth2Operation", nameof(GetOAuth2AccessToken));
				ex.AddInfo("OAuth2Provider", imapSettings.OAuth2Provider);

				throw;
			}
		}

		private static void OpenInbox(IMAPClientWrapper imapClient)
		{
			try
			{
				// Read-only access means that fetching messages here does not change their flags
				// on the server.
				imapClient.Inbox.Open(FolderAccess.ReadOnly);
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(OpenInbox));

				throw;
			}
		}

		private static IList<UniqueId> Search(IMAPClientWrapper imapClient, DateTime deliveredAfter)
		{
			try
			{
				// The IMAP search works on whole dates, so only the date part of deliveredAfter is
				// sent. The exact time filter is applied afterwards in Fetch.
				return imapClient.Inbox.Search(SearchQuery.DeliveredAfter(deliveredAfter.Date));
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(Search));
				ex.AddInfo("DeliveredAfter", deliveredAfter);

				throw;
			}
		}

		/// <summary>
		/// Fetches only the envelope, the body structure and the UID for each message; content is
		/// downloaded later, part by part. The filter drops messages with no envelope date. It also
		/// drops those whose date, converted with ToIt, is earlier than deliveredAfter. For
		/// example, with deliveredAfter at 10:30, a message dated 09:00 on the same day is returned
		/// by Search but removed here.
		/// </summary>
		private static IList<IMessageSummary> Fetch(IMAPClientWrapper imapClient, IList<UniqueId> uuids, DateTime deliveredAfter)
		{
			try
			{
				IList<IMessageSummary> items = imapClient.Inbox.Fetch(
					uuids,
					MessageSummaryItems.BodyStructure | MessageSummaryItems.Envelope | MessageSummaryItems.UniqueId)
					.Where(i => i.Envelope.Date.HasValue && i.Envelope.Date.Value.UtcDateTime.ToIt() >= deliveredAfter).ToList();

				return items;
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(Fetch));
				ex.AddInfo("UUIDCount", uuids.Count);

				throw;
			}
		}

		private static List<IMAPEMailEntity> TOEMailEntity(IMAPClientWrapper imapClient, IList<IMessageSummary> items)
		{
			// Writes an embedded message out whole, in rfc822 form. Any other entity is cast to
			// MimePart and its content is decoded from the transfer encoding, such as base64, into
			// the stream.
			void CopyMimeContent(MimeEntity mimeEntity, Stream outputStream)
			{
				if (mimeEntity is MessagePart rfc822)
				{
					// message attachments need to be saved in rfc822 format
					rfc822.Message.WriteTo(outputStream);
				}
				else
				{
					// attachment can be decoded and copied as is
					var part = (MimePart)mimeEntity;
					part.Content.DecodeTo(outputStream);
				}
			}

			try
			{
				List<IMAPEMailEntity> eMailEntities = new List<IMAPEMailEntity>();

				foreach (IMessageSummary messageSummary in items)
				{
					string htmlBody = null;
					// HtmlBody is null when the body structure has no HTML part; htmlBody then
					// stays null.
					BodyPartText body = messageSummary.HtmlBody;

					if (body != null)
					{
						MimePart bodyPart = (MimePart)imapClient.Inbox.GetBodyPart(messageSummary.UniqueId, body);

						using (var stream = new MemoryStream())
						{
							CopyMimeContent(bodyPart, stream);
							// The decoded bytes are turned into a string using the part's declared
							// charset, or UTF-8 when none is declared.
							htmlBody = (bodyPart.ContentType.CharsetEncoding ?? Encoding.UTF8).GetString(stream.ToArray());
						}
					}

					// Envelope.Date.Value is safe to read because Fetch kept only messages that
					// have a date. The same converted value fills both SentDate and LastModified.
					DateTime sentDate = messageSummary.Envelope.Date.Value.UtcDateTime.ToIt();
					IMAPEMailEntity entity = new IMAPEMailEntity
					{
						EMailKey = messageSummary.UniqueId.ToString(),
						SentDate = sentDate,
						Subject = messageSummary.Envelope.Subject,
						From = messageSummary.Envelope.From.ToString(),
						To = messageSummary.Envelope.To.ToString(),
						Cc = messageSummary.Envelope.Cc.ToString(),
						Bcc = messageSummary.Envelope.Bcc.ToString(),
						ReplyTo = messageSummary.Envelope.ReplyTo.ToString(),
						Html = htmlBody,
						LastModified = sentDate
					};

					foreach (BodyPartBasic attachment in messageSummary.Attachments)
					{
						MimeEntity bodyPart = imapClient.Inbox.GetBodyPart(messageSummary.UniqueId, attachment);

						// The attachment name comes from the Content-Disposition filename, or from
						// the Content-Type name parameter when there is no disposition.
						string filename = attachment.ContentDisposition?.FileName ?? attachment.ContentType.Name;

						using (var stream = new MemoryStream())
						{
							CopyMimeContent(bodyPart, stream);
							entity.AddAttachment(filename, stream.ToArray());
						}
					}

					eMailEntities.Add(entity);
				}

				return eMailEntities;
			}
			catch (Exception ex)
			{
				ex.AddInfo("IMAPOperation", nameof(TOEMailEntity));
				ex.AddInfo("ItemCount", items.Count);

				throw;
			}
		}

		#region IMAPClientWrapper
		// NOTE: IMAPClientWrapper wrap an ImapClient if used inside a using.
		// The old code inside using (var imapClient = new ImapClient... calls Close() and Dispose().
		// Close() generates COMException (Stream reference to closed session).
		// Original doc: https://www.codeproject.com/Questions/5248471/MailKit-ImapClient-System-Net-Sockets-SocketExcep
		internal sealed class IMAPClientWrapper : ImapClient
		{
			public IMAPClientWrapper(IMAPSettings imapSettings)
			{
				// IMAPTimeout is in seconds, and MailKit's Timeout is in milliseconds. For
				// example, 30 becomes 30000.
				this.Timeout = imapSettings.IMAPTimeout * 1000;
				this.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Set: imapClient.ServerCertificateValidationCallback = null; at the end of each using of ImapClient.
					// This is to avoid exception in the ImapClient.Close() when calling ImapClient.Dispose()

					this.ServerCertificateValidationCallback = null;
				}

				base.Dispose(disposing);
			}

			private static bool RemoteCertificateValidationCallback(
				object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
			{
				// A server certificate is accepted only when the TLS layer reported no policy
				// errors at all.
				return sslPolicyErrors == SslPolicyErrors.None;
			}
		}
		#endregion IMAPClientWrapper
	}
}
