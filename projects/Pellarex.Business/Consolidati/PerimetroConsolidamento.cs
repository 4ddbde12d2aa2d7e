/*
 * Consolidation-scope entry for one company, giving its type, consolidation method, holding
 * percentage, end of validity, code, description and currency, each bound to a column.
 * AlbeTorConsolidati loads these entries by company code, as a full list, or as a single aggregate
 * row.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class PerimetroConsolidamento : EntityDataInfoBase
    {
        [DataMember]
        [ColumnAttribute(Name = "TipoAzienda")]
        public TipologiaAzienda TipoAzienda { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Metodo")]
        public MetodoConsolidamento Metodo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "PercentualePossesso")]
        public decimal PercentualePossesso { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }

        /// <summary>
        /// The property CodiceAzienda is bound to the column CodAzienda, which is also the
        /// parameter name GetPerimetroConsolidamento filters on.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodAzienda")]
        public string CodiceAzienda { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodDivisa")]
        public string CodiceDivisa { get; set; }
    }
}
