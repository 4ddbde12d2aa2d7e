/*
 * Parameter entity for the pickup importer, carrying Source and Destination document types plus
 * the ProprietaDestinazione, CausaleRitiro and Divisa strings; each is a DataMember, so all five
 * are serialized under the contract namespace set on the class.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Entity per instanziare l'automatore per gli ordini inseriti da clienti ordinari
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ImportatoreRitiriParamEntity : GenericParamEntity
    {
        #region costruttore

        public ImportatoreRitiriParamEntity()
          : base()
        { 
        
        }

        #endregion
        [DataMember]
        public TipologiaDocumento Source { get; set; }
        
        [DataMember]
        public TipologiaDocumento Destination { get; set; }

        [DataMember]
        public string ProprietaDestinazione { get; set; }

        [DataMember]
        public string CausaleRitiro { get; set; }
         
        [DataMember]
        public string Divisa { get; set; }
    }
}
