/*
 * Serializable result entity carrying a document identifier and its complete number string.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class SaveStateInvResult : ResultEntity
	{
		[DataMember]
		public int IdDocumento { get; set; }

		[DataMember]
		public string NumeroCompleto { get; set; }
	}
}
