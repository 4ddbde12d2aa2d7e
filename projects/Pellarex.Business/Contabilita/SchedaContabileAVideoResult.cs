/*
 * A result entity that adds a Divisa string and a Saldi object to ResultEntity; both constructors
 * only forward to the base.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]	
	public class SchedaContabileAVideoResult : ResultEntity
	{
		[DataMember]
		public string Divisa { get; set; }

		[DataMember]
		public SaldiSchedaContabileAVideo Saldi { get; set; }

		public SchedaContabileAVideoResult() : base()
		{ }

		public SchedaContabileAVideoResult(DataBag state) : base (state) 
		{ }
	}
}
