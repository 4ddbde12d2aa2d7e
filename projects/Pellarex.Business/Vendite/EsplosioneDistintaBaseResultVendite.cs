/*
 * Sales view over an exploded bill of materials. RigheDocumentoVenditeResult casts every inherited
 * row to RigaDocumentoVenditaResult and builds a new list on each read. It throws
 * InvalidCastException if any row is another type. It is not a data member, so it is never
 * serialized.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(RigaDocumentoVenditaResult))]
	public class EsplosioneDistintaBaseResultVendite : EsplosioneDistintaBaseResult
	{
		public List<RigaDocumentoVenditaResult> RigheDocumentoVenditeResult
		{
			get
			{
				return RigheDocumentoResult.Cast<RigaDocumentoVenditaResult>().ToList();
			}	
		} 
	}
}
