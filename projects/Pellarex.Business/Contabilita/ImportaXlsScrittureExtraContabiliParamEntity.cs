/*
 * Serializable parameter contract with one string, NomeTabella, and no constructor or validation
 * of its own.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportaXlsScrittureExtraContabiliParamEntity : GenericParamEntity
    {
        [DataMember]
        public string NomeTabella { get; set; }
    }

}
