/*
 * Result row that pairs a coordinate id with its description, each read from the column of the
 * same name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CoordinataResult : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "IdCoordinata")]
        public int IdCoordinata { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }
}
