/*
 * Data-contract summary of a production order's state, binding properties to differently named
 * columns such as StatoOrdine, CodArt, CodCausale and CodDep, while serializing under the property
 * names.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Enum;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class StatoOrdineProduzioneResult : Pellarex.EstroAF.EntityDataInfoBase {

		public StatoOrdineProduzioneResult() {
		}

		[DataMember]
		[Column(Name = "StatoOrdine")]
		public StatoChiusuraDocumento StatoOrdineProduzione { get; set; }

		[DataMember]
		[Column(Name = "CodArt")]
		public string ProdottoFinito{ get; set; }

		[DataMember]
		[Column(Name = "CodCausale")]
		public string Causale { get; set; }

		[DataMember]
		[Column(Name = "CodDep")]
		public string Deposito { get; set; }

		/// <summary>
		/// If never assigned, DataPresuntaConsegna stays DateTime.MinValue and NumeroCoordinate
		/// stays 0.
		/// </summary>
		[DataMember]
		[Column(Name = "DataPresConsegna")]
		public DateTime DataPresuntaConsegna { get; set; }
		
		[DataMember]
		[Column(Name = "GestisceUbicazioni")]
		public bool GestisceUbicazioni { get; set; }

		[DataMember]
		[Column(Name = "NumeroCoordinate")]
		public Int16 NumeroCoordinate { get; set; }
	}
}
