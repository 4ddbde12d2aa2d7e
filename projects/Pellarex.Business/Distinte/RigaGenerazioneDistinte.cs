/*
 * One row of the temporary table used when generating distinte, with one property per column. It
 * carries an instalment's due date, amounts, document, customer and bank identifiers, customer
 * address, fiscal data, IBAN, cause and effect number. Most properties map to a column with the
 * same name. Three do not: ClienteDebitore, CodiceISO and NumeroEffetto bind to
 * CodClienteDebitore, CodISO and NrEffetto. A maintainer who renames a property or a column must
 * keep the Column Name in step with the table, not with the property name.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaGenerazioneDistinte : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "DataScadenza")]        
        public DateTime DataScadenza { get; set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita { get; set; }

        [DataMember]
        [Column(Name = "NrRata")]
        public int NrRata { get; set; }

        /// <summary>
        /// DareVB, AvereVB and SaldoVB are decimals held side by side. This class never computes
        /// SaldoVB from the other two, so whatever fills the row must keep them consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "DareVB")]
        public decimal DareVB { get; set; }

        [DataMember]
        [Column(Name = "AvereVB")]
        public decimal AvereVB { get; set; }

        [DataMember]
        [Column(Name = "SaldoVB")]
        public decimal SaldoVB { get; set; }

        /// <summary>
        /// StatoEffetti and TipoRata are stored as plain ints, not enums, so no range is enforced
        /// here.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoEffetti")]
        public int StatoEffetti { get; set; }

        [DataMember]
        [Column(Name = "Annotazioni")]
        public string Annotazioni { get; set; }

        [DataMember]
        [Column(Name = "TipoRata")]
        public int TipoRata { get; set; }

        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get; set; }

        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public int IdTipologiaPagamento { get; set; }

        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get; set; }

        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDoc { get; set; }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "IdBancaCliente")]
        public int IdBancaCliente { get; set; }

        /// <summary>
        /// Both bank ids (IdBancaCliente, IdBancaDitta) and bank descriptions (BancaCliente,
        /// BancaDitta) are carried. The row keeps them independently and nothing here ties a
        /// description to its id.
        /// </summary>
        [DataMember]
        [Column(Name = "BancaDitta")]
        public string BancaDitta { get; set; }

        [DataMember]
        [Column(Name = "BancaCliente")]
        public string BancaCliente { get; set; }

        [DataMember]
        [Column(Name = "CircuitoBancario")]
        public string CircuitoBancario { get; set; }

        /// <summary>
        /// Abi and Cab are strings, so leading zeros in these codes survive the round trip through
        /// the table.
        /// </summary>
        [DataMember]
        [Column(Name = "Abi")]
        public string Abi { get; set; }

        [DataMember]
        [Column(Name = "Cab")]
        public string Cab { get; set; }

        [DataMember]
        [Column(Name = "CodiceCup")]
        public string CodiceCup { get; set; }

        [DataMember]
        [Column(Name = "CodiceCig")]
        public string CodiceCig { get; set; }

        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int IdBancaDitta { get; set; }

        /// <summary>
        /// Typed with the TipoSequenzaIncasso enum, unlike the int-coded status fields above.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSequenza")]
        public Pellarex.Enum.TipoSequenzaIncasso TipoSequenza { get; set; }

        /// <summary>
        /// The property name differs from its column, CodClienteDebitore.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClienteDebitore")]
        public string ClienteDebitore { get; set; }

        /// <summary>
        /// Stored as a short, unlike the other numeric codes, which are int.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoClienteDebitore")]
        public short TipoClienteDebitore { get; set; }

        [DataMember]
        [Column(Name = "DataSottoscrizione")]
        public DateTime DataSottoscrizione { get; set; }

        [DataMember]
        [Column(Name = "CittaCliente")]
        public string CittaCliente { get; set; }

        [DataMember]
        [Column(Name = "PaeseCliente")]
        public string PaeseCliente { get; set; }

        [DataMember]
        [Column(Name = "IndirizzoCliente")]
        public string IndirizzoCliente { get; set; }

        [DataMember]
        [Column(Name = "IndirizzoCliente2")]
        public string IndirizzoCliente2 { get; set; }

        [DataMember]
        [Column(Name = "CodFiscOPartIva")]
        public string CodFiscOPartIva { get; set; }

        /// <summary>
        /// The full IBAN is held as one string here. Abi and Cab are kept as separate columns
        /// alongside it.
        /// </summary>
        [DataMember]
        [Column(Name = "IBANBancaCliente")]
        public string IBANBancaCliente { get; set; }

        [DataMember]
        [Column(Name = "Causale")]
        public string Causale { get; set; }

        /// <summary>
        /// Bound to the column CodISO, not CodiceISO.
        /// </summary>
        [DataMember]
        [Column(Name = "CodISO")]
        public string CodiceISO { get; set; }

        /// <summary>
        /// Bound to the column NrEffetto, not NumeroEffetto.
        /// </summary>
        [DataMember]
        [Column(Name = "NrEffetto")]
        public int NumeroEffetto { get; set; }
    }
}
