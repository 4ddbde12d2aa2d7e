/*
 * Selects IMAP authentication: Auto, Basic or OAuth2. DataContract serializes members by name, so
 * renaming one breaks values already serialized.
 */
namespace Pellarex.EstroAF
{
    [System.Runtime.Serialization.DataContract]
    public enum IMAPAuthenticationType
    {
        [System.Runtime.Serialization.EnumMember]
        Auto = 0,
        [System.Runtime.Serialization.EnumMember]
        Basic = 1,
        [System.Runtime.Serialization.EnumMember]
        OAuth2 = 2
    }
}
