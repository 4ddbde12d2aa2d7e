/*
 * Data contract tied to the AnagraficaFasi card item. It extends ProdottiOperativi with a single
 * CategoriaLavorazione code, bound to the CodLavEsterna column rather than to a column of its own
 * name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [Pellarex.EstroAF.EDICachableAttribute(CardItemNames = new string[] {
        "AnagraficaFasi"})]
    public class ProdottiLavorazioni : ProdottiOperativi
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "CodLavEsterna")]
        public string CategoriaLavorazione { get; protected set; }
    }
}
