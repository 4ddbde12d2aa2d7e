/*
 * Holds one reminder type as a data-contract entity: its description, subject and reminder texts,
 * a short type code, a memo id and the client-block settings BloccoCliente, NumeroBlocco and
 * MotivoBlocco. Every column-mapped property has a protected setter.
 */
#region using directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    [EDICachable(CardItemNames = new[] { "TipologieSolleciti" })]


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaSollecito : EntityDataInfoBase
    {
        #region Properties
        // The only member here with a public setter and no Column attribute: it holds a whole
        // TipoBlocco object, is filled separately from the column values, and nothing in this
        // class keeps it in step with NumeroBlocco.
        [DataMember]
        public TipoBlocco TipoBlocco { get; set; }

        [DataMember]
        [Column(Name = "BloccoCliente")]
        public bool BloccoCliente { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "IdMemoNote")]
        public int IdMemoNote { get; protected set; }

        [DataMember]
        [Column(Name = "MotivoBlocco")]
        public string MotivoBlocco { get; protected set; }

        [DataMember]
        [Column(Name = "NumeroBlocco")]
        public short NumeroBlocco { get; protected set; }

        [DataMember]
        [Column(Name = "TestoOggetto")]
        public string TestoOggetto { get; protected set; }

        [DataMember]
        [Column(Name = "TestoSollecito")]
        public string TestoSollecito { get; protected set; }

        [DataMember]
        [Column(Name = "TipoSollecito")]
        public short TipoSollecito { get; protected set; }

        #endregion

        public TipologiaSollecito()
        {
        }
    }
}
