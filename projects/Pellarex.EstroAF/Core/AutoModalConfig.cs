/*
 * Extends ModalConfig with Width and Height, both serialized as data members in the entity
 * namespace.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class AutoModalConfig : ModalConfig
	{
		[DataMember]
		public int Width { get; set; }
		[DataMember]
		public int Height { get; set; }
	}
}
