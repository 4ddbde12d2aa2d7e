/*
 * Classifies paged data kinds: temp tables, paged data, their lazy variants, a 1-N temp table and
 * two group-by levels. Unknown is 0, the value of an unset field, and members are serialized by
 * name.
 */
namespace Pellarex.EstroAF
{
    [System.Runtime.Serialization.DataContract]
    public enum IPagedDataType
    {
        [System.Runtime.Serialization.EnumMember]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMember]
        TempTable = 1,
        [System.Runtime.Serialization.EnumMember]
        PagedData = 2,
        [System.Runtime.Serialization.EnumMember]
        LazyTempTable = 3,
        [System.Runtime.Serialization.EnumMember]
        LazyPagedData = 4,
        [System.Runtime.Serialization.EnumMember]
        TempTable1N = 5,
        [System.Runtime.Serialization.EnumMember]
        GroupBy = 6,
        [System.Runtime.Serialization.EnumMember]
        GroupByChild = 7
    }
}
