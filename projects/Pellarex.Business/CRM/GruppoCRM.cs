/*
 * Holds a CRM group as a serializable entity whose Gruppo and Descrizione properties are tagged
 * with the Column names CodiceGruppo and DescrizioneGruppo.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class GruppoCRM : EntityDataInfoBase
    {
        public GruppoCRM() : base() { }

        [DataMember]
        [Column(Name = "CodiceGruppo")]
        public String Gruppo { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneGruppo")]
        public String Descrizione { get; set; }
    }
}
