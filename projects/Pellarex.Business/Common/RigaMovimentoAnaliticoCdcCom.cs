/*
 * Holds one analytic-accounting line: cost centre and job with their sub-levels, analytic account
 * and reason, business and product lines, links to a row and to a prima nota row, and cost and
 * revenue values. None of the properties carries a Column attribute; they are DataMember only.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaMovimentoAnaliticoCdcCom : EntityDataInfoBase
	{
		public RigaMovimentoAnaliticoCdcCom() { }

		[DataMember()]
		public string CentroDiCosto { get; set; }

		[DataMember()]
		public string Sottocentro { get; set; }

		[DataMember()]
		public string Commessa { get; set; }

		[DataMember()]
		public string Sottocommessa { get; set; }

		[DataMember()]
		public string ContoAnalitico { get; set; }

		[DataMember()]
		public string DescrizioneContoAnalitico { get; set; }

		[DataMember()]
		public string CausaleAnalitica { get; set; }

		[DataMember()]
		public string LineaBusiness { get; set; }

		[DataMember()]
		public string LineaProdotto { get; set; }

		[DataMember()]
		public int LinkIdRiga { get; set; }

		[DataMember()]
		public int LinkIdRigaPrimaNota { get; set; }

		[DataMember()]
		public decimal CostoVB { get; set; }

		[DataMember()]
		public decimal RicavoVB { get; set; }
	}
}
