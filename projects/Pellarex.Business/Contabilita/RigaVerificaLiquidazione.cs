/*
 * Represents one row of a temporary table. Each auto-property is mapped by a Column attribute to a
 * column of the same name and marked for serialization. The row carries an anagrafica id, three
 * dates, a document number, five Decimal amounts, a reference, a sectional code and two Int16
 * codes. Unlike the report entities, these properties raise no change notifications when assigned.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaVerificaLiquidazione : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        [Column(Name = "DataIva")]
        public DateTime DataIva { get; set; }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get; set; }

        [DataMember]
        [Column(Name = "Imponibile")]
        public Decimal Imponibile { get; set; }

        [DataMember]
        [Column(Name = "Imposta")]
        public Decimal Imposta { get; set; }

        [DataMember]
        [Column(Name = "Totale")]
        public Decimal Totale { get; set; }

        [DataMember]
        [Column(Name = "Indetraibile")]
        public Decimal Indetraibile { get; set; }

        [DataMember]
        [Column(Name = "Detraibile")]
        public Decimal Detraibile { get; set; }

        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento { get; set; }

        [DataMember]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva { get; set; }

        /// <summary>
        /// Plain Int16 codes rather than enums, so the setter accepts any value without checking.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public Int16 TipoRegIva { get; set; }

        [DataMember]
        [Column(Name = "TipoDettaglio")]
        public Int16 TipoDettaglio { get; set; }
    }}
