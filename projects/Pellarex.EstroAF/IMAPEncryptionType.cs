/*
 * Selects IMAP encryption. None is 3 rather than 0, so a default-initialized value means Auto, not
 * None.
 */
namespace Pellarex.EstroAF
{
    [System.Runtime.Serialization.DataContract]
    public enum IMAPEncryptionType
    {
        [System.Runtime.Serialization.EnumMember]
        Auto = 0,
        [System.Runtime.Serialization.EnumMember]
        SSL = 1,
        [System.Runtime.Serialization.EnumMember]
        TLS = 2,
        [System.Runtime.Serialization.EnumMember]
        None = 3
    }
}
