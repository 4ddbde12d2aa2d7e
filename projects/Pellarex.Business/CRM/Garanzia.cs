/*
 * Holds a warranty definition as a serializable entity: a code tagged CodGaranzia, an Int32
 * duration and a free-call flag, each marked DataMember.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class Garanzia : EntityDataInfoBase
    {
        public Garanzia() : base() { }

        [DataMember]
        [Column(Name = "CodGaranzia")]
        public String CodiceGaranzia { get; set; }

        [DataMember]
        [Column(Name = "Durata")]
        public Int32 Durata { get; set; }

        [DataMember]
        [Column(Name = "ChiamataGratuita")]
        public Boolean ChiamataGratuita { get; set; }
    }
}
