/*
 * Extends the production-order link row with two data members, serialized as RAOP01 and RAOP02
 * beside everything inherited from RigaDocumentoOrdineProduzioneLegamiResult, whose constructor
 * still runs implicitly and sets IsValid and an empty Note list.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using System.Data.SqlTypes;
	using Pellarex.EstroAF;
	using Pellarex.Common;
	using Pellarex.Enum;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class RigaAvanzamentoOrdineProduzioneResult : RigaDocumentoOrdineProduzioneLegamiResult {
		
		public RigaAvanzamentoOrdineProduzioneResult() {
		}

		[DataMember(Name="RAOP01")]
		public decimal QuantitaDisponibile{ get; set; }

		[DataMember(Name="RAOP02")]
		public int Sequenza{ get; set; }
	}
}
