/*
 * Holds the result of a VAT-number lookup: a success flag, a message, and the company data
 * returned (tax code, address, postal code, locality, province, certified email, company name).
 * Most properties are filled from the column named in their Column attribute.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{    
    /// <summary>
    /// The EDICachable attribute lists the card items for customers, agents, suppliers, leads and
    /// carriers.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "AnagraficaClienti", "AnagraficaAgenti", "AnagraficaFornitori", "AnagraficaLeads", "AnagraficaVettori" })]
    public class RicercaPartitaIvaDH : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "Success")]
        public bool Success { get; set; }
        // This property is filled from the "Message" column, even though it is named Messaggio.
        [DataMember]
        [Column(Name = "Message")]
        public string Messaggio { get; set; }
        [DataMember]
        [Column(Name = "Cap")]
        public string Cap { get; set; }
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; set; }
        [DataMember]
        [Column(Name = "Localita")]
        public string Localita { get; set; }
        [DataMember]
        [Column(Name = "PartitaIVA")]
        public string PartitaIVA { get; set; }
        [DataMember]
        [Column(Name = "Pec")]
        public string Pec { get; set; }
        // This property is filled from the "Prov" column.
        [DataMember]
        [Column(Name = "Prov")]
        public string Provincia { get; set; }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }
        // Unlike the other properties, this one has no Column attribute.
        [DataMember]
        public string StatoAttivita { get; set; }
    }
}
