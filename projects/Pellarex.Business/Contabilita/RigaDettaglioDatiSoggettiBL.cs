/*
 * Holds one detail row tied to a party, with identifiers, a document number, two dates, three
 * decimal totals and free-text fields. Like RigaDatiSoggettiBL, it maps each property to a
 * same-named column and uses the same contract namespace, and it shares that class's IdRelazione
 * and RagioneSociale properties.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioDatiSoggettiBL : AbstractTempTableItem
    {
        [Column(Name = "IdRelazione")]
        [DataMember]
        public int IdRelazione { get; set; }

        [Column(Name = "RagioneSociale")]
        [DataMember]
        public string RagioneSociale { get; set; }

        [Column(Name = "IdPrimaNota")]
        [DataMember]
        public int IdPrimaNota { get; set; }

        [Column(Name = "NumeroDocumento")]
        [DataMember]
        public string NumeroDocumento { get; set; }

        /// <summary>
        /// Non-nullable DateTime: an unset date reads as DateTime.MinValue, not null.
        /// </summary>
        [Column(Name = "DataRegistrazione")]
        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [Column(Name = "DataCompetenza")]
        [DataMember]
        public DateTime DataCompetenza { get; set; }

        [Column(Name = "TotImponibileVB")]
        [DataMember]
        public decimal TotImponibileVB { get; set; }

        [Column(Name = "TotImpostaVB")]
        [DataMember]
        public decimal TotImpostaVB { get; set; }

        /// <summary>
        /// Stored on its own; nothing here derives it from the two totals above or checks it
        /// against them.
        /// </summary>
        [Column(Name = "TotDocumentoVB")]
        [DataMember]
        public decimal TotDocumentoVB { get; set; }

        [Column(Name = "Partita")]
        [DataMember]
        public string Partita { get; set; }

        [Column(Name = "Commento")]
        [DataMember]
        public string Commento { get; set; }

        /// <summary>
        /// All properties keep their type defaults until callers set them.
        /// </summary>
        public RigaDettaglioDatiSoggettiBL()
        {

        }
    }

}
