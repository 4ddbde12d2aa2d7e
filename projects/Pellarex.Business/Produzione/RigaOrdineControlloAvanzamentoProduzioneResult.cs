/*
 * Empty data-contract subclass of RigaDocumentoMorphingResult; it serializes only inherited
 * members, under its own type name.
 */
namespace Pellarex.Produzione {
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;
	using Pellarex.Common;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[Serializable()]
	public class RigaOrdineControlloAvanzamentoProduzioneResult : RigaDocumentoMorphingResult {
		public RigaOrdineControlloAvanzamentoProduzioneResult() {
		}
	}
}
