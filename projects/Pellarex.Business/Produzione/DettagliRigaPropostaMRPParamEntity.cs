/*
 * Parameter object for the MRP proposal-details request: the proposal id and the name of the table
 * holding proposal details, both serialized as data members.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DettagliRigaPropostaMRPParamEntity : GenericParamEntity
    {
        public DettagliRigaPropostaMRPParamEntity()
        {

        }

        [DataMember]
        public int IdProposta { get; set; }

        [DataMember]
        public string TabellaProposteDettagli { get; set; }
    }
}
