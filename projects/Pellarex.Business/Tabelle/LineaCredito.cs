/*
 * Maps a bank credit line row: its id, its relationship type from the TipoRapporto enum, a bank id
 * and the castelletto amount. All setters are protected, and the columns come from
 * ETableDefinition.LineeCredito.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { ETableName.LineeCredito })]
    public class LineaCredito : EntityDataInfoBase
    {
        #region Constructors

        public LineaCredito() : base() { }

        #endregion




        #region Properties

        [DataMember]
        [Column(Name = ETableDefinition.LineeCredito.IdLineaCredito)]
        public int IdLineaCredito { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.LineeCredito.TipoRapporto)]
        public TipoRapporto TipoRapporto { get; protected set; }

        // IdBanca holds only the bank's numeric id; no bank entity is referenced here.
        [DataMember]
        [Column(Name = ETableDefinition.LineeCredito.IdBanca)]
        public int IdBanca { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.LineeCredito.ImportoCastelletto)]
        public decimal ImportoCastelletto { get; protected set; }

        #endregion
    }
}
