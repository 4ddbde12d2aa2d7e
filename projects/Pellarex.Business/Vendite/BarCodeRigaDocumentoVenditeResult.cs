/*
 * Extends the common barcode-row result with a sales-document row, Riga. KnownType lets
 * DataContract serialization accept RigaDocumentoVenditaResult instances.
 */
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(RigaDocumentoVenditaResult))]
	public class BarCodeRigaDocumentoVenditeResult : Pellarex.Common.BarCodeRigaResult
	{
		public BarCodeRigaDocumentoVenditeResult() : base()
		{
		}

		[DataMember]
		public RigaDocumentoVenditaResult Riga { get; set; }
	}
}
