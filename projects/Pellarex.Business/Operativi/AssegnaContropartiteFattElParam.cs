/*
 * Carries the inputs for a call as a serializable parameter object. These are a file id,
 * IdAnagrafica, a discount percentage, a ForzaScalataProprieta flag, VAT and fiscal codes, a
 * document type given as a string, and a property code. All are plain auto-properties with no
 * change notification.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract]
    public class AssegnaContropartiteFattElParam : GenericParamEntity
    {
        [DataMember]
        public Int32 IdFIle { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public decimal PercSconto { get; set; }
        [DataMember]
        public bool ForzaScalataProprieta { get; set; }
        [DataMember]
        public string PartitaIva { get; set; }
        [DataMember]
        public string CodiceFiscale { get; set; }
        [DataMember]
        public string TipoDocumento { get; set; }
        [DataMember]
        public string CodProprieta { get; set; }
    }   
}
