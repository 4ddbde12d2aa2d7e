/*
 * SMTP sending settings for one tenant and DBSource, extending EntityDataInfoBase with server,
 * port, timeout, encryption and authentication types, credentials, sender and reply addresses, a
 * BCC address, a mail type and OAuth2 details. Every property maps to a column of its own name
 * through Column's Name argument and has no default or validation.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// The class only declares EDICachable with the card item name DBSources; nothing in this class
    /// reads it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity"), EDICachable(CardItemNames = new string[] { "DBSources" })]
    public class MailSettingsEDI : EntityDataInfoBase
    {
        [DataMember, Column(Name = "IDTenant")]
        public int IDTenant { get; set; }

        [DataMember, Column(Name = "DBSource")]
        public string DBSource { get; set; }

        [DataMember, Column(Name = "SmtpServer")]
        public string SmtpServer { get; set; }

        // SmtpPort and SmtpTimeout read 0 until loaded, and no range is enforced.
        [DataMember, Column(Name = "SmtpPort")]
        public int SmtpPort { get; set; }

        [DataMember, Column(Name = "SmtpTimeout")]
        public int SmtpTimeout { get; set; }

        [DataMember, Column(Name = "SmtpEncryptionType")]
        public SmtpEncryptionType SmtpEncryptionType { get; set; }

        [DataMember, Column(Name = "SmtpAuthenticationType")]
        public SmtpAuthenticationType SmtpAuthenticationType { get; set; }

        [DataMember, Column(Name = "SmtpUser")]
        public string SmtpUser { get; set; }

        [DataMember, Column(Name = "SmtpPassword")]
        public string SmtpPassword { get; set; }

        // SenderEmail, ReplyTo and BCCEmail are plain strings here, without the EMailFormat check
        // that IMAPEMailEntity.From carries.
        [DataMember, Column(Name = "SenderEmail")]
        public string SenderEmail { get; set; }

        [DataMember, Column(Name = "SenderDisplayName")]
        public string SenderDisplayName { get; set; }

        [DataMember, Column(Name = "ReplyTo")]
        public string ReplyTo { get; set; }

        [DataMember, Column(Name = "BCCEmail")]
        public string BCCEmail { get; set; }
        [DataMember, Column(Name = "EmailType")]
        public MailType EmailType { get; set; }

        [DataMember, Column(Name = "OAuth2Provider")]
        public OAuth2Provider OAuth2Provider { get; set; }

        [DataMember, Column(Name = "OAuth2Authority")]
        public string OAuth2Authority { get; set; }

        [DataMember, Column(Name = "OAuth2ClientId")]
        public string OAuth2ClientId { get; set; }

        [DataMember, Column(Name = "OAuth2ClientSecret")]
        public string OAuth2ClientSecret { get; set; }
    }
}
