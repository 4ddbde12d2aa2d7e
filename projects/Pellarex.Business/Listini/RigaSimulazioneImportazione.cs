#region Using Directives

using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.Listini
{
    /// <summary>
    /// Temporary-table row recording the outcome of one simulated import line. It holds the row id,
    /// numeric operation codes for the registry and the listino, flags for new, added or modified,
    /// and the article's code, type, unit, price and discounts. It also keeps the raw file line.
    /// The price and discount fields mirror the read-row type with the same column names, but no
    /// string length limits are declared here.
    /// </summary>
    public class RigaSimulazioneImportazione : AbstractTempTableItem
    {
        [DataMember]
        [ColumnAttribute(Name = "IdRiga")]
        public Int32 IdRiga { get; set; }

        /// <summary>
        /// OperazioneAnagrafica and OperazioneListino are plain integers, not enums, so their
        /// meaning comes from whoever writes the row.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OperazioneAnagrafica")]
        public Int32 OperazioneAnagrafica { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "OperazioneListino")]
        public Int32 OperazioneListino { get; set; }

        /// <summary>
        /// These three flags are separate booleans; a row may set any combination.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "AggiuntoNuovo")]
        public Boolean AggiuntoNuovo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "AggiuntoAListino")]
        public Boolean AggiuntoAListino { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Modificato")]
        public Boolean Modificato { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "TipoArticolo")]
        public TipoArticolo TipoArticolo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodArt")]
        public String Codice { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodUnMis")]
        public String UnitaMisura { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario { get; set; }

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
        [ColumnAttribute(Name = "ImportoSconto")]
        public Decimal ImportoSconto { get; set; }

        /// <summary>
        /// The property UsaScalaSconti is stored in the UtilizzaScalaQta column.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "UtilizzaScalaQta")]
        public Boolean UsaScalaSconti { get; set; }

        /// <summary>
        /// Keeps the raw file line so a simulated result can be traced back to its source text.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "StringaLetturaFile")]
        public String StringaLetturaFile { get; set; }
        
    }
}
