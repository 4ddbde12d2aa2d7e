/*
 * A row of IVA sezionale settings: key IdNumerazione, a short register type, the sezionale code,
 * TipoVentilazione typed as the TipoCorrispettivo enum, an autofatture flag with its own code, and
 * flags for PA invoices, split payment and RegIvaMargineGlobale. Every setter is public and none
 * is validated.
 */
using Pellarex.Enum;
using EDI = Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]

    public class SezionaliIVA : EDI.EntityDataInfoBase
    {
        public SezionaliIVA()
        {

        }
        /// <summary>
        /// The column is spelled idNumerazione, with a lower-case first letter, unlike the
        /// property.
        /// </summary>
        [DataMember]
        [EDI.Column(Name = "idNumerazione")]
        public int IdNumerazione { get; set; }
        /// <summary>
        /// TipoRegistroIva is a short, and its column is spelled TiporegIva.
        /// </summary>
        [DataMember]
        [EDI.Column(Name = "TiporegIva")]
        public short TipoRegistroIva { get; set; }
        [DataMember]
        [EDI.Column(Name = "SezionaleIva")]
        public string SezionaleIva { get; set; }
        [DataMember]
        [EDI.Column(Name = "TipoVentilazione")]
        public TipoCorrispettivo TipoVentilazione { get; set; }
        /// <summary>
        /// The flag and SezionaleAutofatture are independent properties; this class does not clear
        /// or check the code when the flag is false.
        /// </summary>
        [DataMember]
        [EDI.Column(Name = "UsaSezAutoftSpecifico")]
        public bool UsaSezionaleAutofattura { get; set; }
        [DataMember]
        [EDI.Column(Name = "SezAutofatture")]
        public string SezionaleAutofatture { get; set; }
        [DataMember]
        [EDI.Column(Name = "SoggettoFatturePA")]
        public bool SoggettoFatturePA { get; set; }
        [DataMember]
        [EDI.Column(Name = "SplitPayment")]
        public bool SplitPayment { get; set; }
        [DataMember]
        [EDI.Column(Name = "CodAttivita")]
        public string CodAttivita { get; set; }
        [DataMember]
        [EDI.Column(Name = "RegIvaMargineGlobale")]
        public bool RegIvaMargineGlobale { get; set; }
    }
}
