/*
 * Pairs a functionality name with an Enabled flag, both publicly settable and mapped to columns of
 * the same name; an unset flag reads as false.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class DealerFunctionalityEDI : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="FunctionalityName")]
        public string FunctionalityName { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Enabled")]
        public bool Enabled { get; set; }
    }
}
