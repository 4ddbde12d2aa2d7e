/*
 * Maps an Intrastat delivery-condition row, with its group, description and Incoterm code. Its
 * setters are protected, so only subclasses or a serializer fill them.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "CondConsegnaIntra" })]
    public class CondizioniConsegnaIntrastat : EntityDataInfoBase
    {
        #region Constructors

        public CondizioniConsegnaIntrastat() : base() { }

        #endregion




        #region Properties

        [DataMember]
        [Column(Name = "idCondConsegna")]
        public int IdCondConsegna { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CondizioniConsegnaIntrastat.CodGruppo)]
        public string Gruppo { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CondizioniConsegnaIntrastat.Descrizione)]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = ETableDefinition.CondizioniConsegnaIntrastat.CodIncoterm)]
        public string Incoterm { get; protected set; }

        #endregion
    }
}
