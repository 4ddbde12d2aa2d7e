/*
 * Empty data-contract subclass of RigaDocumentoMorphingResult that adds no members, so it
 * serializes only the inherited fields, under its own type name in the entity namespace.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Common;
	

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	
	public class DettagliRigaAvanzamentoOrdineProduzioneResult : RigaDocumentoMorphingResult {
		public DettagliRigaAvanzamentoOrdineProduzioneResult() {
		}	
	}
}
