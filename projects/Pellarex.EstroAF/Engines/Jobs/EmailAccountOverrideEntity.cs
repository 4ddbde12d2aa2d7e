/*
 * Holds an SMTP user, password and sender address, each tagged with a Column of the same name.
 */
namespace Pellarex.EstroAF.Engines.Jobs
{
	public class EmailAccountOverrideEntity
	{
		[Column(Name = "SmtpUser")]
		public string SmtpUser { get; set; }
		[Column(Name = "SmtpPassword")]
		public string SmtpPassword { get; set; }
		[Column(Name = "SenderEmail")]
		public string SenderEmail { get; set; }
	}
}
