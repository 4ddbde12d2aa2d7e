/*
 * One row of a temporary table listing a distinta that ended positively. It identifies the
 * distinta by id, date and number and keeps the path of its produced file.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaEsitoPositivo : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta { get; set; }

        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta { get; set; }

        [DataMember]
        [Column(Name = "PercorsoFile")]
        public string PercorsoFile { get; set; }
    }
}
