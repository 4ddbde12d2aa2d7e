/*
 * Holds one block type as a data-contract entity: a short number, a description and a Bloccante
 * flag, each with a protected setter. The EDICachable attribute lists both the client and the
 * supplier block-type card items, so this one class is used for both.
 */
#region using directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    [EDICachable(CardItemNames = new[] { "TipologieBloccoClienti", "TipologieBloccoFornitori" })]

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipoBlocco : EntityDataInfoBase
    {
        #region Properties

        [DataMember]
        [Column(Name = "NumeroBlocco")]
        public short NumeroBlocco { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "Bloccante")]
        public bool Bloccante { get; protected set; }

        #endregion

        public TipoBlocco()
        {
        }
    }
}
