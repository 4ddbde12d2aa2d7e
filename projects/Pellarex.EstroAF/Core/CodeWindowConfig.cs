/*
 * Serializable config holding only the item name, which its Column attribute pairs with the name
 * Item.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class CodeWindowConfig
	{
		public CodeWindowConfig()
		{
		}

		[DataMember]
		[Column("Item")]
		public string ItemName { get; set; }
	}
}
