/*
 * Holds one tenant's parameter row, which covers logging switches, SMTP mail settings, operation
 * timeouts, automatic update options and agent error mail settings. Every property except State is
 * bound to a column.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class ParameterEntity : IUpdatableEntity
    {
        /// <summary>
        /// IdTenant and IdParametri come from separate columns; nothing in this class links them.
        /// </summary>
        [Column("IdTenant")]
        public int IdTenant { get; set; }

        [Column("IdParametri")]
        public int IdParametri { get; set; }

        [Column("LeggeSicurezza")]
        public bool LeggeSicurezza { get; set; }

        [Column("EnableLogUsers")]
        public bool EnableLogUsers { get; set; }

        [Column("EnableLogCardService")]
        public bool EnableLogCardService { get; set; }

        [Column("EnableIntegrationLog")]
        public bool EnableIntegrationLog { get; set; }

        /// <summary>
        /// These sender, reply and server values are plain strings, and no format is checked here.
        /// </summary>
        [Column("Bcc")]
        public string Bcc { get; set; }

        [Column("From")]
        public string From { get; set; }

        [Column("FromDisplayName")]
        public string FromDisplayName { get; set; }

        [Column("ReplyTo")]
        public string ReplyTo { get; set; }

        [Column("SMTP")]
        public string SMTP { get; set; }

        [Column("SMTPUser")]
        public string SMTPUser { get; set; }

        [Column("SMTPPassword")]
        public string SMTPPassword { get; set; }

        [Column("SMTPTimeout")]
        public int SMTPTimeout { get; set; }

        [Column("Port")]
        public int Port { get; set; }

        /// <summary>
        /// EnableSmtpAuthentication, EnableSsl, ExplicitSsl and SMTPEncryptionType are independent
        /// columns, and nothing in this class keeps them consistent.
        /// </summary>
        [Column("EnableSMTPAuthentication")]
        public bool EnableSMTPAuthentication { get; set; }

        [Column("EnableSsl")]
        public bool EnableSsl { get; set; }

        [Column("ExplicitSsl")]
        public bool ExplicitSsl { get; set; }

        /// <summary>
        /// The configurator and the general operation timeout are kept as two separate integer
        /// columns.
        /// </summary>
        [Column("ConfiguratorOperationTimeout")]
        public int ConfiguratorOperationTimeout { get; set; }

        [Column("OperationTimeout")]
        public int OperationTimeout { get; set; }

        [Column("ChannelMultiplicationFactor")]
        public int ChannelMultiplicationFactor { get; set; }

        /// <summary>
        /// The TargetDBSource column fills the property TemplateDbSource, so the two names differ.
        /// </summary>
        [Column("TargetDBSource")]
        public string TemplateDbSource { get; set; }

        [Column("AutomaticUpdate")]
        public bool AutomaticUpdate { get; set; }

        [Column("AutomaticUpdatesServer")]
        public string AutomaticUpdatesServer { get; set; }

        [Column("AutomaticUpdateTimeout")]
        public int AutomaticUpdateTimeout { get; set; }

        [Column("AgentErrorMail")]
        public string AgentErrorMail { get; set; }

        [Column("EnableAgentErrorMail")]
        public bool EnableAgentErrorMail { get; set; }

        [Column("EnableTestUpdate")]
        public bool EnableTestUpdate { get; set; }

        /// <summary>
        /// State is the only property without a Column attribute.
        /// </summary>
        public EntityState State { get; set; }

        [Column("EnableOnlineSync")]
        public bool EnableOnlineSync { get; set; }

        /// <summary>
        /// This column is read into the SmtpEncryptionType enum.
        /// </summary>
        [Column("SMTPEncryptionType")]
        public SmtpEncryptionType SMTPEncryptionType { get; set; }

        [Column("AllowSendError")]
        public bool AllowSendError { get; set; }
    }
}
