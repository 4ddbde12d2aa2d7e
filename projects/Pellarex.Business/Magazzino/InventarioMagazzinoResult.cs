/*
 * Serializable result entity whose only data member carries article rows as a TempTable.
 */
using Pellarex.EstroAF;
using System.Data.SqlTypes;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class InventarioMagazzinoResult : ResultEntity
	{
		[DataMember]
		public TempTable RigheArticoli { get; set; }
	}
}
