/*
 * Holds a default cost centre and sottocentro pair; like DefaultAnaliticaCdcCom, it declares no
 * Column mapping for either member.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class DefaultCentroDiCosto : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember]
        public string CentroDiCosto { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Sottocentro { get; set; }
    }
}
