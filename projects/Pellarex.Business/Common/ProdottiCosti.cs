/*
 * Data contract for the Costi kind of product. It adds only a ValoreUnitario to ProdottiBase, read
 * from the ImportoCosto column and settable only from within the class hierarchy.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [Pellarex.EstroAF.EDICachableAttribute(CardItemNames = new string[] {
        "AnagraficaCosti"})]
    public class ProdottiCosti : ProdottiBase
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "ImportoCosto")]
        public decimal ValoreUnitario { get; protected set; }
    }
}
