/*
 * One row of the temporary table for a transfer distinta, with one property per column. It holds
 * the distinta's id, number and dates, the amount, and the supplier's bank coordinates, name and
 * address. It also carries currency and ISO codes, the split-payment flag, the SEPA XML cause and
 * the SWIFT code. Every column name matches its property except CodiceISO, which binds to CodISO.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaTemporaneoBonifici : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        /// <summary>
        /// Two separate value dates are kept, one for the company and one for the beneficiary, and
        /// nothing here relates them.
        /// </summary>
        [DataMember]
        [Column(Name = "DataValutaAzienda")]
        public DateTime DataValutaAzienda { get; set; }

        [DataMember]
        [Column(Name = "DataValutaBeneficiario")]
        public DateTime DataValutaBeneficiario { get; set; }

        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta { get; set; }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "ImportoBonifico")]
        public decimal ImportoBonifico { get; set; }

        [DataMember]
        [Column(Name = "IdBancaCliente")]
        public int IdBancaCliente { get; set; }

        /// <summary>
        /// The supplier's bank coordinates are stored in pieces: ABI, CAB, account number, CIN,
        /// country code and check digit. The complete IBAN sits alongside them in Iban. This class
        /// never derives one form from the other, so both must be filled consistently by the code
        /// that loads the row.
        /// </summary>
        [DataMember]
        [Column(Name = "ABIBancaFornitore")]
        public string ABIBancaFornitore { get; set; }

        [DataMember]
        [Column(Name = "CABBancaFornitore")]
        public string CABBancaFornitore { get; set; }

        [DataMember]
        [Column(Name = "NumeroCCBancaFornitore")]
        public string NumeroCCBancaFornitore { get; set; }

        [DataMember]
        [Column(Name = "CodiceCINFornitore")]
        public string CodiceCINFornitore { get; set; }

        [DataMember]
        [Column(Name = "CodicePaeseIBANFornitore")]
        public string CodicePaeseIBANFornitore { get; set; }

        [DataMember]
        [Column(Name = "CheckDigitIBANFornitore")]
        public string CheckDigitIBANFornitore { get; set; }

        [DataMember]
        [Column(Name = "RagioneSocialeFornitore")]
        public string RagioneSocialeFornitore { get; set; }

        [DataMember]
        [Column(Name = "IndirizzoFornitore")]
        public string IndirizzoFornitore { get; set; }

        /// <summary>
        /// The full IBAN string, held independently of the split coordinate fields above.
        /// </summary>
        [DataMember]
        [Column(Name = "Iban")]
        public string Iban { get; set; }

        [DataMember]
        [Column(Name = "NazioneFornitore")]
        public string NazioneFornitore { get; set; }

        [DataMember]
        [Column(Name = "CittaFornitore")]
        public string CittaFornitore { get; set; }

        [DataMember]
        [Column(Name = "CapFornitore")]
        public string CapFornitore { get; set; }

        [DataMember]
        [Column(Name = "ProvinciaFornitore")]
        public string ProvinciaFornitore { get; set; }

        /// <summary>
        /// Plain cause text, kept apart from CausaleSepaXML below.
        /// </summary>
        [DataMember]
        [Column(Name = "Causale")]
        public string Causale { get; set; }

        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta { get; set; }

        /// <summary>
        /// CodDivisa and ISODivisa are two separate currency columns, and no mapping between them
        /// is applied here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get; set; }

        [DataMember]
        [Column(Name = "ISODivisa")]
        public string ISODivisa { get; set; }
        
        /// <summary>
        /// Bound to the column CodISO, the only property whose column name differs.
        /// </summary>
        [DataMember]
        [Column(Name = "CodISO")]
        public string CodiceISO { get; set; }

        /// <summary>
        /// A plain bool, so it defaults to false when the column is not set.
        /// </summary>
        [DataMember]
        [Column(Name = "NoSoggettoSplitPayment")]
        public bool NoSoggettoSplitPayment { get; set; }

        /// <summary>
        /// A cause field separate from Causale, used for the SEPA XML output.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleSepaXML")]
        public string CausaleSepaXML { get; set; }

        /// <summary>
        /// The SWIFT code is stored as a string beside the IBAN fields, with no format check in
        /// this class.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceSWIFT")]
        public string CodiceSWIFT { get; set; }
    }
}
