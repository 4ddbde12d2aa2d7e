/*
 * Serializable result that pairs an analytic job movement with the id of a job movement to delete;
 * that id is 0 unless it is set.
 */
using Pellarex.EstroAF; 
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MovimentoAnaliticoComCollegatoResult : Pellarex.EstroAF.ResultEntity
	{
		public MovimentoAnaliticoComCollegatoResult() 
		{
		
		}

		[DataMember]
		public MovimentoAnaliticoCom MovimentoAnaliticoCom { get; set; }

		[DataMember]
		public int IdMovCommessaDaCancellare { get; set; }
	}
}
