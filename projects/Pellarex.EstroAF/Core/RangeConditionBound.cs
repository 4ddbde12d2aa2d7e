/*
 * Holds a property name with untyped lower and upper bounds, all three serialized as data members.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class RangeConditionBound
    {
        [DataMember()]
        public string Property { get; set; }

        [DataMember()]
        public object MinValue { get; set; }

        [DataMember()]
        public object MaxValue { get; set; }
    }
}
