/*
 * Carries one boolean, SaldiDivisa, as a serializable entity mapped to the column of the same
 * name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ChiusureContabiliResult : EntityDataInfoBase
	{
		public ChiusureContabiliResult() { }

		[DataMember()]
		[Column(Name = "SaldiDivisa")]
		public Boolean SaldiDivisa { get; set; }
	}
}
