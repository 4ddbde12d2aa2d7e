/*
 * Carries one calendar day as data: a key, a date, the day split into named parts (Giorno,
 * Settimana, Mese, Trimestre, Quadrimestre, Anno) and a Lavorativo flag. Every property is
 * serialized and tied to a column by name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CalendarioGiorniRiga : EntityDataInfoBase
    {
        /// <summary>
        /// Setters are protected, so outside code cannot assign them. Chiave maps to column DateKey
        /// and Data to Date, while the other properties use their own names.
        /// </summary>
        [DataMember]
        [Column(Name = "DateKey")]
        public int Chiave { get; protected set; }

        [DataMember]
        [Column(Name = "Date")]
        public DateTime Data { get; protected set; }

        [DataMember]
        [Column(Name = "GiornoNome")]
        public string GiornoNome { get; protected set; }

        /// <summary>
        /// GiornoDiSettimana, GiornoDiMese and Giorno are three separate short values, each read
        /// from its own column.
        /// </summary>
        [DataMember]
        [Column(Name = "GiornoDiSettimana")]
        public short GiornoDiSettimana { get; protected set; }

        [DataMember]
        [Column(Name = "GiornoDiMese")]
        public short GiornoDiMese { get; protected set; }

        [DataMember]
        [Column(Name = "Giorno")]
        public short Giorno { get; protected set; }

        [DataMember]
        [Column(Name = "Settimana")]
        public short Settimana { get; protected set; }

        [DataMember]
        [Column(Name = "MeseNome")]
        public string MeseNome { get; protected set; }

        [DataMember]
        [Column(Name = "Mese")]
        public short Mese { get; protected set; }

        [DataMember]
        [Column(Name = "Trimestre")]
        public short Trimestre { get; protected set; }

        [DataMember]
        [Column(Name = "Quadrimestre")]
        public short Quadrimestre { get; protected set; }

        [DataMember]
        [Column(Name = "Anno")]
        public short Anno { get; protected set; }

        /// <summary>
        /// Lavorativo is a plain bool with no null state, so a row deserialized without it reads
        /// false.
        /// </summary>
        [DataMember]
        [Column(Name = "Lavorativo")]
        public Boolean Lavorativo { get; protected set; }

        public CalendarioGiorniRiga()
        {
        }
    }
}
