/*
 * Lists distinte of type DistintaIncassi by fixing TipoDocumento to that constant, which is also
 * tagged as an equality selection on COGDistinte.TipoDocumento. The class has no access modifier,
 * so it is internal.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    class ElencoDistinteIncassiEntity : ElencoDistinteEntity
    {
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "TipoDocumento", TableName = "COGDistinte", Operator = Operator.Equal)]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.DistintaIncassi; }
        }

    }
}
