/*
 * Alert severity levels, serialized by member name through DataContract. Normal is 0, so an unset
 * value reads as Normal.
 */
namespace Pellarex.EstroAF
{
    [System.Runtime.Serialization.DataContract]
    public enum AlertSeverty
    {
        [System.Runtime.Serialization.EnumMember]
        Normal = 0,
        [System.Runtime.Serialization.EnumMember]
        Critical = 1,
        [System.Runtime.Serialization.EnumMember]
        Medium = 2
    }
}
