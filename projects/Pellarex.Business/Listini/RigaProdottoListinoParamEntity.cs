/*
 * Parameter entity that carries two strings, File and Schema, on top of the generic parameters.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	public class RigaProdottoListinoParamEntity : GenericParamEntity
	{
		[DataMember]
		public string File { get; set; }

		[DataMember]
		public string Schema { get; set; }
	}
}
