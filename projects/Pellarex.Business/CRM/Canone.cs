/*
 * Holds a recurring-fee definition as a serializable entity derived from EntityDataInfoBase, with
 * each property tied to a Column name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class Canone : EntityDataInfoBase
    {
        public Canone() : base() { }

        /// <summary>
        /// CodiceCanone is tagged CodCanone and ServizioFatturazione is tagged CodArt, so the
        /// Column name, not the property name, carries that mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCanone")]
        public String CodiceCanone { get; set; }
 
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodArt")]
        public String ServizioFatturazione { get; set; }

        [DataMember]
        [Column(Name = "Periodicita")]
        public Int32 Periodicita { get; set; }

        [DataMember]
        [Column(Name = "TipoCanone")]
        public TipologiaCanone TipoCanone { get; set; }
    }
}
