/*
 * Result row that links an article code to up to five variant ids, each read from the column of
 * the same name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VarianteArticoloResult : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5 { get; set; }

        /// <summary>
        /// This property is filled from the "CodArt" column, even though it is named Articolo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }
    }
}
