/*
 * Serializable set of IMAP connection settings: server, port, timeout, encryption and
 * authentication types, user credentials and OAuth2 details. Each property maps to a column of the
 * same name through Column's positional argument, and none has a default, so numbers start at 0
 * and strings at null.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class IMAPSettings
    {
        [DataMember, Column("IMAPServer")]
        public string IMAPServer { get; set; }

        /// <summary>
        /// Port and timeout are taken as stored, with no range check.
        /// </summary>
        [DataMember, Column("IMAPPort")]
        public int IMAPPort { get; set; }

        [DataMember, Column("IMAPTimeout")]
        public int IMAPTimeout { get; set; }

        [DataMember, Column("IMAPEncryptionType")]
        public IMAPEncryptionType IMAPEncryptionType { get; set; }

        [DataMember, Column("IMAPAuthenticationType")]
        public IMAPAuthenticationType IMAPAuthenticationType { get; set; }

        [DataMember, Column("IMAPUser")]
        public string IMAPUser { get; set; }

        [DataMember, Column("IMAPPassword")]
        public string IMAPPassword { get; set; }

        [DataMember, Column("OAuth2Provider")]
        public OAuth2Provider OAuth2Provider { get; set; }

        [DataMember, Column("OAuth2Authority")]
        public string OAuth2Authority { get; set; }

        [DataMember, Column("OAuth2ClientId")]
        public string OAuth2ClientId { get; set; }

        [DataMember, Column("OAuth2ClientSecret")]
        public string OAuth2ClientSecret { get; set; }
    }
}
