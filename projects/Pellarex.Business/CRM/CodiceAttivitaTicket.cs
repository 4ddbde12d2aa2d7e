/*
 * Holds one ticket activity code with its description, category, billing article, invoice text,
 * template id and two flags for sending mail and for creating a calendar activity. Each property
 * maps to a database column and is serialized as a data member.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CodiceAttivitaTicket : EntityDataInfoBase
    {

        [DataMember]
        [Column(Name = "CodAttivitaTicket")]
        public string AttivitaTicket { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        [DataMember]
        [Column(Name = "CodCategoriaAttivitaTicket")]
        public string CategoriaAttivitaTicket { get; set; }
        /// <summary>
        /// Filled from the CodArt column, so the billing service is stored as an article code and
        /// the property name does not match the column.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string ServizioFatturazione { get; set; }
        [DataMember]
        [Column(Name = "DescrizioneInFattura")]
        public string DescrizioneInFattura { get; set; }
        [DataMember]
        [Column(Name = "InviaMail")]
        public bool InviaMail { get; set; }
        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate { get; set; }
        [DataMember]
        [Column(Name = "GeneraAttivitaCalendario")]
        public bool GeneraAttivitaCalendario { get; set; }
    }
}
