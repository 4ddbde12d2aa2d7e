/*
 * Read-only entity filled from the CodCatProvv, Descrizione, PercProvv and TipoScalaProvvigione
 * columns. Its setters are protected, so code outside the class and its subclasses cannot change
 * the values. GetCategorieProvvigioniAgenti returns one, looked up by CodCatProvv.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContract(Name = "CategorieProvvigioniAgenti", Namespace = "http://www.pellarex.it/entity")]
    public class CategorieProvvigioniAgenti : EntityDataInfoBase
    {
        public CategorieProvvigioniAgenti() { }

        [DataMember, Column(Name = "CodCatProvv")]
        public string CategoriaProvvigioni { get; protected set; }

        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember, Column(Name = "PercProvv")]
        public decimal PercentualeProvvigione { get; protected set; }

        [DataMember, Column(Name = "TipoScalaProvvigione")]
        public TipoScalaProvvigione TipoScalaProvvigione { get; protected set; }
    }
}
