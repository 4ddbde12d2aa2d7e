using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Classe entità che contiene i parametri di una riga dello scontrino
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScontrinoParamEntity : RigaMovimentoParamEntity
    {
        /// <summary>
        /// Iva and TipoRiga are also declared on the operational row, but this class does not
        /// derive from it, so the names do not clash.
        /// </summary>
        [DataMember]
        public string Iva { get; set; }
        [DataMember]
        public string IvaDefault { get; set; }
        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }


    }
}
