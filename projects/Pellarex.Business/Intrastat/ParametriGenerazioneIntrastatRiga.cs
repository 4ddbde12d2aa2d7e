/*
 * Carries values of one document row as a plain serializable container: type, article, quantity,
 * amounts, net weight, and the linked document and row. It uses auto-properties, with no column
 * mappings and no change notifications.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Intrastat
{
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class ParametriGenerazioneIntrastatRiga
    {
        /// <summary>
        /// The empty constructor leaves every value at its default: 0 for numbers, null for
        /// Articolo, false for NonGenerareDatiIntrastat, and the zero value for each enum.
        /// </summary>
        public ParametriGenerazioneIntrastatRiga()
        {
        }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }

        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public decimal QuantitaBase { get; set; }

        [DataMember]
        public decimal ImportoNettoRiga { get; set; }

        [DataMember]
        public decimal ImportoNettoRigaVB { get; set; }

        [DataMember]
        public decimal ImportoStatistico { get; set; }

        [DataMember]
        public decimal PesoNetto { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }

        [DataMember]
        public int IdDocumentoCollegato { get; set; }

        [DataMember]
        public int IdRigaCollegata { get; set; }

        [DataMember]
        public bool NonGenerareDatiIntrastat { get; set; }
    }
}
