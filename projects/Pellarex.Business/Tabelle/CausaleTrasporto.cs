/*
 * Maps a transport reason row, holding a code and a description, to a serializable entity. Its
 * EDICachable attribute names the CausaliTrasporto table, and unlike the discount entities its
 * setters are public.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { ETableName.CausaliTrasporto })]
    public class CausaleTrasporto : EntityDataInfoBase
    {
        #region Constructors

        public CausaleTrasporto() : base() { }

        #endregion

        #region Properties

        [DataMember]
        [Column(Name = ETableDefinition.CausaliTrasporto.CodCauTrasporto)]
        public string Trasporto { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.CausaliTrasporto.Descrizione)]
        public string Descrizione { get; set; }

        #endregion
    }
}
