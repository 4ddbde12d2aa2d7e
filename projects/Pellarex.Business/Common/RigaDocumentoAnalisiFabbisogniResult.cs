/*
 * Requirements-analysis row result that adds nothing to RigaDocumentoMorphingResult and serializes
 * under the same namespace.
 */
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDocumentoAnalisiFabbisogniResult : RigaDocumentoMorphingResult
	{
		public RigaDocumentoAnalisiFabbisogniResult()
		{ }
	}
}
