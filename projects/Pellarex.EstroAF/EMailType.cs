/*
 * Mail body format, plain text or HTML, serialized by member name.
 */
namespace Pellarex.EstroAF
{
    [System.Runtime.Serialization.DataContract]
    public enum EMailType
    {
        [System.Runtime.Serialization.EnumMember]
        Text = 0,
        [System.Runtime.Serialization.EnumMember]
        Html = 1
    }
}
