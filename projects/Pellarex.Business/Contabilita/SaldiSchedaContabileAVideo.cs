/*
 * One row of account balances mapped from source columns: an account code, an IdCliFor id and
 * TipoCliFor kind, an account type, a control number, and dare, avere and saldo amounts for the
 * opening, the period and the close. Setters are protected, so only this class or a subclass can
 * fill values.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class SaldiSchedaContabileAVideo : EntityDataInfoBase
	{
		public SaldiSchedaContabileAVideo()
		{
		}

		[DataMember]
		[Column(Name = "CodConto")]
		public string Conto { get; protected set; }

		[DataMember]
		[Column(Name = "IdCliFor")]
		public int IdAnagrafica { get; protected set; }

		[DataMember]
		[Column(Name = "TipoCliFor")]
		public short TipoAnagrafica { get; protected set; }

		[DataMember]
		[Column(Name = "TipoConto")]
		public short TipoConto { get; protected set; }

		[DataMember]
		[Column(Name = "NroControllo")]
		public int NumeroControllo { get; protected set; }

		[DataMember]
		[Column(Name = "DareIniziale")]
		public decimal DareIniziale { get; protected set; }

		[DataMember]
		[Column(Name = "AvereIniziale")]
		public decimal AvereIniziale { get; protected set; }

		[DataMember]
		[Column(Name = "SaldoIniziale")]
		public decimal SaldoIniziale { get; protected set; }

		[DataMember]
		[Column(Name = "DarePeriodo")]
		public decimal DarePeriodo { get; protected set; }

		[DataMember]
		[Column(Name = "AverePeriodo")]
		public decimal AverePeriodo { get; protected set; }

		[DataMember]
		[Column(Name = "SaldoPeriodo")]
		public decimal SaldoPeriodo { get; protected set; }

		[DataMember]
		[Column(Name = "DareFinale")]
		public decimal DareFinale { get; protected set; }

		[DataMember]
		[Column(Name = "AvereFinale")]
		public decimal AvereFinale { get; protected set; }

		/// <summary>
		/// SaldoFinale is read from its own column rather than computed from the initial and period
		/// values, so the class enforces no relation between them.
		/// </summary>
		[DataMember]
		[Column(Name = "SaldoFinale")]
		public decimal SaldoFinale { get; protected set; }

	}
}
