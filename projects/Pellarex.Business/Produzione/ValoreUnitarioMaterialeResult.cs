/*
 * Carries a material's unit value together with the TipoValorizzazioneProdottoFinitoSemilavorati
 * mode it was computed under, serialized as V01 and V02.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Enum;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class ValoreUnitarioMaterialeResult : EntityDataInfoBase {	
		public ValoreUnitarioMaterialeResult() {
		}

		[DataMember(Name = "V01")]
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneMateriale { get; set; }

		[DataMember(Name = "V02")]
		public decimal ValoreUnitario { get; set; }
	}
}
