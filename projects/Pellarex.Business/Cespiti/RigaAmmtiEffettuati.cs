/*
 * Carries one fiscal year's depreciation figures for a single asset as plain auto-properties, with
 * no change notification. The figures cover the fiscal, statutory and financial quotas, fund
 * variations, revaluations, write-downs, maintenance and disposal results. Clone returns a new
 * instance filled by EntityMapper.Copy from this one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaAmmtiEffettuati : AbstractUpdatableEntity, ICloneable
	{
		[DataMember]
		[Column(Name = "CodCespite")]
		public string Cespite { get; set; }
		[DataMember]
		[Column(Name = "Esercizio")]
		public Int16 Esercizio { get; set; }
		[DataMember]
		[Column(Name = "QuotaAmmortamento")]
		public Decimal Ordinario { get; set; }
		[DataMember]
		[Column(Name = "QuotaAmmortamentoBil")]
		public Decimal Civilistico { get; set; }
		[DataMember]
		[Column(Name = "QuotaAmmortamentoFin")]
		public Decimal Finanziario { get; set; }
		[DataMember]
		[Column(Name = "ContributoConcedente")]
		public Decimal ContributoConcedente { get; set; }
		[DataMember]
		[Column(Name = "DurataConcessione")]
		public int DurataConcessione { get; set; }
		[DataMember]
		[Column(Name = "VariazioneFondo")]
		public Decimal VariazioneFondo { get; set; }
		[DataMember]
		[Column(Name = "VariazioneFondoBil")]
		public Decimal VariazioneFondoBil { get; set; }
		[DataMember]
		[Column(Name = "NrGGEsercizio")]
		public Int16 NumeroGiorniEsercizio { get; set; }
		[DataMember]
		[Column(Name = "Rivalutazioni")]
		public Decimal Rivalutazioni { get; set; }
		[DataMember]
		[Column(Name = "Svalutazioni")]
		public Decimal Svalutazioni { get; set; }
		[DataMember]
		[Column(Name = "ManutenzioneStraordinaria")]
		public Decimal ManutenzioneStraordinaria { get; set; }
		[DataMember]
		[Column(Name = "AmmodernamentoTrasformazione")]
		public Decimal AmmodernamentoTrasformazione { get; set; }
		[DataMember]
		[Column(Name = "PercAmmtoBil")]
		public decimal PercentualeAmmtoBil { get; set; }
		[DataMember]
		[Column(Name = "FondoDismessoBil")]
		public decimal FondoDismessoBil { get; set; }
		[DataMember]
		[Column(Name = "DurataAmmtoBil")]
		public Int16 DurataAmmtoBil { get; set; }
		[DataMember]
		[Column(Name = "PlusvalenzaBil")]
		public decimal PlusvalenzaBil { get; set; }
		[DataMember]
		[Column(Name = "MinusvalenzaBil")]
		public decimal MinusvalenzaBil { get; set; }
		[DataMember]
		[Column(Name = "InsussistenzaBil")]
		public decimal InsussistenzaBil { get; set; }
		/// <summary>
		/// The property name QuotaPersa differs from its column name, QuotaPersaPost2003.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaPersaPost2003")]
		public Decimal QuotaPersa { get; set; }

		/// <summary>
		/// Returns object as ICloneable requires, so callers must cast the result back to
		/// RigaAmmtiEffettuati.
		/// </summary>
		public object Clone()
		{
			RigaAmmtiEffettuati clone = new RigaAmmtiEffettuati();
			EntityMapper.Copy(this, clone);
			return clone;
		}

	}


}
