/*
 * Extends the customer result for interventions. It adds supply conditions and two sales-row
 * results, RigaDirittoChiamataResult and RigaDurataInterventoResult, and all of them are
 * serialized as data members.
 */
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(RigaDocumentoVenditaResult))]
	public class ClienteInterventoResult : ClienteResult
	{
		public ClienteInterventoResult()
		{
		}

		[DataMember]
		public CondizioneGeneraleFornitura CondizioneGeneraleFornitura { get; set; }

		[DataMember]
		public RigaDocumentoVenditaResult RigaDirittoChiamataResult { get; set; }

		[DataMember]
		public RigaDocumentoVenditaResult RigaDurataInterventoResult { get; set; }
	}
}
