/*
 * Maps a language row, holding a code and a description, with public setters and an EDICachable
 * attribute naming the Lingue table.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { ETableName.Lingue })]
    public class Lingua : EntityDataInfoBase
    {
        #region Constructors

        public Lingua() : base() { }

        #endregion

        #region Properties

        [DataMember]
        [Column(Name = "CodLingua")]
        public string CodiceLingua { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Lingue.Descrizione)]
        public string Descrizione { get; set; }

        #endregion
    }
}
