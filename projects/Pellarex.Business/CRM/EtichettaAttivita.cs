/*
 * Describes one activity label with a colour, a numeric id, a calendar flag, a code and a
 * description, each read from its own column and serialized as a data member.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class EtichettaAttivita : EntityDataInfoBase
    {

        [DataMember]
        [Column(Name = "Colore")]
        public string Colore { get; set; }
        [DataMember]
        [Column(Name = "LabelID")]
        public int LabelID { get; set; }
        [DataMember]
        [Column(Name = "EtichettaCalendario")]
        public bool EtichettaCalendario { get; set; }
        /// <summary>
        /// Read from CodEtichetta, so the property name Etichetta differs from the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichetta")]
        public string Etichetta { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }


    }
}
