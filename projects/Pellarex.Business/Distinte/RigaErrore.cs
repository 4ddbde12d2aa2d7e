/*
 * One row of a temporary table that records a message for a distinta. Each property maps to the
 * column named in its Column attribute, and TipoErrore stores the message type.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaErrore : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        [DataMember]
        [Column(Name = "MessaggioErrore")]
        public string MessaggioErrore { get; set; }

        [DataMember]
        [Column(Name = "TipoErrore")]
        public Pellarex.EstroAF.MessageType TipoErrore { get; set; }
    }
}
