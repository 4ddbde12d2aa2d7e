/*
 * Holds one payment type as a data-contract entity, listed for the TipologiePagamento card item: a
 * short identifier, a description, an Effetto flag and three string codes, each with a protected
 * setter.
 */
#region using directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;


#endregion

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "TipologiePagamento" })]
    public class TipologiaPagamento : EntityDataInfoBase
    {
        #region Properties

        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public short IdTipologiaPagamento { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "Effetto")]
        public bool Effetto { get; protected set; }

        [DataMember]
        [Column(Name = "ModalitaPagamento")]
        public string ModalitaPagamento { get; protected set; }

        [DataMember]
        [Column(Name = "TipoPagamentoDF")]
        public string TipoPagamentoDF { get; protected set; }

        // The column name is shortened to TipoPagamentoScadDaAutoriz while the property spells it
        // out in full; both refer to the same value.
        [DataMember]
        [Column(Name = "TipoPagamentoScadDaAutoriz")]
        public string TipoPagamentoScadenzaDaAutorizzare { get; protected set; }
        #endregion
    }
}
