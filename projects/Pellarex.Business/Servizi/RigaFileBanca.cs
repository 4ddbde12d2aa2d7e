/*
 * Holds one bank-file row as public auto-properties with type defaults and no validation or change
 * notifications. The class has Serializable but no DataContract attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [Serializable()]
    public class RigaFileBanca
    {
        [DataMember()]
        public Int32 BancaDitta { get; set; }

        [DataMember()]
        public String IdentificativoFile { get; set; }

        [DataMember()]
        public DateTime DataCreazione { get; set; }

        [DataMember()]
        public DateTime DataValuta { get; set; }

        [DataMember()]
        public DateTime DataRegistrazione { get; set; }

        /// <summary>
        /// Two separate Decimal amounts rather than one signed value. Both start at 0, and nothing
        /// stops both from being non-zero on the same row.
        /// </summary>
        [DataMember()]
        public Decimal ImportoDare { get; set; }

        [DataMember()]
        public Decimal ImportoAvere { get; set; }

        [DataMember()]
        public String CodificaFiscaleOrdinante { get; set; }

        [DataMember()]
        public String ClienteOrdinante { get; set; }

        [DataMember()]
        public String CodCausaleCBI { get; set; }

        /// <summary>
        /// False by default; setting it has no side effect inside this class.
        /// </summary>
        [DataMember()]
        public Boolean Esclusa { get; set; }

        [DataMember()]
        public String IBANOrdinante { get; set; }

        [DataMember()]
        public String DescrizioneEstesa { get; set; }
    }
}
