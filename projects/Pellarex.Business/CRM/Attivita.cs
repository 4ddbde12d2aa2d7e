/*
 * Holds one activity record as a data-contract entity derived from EntityDataInfoBase, with every
 * property marked for serialization and given a Column name equal to its own name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Only members marked DataMember are serialized by the data-contract serializer, so a new
    /// property needs that attribute to be carried.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class Attivita : EntityDataInfoBase
    {
        public Attivita() : base() { }

        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "IdOpportunita")]
        public int IdOpportunita { get; set; }

        [DataMember]
        [Column(Name = "IdStatoAttivita")]
        public Int16 IdStatoAttivita { get; set; }

        [DataMember]
        [Column(Name = "IdAttivita")]
        public int IdAttivita { get; set; }

        /// <summary>
        /// StartDate and EndDate are non-nullable, so an unset value is DateTime.MinValue rather
        /// than null, and nothing here checks their order.
        /// </summary>
        [DataMember]
        [Column(Name = "StartDate")]
        public DateTime StartDate { get; set; }

        [DataMember]
        [Column(Name = "EndDate")]
        public DateTime EndDate { get; set; }

        [DataMember]
        [Column(Name = "Description")]
        public String Description { get; set; }

        [DataMember]
        [Column(Name = "Location")]
        public String Location { get; set; }

        [DataMember]
        [Column(Name = "Subject")]
        public String Subject { get; set; }

    }
}
