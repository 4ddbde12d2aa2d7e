/*
 * Declares five data-contract entity types derived from EntityDataInfoBase, holding plain
 * auto-properties with no validation or logic of their own.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BudgetEconomico : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "IdBudget")]
        public Int32 IdBudget { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; set; }

        [DataMember]
        [Column(Name = "TipoBudget")]
        public TipoBudgetEconomico TipoBudget { get; set; }

        /// <summary>
        /// Stored under the column name CodEsercizio rather than the property name, and typed
        /// Int16, so only values from -32768 to 32767 can be held.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEsercizio")]
        public Int16 Esercizio { get; set; }
    }

    /// <summary>
    /// Its DataContract sets no namespace, so the serializer uses its default namespace built from
    /// the CLR namespace, unlike BudgetEconomico; the class declares no members of its own.
    /// </summary>
    [DataContract]
    public class ConvertiBudgetEconomico : EntityDataInfoBase
    {
    }

    [DataContract]
    public class RicalcoloConsuntivoBudgetEconomico : EntityDataInfoBase
    {
    }

    [DataContract]
    public class TipoRettificaBDGEconomico : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "CodTipoRettifica")]
        public string TipoRettifica { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }

    [DataContract]
    public class ConsuntivoBudgetEconomico : EntityDataInfoBase
    {
        /// <summary>
        /// RigheConsuntivo carries no Column attribute and no initializer, so it stays null until a
        /// caller assigns a list.
        /// </summary>
        [DataMember]
        public List<RigaBudgetEconomicoConsuntivo> RigheConsuntivo { get; set; }
    }
}
