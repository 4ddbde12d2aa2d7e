using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity di passaggio per il Modello di Riparto
    /// Corrisponde alla FormModelloRiparto di WindowsForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContiModelloDiRipartoParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Serialized under the short names CMRP1 and CMRP2, not the field names. Renaming a field
        /// keeps the wire format; changing Name breaks it for the other side.
        /// </summary>
        [DataMember(Name = "CMRP1")]
        public List<RigaContiModello> ContiGiaAbbinati;

        [DataMember(Name = "CMRP2")]
        public string CodRiparto;
    }

}
