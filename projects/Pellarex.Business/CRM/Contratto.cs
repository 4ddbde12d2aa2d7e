/*
 * Describes a contract as a data-contract entity derived from EntityDataInfoBase; every property
 * is serialized and carries a Column name, some differing from the property name.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class Contratto : EntityDataInfoBase
    {
        public Contratto() : base() { }

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMember]
        [Column(Name = "NumeroContratto")]
        public String NumeroContratto { get; set; }

        /// <summary>
        /// Disdettato and DataDisdetta are independent values; the class does not link them, and
        /// DataDisdetta is DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "Disdettato")]
        public Boolean Disdettato { get; set; }

        [DataMember]
        [Column(Name = "DataDisdetta")]
        public DateTime DataDisdetta { get; set; }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        [Column(Name = "DataDecorrenza")]
        public DateTime DataDecorrenza { get; set; }

        /// <summary>
        /// Fornitura is tagged CodFornitura, unlike most neighbouring properties whose names match
        /// their columns.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFornitura")]
        public String Fornitura { get; set; }

        [DataMember]
        [Column(Name = "CodCausaleAnaCom")]
        public String CodCausaleAnaCom { get; set; }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public String CodCommessa { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public String CodSottoCommessa { get; set; }

        /// <summary>
        /// TipoContratto is a raw Int16 rather than an enum, so this type does not limit its
        /// values.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoContratto")]
        public Int16 TipoContratto { get; set; }

    }
}
