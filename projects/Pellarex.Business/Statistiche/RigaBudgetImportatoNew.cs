/*
 * Describes one imported budget line for a single month, built on RigaImportataBase and mapped to
 * columns by name. It carries the two level values with their descriptions, plus a budget amount,
 * a quantity and a percentage change.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public partial class RigaBudgetImportatoNew : RigaImportataBase
    {
        public RigaBudgetImportatoNew()
        {
        }

        [DataMember]
        [Column(Name = "IdBudget")]
        public int IdBudget { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        /// <summary>
        /// The month appears both as the integer IdMese and as the DateTime DataMese; they are
        /// separate properties, each set on its own.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMese")]
        public int IdMese { get; set; }

        [DataMember]
        [Column(Name = "DataMese")]
        public DateTime DataMese { get; set; }

        /// <summary>
        /// Level values are marked StringLen(50), while the descriptions below are marked
        /// StringLen(1024).
        /// </summary>
        [DataMember]
        [Column(Name = "ValorePrimoLivello")]
        [StringLen(50)]
        public string ValorePrimoLivello { get; set; }

        [DataMember]
        [Column(Name = "ValoreSecondoLivello")]
        [StringLen(50)]
        public string ValoreSecondoLivello { get; set; }

        /// <summary>
        /// ValoreBudget, PercentualeVariazione and QtaBudget are decimal, so amounts keep exact
        /// decimal digits.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreBudget")]
        public decimal ValoreBudget { get; set; }

        [DataMember]
        [Column(Name = "PercentualeVariazione")]
        public decimal PercentualeVariazione { get; set; }

        [DataMember]
        [Column(Name = "DescrizionePrimoLivello")]
        [StringLen(1024)]
        public string DescrizionePrimoLivello { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneSecondoLivello")]
        [StringLen(1024)]
        public string DescrizioneSecondoLivello { get; set; }

        [DataMember]
        [Column(Name = "QtaBudget")]
        public decimal QtaBudget { get; set; }
    }
}
