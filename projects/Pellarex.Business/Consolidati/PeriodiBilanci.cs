/*
 * Balance period with a type, start and end dates, a closed flag, a code and a description;
 * AlbeTorConsolidati fetches it by code, by a date under a separate query key, or as a full list.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class PeriodiBilanci : EntityDataInfoBase
    {
        [DataMember]
        [ColumnAttribute(Name = "Tipo")]
        public TipoPeriodoBilanci Tipo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "DataInizio")]
        public DateTime DataInizio { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "DataFine")]
        public DateTime DataFine { get; set; }

        /// <summary>
        /// Chiuso is a plain bool, so it reads false until it is assigned.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Chiuso")]
        public bool Chiuso { get; set; }

        /// <summary>
        /// The property CodicePeriodo is bound to the column CodPeriodo, the parameter name that
        /// GetPeriodoBilancio filters on.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodPeriodo")]
        public string CodicePeriodo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }
}
