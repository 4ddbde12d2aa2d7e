/*
 * Tracks whether a file entry is unchanged, modified, added or deleted. It is serialized by member
 * name, and its values 0 to 3 match the first four of EntityState.
 */
namespace Pellarex.EstroAF
{
    [System.Runtime.Serialization.DataContract]
    public enum FileEntryState
    {
        [System.Runtime.Serialization.EnumMember]
        Unchanged = 0,
        [System.Runtime.Serialization.EnumMember]
        Modified = 1,
        [System.Runtime.Serialization.EnumMember]
        Added = 2,
        [System.Runtime.Serialization.EnumMember]
        Deleted = 3,
    }
}
