/*
 * Extends ParametriAzienda with the settings for returns. These are the property and reason codes
 * used for return documents and supplier pickups, the status codes applied when pickups and
 * anomalies are created and closed, and the reason used for insurance refunds.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaResi : ParametriAzienda
    {
        public ParametriAziendaResi() { }

        [DataMember()]
        [Column(Name = "IdParametriReso")]
        public int IdParametriReso { get; set; }

        [DataMember()]
        [Column(Name = "ProprietaDocumentoReso")]
        public string ProprietaDocumentoReso { get; set; }

        [DataMember()]
        [Column(Name = "ProprietaRitiroMerciFornitori")]
        public string ProprietaRitiroMerciFornitori { get; set; }

        [DataMember()]
        [Column(Name = "CausaleDocumentoReso")]
        public string CausaleDocumentoReso { get; set; }

        /// <summary>
        /// The four status fields are plain ints, so an unset status reads as zero.
        /// </summary>
        [DataMember()]
        [Column(Name = "StatoRitiroCreazione")]
        public int StatoRitiroCreazione { get; set; }

        [DataMember()]
        [Column(Name = "StatoRitiroChiusura")]
        public int StatoRitiroChiusura { get; set; }

        [DataMember()]
        [Column(Name = "StatoAnomaliaCreazione")]
        public int StatoAnomaliaCreazione { get; set; }

        [DataMember()]
        [Column(Name = "StatoAnomaliaChiusura")]
        public int StatoAnomaliaChiusura { get; set; }

        [DataMember()]
        [Column(Name = "CausaleRimborsoAssicurativo")]
        public string CausaleRimborsoAssicurativo { get; set; }

    }
}
