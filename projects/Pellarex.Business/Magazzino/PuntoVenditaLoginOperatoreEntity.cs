/*
 * Entity carrying only PasswordOperatore, an auto-property with no change notification that is
 * serialized as a DataMember like any other string.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaLoginOperatoreEntity : AbstractCodeWindowEntity
	{
		[DataMember]
		public string PasswordOperatore { get; set; }

	}
}
