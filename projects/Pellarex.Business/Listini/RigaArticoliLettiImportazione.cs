/*
 * Temporary-table row describing one article read from an import file. It holds the article code,
 * warehouse, description, unit, quantity, unit value, up to four percentage discounts, a flat
 * discount amount and the raw source line. It also carries flags about whether the article exists
 * and what to do with it. Properties are plain auto-properties with no change notifications, and
 * several property names differ from their column names.
 */
#region Using Directives

using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.Listini
{
    public class RigaArticoliLettiImportazione : AbstractTempTableItem
    {
        [DataMember]
        [ColumnAttribute(Name = "TipoArticolo")]
        public TipoArticolo TipoArticolo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ImportoSconto")]
        public Decimal ImportoSconto { get; set; }

        /// <summary>
        /// Column UtilizzaScalaQta is exposed under a different name; code querying by property
        /// name must use UsaScalaSconti.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "UtilizzaScalaQta")]
        public Boolean UsaScalaSconti { get; set; }

        /// <summary>
        /// Carries no ColumnAttribute, so it has no column mapping. It holds the messages collected
        /// for this row.
        /// </summary>
        [DataMember]
        public MessageList MessageList { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "IdRiga")]
        public Int32 IdRiga { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodArt")]
        [StringLen(50)]
        public String Codice { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Deposito")]
        [StringLen(10)]
        public String Deposito { get; set; }

        /// <summary>
        /// The description allows up to 1024 characters, the widest string column on the row.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        [StringLen(1024)]
        public String Descrizione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodUnMis")]
        [StringLen(10)]
        public String UnitaMisura { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Quantita")]
        public Decimal Quantita { get; set; }

        /// <summary>
        /// Sconto1 to Sconto4 map to the PercentualeSconto1 to PercentualeSconto4 columns.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "PercentualeSconto1")]
        public Decimal Sconto1 { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "PercentualeSconto2")]
        public Decimal Sconto2 { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "PercentualeSconto3")]
        public Decimal Sconto3 { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "PercentualeSconto4")]
        public Decimal Sconto4 { get; set; }
        
        [DataMember]
        [ColumnAttribute(Name = "StringaLetturaFile")]
        public String StringaLetturaFile { get; set; }

        /// <summary>
        /// These three flags are independent booleans; nothing here enforces a combination between
        /// them.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "ArticoloNonPresente")]
        public Boolean ArticoloNonPresente { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "AggiungiArticolo")]
        public Boolean AggiungiArticolo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "AggiornaDescrizione")]
        public Boolean AggiornaDescrizione { get; set; }
    }
}
