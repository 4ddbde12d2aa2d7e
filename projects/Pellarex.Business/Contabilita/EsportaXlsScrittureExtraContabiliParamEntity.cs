/*
 * Serializable parameter contract holding one string, NomeSchedaXls, with no constructor or
 * validation of its own; everything else comes from GenericParamEntity.
 */
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsportaXlsScrittureExtraContabiliParamEntity : GenericParamEntity
    {
        [DataMember]
        public string NomeSchedaXls { get; set; }
    }
}
