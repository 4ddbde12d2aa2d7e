/*
 * Carries a unit material value for one Deposito; without Name on DataMember the property names
 * are the wire names, and both start as null and 0.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Enum;
	using Pellarex.Common;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class ValorizzazioneMaterialeDepositoResult :EntityDataInfoBase {
		[DataMember]
		public Deposito Deposito { get; set; }

		[DataMember]
		public decimal ValoreUnitarioMateriale { get; set; }
	}
}
