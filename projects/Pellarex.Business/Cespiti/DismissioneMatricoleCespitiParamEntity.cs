/*
 * A parameter object carrying the disposal data (asset code, quantity, row and movement
 * identifiers, and the movement's serial-number rows) as plain auto-properties, so assignments
 * raise no change notifications. It has the same member names as DismissioneMatricoleCespitiEntity
 * but has no RigheMatricole list.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DismissioneMatricoleCespitiParamEntity : GenericParamEntity
    {
        public DismissioneMatricoleCespitiParamEntity() : base() { }

        [DataMember]
        public string Cespite
        {
            get; set;
        }

        [DataMember]
        public int QuantitaDismessa
        {
            get; set;
        }

        [DataMember]
        public int IdRiga
        {
            get; set;
        }

        [DataMember]
        public int IdMovCespite
        {
            get; set;
        }

        [DataMember]
        public ObservableList<RigaMatricoleCespiti> RigheMatricoleMovimento
        {
            get; set;
        }
    }
}
