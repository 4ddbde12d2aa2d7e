/*
 * Data-contract row for one production-order phase, pairing each property with a source column
 * name given in its Column attribute. DataMember carries no Name here, so the property names
 * themselves are the serialized names and renaming a property changes the contract.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class RigaFaseOrdineProduzioneResult : EntityDataInfoBase {
		public RigaFaseOrdineProduzioneResult() {
		}

		[DataMember]
		[Column(Name = "TipoRiga")]
		public Pellarex.Enum.TipoFaseProduzione TipoRiga { get; set; }

		[DataMember]
		[Column(Name = "CodFase")]
		public string CodFase { get; set; }

		[DataMember]
		[Column(Name = "CodCentro")]
		public string CodCentro { get; set; }

		/// <summary>
		/// Property and column names differ: CodMacchinario is bound to column CodMacchina, so a
		/// rename on either side must keep the attribute in step.
		/// </summary>
		[DataMember]
		[Column(Name = "CodMacchina")]
		public string CodMacchinario { get; set; }

		[DataMember]
		[Column(Name = "CodOperaio")]
		public string CodOperaio { get; set; }

		[DataMember]
		[Column(Name = "QtaDaLavorare")]
		public decimal QtaDaLavorare { get; set; }

		[DataMember]
		[Column(Name = "QtaLavorata")]
		public decimal QtaLavorata { get; set; }

		[DataMember]
		[Column(Name = "RapportoCollaudoDaGenerare")]
		public bool RapportoCollaudoDaGenerare { get; set; }

		/// <summary>
		/// Likewise LivelloIspezione is bound to column CodLivelloIspezione.
		/// </summary>
		[DataMember]
		[Column(Name = "CodLivelloIspezione")]
		public string LivelloIspezione { get; set; }

		[DataMember]
		[Column(Name = "GeneraDettagli")]
		public bool GeneraDettagli { get; set; }
	}
}
