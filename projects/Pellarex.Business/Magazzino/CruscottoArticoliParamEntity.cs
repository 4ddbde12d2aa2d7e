/*
 * Serializable parameters for the article query: an article code, a deposit and a DataCalcolo,
 * which stays DateTime.MinValue unless assigned.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoArticoliParamEntity : GenericParamEntity
	{
		[DataMember]
		public string Articolo { get; set; }
		[DataMember]
		public string Deposito { get; set; }
		[DataMember]
		public DateTime DataCalcolo { get; set; }
		public CruscottoArticoliParamEntity() : base()
		{
		}
	}
}
