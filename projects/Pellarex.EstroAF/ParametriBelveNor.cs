/*
 * Serializable parameter record extending EntityDataInfoBase: LeggeSicurezza and two logging
 * switches, SMTP sending fields, timeouts, a channel multiplication factor, a template DB source
 * and a mail retention threshold in days. Properties map to columns through Column's positional
 * argument, and all but one use their own name.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriBelveNor : EntityDataInfoBase
    {
        [DataMember, Column("IdParametri")]
        public int IdParametri { get; set; }


        [DataMember, Column("LeggeSicurezza")]
        public bool LeggeSicurezza { get; set; }

        [DataMember, Column("EnableLogUsers")]
        public bool EnableLogUsers { get; set; }

        [DataMember, Column("EnableLogCardService")]
        public bool EnableLogCardService { get; set; }

        //Centralino SMTP
        [DataMember, Column("Bcc")]
        public string Bcc { get; set; }

        /// <summary>
        /// These SMTP fields match the address fields of MailSettingsEDI, but here authentication
        /// and encryption are booleans (EnableSMTPAuthentication, EnableSsl, ExplicitSsl) rather
        /// than enum types.
        /// </summary>
        [DataMember, Column("From")]
        public string From { get; set; }

        [DataMember, Column("FromDisplayName")]
        public string FromDisplayName { get; set; }

        [DataMember, Column("ReplyTo")]
        public string ReplyTo { get; set; }

        [DataMember, Column("SMTP")]
        public string SMTP { get; set; }

        [DataMember, Column("SMTPUser")]
        public string SMTPUser { get; set; }

        [DataMember, Column("SMTPPassword")]
        public string SMTPPassword { get; set; }

        [DataMember, Column("SMTPTimeout")]
        public int SMTPTimeout { get; set; }

        [DataMember, Column("Port")]
        public int Port { get; set; }

        [DataMember, Column("EnableSMTPAuthentication")]
        public bool EnableSMTPAuthentication { get; set; }

        [DataMember, Column("EnableSsl")]
        public bool EnableSsl { get; set; }

        [DataMember, Column("ExplicitSsl")]
        public bool ExplicitSsl { get; set; }

        /// <summary>
        /// The timeouts and the factor are plain ints with no default or range check; when unset
        /// they read 0.
        /// </summary>
        [DataMember, Column("ConfiguratorOperationTimeout")]
        public int ConfiguratorOperationTimeout { get; set; }

        [DataMember, Column("OperationTimeout")]
        public int OperationTimeout { get; set; }

        [DataMember, Column("ChannelMultiplicationFactor")]
        public int ChannelMultiplicationFactor { get; set; }

        /// <summary>
        /// The property TemplateDBSource reads from and writes to the column TargetDBSource, so
        /// renaming either side breaks the mapping.
        /// </summary>
        [DataMember, Column("TargetDBSource")]
        public string TemplateDBSource { get; set; }

        [DataMember, Column("MailRetentionThresholdDays")]
        public int MailRetentionThresholdDays { get; set; }
    }
}
