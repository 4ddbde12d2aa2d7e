/*
 * Carries the parameters for a VAT breakdown request: document family, an exchange rate and a
 * document tail string, on top of what GenericParamEntity provides.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class CastellettoIvaParamEntity : GenericParamEntity
    {
        public CastellettoIvaParamEntity()
        {
        }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }
        [DataMember]
        public string CodaDocumento { get; set; }
    }
}
