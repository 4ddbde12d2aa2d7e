using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Entity of the requirements analysis wizard (AnalisiFabbisogniManager, AnalisiFabbisogniEngine):
	/// its settings and working tables are those of AnalisiFabbisogniBaseEntity.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnalisiFabbisogniEntity : AnalisiFabbisogniBaseEntity
	{
	}
}
