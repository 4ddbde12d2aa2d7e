/*
 * Carries a TempTable1N of due items as a plain serialized auto-property, which raises no change
 * notification on assignment.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AssegnaBancaDittaTipologiaPagamentoParamEntity : GenericParamEntity
    {
        [DataMember]
        public TempTable1N Scadenze { get; set; }
    }
}
