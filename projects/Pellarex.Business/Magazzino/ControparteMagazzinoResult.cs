/*
 * Serializable result that returns, for a counterpart, a blocking message along with category,
 * payment condition and business unit strings.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ControparteMagazzinoResult : EntityDataInfoBase
	{
		[DataMember]
		public MessageItem MessaggioBlocco { get; set; }

		[DataMember]
		public string Categoria { get; set; }

		[DataMember]
		public string CondizionePagamento { get; set; }

		[DataMember]
		public string UnitaBusiness { get; set; }
	}
}
