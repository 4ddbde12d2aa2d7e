/*
 * Holds a budget header as a plain data record: a code, a description, a periodicity and an
 * exercise number. Each of these is serialized through the data contract and mapped to a column.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BudgetCdc: EntityDataInfoBase
    {
        public BudgetCdc() : base()
        {
        }

        [DataMember]
        [Column(Name = nameof(CodBudget))]
        public string CodBudget { get; set; }

        [DataMember]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = nameof(Periodicita))]
        public PeriodicitaBudgetCdc Periodicita { get; set; }

        /// <summary>
        /// The column name is a literal, so renaming Esercizio keeps the mapping on CodEsercizio.
        /// Being a short, the value cannot exceed 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEsercizio")]
        public short Esercizio { get; set; }

    }
}
