/*
 * A temp-table row for one presented effetto: scadenza id and rata number, client and company bank
 * ids, distinta id, effetto number, presentation date and a Presentato flag. Unlike the other row
 * types here, it uses auto-properties, so setting a value raises no change notifications.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEffettiPresentati : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get; set; }
        /// <summary>
        /// NrRata is a short, while the ids and NrEffetto are int.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public short NrRata { get; set; }
        [DataMember]
        [Column(Name = "IdBancaCliente")]
        public int IdBancaCliente { get; set; }
        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int IdBancaDitta { get; set; }
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }
        [DataMember]
        [Column(Name = "NrEffetto")]
        public int NrEffetto { get; set; }
        /// <summary>
        /// DataPresentazione is a non-nullable DateTime, so a row never assigned carries
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresentazione")]
        public DateTime DataPresentazione { get; set; }
        [DataMember]
        [Column(Name = "Presentato")]
        public bool Presentato { get; set; }
    }
}
