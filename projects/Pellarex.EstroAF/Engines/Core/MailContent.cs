/*
 * Holds one outgoing email for SMTPClientFacade: recipients, subject, body, file attachments,
 * images to embed, and the options that control templating and HTML handling. The parameterless
 * constructor defaults to an HTML body wrapped in the default layout.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines.Core
{
	public class MailContent
	{
		public MailContent() {
			Attachments = new List<MailAttachment>();
			EmbeddedImageFiles = new List<MailAttachment>();
			Options = new MailOptions() { EmailLayout = null, UseTemplate = true, IsHtmlBody = true };
		}

		public MailContent(MailOptions options)
		{
			Attachments = new List<MailAttachment>();
			EmbeddedImageFiles = new List<MailAttachment>();
			Options = options;
		}

		/// <summary>
		/// To, Cc, Bcc and ReplyTo may each hold several addresses separated by ';'.
		/// </summary>
		public string To { get; set; }
		public string Bcc { get; set; }
		public string Cc { get; set; }
		public string DisplayName { get; set; }
		public string ReplyTo { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }

		public List<MailAttachment> Attachments { get; set; }
		public List<MailAttachment> EmbeddedImageFiles { get; set; }
		public MailOptions Options { get; private set; }
	}

	public class MailOptions
	{
		public bool UseTemplate { get; set; }
		public string EmailLayout { get; set; }
		public bool IsHtmlBody { get; set; }
	}

	public class MailAttachment
	{
		public string FileName { get; set; }
		public byte[] FileContent { get; set; }
		public string FilePath { get; set; }
	}
}
