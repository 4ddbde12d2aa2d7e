/*
 * Serial-number parameter entity that adds no fields or rules of its own; its validation runs only
 * the shared base checks.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ParametriMatricoleEntity : ParametriLottiMatricoleBaseEntity
	{
		public ParametriMatricoleEntity()
			: base()
		{
		}

		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
		}
	}
}
