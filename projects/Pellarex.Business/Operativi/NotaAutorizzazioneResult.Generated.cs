/*
 * Result that returns an Operatore string and a Nota string on top of what ResultEntity carries.
 */
using System.Runtime.Serialization;
using Pellarex.Entity;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NotaAutorizzazioneResult : ResultEntity
	{
		[DataMember]
		public string Operatore
		{
			get;
			set;
		}
		[DataMember]
		public string Nota
		{
			get;
			set;
		}
	}
}
