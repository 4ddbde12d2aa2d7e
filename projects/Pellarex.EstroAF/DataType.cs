/*
 * Lists the data types a value can have, serialized by member name through DataContract. Int is 4
 * and Double is 6, so 5 is unassigned. A new member needs EnumMember to be serializable, and
 * renaming one breaks values already serialized.
 */
namespace Pellarex.EstroAF
{
    using System;

    [System.Runtime.Serialization.DataContract]
    public enum DataType
    {
        [System.Runtime.Serialization.EnumMember]
        None = 0,
        [System.Runtime.Serialization.EnumMember]
        String = 1,
        [System.Runtime.Serialization.EnumMember]
        Date = 2,
        [System.Runtime.Serialization.EnumMember]
        Boolean = 3,
        [System.Runtime.Serialization.EnumMember]
        Int = 4,
        [System.Runtime.Serialization.EnumMember]
        Double = 6,
        [System.Runtime.Serialization.EnumMember]
        Decimal = 7,
        [System.Runtime.Serialization.EnumMember]
        Binary = 8,
        [System.Runtime.Serialization.EnumMember]
        Complex = 9,
        [System.Runtime.Serialization.EnumMember]
        Timestamp = 10,
        [System.Runtime.Serialization.EnumMember]
        Time = 11,
    }
}
