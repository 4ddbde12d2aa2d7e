/*
 * Serializable parameter object for the article detail query: deposit, article, attribute filters
 * and a paged data holder.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoArticoliDettagliParamEntity : GenericParamEntity
	{
		public CruscottoArticoliDettagliParamEntity() : base()
		{
			// FiltriAttributi starts as an empty list, so callers can add filters right away. A
			// later set can still replace it with null.
			this.FiltriAttributi = new List<FiltroAttributiDettaglio>();
		}
		[DataMember]
		public AbstractPagedData DisponibilitaArticoliDettagli { get; set; }
		[DataMember]
		public string Deposito { get; set; }
		[DataMember]
		public string Articolo { get; set; }
		[DataMember]
		public List<FiltroAttributiDettaglio> FiltriAttributi { get; set; }
	}
}
