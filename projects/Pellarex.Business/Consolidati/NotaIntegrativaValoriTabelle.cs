/*
 * Flat record for one value row of a notes table, with every property marked DataMember and bound
 * by ColumnAttribute to a column of the same name, and no logic of its own. NotaIntegrativaTabelle
 * holds these records in RigheValori, set through SetValoriRighe.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContractAttribute]
    public class NotaIntegrativaValoriTabelle:EntityDataInfoBase
    {
        public NotaIntegrativaValoriTabelle()
        { }
        [ColumnAttribute(Name = "Descrizione")]
        [DataMember] 
        public string Descrizione { get; set; }

        [ColumnAttribute(Name = "IdNIDati")]
        [DataMember]
        public int IdNIDati { get; set; }

        [ColumnAttribute(Name = "IdRiga")]
        [DataMember]
        public int IdRiga { get; set; }

        [ColumnAttribute(Name = "IdTabellaNIRiga")]
        [DataMember]
        public int IdTabellaNIRiga { get; set; }

        /// <summary>
        /// The amount and balance fields are non-nullable decimals, so any value that is never
        /// assigned reads as 0 rather than as missing.
        /// </summary>
        [ColumnAttribute(Name = "Importo1")]
        [DataMember]
        public decimal Importo1 { get; set; }

        [ColumnAttribute(Name = "Importo2")]
        [DataMember]
        public decimal Importo2 { get; set; }

        [ColumnAttribute(Name = "Importo3")]
        [DataMember]
        public decimal Importo3 { get; set; }

        /// <summary>
        /// NrRiga is a separate column from IdRiga, and both are kept as plain ints with no link
        /// checked here.
        /// </summary>
        [ColumnAttribute(Name = "NrRiga")]
        [DataMember]          
        public int NrRiga { get; set; }

        [ColumnAttribute(Name = "SaldoEsCorrente")]
        [DataMember]
        public decimal SaldoEsCorrente { get; set; }

        [ColumnAttribute(Name = "SaldoEsPrecedente")]
        [DataMember]    
        public decimal SaldoEsPrecedente { get; set; }
    
    }
}
