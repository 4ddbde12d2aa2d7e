/*
 * Two data-contract types that extend BarCodeRigaResult with a serialized Riga property. The first
 * carries a RigaScontrinoResult and the second a RigaMovimentoResult, and both use the same
 * contract namespace.
 */
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [KnownType(typeof(RigaScontrinoResult))]
    public class BarCodeRigaScontrinoResult : Pellarex.Common.BarCodeRigaResult
    {
        public BarCodeRigaScontrinoResult()
        {

        }

        [DataMember]
        public RigaScontrinoResult Riga { get; set; }
    }

    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [KnownType(typeof(Pellarex.Common.RigaMovimentoResult))]
    public class BarCodeRigaMovimentoResult : Pellarex.Common.BarCodeRigaResult
    {
        public BarCodeRigaMovimentoResult()
        {

        }
        [DataMember] 
        public Pellarex.Common.RigaMovimentoResult Riga { get; set; }
    }

}
