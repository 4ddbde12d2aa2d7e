/*
 * Lists distinte of type DistintaBonifici by returning that constant from TipoDocumento and
 * tagging it as an equality selection on COGDistinte.TipoDocumento. Every other parameter is
 * inherited.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoDistintePagamentiEntity : ElencoDistinteEntity
    {
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "TipoDocumento", TableName = "COGDistinte", Operator = Operator.Equal)]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.DistintaBonifici; }
        }
    }
}
